using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.DS301
{
	#region Type Declarations

	/// <summary>
	/// This is a class for testing the DS301 Programming Profiles.
	/// </summary>
	class MockDS301ProgrammingProfile : IDS301ProgrammingProfile
	{
		#region IDS301ProgrammingProfile members

		private DeviceConfiguration deviceConfiguration;

		public ObjectDictionary Dictionary
		{
			get { return deviceConfiguration.Dictionary; }
		}

		public void Initialize(IDS301Device node)
		{
			deviceConfiguration = node.Configuration;
		}

		public bool IsProgrammingProfileFeatureSupported(ProgrammingProfileFeature feature)
		{
			bool isSupported = false;

			// Any feature other than VerifyConfiguration reports false.
			switch (feature)
			{
				case ProgrammingProfileFeature.VerifyConfiguration:
					{
						// Support depends only on whether entry 0x1020 is an ArrayObject.
						if (Dictionary[0x1020] is ArrayObject)
						{
							isSupported = true;
						}
					}
					break;
			}

			return isSupported;
		}

		public bool IsVerifyConfigurationSupported
		{
			get
			{
				return IsProgrammingProfileFeatureSupported(ProgrammingProfileFeature.VerifyConfiguration);
			}
		}

		public System.DateTime VerifyConfigurationDateTime
		{
			get { return TimeOfDay.MinDateTime; }
			// Assigned values are discarded, and the getter keeps returning TimeOfDay.MinDateTime.
			set { }
		}

		#endregion
	}

	#endregion
}

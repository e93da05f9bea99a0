/*
 * Holds a configuration file's header fields as plain strings plus two byte counters, and derives
 * numeric version parts and DateTime values from those strings each time they are read. Nothing is
 * cached. Malformed text surfaces as exceptions from Convert or the DateTime constructor. The
 * constructor empties every string so that the derived getters take their default branches until
 * values are assigned.
 */
using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration
{
	/// <summary>
	/// Conversions through TypeDescriptor and property grids use FileInfoTypeConverter for this
	/// type.
	/// </summary>
	[TypeConverter(typeof(FileInfoTypeConverter))]
	public class FileInfo
	{
		public FileInfo()
		{
			fileName = string.Empty;
			edsVersion = string.Empty;
			description = string.Empty;
			creationTime = string.Empty;
			creationDate = string.Empty;
			createdBy = string.Empty;
			modificationTime = string.Empty;
			modificationDate = string.Empty;
			modifiedBy = string.Empty;
			lastEds = string.Empty;
		}

		private string fileName;
		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}


		private byte fileVersion;
		public byte FileVersion
		{
			get { return fileVersion; }
			set { fileVersion = value; }
		}

		private byte fileRevision;
		public byte FileRevision
		{
			get { return fileRevision; }
			set { fileRevision = value; }
		}

		private string edsVersion;
		public string EdsVersion
		{
			get { return edsVersion; }
			set { edsVersion = value; }
		}

		private string description;
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		private string creationTime;
		public string CreationTime
		{
			get { return creationTime; }
			set { creationTime = value; }
		}

		private string creationDate;
		public string CreationDate
		{
			get { return creationDate; }
			set { creationDate = value; }
		}

		private string createdBy;
		public string CreatedBy
		{
			get { return createdBy; }
			set { createdBy = value; }
		}

		private string modificationTime;
		public string ModificationTime
		{
			get { return modificationTime; }
			set { modificationTime = value; }
		}

		private string modificationDate;
		public string ModificationDate
		{
			get { return modificationDate; }
			set { modificationDate = value; }
		}

		private string modifiedBy;
		public string ModifiedBy
		{
			get { return modifiedBy; }
			set { modifiedBy = value; }
		}

		private string lastEds;
		public string LastEds
		{
			get { return lastEds; }
			set { lastEds = value; }
		}


		/// <summary>
		/// Takes the text before the first '.', so "4.0" gives 4. A null or empty version yields 3.
		/// Text that is not a whole number from 0 to 255 throws from Convert.ToByte.
		/// </summary>
		public byte EdsMajorVersion
		{
			get
			{
				byte majorVersion = 3;
				string separator = ".";

				if ( EdsVersion != null && edsVersion.Length > 0 )
				{
					string[] version = EdsVersion.Split(separator.ToCharArray(), 2);
					majorVersion = Convert.ToByte(version[0]);
				}
				return majorVersion;
			}
		}

		/// <summary>
		/// Splits into at most two parts, so "4.2" gives 2 and "4" gives 0. The whole remainder
		/// after the first dot must parse as a byte.
		/// </summary>
		public byte EdsMinorVersion
		{
			get
			{
				byte minorVersion = 0;
				string separator = ".";

				if ( EdsVersion != null && edsVersion.Length > 0 )
				{
					string[] version = EdsVersion.Split(separator.ToCharArray(), 2);
					minorVersion = version.Length > 1 ? Convert.ToByte(version[1]) : minorVersion;
				}
				return minorVersion;
			}
		}

		/// <summary>
		/// With both inputs empty, the defaults give year 1, January 1, midnight, which is
		/// DateTime.MinValue.
		/// </summary>
		private static DateTime FileInfoToDateTime(string date, string time)
		{
			int day = 1;
			int month = 1;
			int year = 1;
			int hour = 0;
			int minute = 0;
			int second = 0;

			// Format is MM-DD-YYYY
			if (date != null && date.Length > 0)
			{
				// The date is read as month, day, year: "03-15-2004" gives month 3, day 15, year
				// 2004.
				string[] fileInfoDate = date.Split("-".ToCharArray(), 3);
				month = Convert.ToInt32(fileInfoDate[0]);
				day = Convert.ToInt32(fileInfoDate[1]);
				year = Convert.ToInt32(fileInfoDate[2]);
			}

			// Format is HH:MM a(m)/p(m)
			if (time != null && time.Length > 0)
			{
				// Splitting on ':', 'A' or 'P' with a limit of two parts turns "09:45PM" into "09"
				// and "45PM". The minute is then the first two characters of the second part, 45.
				string[] fileInfoTime = time.Split(":AP".ToCharArray(), 2);
				hour = Convert.ToInt32(fileInfoTime[0]);
				minute = Convert.ToInt32(fileInfoTime[1].Substring(0, 2));
				// The search for "A" starts at index 4. When it finds none, the time counts as
				// p.m., so "09:45PM" becomes hour 21. A time with no suffix is treated the same
				// way. With "A", "12:10AM" becomes hour 0.
				if (time.IndexOf("A", 4, time.Length - 4) == -1)
				{
					if (hour < 12)
					{
						hour += 12;
					}
				}
				else if (hour == 12)
				{
					hour = 0;
				}
			}

			// Seconds are always 0. An impossible combination such as month 13 throws
			// ArgumentOutOfRangeException.
			return new DateTime(year, month, day, hour, minute, second);
		}

		/// <summary>
		/// Each read parses the creation strings again.
		/// </summary>
		public DateTime CreationDateTime
		{
			get { return FileInfoToDateTime(CreationDate, CreationTime); }
		}

		public DateTime ModificationDateTime
		{
			get { return FileInfoToDateTime(ModificationDate, ModificationTime); }
		}


	}
}

/*
 * Registers controller types and creates light intensity monitor controllers from them, either by
 * an activation key or from a given Type. Registration and both creation paths first check that
 * the type implements an interface whose name is
 * Ellalin.Metrology.Hardware.IntensityMonitor.ILightIntensityMonitor. The key-based MakeController
 * scans the registered types for a matching ActivationFactoryAttribute and hands the first match
 * to the Type-based overload. That overload calls the type's constructor with the configuration
 * section and device collection. GetControllerType turns a type name into a Type, either throwing
 * or returning null on failure as the caller chooses.
 */
using System;
using System.Reflection;
using Ellalin.Metrology.Common.Collections;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.IntensityMonitor
{
	public class LightIntensityMonitorControllerFactory
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public LightIntensityMonitorControllerFactory()
		{
			registeredImplementations = new TypeCollection();
		}

		/// <summary>
		/// Register the type that implements the ILightIntensityMonitor interface
		/// </summary>
		/// <param name="controllerType"></param>
		public void RegisterController(Type controllerType)
		{
			if (controllerType == null)
			{
				throw new ArgumentNullException("instrumentImplementation", "Light intensity monitor controller factory type is a null reference.");
			}
			// check that the instType contains the ILightIntensityMonitor interface
			if (!DoesTypeImplementILightIntensityMonitorController(controllerType))
			{
				throw new ActivationFactoryException("Light intensity monitor controller registration requires that type implements the ILightIntensityMonitor interface.");
			}

			// Registration only adds the type to the collection; nothing is created until
			// MakeController is called.
			registeredImplementations.Add(controllerType);
		}

		/// <summary>
		/// Make an LightIntensityMonitorController implementation based on an activationKey.
		/// </summary>
		/// <param name="activationKey"></param>
		/// <returns></returns>
		public ILightIntensityMonitor MakeController(string activationKey, ConfigurationSection configSection, HardwareDeviceCollection devices)
		{
			if (activationKey == null)
			{
				throw new ArgumentNullException("activationKey", "Light intensity monitor controller factory activation key is a null reference.");
			}
			if (log.IsDebugEnabled)
			{
				string message = string.Format("MakeController() of type ({0}).", activationKey);
				log.Debug(message);
			}
			ILightIntensityMonitor controller = null;
			// find the implementing class
			foreach (Type implType in registeredImplementations)
			{
				// Inherited attributes are included, and a type may carry several; the first
				// ActivationFactoryAttribute whose MatchesKey accepts the key triggers creation.
				object[] attributes = implType.GetCustomAttributes( true );
				foreach ( object attributeObject in attributes )
				{
					ActivationFactoryAttribute activationFactoryAttribute = attributeObject as ActivationFactoryAttribute;
					if ( activationFactoryAttribute != null && activationFactoryAttribute.MatchesKey(activationKey) )
					{
						controller = MakeController(implType, configSection, devices);
						break;  // inner foreach();
					}
				}
				// If creation yielded null, the search goes on with the next registered type
				// instead of stopping.
				if ( controller != null )
				{
					break;  // outer foreach();
				}
			}

			// Reached when no registered type matched the key or each match produced null, so this
			// method never returns null.
			if ( controller == null )
			{
				string message = string.Format("Could not find an implementation for this controller type, [{0}].", activationKey);
				throw new ActivationFactoryException(message);
			}

			return controller;
		}

		/// <summary>
		/// Make an LightIntensityMonitorController implementation using the controllerType as criteria
		/// </summary>
		/// <param name="controllerType"></param>
		/// <returns></returns>
		public ILightIntensityMonitor MakeController(Type controllerType, ConfigurationSection configSection, HardwareDeviceCollection devices)
		{
			if (controllerType == null)
			{
				throw new ArgumentNullException("controllerType", "Controller type is a null reference.");
			}
			if (log.IsDebugEnabled)
			{
				string message = string.Format("MakeController() of type ({0}).", controllerType);
				log.Debug(message);
			}
			if (!DoesTypeImplementILightIntensityMonitorController(controllerType))
			{
				throw new ActivationFactoryException("Light intensity monitor controller activation requires that type implements the ILightIntensityMonitor interface.");
			}
			// Activator needs a constructor taking a ConfigurationSection and a
			// HardwareDeviceCollection; without one it throws MissingMethodException, and
			// exceptions thrown inside that constructor arrive wrapped in
			// TargetInvocationException.
			return Activator.CreateInstance( controllerType, new object[] { configSection, devices } ) as ILightIntensityMonitor;
		}

		/// <summary>
		/// Get controller type.
		/// </summary>
		/// <param name="typeName"></param>
		/// <param name="throwException"></param>
		/// <returns></returns>
		public static Type GetControllerType(string typeName, bool throwException)
		{
			if (typeName == null)
			{
				if (throwException)
				{
					throw new ArgumentNullException("typeName");
				}
				return null;
			}
			try
			{
				// Only TypeLoadException is translated below; other failures from Type.GetType,
				// such as a missing assembly, pass through unchanged.
				return(Type.GetType(typeName, true));
			}
			catch(TypeLoadException e)
			{
				if (throwException)
				{
					throw new ApplicationException("Invalid ILightIntensityMonitor type.", e);
				}
				return null;
			}
		}


		/// <summary>
		/// Check if the type implements the ILightIntensityMonitor interface.
		/// </summary>
		/// <param name="controller"></param>
		/// <returns></returns>
		private static bool DoesTypeImplementILightIntensityMonitorController( Type controller )
		{
			TypeFilter delegateFilter = new TypeFilter(ControllerFilter);
			// FindInterfaces applies the filter to every interface the type implements, including
			// inherited ones, so the match is by name and an interface with that name from any
			// assembly counts.
			Type[] types = controller.FindInterfaces(delegateFilter, "Ellalin.Metrology.Hardware.IntensityMonitor.ILightIntensityMonitor" );
			if ( types.Length > 0 )
			{
				return true;
			}
			return false;
		}

		private static bool ControllerFilter( Type typeObj, object criteriaObj )
		{
			// Type.ToString gives the namespace-qualified name, which is compared with the string
			// passed in as criteria.
			if ( typeObj.ToString() == criteriaObj.ToString() )
			{
				return true;
			}
			return false;
		}

		#region Private class fields
		private TypeCollection registeredImplementations = null;
		private static readonly ILog log = LogManager.GetLogger(typeof (LightIntensityMonitorControllerFactory));
		#endregion
	}
}

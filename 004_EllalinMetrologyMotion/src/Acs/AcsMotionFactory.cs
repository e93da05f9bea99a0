/*
 * Builds ACS motion objects from configuration sections. A controller is created from its loaded
 * settings, an axis gets a concrete class chosen by the configured axis type, and a pendent wraps
 * every axis of an existing controller. CreatePendent also stores the new pendent on that
 * controller. A controller must therefore exist before axes or a pendent are created for it.
 */
using System;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Motion.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Motion.Acs
{
   internal class AcsMotionFactory : Factory.IMotionFactory
   {
      public IController CreateController(ConfigurationSection section,
         HardwareDeviceCollection devices)
      {
         AcsControllerConfiguration config =
            new AcsControllerConfiguration();

         config.Load(section);

         return new AcsMotionController(config);
      }

      public IAxis CreateAxis(ConfigurationSection section,
         IController controller, HardwareDeviceCollection devices)
      {
         IAxis axis = null;

         // The as cast yields null when the controller is not an AcsMotionController, and that
         // null is passed on to the axis constructor.
         AcsMotionController acsController =
            controller as AcsMotionController;

         AcsAxisConfiguration config = new AcsAxisConfiguration();

         config.Load(section);
         // Only LiftPin and Motion produce an axis. Any other configured type leaves axis null,
         // and null is returned.
         switch (config.AxisType)
         {
            case AcsAxisType.LiftPin:
               axis = new AcsLiftPinAxis(acsController, config);
               break;

            case AcsAxisType.Motion:
               axis = new AcsAxis(acsController, config);
               break;
         }

         return axis;
      }

      public IAxisCoordinateSystem CreateCoordinateSystem(ConfigurationSection section,
         IAxisBase axisBase, HardwareDeviceCollection devices)
      {
         throw new NotImplementedException(
            "Acs coordinate system is not implemented.");
      }

      public IPendent CreatePendent(ConfigurationSection section,
         IController controller, HardwareDeviceCollection devices)
      {
         if (controller == null)
         {
            throw new ArgumentNullException("controller");
         }

         if (section == null)
         {
            throw new ArgumentNullException("section");
         }

         //Create the Pendent Axis Collection based on the devices added in 
         //the config.
         PendentAxisCollection pendentAxes = new PendentAxisCollection();

         // The foreach casts each element of controller.Axes to AcsAxis, so an axis of any other
         // class makes this throw InvalidCastException.
         foreach (AcsAxis axis in controller.Axes)
         {
            pendentAxes.Add(new AcsPendentAxis(axis));
         }

         // Defaults to true when the EnableOnInitialize key is absent.
         bool startPendent = section.GetValue("EnableOnInitialize", true);

         // The pendent is assigned to the controller before it is returned, so the return value
         // and controller.Pendent are the same object.
         controller.Pendent = new AcsPendent(controller as AcsMotionController,
             pendentAxes, startPendent);

         return controller.Pendent;
      }
   }
}

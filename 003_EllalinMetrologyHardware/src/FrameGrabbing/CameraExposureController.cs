/*
 * Exposes the camera shutter speed through ICameraExposure by passing it to an AcqController and
 * caching the last value it set. Reads return the cached value once one exists and otherwise ask
 * the controller.
 */
using Ellalin.Metrology.Common;
using Ellalin.Metrology.FrameGrabbing.Interop;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    internal class CameraExposureController : ConfigurableMbrObject, ICameraExposure
    {
        public CameraExposureController(AcqController acquisitionController)
        {
            this.acqController = acquisitionController;
        }

        #region ICameraExposure Members

        /// <summary>
        /// Only stored; nothing here derives it from the controller.
        /// </summary>
        public bool IsConnected
        {
            get { return isConnected; }
            set { isConnected = value; }
        }

        public double ShutterSpeed
        {
            get
            {
                // NaN means no speed has been set yet, so after one successful set, reads never
                // query the controller again.
                if (!double.IsNaN (currentShutterSpeed))
                {
                    return currentShutterSpeed;               
                }
                else
                {
                    if (acqController != null)
                    {
                        return acqController.GetShutterSpeed();
                    }
                    else
                    {
                        // With neither a cached value nor a controller, reads report 0.
                        return 0;
                    }
                }
            }
            set
            {
                // Without a controller the value is dropped and the cache stays NaN.
                if (acqController != null)
                {
                    acqController.SetShutterSpeed(value);
                    // The cache is updated only after SetShutterSpeed returns, so if that call
                    // throws, the previous cached value remains.
                    currentShutterSpeed = value;
                }
            }
        }

        #endregion

        #region Data Members

        AcqController acqController;
        private bool isConnected = false;
        private double currentShutterSpeed = double.NaN;

        #endregion
    }
}

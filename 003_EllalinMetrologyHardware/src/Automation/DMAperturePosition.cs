/*
 * Adds an integer target position, which callers can read and set freely, to an aperture position
 * built from aperture information.
 */
namespace Ellalin.Metrology.Hardware.Automation {
    public class DMAperturePosition : AperturePosition {
        private int targetPosition;
        
        public DMAperturePosition(ApertureInfo info):base(info){
        }
        public int TargetPosition {
            get {
                return targetPosition;
            }
            set {
                targetPosition = value;
            }
        }
    }
}

/*
 * The calibration file of an ACS controller: one AcsAxisCalibration per axis, read from XML. Names
 * that differ from the serialized ones only by case (AxisId, ErrorMapFirstAxisId,
 * ErrorMapSecondAxisId) are handed to AcsAxisCalibration's unknown-node handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ellalin.Metrology.Motion.Acs {
    [XmlRoot("AcsCalibration")]
    public class AcsCalibration {
        private static readonly string[] attributeNames = { "AxisId" };
        private static readonly string[] elementNames = { "ErrorMapFirstAxisId", "ErrorMapSecondAxisId" };

        private List<AcsAxisCalibration> axes = new List<AcsAxisCalibration>();

        [XmlElement("Axis", typeof(AcsAxisCalibration))]
        public List<AcsAxisCalibration> Axes {
            get { return axes; }
            set { axes = value ?? new List<AcsAxisCalibration>(); }
        }

        public static AcsCalibration Deserialize(string fileName) {
            XmlSerializer serializer = new XmlSerializer(typeof(AcsCalibration));
            serializer.UnknownAttribute += (sender, e) => AcsAxisCalibration.HandleUnknownAttribute(e, Match(e.Attr.Name, attributeNames));
            serializer.UnknownElement += (sender, e) => AcsAxisCalibration.HandleUnknownElement(e, Match(e.Element.Name, elementNames));
            using (FileStream stream = File.OpenRead(fileName)) {
                return (AcsCalibration)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// The axis calibrations indexed by AxisId; the array is long enough for the highest id and
        /// never shorter than AcsMotionController.MaxAxis.
        /// </summary>
        public AcsAxisCalibration[] GetAxisArray() {
            int length = AcsMotionController.MaxAxis;
            foreach (AcsAxisCalibration axis in axes) {
                length = Math.Max(length, axis.AxisId + 1);
            }

            AcsAxisCalibration[] result = new AcsAxisCalibration[length];
            foreach (AcsAxisCalibration axis in axes) {
                result[axis.AxisId] = axis;
            }

            return result;
        }

        private static string Match(string name, string[] knownNames) {
            foreach (string knownName in knownNames) {
                if (string.Equals(name, knownName, StringComparison.OrdinalIgnoreCase)) {
                    return knownName;
                }
            }

            return name;
        }
    }
}

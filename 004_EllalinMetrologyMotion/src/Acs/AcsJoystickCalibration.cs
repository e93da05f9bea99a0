/*
 * Holds one joystick calibration record for an ACS controller as a serializable object. Every
 * setter checks its input before storing it and throws on a bad value, so a rejected assignment
 * leaves the previous value in place. Label, Variable and Index are written as XML attributes, and
 * the other public read/write properties fall back to the XmlSerializer default of child elements.
 * The two strings are normalized on assignment instead of being rejected.
 */
using System;
using System.Xml.Serialization;

namespace Ellalin.Metrology.Motion.Acs
{
   public class AcsJoystickCalibration
   {
      #region Fields

      /// <summary>
      /// (1 &lt;&lt; 3) - 1 is 7, so Index accepts the eight values 0 through 7.
      /// </summary>
      const int MaxIndex = (1 << 3) - 1;
      /// <summary>
      /// These bounds are the signed 16-bit range, -32768 to 32767. Every integer setter except
      /// Index and Profile uses them, so values are held in int fields but must fit 16 bits.
      /// </summary>
      const int MinValue = Int16.MinValue;
      const int MaxValue = Int16.MaxValue;

      /// <summary>
      /// The string fields start as null, so Label and Variable read null until first assigned.
      /// After any assignment, including null, they hold a trimmed, non-null string.
      /// </summary>
      string label;
      string variable;
      int index;
      int offset;
      int cutoff;
      int center;
      int deadband;
      int range;
      double maximumVelocity;
      int profile;
      int minimum;
      int maximum;
      int zeroA;
      int zeroB;

      #endregion Fields

      [XmlAttribute]
      public string Label
      {
         get { return label; }
         set
         {
            // Null is stored as an empty string and anything else is trimmed, so "  X1 " is kept
            // as "X1".
            if (value == null)
            {
               label = String.Empty;
            }
            else
            {
               label = value.Trim();
            }
         }
      }

      /// <summary>
      /// The attribute name differs from the property name, so the attribute string, not the
      /// property name, is what must match the stored XML.
      /// </summary>
      [XmlAttribute("ACS_Variable")]
      public string Variable
      {
         get { return variable; }
         set
         {
            if (value == null)
            {
               variable = String.Empty;
            }
            else
            {
               variable = value.Trim();
            }
         }
      }

      [XmlAttribute("ACS_Index")]
      public int Index
      {
         get { return this.index; }
         set
         {
            // Checked before assignment, so a rejected value leaves the previous index unchanged.
            // Both 8 and -1 throw ArgumentOutOfRangeException carrying the bad value.
            if (value < 0 || value > MaxIndex)
            {
               throw new ArgumentOutOfRangeException("value", value,
                  String.Format("Value must be in range [{0}, {1}]", 0,
                  MaxIndex));
            }

            this.index = value;
         }
      }

      public int Offset
      {
         get
         {
            return this.offset;
         }
         set
         {
            // Offset, Cutoff, Center, Deadband, Range, Minimum, Maximum, ZeroA and ZeroB all
            // repeat this check. For example, 40000 throws, while -32768 and 32767 are accepted
            // because both ends are inclusive.
            if (value < MinValue || value > MaxValue)
            {
               throw new ArgumentOutOfRangeException(
                  "value", value,
                  String.Format("Value must be in range [{0}, {1}]", MinValue,
                  MaxValue));
            }

            this.offset = value;
         }
      }

      public int Cutoff
      {
         get { return this.cutoff; }
         set
         {
            if (value < MinValue || value > MaxValue)
            {
               throw new ArgumentOutOfRangeException("value", value,
                  String.Format("Value must be in range [{0}, {1}]", MinValue,
                  MaxValue));
            }

            this.cutoff = value;
         }
      }

      public int Center
      {
         get { return this.center; }
         set
         {
            if (value < MinValue || value > MaxValue)
            {
               throw new ArgumentOutOfRangeException("value", value,
                  String.Format("Value must be in range [{0}, {1}]", MinValue,
                  MaxValue));
            }

            this.center = value;
         }
      }

      public int Deadband
      {
         get
         {
            return this.deadband;
         }
         set
         {
            if (value < MinValue || value > MaxValue)
            {
               throw new ArgumentOutOfRangeException("value", value,
                  String.Format("Value must be in range [{0}, {1}]", MinValue,
                  MaxValue));
            }
            this.deadband = value;
         }
      }

      public int Range
      {
         get { return this.range; }
         set
         {
            if (value < MinValue || value > MaxValue)
            {
               throw new ArgumentOutOfRangeException("value", value,
                  String.Format("Value must be in range [{0}, {1}]", MinValue,
                  MaxValue));
            }

            this.range = value;
         }
      }

      public double MaximumVelocity
      {
         get
         {
            return this.maximumVelocity;
         }
         set
         {
            // Only negatives are rejected, and zero is accepted. This setter throws
            // ArgumentException, not the out-of-range type used elsewhere, and it sets no upper
            // bound.
            if (value < 0)
            {
               throw new ArgumentException(
                  "Value must be greater than or equal to zero");
            }
            this.maximumVelocity = value;
         }
      }

      public int Profile
      {
         get
         {
            return this.profile;
         }
         set
         {
            // Profile has no upper bound beyond the int range, unlike the 16-bit checked
            // properties, so any non-negative int is kept.
            if (value < 0)
            {
               throw new ArgumentException(
                  "Value must be greater than or equal to zero");
            }

            this.profile = value;
         }
      }

      public int Minimum
      {
         get
         {
            return this.minimum;

         }
         set
         {
            // No setter compares Minimum with Maximum, so Minimum may hold a value above Maximum.
            // Each bound is checked only against the 16-bit range.
            if (value < MinValue || value > MaxValue)
            {
               throw new ArgumentOutOfRangeException("value", value,
                  String.Format("Value must be in range [{0}, {1}]", MinValue,
                  MaxValue));
            }

            this.minimum = value;
         }
      }

      public int Maximum
      {
         get
         {
            return this.maximum;

         }
         set
         {
            if (value < MinValue || value > MaxValue)
            {
               throw new ArgumentOutOfRangeException("value", value,
                  String.Format("Value must be in range [{0}, {1}]", MinValue,
                  MaxValue));
            }

            this.maximum = value;
         }
      }

      public int ZeroA
      {
         get
         {
            return this.zeroA;

         }
         set
         {
            if (value < MinValue || value > MaxValue)
            {
               throw new ArgumentOutOfRangeException("value", value,
                  String.Format("Value must be in range [{0}, {1}]", MinValue,
                  MaxValue));
            }

            this.zeroA = value;
         }
      }

      public int ZeroB
      {
         get
         {
            return this.zeroB;

         }
         set
         {
            // As with ZeroA, any value in the 16-bit range is kept without reference to Center or
            // to the other zero point.
            if (value < MinValue || value > MaxValue)
            {
               throw new ArgumentOutOfRangeException("value", value,
                  String.Format("Value must be in range [{0}, {1}]", MinValue,
                  MaxValue));
            }
            this.zeroB = value;
         }
      }
   }
}

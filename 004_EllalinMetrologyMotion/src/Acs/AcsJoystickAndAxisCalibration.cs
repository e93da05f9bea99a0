/*
 * Reads joystick and axis calibration from a text stream: lines are skipped until the first
 * non-empty one that starts with a digit or minus sign, and eight numbers are taken from that line
 * in a fixed order. NextNumber walks a shared index along the line, and IsNumberChar decides, from
 * the text gathered so far, whether each further character still belongs to the current number. If
 * no line qualifies, every value stays zero.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Ellalin.Metrology.Motion.Acs
{
    public class AcsJoystickAndAxisCalibration
    {
        private readonly double homeIndexPosition;
        private readonly int joystickCenter;
        private readonly int joystickDeadband;
        private readonly int joystickMinimum;
        private readonly int joystickProfile;
        private readonly int joystickVelocityScale;
        private readonly int joystickZeroA;
        private readonly int joystickZeroB;

        public AcsJoystickAndAxisCalibration(StreamReader sr)
        {
            if (sr == null)
            {
                throw new ArgumentNullException("sr");
            }

            while (!sr.EndOfStream)
            {
                string line = sr.ReadLine();
                // The length check keeps blank lines from indexing past the end; after the first
                // matching line the loop stops, so later lines are never read.
                if (line.Length > 0 && IsNumberStartChar(line[0]))
                {
                    int index = 0;

                    // The order fixes the file format: for example "100 -5 5 512 10 3 1 12.5"
                    // gives minimum 100, zero A -5, zero B 5, center 512, deadband 10, velocity
                    // scale 3, profile 1 and home index 12.5. The int casts truncate, so 7.9
                    // becomes 7.
                    joystickMinimum = (int)NextNumber(line, ref index);
                    joystickZeroA = (int)NextNumber(line, ref index);
                    joystickZeroB = (int)NextNumber(line, ref index);
                    joystickCenter = (int)NextNumber(line, ref index);
                    joystickDeadband = (int)NextNumber(line, ref index);
                    joystickVelocityScale = (int)NextNumber(line, ref index);
                    joystickProfile = (int)NextNumber(line, ref index);
                    homeIndexPosition = NextNumber(line, ref index);

                    break;
                }
            }
        }

        public int JoystickMinimum
        {
            get { return joystickMinimum; }
        }

        public int JoystickZeroA
        {
            get { return joystickZeroA; }
        }

        public int JoystickZeroB
        {
            get { return joystickZeroB; }
        }

        public int JoystickCenter
        {
            get { return joystickCenter; }
        }

        public int JoystickDeadband
        {
            get { return joystickDeadband; }
        }

        public int JoystickVelocityScale
        {
            get { return joystickVelocityScale; }
        }

        public int JoystickProfile
        {
            get { return joystickProfile; }
        }

        public double HomeIndexPosition
        {
            get { return homeIndexPosition; }
        }

        //
        // Parse the calibration line.
        //
        private static double NextNumber(string line, ref int index)
        {
            // Returns the next number at or after index and leaves index just past it, so repeated
            // calls walk the line left to right.
            var sb = new StringBuilder();

            // Skip to the begging of the number.
            while (index < line.Length)
            {
                // Only digits and minus start a number, so a leading plus or point is skipped:
                // ".5" reads as 5.
                if (IsNumberStartChar(line[index]))
                {
                    break;
                }
                ++index;
            }

            // Was the number found.
            if (index >= line.Length)
            {
                // A line with fewer than eight numbers leaves the remaining values at 0.
                return 0;
            }

            // At least the first character was found.
            sb.Append(line[index++]);

            while (index < line.Length)
            {
                // The buffer already holds the first character here, so a later minus is accepted
                // only right after an exponent letter; "1.5e-3" stays whole while "3-2" splits
                // into 3 and -2.
                if (!IsNumberChar(line[index], sb.ToString()))
                {
                    break;
                }
                sb.Append(line[index++]);
            }

            // Invariant culture makes the point the decimal separator whatever the machine locale;
            // a fragment such as a lone minus throws FormatException.
            return Convert.ToDouble(sb.ToString(), CultureInfo.InvariantCulture);
        }

        private static bool IsNumberStartChar(char c)
        {
            bool result = false;
            switch (c)
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                case '-':
                    result = true;
                    break;
            }

            return result;
        }

        private static bool IsNumberChar(char c, string numberString)
        {
            bool result = false;
            switch (c)
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    result = true;
                    break;

                case '-':
                    // An empty buffer allows a leading sign; otherwise a minus must directly
                    // follow E or e.
                    result = string.IsNullOrEmpty(numberString) || numberString.EndsWith("E", StringComparison.OrdinalIgnoreCase);
                    break;

                case 'e':
                    // At most one exponent letter per number, in either case.
                    result = false == numberString.Contains("e") && false == numberString.Contains("E");
                    break;

                case 'E':
                    result = false == numberString.Contains("e") && false == numberString.Contains("E");
                    break;

                case '.':
                    // At most one decimal point per number, so "1.2.3" reads as 1.2 and then .3 is
                    // picked up as 3.
                    result = false == numberString.Contains(".");
                    break;
            }

            return result;
        }
    }
}

/*
 * Stores a timestamp as milliseconds into the day plus a day count from MinDateTime. The DateTime
 * constructor splits an elapsed span into whole days and leftover milliseconds, and ToDateTime
 * adds them back onto MinDateTime. The byte constructor and GetBytes share a six-byte layout: four
 * bytes of milliseconds, then two bytes of days, in BitConverter's machine byte order. Equality
 * and hashing compare both fields.
 */
using System;
using System.Text;

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// Represents the time that the CAN controller changed the mode as a 
    /// DateTime object.
    /// </summary>
    public struct TimeOfDay
    {
        /// <summary>
        /// No range check is made, so a value of a day or more simply rolls over into extra days in
        /// ToDateTime.
        /// </summary>
        private int ms;
        private int days;


        /// <summary>
        /// Constructs a TimeOfDay by its milliseconds and days.
        /// </summary>
        /// <param name="ms"></param>
        /// <param name="days"></param>
        public TimeOfDay(int ms, int days)
        {
            this.ms = ms;
            this.days = days;
        }


        /// <summary>
        /// Constructs a TimeOfDay from a DateTime.
        /// </summary>
        /// <param name="dateTime"></param>
        public TimeOfDay(DateTime dateTime)
        {
            DateTime minDateTime = MinDateTime;
            TimeSpan ts = dateTime.Subtract(minDateTime);
            // Floor keeps the millisecond part non-negative before 1984: 31 December 1983 at 12:00
            // gives -0.5 days, so days is -1 and the remaining 12 hours become 43,200,000 ms.
            int days = Convert.ToInt32(Math.Floor(ts.TotalDays));
            ts = ts.Subtract(new TimeSpan(days, 0, 0, 0, 0));
            // Ticks below one millisecond are dropped here.
            int ms = Convert.ToInt32(Math.Floor(ts.TotalMilliseconds));

            this.ms = ms;
            this.days = days;
        }


        /// <summary>
        /// Constructs a TimeOfDay from an array of bytes.
        /// </summary>
        /// <param name="bytes"></param>
        public TimeOfDay(byte[] bytes)
        {
            ms = BitConverter.ToInt32(bytes, 0);
            // Needs at least six bytes; days is read unsigned, so it always comes out between 0
            // and 65535.
            days = Convert.ToInt32(BitConverter.ToUInt16(bytes, 4));
        }


        /// <summary>
        /// Returns a DateTime of the TimeOfDay.
        /// </summary>
        /// <returns></returns>
        public DateTime ToDateTime()
        {
            DateTime dateTime = MinDateTime;
            TimeSpan ts = new TimeSpan(days, 0, 0, 0, ms);
            dateTime = dateTime.Add(ts);
            return dateTime;
        }


        /// <summary>
        /// Returns the file time of the TimeOfDay.
        /// </summary>
        /// <returns></returns>
        public long ToFileTime()
        {
            // MinDateTime has an unspecified Kind, so ToFileTime treats the result as local time
            // and converts it to UTC.
            return ToDateTime().ToFileTime();
        }


        /// <summary>
        /// Returns the bytes of the TimeOfDay
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            byte[] millisecondBytes = BitConverter.GetBytes(ms);
            // Only the low two bytes are kept, so days round-trips through the byte constructor
            // only within 0 to 65535.
            byte[] daysBytes = BitConverter.GetBytes(days);
            return new byte[] { 
                millisecondBytes[0], 
                millisecondBytes[1], 
                millisecondBytes[2], 
                millisecondBytes[3], 
                daysBytes[0],
                daysBytes[1]  };
        }


        /// <summary>
        /// The nunmber of milliseconds into the day.
        /// </summary>
        public int Milliseconds
        {
            get { return ms; }
            set { ms = value; }
        }


        /// <summary>
        /// The number of days since January 1, 1984
        /// </summary>
        public int Days
        {
            get { return days; }
            set { days = value; }
        }


        /// <summary>
        /// The minimum date and time for the CAN controller to start counting.
        /// </summary>
        public static DateTime MinDateTime
        {
            get { return new DateTime(1984, 1, 1, 0, 0, 0, 0); }
        }


        #region class overrides

        public override bool Equals(object obj)
        {
            if (!(obj is TimeOfDay))
            {
                return false;
            }
            // Unboxes and reuses the field-by-field comparison below.
            return Equals((TimeOfDay)obj);
        }


        public bool Equals(TimeOfDay obj)
        {
            if (!ms.Equals(obj.Milliseconds))
            {
                return false;
            }
            if (!days.Equals(obj.Days))
            {
                return false;
            }

            return true;
        }


        public static bool operator ==(TimeOfDay t1, TimeOfDay t2)
        {
            return t1.Equals(t2);
        }


        public static bool operator !=(TimeOfDay t1, TimeOfDay t2)
        {
            return !(t1 == t2);
        }


        public override int GetHashCode()
        {
            // Equal timestamps always sum to the same hash.
            return ms.GetHashCode() + days.GetHashCode();
        }

        #endregion
    }
}

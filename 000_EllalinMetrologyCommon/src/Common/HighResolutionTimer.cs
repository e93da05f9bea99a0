namespace Ellalin.Metrology.Common
{
    using System.Diagnostics;

    /// <summary>
    /// Measures elapsed time with the high-resolution performance counter (Stopwatch), giving the
    /// time since Start as fractional seconds, milliseconds or microseconds.
    /// </summary>
    public class HighResolutionTimer
    {
        private readonly Stopwatch stopwatch = new Stopwatch();

        /// <summary>Starts, or resumes, measuring time.</summary>
        public void Start()
        {
            this.stopwatch.Start();
        }

        /// <summary>Gets the elapsed time in seconds.</summary>
        public double ElapsedSeconds
        {
            get { return (double)this.stopwatch.ElapsedTicks / Stopwatch.Frequency; }
        }

        /// <summary>Gets the elapsed time in milliseconds.</summary>
        public double ElapsedMilliseconds
        {
            get { return this.ElapsedSeconds * 1e3; }
        }

        /// <summary>Gets the elapsed time in microseconds.</summary>
        public double ElapsedMicroseconds
        {
            get { return this.ElapsedSeconds * 1e6; }
        }
    }
}

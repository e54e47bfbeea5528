/*
 * Wall-clock stopwatch. Start records a begin time, and Stop records an end time and returns the
 * difference.
 */
using System;

namespace GALRERIO.Cad.Utils
{
    /// <summary>
    /// a little class that holds a stop watch
    /// </summary>
    public class StopWatch
    {
        private DateTime _startTime;
        private DateTime _endTime;

        public void Start()
        {
            _startTime = DateTime.Now;
        }

        public TimeSpan Stop()
        {
            _endTime = DateTime.Now;
            return ElapsedTime;
        }

        public TimeSpan ElapsedTime
        {
            get
            {
                // Only meaningful after Stop; it is not updated while running.
                return _endTime - _startTime;
            }
        }
    }
}

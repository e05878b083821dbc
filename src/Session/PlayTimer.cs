/*
 * Stopwatch that adds a stored offset to its running time, so play time restored from a save keeps
 * counting from where it was.
 */
using System;
using System.Diagnostics;

namespace Code.Game.Session
{
    public class PlayTimer : Stopwatch
    {
        private TimeSpan initialElapsedTime;

        public new TimeSpan ElapsedTime
        {
            get
            {
                return Elapsed + initialElapsedTime;
            }
            set
            {
                // Setting replaces only the offset: set 90 s, run for 10 s, and the getter returns
                // 100 s.
                initialElapsedTime = value;
            }
        }
    }
}

/*
 * Supplies the real system clock, always in UTC, through ITimeSource.
 */
using System;

namespace ValvaTec.Common
{
    public class UtcTimeSource : ITimeSource
    {
        public DateTime Now()
        {
            return DateTime.UtcNow;
        }
    }
}

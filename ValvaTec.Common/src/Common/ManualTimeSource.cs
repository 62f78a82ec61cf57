/*
 * A clock whose Now returns whatever Current holds; both properties default to DateTime.UtcNow at
 * construction.
 */
using System;

namespace ValvaTec.Common
{
    public class ManualTimeSource : ITimeSource
    {
        public DateTime Initial { get; set; } = DateTime.UtcNow;
        public DateTime Current { get; set; } = DateTime.UtcNow;

        public DateTime Now()
        {
            return Current;
        }
    }
}

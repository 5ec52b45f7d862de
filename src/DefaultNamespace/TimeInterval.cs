/*
 * A serializable pair of integer bounds, Start and End, that marks an interval.
 */
using System;

namespace DefaultNamespace
{
    [Serializable]
    public struct TimeInterval
    {
        public int Start;
        public int End;
    }
}

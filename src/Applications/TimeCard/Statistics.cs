/*
 * Holds one user's monthly counts of absences, late arrivals and early leaves, as filled in by
 * TimeCardUtility.GetStatistics.
 */
using System;

namespace Applications.TimeCard
{
    public class Statistics
    {
        public Statistics()
        {
        }

        public Guid UserId { get; set; }

        public Int32 Absence { get; set; }

        public Int32 Late { get; set; }

        public Int32 LeaveEarly { get; set; }
    }
}

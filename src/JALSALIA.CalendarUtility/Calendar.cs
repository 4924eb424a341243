/*
 * Holds a working calendar: weekly working periods in Cycles, and per-date exceptions in Days,
 * where true marks an extra working day and false a holiday. Lookups use .Date, so the time of day
 * is ignored.
 */
using System;
using System.Collections.Generic;

namespace JALSALIA.CalendarUtility
{
    /// <summary>
    /// 工作日历：每周的工作时段，加上按日期的例外（节假日、临时工作日）
    /// </summary>
    public class Calendar
    {
        private List<Cycle> cycles = new List<Cycle>();
        private Dictionary<DateTime, bool> days = new Dictionary<DateTime, bool>();

        /// <summary>
        /// 每周的工作时段，按开始点排序
        /// </summary>
        public List<Cycle> Cycles
        {
            get { return cycles; }
        }

        /// <summary>
        /// 例外日期：true 为临时工作日，false 为节假日
        /// </summary>
        internal Dictionary<DateTime, bool> Days
        {
            get { return days; }
        }

        /// <summary>
        /// 是否节假日
        /// </summary>
        public bool IsHoliDay(DateTime day)
        {
            bool work;
            // A date absent from Days is neither a holiday nor a temporary work day, so both
            // checks return false for it.
            return days.TryGetValue(day.Date, out work) && !work;
        }

        /// <summary>
        /// 是否临时工作日
        /// </summary>
        public bool IsTempWorkDay(DateTime day)
        {
            bool work;
            return days.TryGetValue(day.Date, out work) && work;
        }
    }
}

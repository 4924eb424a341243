/*
 * Derives a user's work schedule from the calendar mapped to that user, then uses it to list
 * workdays and count attendance faults. Calendar cycles are minute offsets within a week, with
 * each 1440-minute band standing for one day. GetWeekWorkdays and GetWorkTime read those cycles.
 * IsWorkday combines the weekly pattern with the calendar's holidays and temporary workdays, and
 * GetWorkdays applies it day by day. GetStatistics compares time card rows against each user's own
 * calendar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALSALIA.CalendarUtility;
using JALSALIA.Common;

namespace Applications.TimeCard
{
    public class TimeCardUtility
    {
        /// <summary>
        /// Loaded once in the constructor and read by every method; cycles, holidays and temporary
        /// workdays all come from it.
        /// </summary>
        private Calendar cal;
        private Guid uid;

        public TimeCardUtility(Guid userId)
        {
            uid = userId;
            cal = CalendarFactory.Instance().GetUserMapCalendar(new SimpleMemberInfo(uid));
        }

        public Dictionary<int, bool> GetWeekWorkdays()
        {
            bool day1 = false;
            bool day2 = false;
            bool day3 = false;
            bool day4 = false;
            bool day5 = false;
            bool day6 = false;
            bool day7 = false;

            int spoint;
            int epoint;
            // Each cycle is placed by the 1440-minute band it falls in; for example, a cycle from
            // 1980 to 2460 skips the first test, passes the second and sets day2.
            foreach (Cycle c in cal.Cycles)
            {
                spoint = c.StartPoint;
                epoint = c.EndPoint;

                if (spoint < 1440)
                {
                    day1 = true;
                    continue;
                }

                if (spoint > 1440 && epoint < 2880)
                {
                    day2 = true;
                    continue;
                }

                if (spoint > 2880 && epoint < 4320)
                {
                    day3 = true;
                    continue;
                }

                if (spoint > 4320 && epoint < 5760)
                {
                    day4 = true;
                    continue;
                }

                if (spoint > 5760 && epoint < 7200)
                {
                    day5 = true;
                    continue;
                }

                if (spoint > 7200 && epoint < 8640)
                {
                    day6 = true;
                    continue;
                }

                if (spoint > 8640)
                {
                    day7 = true;
                }
            }

            // Keys follow DayOfWeek numbering so IsWorkday can index by (int)DayOfWeek; the first
            // band is key 1 (Monday) and the seventh band is key 0 (Sunday).
            return new Dictionary<int, bool> { { 1, day1 }, { 2, day2 }, { 3, day3 }, { 4, day4 }, { 5, day5 }, { 6, day6 }, { 0, day7 } };
        }

        public Dictionary<string, TimeSpan> GetWorkTime()
        {
            // These defaults of 9:00 to 17:30 stay in force when the calendar has no cycles.
            int dftSH = 9; //默认上班点
            int dftSM = 0;
            int dftEH = 17; //默认下班点
            int dftEM = 30;

            if (cal.Cycles.Count() != 0)
            {
                // Only the first cycle sets the daily hours, on the assumption that every workday
                // shares them.
                int sp = cal.Cycles[0].StartPoint;
                int ep = cal.Cycles[0].EndPoint;

                if (sp < 1440)
                {
                    dftSH = sp / 60;
                    dftSM = sp % 60;
                    // Reducing by 1440 turns a week offset into a time of day; for example, start
                    // 1980 and end 2460 give 540 and 1020 minutes, which is 9:00 and 17:00.
                    dftEH = ep % 1440 / 60;
                    dftEM = ep % 60;
                }
                else if (sp > 1440)
                {
                    dftSH = sp % 1440 / 60;
                    dftSM = sp % 60;
                    dftEH = ep % 1440 / 60;
                    dftEM = ep % 60;
                }
            }

            return new Dictionary<string, TimeSpan>
            {
                {"Start", new DateTime(2010,1,1,dftSH,dftSM,0).TimeOfDay},
                {"End", new DateTime(2010,1,1,dftEH,dftEM,0).TimeOfDay}
            };
        }

        public string GetWorkTimeStart()
        {
            // The TimeSpan text ("09:00:00") is parsed as a time on the current date and formatted
            // back to HH:mm:ss.
            return Convert.ToDateTime(GetWorkTime()["Start"].ToString()).ToString("HH:mm:ss");
        }

        public string GetWorkTimeEnd()
        {
            return Convert.ToDateTime(GetWorkTime()["End"].ToString()).ToString("HH:mm:ss");
        }

        public bool IsWorkday(DateTime day_point)
        {
            Dictionary<int, bool> wwd = GetWeekWorkdays();
            bool rValue = false;

            // A holiday, or a day off in the weekly pattern, counts as a workday only when the
            // calendar marks it as a temporary workday.
            if (cal.IsHoliDay(day_point) || !wwd[(int)day_point.DayOfWeek])
            {
                if (cal.IsTempWorkDay(day_point))
                    rValue = true;
            }
            else
            {
                rValue = true;
            }

            return rValue;
        }

        public List<App_TimeCard> GetWorkdays(DateTime start, DateTime end)
        {
            List<App_TimeCard> aTC = new List<App_TimeCard>();

            // The loop compares dates only, so both end days are included; each entry keeps the
            // time of day that start had.
            for (DateTime dt = start; dt.Date <= end.Date; dt = dt.AddDays(1))
            {
                if (IsWorkday(dt.Date))
                {
                    aTC.Add(new App_TimeCard
                    {
                        UserID = uid,
                        DDate = dt
                    });
                }
            }

            return aTC;
        }

        public List<App_TimeCard> GetWorkdays(DateTime date)
        {
            // Covers the whole calendar month that contains date, from the 1st to its last day.
            DateTime start = new DateTime(date.Year, date.Month, 1);
            DateTime end = start.AddMonths(1).AddDays(-1);
            return GetWorkdays(start, end);
        }

        public IQueryable<Statistics> GetStatistics(DateTime date)
        {
            TimeCardDataContext tcdc = new TimeCardDataContext();

            DateTime startDate = new DateTime(date.Year, date.Month, 1);
            DateTime endDate = startDate.AddMonths(1).AddDays(-1);
            // When the month reaches today or later, it is cut off at yesterday, so today's
            // partial records are left out; for a future month this puts the end before the start
            // and no workdays are counted.
            endDate = endDate.Date >= DateTime.Now.Date ? DateTime.Now.Date.AddDays(-1) : endDate;

            // ToList brings the rows into memory before grouping, so the per-user calendar calls
            // run in .NET; users with no rows in the range get no Statistics entry.
            var list = from t in (from t in tcdc.App_TimeCard
                       where t.DDate.Value.Date >= startDate.Date && t.DDate.Value.Date <= endDate.Date
                       select t).ToList()
                       group t by t.UserID into g
                       let tc = g.Key == uid ? this : new TimeCardUtility(g.Key) //每个人员按自己的日历
                       let dffTime = tc.GetWorkTime()
                       let start = dffTime["Start"]
                       let end = dffTime["End"]
                       let workdaysCount = tc.GetWorkdays(startDate, endDate).Count
                       select new Statistics
                       {
                           // Absence adds records with no arrival time to workdays with no record
                           // at all; for example, 20 workdays and 18 records, one with no DUTime,
                           // give 1 + 2 = 3. A null time makes the Late or LeaveEarly comparison
                           // false, so such rows are not counted there.
                           UserId = g.Key,
                           Absence = (g.Count(s => s.DUTime.HasValue == false)) + (workdaysCount - g.Count()),
                           Late = g.Count(s => s.DUTime?.TimeOfDay > start),
                           LeaveEarly = g.Count(le => le.DLtime?.TimeOfDay < end)
                       };

            return list.AsQueryable();
        }
    }
}

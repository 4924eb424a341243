/*
 * Checks TimeCardUtility's workday lookups and monthly attendance counts against rows written
 * straight into the calendar, mapping and time-card tables. UserWithCalendar creates a calendar
 * with optional weekday periods and exception days and maps a new user to it; Card adds one day's
 * clock-in and clock-out. A user with no mapped calendar is expected to fall back to a default
 * with working hours 09:00 to 17:30. The statistics tests expect one entry per user with cards in
 * the month, not only for the user passed to TimeCardUtility.
 */
using System;
using System.Linq;
using Applications.TimeCard;
using Xunit;

namespace Enterprise.Tests
{
    public class TimeCardTests
    {
        /// <summary>
        /// Every statement goes to the application database.
        /// </summary>
        static void Exec(string sql) { TestDb.Exec(TestDb.App, sql); }

        // 新日历（周一至周五 09:00-18:00，可无时段）及其例外日期，映射给新用户
        static Guid UserWithCalendar(bool cycles, params string[] days)
        {
            Guid cal = Guid.NewGuid(), user = Guid.NewGuid();
            Exec($"insert into Basic_Calendar values ('{cal}', 'test', 0)");
            // Periods count minutes from the week's start, 1440 per day: d = 0 gives 540 to 1080,
            // d = 1 gives 1980 to 2520, i.e. 09:00 to 18:00 on the first five days.
            for (int d = 0; cycles && d < 5; d++)
                Exec($"insert into Basic_CalendarCycle values ('{cal}', {d * 1440 + 540}, {d * 1440 + 1080})");
            foreach (string day in days)
                Exec($"insert into Basic_CalendarDay values ('{cal}', '{day.Substring(1)}', {(day[0] == '+' ? 1 : 0)})");
            Exec($"insert into Basic_CalendarUserMap values ('{user}', '{cal}')");
            return user;
        }

        static void Card(Guid user, string day, string up, string leave)
        {
            // A null time becomes SQL null; otherwise the time is joined to the day as one quoted
            // datetime.
            Func<string, string> t = s => s == null ? "null" : $"'{day} {s}'";
            Exec($"insert into App_TimeCard values ('{Guid.NewGuid()}', '{user}', '{day}', {t(up)}, {t(leave)})");
        }

        [Fact]
        public void WorkCalendarOfAUser()
        {
            // 2021-02-12 周五为节假日，2021-02-20 周六为临时工作日
            var tc = new TimeCardUtility(UserWithCalendar(true, "-2021-02-12", "+2021-02-20"));

            var week = tc.GetWeekWorkdays();
            // Indexed by DayOfWeek: 1 to 5 have periods, 0 and 6 do not.
            Assert.True(week[1] && week[5]);
            Assert.False(week[6] || week[0]);
            Assert.Equal("09:00:00", tc.GetWorkTimeStart());
            Assert.Equal("18:00:00", tc.GetWorkTimeEnd());
            Assert.True(tc.IsWorkday(new DateTime(2021, 2, 11)));
            Assert.False(tc.IsWorkday(new DateTime(2021, 2, 13)));
            Assert.False(tc.IsWorkday(new DateTime(2021, 2, 12)));
            Assert.True(tc.IsWorkday(new DateTime(2021, 2, 20)));
            // Two full weeks hold 10 weekdays; the holiday removes one and the working Saturday
            // adds one, so 10 again.
            Assert.Equal(10, tc.GetWorkdays(new DateTime(2021, 2, 8), new DateTime(2021, 2, 21)).Count);
            // The single-date call is expected to count the whole month: 20 weekdays, one off, one
            // added.
            Assert.Equal(20, tc.GetWorkdays(new DateTime(2021, 2, 17)).Count);
        }

        [Fact]
        public void DefaultCalendarAndDefaultWorkTime()
        {
            var dft = new TimeCardUtility(Guid.NewGuid());
            Assert.Equal("17:30:00", dft.GetWorkTimeEnd());
            Assert.Equal(20, dft.GetWorkdays(new DateTime(2021, 2, 1)).Count);

            // 无工作时段的日历：上下班时间取 09:00-17:30，只有临时工作日上班
            var none = new TimeCardUtility(UserWithCalendar(false, "+2021-02-20"));
            Assert.Equal("09:00:00", none.GetWorkTimeStart());
            Assert.Equal("17:30:00", none.GetWorkTimeEnd());
            Assert.Single(none.GetWorkdays(new DateTime(2021, 2, 1)));

            // 第一个时段跨过午夜：周一 22:00 至周二 06:00
            Guid night = UserWithCalendar(false);
            Exec($"insert into Basic_CalendarCycle select CalendarID, 1320, 1800 from Basic_CalendarUserMap where UserID = '{night}'");
            // 1800 minutes lies past the next midnight, so the end time wraps to 06:00.
            Assert.Equal("06:00:00", new TimeCardUtility(night).GetWorkTimeEnd());
        }

        [Fact]
        public void MonthlyStatistics()
        {
            Guid a = UserWithCalendar(true, "-2021-02-12", "+2021-02-20"), b = Guid.NewGuid();
            Card(a, "2021-01-29", null, null);
            Card(a, "2021-02-01", "08:55:00", "18:05:00");
            Card(a, "2021-02-02", "09:10:00", "18:00:00");
            Card(a, "2021-02-03", "08:50:00", "17:00:00");
            Card(a, "2021-02-04", null, null);
            Card(a, "2021-03-01", null, null);
            Card(b, "2021-02-05", "09:30:00", "17:30:00");

            // A date inside the month counts the whole month and also yields an entry for b, who
            // has no calendar.
            var stat = new TimeCardUtility(a).GetStatistics(new DateTime(2021, 2, 9)).ToList();
            var sa = stat.Single(s => s.UserId == a);
            var sb = stat.Single(s => s.UserId == b);
            // a has 20 workdays, and three carry clock times, so 17 absences; 09:10 is late and
            // 17:00 leaves early, while cards outside the month or with both times null do not
            // count as attendance.
            Assert.Equal(new[] { 17, 1, 1 }, new[] { sa.Absence, sa.Late, sa.LeaveEarly });
            // b 按默认日历 09:00-17:30 统计
            Assert.Equal(new[] { 19, 1, 0 }, new[] { sb.Absence, sb.Late, sb.LeaveEarly });
        }

        [Fact]
        public void StatisticsOfThisMonthEndYesterday()
        {
            // 每天上班的日历：本月至昨天的天数即应出勤天数，今天的记录不计
            Guid cal = Guid.NewGuid(), user = Guid.NewGuid();
            Exec($"insert into Basic_Calendar values ('{cal}', 'test', 0)");
            // d < 7 puts a period on every day, so every day from the 1st to yesterday is a
            // workday.
            for (int d = 0; d < 7; d++)
                Exec($"insert into Basic_CalendarCycle values ('{cal}', {d * 1440 + 540}, {d * 1440 + 1080})");
            Exec($"insert into Basic_CalendarUserMap values ('{user}', '{cal}')");
            DateTime today = DateTime.Today;
            Card(user, today.ToString("yyyy-MM-dd"), "08:00:00", "19:00:00");
            Card(user, today.ToString("yyyy-MM-01"), "08:00:00", "19:00:00");

            var mine = new TimeCardUtility(user).GetStatistics(today).ToList().Where(s => s.UserId == user).ToList();
            // On the 1st the range before today is empty and no entry is expected; otherwise
            // today.Day − 1 days, less the 1st's card, gives today.Day − 2.
            if (today.Day == 1)
                Assert.Empty(mine);
            else
                Assert.Equal(today.Day - 2, mine.Single().Absence);
        }
    }
}

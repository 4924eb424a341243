/*
 * Integration tests for platform helpers against the test databases: the Data class's SQL and
 * membership helpers, the calendar grid, the project log, the messages portlet and the dictionary
 * cache. An Org fixture shared by the class supplies the organisation ids. tag is new for each
 * test instance and marks the rows a test writes, so that its queries find only those rows. Most
 * tests seed rows with TestDb.Exec and read them back through the code under test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using JALSALIA;
using JALSALIA.Common.Addon;
using PlatformManage.HeadPageMagage;
using ZENRERIX;
using Xunit;
using Dict = JALSALIA.Extensions.Dictionary;

namespace Enterprise.Tests
{
    public class MembersTests : IClassFixture<Org>
    {
        readonly Org org;
        readonly string tag = Guid.NewGuid().ToString("N");
        public MembersTests(Org org) { this.org = org; }

        [Fact]
        public void ExecuteDataSetAndTableColumnsOfCurrentCatalog()
        {
            Assert.Equal("2", Data.ExecuteDataSet("select 1+1").Tables[0].Rows[0][0].ToString());

            // Each column is flattened to "Type Length isPrimarykey isNull"; two spaces in a row
            // mean the key field came back empty for that column.
            var cols = Data.GetTableColumns("CJ_Log", Data._Application_DatabaseLink).Tables[0].Rows.Cast<DataRow>()
                .ToDictionary(r => (string)r["ColName"], r => $"{r["Type"]} {r["Length"]} {r["isPrimarykey"]} {r["isNull"]}");
            Assert.Equal(6, cols.Count);
            Assert.Equal("int 4 1 0", cols["ID"]);
            Assert.Equal("uniqueidentifier 16  1", cols["OwnerID"]);
            Assert.Equal("varchar 100  1", cols["OwnerName"]);
            Assert.Equal("datetime 8  1", cols["Date"]);

            // The same lookup returns the default of hr_button.taxis as "(0)" on the base-data
            // link, while CJ_Log gives no rows there, so columns are looked up only in the catalog
            // of the link that is passed in.
            Assert.Equal("(0)", Data.GetTableColumns("hr_button", Data._BaseDataLink).Tables[0].Select("ColName='taxis'")[0]["defaultValue"]);
            Assert.Equal(0, Data.GetTableColumns("CJ_Log", Data._BaseDataLink).Tables[0].Rows.Count);
        }

        [Fact]
        public void MembershipOfUnitsStationsAndPersons()
        {
            string root = org.Root.ToString(), person = org.Person.ToString(), loner = org.Loner.ToString();
            // Blank and whitespace entries are skipped, and Root's id still matches in braces and
            // upper case, so Person counts as a member through Root.
            Assert.True(Data.IsMemberInIDString(new[] { "", "{" + root.ToUpper() + "}", " " }, org.Person));
            Assert.True(Data.IsMemberInIDString(new[] { org.Station.ToString() }, org.Person));
            Assert.True(Data.IsMemberInIDString(new[] { Guid.NewGuid().ToString(), loner }, org.Loner));
            Assert.False(Data.IsMemberInIDString(new[] { root, org.Station.ToString(), person }, org.Loner));

            // The last argument is the number of votes needed: Person listed twice gives 2 and
            // once gives 1, Root's single entry is enough for 1, and Root plus Loner still give
            // Person only 1.
            Assert.True(Data.IsMemberInVoteIDString(new[] { person, "", person }, org.Person, 2));
            Assert.False(Data.IsMemberInVoteIDString(new[] { person }, org.Person, 2));
            Assert.True(Data.IsMemberInVoteIDString(new[] { root }, org.Person, 1));
            Assert.False(Data.IsMemberInVoteIDString(new[] { root, loner }, org.Person, 2));
        }

        [Fact]
        public void CalendarGridMarksDaysWithNotes()
        {
            string memid = Guid.NewGuid().ToString(), other = Guid.NewGuid().ToString();
            Func<string, string, string, string, string> note = (m, from, to, text) =>
                $"insert into calendar_note (memberid,begindate,enddate,ThisContent) values ('{m}','{from}','{to}','{text}')";
            TestDb.Exec(TestDb.App,
                note(memid, "2031-02-27 09:00:00", "2031-03-01 10:00:00", "出差"),
                note(memid, "2031-03-05 09:00:00", "2031-03-05 18:00:00", "开会"),
                note(other, "2031-03-10 09:00:00", "2031-03-10 18:00:00", "他人"));

            var days = new Dictionary<int, string>();
            // Columns 7 to 13 of each grid row hold the day cells; the day number is the digits
            // just before </td>, and cells that are not strings are skipped.
            foreach (DataRow r in Data.CreateGrid("2031", "3", memid).Rows)
                for (int i = 7; i < 14; i++)
                    if (r[i] is string html) days[int.Parse(Regex.Match(html, @">(\d+)</td>").Groups[1].Value)] = html;

            // March 2031 has 31 cells; the note from Feb 27 to Mar 1 marks only day 1 in March,
            // and the other member's note on the 10th marks nothing.
            Assert.Equal(31, days.Count);
            Assert.Equal(new[] { 1, 5 }, days.Where(d => d.Value.Contains("background-color:red")).Select(d => d.Key).OrderBy(d => d));
            // The title lists each note's text followed by a comma.
            Assert.Contains("title=\"出差,\"", days[1]);
            Assert.Contains("title=\"开会,\"", days[5]);
        }

        [Fact]
        public void ProjectLogStoresOwnerName()
        {
            // Entries without an explicit owner take the owner id and name from the session's
            // OnLineUser, here Person.
            TestDb.Session()["OnLineUser"] = new OnLineUser(org.Person);
            // 120 ms lies on datetime's 1/300 s steps (.000, .003, .007), so the value reads back
            // unchanged and the full row compare holds.
            var when = new DateTime(2030, 1, 2, 3, 4, 5, 120);
            CJ_Log.Add(LogType.Edit, tag + "1");
            CJ_Log.Add("导入", tag + "2");
            // With an explicit owner and an empty name the stored name is Loner's, while a given
            // name is kept as is even for an unknown id.
            CJ_Log.Add("删除", "", org.Loner, when, tag + "3");
            CJ_Log.Add("删除", "旧名", Guid.NewGuid(), when, tag + "4");

            // Each ActionInfo is the tag followed by 1 to 4, so ordering by it gives the order of
            // the Add calls.
            var rows = Data.ExecuteDataSet($"select Type,OwnerName,OwnerID,Date from CJ_Log where ActionInfo like '{tag}%' order by ActionInfo").Tables[0].Rows;
            Assert.Equal(4, rows.Count);
            Assert.Equal(new object[] { "Edit", "张三", org.Person }, rows[0].ItemArray.Take(3));
            Assert.Equal(new object[] { "导入", "张三", org.Person }, rows[1].ItemArray.Take(3));
            Assert.Equal(new object[] { "删除", "李四", org.Loner, when }, rows[2].ItemArray);
            Assert.Equal("旧名", rows[3]["OwnerName"]);
        }

        [Fact]
        public void MessagesPortletNewestFirstInForceOnly()
        {
            Guid member = Guid.NewGuid();
            string title = "通知" + tag;
            // Yields a quoted SQL datetime literal the given number of hours from now; the quotes
            // are escaped inside the format string.
            Func<int, string> at = hours => DateTime.Now.AddHours(hours).ToString("\\'yyyy-MM-dd HH:mm:ss\\'");
            Func<string, int, string, string> msg = (caption, validHours, invalid) =>
                $"insert into messages values ('{Guid.NewGuid()}','{member}','{title}','{caption}','/m',{at(validHours)},{invalid})";
            TestDb.Exec(TestDb.Platform, msg("三天前", -72, "null"), msg("昨天", -24, at(48)), msg("两天前", -48, "null"), msg("明天", 24, "null"),
                msg("已失效", -1, at(-1)), msg("别人", -1, "null").Replace(member.ToString(), org.Loner.ToString()), msg("其他", -1, "null").Replace("通知", "其他"));
            TestDb.Session()["MemID"] = member.ToString();
            IBaseItem portlet = new MessagesItemObject();

            // In force means dated in the past with a null or future end: 昨天 (−24 h) comes before
            // 两天前 (−48 h), while 明天, 已失效 (ended an hour ago), 别人 (Loner's) and 其他 (other title)
            // are excluded.
            XElement sheet = portlet.GetDataElement(title, 2);
            Assert.Equal(new[] { "昨天", "两天前" }, sheet.Elements("Row").Select(r => (string)r.Attribute("Caption")));
            // With room for 10, 三天前 joins as the third row, and a title with no messages yields
            // null rather than an empty element.
            Assert.Equal(3, portlet.GetDataElement(title, 10).Elements("Row").Count());
            Assert.Null(portlet.GetDataElement("无" + tag, 5));

            // Two listed titles end with tag, 通知 and 其他, so the same title is not listed twice.
            var titles = portlet.GetListDescribe().Elements("Item").Select(i => (string)i.Attribute("Parameter"));
            Assert.Equal(2, titles.Count(t => t.EndsWith(tag)));
        }

        [Fact]
        public void DictionaryCacheFollowsEvents()
        {
            Guid root = Guid.NewGuid(), child = Guid.NewGuid(), added = Guid.NewGuid();
            TestDb.Exec(TestDb.Platform,
                $"insert into dictionary (ID,ParentID,Name,Value) values ('{root}',null,'性别{tag}','sex')",
                $"insert into dictionary (ID,ParentID,Name,Value) values ('{child}','{root}','男','1')");
            // cached reads the XML item held by Dict.Items, while fresh reloads the root from the
            // database through Dictionary.Instance.
            Func<XElement> cached = () => Dict.Items.Descendants("Item").Single(i => (string)i.Attribute("ID") == root.ToString());
            Func<Dictionary.Item> fresh = () => Dictionary.Instance.GetRootItems().Single(i => i.ID == root);

            XElement item = cached();
            Assert.Equal(new[] { child.ToString() }, item.Elements("Item").Select(i => (string)i.Attribute("ID")));

            TestDb.Exec(TestDb.Platform, $"update dictionary set Value='gender' where ID='{root}'");
            // A direct SQL change is not seen by the cache until the update event is raised with
            // the reloaded root and the cached element.
            Assert.Equal("sex", (string)cached().Attribute("Value"));
            Dict.OnUpdateEventHandler(new Dict.UpdateEventArgs(fresh(), item));
            Assert.Equal("gender", (string)cached().Attribute("Value"));

            TestDb.Exec(TestDb.Platform, $"insert into dictionary (ID,ParentID,Name,Value) values ('{added}','{root}','女','2')");
            Dict.OnInsertEventHandler(new Dict.InsertEventArgs(null, fresh()));
            Assert.Equal(2, cached().Elements("Item").Count());

            TestDb.Exec(TestDb.Platform, $"delete from dictionary where ID='{child}'");
            // The delete event gets the cached first child element and the reloaded root, after
            // which only the added child remains.
            Dict.OnDeleteEventHandler(new Dict.DeleteEventArgs(item.Element("Item"), fresh()));
            Assert.Equal(new[] { added.ToString() }, cached().Elements("Item").Select(i => (string)i.Attribute("ID")));
        }
    }
}

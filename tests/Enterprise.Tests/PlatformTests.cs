/*
 * Sets up shared test data and a fake web request, then checks platform lookups, header-button
 * markup and the asset purview class against a live SQL Server database. TestDb looks up a
 * connection-string setting from App.config on every call and runs or reads SQL. Its static
 * constructor has to run before the first web object is built. Org inserts a small set of linked
 * rows once per test class through xUnit's class fixture, and PlatformTests reads its GUIDs to
 * drive the lookups. Session installs a new HttpContext with an empty session as
 * HttpContext.Current, so code under test that reads the session sees the values a test puts
 * there.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using Applications.Hr;
using Xunit;

namespace Enterprise.Tests
{
    static class TestDb
    {
        /// <summary>
        /// These are names of connection-string entries in App.config, not connection strings; Exec
        /// and Query resolve them on each call.
        /// </summary>
        public const string Platform = "JALSALIAConnectionString", App = "JALSALIAApplicationConnectionString";

        public static void Exec(string setting, params string[] sqls)
        {
            // One connection serves all statements of a call, run in the given order, so later
            // statements can use rows the earlier ones inserted; an exception stops the remaining
            // ones.
            using (var cn = new SqlConnection(ConfigurationManager.ConnectionStrings[setting].ConnectionString))
            {
                cn.Open();
                foreach (var sql in sqls) new SqlCommand(sql, cn).ExecuteNonQuery();
            }
        }

        public static DataTable Query(string setting, string sql)
        {
            var dt = new DataTable();
            // The adapter builds, opens and closes its own connection from the string, so no
            // connection outlives the call.
            new SqlDataAdapter(sql, ConfigurationManager.ConnectionStrings[setting].ConnectionString).Fill(dt);
            return dt;
        }

        // Mono's System.Web, on its first HttpRequest, swaps ConfigurationManager over to its web configuration
        // (no connection strings outside a web host): mark that swap as done, so App.config keeps serving.
        static TestDb()
        {
            // As a static constructor this runs before the first use of any TestDb member, so
            // Exec, Query and Session all see the configuration it sets.
            var manager = typeof(System.Web.Configuration.WebConfigurationManager);
            var config = manager.Assembly.GetType("System.Web.Configuration.Web20DefaultConfig").GetMethod("GetInstance").Invoke(null, null);
            manager.GetField("config", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, config);
        }

        /// <summary>HttpContext.Current with an empty session.</summary>
        public static HttpSessionState Session(TextWriter response = null)
        {
            // Empty path and query text are enough for the request; the response writes into the
            // given writer, or a throwaway one, so a test can inspect what the page wrote.
            var ctx = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(response ?? new StringWriter()));
            // A new, writable session with a fresh id, a 20-minute timeout, cookies and in-process
            // storage.
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer(Guid.NewGuid().ToString(), new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // Each call replaces the context set by an earlier call, so session values never carry
            // over from one Session call to the next.
            HttpContext.Current = ctx;
            return ctx.Session;
        }
    }

    /// <summary>A root unit, a unit under it with one station, a person on that station and a person without station.</summary>
    public class Org
    {
        /// <summary>
        /// Fresh GUIDs keep these rows apart from rows left by earlier runs and by other tests.
        /// </summary>
        public readonly Guid Root = Guid.NewGuid(), Unit = Guid.NewGuid(), Station = Guid.NewGuid(), Person = Guid.NewGuid(), Loner = Guid.NewGuid();

        /// <summary>
        /// Runs once per test class, because xUnit creates one fixture instance and hands it to
        /// every test of PlatformTests.
        /// </summary>
        public Org()
        {
            TestDb.Exec(TestDb.Platform,
                $"insert into t4 (f1,f2,f3) values ('{Root}','总部',null),('{Unit}','人事部','{Root}')",
                $"insert into t6 (f1,f2,f3) values ('{Root}/{Unit}','{Station}','专员')",
                $"insert into t5 (f1,f2,f3) values ('{Person}','张三','13800000000'),('{Loner}','李四',null)",
                $"insert into t7 (f1,f2) values ('{Station}','{Person}')");
        }
    }

    public class PlatformTests : IClassFixture<Org>
    {
        readonly Org org;
        public PlatformTests(Org org) { this.org = org; }

        [Fact]
        public void StationDepartAndOneData()
        {
            // Person is linked to Station by the t7 row, and Station to the Root/Unit path in t6,
            // so the expected depart is Unit, the last part of that path.
            Assert.Equal(org.Station.ToString(), function.GetStation(org.Person.ToString()));
            Assert.Equal(org.Unit.ToString(), function.GetDepart(org.Person.ToString()));
            Assert.Equal("张三", function.GetOneData("t5", "f2", "f1='" + org.Person + "'"));

            // Concatenation checks all three at once: Loner has no t7 row and the new GUID has no
            // t5 row, so each call must yield empty text.
            Assert.Equal("", function.GetStation(org.Loner.ToString()) + function.GetDepart(org.Loner.ToString())
                + function.GetOneData("t5", "f2", "f1='" + Guid.NewGuid() + "'"));
        }

        [Fact]
        public void HeadButtonsOfMemberUnitAndStationInTaxisOrderThenFromSession()
        {
            const string person = "6a1e3c52-0f2b-4d51-9a53-3d6c8e0b7a03", depart = "6a1e3c52-0f2b-4d51-9a53-3d6c8e0b7a01";
            // Buttons hang under the row whose parentid is 0; the random tag suffix makes this
            // test's titles unique, so the regex below picks out only its own buttons.
            string root = function.GetOneData("hr_button", "id", "parentid=0"), tag = Guid.NewGuid().ToString("N");
            // Builds one hr_button insert from title, ico, button type, member and taxis.
            Func<string, string, string, object, int, string> button = (title, ico, type, member, taxis) =>
                $"insert into hr_button (parentid,title,url,ico,buttontype,memberid,taxis) values ({root},'{title}{tag}','u','{ico}','{type}','{member}',{taxis})";
            // The test expects unit (member list holding Unit), station and self to show for the
            // person under "3"; upper (Root), other (Loner) and depart (a different button type)
            // must not.
            TestDb.Exec(TestDb.Platform,
                button("unit", "i.gif", person, "x," + org.Unit, 2), button("station", "", "{" + person + "}", org.Station, 1),
                button("self", "", person, "{" + org.Person + "}", 3), button("upper", "", person, org.Root, 0),
                button("other", "", person, org.Loner, 0), button("depart", "", depart, org.Person, 0));
            // memid in the session marks Person as the current member for GetHeadButton.
            TestDb.Session()["memid"] = org.Person.ToString();

            string bar = function.GetHeadButton("3");
            // Captures the word in front of each tag, so titles come out in markup order.
            var shown = Regex.Matches(bar, @"(\w+)" + tag).Cast<Match>().Select(m => m.Groups[1].Value);
            // The order follows taxis 1, 2, 3, not the insert order.
            Assert.Equal(new[] { "station", "unit", "self" }, shown);
            // Only the unit button has an ico, so exactly one img tag is expected.
            Assert.Single(Regex.Matches(bar, "<img src='i.gif'"));

            TestDb.Exec(TestDb.Platform, button("late", "", person, org.Person, 4));
            // Straight after the late insert, the same call must return the earlier markup
            // unchanged; only after a call with "1" does "3" include late.
            Assert.Equal(bar, function.GetHeadButton("3"));
            Assert.Contains("depart" + tag, function.GetHeadButton("1"));
            Assert.Contains("late" + tag, function.GetHeadButton("3"));
            // An argument with no matching buttons yields just the empty menu wrapper.
            Assert.Equal("<div id='right_title' nowrap='true'><ul class='right_title_menu'></ul></div>", function.GetHeadButton("9"));
        }

        [Fact]
        public void AssetPurviewAddModifyDelete()
        {
            var purview = new Purview();
            string user = Guid.NewGuid().ToString();
            // Joins every purview row of the user as managedept/purview with "|", so an empty
            // string means none remain.
            Func<string> stored = () => string.Join("|", TestDb.Query(TestDb.App, $"select managedept,purview from app_assets_purview where userid='{user}'")
                .Rows.Cast<DataRow>().Select(r => r[0] + "/" + r[1]));
            // Apostrophes in both values must be stored and read back unchanged.
            Assert.Equal(1, purview.AddNew(user, "O'Neil's", "a'b"));
            Assert.Equal("O'Neil's/a'b", stored());
            string id = TestDb.Query(TestDb.App, $"select id from app_assets_purview where userid='{user}'").Rows[0][0].ToString();

            Assert.Equal(1, purview.Modify("d'2", "p'2", id));
            // An id with trailing text matches no row and returns 0, as does a non-numeric id for
            // Delete; the row keeps its modified values.
            Assert.Equal(0, purview.Modify("x", "y", id + " or 1=1"));
            Assert.Equal(0, purview.Delete("abc"));
            Assert.Equal("d'2/p'2", stored());
            Assert.Equal(1, purview.Delete(id));
            Assert.Equal("", stored());
        }
    }
}

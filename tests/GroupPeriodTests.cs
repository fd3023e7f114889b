/*
 * Runs the group check-in and check-out, the period cost and the period history of
 * wsCallCostsWebService against a fixed set of calls. GroupPeriodData creates the group and its
 * calls once for the class. Each test instance switches to es-AR, empties the group's periods, and
 * restores the culture in Dispose. Helpers build the request struct from a query string, call the
 * check-in and check-out methods, read or insert group_cost_period rows, and flatten cost tables.
 * Expected simple-tariff prices are computed from the '@' rows of call_cost, so they follow
 * whatever those rows hold.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.UI.WebControls;
using WSClassLibrary;
using Xunit;

namespace Tests
{
    // Group "T8 Hab 101" (stations 7801, 7802) and calls of January 2038 on trunk 78: before, inside and
    // after the period 05/01 08:00 - 07/01 18:00, an incoming one and one of station 7803 (not in the group)
    public class GroupPeriodData : IDisposable
    {
        public readonly string Group;

        public GroupPeriodData()
        {
            // Clears rows left from an earlier run before inserting.
            Dispose();
            Db.Exec("insert into smdr_groups (group_name, group_desc, everyone) values ('T8 Hab 101', 'T8', 0)");
            Group = Db.Scalar("select group_id from smdr_groups where group_name = 'T8 Hab 101'").ToString();
            Db.Exec("insert into group_station_map (group_id, station) values (?, '7801'), (?, '7802')", Group, Group);
            foreach (var c in new[] { "OB 7801 2038-01-04 10:00:00 60 78815550100", "OB 7801 2038-01-05 10:00:00 120 78815550101",
                "OB 7802 2038-01-06 11:00:00 45 78815550102", "IN 7801 2038-01-06 12:00:00 60 78815550101",
                "OB 7803 2038-01-06 13:00:00 60 78815550101", "OB 7801 2038-01-08 10:00:00 200 78815550103" })
            {
                var f = c.Split(' ');
                // duration_minutes rounds up: (120 + 59) / 60 = 2, (45 + 59) / 60 = 1, and (200 +
                // 59) / 60 = 4.
                Db.Exec("insert into calls (call_type, begin_date, begin_datetime, duration_seconds, duration_minutes, station, trunk_line, number_dialed) values (?, ?, ?, ?, ?, ?, 78, ?)",
                    f[0], f[2], f[2] + " " + f[3], f[4], (int.Parse(f[4]) + 59) / 60, f[1], f[5]);
            }
        }

        public void Dispose()
        {
            // Periods go first, while the group ids can still be found by name.
            Db.Exec("delete from group_cost_period where group_id in (select group_id from smdr_groups where group_name like 'T8 %')");
            Db.Exec("delete from group_station_map where station between '7801' and '7899'");
            Db.Exec("delete from smdr_groups where group_name like 'T8 %'");
            Db.Exec("delete from calls where begin_date between '2038-01-01' and '2038-12-31'");
        }
    }

    // The group check-in/check-out workflow, the period cost and the period history of wsCallCostsWebService,
    // called as a page would call them with the query string of its func (es-AR, as web.config sets it)
    public class GroupPeriodTests : IClassFixture<GroupPeriodData>, IDisposable
    {
        /// <summary>
        /// Period most tests use. 7801's 120 s call and 7802's 45 s call fall inside it; the other
        /// calls are before, after, incoming or from a station outside the group.
        /// </summary>
        const string Begin = "2038-01-05 08:00:00", End = "2038-01-07 18:00:00";
        readonly string g;
        /// <summary>
        /// Captured when the instance is built, before the constructor changes it.
        /// </summary>
        readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

        public GroupPeriodTests(GroupPeriodData data)
        {
            g = data.Group;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-AR");
            // xUnit builds a new instance for each test, so each test starts with no periods for
            // the group.
            Db.Exec("delete from group_cost_period where group_id = ?", g);
        }

        public void Dispose() { Thread.CurrentThread.CurrentCulture = culture; }

        // The struct as wsCorebaseWebService fills it from a request's query string
        static WebServiceQueryString Qs(string query)
        {
            // HttpRequest built with an empty file name, the cdxrep51 URL and the given query.
            return new wsCorebaseWebService().wmGetValuesFromQueryString(new HttpRequest("", "http://127.0.0.1/cdxrep51.aspx", query));
        }

        /// <summary>
        /// As the tests use it, noneFlag "1" with an empty begin records or replaces the open
        /// check-in at newBegin, and "0" moves the check-in that starts at begin.
        /// </summary>
        string CheckIn(string noneFlag, string begin, string newBegin)
        {
            return new wsCallCostsWebService().wm_change_checkin_save(Qs("func=change_checkin_save&group_id=" + g + "&cost_begin_datetime=" + begin
                + "&none_flag=" + noneFlag + "&new_cost_begin_datetime=" + newBegin + "&submit=Guardar"));
        }

        string CheckOut(string begin, string name, string end)
        {
            return new wsCallCostsWebService().wm_do_checkout(Qs("func=do_checkout&group_id=" + g + "&cost_begin_datetime=" + begin
                + "&cost_period_name=" + name + "&cost_end_datetime=" + end + "&submit=CheckOut"));
        }

        // The group's periods as name|begin|end, in order of begin
        string[] Periods()
        {
            // IFNULL turns an open period's missing end into '', so the period reads as
            // name|begin| with nothing after the last bar.
            var t = new wsDatabaseWebService().wmGetQueryResultDataTable("select cost_period_name, DATE_FORMAT(cost_begin_datetime, '%Y-%m-%d %T') b, "
                + "IFNULL(DATE_FORMAT(cost_end_datetime, '%Y-%m-%d %T'), '') e from group_cost_period where group_id = " + g + " order by b, e");
            return t.Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]).ToArray();
        }

        void Period(string name, string begin, string end)
        {
            // A null end is stored as SQL NULL, which leaves the period open.
            Db.Exec("insert into group_cost_period (group_id, cost_period_name, cost_begin_datetime, cost_end_datetime) values (?, ?, ?, ?)", g, name, begin, (object)end ?? DBNull.Value);
        }

        // Cells of the cost rows: station|number|cost|call_type
        static string[] Calls(DataTable t)
        {
            return t.Rows.Cast<DataRow>().Select(r => r["station"] + "|" + r["number_dialed"] + "|" + r["cost"] + "|" + r["call_type"]).ToArray();
        }

        // The '@' rows of call_cost: the first block, then each following block begun
        static decimal Simple(int seconds)
        {
            // Reads one column of the '@' row of the given tier.
            Func<int, string, decimal> tier = (t, col) => Convert.ToDecimal(Db.Scalar("select " + col + " from call_cost where area_code_pattern = '@' and tier = ?", t));
            var cost = tier(1, "cost");
            // With, for example, a 60 s first block and 30 s blocks, 120 s leaves 60 s and adds
            // two blocks, while 45 s leaves -15 s and adds none.
            for (var left = seconds - tier(1, "seconds"); left > 0; left -= tier(2, "seconds")) cost += tier(2, "cost");
            return cost;
        }

        [Fact]
        public void CheckInThenCheckOutLeaveOneClosedPeriod()
        {
            // A flag-1 check-in opens a period named guestname.
            Assert.Equal("Se realizó un check-in para el grupo T8 Hab 101", CheckIn("1", "", Begin));
            Assert.Equal(new[] { "guestname|" + Begin + "|" }, Periods());
            foreach (var info in new[] { new wsCallCostsWebService().wmGetGroupCostCheckInfo(g), new wsCallCostsWebService().wmGetGroupCostCheckOutInfo(g) })
            {
                Assert.Equal(DateTime.Parse(Begin), DateTime.Parse(info.check_in_datetime));
                // With no check-out yet, the reported check-out time is close to now.
                Assert.True((DateTime.Parse(info.check_out_datetime) - DateTime.Now).Duration() < TimeSpan.FromMinutes(5));
                Assert.Equal("guestname", info.check_period_name);
            }

            Assert.Equal("Se realizó un check-out para el grupo T8 Hab 101", CheckOut(Begin, "Sr. Perez", End));
            Assert.Equal(new[] { "Sr. Perez|" + Begin + "|" + End }, Periods());
            // After the check-out the group has no open check-in.
            Assert.Equal("", new wsCallCostsWebService().wmGetGroupCostCheckInfo(g).check_in_datetime);
        }

        [Fact]
        public void ChangeCheckInReplacesTheOpenCheckInOrMovesTheOneNamedAndRefusesWhatItCannotDo()
        {
            CheckIn("1", "", Begin);
            // A second flag-1 check-in replaces the open one instead of adding another.
            Assert.Equal("Se realizó un check-in para el grupo T8 Hab 101", CheckIn("1", "", "2038-01-05 09:00:00"));
            Assert.Equal(new[] { "guestname|2038-01-05 09:00:00|" }, Periods());

            Assert.Equal("Se actualizó el check-in para el grupo T8 Hab 101", CheckIn("0", "2038-01-05 09:00:00", "2038-01-05 07:30:00"));
            Assert.Equal(new[] { "guestname|2038-01-05 07:30:00|" }, Periods());

            // No check-in starts at 09:00 any more, so the move is refused.
            Assert.Equal("no permitida, pulse Continuar", CheckIn("0", "2038-01-05 09:00:00", Begin));
            // An empty new begin cancels the request, and the period stays as it was.
            Assert.Equal("Cancelada, la fecha de check-in no es válida", CheckIn("1", "", ""));
            Assert.Equal(new[] { "guestname|2038-01-05 07:30:00|" }, Periods());
        }

        [Fact]
        public void CheckOutWithMissingDataIsCancelledAndWithoutAnOpenCheckInRecordsThePeriod()
        {
            CheckIn("1", "", Begin);
            // A missing end cancels the check-out and leaves the open period.
            Assert.Equal("Cancelada, los datos no son válidos", CheckOut(Begin, "Sr. Perez", ""));
            Assert.Equal(new[] { "guestname|" + Begin + "|" }, Periods());

            Db.Exec("delete from group_cost_period where group_id = ?", g);
            // With no open check-in, the check-out records a closed period of its own.
            Assert.Equal("No existía un check-in para el grupo T8 Hab 101, se creó un nuevo registro", CheckOut(Begin, "Sr. Perez", End));
            Assert.Equal(new[] { "Sr. Perez|" + Begin + "|" + End }, Periods());
        }

        [Fact]
        public void PeriodCostListsTheGroupsOutgoingCallsInsideThePeriodWithTheSimpleTariff()
        {
            Period("Sr. Perez", Begin, End);
            Label group = new Label(), check = new Label(), total = new Label();
            // The three labels receive the group, the period bounds and the totals.
            var t = new wsCallCostsWebService().wmGetGroupCostDataSource(Qs("func=group_cost&cost_begin_datetime=" + Begin + "&group_id=" + g + "&submit=view_report"), group, check, total);

            decimal c1 = Simple(120), c2 = Simple(45);
            // Only outgoing calls of 7801 and 7802 inside the period are listed, each priced by
            // the '@' tariff and formatted with the es-AR decimal comma.
            Assert.Equal(new[] { "7801|78815550101|" + c1.ToString("$ #0.00") + "|OB", "7802|78815550102|" + c2.ToString("$ #0.00") + "|OB" }, Calls(t));
            // 2 + 1 minutes from the rounded-up durations.
            Assert.Equal("Total: " + (c1 + c2).ToString("$ #0.00") + "<br/>Minutos: 3<br/>LLamadas: 2<br/>", total.Text);
            Assert.Equal("Grupo: T8 Hab 101", group.Text);
            // The DateTime values are concatenated in es-AR, matching how the service writes them.
            Assert.Equal("Desde: " + DateTime.Parse(Begin) + "<br/>Hasta: " + DateTime.Parse(End) + "<br/>", check.Text);

            Period("guestname", "2038-01-08 00:00:00", null);
            // An empty cost_begin_datetime picks the open period added just before, so only the
            // later 200 s call is listed.
            t = new wsCallCostsWebService().wmGetGroupCostDataSource(Qs("func=group_cost&cost_begin_datetime=&group_id=" + g + "&submit=view_report"), group, check, total);
            Assert.Equal(new[] { "7801|78815550103|" + Simple(200).ToString("$ #0.00") + "|OB" }, Calls(t));
        }

        [Fact]
        public void PeriodCostWithTheDetailedTariffFollowsTheHistorysDTLLink()
        {
            Period("Sr. Perez", Begin, End);
            var before = Db.Scalar("select value from setting where name = 'cdx_rate_system'");
            DataTable history;
            // DTL is set only while the history is built, and finally restores it.
            Db.Exec("update setting set value = 'DTL' where name = 'cdx_rate_system'");
            try { history = new wsCallCostsWebService().wmGetGroupHistoryDataSource(new Label()); }
            finally { Db.Exec("update setting set value = ? where name = 'cdx_rate_system'", before); }
            var link = history.Rows.Cast<DataRow>().Single(r => r["group_id"].ToString() == g)["report_link"].ToString();
            // Under DTL the report link targets cdxreq51.
            Assert.StartsWith("<a href=\"cdxreq51.aspx?func=group_cost&", link);

            // DTL charge row for 7801 and a local destination for numbers starting 7881, which
            // together price the group's calls.
            Db.Exec("insert into cargos values ('7801', 0.40, 60, 60, 0.40, 60, 60, 0.20, 60, 60, 0.20, 60, 60, 0, 0, 'N', '', 'T8')");
            Db.Exec("insert into destinos_loc values ('7881', '7801', '', '', 'L', 0, 'T8 Ciudad')");
            try
            {
                // Sets up a request context for cdxreq51 before the DTL method runs.
                Web.Context("cdxreq51.aspx");
                Label total = new Label();
                // The query string after '?' in the link is fed back in as the request.
                var t = new wsCallCostsWebService().wmxGetGroupCostDataSource(Qs(Regex.Match(link, "\\?([^\"]*)").Groups[1].Value), new Label(), new Label(), total);
                Assert.Equal(new[] { "7801|78815550101|$ 0,60|OB", "7802|78815550102|$ 0,40|OB" }, Calls(t));
                Assert.Equal("Total: $ 1,00<br/>Minutos: 3<br/>LLamadas: 2<br/>", total.Text);
            }
            finally
            {
                Db.Exec("delete from cargos where cargo = '7801'");
                Db.Exec("delete from destinos_loc where carac = '7881'");
            }
        }

        [Fact]
        public void HistoryListsTheClosedPeriodWithItsReportLink()
        {
            Period("Sr. Perez", Begin, End);
            Period("guestname", "2038-01-08 00:00:00", null);
            var info = new Label();
            var history = new wsCallCostsWebService().wmGetGroupHistoryDataSource(info);

            // For this group only the closed period is listed; the open guestname one is not.
            var row = history.Rows.Cast<DataRow>().Single(r => r["group_id"].ToString() == g);
            // The cells hold the group id, begin and end in the current culture, the group name,
            // the period name, and a link back to cdxrep51 for that begin.
            Assert.Equal(new object[] { g, DateTime.Parse(Begin).ToString(), DateTime.Parse(End).ToString(), "T8 Hab 101", "Sr. Perez",
                "<a href=\"cdxrep51.aspx?func=group_cost&cost_begin_datetime=" + Begin + "&group_id=" + g + "&submit=view_report\">Ver Reporte</a>" }, row.ItemArray);
            // The label counts every row of the history, other groups' rows included.
            Assert.Equal("Registros: " + history.Rows.Count + "<br/>", info.Text);
        }
    }
}

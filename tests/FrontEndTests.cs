/*
 * Runs the call-report forms and the result pages they redirect to against a fixed set of calls,
 * groups and tariff rows. FrontEndData writes those rows once for the test class and removes them
 * in Dispose. Its constructor calls Dispose first to clear leftovers. Each form test calls a
 * page's submit handler through Run with the controls its view declares and checks the redirect
 * URL the handler builds. It then fetches that URL over HTTP and reads the grid through Rows,
 * Column and Total. Prices follow the simple tariff in call_cost or, when the rate setting says
 * DTL, the cargos rows.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using RenneBexFrontEnd;
using Xunit;

namespace Tests
{
    // Calls of stations 7301-7303 in March 2031 (trunk 73), a group "T3 Ventas" (7301, 7302) and the rows
    // that price numbers 7391...: call_cost (simple tariff), cargos/destinos_loc/prefijos (DTL), and the
    // destinations of the test-call pages
    public class FrontEndData : IDisposable
    {
        /// <summary>
        /// Id the database assigned to the test group, used in group form fields and URLs.
        /// </summary>
        public readonly string Group;

        public FrontEndData()
        {
            Dispose();
            var db = new WSClassLibrary.wsDatabaseWebService();
            foreach (var c in new[] {
                "OB 7301 2031-03-10 10:00:00 120 73915550101", "OB 7301 2031-03-10 11:00:00 45 73915550102",
                "IN 7301 2031-03-11 09:00:00 60 73915550101", "OB 7302 2031-03-12 15:00:00 200 73915550101",
                "IN 7303 2031-03-12 16:00:00 30 73910000001" })
            {
                // Fields are call type, station, date, time, duration in seconds and number
                // dialed; the trunk "73" is put in third place for the import call.
                var f = c.Split(' ');
                db.wmInsertImportFieldsIntoDB(new[] { f[0], f[1], "73", f[2], f[3], f[4], f[5] });
            }
            Db.Exec("insert into smdr_groups (group_name, group_desc, everyone) values ('T3 Ventas', 'T3', 0)");
            Group = Db.Scalar("select group_id from smdr_groups where group_name = 'T3 Ventas'").ToString();
            // Both '?' placeholders take the group id, one for each station row.
            Db.Exec("insert into group_station_map (group_id, station) values (?, '7301'), (?, '7302')", Group, Group);
            // Simple tariff for numbers beginning 7391. The first 60 s cost 0.50 and each further
            // 30 s block started costs 0.25, so a 120 s call costs 0.50 + 2 × 0.25 = 1.00, as the
            // cost tests expect.
            Db.Exec("insert into call_cost values ('7391', 1, 0.50, 60, 'T3'), ('7391', 2, 0.25, 30, 'T3')");
            Db.Exec("insert into cargos values ('7301', 0.40, 60, 60, 0.40, 60, 60, 0.20, 60, 60, 0.20, 60, 60, 0, 0, 'N', '', 'T3')");
            Db.Exec("insert into destinos_loc values ('7391', '7301', '73', '', 'L', 0, 'T3 Ciudad')");
            Db.Exec("insert into prefijos values ('7391', 'L', '', '', 'T3')");
            Db.Exec("insert into destinos_int values ('739', '', '0', '', 'I', 0, 'T3 Pais')");
            Db.Exec("insert into destinos_nac (provincia, ciudad, carac, tipo) values ('T3 Prov', 'T3 Ciudad', '7392', 'a')");
        }

        public void Dispose()
        {
            // In SQL, and binds tighter than or. Rows in the fixture's year go, plus the station
            // 999 test calls to numbers starting 739 that the query-cost pages record.
            Db.Exec("delete from calls where begin_date between '2031-01-01' and '2031-12-31' or station = '999' and number_dialed like '739%'");
            // '73__' matches four-character stations beginning 73, which covers the ones the group
            // maps.
            Db.Exec("delete from group_station_map where station like '73__'");
            Db.Exec("delete from smdr_groups where group_name like 'T3 %'");
            Db.Exec("delete from call_cost where area_code_pattern = '7391'");
            Db.Exec("delete from cargos where cargo = '7301'");
            Db.Exec("delete from destinos_loc where carac = '7391'");
            Db.Exec("delete from destinos_int where carac = '739'");
            Db.Exec("delete from destinos_nac where carac = '7392'");
            Db.Exec("delete from prefijos where prefijo = '7391'");
        }
    }

    // The report forms (handlers called as their views wire them, behind the licence) and the result
    // pages at the URLs the forms build (over HTTP)
    public class FrontEndTests : IClassFixture<FrontEndData>
    {
        /// <summary>
        /// Date pair that every form builds from the fixture's start and end fields; tests also
        /// swap it out to ask for an empty range.
        /// </summary>
        const string March = "start_date=10/03/2031&end_date=12/03/2031";
        readonly FrontEndData data;
        public FrontEndTests(FrontEndData data) { this.data = data; }

        /// <summary>
        /// Page of the latest Run, kept so a test can check what the handler registered on it.
        /// </summary>
        static System.Web.UI.Page last;

        static TextBox Text(string text) { return new TextBox { Text = text }; }
        static Button Submit(string text) { return new Button { Text = text }; }

        static DropDownList List(string value)
        {
            var list = new DropDownList();
            list.Items.Add(value);
            return list;
        }

        // The form's controls put into the page, its handler called; returns the URL it redirects to
        static string Run<T>(string view, Action<T> handler, params object[] fieldControls) where T : System.Web.UI.Page, new()
        {
            var page = Web.Page<T>(view);
            // fieldControls alternates field name and control, and a trailing unpaired item is
            // ignored. Each control is set into the page field of that name.
            for (int i = 0; i + 1 < fieldControls.Length; i += 2) Web.Set(page, (string)fieldControls[i], fieldControls[i + 1]);
            handler(page);
            last = page;
            // Null when the handler did not redirect, as when printing is asked for.
            return System.Web.HttpContext.Current.Response.RedirectLocation;
        }

        // The data rows of a result page's grid, cells joined by '|'
        static string[] Rows(Page page)
        {
            // The first row is the header and is skipped; cell text is trimmed.
            return Regex.Matches(page.Body, "<tr>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().Skip(1)
                .Select(r => string.Join("|", Regex.Matches(r.Groups[1].Value, "<td>(.*?)</td>").Cast<Match>().Select(c => c.Groups[1].Value.Trim())))
                .ToArray();
        }

        /// <summary>
        /// The page writes decimal commas, so "Total: $ 1,50" becomes 1.50 once the comma is
        /// replaced and the value is parsed in the invariant culture.
        /// </summary>
        static decimal Total(Page page) { return decimal.Parse(Regex.Match(page.Body, "Total: \\$ ([\\d,]+)").Groups[1].Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture); }

        /// <summary>
        /// i counts from 0 among the '|'-joined cells of Rows.
        /// </summary>
        static string[] Column(Page page, int i) { return Rows(page).Select(r => r.Split('|')[i]).ToArray(); }

        [Fact]
        public void QuickSearchListsTheCallsOfAStationAndDates()
        {
            var url = Run<QuickSearchPage>("cdxrep20.aspx", p => p.submit_Click(null, EventArgs.Empty),
                "start_date", Text("10/03/2031"), "end_date", Text("12/03/2031"), "number_dialed", Text(""),
                "station", List("7301"), "sb", List("date_asc"), "submit_button", Submit("Buscar"));
            // Every field goes into the cdxrep21 query string, empty ones as empty parameters.
            Assert.Equal("/cdxrep21.aspx?func=detail&date_opt=&date_opt_sel=&" + March + "&number_dialed=&account_number=&station=7301&smdr_call_type=&sb=date_asc&submit=Buscar", url);

            // Substring(1) drops the leading '/', since Site.Get takes a site-relative path.
            var page = Site.Get(url.Substring(1));
            // Station 7301 has three calls in the window: two outgoing on the first day and one
            // incoming the next, so date_asc lists SAL, SAL, ENT.
            Assert.Contains("Registros: 3", page.Body);
            Assert.Equal(new[] { "SAL", "SAL", "ENT" }, Column(page, 0));
            // A range that holds no fixture calls gives zero records.
            Assert.Contains("Registros: 0", Site.Get(url.Substring(1).Replace(March, "start_date=01/01/2031&end_date=02/01/2031")).Body);
        }

        [Fact]
        public void QuickSearchCalendarPicksTheStartDateAndItsMonthNavigationWritesNoDate()
        {
            var form = Site.Get("cdxrep20.aspx");
            // The calendar's day links carry a day number, and its month link carries an argument
            // starting with V.
            var day = Regex.Match(form.Body, "__doPostBack\\('fecha','(\\d+)'\\)").Groups[1].Value;
            var month = Regex.Match(form.Body, "__doPostBack\\('fecha','(V\\d+)'\\)").Groups[1].Value;

            var picked = Site.Post(form, null, "__EVENTTARGET", "fecha", "__EVENTARGUMENT", day);
            // The posted day number, added to the base date built here, gives the date written
            // into start_date as dd/MM/yyyy.
            Assert.Contains("value=\"" + new DateTime(2000, 1, 1).AddDays(int.Parse(day)).ToString("dd/MM/yyyy") + "\" name=\"start_date\"", picked.Body);

            var moved = Site.Post(form, null, "__EVENTTARGET", "fecha", "__EVENTARGUMENT", month);
            // Moving the month leaves start_date as an input with no default DateTime value
            // written into it.
            Assert.Contains("<input type=\"text\" name=\"start_date\"", moved.Body);
            Assert.DoesNotContain("01/01/0001", moved.Body);
        }

        [Fact]
        public void CallDetailFiltersByCallType()
        {
            var url = Run<CallDetailPage>("cdxrep30.aspx", p => p.submit_Click(null, EventArgs.Empty),
                "date_opt", List("today"), "start_date", Text("10/03/2031"), "end_date", Text("12/03/2031"), "number_dialed", Text(""),
                "station", List(""), "smdr_call_type", List("INBOUND"), "sb", List("station"), "submit_button", Submit("Buscar"));
            // date_opt=today is carried as chosen, and the typed dates are still sent.
            Assert.Equal("/cdxrep31.aspx?func=detail&date_opt=today&date_opt_sel=&" + March + "&number_dialed=&account_number=&station=&smdr_call_type=INBOUND&sb=station&submit=Buscar", url);

            var page = Site.Get(url.Substring(1));
            // Only the two incoming calls, of stations 7301 and 7303, sorted by station; column 6
            // holds the station.
            Assert.Equal(new[] { "ENT", "ENT" }, Column(page, 0));
            Assert.Equal(new[] { "7301", "7303" }, Column(page, 6));
        }

        /// <summary>
        /// Field pairs for the cost forms: list names the dropdown that carries the station or
        /// group id, and print sets the printf box.
        /// </summary>
        static object[] CostForm(string list, string value, bool print)
        {
            return new object[] { "date_opt", List("today"), "start_date", Text("10/03/2031"), "end_date", Text("12/03/2031"),
                list, List(value), "sb", List("date_asc"), "printf", new CheckBox { Checked = print },
                "submit_button", Submit("Consultar") };
        }

        [Fact]
        public void CostByStationPricesTheOutgoingCallsWithTheSimpleTariffOrPrints()
        {
            var url = Run<CostByStationPage>("cdxrep40.aspx", p => p.submit_Click(null, EventArgs.Empty), CostForm("station", "7301", false));
            Assert.Equal("/cdxrep41.aspx?func=cost_by_account&date_opt=today&date_opt_sel=&" + March + "&number_dialed=&account_number=&station=7301&smdr_call_type=&sb=date_asc&submit=Consultar", url);

            var page = Site.Get(url.Substring(1));
            // 7301's outgoing calls under the simple tariff: 120 s costs 1.00 and 45 s costs 0.50,
            // giving 1.50 and 2 + 1 = 3 minutes; the incoming call is left out.
            Assert.Contains("Total: $ 1,50<br/>Minutos: 3<br/>LLamadas: 2", page.Body);
            Assert.Equal(new[] { "$ 1,00", "$ 0,50" }, Column(page, 7));
            Assert.Equal(new[] { "OB", "OB" }, Column(page, 8));
            // A station with no calls yields zero totals rather than an error.
            Assert.Contains("Total: $ 0,00<br/>Minutos: 0<br/>LLamadas: 0", Site.Get(url.Substring(1).Replace("7301", "7399")).Body);

            // With printing asked for, the handler registers the PrintingPopUp script instead of
            // redirecting.
            Assert.Null(Run<CostByStationPage>("cdxrep40.aspx", p => p.submit_Click(null, EventArgs.Empty), CostForm("station", "7301", true)));
            Assert.True(last.ClientScript.IsClientScriptBlockRegistered(last.GetType(), "PrintingPopUp"));

            // an end date typed with a stray quote stays inside the popup script's string
            var script = new WSClassLibrary.wsDatabaseWebService().wmxGetPrintingScript(url.Substring(1).Replace("2031&number", "2031'&number"));
            Assert.Contains("end_date=12/03/2031", script);
            Assert.DoesNotContain("12/03/2031'", script);
        }

        [Fact]
        public void CostByStationUsesTheDetailedTariffWhenTheSettingSaysDTL()
        {
            var before = Db.Scalar("select value from setting where name = 'cdx_rate_system'");
            string url;
            // The setting is switched only while the handler builds its URL and is restored in
            // finally, even if the handler throws.
            Db.Exec("update setting set value = 'DTL' where name = 'cdx_rate_system'");
            try { url = Run<CostByStationPage>("cdxrep40.aspx", p => p.submit_Click(null, EventArgs.Empty), CostForm("station", "7301", false)); }
            finally { Db.Exec("update setting set value = ? where name = 'cdx_rate_system'", before); }
            // Under DTL the form sends the query to cdxreq41 instead of cdxrep41.
            Assert.StartsWith("/cdxreq41.aspx?func=cost_by_account&", url);

            // The setting is already restored here, so the DTL pricing comes from the cdxreq41
            // page itself.
            var page = Site.Get(url.Substring(1));
            Assert.Contains("Total: $ 1,00<br/>Minutos: 3<br/>LLamadas: 2", page.Body);
            // The cargos row for 7301 prices the 120 s call at 0.60 and the 45 s call at 0.40.
            Assert.Equal(new[] { "$ 0,60", "$ 0,40" }, Column(page, 7));
            Assert.Equal(new[] { "OB", "OB" }, Column(page, 8));

            // trunk 73 on a carrier of base 10 prices with cargo 7311 (7301 + 10)
            Db.Exec("insert into carriers (carrier, base, dscr) values ('T3', 10, 'T3')");
            Db.Exec("insert into lineas (linea, carrier, dscr) values ('73', 'T3', 'T3')");
            Db.Exec("insert into cargos values ('7311', 1.00, 60, 60, 1.00, 60, 60, 0.50, 60, 60, 0.50, 60, 60, 0, 0, 'N', '', 'T3')");
            // The same URL, now priced from cargo 7311.
            try { Assert.Equal(new[] { "$ 1,50", "$ 1,00" }, Column(Site.Get(url.Substring(1)), 7)); }
            finally
            {
                Db.Exec("delete from cargos where cargo = '7311'");
                Db.Exec("delete from lineas where linea = '73'");
                Db.Exec("delete from carriers where carrier = 'T3'");
            }
        }

        // The call-costs parameters (the stations) can be read again on the same service
        [Fact]
        public void CallCostsParametersCanBeReadTwice()
        {
            var costs = new WSClassLibrary.wsCallCostsWebService();
            var first = costs.wmGetCallCostsParameters().Tables[0].Rows.Count;
            // On the same instance, the second call must return as many station rows as the first.
            Assert.Equal(first, costs.wmGetCallCostsParameters().Tables[0].Rows.Count);
        }

        [Fact]
        public void CostByGroupPricesTheGroupsStations()
        {
            var url = Run<CostByStationGroupPage>("cdxrep50.aspx", p => p.submit_Click(null, EventArgs.Empty), CostForm("group_id", data.Group, false));
            // The group form leaves station empty, sends group_id, and targets cdxrep43.
            Assert.Equal("/cdxrep43.aspx?func=group_cost_by_account&date_opt=today&date_opt_sel=&" + March + "&number_dialed=&account_number=&station=&group_id=" + data.Group + "&smdr_call_type=&sb=date_asc&submit=Consultar", url);

            // the simple tariff, as cdxrep41 prices each station (the DTL tariff gives $ 2,00)
            var page = Site.Get(url.Substring(1));
            // Prices each station on its own. 7301 comes to 1.50. 7302's 200 s call leaves 140 s
            // after the first minute, so five 30 s blocks: 0.50 + 5 × 0.25 = 1.75.
            var stations = new[] { "7301", "7302" }.Sum(s => Total(Site.Get("cdxrep41.aspx?func=cost_by_account&date_opt=today&date_opt_sel=&" + March + "&number_dialed=&account_number=&station=" + s + "&smdr_call_type=&sb=date_asc&submit=Consultar")));
            // 1.50 + 1.75.
            Assert.Equal(3.25m, stations);
            Assert.Equal(stations, Total(page));
            // 2 + 1 + 4 minutes over the three outgoing calls of 7301 and 7302; the incoming call
            // and station 7303 are left out.
            Assert.Contains("Minutos: 7<br/>LLamadas: 3", page.Body);
            Assert.Equal(new[] { "OB", "OB", "OB" }, Column(page, 8));

            // cdxreq43, where the form sends the DTL tariff, prices them by DTL
            var dtl = Site.Get(url.Substring(1).Replace("cdxrep43", "cdxreq43"));
            Assert.Contains("Grupo: T3 Ventas", dtl.Body);
            Assert.Contains("Total: $ 2,00<br/>Minutos: 7<br/>LLamadas: 3", dtl.Body);
            Assert.Equal(new[] { "7301", "7301", "7302" }, Column(dtl, 7));
        }

        /// <summary>
        /// Fields shared by the summary and ranking forms: report_name chooses the report, and
        /// printf adds print to the URL.
        /// </summary>
        object[] SummaryForm(string report, bool print)
        {
            return new object[] { "report_name", Text(report), "date_opt", List("today"), "date_params", new RadioButton { Checked = true },
                "start_date", Text("10/03/2031"), "end_date", Text("12/03/2031"), "printf", new CheckBox { Checked = print }, "submit_button", Submit("Ver") };
        }

        [Fact]
        public void SummariesCountTheCallsByGroupStationAndTrunk()
        {
            var url = Run<StationSummaryPage>("cdxrep61.aspx", p => p.submit_Click(null, EventArgs.Empty), SummaryForm("group_summary", false));
            // date_opt_sel takes the id of the checked radio button.
            Assert.Equal("/cdxrep83.aspx?func=summary&date_opt=today&date_opt_sel=date_params&" + March + "&submit=Ver", url);

            var groups = Rows(Site.Get(url.Substring(1))).Select(r => r.Split('|')).Single(r => r[0] == "T3 Ventas");
            // The group row holds 4 calls of 7301 and 7302, of which 1 is incoming and 3 outgoing,
            // in cells 1, 3 and 4.
            Assert.Equal(new[] { "4", "1", "3" }, new[] { groups[1], groups[3], groups[4] });
            // The same query string is reused on the station and trunk summary pages.
            var stations = Site.Get("cdxrep81.aspx" + url.Substring(url.IndexOf('?')));
            Assert.Equal(new[] { "7301", "7302", "7303" }, Column(stations, 0));
            // Incoming calls per station: 7301 and 7303 have one each, 7302 none.
            Assert.Equal(new[] { "1", "0", "1" }, Column(stations, 3));
            // All five fixture calls are on trunk 73; only the first four characters of the row
            // are compared.
            Assert.Equal(new[] { "73|5" }, Rows(Site.Get("cdxrep84.aspx" + url.Substring(url.IndexOf('?')))).Select(r => r.Substring(0, 4)));
            Assert.Contains("Registros: 0", Site.Get("cdxrep81.aspx" + url.Substring(url.IndexOf('?')).Replace(March, "start_date=01/01/2031&end_date=02/01/2031")).Body);
        }

        [Fact]
        public void RankingsListTheMostActiveStationsNumbersAndTheLongestCalls()
        {
            var url = Run<StationStatisticsPage>("station_statistics.aspx", p => p.submit_Click(null, EventArgs.Empty), SummaryForm("most_active_stations", false));
            Assert.Equal("/cdxrep86.aspx?func=summary&date_opt=today&date_opt_sel=date_params&" + March + "&submit=Ver", url);

            // Outgoing counts per station, most first: 7301 made two calls, 7302 one.
            Assert.Equal(new[] { "7301|2|SAL", "7302|1|SAL" }, Rows(Site.Get(url.Substring(1))));
            // 73915550101 was dialed by both 7301 and 7302, and 73915550102 once.
            Assert.Equal(new[] { "73915550101|2|SAL", "73915550102|1|SAL" }, Rows(Site.Get("cdxrep85.aspx" + url.Substring(url.IndexOf('?')))));
            // The longest call is 7302's 200 s call, shown as 4 minutes and 03:20.
            Assert.Equal("7302|73915550101|SAL|4|200|03:20", Rows(Site.Get("cdxrep87.aspx" + url.Substring(url.IndexOf('?'))))[0]);
        }

        [Fact]
        public void TotalSummaryShowsTheCostTotalsOfEachGroup()
        {
            var url = Run<TotalSummaryPage>("total_summary.aspx", p => p.submit_Click(null, EventArgs.Empty), SummaryForm("total_summary", true));
            // This form asks for print, so print=true is appended and cdxweb81 is the target.
            Assert.Equal("/cdxweb81.aspx?func=summary&date_opt=today&date_opt_sel=date_params&" + March + "&submit=Ver&print=true", url);

            // T3 Ventas shows 3 outgoing calls, 7 minutes and the same 2,00 total that cdxreq43
            // gives.
            Assert.Contains("T3 Ventas|3|7|$ 2,00", Rows(Site.Get(url.Substring(1))));
        }

        [Fact]
        public void VisualStatisticsShowTheStatisticNamedByItsId()
        {
            var url = Run<VisualStatisticsPage>("visual_statistics.aspx", p => p.submit_Click(null, EventArgs.Empty), SummaryForm("longest_calls", false));
            // statistics_id carries the report name, and print=false follows because printf is
            // unchecked.
            Assert.Equal("/cdxweb80.aspx?func=summary&date_opt=today&date_opt_sel=date_params&" + March + "&submit=Ver&statistics_id=longest_calls&print=false", url);

            var page = Site.Get(url.Substring(1));
            Assert.Contains("Ranking estadístico por duración", page.Body);
            Assert.Equal("7302|73915550101|SAL|4|200|03:20", Rows(page)[0]);
            // Swapping statistics_id switches the same page to the station ranking.
            Assert.Equal(new[] { "7301|2|SAL", "7302|1|SAL" }, Rows(Site.Get(url.Substring(1).Replace("=longest_calls", "=most_active_stations"))));
        }

        [Fact]
        public void QueryCostByNumberPricesATestCallOfStation999()
        {
            var url = Run<QueryCostByNumberPage>("query_cost_by_number.aspx", p => p.submit_Click(null, EventArgs.Empty),
                "date_opt", List("today"), "number_dialed", Text("73915550199"), "submit_button", Submit("Consultar"));
            // Station 999 and the typed number go to cdxrep41, with the date fields left empty.
            Assert.Equal("/cdxrep41.aspx?func=cost_by_account&date_opt=today&date_opt_sel=&start_date=&end_date=&number_dialed=73915550199&account_number=&station=999&smdr_call_type=&sb=&submit=Consultar", url);

            var page = Site.Get(url.Substring(1));
            // The single one-minute test call costs the first tier's 0.50.
            Assert.Contains("Total: $ 0,50<br/>Minutos: 1<br/>LLamadas: 1", page.Body);
            Assert.Equal(new[] { "73915550199" }, Column(page, 3));
        }

        [Fact]
        public void QueryCostByDestinationDialsTheDestinationsAreaCode()
        {
            var url = Run<QueryCostByDestIntPage>("query_cost_by_int_dest.aspx", p => p.Button1_Click(null, EventArgs.Empty),
                "pais", List("T3 Pais"), "celular", new CheckBox(), "submit_button", Submit("Consultar"));
            // An international destination is dialed as 00 followed by its area code 739.
            Assert.Contains("&number_dialed=00739&account_number=&station=999&", url);

            url = Run<QueryCostByDestLocPage>("query_cost_by_loc_dest.aspx", p => p.Button1_Click(null, EventArgs.Empty),
                "ciudad", List("T3 Ciudad"), "celular", new CheckBox(), "submit_button", Submit("Consultar"));
            // A local destination is dialed as its area code 7391 alone.
            Assert.Contains("&number_dialed=7391&account_number=&station=999&", url);

            url = Run<QueryCostByDestNacPage>("query_cost_by_nac_dest.aspx", p => p.Button1_Click(null, EventArgs.Empty),
                "provincia", List("T3 Prov"), "ciudad", List("T3 Ciudad"), "celular", new CheckBox { Checked = true }, "submit_button", Submit("Consultar"));
            Assert.StartsWith("/cdxrep41.aspx?func=cost_by_account&date_opt=today&", url);
            // With the mobile box checked, 15 follows the national area code 7392.
            Assert.Contains("&number_dialed=739215&account_number=&station=999&", url);
            // group_concat over the station 999 calls must give just this number.
            Assert.Equal("739215", Db.Scalar("select group_concat(number_dialed) from calls where station = '999'"));
        }

        // The listing of a query string's values shows them as text
        [Fact]
        public void QueryStringParametersAreShownAsText()
        {
            var html = new System.IO.StringWriter();
            // A response that writes into a StringWriter captures the HTML.
            new WSClassLibrary.wsCorebaseWebService().wmShowQueryStringParameters(new System.Web.HttpResponse(html), new WSClassLibrary.WebServiceQueryString { submit = "<< Anterior" });
            // The << of the submit value comes out HTML-encoded.
            Assert.Contains("submit: &lt;&lt; Anterior<br/>", html.ToString());
        }

        [Fact]
        public void FormPagesRenderWithTheLicenceRefusalAndTheirButtonDisabled()
        {
            foreach (var form in new[] { "cdxrep20.aspx", "cdxrep30.aspx", "cdxrep40.aspx", "cdxrep50.aspx",
                "cdxrep61.aspx?func=extension_summary", "station_statistics.aspx?func=most_active", "total_summary.aspx?func=total_summary",
                "visual_statistics.aspx?func=longest_calls", "query_cost_by_number.aspx", "query_cost_by_int_dest.aspx",
                "query_cost_by_loc_dest.aspx", "query_cost_by_nac_dest.aspx" })
            {
                Db.Exec("update smdr_users set user_security = '80' where username = 'admin'");  // as the login leaves it
                var page = Site.Get(form);
                // Each form page shows the licence message and renders its submit button disabled.
                Assert.Contains("tsh_info[09]:", page.Body);
                Assert.Contains("disabled=\"disabled\" id=\"submit_button\"", page.Body);
            }
        }
    }
}

/*
 * Tests the data import page and the import info page by building each page in-process, giving it
 * the controls its view declares and a fake multipart POST whose file field names the test file,
 * then calling its handlers directly. The constructor copies the sample file into the data folder,
 * removes earlier test rows, adds a group mapped to one station and saves three import settings.
 * Dispose deletes the copy, removes the rows again and restores those settings, so each test
 * starts and ends with the same database state. The second class drives the log writer, log viewer
 * and test pages over HTTP through Site.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Xunit;

namespace Tests
{
    // cdxcfg10.aspx (ImportDataPage) and wm11data.aspx (ImportInfoPage): their handlers behind the licence check,
    // called as the views wire them, with the file name a browser posts from the file field; tests/t6smdr.txt is
    // copied to site/data/velnovex/, where the pages read it
    public class ImportTests : IDisposable
    {
        /// <summary>
        /// Only this name is posted, never the content, so the pages must find the file under this
        /// name in the data folder; the constructor copies it there as Data.
        /// </summary>
        const string Name = "t6smdr.txt";
        static readonly string Data = Path.Combine(Site.Top, "site", "data", "velnovex", Name);
        /// <summary>
        /// The three settings an import writes; saved holds their values by the same index, and
        /// Dispose writes them back in that order.
        /// </summary>
        readonly string[] settings = { "cdx_import_date", "cdx_import_time", "cdx_import_recs" };
        /// <summary>
        /// saved[i] is the value of settings[i] read before the test ran;
        /// ImportWithoutFileOrYearIsRefused compares against saved[2], the record count.
        /// </summary>
        readonly object[] saved = new object[3];
        /// <summary>
        /// Page replaces this writer for each page it builds and Output reads it, so output only
        /// ever concerns the last page built.
        /// </summary>
        StringWriter output;

        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test; the copy
        /// overwrites any file a failed run left behind.
        /// </summary>
        public ImportTests()
        {
            File.Copy(Path.Combine(Site.Top, "tests", Name), Data, true);
            // Clean comes before the inserts so groups left by an aborted run do not stay beside
            // the new one.
            Clean();
            // The name starts with "T6 " so Clean's pattern removes it; the first import test
            // expects an open cost period for this group after the import.
            Db.Exec("insert into smdr_groups (group_name) values (?)", "T6 huespedes");
            // The group id is looked up by name, so the map uses whatever id the insert produced;
            // station 7604 lies inside the 7601 to 7699 range that Clean and Calls use.
            Db.Exec("insert into group_station_map (group_id, station) select group_id, ? from smdr_groups where group_name = ?", "7604", "T6 huespedes");
            for (int i = 0; i < 3; i++) saved[i] = Db.Scalar("select value from setting where name = ?", settings[i]);
        }

        /// <summary>
        /// xUnit calls this after each test, whether the test passed or failed.
        /// </summary>
        public void Dispose()
        {
            File.Delete(Data);
            Clean();
            // The values saved by the constructor are written back, undoing whatever the import
            // wrote to the three settings.
            for (int i = 0; i < 3; i++) Db.Exec("update setting set value = ? where name = ?", saved[i], settings[i]);
        }

        /// <summary>
        /// Cost periods and station maps are removed through a join on the group name before the
        /// groups themselves, since once the groups are gone the join could no longer find those
        /// rows.
        /// </summary>
        static void Clean()
        {
            Db.Exec("delete from calls where station between ? and ?", "7601", "7699");
            Db.Exec("delete g from group_cost_period g join smdr_groups s on s.group_id = g.group_id where s.group_name like ?", "T6 %");
            Db.Exec("delete m from group_station_map m join smdr_groups s on s.group_id = m.group_id where s.group_name like ?", "T6 %");
            Db.Exec("delete from smdr_groups where group_name like ?", "T6 %");
        }

        // A multipart POST of the page's form, whose file field filMyFile carries the file name only
        class Upload : System.Web.Hosting.SimpleWorkerRequest
        {
            /// <summary>
            /// One form part for filMyFile with the given file name and an empty content, closed by
            /// the "--t6--" marker; the pages read the file itself from disk by that name.
            /// </summary>
            readonly byte[] body;
            /// <summary>
            /// The query string is empty, and output receives everything the response writes.
            /// </summary>
            public Upload(string page, string fileName, TextWriter output) : base(page, "", output)
            {
                body = Encoding.UTF8.GetBytes("--t6\r\nContent-Disposition: form-data; name=\"filMyFile\"; filename=\"" + fileName +
                                              "\"\r\nContent-Type: text/plain\r\n\r\n\r\n--t6--\r\n");
            }
            /// <summary>
            /// POST makes the request parse Form from the body.
            /// </summary>
            public override string GetHttpVerbName() { return "POST"; }
            /// <summary>
            /// The boundary named in Content-Type must match the "--t6" markers in body, and the
            /// length is the byte count of the UTF-8 body; every other header comes from the base
            /// request.
            /// </summary>
            public override string GetKnownRequestHeader(int index)
            {
                if (index == HeaderContentType) return "multipart/form-data; boundary=t6";
                if (index == HeaderContentLength) return body.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }
            /// <summary>
            /// Handing over the whole body as already loaded means the request never tries to read
            /// more from a connection.
            /// </summary>
            public override byte[] GetPreloadedEntityBody() { return body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        }

        /// <summary>
        /// Makes HttpContext.Current a new context over an Upload request and points the page's
        /// context, request and response at it through Web.Set, so handlers that use Request,
        /// Response or HttpContext.Current all see the same fake POST.
        /// </summary>
        T Page<T>(string page, string fileName) where T : System.Web.UI.Page, new()
        {
            var p = Web.Page<T>(page);
            output = new StringWriter();
            HttpContext.Current = new HttpContext(new Upload(page, fileName, output));
            Web.Set(p, "_context", HttpContext.Current);
            Web.Set(p, "_request", HttpContext.Current.Request);
            Web.Set(p, "_response", HttpContext.Current.Response);
            // the file field loads the posted file as the page's postback does
            var file = Web.Set(p, "filMyFile", new HtmlInputFile { ID = "filMyFile" });
            // The key "filMyFile" passed to LoadPostData must equal the part name in Upload, so
            // the control finds the posted file in Request.Form.
            p.Controls.Add(file);
            ((System.Web.UI.IPostBackDataHandler)file).LoadPostData("filMyFile", p.Request.Form);
            return p;
        }

        /// <summary>
        /// The response buffers what it writes, so it is flushed before the writer is read; without
        /// this the text could still be empty.
        /// </summary>
        string Output()
        {
            HttpContext.Current.Response.Flush();
            return output.ToString();
        }

        // The import page as its first request binds it (year list), then the year picked and "Importar" pressed
        string Import(string fileName, string year)
        {
            // Binding first fills the year list, as the page's first request would, and the year
            // is selected only after that, before the click that runs the import.
            var p = Page<MiroVo.ImportDataPage>("cdxcfg10.aspx", fileName);
            var bytime = Web.Set(p, "bytime", new DropDownList { DataTextField = "bytime_text", DataValueField = "bytime_value" });
            var result = Web.Set(p, "import_result", new Label());
            p.BindDataGrid();
            bytime.SelectedValue = year;
            p.submit_Click(null, EventArgs.Empty);
            // Both the response text and the label are returned, because a message can be written
            // to either one.
            return Output() + result.Text;
        }

        /// <summary>
        /// Lists the calls of stations 7601 to 7699 in station order, one line per call with its
        /// fields joined by spaces; it uses its own ODBC connection, and the "?" markers take the
        /// parameters in the order they are added.
        /// </summary>
        static string Calls()
        {
            var sb = new StringBuilder();
            using (var conn = new System.Data.Odbc.OdbcConnection(new WSClassLibrary.wsDatabaseWebService().ConnStr))
            {
                conn.Open();
                var cmd = new System.Data.Odbc.OdbcCommand("select call_type, begin_datetime, duration_seconds, duration_minutes, station, trunk_line, number_dialed, account_number" +
                                                           " from calls where station between ? and ? order by station", conn);
                cmd.Parameters.AddWithValue("?", "7601");
                cmd.Parameters.AddWithValue("?", "7699");
                // Dates are formatted with a fixed pattern, so the text compared does not depend
                // on culture.
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        sb.Append(r.GetString(0) + " " + r.GetDateTime(1).ToString("yyyy-MM-dd HH:mm:ss") + " " + r.GetInt32(2) + " " + r.GetInt32(3) + " " +
                                  r.GetString(4) + " " + r.GetInt32(5) + " " + r.GetString(6) + " " + r.GetString(7) + "\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// The sample has six lines and four are processed: three become calls and one, for station
        /// 7604, opens the group's cost period; the record count setting then holds 4.
        /// </summary>
        [Fact]
        public void ImportStoresTheCallsAndTheCheckInAndReportsTheCounts()
        {
            var page = Import(Name, "2009");
            Assert.Contains("Registros leídos: 6", page);
            Assert.Contains("<font color=red><b>Registros procesados: 4</b></font>", page);
            Assert.Equal("OB 2036-03-05 10:15:00 150 3 7601 1 01144445555 7601\n" +
                         "IN 2036-03-06 11:20:00 45 1 7602 2 5550100 7602\n" +
                         "OB 2009-03-07 09:05:00 70 2 7603 3 5551234 7603\n", Calls());
            Assert.Equal("2036-03-08 12:00:00", ((DateTime)Db.Scalar("select g.cost_begin_datetime from group_cost_period g join smdr_groups s on s.group_id = g.group_id" +
                                                                      " where s.group_name = ? and g.cost_end_datetime is null", "T6 huespedes")).ToString("yyyy-MM-dd HH:mm:ss"));
            Assert.Equal("4", Db.Scalar("select value from setting where name = ?", "cdx_import_recs"));
            Assert.NotEqual("-", Db.Scalar("select value from setting where name = ?", "cdx_import_date"));
        }

        /// <summary>
        /// A missing file name or a missing year is refused before anything is stored, so Calls
        /// gives "" and the record count still holds the value the constructor saved.
        /// </summary>
        [Fact]
        public void ImportWithoutFileOrYearIsRefused()
        {
            Assert.Contains("Falta seleccionar el origen de datos", Import("", "2009"));
            Assert.Contains("Falta seleccionar el año", Import(Name, ""));
            Assert.Equal("", Calls());
            Assert.Equal(saved[2], Db.Scalar("select value from setting where name = ?", "cdx_import_recs"));
        }

        /// <summary>
        /// A real import runs first so the info page has a last import to show; the pattern
        /// requires date and time values that do not start with "-" and a count of 4.
        /// </summary>
        [Fact]
        public void InfoPageShowsTheLastImportAndTheFileLines()
        {
            Import(Name, "2009");
            var p = Page<MiroVo.ImportInfoPage>("wm11data.aspx", Name);
            var info = Web.Set(p, "import_session_info", new Label());
            var table = Web.Set(p, "HtmlTable3", new HtmlTable { Visible = false });
            p.BindDataGrid();
            Assert.Matches("^Fecha: [^-].*<br />Hora: [^-].*<br />Regs: 4<br />$", info.Text);
            // view_data makes the table visible, which starts out hidden.
            p.view_data(null, EventArgs.Empty);
            Assert.True(table.Visible);
            // Each file line comes back numbered and enclosed in "|" between "<br/>" tags, with
            // the count of lines read appended.
            var lines = p.read_data_from_file();
            Assert.Contains("<br/>2|S 7601 01 LU05/03/36 10:15  02:30 01144445555         |<br/>", lines);
            Assert.Contains("<br/>6|C 7604 IN JU08/03/36 12:00                            |<br/>", lines);
            Assert.Contains("Registros leídos: 6", lines);
            // back_page redirects to the import page.
            p.back_page(null, EventArgs.Empty);
            Assert.Equal("/cdxcfg10.aspx", HttpContext.Current.Response.RedirectLocation);
        }

        /// <summary>
        /// A copy under another name shows that both pages look up whichever name is posted in the
        /// data folder; finally removes the copy even when an assertion fails.
        /// </summary>
        [Fact]
        public void AFileWhoseNameHoldsDataIsReadFromTheDataFolder()
        {
            const string other = "t6data.txt";
            File.Copy(Data, Path.Combine(Path.GetDirectoryName(Data), other), true);
            try
            {
                Assert.Contains("Registros leídos: 6", Import(other, "2009"));
                var p = Page<MiroVo.ImportInfoPage>("wm11data.aspx", other);
                Assert.Contains("<br/>6|C 7604 IN JU08/03/36 12:00                            |<br/>", p.read_data_from_file());
            }
            finally { File.Delete(Path.Combine(Path.GetDirectoryName(Data), other)); }
        }

        [Fact]
        public void AnImportKeepsItsLinesWhileAnotherUserImports()
        {
            var first = Page<MiroVo.ImportDataPage>("cdxcfg10.aspx", Name);
            first.wmReadImportDataFromFileToList(Data);
            // The first page reads the file into its list, then another page instance runs a whole
            // import. GetField with no binding flags finds only public fields, and dataList must
            // still hold six lines, so another user's import leaves this page's lines alone.
            Import(Name, "2009");
            // the lines that the first user's import goes on to insert
            Assert.Equal(6, ((System.Collections.Generic.IList<string>)typeof(MiroVo.ImportDataPage).GetField("dataList").GetValue(first)).Count);
        }
    }
}

namespace Tests
{
    // cdxlog01.aspx, wm22.aspx, wm90test1.aspx and wm90test3.aspx: no access check, tried over HTTP
    public class LogAndTestPageTests
    {
        [Fact]
        public void WriterAddsALineThatTheViewerShows()
        {
            // The clock ticks make the text unique, so the viewer check cannot match a line from
            // an earlier run.
            var data = "T6 linea " + DateTime.Now.Ticks;
            var page = Site.Post(Site.Get("wm22.aspx"), "BtnLogging", "tbAction", "t6_action", "tbData", data);
            // The log name carries today's date as yyyyMMdd, so the test expects the page to write
            // under the same date the test computes.
            var file = System.IO.Path.Combine(Site.Top, "site", "logs", "log" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            Assert.Contains("Data logged:|t6_action|" + data + "|" + file + "|", page.Body);
            Assert.Contains("|t6_action|" + data + "|<br/>", Site.Get("cdxlog01.aspx").Body);
        }

        /// <summary>
        /// The row is deleted before and after, so a row left by an earlier run cannot make the
        /// check pass and none is left behind; the expected begin time takes its year from the
        /// smdr_db_year setting.
        /// </summary>
        [Fact]
        public void TestPage1InsertsItsSMDRLineAsAnIncomingCallOfTheDatabaseYear()
        {
            var when = Db.Scalar("select value from setting where name = ?", "smdr_db_year") + "-01-01 10:01:00";
            const string sql = " from calls where station = ? and begin_datetime = ? and number_dialed = ?";
            Db.Exec("delete" + sql, "999", when, "5550100");
            try
            {
                Assert.Contains("Inserted:|True|", Site.Post(Site.Get("wm90test1.aspx"), "Button1").Body);
                // concat_ws gives the call type, the seconds and the trunk line separated by
                // spaces.
                Assert.Equal("IN 60 9", Db.Scalar("select concat_ws(' ', call_type, duration_seconds, trunk_line)" + sql, "999", when, "5550100"));
            }
            finally { Db.Exec("delete" + sql, "999", when, "5550100"); }
        }

        /// <summary>
        /// With no hardlock present, both buttons show error 00001; Button2 adds an "ERROR:" prefix
        /// in front of it.
        /// </summary>
        [Fact]
        public void TestPage3ShowsTheHardlockRefusingTheLicenceInfoAndTheCategoryChange()
        {
            var page = Site.Get("wm90test3.aspx");
            Assert.Contains("<font color=\"red\"><b>Error en hardlock [00001]: HardLock no detectado</b></font>", Site.Post(page, "Button1").Body);
            Assert.Contains("<b>ERROR: <font color=\"red\"><b>Error en hardlock [00001]: HardLock no detectado", Site.Post(page, "Button2").Body);
        }
    }
}

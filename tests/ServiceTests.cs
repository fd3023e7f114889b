/*
 * Calls the SOAP web services over HTTP with hand-built SOAP 1.1 envelopes, and creates the
 * service classes in-process where a case needs one instance or passes a DataSet. Soap wraps the
 * call's parameters in the method element of the given namespace, posts it with a SOAPAction
 * header, and picks the values of elements with a given local name out of the method's Response
 * element; One expects exactly one such value. Tests that write data use group names, stations,
 * dates and user names inside the ranges Clean deletes, and call Clean both before and in finally.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using WSClassLibrary;
using Xunit;

namespace Tests
{
    // The SOAP services (.asmx) called over HTTP as a SOAP 1.1 client calls them, and in-process where
    // a case needs one instance or a DataSet
    public class ServiceTests
    {
        /// <summary>
        /// The XML namespaces of the two service families; each one also prefixes the SOAPAction
        /// value.
        /// </summary>
        const string Lib = "WebServicesClassLibraries", Belne = "BelneMexServices";
        /// <summary>
        /// One client with a cookie container is shared by all calls, so cookies set by one
        /// response go back with the next request.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

        // Posts the envelope of one call and returns the values of the result elements named name
        static string[] Soap(string asmx, string ns, string method, string body, string name)
        {
            var envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><"
                + method + " xmlns=\"" + ns + "\">" + body + "</" + method + "></soap:Body></soap:Envelope>";
            var request = new HttpRequestMessage(HttpMethod.Post, Site.Root + asmx) { Content = new StringContent(envelope, Encoding.UTF8, "text/xml") };
            // A SOAP 1.1 call names its operation in the quoted SOAPAction header as namespace,
            // "/" and method.
            request.Headers.Add("SOAPAction", "\"" + ns + "/" + method + "\"");
            var text = client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
            // A fault reply has no "<method>Response" element, so its whole text becomes the
            // exception message.
            var response = XDocument.Parse(text).Descendants().FirstOrDefault(e => e.Name.LocalName == method + "Response");
            if (response == null) throw new Exception(text);
            // Elements are matched by local name only, so their namespace does not matter.
            return response.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).ToArray();
        }

        static string One(string asmx, string ns, string method, string body = "")
        {
            // Single throws if the response holds no result element or more than one.
            return Soap(asmx, ns, method, body, method + "Result").Single();
        }

        /// <summary>
        /// Cost periods are deleted before their groups because the subquery finds them through the
        /// group names.
        /// </summary>
        static void Clean()
        {
            Db.Exec("delete from group_cost_period where group_id in (select group_id from smdr_groups where group_name like 'T7 %')");
            Db.Exec("delete from smdr_groups where group_name like 'T7 %'");
            Db.Exec("delete from smdr_stations where station between '7701' and '7799'");
            Db.Exec("delete from calls where begin_date between '2037-01-01' and '2037-12-31'");
            Db.Exec("delete from smdr_users where username like 'T7%'");
        }

        [Fact]
        public void BelneMexGivesTheProductAndTheHardlockStandInsNoLock()
        {
            Assert.Equal("HardLock no detectado", One("wsSecurityCoreWebService.asmx", Belne, "wmxGetSecurityProductInfo"));
            Assert.Equal("estado: 00001<br/>status: HardLock no detectado<br/>", One("wsSecurityCoreWebService.asmx", Belne, "wmxGetSecurityHardLockInfo"));
        }

        [Fact]
        public void GroupsListTheGroupsAndOpenedGroupsInserted()
        {
            Clean();
            try
            {
                Db.Exec("insert into smdr_groups (group_name, group_desc, everyone) values ('T7 Ventas', 'piso 7', 0)");
                var id = Db.Scalar("select group_id from smdr_groups where group_name = 'T7 Ventas'").ToString();
                // A period with a start and no end, which makes the group count as opened.
                Db.Exec("insert into group_cost_period (group_id, cost_period_name, cost_begin_datetime) values (?, 'T7', '2037-02-01 08:00:00')", id);
                Assert.Contains("T7 Ventas - piso 7", Soap("wsGroupsWebService.asmx", Lib, "wmGetGroups", "", "group_text"));
                Assert.Contains(id, Soap("wsGroupsWebService.asmx", Lib, "wmxGetOpenedGroupsDataSource", "", "group_id"));
                // The group info joins the name and the description with a space.
                Assert.Equal("T7 Ventas piso 7", One("wsGroupsWebService.asmx", Lib, "wm_get_group_info", "<group_id>" + id + "</group_id>"));
            }
            finally { Clean(); }
        }

        [Fact]
        public void StationsListTheStationsInsertedLessTheExcludedOnes()
        {
            Clean();
            try
            {
                // 7702 has no last name, and its expected text "7702 - Luis  " keeps the trailing
                // spaces.
                Db.Exec("insert into smdr_stations values ('7701', 'Ana', 'Sosa'), ('7702', 'Luis', null)");
                // The station list is passed as quoted station values; the stations it names are
                // left out of the result.
                var texts = Soap("wsStationsWebService.asmx", Lib, "wmGetExclusiveStationsDataSet", "<station_list>'7701'</station_list>", "station_text");
                Assert.Contains("7702 - Luis  ", texts);
                Assert.DoesNotContain("7701 - Ana Sosa", texts);
                Assert.Contains("7701", Soap("wsStationsWebService.asmx", Lib, "wmGetStations", "", "station"));

                // one instance answers each list again
                var stations = new wsStationsWebService();
                // Two rounds check that repeated calls on the same instance still give exactly one
                // matching row each time.
                for (int i = 0; i < 2; i++)
                {
                    Assert.Equal("7701", stations.wmGetStationsDataSource().Select("station = '7701'").Single()["station"]);
                    Assert.Equal(1, stations.wmGetStationsDataSet().Tables[0].Select("station = '7701'").Length);
                    Assert.Empty(stations.wmGetExclusiveStationsDataSet("'7701'").Tables[0].Select("station = '7701'"));
                }
            }
            finally { Clean(); }
        }

        // A user that the stations or the groups service adds logs in with its password
        [Fact]
        public void UsersAddedByTheServicesLogIn()
        {
            Clean();
            try
            {
                // Builds the DataSet that wmUpdateUsers takes: a smdr_users table with one row of
                // user name and password.
                Func<string, DataSet> user = name => { var ds = new DataSet(); var t = ds.Tables.Add("smdr_users"); t.Columns.Add("username"); t.Columns.Add("password"); t.Rows.Add(name, "y"); return ds; };
                new wsStationsWebService().wmUpdateUsers(user("T7user"));
                new wsGroupsWebService().wmUpdateUsers(user("T7user2"));
                Assert.Equal("true", One("wsStationsWebService.asmx", Lib, "wmGetUserPermission", "<user>T7user</user><pass>y</pass>"));
                Assert.Equal("true", One("wsGroupsWebService.asmx", Lib, "wmGetUserPermission", "<user>T7user2</user><pass>y</pass>"));
            }
            finally { Clean(); }
        }

        [Fact]
        public void ImportInsertsAnSmdrLineOnceIntoCalls()
        {
            Clean();
            try
            {
                var line = "<idx>0</idx><smdr_line>S 7701 05 LU02/03/37 10:01  02:30 5550100       </smdr_line><db_year>2037</db_year>";
                Assert.Equal("true", One("wsImportWebService.asmx", Lib, "wmxInsertSMDRLineIntoDB", line));
                // The same line a second time gives "false", so it is stored only once.
                Assert.Equal("false", One("wsImportWebService.asmx", Lib, "wmxInsertSMDRLineIntoDB", line));
                // The call length 02:30 becomes 150 seconds and 3 minutes, rounded up from 2.5;
                // the trunk is 5 and the account is the station.
                Assert.Equal("OB|2037-03-02 10:01:00|150|3|5|5550100|7701", Db.Scalar(
                    "select concat_ws('|', call_type, begin_datetime, duration_seconds, duration_minutes, trunk_line, number_dialed, account_number) from calls where station = '7701'"));
            }
            finally { Clean(); }
        }

        [Fact]
        public void ReferenceServiceGivesReferencesByCountAndIndex()
        {
            // A count of 2 gives the first two references, and index 3 picks one by its position.
            Assert.Equal(new[] { "InformaciónDetallada", "ConsultaRápida" }, Soap("wsReferenceWebService.asmx", Lib, "wmGetReferences", "<prefixText>x</prefixText><count>2</count>", "string"));
            Assert.Equal("CostoLLamadas", One("wsReferenceWebService.asmx", Lib, "wmGetReferenceByIndex", "<index>3</index>"));
        }

        [Fact]
        public void PlatformGivesItsSettingsHttpVariablesSessionValueAndTheFilesOfAURL()
        {
            Assert.Equal("http://localhost/", Soap("wsPlatformWebService.asmx", Lib, "wmGetWebApplicationSettings", "", "WebServiceURLPath").Single());
            Assert.Equal("http://localhost/", Soap("wsPlatformWebService.asmx", Lib, "wmGetBackEndEnvironmentInfo", "", "beVirtualURLPath").Single());
            Assert.Contains("<b>SERVER_PORT</b>: " + new Uri(Site.Root).Port + "<br>", One("wsPlatformWebService.asmx", Lib, "wmGetHttpVars"));
            // The first result is ignored; the second call, sent with the cookies the client kept,
            // must give the machine name.
            One("wsPlatformWebService.asmx", Lib, "wmGetSessionVariable");
            Assert.Equal(Environment.MachineName, One("wsPlatformWebService.asmx", Lib, "wmGetSessionVariable"));
            // Only the .htm files of that folder URL are listed.
            Assert.Equal(new[] { "cdxtsh01.htm" }, Soap("wsPlatformWebService.asmx", Lib, "wmGetFilesByTypeFromURL",
                "<httpLocation>" + Site.Root + "nexocdx/setup/</httpLocation><Extension>.htm</Extension>", "string"));
        }

        // The reference lists: a count past the list gives the whole list, an index past it gives ""
        [Fact]
        public void ReferenceListsStopAtTheirEnd()
        {
            // Asking for 30 gives all 25 references, and index 25, one past the last, gives "".
            Assert.Equal(25, Soap("wsImportWebService.asmx", Lib, "wmGetReferences", "<prefixText>x</prefixText><count>30</count>", "string").Length);
            Assert.Equal("", One("wsImportWebService.asmx", Lib, "wmGetReferenceByIndex", "<index>25</index>"));
            // The security list has one reference, so index 1 gives "".
            Assert.Equal(new[] { "wsSecurityCoreWebServices" }, Soap("wsSecurityCoreWebService.asmx", Belne, "wmxGetSecurityReferences", "<prefixText>x</prefixText><count>3</count>", "string"));
            Assert.Equal("wsSecurityCoreWebServices", One("wsSecurityCoreWebService.asmx", Belne, "wmxGetSecurityReferenceByIndex", "<index>0</index>"));
            Assert.Equal("", One("wsSecurityCoreWebService.asmx", Belne, "wmxGetSecurityReferenceByIndex", "<index>1</index>"));
        }
    }
}

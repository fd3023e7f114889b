/*
 * Tests the rate wizard on two page classes, the city choice on CreateTablesPage, the tools page
 * buttons and the database self-check. Most tests build page objects inside Web's simulated
 * request, call their handlers directly, then read the cargos, destinos_loc and destinos_nac
 * tables or fetch the generated pages from the running site. Wizard and Web.Set put the controls a
 * view would create into the page's fields by reflection, and Handler calls handlers of any
 * visibility. KeepingCargos and Destinations snapshot or seed rows first and restore or remove
 * them in finally blocks, so the tables are put back even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Xunit;

namespace Tests
{
    // ConfigWizardPage / ToolsWizardPage (rate wizard, cdxweb10.aspx, setup/cdxtsh01.htm) and
    // CreateTablesPage with cdxcfg51.aspx / cdxcfg52.aspx. Test data: "T5 ..." places, area codes 075xx.
    public class ToolsTests
    {
        /// <summary>
        /// Values passed to Wizard fill these boxes by position; per the assertions below, the
        /// first lands in the eight time columns of each row, the second in tmin, and the rest are
        /// rates.
        /// </summary>
        static readonly string[] Wiz = { "wiz_tbTF", "wiz_tbTM", "wiz_tbC1", "wiz_tbC2", "wiz_tbC3", "wiz_tbC4", "wiz_tbC5",
            "wiz_tbC6", "wiz_tbCE", "wiz_tbI1", "wiz_tbI2", "wiz_tbI3", "wiz_tbI4", "wiz_tbI5", "wiz_tbI6" };
        /// <summary>
        /// These are the 36 cargo keys the wizard writes: 1–12, 21–32 and 61–72.
        /// </summary>
        static readonly string[] Keys = Enumerable.Range(1, 12).Concat(Enumerable.Range(21, 12)).Concat(Enumerable.Range(61, 12))
            .Select(i => i.ToString()).ToArray();

        // A wizard page with the controls its view gives it (validators as in the view), the wiz_* inputs
        // filled with the values given, and the back-end mode its OnInit sets
        static T Wizard<T>(string view, params string[] values) where T : System.Web.UI.Page, new()
        {
            var page = Web.Page<T>(view);
            // Each box is stored both in the page's field and in Controls, so handlers reading
            // fields and validators finding controls by ID see the same box.
            foreach (var id in Enumerable.Range(0, 18).Select(i => "tb" + i).Concat(Wiz))
                page.Controls.Add(Web.Set(page, id, new TextBox { ID = id }));
            for (int i = 0; i < values.Length; i++) ((TextBox)page.FindControl(Wiz[i])).Text = values[i];
            var checkedBoxes = new[] { "tb0", "tb1", "tb2", "tb14", "tb16" };
            // rfval1 to rfval5 check tb0, tb1, tb2, tb14 and tb16, in that order.
            for (int i = 0; i < 5; i++)
                page.Controls.Add(Web.Set(page, "rfval" + (i + 1), new RequiredFieldValidator { ID = "rfval" + (i + 1), ControlToValidate = checkedBoxes[i] }));
            // The whole text must match: "0,11" and "12.5" pass, "abc" does not.
            page.Controls.Add(Web.Set(page, "reval1", new RegularExpressionValidator { ID = "reval1", ControlToValidate = "tb1", ValidationExpression = @"\d+([,.]\d+)?" }));
            // A table is set only where the page type has such a field, so one helper serves both
            // wizard classes.
            foreach (var table in new[] { "HtmlTable1", "HtmlTable2", "HtmlTable3" })
                if (page.GetType().GetField(table, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic) != null)
                    Web.Set(page, table, new HtmlTable());
            Web.Set(page, "reval5", new Label());
            Web.Set(page, "label_result_info", new Label());
            Web.Set(page, "submit_button", new Button());
            // The mode is taken from the library's security environment instead of running OnInit.
            Web.Set(page, "backEndMode", new WSClassLibrary.wsDatabaseWebService().wmxGetSecurityEnvironment().BackEndMode);
            return page;
        }

        static void Handler(object page, string name)
        {
            // Calls the handler with a null sender and EventArgs.Empty; anything it throws arrives
            // wrapped in TargetInvocationException.
            page.GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .Invoke(page, new object[] { null, EventArgs.Empty });
        }

        static string Cargo(string key)
        {
            // Joins the row's 17 columns with '|', so one assertion compares a whole row; the
            // result is null when the key has no row.
            return (string)Db.Scalar("select concat_ws('|', cin, tin, fin, cir, tir, fir, csn, tsn, fsn, csr, tsr, fsr, cmin, tmin, modo, tipo, dscr) from cargos where cargo = ?", key);
        }

        // The cargos rows with the wizard's keys are the wizard's own: saved before and put back after
        static void KeepingCargos(Action test)
        {
            // A null in the snapshot marks a key that had no row.
            var saved = Keys.ToDictionary(k => k, Cargo);
            try { test(); }
            finally
            {
                // Runs even after a failed assertion: every key is deleted and, if it had a row
                // before, reinserted from the saved text split back into the values that follow
                // the key.
                foreach (var k in Keys)
                {
                    Db.Exec("delete from cargos where cargo = ?", k);
                    if (saved[k] != null)
                        Db.Exec("insert into cargos values(?, " + string.Join(", ", Enumerable.Repeat("?", 17)) + ")",
                            new object[] { k }.Concat(saved[k].Split('|')).ToArray());
                }
            }
        }

        [Fact]
        public void TheWizardWritesItsThirtySixCargosRowsWithTheValuesTyped()
        {
            KeepingCargos(() =>
            {
                // Every rate uses a decimal comma: C1–C6 are 0,11–0,16, CE is 0,5 and I1–I6 are
                // 1,1–1,6.
                var config = Wizard<EvvaTia.ConfigWizardPage>("ConfigWizardPage.aspx",
                    "30", "60", "0,11", "0,12", "0,13", "0,14", "0,15", "0,16", "0,5", "1,1", "1,2", "1,3", "1,4", "1,5", "1,6");
                config.submit_Click(null, EventArgs.Empty);
                // The rate c goes in cin, cir, csn and csr, each followed by the first value 30
                // twice; cmin is 0, tmin is 60 from the second value, and modo is N.
                string Row(string c, string tipo, string dscr) => $"{c}|30|30|{c}|30|30|{c}|30|30|{c}|30|30|0.0000|60|N|{tipo}|{dscr}";
                // Key 1 takes C1's 0.11 and key 3 takes C3, while key 12 takes C6's 0.16; keys
                // 61–72 all take CE, key 22 takes I2 and key 32 takes I6.
                Assert.Equal(Row("0.1100", "L", "LOC_C1"), Cargo("1"));
                Assert.Equal(Row("0.1300", "N", "NAC_C3"), Cargo("3"));
                Assert.Equal(Row("0.1600", "N", "NAC_C12"), Cargo("12"));
                Assert.Equal(Row("0.5000", "C", "CE_C1"), Cargo("61"));
                Assert.Equal(Row("0.5000", "C", "CE_C12"), Cargo("72"));
                Assert.Equal(Row("1.2000", "I", "INT_G2"), Cargo("22"));
                Assert.Equal(Row("1.6000", "I", "INT_G12"), Cargo("32"));
                Assert.All(Keys, k => Assert.NotNull(Cargo(k)));

                // the tools page carries the same wizard, on its own button
                var tools = Wizard<EvvaTia.ToolsWizardPage>("ToolsWizardPage.aspx",
                    "45", "0", "2,1", "2,2", "2,3", "2,4", "2,5", "2,6", "2,7", "3,1", "3,2", "3,3", "3,4", "3,5", "3,6");
                // This page's wizard runs on DoAddDataRow, because its submit_Click only
                // redirects.
                Handler(tools, "DoAddDataRow");
                Assert.Equal("2.1000|45|45|2.1000|45|45|2.1000|45|45|2.1000|45|45|0.0000|0|N|L|LOC_C1", Cargo("1"));
                // Key 27 takes I6's 3,6, the box key 32 took above, and tmin is 0 from the second
                // value.
                Assert.Equal("3.6000|45|45|3.6000|45|45|3.6000|45|45|3.6000|45|45|0.0000|0|N|I|INT_G7", Cargo("27"));
            });
        }

        [Fact]
        public void AWizardValueThatFailsItsValidatorLeavesItsRowsAlone()
        {
            KeepingCargos(() =>
            {
                // Key 2 has no row and key 3 has a marker row, so a write by the wizard to either
                // key would show.
                Db.Exec("delete from cargos where cargo in ('2', '3')");
                Db.Exec("insert into cargos (cargo, cin, dscr) values ('3', 9, 'T5 KEEP')");
                // C2 is empty and C3 is not a number; the other values match the first test.
                var values = new[] { "30", "60", "0,11", "", "abc", "0,14", "0,15", "0,16", "0,5", "1,1", "1,2", "1,3", "1,4", "1,5", "1,6" };
                // Reads label_result_info back from the page's non-public field.
                string Info(object p) => ((Label)p.GetType().GetField("label_result_info", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(p)).Text;
                var page = Wizard<EvvaTia.ConfigWizardPage>("ConfigWizardPage.aspx", values);
                page.submit_Click(null, EventArgs.Empty);
                // Neither bad value writes its row: key 2 stays absent and key 3 keeps its marker,
                // key 4 is still written from C4, and the message counts the two skipped rows.
                Assert.Null(Cargo("2"));
                Assert.Equal("T5 KEEP", Db.Scalar("select dscr from cargos where cargo = '3'"));
                Assert.Equal("0.1400", Db.Scalar("select cin from cargos where cargo = '4'").ToString());
                Assert.Contains("Datos no válidos</b>: 2 registros no procesados", Info(page));

                // the tools page's wizard says the same of the rows it skips
                var tools = Wizard<EvvaTia.ToolsWizardPage>("ToolsWizardPage.aspx", values);
                Handler(tools, "DoAddDataRow");
                Assert.Contains("Datos no válidos</b>: 2 registros no procesados", Info(tools));
            });
        }

        // After the access check in OnInit fails, neither wizard writes a cargos row and the city choice
        // leads to no generator page
        [Fact]
        public void ARefusedCheckStopsTheWizardsAndTheCityChoice()
        {
            // All values are valid, so only the refused check can keep the rows from being
            // written.
            var values = new[] { "30", "60", "0,11", "0,12", "0,13", "0,14", "0,15", "0,16", "0,5", "1,1", "1,2", "1,3", "1,4", "1,5", "1,6" };
            KeepingCargos(() =>
            {
                // Removing key 1 first makes a write by either wizard visible.
                Db.Exec("delete from cargos where cargo = '1'");
                BackEndTests.Init(Wizard<EvvaTia.ConfigWizardPage>("ConfigWizardPage.aspx", values)).submit_Click(null, EventArgs.Empty);
                Handler(BackEndTests.Init(Wizard<EvvaTia.ToolsWizardPage>("ToolsWizardPage.aspx", values)), "DoAddDataRow");
                Assert.Null(Cargo("1"));
            });

            var page = Web.Page<EvvaTia.CreateTablesPage>("CreateTablesPage.aspx");
            foreach (var id in new[] { "HtmlTable1", "HtmlTable2" }) Web.Set(page, id, new HtmlTable());
            Web.Set(page, "error_session_info", new Label());
            Web.Set(page, "provincia", new DropDownList());
            Web.Set(page, "ciudad", new DropDownList());
            Web.Set<HtmlInputControl>(page, "func", new HtmlInputHidden { Value = "config_destinos" });
            Web.Set(page, "Button1", new Button { Text = "Locales" });
            Handler(BackEndTests.Init(page), "Button1_Click");
            // A null RedirectLocation means the handler did not redirect.
            Assert.Null(System.Web.HttpContext.Current.Response.RedirectLocation);
        }

        [Fact]
        public void ToolsButtonsLeadToSelfDiagnosisActivityLogAndHelp()
        {
            var tools = Web.Page<EvvaTia.ToolsWizardPage>("ToolsWizardPage.aspx");
            tools.submit_Click(null, EventArgs.Empty);
            // Every handler redirects on the same current response, so the location is checked
            // after each call; TrimStart makes "/x" and "x" compare equal.
            Assert.Equal("cdxweb10.aspx", System.Web.HttpContext.Current.Response.RedirectLocation.TrimStart('/'));
            tools.view_Activity(null, EventArgs.Empty);
            Assert.Equal("cdxlog01.aspx", System.Web.HttpContext.Current.Response.RedirectLocation.TrimStart('/'));
            tools.view_TSHinfo(null, EventArgs.Empty);
            Assert.Equal("setup/cdxtsh01.htm", System.Web.HttpContext.Current.Response.RedirectLocation.TrimStart('/'));

            // This is the running site's own check over HTTP with its real connection.
            Assert.Contains("Auto-diagnóstico</b>: base de datos sin errores", Site.Get("cdxweb10.aspx").Body);
            var help = Site.Get("setup/cdxtsh01.htm");
            Assert.Contains("tsh_info[NN]", help.Body);
            Assert.Contains("El servicio de base de datos MySQL está detenido o no responde", help.Body);
        }

        [Fact]
        public void SelfDiagnosisShowsTheCodeAndTroubleshootingWhenTheDatabaseDoesNotAnswer()
        {
            foreach (var c in new[] {
                new { Conn = new WSClassLibrary.wsDatabaseWebService().ConnStr.Replace("Server=localhost", "Server=127.0.0.1;Port=1"), Code = "tsh_info[99]", Text = "La información disponible es insuficiente para determinar la causa del error" },
                new { Conn = "DSN=T5nodsn", Code = "tsh_info[05]", Text = "El driver ODBC no está instalado o no responde" } })
            {
                var page = Web.Page<EvvaTia.CheckDatabasePage>("cdxweb10.aspx");
                // The connection is swapped in before OnInit, so the check uses it.
                page.wsdb.odbcConn = new OdbcConnection(c.Conn);
                var label = Web.Set(page, "label_result_info", new Label());
                // Invoking the base MethodInfo dispatches virtually, so CheckDatabasePage's
                // override runs.
                typeof(System.Web.UI.Page).GetMethod("OnInit", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(page, new object[] { EventArgs.Empty });
                var output = Web.Output();
                Assert.Contains(c.Code, output);
                Assert.Contains(c.Text, output);
                // The diagnosis goes to the response, and the label stays empty.
                Assert.Equal("", label.Text);
            }
        }

        // T5 Ciudad (area code 07501, type 'a') with two localities of its area, T5 Vecina (about 24 km) and
        // T5 Lejana (about 222 km), and a second city T5 Otra (07502, 'a', about 111 km)
        static void Destinations(Action test)
        {
            // Cleaning first removes rows left by a run that stopped before its own cleanup.
            Cleanup();
            // Coordinates are degrees and minutes: T5 Otra and T5 Lejana lie 1 and 2 degrees due
            // north of T5 Ciudad, T5 Vecina 10 minutes north and east.
            Db.Exec("insert into destinos_nac (provincia, ciudad, carac, tipo, latigra, latimin, longigra, longimin) values " +
                "('T5 Provincia', 'T5 Ciudad', '07501', 'a', 30, 0, 60, 0), ('T5 Provincia', 'T5 Vecina', '07501', 'b', 30, 10, 60, 10), " +
                "('T5 Provincia', 'T5 Lejana', '07501', 'b', 32, 0, 60, 0), ('T5 Provincia', 'T5 Otra', '07502', 'a', 31, 0, 60, 0)");
            // Two FIJA rows and one CPP row share code 7501; only the FIJA carac values 07511 and
            // 07512 reach destinos_loc in the Button1 test.
            Db.Exec("insert into codigos_loc (Localidad, Codigo, Tipo, Carac) values " +
                "('T5 Vecina', '7501', 'FIJA', '07511'), ('T5 Lejana', '7501', 'FIJA', '07512'), ('T5 Vecina', '7501', 'CPP', '07513')");
            try { test(); }
            finally { Cleanup(); }
        }

        static void Cleanup()
        {
            Db.Exec("delete from destinos_nac where provincia = 'T5 Provincia'");
            Db.Exec("delete from codigos_loc where Codigo = '7501'");
            Db.Exec("delete from destinos_loc where carac in ('07511', '07512', '07513')");
        }

        // CreateTablesPage as its view wires it: a province, then a city, then Button1 or Button2
        static string ChooseCityAndPress(string button)
        {
            var page = Web.Page<EvvaTia.CreateTablesPage>("CreateTablesPage.aspx");
            var provincia = Web.Set(page, "provincia", new DropDownList { DataTextField = "provincia", DataValueField = "provincia" });
            var ciudad = Web.Set(page, "ciudad", new DropDownList { DataTextField = "ciudad", DataValueField = "ciudad" });
            Web.Set<HtmlInputControl>(page, "func", new HtmlInputHidden { Value = "config_destinos" });
            Web.Set(page, "Button1", new Button { Text = "Locales" });
            Web.Set(page, "Button2", new Button { Text = "Nacionales" });
            Web.Set(page, "backEndMode", 1);
            typeof(EvvaTia.CreateTablesPage).GetMethod("BindDataControls", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(page, null);
            provincia.SelectedValue = "T5 Provincia";
            page.OnChangedProvincia(null, EventArgs.Empty);
            // The province choice fills the city list with all four places, 'a' and 'b' rows
            // alike, in name order.
            Assert.Equal(new[] { "T5 Ciudad", "T5 Lejana", "T5 Otra", "T5 Vecina" }, ciudad.Items.Cast<ListItem>().Select(i => i.Value));
            ciudad.SelectedValue = "T5 Ciudad";
            Handler(page, button + "_Click");
            // Returns the redirect target without its leading slash, ready for Site.Get.
            return System.Web.HttpContext.Current.Response.RedirectLocation.TrimStart('/');
        }

        [Fact]
        public void Button1GeneratesTheLocalDestinationsOfTheCity()
        {
            Destinations(() =>
            {
                var url = ChooseCityAndPress("Button1");
                // The form values travel in the query string, with spaces encoded as '+'.
                Assert.Equal("cdxcfg51.aspx?func=config_destinos&provincia=T5+Provincia&ciudad=T5+Ciudad&submit=Locales", url);
                var page = Site.Get(url);
                Assert.Contains("Destinos locales: T5 Ciudad (T5 Provincia)", page.Body);
                Assert.Contains("Procesados: 2<br/>Insertados: 2", page.Body);
                Assert.Contains("<td>07512</td><td>3</td><td>0</td><td>7501</td><td>L</td><td>5</td><td>T5 Lejana</td>", page.Body);
                // T5 Vecina, about 24 km away, gets cargo 1 and T5 Lejana, about 222 km away, gets
                // cargo 3; both take ref 7501, tipo L and ppcel 5.
                Assert.Equal("07511|1|0|7501|L|5|T5 Vecina,07512|3|0|7501|L|5|T5 Lejana", Db.Scalar(
                    "select group_concat(concat_ws('|', carac, cargo, banda, ref, tipo, ppcel, dscr) order by carac) from destinos_loc where carac like '075%'"));
            });
        }

        [Fact]
        public void Button2GeneratesTheNationalDestinationsOfTheCity()
        {
            // every area code ('a' row) gets its charge from the distance to the city: other rows are put back
            var others = new List<object[]>();
            using (var conn = new OdbcConnection(new WSClassLibrary.wsDatabaseWebService().ConnStr))
            {
                conn.Open();
                // Saves cargo, banda and ppcel with the four identifying columns, in the order the
                // final update binds them.
                var r = new OdbcCommand("select cargo, banda, ppcel, provincia, ciudad, carac, tipo from destinos_nac where provincia <> 'T5 Provincia'", conn).ExecuteReader();
                while (r.Read()) others.Add(Enumerable.Range(0, 7).Select(r.GetValue).ToArray());
            }
            try
            {
                Destinations(() =>
                {
                    var url = ChooseCityAndPress("Button2");
                    Assert.Equal("cdxcfg52.aspx?func=config_destinos&provincia=T5+Provincia&ciudad=T5+Ciudad&submit=Nacionales", url);
                    var page = Site.Get(url);
                    Assert.Contains("Destinos nacionales: T5 Ciudad (T5 Provincia)", page.Body);
                    Assert.Contains("<td>T5 Provincia</td><td>T5 Otra</td><td>07502</td><td>a</td><td>31</td><td>0</td><td>60</td><td>0</td><td>1</td><td>4</td><td>1</td><td>5</td>", page.Body);
                    // The three rows with the city's own code 07501 get cargo 1 and T5 Otra, about
                    // 111 km away, gets cargo 4, all with banda 1 and ppcel 5.
                    Assert.Equal("07501|1|1|5,07501|1|1|5,07501|1|1|5,07502|4|1|5", Db.Scalar(
                        "select group_concat(concat_ws('|', carac, cargo, banda, ppcel) order by carac) from destinos_nac where provincia = 'T5 Provincia'"));
                });
            }
            finally
            {
                // Runs even after a failure: the four key columns select each row, and its three
                // computed columns get their saved values back.
                foreach (var o in others) Db.Exec("update destinos_nac set cargo = ?, banda = ?, ppcel = ? where provincia = ? and ciudad = ? and carac = ? and tipo = ?", o);
            }
        }
    }
}

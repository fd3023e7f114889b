/*
 * Drives the EvvaTia administration pages in-process against the application's database. Open
 * builds a page with the controls its markup declares outside the grid. Add fills inputs and calls
 * DoAddDataRow. Row and Grid rebuild a grid row from a database row and raise the page's grid
 * handlers on it. Job runs the shared add, edit, update and delete cycle for each page. Other
 * tests cover closed connections, a DataSet written back, the refusal rendered on the running
 * site, adds after a refused OnInit, and the tariff's number validators; test rows are removed in
 * finally blocks.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EvvaTia;
using Xunit;

namespace Tests
{
    // The administration pages of EvvaTia: each job behind the licence check through the page's own
    // handlers, with the controls its view gives; test rows are stations/keys 74xx and names T4...
    public class BackEndTests
    {
        /// <summary>
        /// Reads a view's markup from the site folder under Site.Top; Open and Row parse it with
        /// regular expressions.
        /// </summary>
        static string Markup(string view) => File.ReadAllText(Path.Combine(Site.Top, "site", view));

        // One request of the page behind the access check: the controls its view declares outside the
        // grid, and the mode its OnInit sets before the check
        internal static T Open<T>(string view, string query = "") where T : System.Web.UI.Page, new()
        {
            // Under es-AR the decimal separator is a comma, which is why the tests type costs such
            // as "0,25".
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("es-AR"); // web.config
            var p = Web.Page<T>(view, query);
            // Dropping every Columns block keeps the grid's template controls out of the page; Row
            // builds those per row instead.
            var form = Regex.Replace(Markup(view), "<Columns>.*?</Columns>", "", RegexOptions.Singleline);
            // Group 1 is an asp: type name, group 2 marks a table with a lowercase id, group 3 is
            // the ID and group 4 the remaining attributes. For example, <asp:TextBox
            // ID="tbStation" ...> yields a TextBox named tbStation.
            foreach (Match m in Regex.Matches(form, "<(?:asp:(\\w+) ID|(table) id)=\"(\\w+)\"([^>]*)>"))
            {
                // The type is looked up by name in the assembly that holds TextBox, so only tags
                // whose class lives in System.Web.UI.WebControls there can be created.
                var c = m.Groups[2].Success ? new HtmlTable()
                    : (Control)Activator.CreateInstance(typeof(TextBox).Assembly.GetType("System.Web.UI.WebControls." + m.Groups[1].Value));
                foreach (Match a in Regex.Matches(m.Groups[4].Value, "(\\w+)=\"([^\"]*)\""))
                {
                    // Only string-typed properties are copied from attributes, so text such as
                    // ErrorMessage or ValidationExpression is set, while booleans, integers and
                    // enums keep their defaults.
                    var pi = c.GetType().GetProperty(a.Groups[1].Value);
                    if (pi != null && pi.PropertyType == typeof(string)) pi.SetValue(c, a.Groups[2].Value);
                }
                c.ID = m.Groups[3].Value;
                // Adding the control to the page tree lets FindControl, Fill and the validator
                // checks in Job reach it; Web.Set then receives it under its ID.
                p.Controls.Add(c);
                Web.Set(p, c.ID, c);
            }
            // OnInit is not run on this path, so the mode it would set before the access check is
            // set here from the security environment.
            Web.Set(p, "backEndMode", new WSClassLibrary.wsDatabaseWebService().wmxGetSecurityEnvironment().BackEndMode);
            return p;
        }

        // The same request with the page's own OnInit run: its access check fails here as on the site
        internal static T Init<T>(T p) where T : System.Web.UI.Page
        {
            // An HtmlHead is added and initialized before the page's own OnInit runs, so the page
            // has a header during its init.
            var head = new HtmlHead();
            p.Controls.Add(head);
            Call(head, "OnInit", EventArgs.Empty);
            // OnInit is protected, so it is fetched from the Page type by reflection; because it
            // is virtual, invoking it runs the derived page's override.
            typeof(System.Web.UI.Page).GetMethod("OnInit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p, new object[] { EventArgs.Empty });
            return p;
        }

        /// <summary>
        /// Searches public and non-public instance methods by name. A missing name makes GetMethod
        /// return null and the call throw, and an overloaded name makes GetMethod throw
        /// AmbiguousMatchException.
        /// </summary>
        internal static void Call(object p, string handler, params object[] args) =>
            p.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(p, args);

        /// <summary>
        /// Takes ID/value pairs, e.g. { "tbStation", "7401", "tbFirst", "Ana" }, and ignores a
        /// trailing unpaired entry. An ID that is not found, or a control that is neither a
        /// DropDownList nor a TextBox, makes the next statement throw.
        /// </summary>
        static void Fill(Control parent, string[] idValues)
        {
            for (int i = 0; i + 1 < idValues.Length; i += 2)
            {
                var c = parent.FindControl(idValues[i]);
                // A posted dropdown value need not be among items the page never loaded here, so
                // the value is added as an item and selected.
                if (c is DropDownList d) { d.Items.Add(idValues[i + 1]); d.SelectedIndex = d.Items.Count - 1; } // as posted
                else ((TextBox)c).Text = idValues[i + 1];
            }
        }

        // The add button: the add-row inputs filled, DoAddDataRow as the button's OnClick
        internal static T Add<T>(T p, params string[] idValues) where T : System.Web.UI.Page
        {
            Fill(p, idValues);
            // The page itself is passed as the sender, standing where the add button would be.
            Call(p, "DoAddDataRow", p, EventArgs.Empty);
            return p;
        }

        /// <summary>
        /// ODBC parameters are positional, so each ? takes the next value in order. Only the first
        /// row is returned, and an empty result throws on Rows[0].
        /// </summary>
        internal static DataRow Get(string sql, params object[] values)
        {
            // OdbcDataAdapter.Fill opens and closes the connection itself, and the using block
            // disposes it.
            using (var conn = new OdbcConnection(new WSClassLibrary.wsDatabaseWebService().ConnStr))
            {
                var cmd = new OdbcCommand(sql, conn);
                foreach (var v in values) cmd.Parameters.AddWithValue("?", v);
                var t = new DataTable();
                new OdbcDataAdapter(cmd).Fill(t);
                return t.Rows[0];
            }
        }

        // A grid row as the view's ItemTemplate or EditItemTemplate binds it from the row the query
        // returns, with the edit row's inputs changed as given
        internal static DataGridItem Row(string view, string template, string sql, object[] keys, params string[] changes)
        {
            var row = Get(sql, keys);
            // Both indexes are 0; the template name alone decides between an Item and an EditItem
            // row.
            var item = new DataGridItem(0, 0, template == "ItemTemplate" ? ListItemType.Item : ListItemType.EditItem);
            // Each ItemTemplate or EditItemTemplate block in the view becomes one cell, in markup
            // order, so a view with five template columns yields five cells.
            foreach (Match t in Regex.Matches(Markup(view), "<" + template + ">(.*?)</" + template + ">", RegexOptions.Singleline))
            {
                var cell = new TableCell();
                item.Cells.Add(cell);
                // Only self-closing Literal, TextBox and DropDownList tags are rebuilt; any other
                // control in a template is left out.
                foreach (Match m in Regex.Matches(t.Groups[1].Value, "<asp:(Literal|TextBox|DropDownList) ID=\"(\\w+)\"(.*?)/>"))
                {
                    // The bound column name is taken from Text='<%# Eval("x") %>' or
                    // SelectedValue='<%# Eval("x") %>'.
                    var f = Regex.Match(m.Groups[3].Value, "(?:Text|SelectedValue)='<%# Eval\\(\"(\\w+)\"\\) %>'");
                    // A control with no Eval binding gets "". With no keys, as for a literal
                    // select such as select '0' as station, a column the select lacks also gets
                    // "". With keys, a missing column throws.
                    var v = !f.Success || keys.Length == 0 && !row.Table.Columns.Contains(f.Groups[1].Value) ? "" : Convert.ToString(row[f.Groups[1].Value]);
                    Control c = m.Groups[1].Value == "Literal" ? new Literal { Text = v } : m.Groups[1].Value == "TextBox" ? (Control)new TextBox { Text = v } : new DropDownList();
                    // The bound value becomes the dropdown's only item, so it can be selected.
                    if (c is DropDownList d) { d.Items.Add(v); d.SelectedValue = v; }
                    c.ID = m.Groups[2].Value;
                    cell.Controls.Add(c);
                }
            }
            // Changes are applied after binding, as a user would edit the row before clicking.
            Fill(item, changes);
            return item;
        }

        // A grid command raised on a row, as the grid raises it to the handler its view wires
        internal static void Grid(System.Web.UI.Page p, string handler, string command, DataGridItem item) =>
            Call(p, handler, p.FindControl("DataGrid1"), new DataGridCommandEventArgs(item, item, new CommandEventArgs(command, null)));

        /// <summary>
        /// Table, column and condition are concatenated into the SQL; only the values for the ?
        /// marks in the condition are parameters.
        /// </summary>
        static object Value(string from, string col, string where, object[] keys) => Get("select " + col + " from " + from + " where " + where, keys)[0];

        /// <summary>
        /// Db.Scalar's count is converted to long so it compares with the long literals in the
        /// tests.
        /// </summary>
        static long Count(string from, string where, object[] keys) => Convert.ToInt64(Db.Scalar("select count(*) from " + from + " where " + where, keys));

        // A page's job: an add with the inputs empty is stopped by a validator, then add, edit, update
        // and delete of a test row; the reserved row (sql) is refused and stays
        static void Job<T>(string view, string from, string where, object[] keys, string[] add, string col, string added,
            string[] edit, string edited, string reserved) where T : System.Web.UI.Page, new()
        {
            // Row rebuilds the grid row for each command from this query, so it must match exactly
            // the test row.
            string row = "select * from " + from + " where " + where;
            try
            {
                // With no input filled, one RequiredFieldValidator must report invalid.
                var p = Add(Open<T>(view));
                Assert.Contains(p.Controls.OfType<RequiredFieldValidator>(), v => !v.IsValid);
                // Each key is replaced by "" to confirm that no row with empty keys was written.
                Assert.Equal(0, Count(from, where, keys.Select(k => (object)"").ToArray()));

                Add(Open<T>(view), add);
                Assert.Equal(added, Convert.ToString(Value(from, col, where, keys)));
                // The Edit command only has to run without error; nothing checks its effect.
                Grid(Open<T>(view), "DataGrid1_EditCommand", "Edit", Row(view, "ItemTemplate", row, keys));
                // The EditItemTemplate row carries the edit changes, e.g. tcFirst set to Eva for
                // stations, and the checked column must then read the edited value.
                Grid(Open<T>(view), "DataGrid1_UpdateCommand", "Update", Row(view, "EditItemTemplate", row, keys, edit));
                Assert.Equal(edited, Convert.ToString(Value(from, col, where, keys)));
                Grid(Open<T>(view), "DataGrid1_ItemCommand", "Delete", Row(view, "ItemTemplate", row, keys));
                Assert.Equal(0, Count(from, where, keys));

                if (reserved == null) return; // pages that protect no row
                var q = Open<T>(view);
                // The reserved query is counted before and after the delete. A literal select such
                // as select '@' as carac always counts 1, so for those pages only the reval5 text
                // shows the refusal.
                var stays = Get("select count(*) from (" + reserved + ") r")[0];
                Grid(q, "DataGrid1_ItemCommand", "Delete", Row(view, "ItemTemplate", reserved, new object[0]));
                // The refusal is read from the reval5 label, matching either "reservad" or
                // "default".
                Assert.Matches("reservad|default", ((Label)q.FindControl("reval5")).Text);
                Assert.Equal(stays, Get("select count(*) from (" + reserved + ") r")[0]);
            }
            finally { Db.Exec("delete from " + from + " where " + where, keys); }
        }

        /// <summary>
        /// The reserved row is station '0', built from a literal select, so it needs no key values.
        /// </summary>
        [Fact]
        public void Stations() => Job<EditStationsPage>("cdxcfg01.aspx", "smdr_stations", "station = ?", new object[] { "7401" },
            new[] { "tbStation", "7401", "tbFirst", "Ana", "tbLast", "T4" }, "first_name", "Ana",
            new[] { "tcFirst", "Eva" }, "Eva", "select '0' as station");

        [Fact]
        public void StationGroups() => Job<EditSMDRGroupsPage>("EditSMDRGroups.CS.aspx", "smdr_groups", "group_name = ?", new object[] { "T4 grupo" },
            new[] { "Textbox3", "T4 grupo", "Textbox4", "ventas" }, "group_desc", "ventas",
            new[] { "TextBox1", "compras" }, "compras", "select * from smdr_groups where group_id = 1");

        /// <summary>
        /// The checked value joins name with the result of password = PASSWORD('y'). It expects
        /// "Ana T40" after the add with password x and "Eva T41" once TextBox2 sets y.
        /// </summary>
        [Fact]
        public void Users() => Job<EditUsersPage>("EditUsers.CS.aspx", "smdr_users", "username = ?", new object[] { "T4user" },
            new[] { "Textbox3", "T4user", "Textbox4", "x", "TextboxAN", "Ana T4", "DDgrupos", "1" }, "concat(name, password = PASSWORD('y'))", "Ana T40",
            new[] { "TextBox2", "y", "TextBoxN", "Eva T4" }, "Eva T41", null);

        // The users page's grid and group list close the connections they open
        [Fact]
        public void UsersPageClosesItsConnections()
        {
            // /proc/self/fd lists the process's open descriptors, so this test needs Linux. Five
            // bindings that each left a connection open would raise the count by at least five.
            int before = Directory.GetFiles("/proc/self/fd").Length;
            for (int i = 0; i < 5; i++) Call(Open<EditUsersPage>("EditUsers.CS.aspx"), "BindDataGrid");
            Assert.True(Directory.GetFiles("/proc/self/fd").Length < before + 5);
        }

        // The users' DataSet written back with wmUpdateUsers: a row added (who logs in), renamed and deleted
        [Fact]
        public void UsersDataSetIsWrittenBack()
        {
            var db = new WSClassLibrary.wsDatabaseWebService();
            var ds = new DataSet();
            var t = ds.Tables.Add("smdr_users");
            t.Columns.Add("username");
            t.Columns.Add("password");
            try
            {
                // An added row must be stored so that a login with the same name and password is
                // accepted.
                t.Rows.Add("T4user", "x");
                db.wmUpdateUsers(ds);
                Assert.True(db.wmGetUserPermission("T4user", "x"));
                // Renaming the key column and writing back must update the stored row rather than
                // add a second one.
                t.Rows[0]["username"] = "T4user2";
                db.wmUpdateUsers(ds);
                Assert.Equal(1, Count("smdr_users", "username = ?", new object[] { "T4user2" }));
                // Delete only marks the row, so the next wmUpdateUsers is what removes it from the
                // table.
                t.Rows[0].Delete();
                db.wmUpdateUsers(ds);
                Assert.Equal(0, Count("smdr_users", "username like 'T4user%'", new object[0]));
            }
            finally { Db.Exec("delete from smdr_users where username like 'T4user%'"); }
        }

        /// <summary>
        /// The security level is chosen from dd_tb4 when adding and from ddNS when editing, 40 and
        /// then 60.
        /// </summary>
        [Fact]
        public void UserGroups() => Job<EditUserGroupsPage>("EditUserGroups.CS.aspx", "smdr_user_groups", "user_group_name = ?", new object[] { "T4 grupo" },
            new[] { "Textbox3", "T4 grupo", "dd_tb4", "40" }, "security_level", "40",
            new[] { "ddNS", "60" }, "60", null);

        [Fact]
        public void ReportSecurity() => Job<EditReportSecurityPage>("EditReportSecurityPage.aspx", "smdr_reports", "report_name = ?", new object[] { "ASP.T4Page" },
            new[] { "Textbox3", "ASP.T4Page", "dd_tb4", "40" }, "report_security", "40",
            new[] { "ddNS", "60" }, "60", null);

        [Fact]
        public void Settings() => Job<EditSettingsPage>("EditSettingsPage.aspx", "setting", "name = ?", new object[] { "T4_setting" },
            new[] { "Textbox3", "T4_setting", "Textbox4", "uno" }, "value", "uno",
            new[] { "TextBox1", "dos" }, "dos", null);

        /// <summary>
        /// Under es-AR, "0,25" is stored as 0.2500 and "0,5" as 0.5000; the check reads cost,
        /// seconds and description joined with slashes.
        /// </summary>
        [Fact]
        public void SimpleTariff() => Job<EditCallCostPage>("EditCallCostPage.aspx", "call_cost", "area_code_pattern = ? and tier = 1", new object[] { "7401" },
            new[] { "tbCode", "7401", "tbTier", "1", "tbCost", "0,25", "tbTime", "30", "tbDesc", "T4" }, "concat(cost, '/', seconds, '/', description)", "0.2500/30/T4",
            new[] { "tcCost", "0,5", "tcTime", "45" }, "0.5000/45/T4", "select * from call_cost where area_code_pattern = '@' and tier = 1");

        /// <summary>
        /// The 18 space-separated values become inputs tb0 to tb17, with tb0's value replaced by
        /// the key 7401, so tb1 gets "0,25". The expected text has n and l read back as N and L.
        /// </summary>
        [Fact]
        public void Cargos() => Job<EditCargosPage>("EditCargosPage.aspx", "cargos", "cargo = ?", new object[] { "7401" },
            "0 0,25 60 1 0,1 60 1 0,25 60 1 0,1 60 1 0,05 0 n l t4".Split(' ').SelectMany((v, i) => new[] { "tb" + i, i == 0 ? "7401" : v }).ToArray(),
            "concat(cin, cir, tsn, modo, tipo, dscr)", "0.25000.100060NLt4",
            new[] { "tc4", "0,2", "tc16", "n" }, "0.25000.200060NNt4", "select '@' as cargo");

        /// <summary>
        /// "08:00" is read back as 08:00:00, "diurno" as DIUR in ref, and the edited tipo "r" as R.
        /// </summary>
        [Fact]
        public void Bandas() => Job<EditBandasPage>("EditBandasPage.aspx", "bandas", "tbh = ?", new object[] { "T4" },
            new[] { "tb2", "T4", "tb4", "08:00", "tb5", "20:00", "dd_tb6", "N", "dd_tb7", "S", "tb8", "diurno" }, "concat(orden, desde, hasta, tipo, aplica, ref)", "008:00:0020:00:00NSDIUR",
            new[] { "tc4", "09:00", "tc6", "r" }, "009:00:0020:00:00RSDIUR", "select '@' as tbh, '0' as orden");

        /// <summary>
        /// The ref input "x" is read back as X, and editing tc12 to 5 changes the last joined digit
        /// from 4 to 5.
        /// </summary>
        [Fact]
        public void BandasTbx() => Job<EditBandasTbxPage>("EditBandasTbxPage.aspx", "bandas_tbx", "tbh = ?", new object[] { "T4" },
            new[] { "tb2", "T4", "tb4", "08:00", "tb5", "20:00", "dd_tb6", "N", "dd_tb7", "D", "tb8", "x", "tb9", "1", "tb10", "2", "tb11", "3", "tb12", "4" }, "concat(orden, desde, aplica, ref, ci, cp, xi, xp)", "008:00:00DX1234",
            new[] { "tc4", "09:00", "tc12", "5" }, "009:00:00DX1235", "select '@' as tbh, '0' as orden");

        /// <summary>
        /// The description "t4 carrier" is read back upper-cased, as is the edited "t4 otro".
        /// </summary>
        [Fact]
        public void Carriers() => Job<EditCarriersPage>("EditCarriersPage.aspx", "carriers", "carrier = ?", new object[] { "T401" },
            new[] { "tb2", "T401", "tb3", "A", "tb4", "1740", "tb6", "100", "tb8", "t4 carrier" }, "concat(tipo, selector, base, dscr)", "A1740100T4 CARRIER",
            new[] { "tc6", "200", "tc8", "t4 otro" }, "A1740200T4 OTRO", "select * from carriers where carrier = '@'");

        [Fact]
        public void Lineas() => Job<EditLineasPage>("EditLineasPage.aspx", "lineas", "linea = ?", new object[] { "7401" },
            new[] { "tb2", "7401", "tb3", "A", "tb4", "555-7401", "tb6", "@", "tb8", "t4 linea" }, "concat(tipo, numero, carrier, dscr)", "A555-7401@T4 LINEA",
            new[] { "tc4", "555-7402" }, "A555-7402@T4 LINEA", "select * from lineas where linea = '@'");

        [Fact]
        public void Prefijos() => Job<EditPrefijosPage>("EditPrefijosPage.aspx", "prefijos", "prefijo = ?", new object[] { "7401" },
            new[] { "tb2", "7401", "tb3", "N", "tb4", "1", "tb6", "x", "tb8", "t4 prefijo" }, "concat(tipo, selector, accion, dscr)", "N1xT4 PREFIJO",
            new[] { "tc3", "I", "tc6", "y" }, "I1yT4 PREFIJO", "select * from prefijos where prefijo = '@'");

        /// <summary>
        /// Day 31 with month 74 keys the test row on a day and month pair outside the calendar.
        /// </summary>
        [Fact]
        public void Feriados() => Job<EditFeriadosPage>("EditFeriadosPage.aspx", "feriados", "dd = ? and mm = ?", new object[] { "31", "74" },
            new[] { "tb2", "31", "tb3", "74", "tb6", "1", "tb8", "t4 feriado" }, "concat(activo, dscr)", "1T4 FERIADO",
            new[] { "tc6", "0" }, "0T4 FERIADO", "select '@' as dd, '74' as mm");

        /// <summary>
        /// The L in the expected value is not among the inputs typed here, and the 4 that follows
        /// is not among them either.
        /// </summary>
        [Fact]
        public void DestinosLocales() => Job<EditDestinosLocPage>("EditDestinosLocPage.aspx", "destinos_loc", "carac = ?", new object[] { "7401" },
            new[] { "tb2", "7401", "tb3", "1", "tb4", "1", "tb5", "r", "tb8", "t4 local" }, "concat(cargo, banda, ref, tipo, ppcel, dscr)", "11rL4T4 LOCAL",
            new[] { "tc3", "2" }, "21rL4T4 LOCAL", "select '@' as carac");

        /// <summary>
        /// Inputs tb5 and tb8 are read back as latigra 34 and longimin 22, and editing tc3 and tc4
        /// changes cargo and banda from 1 and 1 to 2 and 3.
        /// </summary>
        [Fact]
        public void DestinosNacionales() => Job<EditDestinosNacPage>("EditDestinosNacPage.aspx", "destinos_nac", "carac = ? and tipo = 'a'", new object[] { "7401" },
            new[] { "tb0", "T4 PROV", "tb1", "T4 CIUDAD", "tb2", "7401", "tb3", "1", "tb4", "1", "tb5", "34", "tb6", "36", "tb7", "58", "tb8", "22" }, "concat(provincia, ciudad, latigra, longimin, cargo, banda, ppcel)", "T4 PROVT4 CIUDAD3422114",
            new[] { "tc3", "2", "tc4", "3" }, "T4 PROVT4 CIUDAD3422234", "select '@' as carac");

        [Fact]
        public void DestinosInternacionales() => Job<EditDestinosIntPage>("EditDestinosIntPage.aspx", "destinos_int", "carac = ?", new object[] { "7401" },
            new[] { "tb2", "7401", "tb3", "21", "tb4", "1", "tb5", "r", "tb8", "t4 pais" }, "concat(cargo, banda, ref, tipo, ppcel, dscr)", "211rI4T4 PAIS",
            new[] { "tc3", "22" }, "221rI4T4 PAIS", "select '@' as carac");

        [Fact]
        public void DestinosEspeciales() => Job<EditDestinosEspPage>("EditDestinosEspPage.aspx", "destinos_esp", "carac = ?", new object[] { "7401" },
            new[] { "tb2", "7401", "tb3", "61", "tb4", "1", "tb6", "C", "tb8", "t4 celular" }, "concat(cargo, banda, tipo, dscr)", "611CT4 CELULAR",
            new[] { "tc6", "E" }, "611ET4 CELULAR", "select '@' as carac");

        // cdxcfg07.aspx?func=edit_members&group_id=N&submit=edit_data, the "Estaciones" link of a group
        [Fact]
        public void GroupMembers()
        {
            // The test makes its own group and station 7402, so the group's id is read back after
            // the insert.
            Db.Exec("insert into smdr_groups (group_name, group_desc) values ('T4 miembros', '')");
            var id = Convert.ToString(Db.Scalar("select group_id from smdr_groups where group_name = 'T4 miembros'"));
            Db.Exec("insert into smdr_stations values ('7402', 'Ana', 'T4')");
            var keys = new object[] { id, "7402" };
            var row = "select s.* from group_station_map m join smdr_stations s on s.station = m.station where m.group_id = ? and m.station = ?";
            // Each request carries the edit_members query and has the hidden h_group_id filled, as
            // the form posts it.
            Func<EditGroupStationsPage> open = () => { var p = Open<EditGroupStationsPage>("cdxcfg07.aspx", "func=edit_members&group_id=" + id + "&submit=edit_data"); Fill(p, new[] { "h_group_id", id }); return p; };
            try
            {
                var e = Add(open());
                Assert.False(((RequiredFieldValidator)e.FindControl("rfval1")).IsValid);

                // The station is picked through dd_group_id, and once added, 7402 must no longer
                // be offered in that list.
                var p = Add(open(), "dd_group_id", "7402");
                Assert.Equal(1, Count("group_station_map", "group_id = ? and station = ?", keys));
                Assert.DoesNotContain(((DropDownList)p.FindControl("dd_group_id")).Items.Cast<ListItem>(), i => i.Value == "7402");
                // The member grid's update edits the station itself, so first_name changes in
                // smdr_stations.
                Grid(open(), "DataGrid1_UpdateCommand", "Update", Row("cdxcfg07.aspx", "EditItemTemplate", row, keys, "tcFirst", "Eva"));
                Assert.Equal("Eva", Db.Scalar("select first_name from smdr_stations where station = '7402'"));
                Grid(open(), "DataGrid1_ItemCommand", "Delete", Row("cdxcfg07.aspx", "ItemTemplate", row, keys));
                Assert.Equal(0, Count("group_station_map", "group_id = ? and station = ?", keys));

                var q = open();
                // Station '0' comes from a literal select, and deleting it from the group must be
                // refused.
                Grid(q, "DataGrid1_ItemCommand", "Delete", Row("cdxcfg07.aspx", "ItemTemplate", "select '0' as station", new object[0]));
                Assert.Contains("reservada", ((Label)q.FindControl("reval5")).Text);
            }
            finally
            {
                Db.Exec("delete from group_station_map where group_id = ?", id);
                Db.Exec("delete from smdr_groups where group_id = ?", id);
                Db.Exec("delete from smdr_stations where station = '7402'");
            }
        }

        // Every administration page, logged in, renders the licence check's refusal and hides its add row
        [Fact]
        public void PagesRenderTheRefusal()
        {
            // The login form is posted first, so every page below is requested as a logged-in
            // user.
            Site.Post(Site.Get("cdxlogin.aspx"), "btnIdentificarseOnTbx", "tbxUsername", "admin", "tbxPassword", "admin");
            foreach (var url in ("cdxcfg01.aspx EditSMDRGroups.CS.aspx cdxcfg07.aspx?func=edit_members&group_id=1&submit=edit_data EditUsers.CS.aspx " +
                "EditUserGroups.CS.aspx EditReportSecurityPage.aspx EditSettingsPage.aspx EditCallCostPage.aspx EditCargosPage.aspx EditBandasPage.aspx " +
                "EditBandasTbxPage.aspx EditCarriersPage.aspx EditLineasPage.aspx EditPrefijosPage.aspx EditFeriadosPage.aspx EditDestinosLocPage.aspx " +
                "EditDestinosNacPage.aspx EditDestinosIntPage.aspx EditDestinosEspPage.aspx").Split(' '))
            {
                var page = Site.Get(url);
                Assert.True(page.Status == System.Net.HttpStatusCode.OK, url);
                // Each page must show the hardlock error and the unauthorized message, and must
                // not render HtmlTable1.
                Assert.Contains("tsh_info[19]:</b><br/>Error en hardlock", page.Body);
                Assert.Contains("Usuario no autorizado", page.Body);
                Assert.DoesNotContain("HtmlTable1", page.Body);
            }
        }

        // After the access check in OnInit fails, an add with valid inputs writes no row
        [Fact]
        public void AddsAfterARefusedCheckWriteNothing()
        {
            // Each case opens a page, runs its OnInit so the access check refuses, then adds a
            // valid row, and names the table, condition and key to look for.
            var cases = new (Action add, string from, string where, object key)[] {
                (() => Add(Init(Open<EditStationsPage>("cdxcfg01.aspx")), "tbStation", "7401", "tbFirst", "Ana", "tbLast", "T4"), "smdr_stations", "station = ?", "7401"),
                (() => Add(Init(Open<EditSMDRGroupsPage>("EditSMDRGroups.CS.aspx")), "Textbox3", "T4 grupo", "Textbox4", "ventas"), "smdr_groups", "group_name = ?", "T4 grupo"),
                (() => Add(Init(Open<EditGroupStationsPage>("cdxcfg07.aspx", "func=edit_members&group_id=7499&submit=edit_data")), "h_group_id", "7499", "dd_group_id", "7402"), "group_station_map", "group_id = ?", "7499"),
                (() => Add(Init(Open<EditUsersPage>("EditUsers.CS.aspx")), "Textbox3", "T4user", "Textbox4", "x", "TextboxAN", "Ana T4", "DDgrupos", "1"), "smdr_users", "username = ?", "T4user"),
                (() => Add(Init(Open<EditUserGroupsPage>("EditUserGroups.CS.aspx")), "Textbox3", "T4 grupo", "dd_tb4", "40"), "smdr_user_groups", "user_group_name = ?", "T4 grupo"),
                (() => Add(Init(Open<EditReportSecurityPage>("EditReportSecurityPage.aspx")), "Textbox3", "ASP.T4Page", "dd_tb4", "40"), "smdr_reports", "report_name = ?", "ASP.T4Page"),
                (() => Add(Init(Open<EditSettingsPage>("EditSettingsPage.aspx")), "Textbox3", "T4_setting", "Textbox4", "uno"), "setting", "name = ?", "T4_setting"),
                (() => Add(Init(Open<EditCallCostPage>("EditCallCostPage.aspx")), "tbCode", "7401", "tbTier", "1", "tbCost", "0,25", "tbTime", "30", "tbDesc", "T4"), "call_cost", "area_code_pattern = ?", "7401"),
                (() => Add(Init(Open<EditBandasPage>("EditBandasPage.aspx")), "tb2", "T4", "tb4", "08:00", "tb5", "20:00", "dd_tb6", "N", "dd_tb7", "S", "tb8", "diurno"), "bandas", "tbh = ?", "T4"),
                (() => Add(Init(Open<EditBandasTbxPage>("EditBandasTbxPage.aspx")), "tb2", "T4", "tb4", "08:00", "tb5", "20:00", "dd_tb6", "N", "dd_tb7", "D", "tb8", "x", "tb9", "1", "tb10", "2", "tb11", "3", "tb12", "4"), "bandas_tbx", "tbh = ?", "T4"),
                (() => Add(Init(Open<EditCarriersPage>("EditCarriersPage.aspx")), "tb2", "T401", "tb3", "A", "tb4", "1740", "tb6", "100", "tb8", "t4 carrier"), "carriers", "carrier = ?", "T401"),
                (() => Add(Init(Open<EditLineasPage>("EditLineasPage.aspx")), "tb2", "7401", "tb3", "A", "tb4", "555-7401", "tb6", "@", "tb8", "t4 linea"), "lineas", "linea = ?", "7401"),
                (() => Add(Init(Open<EditDestinosLocPage>("EditDestinosLocPage.aspx")), "tb2", "7401", "tb3", "1", "tb4", "1", "tb5", "r", "tb8", "t4 local"), "destinos_loc", "carac = ?", "7401"),
                (() => Add(Init(Open<EditDestinosNacPage>("EditDestinosNacPage.aspx")), "tb0", "T4 PROV", "tb1", "T4 CIUDAD", "tb2", "7401", "tb3", "1", "tb4", "1", "tb5", "34", "tb6", "36", "tb7", "58", "tb8", "22"), "destinos_nac", "carac = ?", "7401"),
                (() => Add(Init(Open<EditDestinosIntPage>("EditDestinosIntPage.aspx")), "tb2", "7401", "tb3", "21", "tb4", "1", "tb5", "r", "tb8", "t4 pais"), "destinos_int", "carac = ?", "7401"),
                (() => Add(Init(Open<EditDestinosEspPage>("EditDestinosEspPage.aspx")), "tb2", "7401", "tb3", "61", "tb4", "1", "tb6", "C", "tb8", "t4 celular"), "destinos_esp", "carac = ?", "7401") };
            var written = new System.Collections.Generic.List<string>();
            foreach (var c in cases)
                try
                {
                    c.add();
                    // Every case is checked before the assertion, so a failure lists each table
                    // that received a row, not just the first.
                    if (Count(c.from, c.where, new[] { c.key }) != 0) written.Add(c.from);
                }
                finally { Db.Exec("delete from " + c.from + " where " + c.where, c.key); }
            Assert.Empty(written);
        }

        // The simple tariff's number checks: a cost with a dot or seconds that are no number are stopped
        [Fact]
        public void SimpleTariffChecksNumbers()
        {
            try
            {
                // Two bad inputs: a cost written with a dot instead of the es-AR comma, and
                // seconds given as 3O with a letter O.
                foreach (var bad in new[] { new[] { "0.25", "30" }, new[] { "0,25", "3O" } })
                {
                    var p = Add(Open<EditCallCostPage>("EditCallCostPage.aspx"), "tbCode", "7401", "tbTier", "1", "tbCost", bad[0], "tbTime", bad[1]);
                    // A RegularExpressionValidator must report invalid, and no tariff row may be
                    // written.
                    Assert.Contains(p.Controls.OfType<RegularExpressionValidator>(), v => !v.IsValid);
                    Assert.Equal(0, Count("call_cost", "area_code_pattern = ?", new object[] { "7401" }));
                }
            }
            finally { Db.Exec("delete from call_cost where area_code_pattern = '7401'"); }
        }
    }
}

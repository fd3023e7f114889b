/*
 * Drives the database service page's backup, restore and update handlers inside the site, then
 * checks their status messages and what the scripts did. Each test calls Press, which hands the
 * button and an optional hidden-field value to PressInSite through the app domain's "in" and "out"
 * data. PressInSite builds the page's controls, calls the handler and returns the written output
 * together with the result label's text. The batch scripts finish after the handler returns, so
 * WaitFor polls the dump file or the database until the effect shows.
 */
using System;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // DataBaseServicePage: backup, restore and update through setup/scripts/backup/*.bat run by cmd.exe
    // (stubs/cmd). Over HTTP the page shows the licence refusal and no buttons, so the buttons' handlers
    // are called behind it, with the site's settings (InterfaceTests.InSite) and the controls its view
    // declares, the file input posted empty as a browser posts it.
    public class DataBaseServiceTests
    {
        /// <summary>
        /// Folder under the site whose backup and update subfolders the scripts read and write.
        /// </summary>
        static readonly string Data = Path.Combine(Site.Top, "site", "data");

        /// <summary>
        /// Packs button, field id and value into one string array, because PressInSite takes no
        /// arguments and reads them back from the app domain data.
        /// </summary>
        static string Press(string button, string field = null, string value = null) =>
            InterfaceTests.InSite(PressInSite, new[] { button, field, value });

        static void PressInSite()
        {
            // a[0] is the button name, a[1] the hidden field to fill and a[2] its value; the last
            // two may be null.
            var a = (string[])AppDomain.CurrentDomain.GetData("in");
            var p = Web.Page<EvvaTia.DataBaseServicePage>("DataBaseServicePage.aspx");
            var result = Web.Set(p, "import_result", new Label());
            Web.Set(p, "add_info1", new Label());
            foreach (var id in new[] { "HtmlTable1", "HtmlTable3" }) Web.Set(p, id, new HtmlTable());
            // Only the hidden field named in a[1] gets the value and the other stays empty, so one
            // press never sets both paths.
            foreach (var id in new[] { "inUpdatePath", "inRestorePath" }) Web.Set(p, id, new HiddenField { Value = id == a[1] ? a[2] : "" });
            // HttpPostedFile has no public constructor, so one is built by reflection with an
            // empty name, an empty stream and zero lengths, then put into the input's posted_file
            // field.
            Web.Set(Web.Set(p, "inBackupFile", new HtmlInputFile()), "posted_file", Activator.CreateInstance(typeof(HttpPostedFile),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { "", "application/octet-stream", new MemoryStream(), 0L, 0L }, null));
            var dir = Environment.CurrentDirectory;
            // The stub folder is prepended with ':' so that the cmd found first is the one under
            // stubs/cmd.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Site.Top, "stubs", "cmd") + ":" + Environment.GetEnvironmentVariable("PATH"));
            // The handler is found by name: "backup_button" becomes "backup_Click", called with a
            // null sender and EventArgs.Empty.
            typeof(EvvaTia.DataBaseServicePage).GetMethod(a[0].Replace("_button", "_Click")).Invoke(p, new object[] { null, EventArgs.Empty });
            // Restores the working directory in case the handler changed it, so later presses
            // resolve paths the same way.
            Environment.CurrentDirectory = dir;
            // The result label's text is appended to the written output, since the status messages
            // the tests match are in it.
            AppDomain.CurrentDomain.SetData("out", Web.Output() + result.Text);
        }

        // The scripts run after the page answers: waits for what they do
        static void WaitFor(Func<bool> done)
        {
            // Up to 60 tries, 500 ms apart, so about 30 seconds in all.
            for (int i = 0; i < 60; i++)
            {
                // A check that throws, as reading a dump not yet written does, counts as not done.
                try { if (done()) return; } catch (Exception) { }
                System.Threading.Thread.Sleep(500);
            }
            // This last check is outside the try, so a timeout fails the test and a throwing check
            // shows its exception.
            Assert.True(done());
        }

        [Fact]
        public void ABackupDumpsTheDatabaseAndRestoreLoadsItBack()
        {
            string dump = null;
            // Over HTTP the page refuses the user and renders no backup button.
            var refusal = Site.Get("DataBaseServicePage.aspx").Body;
            Assert.Contains("Usuario no autorizado", refusal);
            Assert.DoesNotContain("backup_button", refusal);

            Db.Exec("insert into setting (name, value) values ('T5 backup', 'antes')");
            try
            {
                var body = Press("backup_button");
                // Takes only the file name (mysql_backup_, 14 digits, .sql) from the full path in
                // the green message; no match gives an empty string.
                dump = Regex.Match(body, @"<font color='green'><i><b>BACKUP .*[\\/](mysql_backup_\d{14}\.sql)</b>").Groups[1].Value;
                Assert.NotEqual("", dump);
                // The dump counts as complete only once its closing marker is written.
                WaitFor(() => File.ReadAllText(Path.Combine(Data, "backup", dump)).Contains("-- Dump completed"));
                Assert.Contains("('T5 backup','antes')", File.ReadAllText(Path.Combine(Data, "backup", dump)));

                Db.Exec("delete from setting where name = 'T5 backup'");
                // The browser-style path is cut down to its file name and resolved under
                // data/backup, as the expected message shows.
                Assert.Contains("<font color='green'><i><b>RESTORE " + Path.Combine(Data, "backup", dump) + "</b>", Press("restore_button", "inRestorePath", @"C:\fakepath\" + dump));
                WaitFor(() => "antes".Equals(Db.Scalar("select value from setting where name = 'T5 backup'")));
            }
            finally
            {
                Db.Exec("delete from setting where name = 'T5 backup'");
                if (dump != "") File.Delete(Path.Combine(Data, "backup", dump));
            }
        }

        [Fact]
        public void AnUpdateFileHasItsStatementsApplied()
        {
            var update = Path.Combine(Data, "update", "t5_update.sql");
            File.WriteAllText(update, "INSERT INTO setting (name, value) VALUES ('T5 update', 'uno');\nUPDATE setting SET value = 'dos' WHERE name = 'T5 update';\n");
            try
            {
                // The update file is found in data/update by the name that follows the
                // browser-style prefix.
                Assert.Contains("<font color='green'><i><b>UPDATE " + update + "</b>", Press("update_button", "inUpdatePath", @"C:\fakepath\t5_update.sql"));
                WaitFor(() => "dos".Equals(Db.Scalar("select value from setting where name = 'T5 update'")));

                // a path written with forward slashes names the file of data/update too
                Db.Exec("delete from setting where name = 'T5 update'");
                Assert.Contains("<font color='green'><i><b>UPDATE " + update + "</b>", Press("update_button", "inUpdatePath", "C:/Users/ana/t5_update.sql"));
                WaitFor(() => "dos".Equals(Db.Scalar("select value from setting where name = 'T5 update'")));

                // a file name the shell would read as a command is refused, and shown as written
                var refused = Press("update_button", "inUpdatePath", "t5&update.sql");
                // Expects the refusal code, a red UPDATE line, and the name HTML-encoded with &
                // written as &amp;.
                Assert.Contains("#tsh_info[44]:</b><br/>ruta no válida", refused);
                Assert.Contains("<font color='red'><i><b>UPDATE ", refused);
                Assert.Contains("t5&amp;update.sql</b>", refused);
            }
            finally
            {
                Db.Exec("delete from setting where name = 'T5 update'");
                File.Delete(update);
            }
        }
    }
}

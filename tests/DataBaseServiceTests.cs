using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // DataBaseServicePage: backup, restore and update through setup/scripts/backup/*.bat run by cmd.exe
    // (stubs/cmd). The page only reports the licence refusal and keeps its form, so its buttons are
    // pressed over HTTP as a browser presses them (multipart form, empty file input).
    public class DataBaseServiceTests
    {
        static readonly HttpClient client = new HttpClient();
        static readonly string Data = Path.Combine(Site.Top, "site", "data");

        static string Press(string button, string field = null, string value = null)
        {
            var form = new MultipartFormDataContent();
            foreach (Match m in Regex.Matches(Site.Get("DataBaseServicePage.aspx").Body, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                if (m.Groups[1].Value != field) form.Add(new StringContent(m.Groups[2].Value), m.Groups[1].Value);
            if (field != null) form.Add(new StringContent(value), field);
            var file = new ByteArrayContent(new byte[0]);
            file.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"inBackupFile\"", FileName = "\"\"" };
            form.Add(file);
            form.Add(new StringContent("x"), button);
            return client.PostAsync(Site.Root + "DataBaseServicePage.aspx", form).Result.Content.ReadAsStringAsync().Result;
        }

        // The scripts run after the page answers: waits for what they do
        static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 60; i++)
            {
                try { if (done()) return; } catch (Exception) { }
                System.Threading.Thread.Sleep(500);
            }
            Assert.True(done());
        }

        [Fact]
        public void ABackupDumpsTheDatabaseAndRestoreLoadsItBack()
        {
            string dump = null;
            Db.Exec("insert into setting (name, value) values ('T5 backup', 'antes')");
            try
            {
                var body = Press("backup_button");
                dump = Regex.Match(body, @"<font color='green'><i><b>BACKUP .*[\\/](mysql_backup_\d{14}\.sql)</b>").Groups[1].Value;
                Assert.NotEqual("", dump);
                WaitFor(() => File.ReadAllText(Path.Combine(Data, "backup", dump)).Contains("-- Dump completed"));
                Assert.Contains("('T5 backup','antes')", File.ReadAllText(Path.Combine(Data, "backup", dump)));

                Db.Exec("delete from setting where name = 'T5 backup'");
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
                Assert.Contains("<font color='green'><i><b>UPDATE " + update + "</b>", Press("update_button", "inUpdatePath", @"C:\fakepath\t5_update.sql"));
                WaitFor(() => "dos".Equals(Db.Scalar("select value from setting where name = 'T5 update'")));

                // a path written with forward slashes names the file of data/update too
                Db.Exec("delete from setting where name = 'T5 update'");
                Assert.Contains("<font color='green'><i><b>UPDATE " + update + "</b>", Press("update_button", "inUpdatePath", "C:/Users/ana/t5_update.sql"));
                WaitFor(() => "dos".Equals(Db.Scalar("select value from setting where name = 'T5 update'")));

                // a file name the shell would read as a command is refused, and shown as written
                var refused = Press("update_button", "inUpdatePath", "t5&update.sql");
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

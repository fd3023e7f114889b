// Test helpers: the started site over HTTP, as a browser uses it, and the database through the
// code's own connection string.
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One HTTP response: its status, the Location header (null when absent), the HTML-decoded
    /// body, and the requested URL, which Post reuses as the form target.
    /// </summary>
    public class Page
    {
        public HttpStatusCode Status;
        public string Location;
        public string Body;
        public string Url;
    }

    public static class Site
    {
        public static readonly string Top = FindTop();
        public static readonly string Root = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8080") + "/";
        /// <summary>
        /// Shared by every request: redirects come back as 3xx with Location rather than being
        /// followed, and cookies set by any response are sent on all later Get and Post calls.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() });

        /// <summary>
        /// Runs once, before Site is first used: if the login page already answers 200 nothing is
        /// started; otherwise start.sh runs and the page is polled up to 60 times, a second apart,
        /// and the constructor returns whether or not the site answers.
        /// </summary>
        static Site()
        {
            if (Answers()) return;
            Run(Path.Combine(Top, "start.sh"));
            for (int i = 0; i < 60 && !Answers(); i++) System.Threading.Thread.Sleep(1000);
        }

        static string FindTop()
        {
            // Walks up from the test binaries' folder to the first folder holding Backend.sln, so
            // the tests must run from somewhere beneath it.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Backend.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        static void Run(string script)
        {
            // Blocks until the script exits, so start.sh has to return before polling can begin.
            var p = Process.Start(new ProcessStartInfo("bash", script) { UseShellExecute = false });
            p.WaitForExit();
        }

        static bool Answers()
        {
            // Only a 200 counts; a redirect, an error status or any exception, such as a refused
            // connection, means not answering.
            try { return Get("cdxlogin.aspx").Status == HttpStatusCode.OK; } catch { return false; }
        }

        static Page Send(HttpRequestMessage request)
        {
            var r = client.SendAsync(request).Result;
            // The body is decoded, so tests match accented text literally, and Post reads hidden
            // values already decoded; FormUrlEncodedContent encodes them again.
            return new Page
            {
                Status = r.StatusCode,
                Location = r.Headers.Location?.ToString(),
                Body = WebUtility.HtmlDecode(r.Content.ReadAsStringAsync().Result),
                Url = request.RequestUri.ToString()
            };
        }

        public static Page Get(string url)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, Root + url));
        }

        // Posts the form of a page back with its hidden fields, the given fields and the button pressed
        public static Page Post(Page page, string button, params string[] nameValues)
        {
            var fields = new Dictionary<string, string>();
            // Picks up only hidden inputs whose attributes come in exactly this order with double
            // quotes; a repeated name keeps its last value.
            foreach (Match m in Regex.Matches(page.Body, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                fields[m.Groups[1].Value] = m.Groups[2].Value;
            // Arguments are name, value pairs that override hidden fields of the same name; an odd
            // last name is ignored.
            for (int i = 0; i + 1 < nameValues.Length; i += 2) fields[nameValues[i]] = nameValues[i + 1];
            if (button != null) fields[button] = "x";
            return Send(new HttpRequestMessage(HttpMethod.Post, page.Url) { Content = new FormUrlEncodedContent(fields) });
        }
    }

    public static class Db
    {
        /// <summary>
        /// Taken from the library's web service class, so tests read and write the same database
        /// the site code uses.
        /// </summary>
        static readonly string ConnStr = new WSClassLibrary.wsDatabaseWebService().ConnStr;

        static OdbcCommand Command(OdbcConnection conn, string sql, object[] values)
        {
            var cmd = new OdbcCommand(sql, conn);
            // ODBC binds ? placeholders by position, so values must match the ? marks in sql in
            // order and number.
            foreach (var v in values) cmd.Parameters.AddWithValue("?", v);
            return cmd;
        }

        public static int Exec(string sql, params object[] values)
        {
            using (var conn = new OdbcConnection(ConnStr))
            {
                conn.Open();
                return Command(conn, sql, values).ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (var conn = new OdbcConnection(ConnStr))
            {
                conn.Open();
                return Command(conn, sql, values).ExecuteScalar();
            }
        }
    }

    // A request context for calling a page's handlers or the library directly, as the site runs them
    public static class Web
    {
        static StringWriter output;

        public static void Context(string page, string query = "")
        {
            // SimpleWorkerRequest takes the application's physical and virtual paths from these
            // AppDomain entries, so they are set before it is built; the physical path is the site
            // folder under Top.
            AppDomain.CurrentDomain.SetData(".appPath", Path.Combine(Site.Top, "site") + "/");
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            output = new StringWriter();
            System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.Hosting.SimpleWorkerRequest(page, query, output));
        }

        // A page class in that context, as the site creates it for the request
        public static T Page<T>(string page, string query = "") where T : System.Web.UI.Page, new()
        {
            Context(page, query);
            var p = new T();
            // Set finds these private fields on System.Web.UI.Page by walking base types; with
            // them, the page's Context, Request and Response return the simulated request.
            Set(p, "_context", System.Web.HttpContext.Current);
            Set(p, "_request", System.Web.HttpContext.Current.Request);
            Set(p, "_response", System.Web.HttpContext.Current.Response);
            return p;
        }

        // What the page wrote to its response so far
        public static string Output()
        {
            // Flush moves buffered response text into output; without it, text still buffered
            // would be missing.
            System.Web.HttpContext.Current.Response.Flush();
            return output.ToString();
        }

        // Puts a control into the page field that its view would fill
        public static T Set<T>(object page, string field, T control)
        {
            var type = page.GetType();
            System.Reflection.FieldInfo info = null;
            // Searches the page's class and then each base class for an instance field of any
            // visibility; the most derived match wins, and a field of that name must exist on one
            // of them.
            for (; info == null && type != null; type = type.BaseType)
                info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            info.SetValue(page, control);
            return control;
        }
    }
}

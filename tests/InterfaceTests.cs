/*
 * Tests the interface service page by building it in-process with its three buttons and three
 * status labels and calling its handlers, and tests the process helper directly. Each start is
 * checked through stubs/javaw/javaw.log, which the tests expect to hold one "folder|jar" line per
 * start. Clicks that need the site's configuration go through InSite, which runs them in a
 * separate AppDomain and passes the result back as a string in that domain's "out" data slot. The
 * test process itself lacks those settings, and AMissingSettingShowsTheErrorText relies on that.
 */
using System;
using System.IO;
using System.Web.UI.WebControls;
using Xunit;

namespace Tests
{
    // wm19base.aspx (InterfaceServicePage): its handlers behind the licence check, called as the view wires them
    public class InterfaceTests
    {
        /// <summary>
        /// Tests that check this log delete it before and after, so lines from earlier starts never
        /// count.
        /// </summary>
        static readonly string Log = Path.Combine(Site.Top, "stubs", "javaw", "javaw.log");

        // The page with the controls its view declares: buttons, then status labels
        static MiroVo.InterfaceServicePage Page(out Button[] buttons, out Label[] status)
        {
            var p = Web.Page<MiroVo.InterfaceServicePage>("wm19base.aspx");
            buttons = new[] { Web.Set(p, "Button1", new Button()), Web.Set(p, "Button2", new Button()), Web.Set(p, "Button3", new Button()) };
            status = new[] { Web.Set(p, "Status1", new Label()), Web.Set(p, "Status2", new Label()), Web.Set(p, "Status3", new Label()) };
            return p;
        }

        // Runs a job in an AppDomain marked, as Mono's ApplicationHost marks the site's, as a hosted web application:
        // System.Web there reads site/web.config (and so site/rte.config, which start.sh writes) as the site does
        internal static string InSite(CrossAppDomainDelegate job, object input = null)
        {
            // ApplicationBase is the test directory, so the new domain loads the same assemblies;
            // the domain is unloaded in finally even when the job throws.
            var domain = AppDomain.CreateDomain("site", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                domain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
                // The "in" and "out" slots carry data across the domain boundary; "out" is null
                // unless the job sets it.
                domain.SetData("in", input);
                domain.DoCallBack(job);
                return (string)domain.GetData("out");
            }
            finally { AppDomain.Unload(domain); }
        }

        /// <summary>
        /// Runs inside the site domain: it clicks the three buttons in order, then joins the
        /// response text and the three status texts with "|".
        /// </summary>
        static void ClickAll()
        {
            Button[] buttons; Label[] status;
            var p = Page(out buttons, out status);
            // The working directory is saved and restored around the clicks, because the handlers
            // start each program in its own folder and might leave the directory changed.
            var dir = Environment.CurrentDirectory;
            p.Button1_Click(null, EventArgs.Empty);
            p.Button2_Click(null, EventArgs.Empty);
            p.Button3_Click(null, EventArgs.Empty);
            Environment.CurrentDirectory = dir;
            AppDomain.CurrentDomain.SetData("out", Web.Output() + "|" + status[0].Text + "|" + status[1].Text + "|" + status[2].Text);
        }

        /// <summary>
        /// Nothing is written to the response, so the output starts with "|". The log is polled up
        /// to 50 times at 100 ms, about 5 seconds, for three lines, since the started processes run
        /// on their own and can finish after the clicks return.
        /// </summary>
        [Fact]
        public void EachButtonStartsJavawWithItsJarInItsFolder()
        {
            File.Delete(Log);
            var output = InSite(ClickAll);
            Assert.Equal("|proceso en ejecución (ventana o ícono de control)|proceso en ejecución (ventana o ícono de control)|proceso en ejecución (ventana o ícono de control)", output);
            for (int i = 0; i < 50 && (!File.Exists(Log) || File.ReadAllLines(Log).Length < 3); i++) System.Threading.Thread.Sleep(100);
            var site = Path.Combine(Site.Top, "site");
            Assert.Equal(new[] { site + "|updater.jar", site + "/interfaces/tcpip|tcpip.jar", site + "/interfaces/serial|serial.jar" },
                         File.ReadAllLines(Log));
            File.Delete(Log);
        }

        [Fact]
        public void ExecuteProcessRunsJavawOnceInItsFolderAndReturnsTheExitCode()
        {
            File.Delete(Log);
            string output;
            var site = Path.Combine(Site.Top, "site");
            // The helper takes the program, the jar, the working folder and a timeout of 5000, and
            // here it returns exit code 0; the single log line shows the program ran once, in
            // site.
            Assert.Equal(0, new MiroVo.ComponentInterfaceProcess().wmxExecuteProcess(Path.Combine(Site.Top, "stubs", "javaw", "javaw"), "updater.jar", site, 5000, out output));
            Assert.Equal(new[] { site + "|updater.jar" }, File.ReadAllLines(Log));
            File.Delete(Log);
        }

        [Fact]
        public void ButtonsAreEnabledAsTheSecurityEnvironmentSays()
        {
            Button[] buttons; Label[] status;
            Page(out buttons, out status).wmxOnInitEnabledContext();
            // MasterMode 1 and no hardlock: the updater and the TCP/IP interface, not the serial one
            Assert.Equal(new[] { true, true, false }, Array.ConvertAll(buttons, b => b.Enabled));
            // The enabled TCP/IP button's status shows its start text.
            Assert.Equal("inicia interfase de datos TCPIP", status[1].Text);
        }

        [Fact]
        public void AMissingSettingShowsTheErrorText()
        {
            // the test process itself has no rte.* settings
            File.Delete(Log);
            Button[] buttons; Label[] status;
            // Without the settings, Button2 writes the #tsh_info[42] error, sets its status to the
            // error text, disables its button and starts nothing, so no log appears.
            Page(out buttons, out status).Button2_Click(null, EventArgs.Empty);
            Assert.StartsWith("<font color='#cc0000'><b>#tsh_info[42]:</b><br/>", Web.Output());
            Assert.Equal("error de ejecución", status[1].Text);
            Assert.False(buttons[1].Enabled);
            Assert.False(File.Exists(Log));
        }
    }
}

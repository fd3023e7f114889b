/*
 * Platforma class definition.
 * File for Web Service definition and implementation.
 * Include the configuration methods for all components
 * installed under the Web Platform Web server.
 *
 *
 * Date: 21/03/2008
 * 
 */

using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Web.Services;

namespace WSClassLibrary
{
    /// <summary>
    /// Summary description for wsPlatformWebService
    /// </summary>
    [WebService(Namespace="WebServicesClassLibraries")]
    public class wsPlatformWebService : System.Web.Services.WebService
    {
        //
        // API Method: wmGetClassInfo
        //
        //  This method call provide result information about
        //  wsPlatformWebService class version.
        //

        [WebMethod(Description = "Provides information about class version")]
        public string wmGetClassInfo()
        {
            // Returned as a literal. Callers that read the version get "v1.2" whatever the query
            // or deployment.
            string sInfoResult;

            sInfoResult = "wsPlatformWebService v1.2";

            return (sInfoResult);
        }

        //
        // API Method: wmGetWebApplicationInfo
        //
        //  This method call provide information related to
        //  current web application. Currently support
        //  query by version only.
        //

        [WebMethod(Description = "Provides information about this web application")]
        public string wmGetWebApplicationInfo(string query)
        {
            string sInfoResult;

            sInfoResult = "unknown";

            // CompareTo is a culture-sensitive, case-sensitive match. Only "version" gives "v1.2"
            // and anything else gives "unknown". A null query throws NullReferenceException.
            if (query.CompareTo("version") == 0)
            {
                sInfoResult = "v1.2";
            }

            // The query is echoed back, e.g. "WebApplicationInfo(version): v1.2".
            return (
                "WebApplicationInfo(" + query + "): " + sInfoResult
            );
        }

        //
        // API Method: wmGetHttpVars
        //
        //  This method call provide result information about
        //  Http Context current request header.
        //

        [WebMethod(Description = "Provides information about platform variables")]
        public string wmGetHttpVars()
        {
            string infoResult = "";
            int i = 0;
            // Load ServerVariables collection into NameValueCollection object.
            System.Collections.Specialized.NameValueCollection coll;
            coll = Context.Request.ServerVariables;

            // Get names of all keys into a string array.
            String[] arr1 = coll.AllKeys;

            for (i = 0; i < arr1.Length; i++)
            {
                // Each server variable becomes an HTML fragment such as "<b>HTTP_HOST</b>:
                // value<br>". An empty collection returns "".
                infoResult = infoResult + "<b>" + arr1[i] + "</b>: " + coll[arr1[i]] + "<br>";
            }

            return (infoResult);
        }

        //
        // API Method: wmGetSessionVariable
        //

        [WebMethod(Description = "Test availability on StateServer service",
        EnableSession = true)]
        public string wmGetSessionVariable()
        {
            string serverName;

            // The first call in a session stores this machine's name and returns "Undefined".
            // Later calls return the stored name, which can differ from the current machine when
            // session state is shared through a state server.
            if (Session["ServerName"] == null)
            {
                Session["ServerName"] = Server.MachineName.ToString();
                serverName = "Undefined";
            }
            else
            {
                serverName = Convert.ToString(Session["ServerName"]);
            }

            return(serverName);
        }

        //
        // API Method: wmGetWebApplicationSettings
        //

        [WebMethod(Description = "Gets information from Web.config application settings")]
        public WebAppConfig wmGetWebApplicationSettings()
        {
            WebAppConfig wac;
            wac = new WebAppConfig();

            // A missing key reads as null. Null concatenates as empty text, so the paths below are
            // still built.
            wac.WebProtocol = ConfigurationSettings.AppSettings["WebProtocol"];
            wac.WebServicesDomain = ConfigurationSettings.AppSettings["WebServicesDomain"];
            wac.WebReferenceRoot = ConfigurationSettings.AppSettings["WebReferenceRoot"];
            wac.WebServiceRoot = ConfigurationSettings.AppSettings["WebServiceRoot"];

            string webReferenceURLPath, webServiceURLPath;
            string smdrDBServer;

            webReferenceURLPath = wac.WebProtocol + wac.WebServicesDomain + wac.WebReferenceRoot;
            webServiceURLPath = wac.WebProtocol + wac.WebServicesDomain + wac.WebServiceRoot;
            smdrDBServer = ConfigurationSettings.AppSettings["SmdrDBServer"];

            // Reserved to be Added into Web.config
            //
            Application.Add("SmdrDBServer", smdrDBServer);

            wac.WebReferenceURLPath = webReferenceURLPath;
            wac.WebServiceURLPath = webServiceURLPath;

            return (wac);

        }

        //
        // API Method: wmGetBackEndEnvironmentInfo
        //
        [WebMethod(Description = "Get BackEnd environment configuration info")]
        public BackEndConfig wmGetBackEndEnvironmentInfo()
        {
            BackEndConfig bec;
            bec = new BackEndConfig();
            System.Text.StringBuilder rptLocation = new System.Text.StringBuilder("");

            bec.beServer = Server.MachineName.ToString();
            bec.beProtocol = ConfigurationSettings.AppSettings["WebProtocol"];
            bec.beDomain = ConfigurationSettings.AppSettings["BackEndDomain"];
            bec.beVirtualRoot = ConfigurationSettings.AppSettings["BackEndVirtualRoot"];
            bec.beVirtualURLPath = bec.beProtocol + bec.beDomain + bec.beVirtualRoot;
            

            // The verbatim "\\\\" literal yields two backslashes, so the value is a UNC prefix
            // such as "\\SERVER01".
            rptLocation.Append("\\\\" + bec.beServer);

            bec.beServiceRoot = rptLocation.ToString();

            return (bec);
        }


        //
        // Method: wmGetFilesByTypeFromURL(string)
        //
        // Lists the files of the physical directory mapped
        // from the specified URL virtual location path
        //

        [WebMethod(Description = "Get the files in the specified URL")]
        public string[] wmGetFilesByTypeFromURL(string httpLocation, string Extension)
        {
            System.Collections.ArrayList alFiles = new System.Collections.ArrayList();
            string[] wFiles;

            // Step 1: Get application root path identation
            //
            System.Text.StringBuilder appLocation = new System.Text.StringBuilder("");

            int i = 0, j = 0;

            // Get: InetStp; PathWWWRoot - Root Directory (wwwroot)
            // HKLM "Software\Microsoft\InetStp" "PathWWWRoot"
            //

            Microsoft.Win32.RegistryKey rKLM = Microsoft.Win32.Registry.LocalMachine;
            // OpenSubKey returns null for a missing key, and GetValue returns null for a missing
            // value. Either makes the following call throw NullReferenceException. This happens
            // outside the try block, so it is not wrapped.
            Microsoft.Win32.RegistryKey rKMSoft = rKLM.OpenSubKey("Software");
            Microsoft.Win32.RegistryKey rKMicro = rKMSoft.OpenSubKey("Microsoft");
            Microsoft.Win32.RegistryKey rKIISStp = rKMicro.OpenSubKey("InetStp");

            appLocation.Append(rKIISStp.GetValue("PathWWWRoot").ToString());

            rKIISStp.Close();
            rKMicro.Close();
            rKMSoft.Close();
            rKLM.Close();

            // 2: Its important to not miss any directory slashes 
            // not to mix usage of "\" or "/" because can be too
            // confusing at the end
            //

            System.Text.StringBuilder fullLocation = new System.Text.StringBuilder("");

            i = httpLocation.IndexOf("nexocdx", 0) - 1;
            j = httpLocation.Length - i;

            fullLocation.Append(appLocation.ToString());

            string afterAppPath = httpLocation.Substring(i, j);
            // Retrieve the directory name
            //
            fullLocation.Append(afterAppPath);

            // Slashes are converted to backslashes so the URL part joins the registry path in
            // Windows form.
            fullLocation.Replace("/", @"\");

            // The resolved directory must stay under the web root
            //
            char sep = System.IO.Path.DirectorySeparatorChar;
            // GetFullPath collapses "." and ".." segments, so the check sees the directory that
            // will actually be read. Both sides get exactly one trailing separator, so a sibling
            // like "wwwroot2" does not pass as being under "wwwroot". An empty root falls back to
            // "\".
            string basePath = System.IO.Path.GetFullPath(appLocation.Length > 0 ? appLocation.ToString() : @"\")
                .TrimEnd(sep) + sep;
            string targetPath = System.IO.Path.GetFullPath(fullLocation.ToString());

            // The comparison ignores case to match Windows path semantics.
            if (!(targetPath.TrimEnd(sep) + sep).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw (new ApplicationException("El directorio especificado no es válido."));
            }

            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(targetPath);

            try
            {
                // Only the top level of the directory is listed. A missing directory or access
                // error is rethrown as ApplicationException with the message only, so the original
                // exception type is not passed on.
                System.IO.FileInfo[] dirPath = dir.GetFiles();

                foreach (System.IO.FileInfo di in dirPath)
                {
                    // Extension must match FileInfo.Extension exactly, with the dot and the same
                    // case. ".txt" matches "a.txt" but not "a.TXT", and "txt" matches nothing. An
                    // empty Extension returns every file.
                    if (!(Extension).Equals(""))
                    {
                        if ((Extension).Equals(di.Extension.ToString()))
                        {
                            alFiles.Add(di.Name.ToString());
                        }
                    }
                    else
                    {
                        alFiles.Add(di.Name.ToString());
                    }

                }

                // The order follows GetFiles, which is not guaranteed to be sorted.
                wFiles = new String[alFiles.Count];

                alFiles.CopyTo(wFiles);
            }
            catch (Exception e)
            {
                throw (new ApplicationException(e.Message));
            }

            return (wFiles);
        }

    }
}

/*
 * wsCorebaseWebService.cs
 * Web Service definition - methods implementation.
 * 
 */

using System;
using System.Data;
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
    /// Summary description for wsCorebaseWebService
    /// </summary>
    [WebService(Namespace="WebServicesClassLibraries")]
    public class wsCorebaseWebService : System.Web.Services.WebService
    {

        //
        // Test Method
        //
        [WebMethod(Description = "Este metodo devuelve la suma de sus argumentos",
        EnableSession = false)]
        public int wmAddArguments(int a, int b)
        {
            // Adds the two arguments with ordinary int arithmetic and returns the result, e.g. 2
            // and 3 give 5; no instance or request state is touched.
            int sum = a + b;

            return (sum);
        }

        //
        // Generic definition of a web service little information block
        //
        [WebMethod(Description = "Get web service class information",
        EnableSession = false)]
        public WebServiceClassInfo wmGetClassInfo()
        {
            // Returns a fresh WebServiceClassInfo built only from constant strings, so every call
            // reports the same library name, class name, version and build values; changing the
            // reported version means editing these literals.
            return new WebServiceClassInfo
            {
                WebClassLibraryName = "WSClassLibrary", // Namespace
                WebClassServiceName = "wsCorebaseWebService", // Class
                WebClassServiceVersion = "2.1", // Code version
                WebClassServiceBuild = "20100317" // Development date (YYYYMMDD)
            };
        }

        //
        // Nexo Summary Report Name
        //

        [WebMethod(Description = "Get summary report name for header",
                EnableSession = false)]
        public string wmGetSummaryReportName(string s_report)
        {

            // Starts empty, so an unrecognized report key falls through every test and the method
            // returns an empty string; wmGetFrontEndRightSideHeader relies on that empty result to
            // keep the page title instead.
            string sReportName = "";

            // Each key is tested with a separate case-sensitive Equals, and the keys are all
            // distinct, so at most one branch assigns. A null s_report throws on this first call.
            // These seven keys are the same ones wmGetValuesFromQueryString treats as summary
            // queries.
            if (s_report.Equals("extension_summary"))
            {
                

                sReportName = "Resumen por estación";
            }

            if (s_report.Equals("group_summary"))
            {
                sReportName = "Resumen por grupo";
            }

            if (s_report.Equals("trunk_summary"))
            {
                sReportName = "Resumen por línea";
            }

            if (s_report.Equals("total_summary"))
            {
                sReportName = "Resumen de costos por grupo";

            }

            if (s_report.Equals("most_active"))
            {
                sReportName = "Ranking estadístico por números";
            }

            if (s_report.Equals("most_active_stations"))
            {
                sReportName = "Ranking estadístico por estaciones";
            }

            if (s_report.Equals("longest_calls"))
            {
                sReportName = "Ranking estadístico por duración";
            }

            return sReportName;

        }

        //
        // Get HttpRequest QueryString structure
        //

        [WebMethod(Description = "Get names and values of all keys into HttpRequest query string array",
        EnableSession = false)]
        public WebServiceQueryString wmGetValuesFromQueryString(HttpRequest httpRequest)
        {
            // One WebServiceQueryString is built per call. Only the fields the chosen func needs
            // are read from the query string, and the other fields are left as they were when the
            // object was created.
            WebServiceQueryString wsQS;
            wsQS = new WebServiceQueryString();

            // There is one flag per known func value, and several are combined below to decide
            // which further keys are required. Every flag starts false, and only the ones matching
            // func become true.
            bool op_detail = false;
            bool op_cost_by_account = false;
            bool op_group_cost = false;
            bool op_group_costs = false;
            bool op_change_checkin = false;
            bool op_change_checkin_save = false;
            bool op_do_checkout_form = false;
            bool op_do_checkout = false;
            bool op_edit_group_members = false;
            bool op_summary = false;
            bool op_summary_queries = false;
            bool op_config_destinos = false;

            try
            {
                // Get HttpRequest from Querystring 
                System.Collections.Specialized.NameValueCollection qStr = httpRequest.QueryString;

                // func is mandatory. When the key is absent, GetValues returns null and the call
                // chain throws, which the catch below turns into an ApplicationException. If the
                // key repeats, only the first value is used, e.g. func=detail&func=summary reads
                // detail.
                wsQS.func = qStr.GetValues("func").GetValue(0).ToString();

                if ((wsQS.func).Equals("detail"))
                {
                    op_detail = true;
                }

                if ((wsQS.func).Equals("cost_by_account"))
                {
                    op_cost_by_account = true;
                }

                // group_cost_by_account sets two flags, so it reads every cost_by_account
                // parameter and also the group_id inside the date block.
                if ((wsQS.func).Equals("group_cost_by_account"))
                {
                    op_cost_by_account = true;
                    op_group_costs = true;
                }

                if ((wsQS.func).Equals("group_cost"))
                {
                    op_group_cost = true;
                }

                if ((wsQS.func).Equals("change_checkin"))
                {
                    op_change_checkin = true;
                }

                if ((wsQS.func).Equals("change_checkin_save"))
                {
                    op_change_checkin_save = true;
                }

                if ((wsQS.func).Equals("do_checkout_form"))
                {
                    op_do_checkout_form = true;
                }

                if ((wsQS.func).Equals("do_checkout"))
                {
                    op_do_checkout = true;
                }

                if ((wsQS.func).Equals("edit_members"))
                {
                    op_edit_group_members = true;
                }

                if ((wsQS.func).Equals("summary"))
                {
                    op_summary = true;
                }

                // These seven funcs are the report keys known to wmGetSummaryReportName; marking
                // them makes the submit key optional for them further down.
                if ((wsQS.func).Equals("extension_summary")
                    || (wsQS.func).Equals("group_summary")
                    || (wsQS.func).Equals("trunk_summary")
                    || (wsQS.func).Equals("total_summary")
                    || (wsQS.func).Equals("most_active")
                    || (wsQS.func).Equals("most_active_stations")
                    || (wsQS.func).Equals("longest_calls"))
                {
                    op_summary_queries = true;
                }

                if ((wsQS.func).Equals("config_destinos"))
                {
                    op_config_destinos = true;
                }

                // Only detail, cost_by_account (including its group variant) and summary read the
                // date options and the date range.
                if (op_detail || op_cost_by_account || op_summary)
                {
                    //
                    // Date options and date range:
                    //

                    wsQS.date_opt = qStr.GetValues("date_opt").GetValue(0).ToString();
                    wsQS.date_opt_sel = qStr.GetValues("date_opt_sel").GetValue(0).ToString();

                    // An empty start_date stays empty. A non-empty one is parsed with
                    // DateTime.Parse under the current culture and rewritten as year/month/day
                    // without zero padding, e.g. 2010-03-07 becomes 2010/3/7. An unparsable value
                    // throws FormatException and ends the whole parse.
                    string s_start_date = qStr.GetValues("start_date").GetValue(0).ToString();

                    if (!(s_start_date).Equals(""))
                    {
                        DateTime start_date = DateTime.Parse(s_start_date);
                        wsQS.start_date = start_date.Year + "/" + start_date.Month + "/" + start_date.Day;
                    }
                    else
                    {
                        wsQS.start_date = "";
                    }

                    // Gets the same conversion as start_date, applied independently, so one end of
                    // the range may be empty while the other is set.
                    string s_end_date = qStr.GetValues("end_date").GetValue(0).ToString();

                    if (!(s_end_date).Equals(""))
                    {
                        DateTime end_date = DateTime.Parse(s_end_date);
                        wsQS.end_date = end_date.Year + "/" + end_date.Month + "/" + end_date.Day;
                    }
                    else
                    {
                        wsQS.end_date = "";
                    }

                    // The number, account and station filters and the sb sort key apply to the
                    // detail and cost listings, but not to summary.
                    if (op_detail || op_cost_by_account)
                    {
                        wsQS.number_dialed = qStr.GetValues("number_dialed").GetValue(0).ToString();
                        wsQS.account_number = qStr.GetValues("account_number").GetValue(0).ToString();
                        wsQS.station = qStr.GetValues("station").GetValue(0).ToString();

                        // Sort option
                        wsQS.sort_by = qStr.GetValues("sb").GetValue(0).ToString();
                    }

                    if (op_detail)
                    {
                        // Call type
                        wsQS.call_type = qStr.GetValues("smdr_call_type").GetValue(0).ToString();
                    }

                    // op_group_costs is set only for group_cost_by_account, so this branch is
                    // reached only for that func.
                    if (op_group_costs)
                    {
                        wsQS.group_id = qStr.GetValues("group_id").GetValue(0).ToString();
                    }
                }

                // The group cost, check-in and checkout funcs all identify a group and the start
                // of its current cost period.
                if (op_group_cost || op_change_checkin || op_change_checkin_save
                    || op_do_checkout_form || op_do_checkout)
                {
                    wsQS.group_id = qStr.GetValues("group_id").GetValue(0).ToString();
                    wsQS.cost_begin_datetime = qStr.GetValues("cost_begin_datetime").GetValue(0).ToString();
                }

                // Saving a check-in change additionally needs none_flag and the replacement start
                // time.
                if (op_change_checkin_save)
                {
                    // "None" flag
                    wsQS.none_flag = qStr.GetValues("none_flag").GetValue(0).ToString();
                    wsQS.new_cost_begin_datetime = qStr.GetValues("new_cost_begin_datetime").GetValue(0).ToString();
                }

                // Checkout needs a name for the closed period and its end time, on top of group_id
                // and cost_begin_datetime.
                if (op_do_checkout)
                {
                    wsQS.cost_period_name = qStr.GetValues("cost_period_name").GetValue(0).ToString();
                    wsQS.cost_end_datetime = qStr.GetValues("cost_end_datetime").GetValue(0).ToString();
                }

                // edit_members needs only the group, but it still falls through to the submit
                // requirement below.
                if (op_edit_group_members)
                {
                    wsQS.group_id = qStr.GetValues("group_id").GetValue(0).ToString();
                }

                // Every func except the seven summary queries must carry submit, including
                // unrecognized func values, so a request with an unknown func and no submit key
                // fails.
                if (!op_summary_queries)
                {
                    // Submit
                    wsQS.submit = qStr.GetValues("submit").GetValue(0).ToString();
                }

                // config_destinos reads provincia and ciudad. This comes after the submit check,
                // so submit is required for it too.
                if (op_config_destinos)
                {
                    wsQS.provincia = qStr.GetValues("provincia").GetValue(0).ToString();
                    wsQS.ciudad = qStr.GetValues("ciudad").GetValue(0).ToString();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing key, is rethrown as an ApplicationException
                // that carries only the original message, so the caller sees neither the original
                // exception type nor its stack trace.
                throw (new ApplicationException(ex.Message));
            }

            return (wsQS);
        }


        [WebMethod(Description = "Show parameter names and values of all keys into query string structure",
        EnableSession = false)]
        public void wmShowQueryStringParameters(HttpResponse httpResponse,
            WebServiceQueryString wsQueryString)
        {
            // Each value is HTML-encoded before being written, so query content appears as text in
            // the page; only the fields listed here are shown.
            httpResponse.Write("<b>wmGetValuesFromQueryString</b><br/>"
            + "func: " + HttpUtility.HtmlEncode(wsQueryString.func) + "<br/>"
            + "date_opt: " + HttpUtility.HtmlEncode(wsQueryString.date_opt) + "<br/>"
            + "date_opt_sel: " + HttpUtility.HtmlEncode(wsQueryString.date_opt_sel) + "<br/>"
            + "start_date: " + HttpUtility.HtmlEncode(wsQueryString.start_date) + "<br/>"
            + "end_date: " + HttpUtility.HtmlEncode(wsQueryString.end_date) + "<br/>"
            + "number_dialed: " + HttpUtility.HtmlEncode(wsQueryString.number_dialed) + "<br/>"
            + "account_number: " + HttpUtility.HtmlEncode(wsQueryString.account_number) + "<br/>"
            + "group_id: " + HttpUtility.HtmlEncode(wsQueryString.group_id) + "<br/>"
            + "station: " + HttpUtility.HtmlEncode(wsQueryString.station) + "<br/>"
            + "call_type: " + HttpUtility.HtmlEncode(wsQueryString.call_type) + "<br/>"
            + "cost_begin_datetime: " + HttpUtility.HtmlEncode(wsQueryString.cost_begin_datetime) + "<br/>"
            + "new_cost_begin_datetime: " + HttpUtility.HtmlEncode(wsQueryString.new_cost_begin_datetime) + "<br/>"
            + "submit: " + HttpUtility.HtmlEncode(wsQueryString.submit) + "<br/>"
            );
            

        }

        //
        // General Debug Registry Method
        //

        [WebMethod(Description = "Show base exception and error description",
                EnableSession = false)]
        public void wmShowBaseException(HttpResponse httpResponse, Exception ex)
        {
            // The message is written as given, followed by the innermost exception's ToString,
            // which includes its type and stack trace.
            httpResponse.Write("<font color=red><b>Error de procesamiento:</b><br/>" +
                ex.Message + "<br/>" + ex.GetBaseException() + "<br/></font>");
        }

        /// <summary>
        /// A nested response shape that pairs a response string with an error record;
        /// wmGetCoreResponseInfo is the only code here that builds one.
        /// </summary>
        public class CoreResponseInfo
        {
            public string Response { get; set; }
            public CoreErrorInfo Error { get; set; }
        }
        public class CoreErrorInfo
        {
            public string ErrorCode { get; set; }
            public string ErrorName { get; set; }
            public string ErrorDesc { get; set; }
        }


        //
        // [MTP] Method Transaction Profile for:
        // CoreResponseInfo
        //
        [WebMethod(EnableSession = false)]
        public CoreResponseInfo wmGetCoreResponseInfo()
        {
            // Fills every field with a constant equal to the field's own name, so a client sees
            // the full nested structure with recognizable values.
            return new CoreResponseInfo
            {
                Response = "HttpResponse",
                Error = new CoreErrorInfo
                {
                    ErrorCode = "ErrorCode",
                    ErrorName = "ErrorName",
                    ErrorDesc = "ErrorDesc"
                }
                
            };

        }

        //
        // Writes a cacheable XML template content as the Http response.
        //

        [WebMethod]
        public void wmProcessXMLContentRequest()
        {
            // Writes directly to the current HTTP response instead of returning a value through
            // the service serializer; the headers and cache policy are set before any content is
            // written.
            var xswContext = HttpContext.Current;

            xswContext.Response.ContentType = "text/xml";
            xswContext.Response.ContentEncoding = System.Text.Encoding.UTF8;

            string xswText;
            xswText = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
                "<root>XML Template Content</root>";

            // Allows any cache, including shared proxies, to keep the response for 600 seconds,
            // measured from the server's local clock.
            xswContext.Response.Cache.SetExpires(DateTime.Now.AddSeconds(600));
            xswContext.Response.Cache.SetCacheability(HttpCacheability.Public);

            // Write Response
            //

            xswContext.Response.Write(xswText);

            // Response.End stops the request right after the write, so nothing else is appended to
            // the XML; in classic ASP.NET it does this by throwing ThreadAbortException.
            xswContext.Response.End();

        }
        
        //
        // wmShowInfoOnHttpContext
        //
        // Shows html code near to current root content for debug
        // porpuses only. This method is callable from <<aspx>> interface.
        // 

        [WebMethod(EnableSession = false)]
        public void wmShowInfoOnHttpContext(string info)
        {
            // Uses HttpContext.Current rather than a parameter, so it works only while a request
            // is in progress; info goes into the markup exactly as passed.
            HttpResponse httpResp = HttpContext.Current.Response;

            httpResp.Write("<font color=red><b>Respuesta de procesamiento:</b><br/>" + info + "<br/></font><br/>");
        }

        //
        // wmGetFrontEndLeftSideHeader
        //
        // Returns web site asset name. 
        //
        
        [WebMethod(Description = "Get FrontEnd left side header",
                EnableSession = false)]
        public string wmGetFrontEndLeftSideHeader(Page page)
        {

            // Returns a fixed header text for the front end; the back-end counterpart below
            // differs only in its string.
            string leftSideHeader = "Nexo WebFrontEnd";
 
            return leftSideHeader;
        }

        //
        // wmGetBackEndLeftSideHeader
        //

        [WebMethod(Description = "Get BackEnd left side header",
                EnableSession = false)]
        public string wmGetBackEndLeftSideHeader(Page page)
        {

            string leftSideHeader = "Nexo WebBackEnd";

            return leftSideHeader;
        }

        //
        // wmGetFrontEndRightSideHeader
        //
        
        [WebMethod(Description = "Get FrontEnd right side header",
                EnableSession = false)]
        public string wmGetFrontEndRightSideHeader(Page page)
        {

            // Reads the page's own request, so the header follows the func of the URL the page was
            // requested with.
            System.Collections.Specialized.NameValueCollection qStr = page.Request.QueryString;

            string rightSideHeader = "";

            string func = "";
            string rptName = "";

            // GetValues returns null when func is absent, so this check keeps a page without func
            // from throwing and leaves rptName empty.
            if (qStr.GetValues("func") != null)
            {
                func = qStr.GetValues("func").GetValue(0).ToString();
                rptName = wmGetSummaryReportName(func);
            }

            // The page title is the default, and a recognized report key replaces it. For example,
            // func=trunk_summary shows the trunk summary name, while func=detail maps to an empty
            // name and keeps the title.
            rightSideHeader = page.Title.ToString();

            if (!rptName.Equals(""))
            {
                rightSideHeader = rptName;
            }

            return rightSideHeader;
        }


    }
}

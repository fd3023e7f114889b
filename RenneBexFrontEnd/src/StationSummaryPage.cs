/*
 * Builds a summary report form whose target page depends on the report named in the incoming
 * query. On the first allowed request, OnInit binds the date-option list and copies the func query
 * value into report_name. submit_Click maps that name to a web page through the database service.
 * It then appends func=summary, the date choice, the date range and the submit text before
 * redirecting. A refused permission check shows an error table instead.
 */
namespace RenneBexFrontEnd
{
  using System;
  using System.Web;
  using System.Web.SessionState;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;
  
  public class StationSummaryPage : System.Web.UI.Page {
    protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
    protected System.Web.UI.HtmlControls.HtmlTable HtmlTable2;
    protected System.Web.UI.WebControls.Label     error_session_info;
    protected System.Web.UI.WebControls.DropDownList group_id;
    protected System.Web.UI.WebControls.DropDownList smdr_call_type;
    protected System.Web.UI.WebControls.DropDownList sb;
    protected System.Web.UI.WebControls.DropDownList date_opt;
    protected System.Web.UI.WebControls.RadioButton date_params;
    protected System.Web.UI.WebControls.TextBox start_date;
    protected System.Web.UI.WebControls.TextBox end_date;
    protected System.Web.UI.WebControls.TextBox report_name;
    protected System.Web.UI.WebControls.Button submit_button;
    protected System.Web.UI.WebControls.CheckBox printf;

    public  WSClassLibrary.wsDatabaseWebService wsdb =
                            new WSClassLibrary.wsDatabaseWebService();

    /// <summary>
    /// Always sent as func, whatever report name chose the target page.
    /// </summary>
    protected string funcValue = "summary";

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      try
      {
        this.wmxOnInitContext(this);
      }
      catch (System.Exception ex)
      {
        // A failure in wmBindReportName also ends up here, because it runs inside
        // wmxOnInitContext.
        wsdb.wmxResponseSecurityInfo(/*bWeb=*/false, ex.Message, submit_button);
      }
    }

    public WSClassLibrary.ReportSecurityInfo wmxOnInitContext(StationSummaryPage ths)
    {     
      WSClassLibrary.ReportSecurityInfo r_info =
                      wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());

      if (r_info.b_allowed == false)
      {
        ths.wmxShowInfoAuth();

        return r_info;
      }

      if (ths.Page.IsPostBack == false)
      {
        // Reached only when access is allowed and the request is not a postback, so report_name is
        // set once and then carried by the posted form.
        ths.BindDataControls();
      }

      return r_info;
    } //end  of the method wmxOnInitContext

    public void wmxShowInfoAuth()
    {
      string error_font_start  = "<font color=red><i><b>" +
        "Usuario no autorizado o sin nivel de permiso" +
        "<br/>suficiente para realizar esta operación" + "<br/></b></i></font>";
  
      HtmlTable1.Visible                 = false;
      HtmlTable2.Visible                 = true;
      error_session_info.Text    = error_font_start;

    }

    private void wmBindReportName()
    {
      WSClassLibrary.wsCorebaseWebService wsCorebase =
               new WSClassLibrary.wsCorebaseWebService();
      
      WSClassLibrary.WebServiceQueryString  getQueryString =
                     wsCorebase.wmGetValuesFromQueryString(this.Page.Request);

      // If func comes back null, ToString throws, and the exception reaches OnInit's catch.
      report_name.Text   = getQueryString.func.ToString();
    }

    private void BindDataControls()
    {
      WSClassLibrary.wsDatabaseWebService wsDb = new WSClassLibrary.wsDatabaseWebService();

      date_opt.DataSource = wsDb.wmGetDateOptDataTable();
      date_opt.DataBind();

      this.wmBindReportName();
    }

    public void submit_Click(System.Object sender, System.EventArgs e)
    {
      WSClassLibrary.wsDatabaseWebService wsDb = new WSClassLibrary.wsDatabaseWebService();

      // The returned page must not already carry a query, since func below starts with ?.
      string url       = wsDb.wmGetWebPageFromReportName(report_name.Text);

      string func      = "?func=" + funcValue;
      string date_opt  = "&date_opt=" + this.date_opt.Text;
      string date_sel  = "";

      // A checked radio sends date_params, otherwise date_opts; for example, checked gives
      // &date_opt_sel=date_params.
      if (date_params.Checked == true)
      {
        date_sel = "date_params";
      }
      else
      {
        date_sel = "date_opts";
      }

      date_sel     = "&date_opt_sel="    + date_sel;
      string sdate = "&start_date="      + start_date.Text;
      string edate = "&end_date="        + end_date.Text;
      string submit= "&submit="          + submit_button.Text;

      // Example: if report_name maps to P, the redirect is
      // P?func=summary&date_opt=...&date_opt_sel=date_opts&start_date=...&end_date=...&submit=...
      url = url + func           +
                  date_opt       +
                  date_sel       +
                  sdate          +
                  edate          +
                  submit;

      Response.Redirect(url);
    }
  
  } //fin del class

} //fin del namespace

/*
 * Builds the call-detail report form and sends its choices to the report page as a query string.
 * On every request, OnInit asks the database service, through wmxOnInitContext, whether this page
 * may be used. A refusal swaps the form table for an error table. On the first allowed request,
 * the four drop-down lists are filled from the station and database services. Any exception during
 * that check goes to wmxResponseSecurityInfo together with the submit button. Clicking submit
 * copies the fields into a fixed-order query and redirects, so no server-side state outlives the
 * request.
 */
namespace RenneBexFrontEnd
{
  using System;
  using System.Web;
  using System.Web.SessionState;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;

  public class CallDetailPage : System.Web.UI.Page {
    protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
    protected System.Web.UI.HtmlControls.HtmlTable HtmlTable2;
    protected System.Web.UI.WebControls.Label     error_session_info;
    protected System.Web.UI.WebControls.DropDownList station;
    protected System.Web.UI.WebControls.DropDownList smdr_call_type;
    protected System.Web.UI.WebControls.DropDownList sb;
    protected System.Web.UI.WebControls.DropDownList date_opt;
    protected System.Web.UI.WebControls.TextBox start_date;
    protected System.Web.UI.WebControls.TextBox end_date;
    protected System.Web.UI.WebControls.TextBox number_dialed;
    protected System.Web.UI.WebControls.Button submit_button;

    /// <summary>
    /// Used by OnInit's error path and by wmxOnInitContext, and created with each page instance.
    /// </summary>
    public WSClassLibrary.wsDatabaseWebService wsdb =
                           new  WSClassLibrary.wsDatabaseWebService();

    /// <summary>
    /// Sent as the func value at the head of the redirect query.
    /// </summary>
    protected string funcValue = "detail";

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      try
      {
        // The returned info is not needed here, because the method has already updated the page. A
        // page without a server-side head leaves Header null, and the resulting exception lands in
        // the catch below.
        this.wmxOnInitContext(this);
      }
      catch (System.Exception ex)
      {
        wsdb.wmxResponseSecurityInfo(/*bWeb=*/false, ex.Message, submit_button);
      }
    }

    public WSClassLibrary.ReportSecurityInfo wmxOnInitContext(CallDetailPage ths)
    {     
      // The key is the runtime type name of the header's naming container, because Control does
      // not override ToString.
      WSClassLibrary.ReportSecurityInfo r_info =
                      wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());

      if (r_info.b_allowed == false)
      {
        ths.wmxShowInfoAuth();
        
        return r_info;
      }

      if (ths.Page.IsPostBack == false)
      {
        // Lists are bound only on the first request; on postbacks, view state restores their items
        // and the user's selection.
        ths.BindDataControls();
      }

      return r_info;
    } //end method wmxOnInitContext

    public void wmxShowInfoAuth()
    {
      string error_font_start  = "<font color=red><i><b>" +
        "Usuario no autorizado o sin nivel de permiso" +
        "<br/>suficiente para realizar esta operación" + "<br/></b></i></font>";
  
      HtmlTable1.Visible                 = false;
      HtmlTable2.Visible                 = true;
      error_session_info.Text    = error_font_start;

    }

    private void BindDataControls()
    {
      WSClassLibrary.wsStationsWebService wsStations =
               new WSClassLibrary.wsStationsWebService();

      station.DataSource = wsStations.wmGetStationsDataTable();
      station.DataBind();

      WSClassLibrary.wsDatabaseWebService wsDb =
               new WSClassLibrary.wsDatabaseWebService();

      smdr_call_type.DataSource = wsDb.wmGetCallTypesDataTable();
      smdr_call_type.DataBind();

      sb.DataSource = wsDb.wmGetSortByDataTable();
      sb.DataBind();

      date_opt.DataSource = wsDb.wmGetDateOptDataTable();
      date_opt.DataBind();
    }

    public void submit_Click(System.Object sender, System.EventArgs e)
    {
      // Example: with funcValue detail, station 101 and sb S, the url reads
      // cdxrep31.aspx?func=detail&date_opt=...&station=101&smdr_call_type=...&sb=S&submit=... and
      // date_opt_sel and account_number are always sent empty.
      string func      = "?func=" + funcValue;
      string date_opt  = "&date_opt=" + this.date_opt.Text;
      string date_sel  = "&date_opt_sel=";
      string sdate     = "&start_date=" + start_date.Text;
      string edate     = "&end_date=" + end_date.Text;
      string num_dial  = "&number_dialed=" + number_dialed.Text;
      string acc_num   = "&account_number=";
      string st        = "&station=" + station.Text;
      string call_type = "&smdr_call_type=" + smdr_call_type.Text;
      string sort      = "&sb=" + sb.Text;
      string submit    = "&submit=" + submit_button.Text;

      string url = "cdxrep31.aspx"                 +
                    func                          +
                    date_opt                      +
                    date_sel                      +
                    sdate                         +
                    edate                         +
                    num_dial                      +
                    acc_num                       +
                    st                            +
                    call_type                     +
                    sort                          +
                    submit;

      // This overload ends the request here by aborting the thread after setting the redirect.
      Response.Redirect(url);
    }
  
  } //fin del class

} //fin del namespace

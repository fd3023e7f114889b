/*
 * Builds the group cost report form and either redirects to the report or sets up printing. OnInit
 * runs the permission check in wmxOnInitContext, which shows an error table when access is
 * refused. Otherwise, on the first request, it binds the group, sort and date-option lists.
 * submit_Click packs the choices into a WebServiceQueryString and lets the database service turn
 * it into a redirect URL. Depending on the printf check box, it then redirects or registers a
 * client script built from that URL.
 */
namespace RenneBexFrontEnd
{
  using System;
  using System.Web;
  using System.Web.SessionState;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;

  public class CostByStationGroupPage : System.Web.UI.Page {
    protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
    protected System.Web.UI.HtmlControls.HtmlTable HtmlTable2;
    protected System.Web.UI.WebControls.Label     error_session_info;
    protected System.Web.UI.WebControls.DropDownList group_id;
    protected System.Web.UI.WebControls.DropDownList smdr_call_type;
    protected System.Web.UI.WebControls.DropDownList sb;
    protected System.Web.UI.WebControls.DropDownList date_opt;
    protected System.Web.UI.WebControls.TextBox start_date;
    protected System.Web.UI.WebControls.TextBox end_date;
    protected System.Web.UI.WebControls.TextBox number_dialed;
    protected System.Web.UI.WebControls.Button submit_button;
    protected System.Web.UI.WebControls.CheckBox printf;

    public WSClassLibrary.wsDatabaseWebService wsdb =
                           new  WSClassLibrary.wsDatabaseWebService();

    /// <summary>
    /// Passed as func in the query object given to wmxGetRedirectURL.
    /// </summary>
    protected string funcValue   = "group_cost_by_account";

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      try
      {
        this.wmxOnInitContext(this);
      }
      catch (System.Exception ex)
      {
        wsdb.wmxResponseSecurityInfo(/*bWeb=*/false, ex.Message, submit_button);
      }
    }

    public WSClassLibrary.ReportSecurityInfo wmxOnInitContext(CostByStationGroupPage ths)
    {     
      WSClassLibrary.ReportSecurityInfo r_info =
                      wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());

      // When access is refused, the lists stay unbound and the error table replaces the form.
      if (r_info.b_allowed == false)
      {
        ths.wmxShowInfoAuth();
        
        return r_info;
      }

      if (ths.Page.IsPostBack == false)
      {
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
      WSClassLibrary.wsGroupsWebService wsGroups =
               new WSClassLibrary.wsGroupsWebService();

      // The group list comes from the groups service; the sort and date lists come from the
      // database service.
      group_id.DataSource = wsGroups.wmGetGroupsDataSource();
      group_id.DataBind();

      WSClassLibrary.wsDatabaseWebService wsDb =
               new WSClassLibrary.wsDatabaseWebService();

      sb.DataSource = wsDb.wmGetSortByDataTable();
      sb.DataBind();

      date_opt.DataSource = wsDb.wmGetDateOptDataTable();
      date_opt.DataBind();
    }

    public void submit_Click(System.Object sender, System.EventArgs e)
    {
      WSClassLibrary.WebServiceQueryString queryString = new WSClassLibrary.WebServiceQueryString();
            queryString.func            = funcValue;
            queryString.date_opt        = date_opt.Text;
            // Fields this form does not offer are set to empty strings rather than left null.
            queryString.date_opt_sel    = "";
            queryString.start_date      = start_date.Text;
            queryString.end_date        = end_date.Text;
            queryString.number_dialed   = "";
            queryString.account_number  = "";
            queryString.group_id        = group_id.Text;
            queryString.call_type       = "";
            queryString.sort_by         = sb.Text;
            queryString.submit          = submit_button.Text;

      WSClassLibrary.wsDatabaseWebService wsDb = new WSClassLibrary.wsDatabaseWebService();

      string redirURL = wsDb.wmxGetRedirectURL(queryString);

      // Unchecked means a plain redirect, which ends the request. Checked means the page renders
      // again carrying a script built from the same URL.
      if (!printf.Checked)
      {
        Response.Redirect(redirURL);
      }
      else
      {
        string printingScript = wsDb.wmxGetPrintingScript(redirURL);

        this._submit_printing(printingScript);
      }
    }

    protected void _submit_printing(string printingScript)
    {
      System.Type clientScriptType = this.GetType();

      // The key makes registration happen once: a second call for the same type and key keeps the
      // first script. This three-argument overload adds no script tags, so printingScript must
      // carry its own.
      if (!this.ClientScript.IsClientScriptBlockRegistered(clientScriptType, "PrintingPopUp"))
      {
        this.ClientScript.RegisterClientScriptBlock(clientScriptType, "PrintingPopUp", printingScript);
      }
    }
  
  } //fin del class

} //fin del namespace

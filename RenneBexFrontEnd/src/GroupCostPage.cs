/*
 * Shows the group cost report. OnInit parses the query string, asks the call-cost service for the
 * group data source while handing it the group, check and total labels, and binds dgrd1. Any
 * exception is passed with the page response to wmShowBaseException.
 */
namespace RenneBexFrontEnd
{
  using System;
  using System.Web;
  using System.Web.SessionState;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;

  public class GroupCostPage : System.Web.UI.Page {
    protected System.Web.UI.WebControls.DataGrid dgrd1;
    protected System.Web.UI.WebControls.Label label_group_info;
    protected System.Web.UI.WebControls.Label label_check_info;
    protected System.Web.UI.WebControls.Label label_total_info;

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      // Created before the try so the catch can reuse it for error display.
      WSClassLibrary.wsCorebaseWebService wsCorebase = new WSClassLibrary.wsCorebaseWebService();

      try
      {
        WSClassLibrary.WebServiceQueryString  getQueryString =
                         wsCorebase.wmGetValuesFromQueryString(this.Page.Request);

        WSClassLibrary.wsCallCostsWebService wsCallCosts = new WSClassLibrary.wsCallCostsWebService();

        // Unlike the station result pages, this page passes all three labels.
        dgrd1.DataSource = wsCallCosts.wmxGetGroupCostByAccountDataSource(getQueryString,
                                                   label_group_info,
                                                   label_check_info,
                                                   label_total_info);

        dgrd1.DataBind();
      }
      catch (System.Exception exc)
      {
        wsCorebase.wmShowBaseException(this.Page.Response, exc);
      }
    }

  } //fin del class

} //fin del namespace

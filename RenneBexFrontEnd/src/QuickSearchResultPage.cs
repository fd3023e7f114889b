/*
 * Shows quick search results. OnInit turns the request's query string into a
 * WebServiceQueryString, calls wmGetCallDetailInfoDataSource on the database service with
 * label_result_info, and binds the grid. There is no error handling, so a bad query or a failed
 * call propagates out of OnInit.
 */
namespace RenneBexFrontEnd
{
  using System;
  using System.Web;
  using System.Web.SessionState;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;

  public class QuickSearchResultPage : System.Web.UI.Page {
    protected System.Web.UI.WebControls.DataGrid dgrControl;
    protected System.Web.UI.WebControls.Label label_result_info;

    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);

        WSClassLibrary.wsCorebaseWebService wsCorebase =
                 new WSClassLibrary.wsCorebaseWebService();

        WSClassLibrary.WebServiceQueryString  getQueryString =
                       wsCorebase.wmGetValuesFromQueryString(this.Page.Request);
        WSClassLibrary.wsDatabaseWebService wsDb =
                 new WSClassLibrary.wsDatabaseWebService();

        dgrControl.DataSource =
          wsDb.wmGetCallDetailInfoDataSource(getQueryString, label_result_info);

        dgrControl.DataBind();
    } //fin del metodo OnInit

  } //fin del class

} //fin del namespace

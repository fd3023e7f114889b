/*
 * Shows the station summary report. OnInit parses the request's query string into a
 * WebServiceQueryString and passes it and label_result_info to wmGetStationSummaryDataSource on
 * the database service. It then binds the grid to what comes back. Errors are not caught, so they
 * propagate out of OnInit.
 */
namespace RenneBexFrontEnd
{
  using System;
  using System.Web;
  using System.Web.SessionState;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;

  public class StationSummaryResultPage : System.Web.UI.Page {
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
          wsDb.wmGetStationSummaryDataSource(getQueryString, label_result_info);

        dgrControl.DataBind();
    } //end of the method OnInit

  } //end of the class

} //end of the namespace

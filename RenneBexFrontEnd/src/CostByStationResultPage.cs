/*
 * Shows the station cost report. OnInit reads the query string into a WebServiceQueryString and
 * passes it to wmxGetCostByAccountDataSource on the call-cost service, along with the station and
 * total labels and null for the group label. It then binds the grid. There is no error handling,
 * so failures propagate out of OnInit.
 */
namespace RenneBexFrontEnd
{
  using System;
  using System.Web;
  using System.Web.SessionState;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;
  
  public class CostByStationResultPage : System.Web.UI.Page {
    protected System.Web.UI.WebControls.DataGrid dgrControl;
    protected System.Web.UI.WebControls.Label label_station_info;
    protected System.Web.UI.WebControls.Label label_total_info;

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      WSClassLibrary.wsCorebaseWebService wsCorebase = new WSClassLibrary.wsCorebaseWebService();
      
      WSClassLibrary.WebServiceQueryString  getQueryString =
                       wsCorebase.wmGetValuesFromQueryString(this.Page.Request);
      
      WSClassLibrary.wsCallCostsWebService wsCallCosts = new WSClassLibrary.wsCallCostsWebService();

      // This page has no group label, so that argument is null.
      dgrControl.DataSource = wsCallCosts.wmxGetCostByAccountDataSource(getQueryString,
                                                 label_station_info,
                                                 /*label_group_info*/null,
                                                 label_total_info);

      dgrControl.DataBind();
    }

  } //fin del class

} //fin del namespace

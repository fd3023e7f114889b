/*
 * Shows one summary statistic, chosen by the statistics_id query value, over the request's
 * query-string values. The report name goes to label_report_name, and one of three data sources
 * (by number, by station or by duration) is bound to dgrControl, with label_result_info passed
 * along to fill.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using WSClassLibrary;

namespace RenneBexFrontEnd
{
	// cdxweb80.aspx (VisualStatisticsPage): the statistic named by statistics_id over the dates given
	public class VisualStatisticsResultPage : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgrControl;
		protected System.Web.UI.WebControls.Label label_report_name;
		protected System.Web.UI.WebControls.Label label_result_info;

		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);

			wsCorebaseWebService wscb = new wsCorebaseWebService();

			WebServiceQueryString wsqsGetValues = wscb.wmGetValuesFromQueryString(this.Page.Request);

			wsDatabaseWebService wsdb = new wsDatabaseWebService();

			// This is read straight from the query string, separately from the values parsed into
			// wsqsGetValues above.
			String statistics_id = this.Page.Request.QueryString["statistics_id"];

			label_report_name.Text = wscb.wmGetSummaryReportName(statistics_id);

			// The three checks are independent ifs on distinct names, so at most one of them sets
			// the data source.
			if (statistics_id.Equals("most_active"))
				dgrControl.DataSource = wsdb.wmGetSummaryByNumberDataSource(wsqsGetValues, label_result_info);

			if (statistics_id.Equals("most_active_stations"))
				dgrControl.DataSource = wsdb.wmGetSummaryByStationDataSource(wsqsGetValues, label_result_info);

			if (statistics_id.Equals("longest_calls"))
				dgrControl.DataSource = wsdb.wmGetSummaryByDurationDataSource(wsqsGetValues, label_result_info);

			// An id other than the three names sets no data source here before the grid is bound.
			dgrControl.DataBind();
		}
	}
}

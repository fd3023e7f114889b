/*
 * Shows the per-number summary report. On every request, postbacks included, it parses the query
 * string into a WebServiceQueryString and binds the grid to the data source that
 * wmGetSummaryByNumberDataSource builds from it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using WSClassLibrary;

namespace RenneBexFrontEnd
{
	public class NumberStatisticsResultPage : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgrControl;
		protected System.Web.UI.WebControls.Label label_result_info;

		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);

			wsCorebaseWebService wscb = new wsCorebaseWebService();

			WebServiceQueryString wsqsGetValues = wscb.wmGetValuesFromQueryString(this.Page.Request);

		    wsDatabaseWebService wsdb = new wsDatabaseWebService();

			// The result label goes to the service call together with the parsed parameters.
			dgrControl.DataSource = wsdb.wmGetSummaryByNumberDataSource(
				wsqsGetValues, label_result_info);

			dgrControl.DataBind();
		}
	}
}

/*
 * At page init, builds a table with one row per station group: the group name and the call, minute
 * and cost totals for the query-string values. The table is bound to dgrControl and the row count
 * goes to label_result_info. A single WebServiceQueryString is reused for all groups, with only
 * group_id changed before each cost call. Any exception goes to wmShowBaseException.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using WSClassLibrary;

namespace RenneBexFrontEnd
{
	// cdxweb81.aspx (TotalSummaryPage, "Resumen de costos por grupo"): the cost totals of each station group over the dates given
	public class TotalSummaryResultPage : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgrControl;
		protected System.Web.UI.WebControls.Label label_result_info;

		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);

			wsCorebaseWebService wscb = new wsCorebaseWebService();

			try
			{
				WebServiceQueryString wsqsGetValues = wscb.wmGetValuesFromQueryString(this.Page.Request);

				wsGroupsWebService wsgroups = new wsGroupsWebService();
				wsCallCostsWebService wscc = new wsCallCostsWebService();

				DataTable dt = new DataTable();
				// All four columns are typed string, so each total is stored in its string form.
				dt.Columns.AddRange(new DataColumn[] {
					new DataColumn("group_name", typeof(string)),
					new DataColumn("total_calls", typeof(string)),
					new DataColumn("total_min", typeof(string)),
					new DataColumn("total_cost", typeof(string)) });

				foreach (DataRow row in wsgroups.wmGetGroupsDataSource().Rows)
				{
					// Overwriting group_id on the shared query object makes the cost call below
					// see only the current group.
					wsqsGetValues.group_id = row["group_id"].ToString();

					// a group without stations has no calls to cost
					if (wscc.wm_get_station_list(wsqsGetValues.group_id).Equals(""))
						continue;

					WebServiceGroupCostTotal total = wscc.wmxGetTotalCostByAccountByGroup(wsqsGetValues);

					dt.Rows.Add(row["group_name"], total.total_calls, total.total_min, total.total_cost);
				}

				// The count covers only groups that have stations, since skipped groups add no
				// row.
				label_result_info.Text = "Registros: " + dt.Rows.Count + "<br/>";

				dgrControl.DataSource = dt;
				dgrControl.DataBind();
			}
			catch (Exception exc)
			{
				wscb.wmShowBaseException(this.Page.Response, exc);
			}
		}
	}
}

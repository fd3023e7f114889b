/*
 * Lets an authorized user type a number and pick a date option, then launches a cost-by-account
 * query on a test record for that number. OnInit checks authorization through wmxOnInitContext,
 * and any exception goes to wsdb.wmxResponseSecurityInfo. When access is allowed, the date options
 * are bound on the first request only. On submit, the typed number is used as entered to create a
 * test record. The number, the returned station and the chosen date option go into a redirect URL.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using WSClassLibrary;

namespace RenneBexFrontEnd
{
	public class QueryCostByNumberPage : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable2;
		protected System.Web.UI.WebControls.Label error_session_info;

		protected System.Web.UI.WebControls.DropDownList date_opt;
		protected System.Web.UI.WebControls.TextBox number_dialed;
		protected System.Web.UI.WebControls.Button submit_button;

		public wsDatabaseWebService wsdb = new wsDatabaseWebService();
		protected string funcValue = "cost_by_account";

		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);

			try
			{
				wmxOnInitContext(this);
			}
			catch (Exception ex)
			{
				wsdb.wmxResponseSecurityInfo(false, ex.Message, submit_button);
			}
		}

		public ReportSecurityInfo wmxOnInitContext(QueryCostByNumberPage ths)
		{
			// The key is the string form of the header's naming container, so a page without a
			// server-side head throws and is handled in OnInit.
			ReportSecurityInfo aRepSecInf = wsdb.wmxGetReportInfoAuth(
				ths.Page.Header.NamingContainer.ToString());

			if (!aRepSecInf.b_allowed)
			{
				ths.wmxShowInfoAuth();
				return aRepSecInf;
			}

			if (!ths.Page.IsPostBack)
			{
				ths.BindDataControls();
			}

			return aRepSecInf;
		}

		public void wmxShowInfoAuth()
		{
			string tmp = "<font color=red><i><b>Usuario no autorizado o sin nivel de permiso<br/>suficiente para realizar esta operación<br/></b></i></font>";
			HtmlTable1.Visible = false;
			HtmlTable2.Visible = true;
			error_session_info.Text = tmp;
		}

		private void BindDataControls()
		{
			// A local service instance is used here instead of the wsdb field.
			wsDatabaseWebService wsdb = new wsDatabaseWebService();
			date_opt.DataSource = wsdb.wmGetDateOptDataTable();
			date_opt.DataBind();
		}

		public void submit_Click(Object sender, EventArgs e)
		{
			wsDatabaseWebService wsdb = new wsDatabaseWebService();
			// Unlike the destination pages, the number is taken as typed, with no prefix or
			// lookup.
			String strNumber_dialed = number_dialed.Text;

			String station = wsdb.wmxCreateTestDataRecord(strNumber_dialed);
		
			// Costing by account
			WebServiceQueryString WSQs = new WebServiceQueryString();
			WSQs.func = funcValue;
			// For a list control, Text is the selected item's value, so the query gets the chosen
			// date option rather than a fixed today.
			WSQs.date_opt = date_opt.Text;
			WSQs.date_opt_sel = "";
			WSQs.start_date = "";
			WSQs.end_date = "";
			WSQs.number_dialed = strNumber_dialed;
			WSQs.account_number = "";
			WSQs.station = station;
			WSQs.call_type = "";
			WSQs.sort_by = "";
			WSQs.submit = submit_button.Text;

			String strurl = wsdb.wmxGetRedirectURL(WSQs);

			Response.Redirect(strurl);
		}
	}
}

/*
 * Lets an authorized user pick a city and launch a cost-by-account query on a test record for
 * today. OnInit checks authorization through wmxOnInitContext and catches any exception into
 * wsdb.wmxResponseSecurityInfo. The city list is bound only on the first request of an allowed
 * user. On submit, the city's code is looked up, or replaced when the mobile box is checked, and a
 * test record is created for it. The returned station and fixed values go into the redirect URL.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using WSClassLibrary;

namespace RenneBexFrontEnd
{
	public class QueryCostByDestLocPage : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable2;
		protected System.Web.UI.WebControls.Label error_session_info;
		protected System.Web.UI.WebControls.DropDownList ciudad;
		protected System.Web.UI.WebControls.Button submit_button;
		protected System.Web.UI.WebControls.CheckBox celular;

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

		public ReportSecurityInfo wmxOnInitContext(QueryCostByDestLocPage ths)
		{
			// The key is the string form of the header's naming container; a missing server-side
			// head throws here and ends in the OnInit catch.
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
			// The cities come from wmxGetCiudadesLocDataTable and need no prior choice.
			ciudad.DataSource = wsdb.wmxGetCiudadesLocDataTable();
			ciudad.DataBind();
		}

		public void OnChangedCiudad(Object sender, EventArgs e)
		{
		}

		public void Button1_Click(Object sender, EventArgs e)
		{
			submit_Click(1);
		}

		public void Button2_Click(Object sender, EventArgs e)
		{
			submit_Click(2);
		}

		public void submit_Click(int dest)
		{
			wsDatabaseWebService wsdb = new wsDatabaseWebService();
			String strCity = ciudad.Text;

			String strNumber_dialed = wsdb.wmxGetCaracFromDestLoc(strCity);

			// Checking the mobile box replaces the looked-up code entirely, so the dialed number
			// is just 15 whatever city was chosen.
			if (celular.Checked)
				strNumber_dialed = "15";

			// The station returned for the new test record is what the query below carries as its
			// station value.
			String station = wsdb.wmxCreateTestDataRecord(strNumber_dialed);

			WebServiceQueryString WSQs = new WebServiceQueryString();
			WSQs.func = funcValue;
			WSQs.date_opt = "today";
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

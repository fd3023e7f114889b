/*
 * Collects date options for a summary report and redirects to the page that serves the named
 * report. OnInit checks authorization through wmxOnInitContext and catches any exception into
 * wsdb.wmxResponseSecurityInfo. On the first request of an allowed user, the date options are
 * bound and the incoming func query value is copied into report_name. Because report_name is a
 * posted text box, the value survives to submit_Click. There it selects the target page, and the
 * form values are concatenated by hand into the redirect query string.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using WSClassLibrary;

namespace RenneBexFrontEnd
{
	public class StationStatisticsPage : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable2;
		protected System.Web.UI.WebControls.Label error_session_info;

		protected System.Web.UI.WebControls.DropDownList date_opt;
		protected System.Web.UI.WebControls.RadioButton date_params;
		protected System.Web.UI.WebControls.TextBox start_date;
		protected System.Web.UI.WebControls.TextBox end_date;
		protected System.Web.UI.WebControls.TextBox report_name;
		protected System.Web.UI.WebControls.Button submit_button;
		protected System.Web.UI.WebControls.CheckBox printf;

		public wsDatabaseWebService wsdb = new wsDatabaseWebService();
		protected string funcValue = "summary";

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

		public ReportSecurityInfo wmxOnInitContext(StationStatisticsPage ths)
		{
			// The key is the string form of the header's naming container; if Header is null the
			// exception ends in the OnInit catch.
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

		private void wmBindReportName()
		{
			wsCorebaseWebService wscb = new wsCorebaseWebService();

			WebServiceQueryString wsqsGetValues = wscb.wmGetValuesFromQueryString(this.Page.Request);

			// Called only on the first request through BindDataControls. The func value from the
			// incoming URL is kept in report_name, and submit_Click later maps it to a page.
			report_name.Text = wsqsGetValues.func.ToString();
		}

		private void BindDataControls()
		{
			wsDatabaseWebService wsdb = new wsDatabaseWebService();

			// A local service instance is used here instead of the wsdb field.
			date_opt.DataSource = wsdb.wmGetDateOptDataTable();
			date_opt.DataBind();

			wmBindReportName();
		}

		public void submit_Click(Object sender, EventArgs e)
		{
			wsDatabaseWebService wsdb = new wsDatabaseWebService();

			//
			// Get web page corresponding to the report name
			//
			String webpage = wsdb.wmGetWebPageFromReportName(report_name.Text);

			String func = "?func=" + funcValue;
			String strDate_opt = "&date_opt=" + date_opt.Text;
			String date_opt_sel = "date_opts";

			// The radio button switches between a preset period and explicit start and end dates;
			// unchecked, date_opts is sent.
			if (date_params.Checked)
				date_opt_sel = "date_params";

			String strDate_opt_sel = "&date_opt_sel=" + date_opt_sel;
			String strStart_date = "&start_date=" + start_date.Text;
			String strEnd_date = "&end_date=" + end_date.Text;
			String strSubmit = "&submit=" + submit_button.Text;

			// Example: with page p.aspx, option today, no dates and button text Go, the result is
			// p.aspx?func=summary&date_opt=today&date_opt_sel=date_opts&start_date=&end_date=&submit=Go.
			String strurl = "" +
					webpage +
					func +
					strDate_opt +
					strDate_opt_sel +
					strStart_date +
					strEnd_date +
					strSubmit;

			Response.Redirect(strurl);
		}
	}
}

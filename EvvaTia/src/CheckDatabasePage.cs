/*
 * Checks the database connection when the page initializes. On failure it passes the error code,
 * description and troubleshooting text to wmxShowTSHInfo; otherwise it shows a green success
 * message.
 */
using System;
using System.Web.UI.WebControls;
using WSClassLibrary;

namespace EvvaTia
{
	/// <summary>
	/// cdxweb10.aspx: self-diagnosis (ToolsWizardPage), the result of wmCheckDatabaseConnection.
	/// </summary>
	public class CheckDatabasePage : System.Web.UI.Page
	{
		public wsDatabaseWebService wsdb = new wsDatabaseWebService();

		protected Label label_result_info;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			WebServiceErrorInfo wsei = wsdb.wmCheckDatabaseConnection();

			if (wsei.ErrorDetected)
			{
				// The code is left-padded to two digits, so code 5 becomes "05", and the
				// description and troubleshooting text are joined with an HTML line break.
				wsdb.wmxShowTSHInfo(wsei.ErrorCode.ToString().PadLeft(2, '0'), wsei.ErrorDescription + "<br/>" + wsei.ErrorTroubleShooting);
			}
			else
			{
				label_result_info.Text = "<font color=\"green\"><b>Auto-diagnóstico</b>: base de datos sin errores</font>";
			}
		}
	}
}

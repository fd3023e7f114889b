namespace MiroVo
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// Summary description for ActivityLogWriter.
	/// </summary>
	public class ActivityLogWriter : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox tbData;
		protected System.Web.UI.WebControls.TextBox tbAction;
		protected System.Web.UI.WebControls.Label Msg;

		/* <summary>*/
		/// Interfase de WebControl para los Objetos de Databinding de datos en el código 
		/// </summary>
		/// <param name="e">s</param>
		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);
		}


		protected void BtnLogging_Click(object sender, System.EventArgs e)
		{
			string tmpFile;

			string msg = tbData.Text;
			string act = tbAction.Text;

			// Empty inputs are replaced with fixed defaults, so wmxWriteLog never receives a blank
			// action or data value.
			if(act.Equals(""))
			{
				act = "db_action";
			}

			if (msg.Equals(""))
			{
				msg = "db_data";
			}

			wsdb.wmxWriteLog(act, msg);

			// The file name is read only after the write, so the message shows the value as it
			// stands after wmxWriteLog.
			tmpFile = wsdb.sLogFileName;

			Msg.Visible = true;
			// Pipes enclose each field, so empty or space-padded values still show in the message.
			Msg.Text = "Data logged:|" + act + "|" + msg + "|" + tmpFile + "|";

		}

		public WSClassLibrary.wsDatabaseWebService wsdb = new WSClassLibrary.wsDatabaseWebService();
	}
}

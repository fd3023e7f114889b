namespace MiroVo
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// Summary description for ActivityLogViewer.
	/// </summary>
	public class ActivityLogViewer : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Label1;

		/* <summary>*/
		/// Interfase de WebControl para los Objetos de Databinding de datos en el código 
		/// </summary>
		/// <param name="e">s</param>
		protected override void OnInit(System.EventArgs e)
		{
			base.OnInit(e);

			// wsdb is created by its field initializer when the page is constructed, so it is
			// already set when OnInit runs.
			Label1.Text = wsdb.wmxViewLogFile();
		}

		public WSClassLibrary.wsDatabaseWebService wsdb = new WSClassLibrary.wsDatabaseWebService();
	}
}

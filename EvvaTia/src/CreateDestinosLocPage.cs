/*
 * Reads the request's query-string values at page init and binds DataGrid1 to the
 * local-destinations source that wmxGetDestLocDataSource builds from those values. The header and
 * result labels are handed to that same call.
 */
using System;
using System.Web.UI.WebControls;
using WSClassLibrary;

namespace EvvaTia
{
	/// <summary>
	/// cdxcfg51.aspx: the local destinations (destinos_loc) generated for the city chosen in CreateTablesPage.
	/// </summary>
	public class CreateDestinosLocPage : System.Web.UI.Page
	{
		public wsDatabaseWebService wsdb = new wsDatabaseWebService();

		protected DataGrid DataGrid1;
		protected Label label_header_info;
		protected Label label_result_info;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			wsCorebaseWebService wsdbc = new wsCorebaseWebService();
			WebServiceQueryString qs = wsdbc.wmGetValuesFromQueryString(Page.Request);

			// DataBind must follow the DataSource assignment, or the grid shows nothing on this
			// request.
			DataGrid1.DataSource = wsdb.wmxGetDestLocDataSource(qs, label_header_info, label_result_info);
			DataGrid1.DataBind();
		}
	}
}

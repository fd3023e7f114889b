/*
 * Lists carrier rows in a DataGrid and lets the user add, edit, update and delete them, with every
 * read and write going through a wsDatabaseWebService instance. OnInit first takes backEndMode
 * from the service's security environment, then asks the service whether this page is allowed. A
 * refusal or any exception drops the mode to 0 and shows a not-authorized message, and the add,
 * delete, edit and update handlers then return early with that same message. Each handler ends by
 * rebinding the grid, which also re-shows the add-row table.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using WSClassLibrary;

namespace EvvaTia
{
	public class EditCarriersPage : System.Web.UI.Page
	{

		/// <summary>
		/// Only 0 is tested: it blocks every handler that changes data or enters edit mode.
		/// </summary>
		public int backEndMode;
		public wsDatabaseWebService wsdb = new wsDatabaseWebService();

		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable2;
		protected System.Web.UI.WebControls.Label reval5;
		protected System.Web.UI.WebControls.Label label_result_info;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfval1;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfval2;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfval3;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfval4;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfval5;
		protected System.Web.UI.WebControls.RegularExpressionValidator reval1;
		protected System.Web.UI.WebControls.RegularExpressionValidator reval2;
		protected System.Web.UI.WebControls.RegularExpressionValidator reval3;
		protected System.Web.UI.WebControls.RegularExpressionValidator reval4;
		protected System.Web.UI.WebControls.TextBox tb0;
		protected System.Web.UI.WebControls.TextBox tb1;
		protected System.Web.UI.WebControls.TextBox tb2;
		protected System.Web.UI.WebControls.TextBox tb3;
		protected System.Web.UI.WebControls.TextBox tb4;
		protected System.Web.UI.WebControls.TextBox tb5;
		protected System.Web.UI.WebControls.TextBox tb6;
		protected System.Web.UI.WebControls.TextBox tb7;
		protected System.Web.UI.WebControls.TextBox tb8;
		protected System.Web.UI.WebControls.DropDownList dd_tb6;
		protected System.Web.UI.WebControls.DropDownList dd_tb7;
		

		protected override void OnInit( EventArgs e )
		{
			base.OnInit( e );
			// This call sits outside the try, so an exception from the security environment
			// propagates out of OnInit uncaught.
			wmxSetBackEndMode( wsdb.wmxGetSecurityEnvironment().BackEndMode );

			try
			{
				// Any exception here, such as a null Page.Header or a failed grid bind, lands in
				// the catch and is reported to the service with a false flag.
				wmxOnInitContext( this ); 
			}
			catch(Exception ee)
			{
				wmxSetBackEndMode( 0 );
				wmxShowInfoAuth();
				wsdb.wmxBackEndResponseSecurityInfo( false, ee.Message, null );
			}
		}

		public void wmxSetBackEndMode( int mode )
		{
			backEndMode = mode;
		}

		/// <summary>
		/// The string form of the head control's naming container is the report key. On refusal the
		/// grid is never bound; otherwise it is bound only on first load, and postbacks rely on the
		/// handlers rebinding after their work.
		/// </summary>
		public ReportSecurityInfo wmxOnInitContext( EditCarriersPage ths )
		{
			string rpt = ths.Page.Header.NamingContainer.ToString();
			ReportSecurityInfo info = wsdb.wmxGetReportInfoAuth( rpt );
			if(!info.b_allowed) 
			{
				ths.wmxSetBackEndMode( 0 );
				ths.wmxShowInfoAuth();
				return info;
			}
			if(!ths.Page.IsPostBack) 
			{
				ths.BindDataGrid();
			}
			return info;
		}

		/// <summary>
		/// Puts the refusal message in reval5 inside HtmlTable2; the grid itself stays visible.
		/// </summary>
		public void wmxShowInfoAuth()
		{
			HtmlTable1.Visible = false;
			label_result_info.Visible = false;
			reval5.Text = "<font color=red><i><b>Usuario no autorizado o sin nivel de permiso<br/>suficiente para realizar esta operación<br/></b></i></font>";
			HtmlTable2.Visible = true;
		}

		/// <summary>
		/// Shows the add table before every bind, so a caller needing it hidden must hide it
		/// afterwards; the row at EditItemIndex renders in edit mode.
		/// </summary>
		protected void BindDataGrid()		
		{
			enableAddDataRow( true );
			DataGrid1.DataSource = wsdb.wmxeGetCarriersDT(label_result_info);
			DataGrid1.DataBind();
		}
		
		protected void DoAddDataRow(object sender, EventArgs e)
		{
			if( backEndMode == 0 ) { wmxShowInfoAuth(); return; }

			if( IsAddDataRowValid() )
			{
				HtmlTable2.Visible = false;
				// Each value is trimmed and the last is also uppercased, e.g. " ab1 " becomes
				// "AB1".
				wsdb.wmxInsertDataRowCR( tb2.Text.Trim(), tb3.Text.Trim(), tb4.Text.Trim(), tb6.Text.Trim(), tb8.Text.Trim().ToUpper() );
				tb2.Text = ""; tb3.Text = ""; tb4.Text = ""; tb6.Text = ""; tb8.Text = "";
				BindDataGrid();
			}
		}

		/// <summary>
		/// Clears earlier messages and shows HtmlTable2 so validator text can appear, then runs
		/// only rfval3, rfval4, rfval5 and reval1; all four must pass.
		/// </summary>
		private bool IsAddDataRowValid()
		{
			reval5.Text = "";
			
			HtmlTable2.Visible = true;

			rfval3.Validate();
			rfval4.Validate();
			rfval5.Validate();
			reval1.Validate();

			return rfval3.IsValid && rfval4.IsValid && rfval5.IsValid && reval1.IsValid;
		}
		
		/// <summary>
		/// Refuses only the exact, case-sensitive key "@" with a reserved-code message; any other
		/// key is accepted and hides the message table.
		/// </summary>
		private bool IsDeleteDataRowValid(string carrier)
		{
			bool ret = false;

			// no-confirmation for reserved keys
			if( !carrier.Equals( "@" ) )
			{
				ret = true;
				HtmlTable2.Visible = false;
			}
			else
			{
				HtmlTable2.Visible = true;
				reval5.Text = "<font color=red><b>@</b> es un <b>código reservado</b> [default]</font>";
			}
			
			return ret;
		}
		
		protected void DataGrid1_ItemCommand(object sender, DataGridCommandEventArgs e)
		{
			if( backEndMode == 0 ) { wmxShowInfoAuth(); return; }

			switch( e.CommandName )
			{
				case "Delete":			
					// The row template must hold a Literal with ID lc2 whose trimmed text is the
					// row key.
					Literal lit = (Literal)(e.Item.FindControl("lc2"));
					string v2 = lit.Text.Trim();

					if( IsDeleteDataRowValid( v2 ) ) 
						wsdb.wmxDeleteDataRowCR( v2 );

					BindDataGrid();
					break;
			}
		}

		protected void enableAddDataRow( bool enable )
		{
			HtmlTable1.Visible = enable;
		}
		
		protected void DataGrid1_EditCommand(object sender, DataGridCommandEventArgs e)
		{
			if( backEndMode == 0 ) { wmxShowInfoAuth(); return; }

			HtmlTable1.Visible = false;
			HtmlTable2.Visible = false;
			DataGrid1.EditItemIndex = e.Item.ItemIndex;
			BindDataGrid();
			enableAddDataRow( false ); // BindDataGrid shows the add row again
		}

		protected void DataGrid1_UpdateCommand(object sender, DataGridCommandEventArgs e)
		{
			if( backEndMode == 0 ) { wmxShowInfoAuth(); return; }

			// The edit template supplies tc2, tc3, tc4, tc6 and tc8, passed in that order with the
			// same trim and uppercase as an insert.
			TextBox tbox2 = (TextBox)e.Item.FindControl("tc2");
			TextBox tbox3 = (TextBox)e.Item.FindControl("tc3");
			TextBox tbox4 = (TextBox)e.Item.FindControl("tc4");
			TextBox tbox5 = (TextBox)e.Item.FindControl("tc6");
			TextBox tbox6 = (TextBox)e.Item.FindControl("tc8");

			wsdb.wmxUpdateDataRowCR( tbox2.Text.Trim(), tbox3.Text.Trim(), tbox4.Text.Trim(), tbox5.Text.Trim(), tbox6.Text.Trim().ToUpper() );

			HtmlTable1.Visible = true; // enable add
			DataGrid1.EditItemIndex = -1; // reseteo índice
			BindDataGrid();
		}

		/// <summary>
		/// No backEndMode check: nothing is sent to the service, the grid only leaves edit mode and
		/// rebinds.
		/// </summary>
		protected void DataGrid1_CancelCommand(object sender, DataGridCommandEventArgs e)
		{
			HtmlTable1.Visible = true; // enable add
			DataGrid1.EditItemIndex = -1; // reseteo índice
			BindDataGrid();
		}
	
    }
}

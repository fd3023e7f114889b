/*
 * Manages the report security table through the web service, where each row pairs a report name
 * with a security level from the gu_seguridad drop-down list. Access checking and the zero
 * back-end mode gate work as on the other edit pages. Each add, delete or update is followed by a
 * rebind of both the grid and the level list. Adding is also refused when the web service's system
 * security check, called with 4, returns true. A failure while entering edit mode is shown as
 * troubleshooting info rather than thrown.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using WSClassLibrary;

namespace EvvaTia {
	/// <summary>
	///		Summary description for EditReportSecurityPage.
	/// </summary>
	public class EditReportSecurityPage : System.Web.UI.Page
	{	
		/// <summary>
		/// Zero blocks the add, delete, edit and update handlers; copied from the security
		/// environment in OnInit.
		/// </summary>
		public int backEndMode;
		public wsDatabaseWebService wsdb = new wsDatabaseWebService();
		
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable2;
		protected System.Web.UI.WebControls.Label reval5;
		protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator2;
		protected System.Web.UI.WebControls.RequiredFieldValidator Requiredfieldvalidator3;
		protected System.Web.UI.WebControls.RegularExpressionValidator Regularexpressionvalidator1;
		protected System.Web.UI.WebControls.RegularExpressionValidator Regularexpressionvalidator2;
		protected System.Web.UI.WebControls.TextBox Textbox3;
		protected System.Web.UI.WebControls.TextBox Textbox4;
		protected System.Web.UI.WebControls.TextBox TextboxAN;
		protected System.Web.UI.WebControls.DropDownList dd_tb4;

		protected override void OnInit(EventArgs e) {
			base.OnInit(e);

			// Read before the access check so that a refusal or init error can still force it to
			// zero.
			this.wmxSetBackEndMode(this.wsdb.wmxGetSecurityEnvironment().BackEndMode);
			try {
				this.wmxOnInitContext(this);
			} catch (Exception ex) {
				this.wmxSetBackEndMode(0);
				this.wmxShowInfoAuth();
				this.wsdb.wmxBackEndResponseSecurityInfo(false, ex.Message, null);
			}
		}

		public void wmxSetBackEndMode(int mode) {
			this.backEndMode = mode;
		}

		public ReportSecurityInfo wmxOnInitContext(EditReportSecurityPage ths) {
			// A refused user gets mode zero and the refusal message; binding happens only on the
			// first request.
			ReportSecurityInfo ret = this.wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());
			if (!ret.b_allowed) {
				ths.wmxSetBackEndMode(0);
				ths.wmxShowInfoAuth();
				return ret;
			}
			if (!ths.Page.IsPostBack) {
				ths.BindDataGrid();
			}

			return ret;
		}
		
		public void wmxShowInfoAuth() {
			this.HtmlTable1.Visible = false;
			this.reval5.Text = "<font color=red><i><b>Usuario no autorizado o sin nivel de permiso" +
				"<br/>suficiente para realizar esta operación" +
				"<br/></b></i></font>";
			this.HtmlTable2.Visible = true;
		}
		
		/// <summary>
		/// Uses the same layout as the refusal message, with the text for exceeding the licensed
		/// number of user groups.
		/// </summary>
		public void wmxShowSecurityInfo() {
			this.HtmlTable1.Visible = false;
			this.reval5.Text = "<font color=red><i><b>Excede el número de grupos de usuarios permitido por la licencia" +
				"<br/>Operación deshabilitada" +
				"<br/></b></i></font>";
			this.HtmlTable2.Visible = true;
		}
		
		/// <summary>
		/// Rebinds the level drop-down together with the grid, so both are reloaded from the web
		/// service after every change.
		/// </summary>
		protected void BindDataGrid() {
			DataGrid1.DataSource = wsdb.wmxGetReportSecurityDataTable();
			DataGrid1.DataBind();
			dd_tb4.DataSource = wmxGetReportSecurityLevels();
			dd_tb4.DataBind();
		}
		
		/// <summary>
		/// Loads the level choices from the web service's drop-down table named gu_seguridad.
		/// </summary>
		public DataTable wmxGetReportSecurityLevels() {
			return wsdb.wmxGetDropDownDataTable("gu_seguridad");
		}

		/// <summary>
		/// Passes a stored security value to the web service and returns the level text it gives
		/// back.
		/// </summary>
		public string wmxGetReportSecurityLevel(string report_security) {
			return wsdb.wmxGetReportSecurityLevelString(report_security);
		}

		/// <summary>
		/// Checks run in order: mode, then the system security check, then the validators. Only
		/// then is the name from Textbox3 inserted with the trimmed selected level, and only the
		/// name box is cleared.
		/// </summary>
		protected void DoAddDataRow(Object sender, EventArgs e) {
			if (this.backEndMode == 0) {
				this.wmxShowInfoAuth();
				return;
			}
			
			if (this.wsdb.wmxCheckSystemSecurityInfo(4)) {
				this.wmxShowSecurityInfo();
				return;
			}

			if (this.IsAddNameValid()) {
				this.HtmlTable2.Visible = false;
				string report_security = this.dd_tb4.SelectedValue.Trim();
				wsdb.wmxReportSecurityInsertDataRow(this.Textbox3.Text.Trim(), report_security);
				
				this.Textbox3.Text = "";
				
				BindDataGrid();
			}
		}


		/// <summary>
		/// Runs the three validators one by one so each sets its own message, then requires all to
		/// pass; the message table is shown so their output is visible.
		/// </summary>
		private bool IsAddNameValid() {
			this.HtmlTable2.Visible = true;
			Requiredfieldvalidator1.Validate();
			Requiredfieldvalidator2.Validate();
			Regularexpressionvalidator1.Validate();
			return (
				Requiredfieldvalidator1.IsValid && 
				Requiredfieldvalidator2.IsValid && 
				Regularexpressionvalidator1.IsValid);
		}

		/// <summary>
		/// Deletes by the report name in the row's Literal1 and rebinds; no name is held back from
		/// deletion here.
		/// </summary>
		protected void DataGrid1_ItemCommand(Object sender, DataGridCommandEventArgs e) {
			if (this.backEndMode == 0) {
				this.wmxShowInfoAuth();
				return;
			}
			
			if (e.CommandName == "Delete") {
				Literal gView = (Literal)e.Item.FindControl("Literal1");
			
				wsdb.wmxReportSecurityDeleteDataRow(gView.Text);
				
				BindDataGrid();
			}
		}

		/// <summary>
		/// Entering edit mode rebinds the grid. Any exception from that is reported through
		/// wmxShowTSHInfo with code 29, a message about an undefined security level, and the
		/// exception text.
		/// </summary>
		protected void DataGrid1_EditCommand(Object sender, DataGridCommandEventArgs e) {
			try {
				if (this.backEndMode == 0) {
					this.wmxShowInfoAuth();
					return;
				}
				
				this.HtmlTable1.Visible = false;
				this.HtmlTable2.Visible = false; 
				this.DataGrid1.EditItemIndex = e.Item.ItemIndex;
				this.BindDataGrid();
			}
			catch (Exception ex) {
				String tsh="29";
				String info = "El nivel de seguridad configurado no está permitido [Indefinido]" +
					"<br/>Seleccione de la lista un nivel de seguridad válido." +
					"<br/><br/>" + ex.Message;
				wsdb.wmxShowTSHInfo(tsh,info);
			}
		}
		
		/// <summary>
		/// Saves the row's report name from Literal1 with the level picked in its ddNS drop-down,
		/// then leaves edit mode and rebinds.
		/// </summary>
		protected void DataGrid1_UpdateCommand(Object sender, DataGridCommandEventArgs e) {	
			if (this.backEndMode == 0) {
				this.wmxShowInfoAuth();
				return;
			}
			
			Literal report_name = (Literal)e.Item.FindControl("Literal1");
			DropDownList report_security = (DropDownList)e.Item.FindControl("ddNS");

			wsdb.wmxReportSecurityUpdateDataRow(report_name.Text.Trim(),report_security.SelectedValue.Trim());
															  
			this.HtmlTable1.Visible = true;
			this.DataGrid1.EditItemIndex = -1;	
			this.BindDataGrid();  
		}		

		/// <summary>
		/// Leaves edit mode without saving; it has no mode check because it changes no data.
		/// </summary>
		protected void DataGrid1_CancelCommand(Object sender, DataGridCommandEventArgs e) {
			this.HtmlTable1.Visible = true;
			this.DataGrid1.EditItemIndex = -1;
			this.BindDataGrid();
		}
	}
}

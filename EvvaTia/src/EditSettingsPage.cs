/*
 * Edits name and value settings kept by the web service and listed in DataGrid1. The back-end mode
 * set in OnInit gates the add, delete, edit and update handlers, and zero shows the refusal text
 * instead. Each change is sent to the web service and the grid is rebound afterwards. A setting's
 * name is fixed once added: an update sends the name from the row's literal with the new value
 * from its text box.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using WSClassLibrary;

namespace EvvaTia {
  /// <summary>
  ///		Summary description for EditSettingsPage.
  /// </summary>
	public class EditSettingsPage : System.Web.UI.Page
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

		public ReportSecurityInfo wmxOnInitContext(EditSettingsPage ths) {
			// Page access is looked up by the ToString of the header's naming container; a refused
			// user gets mode zero, and the grid is bound only on the first request.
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
		
		protected void BindDataGrid() {
			DataGrid1.DataSource = wsdb.wmGetSettingDataTable();
			DataGrid1.DataBind();
		}

		/// <summary>
		/// After validation, the trimmed name and value from Textbox3 and Textbox4 are inserted,
		/// both boxes are cleared, and the grid is rebound.
		/// </summary>
		protected void DoAddDataRow(Object sender, EventArgs e) {
			if (this.backEndMode == 0) {
				this.wmxShowInfoAuth();
				return;
			}
			
			if (this.IsAddNameValid()) {
				this.HtmlTable2.Visible = false;
				wsdb.wmSettingInsertDataRow(this.Textbox3.Text.Trim(),this.Textbox4.Text.Trim());
				
				this.Textbox3.Text = "";
				this.Textbox4.Text = "";
				
				BindDataGrid();
			}
		}


		/// <summary>
		/// Clears the previous message, shows the message table and runs each of the three
		/// validators before requiring all to pass.
		/// </summary>
		private bool IsAddNameValid() {
			this.reval5.Text = "";
			this.HtmlTable2.Visible = true;
			Requiredfieldvalidator1.Validate();
			Requiredfieldvalidator2.Validate();
			Regularexpressionvalidator1.Validate();
			return (Requiredfieldvalidator1.IsValid && 
				Requiredfieldvalidator2.IsValid && 
				Regularexpressionvalidator1.IsValid);
		}

		/// <summary>
		/// Only Delete acts, removing the setting named in the row's Literal1 before rebinding.
		/// </summary>
		protected void DataGrid1_ItemCommand(Object sender, DataGridCommandEventArgs e)
		{
			if (this.backEndMode == 0) {
				this.wmxShowInfoAuth();
				return;
			}
			
			if (e.CommandName == "Delete") {
				Literal gView = (Literal)e.Item.FindControl("Literal1");
			
				wsdb.wmSettingDeleteDataRow(gView.Text);
				
				BindDataGrid();
			}
		}

		/// <summary>
		/// Setting EditItemIndex and rebinding renders the clicked row with its edit template,
		/// while both tables stay hidden.
		/// </summary>
		protected void DataGrid1_EditCommand(Object sender, DataGridCommandEventArgs e)
		{
			if (this.backEndMode == 0) {
				this.wmxShowInfoAuth();
				return;
			}
			
			this.HtmlTable1.Visible = false;
			this.HtmlTable2.Visible = false; 
			this.DataGrid1.EditItemIndex = e.Item.ItemIndex;
			this.BindDataGrid();
		}
		
		/// <summary>
		/// Saves the value from the row's TextBox1 under the name in Literal1, then EditItemIndex
		/// -1 leaves edit mode.
		/// </summary>
		protected void DataGrid1_UpdateCommand(Object sender, DataGridCommandEventArgs e)
		{
			if (this.backEndMode == 0) {
				this.wmxShowInfoAuth();
				return;
			}
			
			Literal id_setting = (Literal)e.Item.FindControl("Literal1");
			TextBox val_setting = (TextBox)e.Item.FindControl("TextBox1");

			wsdb.wmSettingUpdateDataRow(id_setting.Text.Trim(),val_setting.Text.Trim());
															  
			this.HtmlTable1.Visible = true;
			this.DataGrid1.EditItemIndex = -1;	
			this.BindDataGrid();  
		}		

		/// <summary>
		/// Leaves edit mode without saving; it has no mode check because it changes no data.
		/// </summary>
		protected void DataGrid1_CancelCommand(Object sender, DataGridCommandEventArgs e)
		{
			this.HtmlTable1.Visible = true;
			this.DataGrid1.EditItemIndex = -1;
			this.BindDataGrid();
		}
	}
}

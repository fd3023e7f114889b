/*
 * Lets an authorized user list, add, edit and delete call cost rows kept by the web service and
 * shown in DataGrid1. OnInit reads the back-end mode and checks page access. A zero mode, set on
 * refusal or on any init error, makes the add, delete, edit and update handlers show the refusal
 * text instead of acting. Each change is sent to the web service and then followed by
 * BindDataGrid. Added rows must pass the page validators first, and the @ code cannot be deleted.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using WSClassLibrary;

namespace EvvaTia
{
	/// <summary>
	///		Summary description for EditCallCostPage.
	/// </summary>
	public class EditCallCostPage : System.Web.UI.Page
	{
		/// <summary>
		/// Non-zero enables editing; copied from the security environment in OnInit and set to zero
		/// when access is refused or init fails.
		/// </summary>
		public int backEndMode;
		public wsDatabaseWebService wsdb = new wsDatabaseWebService();

		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable2;
		protected System.Web.UI.WebControls.Label reval5;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfval1;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfval2;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfval3;
		protected System.Web.UI.WebControls.RegularExpressionValidator reval1;
		protected System.Web.UI.WebControls.RegularExpressionValidator reval2;
		protected System.Web.UI.WebControls.RegularExpressionValidator reval3;
		protected System.Web.UI.WebControls.RegularExpressionValidator reval4;
		protected System.Web.UI.WebControls.TextBox tbCode;
		protected System.Web.UI.WebControls.TextBox tbTier;
		protected System.Web.UI.WebControls.TextBox tbCost;
		protected System.Web.UI.WebControls.TextBox tbTime;
		protected System.Web.UI.WebControls.TextBox tbDesc;
		protected System.Web.UI.WebControls.DropDownList dd_tb4;

		protected override void OnInit(EventArgs e) {
			base.OnInit(e);
			
			// The mode is read before the access check so that a refusal or error can still force
			// it to zero.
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

		public ReportSecurityInfo wmxOnInitContext(EditCallCostPage ths) {
			// Page access is looked up by the ToString of the header's naming container, and the
			// grid is bound here only on the first request.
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
			DataGrid1.DataSource = wsdb.wmGetCallCostDataTable();	
			DataGrid1.DataBind();
		}

		/// <summary>
		/// Sends the trimmed field values to the web service. Code, cost and description are
		/// cleared afterwards, while tier and time keep their values for the next entry.
		/// </summary>
		protected void DoAddDataRow(Object sender, EventArgs e)	{
			if (this.backEndMode == 0) {
				this.wmxShowInfoAuth();
				return;
			}

			if (this.IsAddDataRowValid()) {
				this.HtmlTable2.Visible = false;
				wsdb.wmCallCostInsertDataRow(tbCode.Text.Trim(), tbTier.Text.Trim(), tbCost.Text.Trim(), tbTime.Text.Trim(), tbDesc.Text.Trim());
				
				tbCode.Text = "";
				tbCost.Text = "";
				tbDesc.Text = "";
				
				BindDataGrid();
			}
		}
		
		/// <summary>
		/// All seven validators run before their results are combined, so each sets its own message
		/// even after an earlier one fails. reval5 is cleared and the message table shown first so
		/// that only validator output appears.
		/// </summary>
		private bool IsAddDataRowValid() {
			this.reval5.Text = "";
			this.HtmlTable2.Visible = true;
			rfval1.Validate();
			rfval2.Validate();
			rfval3.Validate();
			reval1.Validate();
			reval2.Validate();
			reval3.Validate();
			reval4.Validate();
			return (rfval1.IsValid && 
				rfval2.IsValid && 
				rfval3.IsValid && 
				reval1.IsValid && 
				reval2.IsValid &&
				reval3.IsValid &&
				reval4.IsValid);
		}
		
		/// <summary>
		/// @ is the reserved default tariff code and is refused with a message; any other code
		/// hides the message table and is allowed.
		/// </summary>
		private bool IsDeleteDataRowValid(string area_code) {
			bool ret = false;
			if (!area_code.Equals("@")) {
				ret = true;
				this.HtmlTable2.Visible = false;
			}
			else {
				this.HtmlTable2.Visible = true;
				this.reval5.Text = "<font color=red><b>@</b> es un <b>código reservado</b> [tarifa default]</font>";
				ret = false;
			}
			return ret;
		}

		/// <summary>
		/// Only the Delete command acts. The code comes from the row's tcCode literal, and the grid
		/// is rebound even when deletion was refused.
		/// </summary>
		protected void DataGrid1_ItemCommand(Object sender, DataGridCommandEventArgs e) {
			if (this.backEndMode == 0) {
				this.wmxShowInfoAuth();
				return;
			}

			if (e.CommandName == "Delete") {
				Literal tcCode = (Literal)e.Item.FindControl("tcCode");
				
				if (this.IsDeleteDataRowValid(tcCode.Text)) {
					wsdb.wmCallCostDeleteDataRow(tcCode.Text);
				}
				BindDataGrid();
			}
		}
		
		/// <summary>
		/// Setting EditItemIndex and rebinding renders the clicked row with its edit template,
		/// while the entry and message tables stay hidden.
		/// </summary>
		protected void DataGrid1_EditCommand(Object sender, DataGridCommandEventArgs e) {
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
		/// Code and description come from literals and keep their shown values, while tier, cost
		/// and time come from the row's text boxes. EditItemIndex -1 leaves edit mode.
		/// </summary>
		protected void DataGrid1_UpdateCommand(Object sender, DataGridCommandEventArgs e) {
			if (this.backEndMode == 0) {
				this.wmxShowInfoAuth();
				return;
			}

			Literal tcCode = (Literal)e.Item.FindControl("tcCode");
			TextBox tcTier = (TextBox)e.Item.FindControl("tcTier");
			TextBox tcCost = (TextBox)e.Item.FindControl("tcCost");
			TextBox tcTime = (TextBox)e.Item.FindControl("tcTime");
			Literal tcDesc = (Literal)e.Item.FindControl("tcDesc");

			wsdb.wmCallCostUpdateDataRow(tcCode.Text.Trim(), tcTier.Text.Trim(), tcCost.Text.Trim(), tcTime.Text.Trim(), tcDesc.Text.Trim());
															  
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

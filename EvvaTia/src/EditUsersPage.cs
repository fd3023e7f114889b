/*
 * Maintains users through a DataGrid and an add form whose group is chosen from the DDgrupos
 * dropdown of user groups, all through the database web service. OnInit takes the back-end mode
 * from the security environment and runs page authorization, dropping to read-only with a message
 * on refusal or on any exception. Every bind reloads both the user grid and the group dropdown.
 * Inserts must pass a licence check first. Deletes and updates use the key read from the row's
 * TextBox1 control.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using WSClassLibrary;

namespace EvvaTia
{
	/// <summary>
	/// Summary description for EditUsersPage.
	/// </summary>
	public class EditUsersPage : System.Web.UI.Page
	{
		// Set backEndMode to 1 for enabling Edit, Insert and Delete operations
		// Default value set to 0 for Read Only
		public int backEndMode = 0;
		/// <summary>
		/// Single service instance for security checks, user and group data, and all changes.
		/// </summary>
		public WSClassLibrary.wsDatabaseWebService wsdb = new wsDatabaseWebService();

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
		protected System.Web.UI.WebControls.DropDownList DDgrupos;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Set before authorization; the step below can only lower it to 0.
			wmxSetBackEndMode(wsdb.wmxGetSecurityEnvironment().BackEndMode);

			try
			{
				wmxOnInitContext(this);
			}
			catch (Exception ex)
			{
				wmxSetBackEndMode(0);
				wmxShowInfoAuth();
				// The exception text is forwarded to the service once the page is read-only.
				wsdb.wmxBackEndResponseSecurityInfo(false, ex.Message, (Button) null);
			}
		}
		// Sets the Back End Mode
		public void wmxSetBackEndMode(int mode)
		{
			backEndMode = mode;
		}
		// Context Control
		public WSClassLibrary.ReportSecurityInfo wmxOnInitContext(EditUsersPage ths)
		{
			// A refusal returns before binding, leaving both the grid and the dropdown empty.
			WSClassLibrary.ReportSecurityInfo wmxReportSecurity = wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());

			if (wmxReportSecurity.b_allowed == false)
			{
				ths.wmxSetBackEndMode(0);
				ths.wmxShowInfoAuth();
				return wmxReportSecurity;
			}

			// Postbacks are rebound by the handlers, not here.
			if (!ths.Page.IsPostBack) // if 1st time
			{
				ths.BindDataGrid();
			}
			return wmxReportSecurity;
		}
		// Show user not allowed or no delete/change records permissions html info
		public void wmxShowInfoAuth()
		{
			HtmlTable1.Visible = false;
			reval5.Text = "<font color=red><i><b>Usuario no autorizado o sin nivel de permiso<br/>suficiente para realizar esta operación<br/></b></i></font>";
			HtmlTable2.Visible = true;
		}
		// Show licence limit exceeded html info
		public void wmxShowSecurityInfo()
		{
			HtmlTable1.Visible = false;
			// Hides the form and shows the user licence-limit message.
			reval5.Text = "<font color=red><i><b>Excede el número de usuarios permitido por la licencia<br/>Operación deshabilitada<br/></b></i></font>";
			HtmlTable2.Visible = true;
		}
		// Bind data to datagrid.
		protected void BindDataGrid() 
		{
			DataGrid1.DataSource = wsdb.wmGetUserDataTable();
			DataGrid1.DataBind();
			// The dropdown gets its groups through wmGetUserGroups, so the add form always lists
			// what the service currently returns.
			DDgrupos.DataSource = this.wmGetUserGroups();
			DDgrupos.DataBind();
		}
		// Returns dataset of groups
		public DataSet wmGetUserGroups()
		{
			// Returns the service's user-group DataSet directly, with no filtering.
			return wsdb.wmGetUserGroupsDataSet();
		}
		// Get User Group Name
		public string wmGetUserGroupName(string user_group_id) 
		{
			// Looks up a group's name by id through the service; BindDataGrid does not call it.
			return wsdb.wmGetUserGroupNameString(user_group_id);
		}
		// When the user clicks the "add" link button, we add a new row
		// via the web service method wmUsersInsertDataRow()
		protected void DoAddDataRow(Object sender, EventArgs e) 
		{
			if (backEndMode == 0)
			{
				wmxShowInfoAuth();
				return;
			}

			// A true answer shows the licence message and stops before validation and the insert.
			if (wsdb.wmxCheckSystemSecurityInfo(2)) //2 = Users
			{
				wmxShowSecurityInfo();
				return;
			}

			// Make sure the values are valid before inserting the row.
			if (IsAddDataRowValid()) 
			{
				HtmlTable2.Visible = false;
				// Four trimmed values go to the service; only Textbox3 and TextboxAN are cleared
				// afterward, so Textbox4 keeps its text.
				wsdb.wmUsersInsertDataRow(Textbox3.Text.Trim(), Textbox4.Text.Trim(), TextboxAN.Text.Trim(), DDgrupos.SelectedValue.Trim());
				Textbox3.Text = "";
				TextboxAN.Text = "";
				BindDataGrid();
			}
		}
		// Check for page validation.
		private bool IsAddDataRowValid() 
		{
			// Shows the message table and runs five validators, combining their results only after
			// every one has run.
			HtmlTable2.Visible = true;
			Requiredfieldvalidator1.Validate();
			Requiredfieldvalidator2.Validate();
			Requiredfieldvalidator3.Validate();
			Regularexpressionvalidator1.Validate();
			Regularexpressionvalidator2.Validate();
			return(Requiredfieldvalidator1.IsValid && Requiredfieldvalidator2.IsValid && Requiredfieldvalidator3.IsValid  && Regularexpressionvalidator1.IsValid && Regularexpressionvalidator2.IsValid);
		}
		// Called on OnItemCommand.
		protected void DataGrid1_ItemCommand(Object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if (backEndMode == 0)
			{
				wmxShowInfoAuth();
				return;
			}
			switch(e.CommandName)
			{
				case "Delete":
					// The row's TextBox1 control is read as a Literal, and its text is the key
					// passed to delete; the grid is rebound afterward.
					Literal Literal1 = (Literal) e.Item.FindControl("TextBox1");
					wsdb.wmUsersDeleteDataRow(Literal1.Text);
					BindDataGrid();
					break;
			}
		}
		
		// Called on OnEditCommand.
		protected void DataGrid1_EditCommand(Object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e) 
		{
			if (backEndMode == 0)
			{
				wmxShowInfoAuth();
				return;
			}
			HtmlTable1.Visible = false;
			HtmlTable2.Visible = false;
			// The row index has to be set before rebinding for that row to render in edit mode;
			// the form and message tables stay hidden meanwhile.
			DataGrid1.EditItemIndex = e.Item.ItemIndex;
			BindDataGrid();

		}

		// Called on OnUpdateCommand.
		protected void DataGrid1_UpdateCommand(Object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e) 
		{

			if (backEndMode == 0)
			{
				wmxShowInfoAuth();
				return;
			}
			// The key comes from TextBox1, the two text values from TextBox2 and TextBoxN, and the
			// group from ddGU; each is trimmed before the update.
			Literal lit0= (Literal) e.Item.FindControl("TextBox1");
			TextBox tbox0 = (TextBox) e.Item.FindControl("TextBox2");
			TextBox tbox1 = (TextBox) e.Item.FindControl("TextBoxN");
			DropDownList dd0 = (DropDownList) e.Item.FindControl("ddGU");
			wsdb.wmUsersUpdateDataRow(lit0.Text.Trim(), tbox0.Text.Trim(), tbox1.Text.Trim(), dd0.SelectedValue.Trim());
			HtmlTable1.Visible = true;
			DataGrid1.EditItemIndex = -1;
			BindDataGrid();
		}

		// Called on OnCancelCommand.
		protected void DataGrid1_CancelCommand(Object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e) 
		{
			// Cancel skips the mode check because it changes no data; it leaves edit mode,
			// restores the form and rebinds.
			HtmlTable1.Visible = true;
			DataGrid1.EditItemIndex = -1;
			BindDataGrid();
		}
	}
}

/*
 * Manages the stations assigned to one group, whose id is read from the request query string,
 * through a DataGrid, an add form and a station dropdown, all backed by the database web service.
 * OnInit takes the back-end mode from the security environment, then asks the service whether this
 * page is allowed. A refusal, or any exception during that step, forces mode 0 and shows the
 * not-authorized message. Binding runs only on the first request; the add, delete, edit, update
 * and cancel handlers rebind after they act. All of those handlers except cancel stop early while
 * backEndMode is 0.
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
	/// Summary description for EditGroupStationsPage.
	/// </summary>
	public class EditGroupStationsPage : System.Web.UI.Page
	{
		// Set backEndMode to 1 for enabling Edit, Insert and Delete operations
		// Default value set to 0 for Read Only
		public int backEndMode = 0;
		/// <summary>
		/// One service instance per page object; it serves the security checks as well as the grid
		/// data and the insert, update and delete calls.
		/// </summary>
		public WSClassLibrary.wsDatabaseWebService wsdb = new wsDatabaseWebService();

		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable2;
		protected System.Web.UI.WebControls.Label reval5;
		protected System.Web.UI.WebControls.Label label_group_info;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfval1;
		protected System.Web.UI.WebControls.RegularExpressionValidator reval1;
		protected System.Web.UI.WebControls.TextBox tbStation;
		protected System.Web.UI.WebControls.TextBox tbFirst;
		protected System.Web.UI.WebControls.TextBox tbLast;
		/// <summary>
		/// Filled by BindDataGrid with the group id; on postback the add and delete handlers read
		/// the group from here rather than from the query string.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox h_group_id;
		protected System.Web.UI.WebControls.DropDownList dd_group_id;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Set before the authorization step, which can only lower it to 0 and never raises it.
			wmxSetBackEndMode(wsdb.wmxGetSecurityEnvironment().BackEndMode);

			try
			{
				// The returned security info is discarded; only the method's side effects (mode,
				// message, first binding) are used.
				wmxOnInitContext(this);
			}
			catch (Exception ex)
			{
				// Any exception from the check or the first binding leaves the page read-only with
				// the not-authorized message, and the exception text is passed to the service.
				wmxSetBackEndMode(0);
				wmxShowInfoAuth();
				wsdb.wmxBackEndResponseSecurityInfo(false, ex.Message, (Button) null);
			}
		}
		// Sets the Back End Mode
		public void wmxSetBackEndMode(int mode)
		{
			backEndMode = mode;
		}
		// Context Control
		public WSClassLibrary.ReportSecurityInfo wmxOnInitContext(EditGroupStationsPage ths)
		{
			// Asks the service whether this page is allowed, keyed by the string form of the
			// header's naming container; a refusal makes the page read-only and skips binding
			// entirely.
			WSClassLibrary.ReportSecurityInfo wmxReportSecurity = wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());

			if (wmxReportSecurity.b_allowed == false)
			{
				ths.wmxSetBackEndMode(0);
				ths.wmxShowInfoAuth();
				return wmxReportSecurity;
			}

			// On postbacks the grid is not bound here; it keeps its view state until an event
			// handler rebinds it.
			if (!ths.Page.IsPostBack) // if 1st time
			{
				ths.BindDataGrid();
			}
			return wmxReportSecurity;
		}
		// Show user not allowed or no delete/change records permissions html info
		public void wmxShowInfoAuth()
		{
			// Hides the form table and shows the message table; reval5 receives raw HTML, so the
			// message renders formatted.
			HtmlTable1.Visible = false;
			reval5.Text = "<font color=red><i><b>Usuario no autorizado o sin nivel de permiso<br/>suficiente para realizar esta operación<br/></b></i></font>";
			HtmlTable2.Visible = true;
		}
		// Bind data to datagrid.
		protected void BindDataGrid() 
		{
			wsCorebaseWebService wsdbc = new wsCorebaseWebService();
			// The group id is taken from the query string on every bind, including binds triggered
			// by postback handlers.
			WebServiceQueryString wmxQueryStringInfo = wsdbc.wmGetValuesFromQueryString(Page.Request);

			string group_id = wmxQueryStringInfo.group_id;

			// Group "1" is not edited on this page: the request is sent to cdxcfg01.aspx instead.
			if (group_id.Equals("1"))
				Response.Redirect("cdxcfg01.aspx");

			h_group_id.Text = group_id;
			DataGrid1.DataSource = wsdb.wmGetGroupStationsDataTable(group_id);
			DataGrid1.DataBind();

			wsCallCostsWebService wsdbcc = new wsCallCostsWebService();
			// The group's station list comes back as a single string and is passed unchanged to
			// the stations service, which returns the rows shown in the dropdown.
			string sl = wsdbcc.wm_get_station_list(group_id);
			wsStationsWebService wsdbst = new wsStationsWebService();
			DataSet ds = wsdbst.wmGetExclusiveStationsDataSet(sl);
			dd_group_id.DataSource = ds.Tables[0];
			dd_group_id.DataBind();

			wsGroupsWebService wsgroups = new wsGroupsWebService();
			string gn = wsgroups.wm_get_group_name(group_id);
			string gi = wsgroups.wm_get_group_info(group_id);
			// An empty group name is treated as "group does not exist": the error goes straight
			// into the response with the id HTML-encoded, and label_group_info keeps its previous
			// text.
			if (gn.Equals(""))
			{
				Response.Write("<font color=red><b>Error de verificación: El grupo " + HttpUtility.HtmlEncode(group_id) + " no existe</b></font><br/>");
			}
			else
			{
				label_group_info.Text = gi;
			}

			// Checked after binding, so a group with no stations gets a second message that
			// includes the group info text.
			if (DataGrid1.Items.Count == 0)
			{
				Response.Write("<font color=red><b>El grupo <i>" + gi + "</i> no tiene estaciones asignadas</b></font><br/>");
			}
		}

		// When the user clicks the "add" link button, we add a new row
		// via the web service method wmGroupStationsInsertDataRow()
		protected void DoAddDataRow(Object sender, EventArgs e) 
		{
			if (backEndMode == 0)
			{
				wmxShowInfoAuth();
				return;
			}

			// Only the dropdown selection and the stored group id reach the service; the three
			// text boxes are merely cleared after the insert.
			if (IsAddDataRowValid()) 
			{
				HtmlTable2.Visible = false;
				wsdb.wmGroupStationsInsertDataRow(h_group_id.Text, dd_group_id.SelectedValue.Trim());
				tbStation.Text = "";
				tbFirst.Text = "";
				tbLast.Text = "";
				BindDataGrid();
			}
		}

		private bool IsAddDataRowValid()
		{
			// Clears the old message and shows the message table, then runs both validators before
			// combining their results, so each validator updates its own state even when the other
			// fails.
			reval5.Text = "";
			HtmlTable2.Visible = true;
			rfval1.Validate();
			reval1.Validate();
			return(rfval1.IsValid && reval1.IsValid);
		}

		private bool IsDeleteDataRowValid(string fn)
		{
			bool valid = false;

			// Station code "0" is refused with a message, while any other code is accepted and
			// hides the message table. Example: "0" returns false and "12" returns true.
			if (fn.Equals("0") != true)
			{
				valid = true;
				HtmlTable2.Visible = false;
			}
			else
			{
				HtmlTable2.Visible = true;
				reval5.Text = "<font color=red><b>0</b> es un <b>código no permitido</b> [estación reservada]</font>";
			}
			return(valid);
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
					// The station code comes from the row's tcStation literal and is deleted
					// together with the group id kept in h_group_id.
					Literal lit0 = (Literal) e.Item.FindControl("tcStation");
					if (IsDeleteDataRowValid(lit0.Text))
					{
						wsdb.wmGroupStationsDeleteDataRow(lit0.Text, h_group_id.Text);
					}
					// The grid is rebound whether or not the delete ran, so a refusal message
					// appears alongside a fresh grid.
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
			// EditItemIndex must be set before rebinding for the chosen row to render in edit
			// mode; the form and message tables are hidden meanwhile.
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
			// The station code and the two edited values are read from the row by control id and
			// trimmed; the group id is not passed to this update.
			Literal lit0= (Literal) e.Item.FindControl("tcStation");
			TextBox tbox0 = (TextBox) e.Item.FindControl("tcFirst");
			TextBox tbox1 = (TextBox) e.Item.FindControl("tcLast");
			wsdb.wmGroupStationsUpdateDataRow(lit0.Text.Trim(), tbox0.Text.Trim(), tbox1.Text.Trim());
			HtmlTable1.Visible = true;
			// Setting -1 leaves edit mode, and the add form is shown again.
			DataGrid1.EditItemIndex = -1;
			BindDataGrid();
		}

		// Called on OnCancelCommand.
		protected void DataGrid1_CancelCommand(Object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e) 
		{
			// No backEndMode check: cancel changes no data and only leaves edit mode before
			// rebinding.
			HtmlTable1.Visible = true;
			DataGrid1.EditItemIndex = -1;
			BindDataGrid();
		}
	}
}

/*
 * An ASP.NET page that shows rows fetched through wsDatabaseWebService in DataGrid1 and lets an
 * authorised user add, edit and delete them. OnInit sets backEndMode from the security environment
 * and then asks for authorisation. A denial or an exception sets the mode to 0, and every handler
 * except cancel refuses to write while it is 0. BindDataGrid re-fetches and rebinds on the first
 * request and after each change, and each time it makes the add form HtmlTable1 visible again.
 * Insert and update send eighteen trimmed values in the same order, with five fields turned from
 * comma to dot and two upper-cased.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using WSClassLibrary;

namespace EvvaTia
{
	/// <summary>
	/// Summary description for EditCargosPage.
	/// </summary>
	public class EditCargosPage : System.Web.UI.Page
	{
		/// <summary>
		/// Rows come from BindDataGrid. EditItemIndex picks the row that renders the tc0–tc17 text
		/// boxes read by DataGrid1_UpdateCommand, and -1 means no row is being edited.
		/// </summary>
		protected System.Web.UI.WebControls.DataGrid DataGrid1;
		/// <summary>
		/// Holds the add-row inputs. It is hidden during an edit and when the user is not
		/// authorised.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
		/// <summary>
		/// Message area that holds reval5. It is shown for validation, reserved-code and
		/// authorisation messages, and hidden after a successful insert or delete.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable2;
		/// <summary>
		/// Although named like the validators, this is a Label used as free message text.
		/// </summary>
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
		/// <summary>
		/// tb0–tb17 are the add-row inputs, passed to wmxInsertDataRowCT in index order.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox tb0;
		protected System.Web.UI.WebControls.TextBox tb1;
		protected System.Web.UI.WebControls.TextBox tb2;
		protected System.Web.UI.WebControls.TextBox tb3;
		protected System.Web.UI.WebControls.TextBox tb4;
		protected System.Web.UI.WebControls.TextBox tb5;
		protected System.Web.UI.WebControls.TextBox tb6;
		protected System.Web.UI.WebControls.TextBox tb7;
		protected System.Web.UI.WebControls.TextBox tb8;
		protected System.Web.UI.WebControls.TextBox tb9;
		protected System.Web.UI.WebControls.TextBox tb10;
		protected System.Web.UI.WebControls.TextBox tb11;
		protected System.Web.UI.WebControls.TextBox tb12;
		protected System.Web.UI.WebControls.TextBox tb13;
		protected System.Web.UI.WebControls.TextBox tb14;
		protected System.Web.UI.WebControls.TextBox tb15;
		protected System.Web.UI.WebControls.TextBox tb16;
		protected System.Web.UI.WebControls.TextBox tb17;
		protected System.Web.UI.WebControls.DropDownList dd_tb4;

		/// <summary>
		/// Zero blocks add, delete, edit and update, and any other value lets them run. A page
		/// instance serves one request, so OnInit works the value out again on every request.
		/// </summary>
		public int  backEndMode;
		public wsDatabaseWebService wsdb = new wsDatabaseWebService();

		////////////////
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// SECURITY: 0 ** permanent REPORT mode ** [case-by-case] ** permanent ADMIN mode **
			//2011-06-28 ---------
			this.wmxSetBackEndMode(this.wsdb.wmxGetSecurityEnvironment().BackEndMode);
			// The mode from the environment is set first, so an allowed user keeps it. A failure
			// inside wmxOnInitContext drops it to 0, shows the denial text and reports the
			// exception message back through wmxBackEndResponseSecurityInfo.
			try
			{
				ReportSecurityInfo rsec = this.wmxOnInitContext(this);
			}
			catch (Exception eExcep)
			{
				this.wmxSetBackEndMode(0);
				this.wmxShowInfoAuth();
				this.wsdb.wmxBackEndResponseSecurityInfo(false, eExcep.Message, null);
				return;
			}
			//--------------------

		}
		///////////////
		public void wmxSetBackEndMode(int mode)
		{
			this.backEndMode = mode;
			return;
		}
		///////////////
		public ReportSecurityInfo wmxOnInitContext(EditCargosPage ths)
		{
			//SECURITY: initialize auth [case-by-case]
			ReportSecurityInfo rsec = this.wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());
			// The lookup key is the string form of the header's naming container. On denial the
			// grid is never bound, so no rows show. When allowed, binding happens only on the
			// first request, and postbacks keep the grid from view state until a handler rebinds
			// it.
			if (!rsec.b_allowed)
			{
				ths.wmxSetBackEndMode(0);
				ths.wmxShowInfoAuth();
				return rsec;
			}
			//-------------
			if(!ths.Page.IsPostBack)
				ths.BindDataGrid();
			return rsec;
		}
		///////////////
		public void wmxShowInfoAuth()
		{
			// Hides the add form and the result label, and puts the not-authorised text in reval5
			// inside the message table it shows.
			this.HtmlTable1.Visible = false;
			this.label_result_info.Visible = false;
			this.reval5.Text = "<font color=red><i><b>Usuario no autorizado o sin nivel de permiso<br/>suficiente para realizar esta operación<br/></b></i></font>";
			this.HtmlTable2.Visible = true;
		}

		/// <summary>
		/// Each call fetches the whole table again, hands label_result_info to wmxeGetCargosDT, and
		/// turns the add form back on, so a caller that wants it hidden must hide it after this
		/// call.
		/// </summary>
		protected void BindDataGrid()//BindDataGrid4CT
		{
			this.enableAddDataRow(true);
			this.DataGrid1.DataSource = this.wsdb.wmxeGetCargosDT(this.label_result_info);
			this.DataGrid1.DataBind();
			return;
		}
		///////////////
		protected void DoAddDataRow(object sender, System.EventArgs e)
		{
			//disable remote access in editing mode if backEndMode=0x00 must be allowed for future defaultport
			if (this.backEndMode==0)
				{this.wmxShowInfoAuth();return;}
			//-----
			if (IsAddDataRowValid())
			{
				// IsAddDataRowValid left the message table visible for validator output, so it is
				// hidden again once the input passes.
				this.HtmlTable2.Visible = false;
				// Every value is trimmed. tb1, tb4, tb7, tb10 and tb13 have commas changed to
				// dots, so "12,5" is sent as "12.5", and tb15 and tb16 are upper-cased.
				this.wsdb.wmxInsertDataRowCT(this.tb0.Text.Trim(), this.tb1.Text.Trim().Replace(',','.'), this.tb2.Text.Trim(), this.tb3.Text.Trim(), this.tb4.Text.Trim().Replace(',','.'), this.tb5.Text.Trim(), this.tb6.Text.Trim(), this.tb7.Text.Trim().Replace(',','.'), this.tb8.Text.Trim(), this.tb9.Text.Trim(), this.tb10.Text.Trim().Replace(',','.'), this.tb11.Text.Trim(), this.tb12.Text.Trim(), this.tb13.Text.Trim().Replace(',','.'), this.tb14.Text.Trim(), this.tb15.Text.Trim().ToUpper(), this.tb16.Text.Trim().ToUpper(), this.tb17.Text.Trim());
				// The boxes are cleared only after a valid insert. On invalid input the typed
				// values stay so they can be corrected.
				this.tb0.Text = "";
				this.tb1.Text = "";
				this.tb2.Text = "";
				this.tb3.Text = "";
				this.tb4.Text = "";
				this.tb5.Text = "";
				this.tb6.Text = "";
				this.tb7.Text = "";
				this.tb8.Text = "";
				this.tb9.Text = "";
				this.tb10.Text = "";
				this.tb11.Text = "";
				this.tb12.Text = "";
				this.tb13.Text = "";
				this.tb14.Text = "";
				this.tb15.Text = "";
				this.tb16.Text = "";
				this.tb17.Text = "";
				//--------
				this.BindDataGrid();
			}

			return;

		}

		/////////////////////////////// ***
		private bool IsAddDataRowValid()
		{
			// Clears the last message and shows the message table so that validator text placed
			// there is visible.
			this.reval5.Text = "";
			this.HtmlTable2.Visible = true;

			// The validators are run explicitly here. Only rfval1–rfval5 and reval1 decide the
			// result, and reval2–reval4 play no part.
			this.rfval1.Validate();
			this.rfval2.Validate();
			this.rfval3.Validate();
			this.rfval4.Validate();
			this.rfval5.Validate();
			this.reval1.Validate();

			//NOTE: por default Validator hace una expresion .Trim de la comparación
			return rfval1.IsValid && rfval2.IsValid && rfval3.IsValid && rfval4.IsValid && rfval5.IsValid && reval1.IsValid;
			//---
		}
		/////////////////////////////// ***
		private bool IsDeleteDataRowValid(String cargo)
		{
			// The caller trims the code, so " @ " is refused as well. Any other value, empty
			// included, counts as deletable.
			bool b_valido = false;
			if (!cargo.Equals("@"))
			{
				b_valido = true;
				this.HtmlTable2.Visible = false;
			}
			else
			{
				this.HtmlTable2.Visible = true;
				this.reval5.Text = "<font color=red><b>@</b> es un <b>código reservado</b> [tarifa default]</font>";
			}
			return b_valido;
		}
		/////////////////////////////// ***
		protected void DataGrid1_ItemCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			//disable remote access in editing mode if backEndMode=0x00 must be allowed for future defaultport
			if (this.backEndMode==0)
				{this.wmxShowInfoAuth();return;}
			//-----
			Literal ll;
			String cargo, cmd_name;

			//*IMP: compare commandName not CommandSource.ID
			switch (cmd_name = e.CommandName)
			{
				case "Delete":
					// Only "Delete" does anything here. The code comes from Literal lc0 of the
					// clicked row, and the grid is rebound whether or not the delete ran, so a
					// refused "@" shows its message above a refreshed grid.
					ll = (Literal)(e.Item.FindControl("lc0"));
					cargo = ll.Text.Trim();
					if (IsDeleteDataRowValid(cargo))
						this.wsdb.wmxDeleteDataRowCT(cargo);
					this.BindDataGrid();
					break;
			}

			return;
		}
		/////////////////////////////// *** sometimes inherits
		protected void enableAddDataRow(bool enable)//enableControls4Add
		{
			this.HtmlTable1.Visible = enable;
			return;
		}
		/////////////////////////////// ***
		protected void DataGrid1_EditCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)//4CT
		{
			//disable remote access in editing mode if backEndMode=0x00 must be allowed for future defaultport
			if (this.backEndMode==0)
				{this.wmxShowInfoAuth();return;}
			//-----
			this.HtmlTable1.Visible = false;
			this.HtmlTable2.Visible = false;
			// The edit index must be set before binding so the chosen row renders with its edit
			// template.
			this.DataGrid1.EditItemIndex = e.Item.ItemIndex;
			this.BindDataGrid();
			// BindDataGrid shows the add row again; it stays hidden while a row is edited
			this.enableAddDataRow(false);

			return;
		}
		/////////////////////////////// ***
		protected void DataGrid1_UpdateCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)//for CT
		{
			//disable remote access in editing mode if backEndMode=0x00 must be allowed for future defaultport
			if (this.backEndMode==0)
				{this.wmxShowInfoAuth();return;}
			//-----
			TextBox tc0 = (TextBox)(e.Item.FindControl("tc0"));
			TextBox tc1 = (TextBox)(e.Item.FindControl("tc1"));
			TextBox tc2 = (TextBox)(e.Item.FindControl("tc2"));
			TextBox tc3 = (TextBox)(e.Item.FindControl("tc3"));
			TextBox tc4 = (TextBox)(e.Item.FindControl("tc4"));
			TextBox tc5 = (TextBox)(e.Item.FindControl("tc5"));
			TextBox tc6 = (TextBox)(e.Item.FindControl("tc6"));
			TextBox tc7 = (TextBox)(e.Item.FindControl("tc7"));
			TextBox tc8 = (TextBox)(e.Item.FindControl("tc8"));
			TextBox tc9 = (TextBox)(e.Item.FindControl("tc9"));
			TextBox tc10 = (TextBox)(e.Item.FindControl("tc10"));
			TextBox tc11 = (TextBox)(e.Item.FindControl("tc11"));
			TextBox tc12 = (TextBox)(e.Item.FindControl("tc12"));
			TextBox tc13 = (TextBox)(e.Item.FindControl("tc13"));
			TextBox tc14 = (TextBox)(e.Item.FindControl("tc14"));
			TextBox tc15 = (TextBox)(e.Item.FindControl("tc15"));
			TextBox tc16 = (TextBox)(e.Item.FindControl("tc16"));
			TextBox tc17 = (TextBox)(e.Item.FindControl("tc17"));
			// This matches the normalisation in DoAddDataRow: the same five fields go from comma
			// to dot and the same two are upper-cased, so an updated row is sent in the same form
			// as an inserted one.
			String w1 = tc1.Text.Trim().Replace(',','.');
			String w4 = tc4.Text.Trim().Replace(',','.');
			String w7 = tc7.Text.Trim().Replace(',','.');
			String w10 = tc10.Text.Trim().Replace(',','.');
			String w13 = tc13.Text.Trim().Replace(',','.');
			String w15 = tc15.Text.Trim().ToUpper();
			String w16 = tc16.Text.Trim().ToUpper();

			// The arguments follow the same eighteen-field order as wmxInsertDataRowCT.
			this.wsdb.wmxUpdateDataRowCT(tc0.Text.Trim(), w1, tc2.Text.Trim(), tc3.Text.Trim(), w4, tc5.Text.Trim(), tc6.Text.Trim(), w7, tc8.Text.Trim(), tc9.Text.Trim(), w10, tc11.Text.Trim(), tc12.Text.Trim(), w13, tc14.Text.Trim(), w15, w16, tc17.Text.Trim());
			this.HtmlTable1.Visible = true;

			// Clearing the edit index before rebinding returns every row to its item template.
			this.DataGrid1.EditItemIndex = -1;
			this.BindDataGrid();

			return;
		}
		/////////////////////////////// ***
		protected void DataGrid1_CancelCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Cancel has no backEndMode check. It writes nothing; it only leaves edit mode and
			// shows the add form.
			this.HtmlTable1.Visible = true;
			this.DataGrid1.EditItemIndex = -1;
			this.BindDataGrid();
		}
	}
}

/*
 * An ASP.NET page that lists rows fetched through wmxeGetFeriadosDT in DataGrid1 and lets an
 * authorised user add, edit and delete them. OnInit sets backEndMode from the security environment
 * and then authorises. A denial or an exception forces the mode to 0, which makes every handler
 * but cancel show the not-authorised message instead of writing. The add form sends four values
 * (tb2, tb3, tb6, tb8), and the edit row sends the matching tc boxes. A delete identifies its row
 * by the pair of literals lc2 and lc3. After each change the grid is fetched and rebound, which
 * also shows the add form again.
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
	/// Summary description for EditFeriadosPage.
	/// </summary>
	public class EditFeriadosPage : System.Web.UI.Page
	{
		/// <summary>
		/// EditItemIndex picks the row that renders tc2, tc3, tc6 and tc8, and -1 means no row is
		/// being edited.
		/// </summary>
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
		/// <summary>
		/// Of tb0–tb8, only tb2, tb3, tb6 and tb8 are read or cleared by this page's code.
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
		protected System.Web.UI.WebControls.DropDownList dd_tb6;
		protected System.Web.UI.WebControls.DropDownList dd_tb7;
		/// <summary>
		/// Zero blocks add, delete, edit and update. OnInit recomputes it on every request.
		/// </summary>
		public int  backEndMode;
		public wsDatabaseWebService wsdb = new wsDatabaseWebService();

		/////////////////
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// SECURITY: 0 ** permanent REPORT mode ** [case-by-case] ** permanent ADMIN mode **
			//2011-06-28 ---------
			this.wmxSetBackEndMode(this.wsdb.wmxGetSecurityEnvironment().BackEndMode);
			// A failure in the authorisation step drops the mode to 0, shows the denial text and
			// sends the exception message back to the service.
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
		public ReportSecurityInfo wmxOnInitContext(EditFeriadosPage ths)
		{
			//SECURITY: initialize auth [case-by-case]
			ReportSecurityInfo rsec = this.wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());
			// On denial the grid stays unbound. Otherwise it is bound only on the first request,
			// and postbacks rely on view state until a handler rebinds it.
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
			// Hides the add form and the result label, and shows the not-authorised text in the
			// message table.
			this.HtmlTable1.Visible = false;
			this.label_result_info.Visible = false;
			this.reval5.Text = "<font color=red><i><b>Usuario no autorizado o sin nivel de permiso<br/>suficiente para realizar esta operación<br/></b></i></font>";
			this.HtmlTable2.Visible = true;
		
		}
		/// <summary>
		/// Re-fetches all rows on every call, passing label_result_info to the service, and
		/// re-shows the add form, which is why the edit handler hides the form afterwards.
		/// </summary>
		protected void BindDataGrid()
		{
			this.enableAddDataRow(true);
			this.DataGrid1.DataSource = this.wsdb.wmxeGetFeriadosDT(this.label_result_info);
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
				// Hides the message table that the validity check showed. Only tb8 is upper-cased;
				// the other values are just trimmed, with no comma-to-dot change.
				this.HtmlTable2.Visible = false;
				this.wsdb.wmxInsertDataRowFR(this.tb2.Text.Trim(), this.tb3.Text.Trim(), this.tb6.Text.Trim(), this.tb8.Text.Trim().ToUpper());
				// The inputs are cleared only after a valid insert, so rejected values stay for
				// correction.
				this.tb2.Text = "";
				this.tb3.Text = "";
				this.tb6.Text = "";
				this.tb8.Text = "";
				//--------
				this.BindDataGrid();
			}

			return;

		}

		/////////////////////////////// ***
		private bool IsAddDataRowValid()
		{
			// Shows the message table so validator text is visible. The caller hides it again on
			// success.
			this.reval5.Text = "";
			this.HtmlTable2.Visible = true;

			// Only rfval3–rfval5 and reval1 are checked. rfval1, rfval2 and reval2–reval4 play no
			// part in the result.
			this.rfval3.Validate();
			this.rfval4.Validate();
			this.rfval5.Validate();
			this.reval1.Validate();

			return rfval3.IsValid && rfval4.IsValid && rfval5.IsValid && reval1.IsValid;
			//---
		}
		/////////////////////////////// ***
		private bool IsDeleteDataRowValid(String dd)
		{
			bool b_valido = false;
			// Only the exact trimmed value "@" is refused, and an empty value passes.
			if (!dd.Equals("@"))
			{
				b_valido = true;
				this.HtmlTable2.Visible = false;
			}
			else
			{
				this.HtmlTable2.Visible = true;
				this.reval5.Text = "<font color=red><b>@</b> es un <b>código reservado</b> [default]</font>";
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
			Literal l1, l2;
			String date, month, cmd_name;

			//*IMP: compare commandName not CommandSource.ID
			switch (cmd_name = e.CommandName)
			{
				case "Delete":
					// The delete call needs both the day from lc2 and the month (mm) from lc3,
					// but the reserved "@" check looks at the date only.
					l1 = (Literal)(e.Item.FindControl("lc2"));
					l2 = (Literal)(e.Item.FindControl("lc3"));
					date = l1.Text.Trim();
					month = l2.Text.Trim();
					// Rebinding runs whether or not the delete happened, so a refused "@" shows
					// its message beside a refreshed grid.
					if (IsDeleteDataRowValid(date))
						this.wsdb.wmxDeleteDataRowFR(date,month);
					this.BindDataGrid();
					break;
			}

			return;
		}
		/////////////////////////////// ***
		protected void enableAddDataRow(bool enable)
		{
			this.HtmlTable1.Visible = enable;
			return;
		}
		/////////////////////////////// ***
		protected void DataGrid1_EditCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			//disable remote access in editing mode if backEndMode=0x00 must be allowed for future defaultport
			if (this.backEndMode==0)
				{this.wmxShowInfoAuth();return;}
			//-----
			this.HtmlTable1.Visible = false;
			this.HtmlTable2.Visible = false;
			// Set before binding so the chosen row renders its edit template.
			this.DataGrid1.EditItemIndex = e.Item.ItemIndex;
			this.BindDataGrid();
			// BindDataGrid shows the add row again; it stays hidden while a row is edited
			this.enableAddDataRow(false);

			return;
		}
		/////////////////////////////// ***
		protected void DataGrid1_UpdateCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			//disable remote access in editing mode if backEndMode=0x00 must be allowed for future defaultport
			if (this.backEndMode==0)
				{this.wmxShowInfoAuth();return;}
			//-----
			TextBox tc2 = (TextBox)(e.Item.FindControl("tc2"));
			TextBox tc3 = (TextBox)(e.Item.FindControl("tc3"));
			TextBox tc6 = (TextBox)(e.Item.FindControl("tc6"));
			TextBox tc8 = (TextBox)(e.Item.FindControl("tc8"));

			// The update sends the same four fields as the insert, with tc8 upper-cased to match.
			this.wsdb.wmxUpdateDataRowFR(tc2.Text.Trim(), tc3.Text.Trim(), tc6.Text.Trim(), tc8.Text.Trim().ToUpper());
			this.HtmlTable1.Visible = true;

			// Cleared before rebinding so that every row returns to its item template.
			this.DataGrid1.EditItemIndex = -1;
			this.BindDataGrid();

			return;
		}
		/////////////////////////////// ***
		protected void DataGrid1_CancelCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Cancel has no backEndMode check and writes nothing.
			this.HtmlTable1.Visible = true;
			this.DataGrid1.EditItemIndex = -1;
			this.BindDataGrid();
		}
	}
}

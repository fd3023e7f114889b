/*
 * Edits a table of rows shown in DataGrid1 through web-service calls. There is a nine-field add
 * form in HtmlTable1, an inline edit that sends five fields, and a delete that refuses the key
 * "@". OnInit stores the back-end mode from the service and runs the authorization check. A
 * refusal or an exception sets the mode to 0, which blocks every writing handler and shows the
 * message in reval5 inside HtmlTable2. Each change is followed by a rebind, and binding re-shows
 * the add form.
 */
using System;
using System.Data.SqlClient;

using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.Xsl;
using System.Xml.XPath;

using WSClassLibrary;

namespace EvvaTia {
	public class EditDestinosNacPage : System.Web.UI.Page {

    /// <summary>
    /// Zero blocks the add, delete, edit and update handlers. The value comes from the security
    /// environment in OnInit and is reset to zero when authorization is refused or throws.
    /// </summary>
    public int backEndMode;
		public wsDatabaseWebService wsdb = new wsDatabaseWebService();

		protected DataGrid DataGrid1;
		protected HtmlTable HtmlTable1, HtmlTable2;
		protected Label reval5;
		protected Label label_result_info;
		protected RequiredFieldValidator rfval1, rfval2, rfval3, rfval4, rfval5;
		protected RegularExpressionValidator reval1, reval2, reval3, reval4;
		protected TextBox tb0, tb1, tb2, tb3, tb4, tb5, tb6, tb7, tb8;
  	protected DropDownList dd_tb4;

    protected override void OnInit(EventArgs e) {
      base.OnInit(e);
      // ========= Set global BackEnd mode
      this.wmxSetBackEndMode( wsdb.wmxGetSecurityEnvironment().BackEndMode );
      // ========= end set
      try {
        this.wmxOnInitContext(this);      
      } catch( Exception ex ) { 
        // Whatever goes wrong during the authorization step, such as a page header that is
        // missing, leaves the page in the same blocked state as a refusal.
        this.wmxSetBackEndMode( 0 );
        this.wmxShowInfoAuth();
			  this.wsdb.wmxBackEndResponseSecurityInfo(false, ex.Message, null);
      }
    }
    public void wmxSetBackEndMode(int mode) {
      this.backEndMode = mode;
    }
		public ReportSecurityInfo wmxOnInitContext(EditDestinosNacPage ths) {
			ReportSecurityInfo rsi = this.wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());
      if( rsi.b_allowed == false ) { 
        ths.wmxSetBackEndMode( 0 );
        ths.wmxShowInfoAuth();
        return rsi; 
      }      

      // The grid is bound only on the first request. On postbacks it comes from view state until a
      // handler changes data and rebinds.
      if( !ths.Page.IsPostBack ) { ths.BindDataGrid(); }
      return rsi;
    }
    public void wmxShowInfoAuth() {
		  this.HtmlTable1.Visible = false;
			this.label_result_info.Visible = false;
		  this.reval5.Text = 
        "<font color=red>"+
			  "<i><b>Usuario no autorizado o sin nivel de permiso<br/>suficiente para realizar esta operación<br/></b></i>"+
			  "</font>";
      this.HtmlTable2.Visible = true;
		}

		protected void BindDataGrid() {
      
		  // The add form becomes visible on every bind, so the edit command hides it after
		  // binding.
		  this.enableAddDataRow(true);
      DataGrid1.DataSource = this.wsdb.wmxeGetDestNacDT(this.label_result_info);
      DataGrid1.DataBind();
    }

		protected void DoAddDataRow(Object sender, EventArgs e) {

      // AUTH BackEndMode
      if( backEndMode==0 ) {
        this.wmxShowInfoAuth(); 
        return; 
      } 
	    // HtmlTable2 is hidden only when validation passes, so messages from failing validators
	    // remain visible.
	    if (this.IsAddDataRowValid()) {
        this.HtmlTable2.Visible = false;
		    // All nine fields, tb0 through tb8, are trimmed, and none is upper-cased, so case is
		    // stored as typed.
		    this.wsdb.wmxInsertDataRowDN(
          tb0.Text.Trim(),tb1.Text.Trim(),tb2.Text.Trim(),tb3.Text.Trim(),tb4.Text.Trim(),tb5.Text.Trim(),tb6.Text.Trim(),tb7.Text.Trim(),tb8.Text.Trim() );
        // The form is cleared only after the insert, so a failed validation keeps the user's
        // input.
        this.tb0.Text="";
        this.tb1.Text="";
        this.tb2.Text="";
        this.tb3.Text="";
        this.tb4.Text="";
        this.tb5.Text="";
		    this.tb6.Text="";
		    this.tb7.Text="";
		    this.tb8.Text="";

		    this.BindDataGrid();
	    }
	  }

	  private bool IsAddDataRowValid() {
      
			this.reval5.Text="";
			this.HtmlTable2.Visible = true;
      
			// Only rfval1 to rfval4 and reval1 are checked, so the remaining add fields are not
			// validated here. Each runs before the && chain, so every failing validator shows its
			// message.
			this.rfval1.Validate();
			this.rfval2.Validate();
	    this.rfval3.Validate();
	    this.rfval4.Validate();
	    this.reval1.Validate();
	    
			return 
	           this.rfval1.IsValid && 
	           this.rfval2.IsValid && 
	           this.rfval3.IsValid && 
	           this.rfval4.IsValid && 
             this.reval1.IsValid;
	  }

    private bool IsDeleteDataRowValid(string carac) {
			
			bool result = false;
			// The key must differ from "@" exactly and case-sensitively after the caller's trim,
			// so " @" is refused while "a@" goes to the service.
			if( !carac.Equals("@") ) { 
			  result = true;
			  this.HtmlTable2.Visible = false;
			} else { 
			  this.HtmlTable2.Visible = true;
			  this.reval5.Text = "<font color=red><b>@</b> es un <b>código reservado</b> [tarifa default]</font>"; }
			
			return result;
	  }
    protected void DataGrid1_ItemCommand(Object sender, DataGridCommandEventArgs e) {
      // AUTH BackEndMode
      if( backEndMode==0 ) {
        this.wmxShowInfoAuth(); 
        return; 
      } 
      string cmdname, str;
      Literal lc2;
      switch (cmdname = e.CommandName) {
        case "Delete" : 
		      lc2 = (Literal)e.Item.FindControl("lc2"); 
	        str = lc2.Text.Trim();
	        if( IsDeleteDataRowValid(str) ) { 
		        this.wsdb.wmxDeleteDataRowDN(str); 
	        }
		      // The grid is rebound even when deletion was refused, so the "@" row stays listed
		      // beside the message.
		      this.BindDataGrid();
		      break;
	    }
	  }
	  protected void enableAddDataRow(bool enable) { this.HtmlTable1.Visible = enable; }

	  protected void DataGrid1_EditCommand(Object sender, DataGridCommandEventArgs e) {
      // AUTH BackEndMode
      if( backEndMode==0 ) {
        this.wmxShowInfoAuth(); 
        return; 
      } 
	    this.HtmlTable1.Visible = false;
  		this.HtmlTable2.Visible = false;
  		// The index is set before binding so the selected row renders with its edit controls.
  		DataGrid1.EditItemIndex=e.Item.ItemIndex;
  		BindDataGrid();
  		this.enableAddDataRow(false); // BindDataGrid shows the add row again
	  }

	  protected void DataGrid1_UpdateCommand(Object sender, DataGridCommandEventArgs e) {
      // AUTH BackEndMode
      if( backEndMode==0 ) {
        this.wmxShowInfoAuth(); 
        return; 
      } 
  		
  		// Update sends only tc0 to tc4, five of the nine fields the add form takes. Like the add,
  		// it trims and never upper-cases.
  		TextBox tc0 = (TextBox)e.Item.FindControl("tc0");
  		TextBox tc1 = (TextBox)e.Item.FindControl("tc1");
  		TextBox tc2 = (TextBox)e.Item.FindControl("tc2");
  		TextBox tc3 = (TextBox)e.Item.FindControl("tc3");
  		TextBox tc4 = (TextBox)e.Item.FindControl("tc4");

		  this.wsdb.wmxUpdateDataRowDN(
        tc0.Text.Trim(),tc1.Text.Trim(),tc2.Text.Trim(),tc3.Text.Trim(),tc4.Text.Trim() );
		  
			this.HtmlTable1.Visible = true;
  		DataGrid1.EditItemIndex=-1;
  		this.BindDataGrid();
	  }

	  protected void DataGrid1_CancelCommand(Object sender, DataGridCommandEventArgs e) {
	    // There is no mode check here: cancel performs no service write, it just leaves edit mode
	    // and rebinds.
	    this.HtmlTable1.Visible = true;
  		DataGrid1.EditItemIndex=-1;
  		this.BindDataGrid();
	  }
  }
}

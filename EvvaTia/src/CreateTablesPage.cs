/*
 * Shows a province list on the first request, reloads the city list whenever the chosen province
 * changes, and turns a click on either button into a redirect. The redirect goes to one of two
 * pages, with a query string holding func, province, city and the button caption. OnInit first
 * reads the back-end mode from the web service and then runs the authorization check. A refused
 * check, or any exception during it, sets the mode to 0 and swaps the form for the message table.
 * submit_Click will not redirect while the mode is 0.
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
	public class CreateTablesPage : System.Web.UI.Page {

    /// <summary>
    /// Zero makes submit_Click show the authorization message instead of redirecting. OnInit sets
    /// it before any postback event handler runs.
    /// </summary>
    public int backEndMode;
		public wsDatabaseWebService wsdb = new wsDatabaseWebService();

		protected DataGrid DataGrid1;
		protected HtmlTable HtmlTable1, HtmlTable2;
		protected Label reval5, error_session_info;
		protected RequiredFieldValidator rfval1, rfval2, rfval3;
		protected RegularExpressionValidator reval1, reval2, reval3, reval4;
		protected TextBox tbCode, tbTier, tbCost, tbTime, tbDesc;
		protected DropDownList provincia, ciudad;
		protected HtmlInputControl func;
		protected Button Button1, Button2;
		
    protected override void OnInit(EventArgs e) {
      base.OnInit(e);
      // ========= Set global BackEnd mode
      this.wmxSetBackEndMode( wsdb.wmxGetSecurityEnvironment().BackEndMode );
      // ========= end set
      try {
        this.wmxOnInitContext(this);      
      } catch( Exception ex ) { 
        // Any exception from the authorization step lands here, so the page ends in the same
        // blocked state as a refused check, and the exception text is handed to the service.
        this.wmxSetBackEndMode( 0 );
        this.wmxShowInfoAuth();
			  this.wsdb.wmxBackEndResponseSecurityInfo(false, ex.Message, null);
      }
    }
    public void wmxSetBackEndMode(int mode) {
      this.backEndMode = mode;
    }
		public ReportSecurityInfo wmxOnInitContext(CreateTablesPage ths) {
			ReportSecurityInfo rsi = this.wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());
      if( rsi.b_allowed == false ) { 
        ths.wmxSetBackEndMode( 0 );
        ths.wmxShowInfoAuth();
        return rsi; 
      }      
      // Provinces bind only on the first request. On postbacks the list keeps its items from view
      // state, and rebinding would lose the user's selection.
      if( !ths.Page.IsPostBack ) { ths.BindDataControls(); }
      return rsi;
    }
    public void wmxShowInfoAuth() {
		  string str=
        "<font color=red>"+
			  "<i><b>Usuario no autorizado o sin nivel de permiso<br/>suficiente para realizar esta operación<br/></b></i>"+
			  "</font>";
		  this.HtmlTable1.Visible = false;
      this.HtmlTable2.Visible = true;
		  this.error_session_info.Text = str;    
		}

		// Load provincias dropdown list

		protected void BindDataControls() {
		  
		  this.provincia.DataSource = this.wsdb.wmxGetProvinciasDataTable();
      this.provincia.DataBind();
    }

		public void OnChangedProvincia(Object sender, EventArgs e) { 
			
			// Text of a list control is its selected value, so the cities are fetched for
			// whichever province is chosen at postback time.
			string prov = this.provincia.Text;
			this.ciudad.DataSource = this.wsdb.wmxGetCiudadesByProvDataTable(prov);
      this.ciudad.DataBind();
    } 

		public void Button1_Click(Object sender, EventArgs e) {
      this.submit_Click(1);
	  }
		public void Button2_Click(Object sender, EventArgs e) {
      this.submit_Click(2);
	  }
		public void submit_Click(int dest) {
      // AUTH BackEndMode
      if( backEndMode==0 ) {
        this.wmxShowInfoAuth(); 
        return; 
      } 

			Response.Write(dest.ToString()+"<br/>");
			string func  = "?func="+this.func.Value;
			string prov  = "&provincia="+HttpUtility.UrlEncode(this.provincia.Text);
			string ciud  = "&ciudad="+HttpUtility.UrlEncode(this.ciudad.Text);
			string button = "";
			string uri = "";
			
			// Value 1 picks cdxcfg51.aspx with Button1's caption; any other value, including 2,
			// picks cdxcfg52.aspx with Button2's caption.
			if(dest==1) { 
			  uri = "cdxcfg51.aspx";
		    button = "&submit="+this.Button1.Text;
      } else { 
				uri = "cdxcfg52.aspx";
	      button = "&submit="+this.Button2.Text;
	    }
			
      // Example: dest 1, province "San Luis" and city "Villa Mercedes" give
      // cdxcfg51.aspx?func=<func value>&provincia=San+Luis&ciudad=Villa+Mercedes&submit=<Button1
      // caption>.
      string url = uri+func+prov+ciud+button;
			Response.Redirect(url);
	  }

  }
}

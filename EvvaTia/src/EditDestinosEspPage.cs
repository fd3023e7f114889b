using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;


namespace EvvaTia
{
// wms exact interface for db usage
 
public class EditDestinosEspPage : System.Web.UI.Page
{
    /// <summary>
    /// 0 blocks the add, edit, update and delete handlers on this page; any other value lets them
    /// run.
    /// </summary>
    public int backEndMode;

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
    protected System.Web.UI.WebControls.DropDownList dd_tb4;

    /// <summary>
    /// Created with the page object, so it is ready before OnInit makes the security calls.
    /// </summary>
    public WSClassLibrary.wsDatabaseWebService wsdb = new WSClassLibrary.wsDatabaseWebService();

    #region SISTEMA_CODE


    override protected void OnInit(EventArgs e)
    {
        base.OnInit(e);

        // The environment mode is only a starting value; a denied or failed page check below
        // forces it to 0. This call sits outside the try, so an exception here does not become the
        // denial view.
        wmxSetBackEndMode(wsdb.wmxGetSecurityEnvironment().BackEndMode);
        try
        {
            wmxOnInitContext(this);
        }
        catch (Exception ex)
        {
            wmxSetBackEndMode(0);
            wmxShowInfoAuth();
            // The service gets a false result with the exception text; the page itself shows only
            // the fixed denial text.
            wsdb.wmxBackEndResponseSecurityInfo(false,ex.Message,null);
        }//end of catch
    }//end of OnInit

    //******************************************
    public void wmxSetBackEndMode(int mode)
    {
        this.backEndMode = mode;
    }//end of wmxSetBackEndMode

    //******************************************
    // page is bound here
    public WSClassLibrary.ReportSecurityInfo wmxOnInitContext(EditDestinosEspPage ths)
    {
        // The check is keyed by the string form of the header's naming container. Without a
        // server-side head element Header is null, this line throws, and OnInit falls back to mode
        // 0.
        WSClassLibrary.ReportSecurityInfo si
            = wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());
        if (!si.b_allowed)
        {
            ths.wmxSetBackEndMode(0);
            ths.wmxShowInfoAuth();
            return si;
        }//end of if not allowed

        // Rows load only on the first request; postbacks keep the grid from view state, and each
        // handler rebinds after it changes something.
        if (!ths.Page.IsPostBack)
        {
            ths.BindDataGrid();
        }//end of not postback
        //***
        return si;
    }//end of wmxOnInitContext

    //******************************************
    public void wmxShowInfoAuth()
    {
        // Hides the add row and the result label, and replaces any message in reval5 with the
        // denial text shown through HtmlTable2.
        this.HtmlTable1.Visible = false;
        this.label_result_info.Visible = false;
        this.reval5.Text = 

"<font color=red><i><b>Usuario no autorizado o sin nivel de permiso" +
"<br/>suficiente para realizar esta operación" +
"<br/></b></i></font>"
        ;        
        this.HtmlTable2.Visible = true;
    }//end of wmxShowInfoAuth

    #endregion SISTEMA_CODE

    //******************************************
    protected void BindDataGrid()
    {
        // Shows the add row again on every call, so a caller that wants it hidden must hide it
        // after binding.
        this.enableAddDataRow(true);
        this.DataGrid1.DataSource =
            this.wsdb.wmxeGetDestEspDT(this.label_result_info);
        this.DataGrid1.DataBind();
    }//end of BindDataGrid

    //******************************************
    protected void DoAddDataRow(Object sender, EventArgs e)
    {
        if (this.backEndMode == 0)
        {//*** ACCESS DENIED, CLEAR EDIT MODE AND END OPERATION
            this.wmxShowInfoAuth();//***
            return;
        }// end of if  access denied
        //*****************************************************************

        if (this.IsAddDataRowValid())
        {//***

            this.HtmlTable2.Visible = false;
            // Only tb2, tb3, tb4, tb6 and tb8 are sent, all trimmed, and only tb8 is upper-cased.
            // tb5, tb7 and the dropdown are not read.
            this.wsdb.wmxInsertDataRowDE(
                this.tb2.Text.Trim(), //full title
                this.tb3.Text.Trim(), //short title
                this.tb4.Text.Trim(), //country code 

                this.tb6.Text.Trim(), //tpl origin code

                this.tb8.Text.Trim().ToUpper() //destino especial cod
                );
            // Emptied only after the insert returns, so a throwing insert keeps the entered
            // values.
            this.tb2.Text ="";//full title
            this.tb3.Text ="";//short title
            this.tb4.Text ="";//country code 
            this.tb6.Text ="";//tpl origin code
            this.tb8.Text ="";//destino especial cod        

            this.BindDataGrid();
        }//end of is add data row valid

    }//end of DoAddDataRow

    //******************************************
    private bool IsAddDataRowValid()
    {
        // Clears earlier text and shows HtmlTable2 so validator messages placed there are visible.
        this.reval5.Text = "";//safe clear
        this.HtmlTable2.Visible = true;//safe
        this.rfval3.Validate();//full title
        this.rfval4.Validate();//short title
        this.rfval5.Validate();//country code
        this.reval1.Validate();//country code
        // Every Validate call runs before this chain, so each failing validator shows its message
        // even though && stops at the first false.
        return
            this.rfval3.IsValid &&//full title
            this.rfval4.IsValid &&//short title
            this.rfval5.IsValid &&//country code
            this.reval1.IsValid//country code
            ;//end of return
    }//end of IsAddDataRowValid

    //******************************************
    private bool IsDeleteDataRowValid(string carac)
    {
        bool b = false;
        // Exact, case-sensitive match on the trimmed code; an empty code is not "@" and passes.
        if (!carac.Equals("@"))
        {
            b = true;//valid
            this.HtmlTable2.Visible = false;//HIDE INFO
        }
        else
        {//is reserved word code @
            this.HtmlTable2.Visible = true;
            this.reval5.Text =
                "<font color=red><b>@</b> es un <b>código reservado</b> [tarifa default]</font>";
        }//end of is reserved word code @
        return b;
    }//end of IsDeleteDataRowValid
    

    //******************************************
    protected void DataGrid1_ItemCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        if (this.backEndMode == 0)
        {//*** ACCESS DENIED, CLEAR EDIT MODE AND END OPERATION
            this.wmxShowInfoAuth();//***
            return;
        }// end of if  access denied
        //*****************************************************************
        switch (e.CommandName)
        {
            case "Delete":
                {
                    // If the row has no lc2, FindControl returns null and the Text read throws.
                    System.Web.UI.WebControls.Literal lc2 = (System.Web.UI.WebControls.Literal)e.Item.FindControl("lc2");
                    string x = lc2.Text.Trim();//cod                    
                    if (this.IsDeleteDataRowValid(x))
                    {
                        this.wsdb.wmxDeleteDataRowDE(//***
                            x);//***
                    } //end of if is delete data row valid
                    // Rebinds even when the delete is refused, so the message shows over a current
                    // list.
                    this.BindDataGrid();
                    break;
                }//end of if delete

        }//switch
    }//end of DataGrid1_ItemCommand

    //******************************************
    protected void enableAddDataRow(bool enable)
    {
        this.HtmlTable1.Visible = enable;
    }//end of enableAddDataRow

    //******************************************
    protected void DataGrid1_EditCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        if (this.backEndMode == 0)
        {//*** ACCESS DENIED, CLEAR EDIT MODE AND END OPERATION
            this.wmxShowInfoAuth();//***
            return;
        }// end of if  access denied
        //*****************************************************************

        this.HtmlTable1.Visible = false;
        this.HtmlTable2.Visible = false;
        // Set before the rebind, since the edit template renders only on DataBind.
        this.DataGrid1.EditItemIndex = e.Item.ItemIndex;
        this.BindDataGrid();
        this.enableAddDataRow(false);//BindDataGrid shows the add row again
    }//end of DataGrid1_EditCommand

    //******************************************
    protected void DataGrid1_UpdateCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        if (this.backEndMode == 0)
        {//*** ACCESS DENIED, CLEAR EDIT MODE AND END OPERATION
            this.wmxShowInfoAuth();//***
            return;
        }// end of if  access denied
        //*****************************************************************

        System.Web.UI.WebControls.TextBox tc2 =
            (System.Web.UI.WebControls.TextBox)e.Item.FindControl("tc2");
        System.Web.UI.WebControls.TextBox tc3 =
            (System.Web.UI.WebControls.TextBox)e.Item.FindControl("tc3");
        System.Web.UI.WebControls.TextBox tc4 =
            (System.Web.UI.WebControls.TextBox)e.Item.FindControl("tc4");

        //tpl origin
        System.Web.UI.WebControls.TextBox tc6 =
            (System.Web.UI.WebControls.TextBox)e.Item.FindControl("tc6");

        //origen especial cod
        System.Web.UI.WebControls.TextBox tc8 =
            (System.Web.UI.WebControls.TextBox)e.Item.FindControl("tc8");



        // Normalized as on insert: all trimmed, only tc8 upper-cased. tc5 and tc7 are not read.
        this.wsdb.wmxUpdateDataRowDE(
            tc2.Text.Trim(),//full title
            tc3.Text.Trim(),//short title
            tc4.Text.Trim(),//country code            
            tc6.Text.Trim(),//tpl origin code            
            tc8.Text.Trim().ToUpper()//codigo esoecial origen            
            );

        this.HtmlTable1.Visible = true;		//enable add data row
        // Leaving edit mode before the rebind turns the row back to read-only.
        this.DataGrid1.EditItemIndex = -1;
        this.BindDataGrid();
    }//end of DataGrid1_UpdateCommand

    //******************************************
    protected void DataGrid1_CancelCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        // Cancel writes nothing; it only leaves edit mode and reloads the rows, which also shows
        // the add row again.
        this.HtmlTable1.Visible = true;		//enable add data row
        this.DataGrid1.EditItemIndex = -1;
        this.BindDataGrid();
    }//end of DataGrid1_CancelCommand

    //*******************************************
}//end of class
}

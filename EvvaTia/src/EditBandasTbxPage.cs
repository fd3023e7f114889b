using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;


namespace EvvaTia
{
// wms exact interface for db usage
 
public class EditBandasTbxPage : System.Web.UI.Page
{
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
    protected System.Web.UI.WebControls.TextBox tb9;
    protected System.Web.UI.WebControls.TextBox tb10;
    protected System.Web.UI.WebControls.TextBox tb11;
    protected System.Web.UI.WebControls.TextBox tb12;
    protected System.Web.UI.WebControls.DropDownList dd_tb6;
    protected System.Web.UI.WebControls.DropDownList dd_tb7;

    public WSClassLibrary.wsDatabaseWebService wsdb = new WSClassLibrary.wsDatabaseWebService();

    #region SISTEMA_CODE


    override protected void OnInit(EventArgs e)
    {
        base.OnInit(e);

        wmxSetBackEndMode(wsdb.wmxGetSecurityEnvironment().BackEndMode);
        try
        {
            wmxOnInitContext(this);
        }
        catch (Exception ex)
        {
            wmxSetBackEndMode(0);
            wmxShowInfoAuth();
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
    public WSClassLibrary.ReportSecurityInfo wmxOnInitContext(EditBandasTbxPage ths)
    {
        WSClassLibrary.ReportSecurityInfo si
            = wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());
        if (!si.b_allowed)
        {
            ths.wmxSetBackEndMode(0);
            ths.wmxShowInfoAuth();
            return si;
        }//end of if not allowed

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
        this.enableAddDataRow(true);

        this.DataGrid1.DataSource =
            this.wsdb.wmxeGetBandasDTX(this.label_result_info);
        this.DataGrid1.DataBind();

        //this control must be bound on page interface
        //also bind source is ascii words, not wmx codes
        //so use this method that gets the values and places on drop down
        //--------------------------------
        this.dd_tb6.DataSource = this.wsdb.wmxGetDropDownDataTable("bh_tipo");
        this.dd_tb6.DataBind();

        //--------------------------------
        this.dd_tb7.DataSource = this.wsdb.wmxGetDropDownDataTable("bh_aplica");
        this.dd_tb7.DataBind();
        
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

            string ddbhtipo = this.dd_tb6.SelectedValue.Trim();//tipo
            string ddaplica = this.dd_tb7.SelectedValue.Trim();//aplica

            //other stuf
            string clascode = this.tb8.Text.Trim().ToUpper();
            if (clascode.Length > 4) clascode = clascode.Substring(0, 4);
            string tbh_owner = this.tb9.Text.Trim();
            string tbh_lang = this.tb10.Text.Trim();
            string tbh_sbdb = this.tb11.Text.Trim();
            string tbh_wadb = this.tb12.Text.Trim();


            //call wms
            this.wsdb.wmxInsertDataRowBHX(
                this.tb2.Text.Trim(), //full title
                this.tb4.Text.Trim(), //format type                
                this.tb5.Text.Trim(), //clasif_des             
                ddbhtipo,   //bh_tipo                
                ddaplica,   //aplica                
                clascode,   //clasif_cod
                tbh_owner,  //cmxo
                tbh_lang,   //cmxl
                tbh_sbdb,   //cmxs
                tbh_wadb    //cmxi
                );//end of insert data row BH

            this.tb2.Text = "";
            this.tb4.Text = "";
            this.tb5.Text = "";
            this.tb8.Text = "";
            this.tb9.Text = "";
            this.tb10.Text = "";
            this.tb11.Text = "";
            this.tb12.Text = "";

            this.BindDataGrid();
        }//end of is add data row valid

    }//end of DoAddDataRow

    //******************************************
    private bool IsAddDataRowValid()
    {
        this.reval5.Text = "";//safe clear
        this.HtmlTable2.Visible = true;//safe
        this.rfval3.Validate();//full title
        this.rfval4.Validate();//format type
        this.rfval5.Validate();//clasif desc
        this.reval1.Validate();//filename
        return
            this.rfval3.IsValid &&//full title
            this.rfval4.IsValid &&//format type
            this.rfval5.IsValid &&//clasif desc
            this.reval1.IsValid//filename
            ;//end of return
    }//end of IsAddDataRowValid

    //******************************************
    private bool IsDeleteDataRowValid(string tbh)
    {
        bool b = false;
        if (!tbh.Equals("@"))
        {
            b = true;//valid
            this.HtmlTable2.Visible = false;//HIDE INFO
        }
        else
        {//is reserved word code @
            this.HtmlTable2.Visible = true;
            this.reval5.Text =
                "<font color=red><b>@</b> es un <b>código reservado</b> [default]</font>";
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
                    System.Web.UI.WebControls.Literal lc2 = (System.Web.UI.WebControls.Literal)e.Item.FindControl("lc2");
                    System.Web.UI.WebControls.Literal lc3 = (System.Web.UI.WebControls.Literal)e.Item.FindControl("lc3");
                    string x = lc2.Text.Trim();//tbh
                    string y = lc3.Text.Trim();//lang
                    if (this.IsDeleteDataRowValid(x))
                    {
                        this.wsdb.wmxDeleteDataRowBHX(//***
                            x,y);//***
                    } //end of if is delete data row valid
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
         System.Web.UI.WebControls.TextBox tc5 =
            (System.Web.UI.WebControls.TextBox)e.Item.FindControl("tc5");
         System.Web.UI.WebControls.TextBox tc6 =
            (System.Web.UI.WebControls.TextBox)e.Item.FindControl("tc6");
         System.Web.UI.WebControls.TextBox tc8 =
            (System.Web.UI.WebControls.TextBox)e.Item.FindControl("tc8");
         System.Web.UI.WebControls.TextBox tc9  =
            (System.Web.UI.WebControls.TextBox)e.Item.FindControl("tc9");
         System.Web.UI.WebControls.TextBox tc10 =
            (System.Web.UI.WebControls.TextBox)e.Item.FindControl("tc10");
         System.Web.UI.WebControls.TextBox tc11  =
            (System.Web.UI.WebControls.TextBox)e.Item.FindControl("tc11");
         System.Web.UI.WebControls.TextBox tc12 =
            (System.Web.UI.WebControls.TextBox)e.Item.FindControl("tc12");


        //adjust clasif_cod
        string s_aux = tc8.Text.Trim().ToUpper();
        if (s_aux.Length > 4) s_aux = s_aux.Substring(0, 4);

        //adjust all cmxX
        string s_aux_cmxo = tc9.Text.Trim();
        string s_aux_cmxl = tc10.Text.Trim();
        string s_aux_cmxs = tc11.Text.Trim();
        string s_aux_cmxi = tc12.Text.Trim();

        this.wsdb.wmxUpdateDataRowBHX(
            tc2.Text.Trim(),//full title
            tc3.Text.Trim(),//format type
            tc4.Text.Trim(),//clasif_des
            tc5.Text.Trim(),//bh_tipo
            tc6.Text.Trim().ToUpper(),//aplica
            s_aux ,         //clasif_cod
            s_aux_cmxo,     //tbhowner
            s_aux_cmxl,     //tbhlang
            s_aux_cmxs,     //tbhsbdb
            s_aux_cmxi      //tbhwadb
            );

        this.HtmlTable1.Visible = true;		//enable add data row
        this.DataGrid1.EditItemIndex = -1;
        this.BindDataGrid();
    }//end of DataGrid1_UpdateCommand

    //******************************************
    protected void DataGrid1_CancelCommand(object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        this.HtmlTable1.Visible = true;		//enable add data row
        this.DataGrid1.EditItemIndex = -1;
        this.BindDataGrid();
    }//end of DataGrid1_CancelCommand

    //*******************************************
}//end of class
}

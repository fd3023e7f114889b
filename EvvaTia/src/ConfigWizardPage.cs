/*
 * An ASP.NET Web Forms page turns a small set of wizard inputs into as many as 36 data rows and
 * writes them through the wsdb web service. During OnInit it takes the back-end mode from the
 * security environment. wmxOnInitContext then asks the service whether the page's location is
 * allowed. A denial or an exception sets the mode to 0 and shows the unauthorized message. On
 * submit, DoAddDataRow walks 12 indices by 3 kinds of row. For each pair, copyFromWizardFields
 * fills tb0..tb17, IsAddDataRowValid runs the validators, and each row that passes is deleted and
 * re-inserted under its key. The tb boxes are shared scratch state, so copy, validate, insert and
 * clear must run in that order for each row.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Security.Principal;

using WSClassLibrary;


namespace EvvaTia
{
	/// <summary>
	/// Page state lives in protected control fields plus backEndMode. backEndMode is set during
	/// init and read later in the same request by the click handler.
	/// </summary>
	public class ConfigWizardPage : System.Web.UI.Page
	{
	  protected System.Web.UI.WebControls.DataGrid DataGrid1;
	  /// <summary>
	  /// HtmlTable1 and HtmlTable3 are always switched together: enableAddDataRow shows or hides
	  /// both, and wmxShowInfoAuth hides both.
	  /// </summary>
	  protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;	// reg
	  /// <summary>
	  /// HtmlTable2 is made visible by wmxShowInfoAuth and at the start of every validation call.
	  /// DoAddDataRow hides it again right after a row passes.
	  /// </summary>
	  protected System.Web.UI.HtmlControls.HtmlTable HtmlTable2;	// error
	  protected System.Web.UI.HtmlControls.HtmlTable HtmlTable3;


      /// <summary>
      /// All security lookups, row deletes, row inserts and error displays go through this single
      /// instance, which is created together with the page object.
      /// </summary>
      public wsDatabaseWebService wsdb = new wsDatabaseWebService();        //-- web service


	  /// <summary>
	  /// reval5 is a Label despite the validator-like name; it carries the unauthorized message,
	  /// and both validation methods blank it before they run.
	  /// </summary>
	  protected System.Web.UI.WebControls.Label reval5;
      /// <summary>
      /// BindDataGrid sets the "preloaded" notice here, and DoAddDataRow overwrites it with either
      /// the success text or the count of skipped rows.
      /// </summary>
      protected System.Web.UI.WebControls.Label label_result_info;

	
      // used to validate user input data
      protected System.Web.UI.WebControls.RequiredFieldValidator rfval1;
	  /// <summary>
	  /// rfval1 through rfval5 are each re-run for every generated row inside IsAddDataRowValid,
	  /// and a row is written only when all five report valid.
	  /// </summary>
	  protected System.Web.UI.WebControls.RequiredFieldValidator rfval2;
	  protected System.Web.UI.WebControls.RequiredFieldValidator rfval3;
	  protected System.Web.UI.WebControls.RequiredFieldValidator rfval4;
	  protected System.Web.UI.WebControls.RequiredFieldValidator rfval5;

	  /// <summary>
	  /// Of the regular-expression validators, only reval1 is evaluated by IsAddDataRowValid.
	  /// </summary>
	  protected System.Web.UI.WebControls.RegularExpressionValidator reval1;
	  protected System.Web.UI.WebControls.RegularExpressionValidator reval2;
	  protected System.Web.UI.WebControls.RegularExpressionValidator reval3;
	  protected System.Web.UI.WebControls.RegularExpressionValidator reval4;


      // edit / update section
      protected System.Web.UI.WebControls.TextBox tb0;
      /// <summary>
      /// tb0..tb17 act as one row buffer. tb0 is the key used for both the delete and the insert.
      /// tb1, tb4, tb7, tb10 and tb13 have commas replaced by dots before insert, so "12,5" is sent
      /// as "12.5". tb15 and tb16 are upper-cased.
      /// </summary>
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

      // wizard fields
      protected System.Web.UI.WebControls.TextBox wiz_tbTF;
      /// <summary>
      /// The text in wiz_tbTM goes into tb14 on every one of the 36 generated rows, whatever the
      /// kind.
      /// </summary>
      protected System.Web.UI.WebControls.TextBox wiz_tbTM;
      /// <summary>
      /// wiz_tbC1..wiz_tbC6 feed the four value columns (tb1, tb4, tb7, tb10) of quantity rows 1 to
      /// 6, and wiz_tbC6 is reused for quantity rows 7 to 12.
      /// </summary>
      protected System.Web.UI.WebControls.TextBox wiz_tbC1;
      protected System.Web.UI.WebControls.TextBox wiz_tbC2;
      protected System.Web.UI.WebControls.TextBox wiz_tbC3;
      protected System.Web.UI.WebControls.TextBox wiz_tbC4;
      protected System.Web.UI.WebControls.TextBox wiz_tbC5;
      protected System.Web.UI.WebControls.TextBox wiz_tbC6;
      /// <summary>
      /// wiz_tbCE is the single source for the value columns of all 12 packaging rows, keys 61 to
      /// 72.
      /// </summary>
      protected System.Web.UI.WebControls.TextBox wiz_tbCE;
      /// <summary>
      /// wiz_tbI1..wiz_tbI6 feed internal rows 21 to 26, and wiz_tbI6 is reused for internal rows
      /// 27 to 32.
      /// </summary>
      protected System.Web.UI.WebControls.TextBox wiz_tbI1;
      protected System.Web.UI.WebControls.TextBox wiz_tbI2;
      protected System.Web.UI.WebControls.TextBox wiz_tbI3;
      protected System.Web.UI.WebControls.TextBox wiz_tbI4;
      protected System.Web.UI.WebControls.TextBox wiz_tbI5;
      protected System.Web.UI.WebControls.TextBox wiz_tbI6;
      /// <summary>
      /// Copied into tb13 on every row; because of the comma-to-dot replacement at insert it
      /// reaches the service as "0.0000".
      /// </summary>
      protected string wiz_stCM = "0,0000";
      /// <summary>
      /// Copied into tb15 on every row and upper-cased at insert, so it is sent as "N".
      /// </summary>
      protected string wiz_stMD = "N";
      /// <summary>
      /// wmxShowInfoAuth disables this button, and the init failure path also hands it to
      /// wmxBackEndResponseSecurityInfo together with the exception message.
      /// </summary>
      protected System.Web.UI.WebControls.Button submit_button;

      
      // backend mode (0 - bloqueado; 1 - editable)
      public int backEndMode;


	  /// <summary>
	  /// Order matters here. The mode is read from the security environment first, and only then is
	  /// the page context checked. A denial inside wmxOnInitContext or any exception it throws
	  /// forces the mode back to 0, and DoAddDataRow later checks that mode before writing
	  /// anything.
	  /// </summary>
	  protected override void OnInit(EventArgs e)
	  {
		// The base initialization runs before any control on the page is touched.
		base.OnInit(e);

        // set back-end mode according to user auth info
        wmxSetBackEndMode( wsdb.wmxGetSecurityEnvironment().BackEndMode);

        // Any exception raised by the context check, including one from the web service lookup,
        // lands in the catch below instead of failing the request.
        try{
            this.wmxOnInitContext( this );
        }
		catch(Exception exp)
		{
            // no auth info present
            // disable buttons and inputs
            wmxSetBackEndMode( 0 );
            // Hides the input tables and the result label, disables submit, and shows the
            // unauthorized text. The service is then told about the failure with the exception
            // message.
            wmxShowInfoAuth();
            wsdb.wmxBackEndResponseSecurityInfo(false, exp.Message, submit_button);
		}

	  }


      /// set backend mode
      public void wmxSetBackEndMode( int mode )
      {
          this.backEndMode = mode;
      }



      /// <summary>
      /// The method is called with the page itself as ths, and all state changes go through that
      /// reference. It returns the security info, but OnInit does not use the return value.
      /// </summary>
      public ReportSecurityInfo wmxOnInitContext( ConfigWizardPage ths )
      {
          // location is the string form of the page header's naming container and serves as the
          // key for the report-info lookup.
          string location;


          // get annotation or ids using security info  
          location = ths.Page.Header.NamingContainer.ToString();


          // setting environment
          ReportSecurityInfo rsi = wsdb.wmxGetReportInfoAuth(location);


          // check security info
          if (rsi.b_allowed == false)
          {
              // A denied lookup returns early, so BindDataGrid never runs and the input tables
              // stay hidden.
              ths.wmxSetBackEndMode( 0 );
              ths.wmxShowInfoAuth();
              return rsi; // nothing to do
          }


          // check if we are in event driven or state full (postback) mode
          if (ths.Page.IsPostBack == false)
          {
              // page is loaded for the first time
              ths.BindDataGrid();
          }


          // On postbacks the notice is not reset here; DoAddDataRow calls BindDataGrid again after
          // each row it writes.
          return rsi;
      }



      /// show no auth info
      public void wmxShowInfoAuth()
      {
          // Hides both input tables and the result label and disables submit, so a user without
          // permission sees only the error table with the message below.
          HtmlTable3.Visible = false;
          HtmlTable1.Visible = false;
          label_result_info.Visible = false;
          submit_button.Enabled = false;

          // Spanish HTML text saying the user is not authorized or lacks sufficient permission for
          // the operation.
          reval5.Text = "<font color=red><i><b>Usuario no autorizado o sin nivel de permiso<br/>suficiente para realizar esta operación<br/></b></i></font>";
          HtmlTable2.Visible = true;
      }



	  /// databind of list of data sets

	  protected void BindDataGrid()
	  {
          // enable data row addition
          this.enableAddDataRow(true);

          // set intro info text
          label_result_info.Text = "<font color=\"red\"><b>Datos precargados</b>: ingrese los valores deseados antes de procesar</font>";
      }


      /// set visibility of data add section
      protected void enableAddDataRow(bool enable)
      {
          // Both branches assign the flag's own value to the two tables, so true shows them and
          // false hides them.
          if (enable == true)
          {
              HtmlTable3.Visible = enable;
              HtmlTable1.Visible = enable;
          }
          else
          {
              HtmlTable3.Visible = enable;
              HtmlTable1.Visible = enable;
          }
      }


      /// add one or more new data sets
      protected void wizardAddDataSet()
      {
        
      }       
      


      /// submit buton click event handler
      public void submit_Click(Object sender, System.EventArgs e)
      {
          // Passes the same sender and event args straight to DoAddDataRow.
          this.DoAddDataRow(sender, e);
      }


	  /// add data row: DoAddDataRow()
	  protected void DoAddDataRow(Object sender, System.EventArgs e)
	  {
          // backend mode check = 0?
          if (backEndMode == 0)
          {
              // With mode 0 nothing is copied or written; the unauthorized view is shown again and
              // the handler ends.
              wmxShowInfoAuth();
              return;
          }

          // An exception from a copy, a validation or a service call stops the loop at that row.
          // Rows written before the failure are not undone here, and the result label keeps
          // whatever text it had before.
          try
          {
              // rows that fail the validators are not written; they are counted for the message
              int skipped = 0;

              // The outer loop i goes 1 to 12 and the inner loop j goes 0 to 2, giving 36
              // candidate rows. Keys are i for quantity, 60+i for packaging and 20+i for internal,
              // so for i=3 the keys are 3, 63 and 23. The three ranges (1–12, 61–72, 21–32) do not
              // overlap, so one run never overwrites its own rows.
              for (int i = 1; i <= 12; i++)
              {
                  // For each index the three kinds are processed in the order quantity, packaging,
                  // internal.
                  for (int j = 0; j <= 2; j++)
                  {
                      // Every branch of the copy for j in 0..2 assigns all 18 boxes, so no value
                      // from the previous row carries over into the next one.
                      this.copyFromWizardFields(i, j);

                      // validate user input fields
                      if (this.IsAddDataRowValid() == true)
                      {
                          // dont show errors
                          HtmlTable2.Visible = false;

                          // delete / replace op
                          this.wsdb.wmxDeleteDataRowCT(tb0.Text.Trim());

                          // insert op
                          this.wsdb.wmxInsertDataRowCT(tb0.Text.Trim(), tb1.Text.Trim().Replace(",", "."), tb2.Text.Trim(),
                              tb3.Text.Trim(), tb4.Text.Trim().Replace(",", "."), tb5.Text.Trim(), tb6.Text.Trim(),
                              tb7.Text.Trim().Replace(",", "."), tb8.Text.Trim(), tb9.Text.Trim(), tb10.Text.Trim().Replace(",", "."),
                              tb11.Text.Trim(), tb12.Text.Trim(), tb13.Text.Trim().Replace(",", "."), tb14.Text.Trim(), tb15.Text.Trim().ToUpper(),
                              tb16.Text.Trim().ToUpper(), tb17.Text.Trim());


                          // clear input text boxes
                          this.clearDataRow();


                          // reload
                          this.BindDataGrid();
                      }
                      else
                      {
                          // Counts every combination the validators reject. If 3 of the 36 fail,
                          // the label below reports 3 records not processed.
                          skipped++;
                      }
                  }
              }

              // set intro info text
              label_result_info.Text = "<font color=\"green\"><b>Datos ingresados</b>: procesados correctamente</font>";
              // The success text is always set first and is replaced only when at least one row
              // was skipped. The red count therefore appears even when other rows were written.
              if (skipped > 0)
              {
                  // Spanish HTML text saying the data are invalid and that the given number of
                  // records were not processed.
                  label_result_info.Text = "<font color=\"red\"><b>Datos no válidos</b>: " + skipped + " registros no procesados; verifique los valores ingresados</font>";
              }

          }
          catch (Exception exp)
          {
              // proc failure
              string sCode = "51";
              // The Spanish explanation, with HTML line breaks, is followed by the raw exception
              // message and passed to the service with code "51".
              string sMessageEx = "Datos no válidos u operación no finalizada para el proceso actual." +
                  "<br/>Verifique los valores ingresados, tipo de datos y formato.<br/><br/>" + exp.Message;

              // wmxShowTSHInfo
              this.wsdb.wmxShowTSHInfo(sCode, sMessageEx);
              // Returning from the catch leaves the boxes holding the values of the row that
              // failed.
              return;
          }


      }



      /// clear input text boxes
      private void clearDataRow()
      {
          // Runs only after a successful insert. After the loop the boxes are therefore empty only
          // if the last row (i=12, j=2) passed; otherwise they keep that row's copied values.
          tb0.Text = "";
          tb1.Text = "";
          tb2.Text = "";
          tb3.Text = "";
          tb4.Text = "";
          tb5.Text = "";
          tb6.Text = "";
          tb7.Text = "";
          tb8.Text = "";
          tb9.Text = "";
          tb10.Text = "";
          tb11.Text = "";
          tb12.Text = "";
          tb13.Text = "";
          tb14.Text = "";
          tb15.Text = "";
          tb16.Text = "";
          tb17.Text = "";
      }


      // copy data from wizard fields (i - primary key, j - data type #0..2 with 0 = "Cantidad", 1 = "Empaque" and 2 = "Interno")
      private void copyFromWizardFields(int i, int j)
      {

          // cantidad
          if (j == 0)
          {

              // switch data set index
              switch (i)
              {
                  // Each quantity case follows the same pattern. One wizard value fills tb1, tb4,
                  // tb7 and tb10; wiz_tbTF fills tb2, tb3, tb5, tb6, tb8, tb9, tb11 and tb12; then
                  // come the constants, a kind letter in tb16 and a label in tb17. Key 1 is the
                  // only quantity row with letter "L" and a "LOC_" label.
                  case 1:
                      tb0.Text = "1";
                      tb1.Text = wiz_tbC1.Text;
                      tb4.Text = wiz_tbC1.Text;
                      tb7.Text = wiz_tbC1.Text;
                      tb10.Text = wiz_tbC1.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "L";
                      tb17.Text = "LOC_C1";
                      break;
                  // Cases 2 to 6 differ from case 1 only in the source box (wiz_tbC2..wiz_tbC6),
                  // the letter "N" and the "NAC_C" label with their own number.
                  case 2:
                      tb0.Text = "2";
                      tb1.Text = wiz_tbC2.Text;
                      tb4.Text = wiz_tbC2.Text;
                      tb7.Text = wiz_tbC2.Text;
                      tb10.Text = wiz_tbC2.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "N";
                      tb17.Text = "NAC_C2";
                      break;
                  case 3:
                      tb0.Text = "3";
                      tb1.Text = wiz_tbC3.Text;
                      tb4.Text = wiz_tbC3.Text;
                      tb7.Text = wiz_tbC3.Text;
                      tb10.Text = wiz_tbC3.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "N";
                      tb17.Text = "NAC_C3";
                      break;
                  case 4:
                      tb0.Text = "4";
                      tb1.Text = wiz_tbC4.Text;
                      tb4.Text = wiz_tbC4.Text;
                      tb7.Text = wiz_tbC4.Text;
                      tb10.Text = wiz_tbC4.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "N";
                      tb17.Text = "NAC_C4";
                      break;
                  case 5:
                      tb0.Text = "5";
                      tb1.Text = wiz_tbC5.Text;
                      tb4.Text = wiz_tbC5.Text;
                      tb7.Text = wiz_tbC5.Text;
                      tb10.Text = wiz_tbC5.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "N";
                      tb17.Text = "NAC_C5";
                      break;
                  case 6:
                      tb0.Text = "6";
                      tb1.Text = wiz_tbC6.Text;
                      tb4.Text = wiz_tbC6.Text;
                      tb7.Text = wiz_tbC6.Text;
                      tb10.Text = wiz_tbC6.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "N";
                      tb17.Text = "NAC_C6";
                      break;
                  // Indices 7 to 12 all reuse wiz_tbC6 and build the key and label from i, so i=9
                  // gives key "9" and label "NAC_C9".
                  case 7:
                  case 8:
                  case 9:
                  case 10:
                  case 11:
                  case 12:
                      tb0.Text = i.ToString();
                      tb1.Text = wiz_tbC6.Text;
                      tb4.Text = wiz_tbC6.Text;
                      tb7.Text = wiz_tbC6.Text;
                      tb10.Text = wiz_tbC6.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "N";
                      tb17.Text = "NAC_C" + i.ToString();
                      break;
              }
          };





          // empaque
          if (j == 1)
          {
              // Packaging keys are offset by 60, so i=12 gives key "72". All 12 rows take their
              // value from wiz_tbCE, letter "C" and label "CE_C" plus i.
              int index = (60 + i );

              tb0.Text = index.ToString();
              tb1.Text = wiz_tbCE.Text;
              tb4.Text = wiz_tbCE.Text;
              tb7.Text = wiz_tbCE.Text;
              tb10.Text = wiz_tbCE.Text;
              tb2.Text = wiz_tbTF.Text;
              tb3.Text = wiz_tbTF.Text;
              tb5.Text = wiz_tbTF.Text;
              tb6.Text = wiz_tbTF.Text;
              tb8.Text = wiz_tbTF.Text;
              tb9.Text = wiz_tbTF.Text;
              tb11.Text = wiz_tbTF.Text;
              tb12.Text = wiz_tbTF.Text;
              tb13.Text = wiz_stCM;
              tb14.Text = wiz_tbTM.Text;
              tb15.Text = wiz_stMD;
              tb16.Text = "C";
              tb17.Text = "CE_C" + i.ToString();
          };



          // interno
          if (j == 2)
          {
              // Internal keys are offset by 20, so i=5 gives key "25". Every internal case uses
              // letter "I" and label "INT_G" plus i.
              int index = ( 20 + i );

              // switch data set index
              switch (i)
              {
                  // Cases 1 to 6 take their value from the matching wiz_tbI box.
                  case 1:
                      tb0.Text = index.ToString();
                      tb1.Text = wiz_tbI1.Text;
                      tb4.Text = wiz_tbI1.Text;
                      tb7.Text = wiz_tbI1.Text;
                      tb10.Text = wiz_tbI1.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "I";
                      tb17.Text = "INT_G1";
                      break;
                  case 2:
                      tb0.Text = index.ToString();
                      tb1.Text = wiz_tbI2.Text;
                      tb4.Text = wiz_tbI2.Text;
                      tb7.Text = wiz_tbI2.Text;
                      tb10.Text = wiz_tbI2.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "I";
                      tb17.Text = "INT_G2";
                      break;
                  case 3:
                      tb0.Text = index.ToString();
                      tb1.Text = wiz_tbI3.Text;
                      tb4.Text = wiz_tbI3.Text;
                      tb7.Text = wiz_tbI3.Text;
                      tb10.Text = wiz_tbI3.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "I";
                      tb17.Text = "INT_G3";
                      break;
                  case 4:
                      tb0.Text = index.ToString();
                      tb1.Text = wiz_tbI4.Text;
                      tb4.Text = wiz_tbI4.Text;
                      tb7.Text = wiz_tbI4.Text;
                      tb10.Text = wiz_tbI4.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "I";
                      tb17.Text = "INT_G4";
                      break;
                  case 5:
                      tb0.Text = index.ToString();
                      tb1.Text = wiz_tbI5.Text;
                      tb4.Text = wiz_tbI5.Text;
                      tb7.Text = wiz_tbI5.Text;
                      tb10.Text = wiz_tbI5.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "I";
                      tb17.Text = "INT_G5";
                      break;
                  case 6:
                      tb0.Text = index.ToString();
                      tb1.Text = wiz_tbI6.Text;
                      tb4.Text = wiz_tbI6.Text;
                      tb7.Text = wiz_tbI6.Text;
                      tb10.Text = wiz_tbI6.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "I";
                      tb17.Text = "INT_G6";
                      break;
                  // Indices 7 to 12 all reuse wiz_tbI6, so i=11 yields key "31" with wiz_tbI6's
                  // text and label "INT_G11".
                  case 7:
                  case 8:
                  case 9:
                  case 10:
                  case 11:
                  case 12:
                      tb0.Text = index.ToString();
                      tb1.Text = wiz_tbI6.Text;
                      tb4.Text = wiz_tbI6.Text;
                      tb7.Text = wiz_tbI6.Text;
                      tb10.Text = wiz_tbI6.Text;
                      tb2.Text = wiz_tbTF.Text;
                      tb3.Text = wiz_tbTF.Text;
                      tb5.Text = wiz_tbTF.Text;
                      tb6.Text = wiz_tbTF.Text;
                      tb8.Text = wiz_tbTF.Text;
                      tb9.Text = wiz_tbTF.Text;
                      tb11.Text = wiz_tbTF.Text;
                      tb12.Text = wiz_tbTF.Text;
                      tb13.Text = wiz_stCM;
                      tb14.Text = wiz_tbTM.Text;
                      tb15.Text = wiz_stMD;
                      tb16.Text = "I";
                      tb17.Text = "INT_G" + i.ToString();
                      break;
              }


          };



      }


      /* ############################## validation ################################################# */


      /// general data set validation
      private bool IsConfigDataValid()
      {
          // reset error msg and field
          reval5.Text = "";
          // This method clears the message and shows the error table, then returns true without
          // evaluating any validator.
          HtmlTable2.Visible = true;

          return true;
      }



      /// add data row: IsAddDataRowValid
      private bool IsAddDataRowValid()
      {
          // reset error msg and field
          reval5.Text = "";
          // The error table is shown before checking, and DoAddDataRow hides it only when the row
          // passes. After the loop it is visible exactly when the last generated row failed.
          HtmlTable2.Visible = true;

          // call validation methods to check user input
          rfval1.Validate();
          // Calling Validate here re-evaluates each validator against the values just copied into
          // the boxes, so every one of the 36 rows gets its own result instead of reusing results
          // computed before the copy.
          rfval2.Validate();
          rfval3.Validate();
          rfval4.Validate();
          rfval5.Validate();

          // reval1 is the only pattern check applied; its result joins the five required-field
          // results in the combined test below.
          reval1.Validate();

          // check for needed fields / valid contents
          if ((rfval1.IsValid) &&
              (rfval2.IsValid) &&
              (rfval3.IsValid) &&
              (rfval4.IsValid) &&
              (rfval5.IsValid) &&
              (reval1.IsValid))
          {
              return true;
          }
          else
          {
              return false;
          }

      }
      /* ############################## validation ################################################# */


	}
}

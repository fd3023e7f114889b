using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using WSClassLibrary;

namespace EvvaTia
{
	public class ToolsWizardPage : System.Web.UI.Page 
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
		protected System.Web.UI.WebControls.TextBox tb1;//tbTP
		protected System.Web.UI.WebControls.TextBox tb2;//tbTF
		protected System.Web.UI.WebControls.TextBox tb3;//tbTB
		protected System.Web.UI.WebControls.TextBox tb4;//tbCM
		protected System.Web.UI.WebControls.TextBox tb5;//tbTF_VST
		protected System.Web.UI.WebControls.TextBox tb6;//tbTP_VST
		protected System.Web.UI.WebControls.TextBox tb7;//tbCT_VST
		protected System.Web.UI.WebControls.TextBox tb8;//tbCE_TF
		protected System.Web.UI.WebControls.TextBox tb9;//tbCE_TP
		protected System.Web.UI.WebControls.TextBox tb10;//tbCE_CT
		protected System.Web.UI.WebControls.TextBox tb11;//tbCI_TF
		protected System.Web.UI.WebControls.TextBox tb12;//tbCI_TP
		protected System.Web.UI.WebControls.TextBox tb13;//tbCI_CM
		protected System.Web.UI.WebControls.TextBox tb14;//tbCI_MIN
		protected System.Web.UI.WebControls.TextBox tb15;//tbCI_MD
		protected System.Web.UI.WebControls.TextBox tb16;//tbCI_CLE
		protected System.Web.UI.WebControls.TextBox tb17;//tbCI_NOM
		protected System.Web.UI.WebControls.DropDownList dd_tb4; //dd_CM

		protected System.Web.UI.WebControls.TextBox wiz_tbTF;
		protected System.Web.UI.WebControls.TextBox wiz_tbTM;

		protected System.Web.UI.WebControls.TextBox wiz_tbC1;
		protected System.Web.UI.WebControls.TextBox wiz_tbC2;
		protected System.Web.UI.WebControls.TextBox wiz_tbC3;
		protected System.Web.UI.WebControls.TextBox wiz_tbC4;
		protected System.Web.UI.WebControls.TextBox wiz_tbC5;
		protected System.Web.UI.WebControls.TextBox wiz_tbC6;
		protected System.Web.UI.WebControls.TextBox wiz_tbCE;
		
		protected System.Web.UI.WebControls.TextBox wiz_tbI1;
		protected System.Web.UI.WebControls.TextBox wiz_tbI2;
		protected System.Web.UI.WebControls.TextBox wiz_tbI3;
		protected System.Web.UI.WebControls.TextBox wiz_tbI4;
		protected System.Web.UI.WebControls.TextBox wiz_tbI5;
		protected System.Web.UI.WebControls.TextBox wiz_tbI6;

		/// <summary>
		/// Comma-decimal default for the tbCI_CM column. DoAddDataRow turns it into "0.0000" before
		/// storage.
		/// </summary>
		protected string wiz_stCM = "0,0000";
		protected string wiz_stMD = "N";

		protected System.Web.UI.WebControls.Button submit_button;

		public wsDatabaseWebService wsdb = new wsDatabaseWebService();

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e); 
			
			// Especifica el modo en el que la página actual funcionará con respecto 
			// a su acceso a la base de datos / recursos del sistema.
			wmxSetBackEndMode(wsdb.wmxGetSecurityEnvironment().BackEndMode);

			// Any failure while checking authorisation falls back to the read-only view. The
			// exception message is passed on together with the submit button.
			try
			{
		   		wmxOnInitContext( this );
			}
			catch (Exception ex)
			{
				wmxSetBackEndMode(0);
				wmxShowInfoAuth();
				wsdb.wmxBackEndResponseSecurityInfo(false, ex.Message, submit_button);
			}
		}

		public void wmxSetBackEndMode(int mode)
		{
			backEndMode = mode;
		}

		/// <summary>
		/// Returns the authorisation info in both cases. When access is denied, it returns before
		/// binding, so the input table stays hidden.
		/// </summary>
		public ReportSecurityInfo wmxOnInitContext(ToolsWizardPage ths)
		{
			ReportSecurityInfo i = wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());

            // Verificar la validez de los datos del usuario.
            if ( !i.b_allowed )
            {
                ths.wmxSetBackEndMode(0);
                ths.wmxShowInfoAuth();
                return i;
            }

   			// Binds only on the first load. Postbacks keep the view state.
   			if (!ths.Page.IsPostBack) 
			{
    		   	ths.BindDataGrid();
			} 

			return i;
		}

		/// <summary>
		/// Hides the input table and disables saving. Only the warning table stays visible.
		/// </summary>
		public void wmxShowInfoAuth()
		{
			HtmlTable1.Visible = false;
			label_result_info.Visible = false;
			submit_button.Enabled = false;
			reval5.Text = "<font color=red><i><b>Usuario no autorizado o sin nivel de permiso<br/>suficiente para realizar esta operación<br/></b></i></font>";
			HtmlTable2.Visible = true;
		}

		/// <summary>
		/// Shows the input table and sets the notice about logging out after the self-diagnosis.
		/// </summary>
		protected void BindDataGrid()
		{
			enableAddDataRow(true);
			label_result_info.Text = "<font color=\"red\" size=\"1\"><b><i>La función Auto-diagnóstico requiere desloguearse del sistema al terminar el análisis.</i></b><br/></font>";
		}

		protected void enableAddDataRow(bool enable)
		{
			HtmlTable1.Visible = enable;
		}

		protected void wizardAddDataSet()
		{
		}

		/// <summary>
		/// Only redirects; this handler saves nothing.
		/// </summary>
		public void submit_Click(Object sender, EventArgs e)
		{
			string s = "cdxweb10.aspx";
			Response.Redirect(s);
		}

		public void view_Activity(Object sender, EventArgs e)
		{
			string s = "cdxlog01.aspx";
			Response.Redirect(s);
		}

		public void view_TSHinfo(Object sender, EventArgs e)
		{
			string s = "setup/cdxtsh01.htm";
			Response.Redirect(s);
		}

		protected void DoAddDataRow(Object sender, EventArgs e)
		{
			// Mode 0 blocks all writes. The user gets the same warning as an unauthorised user,
			// and nothing is deleted or inserted.
			if (this.backEndMode == 0)
			{
				wmxShowInfoAuth();
				return;
			}

			// Rows that fail the validators are not written; they are counted for the message.
			int skipped = 0;

			// Builds 36 rows from the wizard fields, three per pass of i: gate ID i (1 to 12),
			// event ID 60+i (61 to 72) and interval ID 20+i (21 to 32). For i = 3 the rows are 3,
			// 63 and 23, in that order. The inner order only affects the write order, because each
			// pass refills every field.
			for (int i = 1; i<=12; i++)
			{
				for (int j = 0; j<=2; j++)
				{
					// Overwrites tb0 to tb17 from the wizard inputs, so the validators below check
					// the derived row rather than what the user typed into those boxes.
					copyFromWizardFields(i, j);

					// Only add the data if the validators indicate that everything's valid.
					if (IsAddDataRowValid())
					{
						HtmlTable2.Visible = false;

						// Eliminar datos si han sido insertados anteriormente.
						wsdb.wmxDeleteDataRowCT(tb0.Text.Trim());

						// Decimal commas become points on the numeric columns tb1, tb4, tb7, tb10
						// and tb13, so the default wiz_stCM "0,0000" is stored as "0.0000". tb15
						// and tb16 are upper-cased, and the other columns are stored as trimmed
						// text.
						wsdb.wmxInsertDataRowCT( tb0.Text.Trim(),
							tb1.Text.Trim().Replace(',','.'),
							tb2.Text.Trim(),
							tb3.Text.Trim(),
							tb4.Text.Trim().Replace(',','.'),
							tb5.Text.Trim(),
							tb6.Text.Trim(),
							tb7.Text.Trim().Replace(',','.'),
							tb8.Text.Trim(),
							tb9.Text.Trim(),
							tb10.Text.Trim().Replace(',','.'),
							tb11.Text.Trim(),
							tb12.Text.Trim(),
							tb13.Text.Trim().Replace(',','.'),
							tb14.Text.Trim(),
							tb15.Text.Trim().ToUpper(),
							tb16.Text.Trim().ToUpper(),
							tb17.Text.Trim()  );

						clearDataRow();
						BindDataGrid();
					}
					else
					{
						skipped++;
					}
				} // for j
			} // for i
			// The success message holds only when every row passed validation; otherwise it names
			// how many rows were skipped.
			label_result_info.Text = "<font color=\"green\"><b>Datos ingresados</b>: procesados correctamente</font>";
			if (skipped > 0)
			{
				label_result_info.Text = "<font color=\"red\"><b>Datos no válidos</b>: " + skipped + " registros no procesados; verifique los valores ingresados</font>";
			}
		}

		/// <summary>
		/// Empties all row fields after each insert, so a valid row is never left showing on the
		/// page.
		/// </summary>
		private void clearDataRow()
		{
			tb0.Text = "";//ID
			tb1.Text = "";//tbTP
			tb2.Text = "";//tbTF
			tb3.Text = "";//tbTB
			tb4.Text = "";//tbCM
			tb5.Text = "";//F_CICLO_VST
			tb6.Text = "";//P_CICLO_VST
			tb7.Text = "";//tbCT_VST
			tb8.Text = "";//tbCE_TF
			tb9.Text = "";//tbCE_TP
			tb10.Text = "";//tbCE_CT
			tb11.Text = "";//tbCI_TF
			tb12.Text = "";//tbCI_TP
			tb13.Text = "";//tbCI_CM
			tb14.Text = "";//tbCI_MIN
			tb15.Text = "";//tbCI_MD
			tb16.Text = "";//tbCI_CLE
			tb17.Text = "";//tbCI_NOM
		}

		/// <summary>
		/// Maps one (i, j) pair onto the row fields. j = 0 is gates, j = 1 is events and j = 2 is
		/// intervals. Every branch sets all 18 fields, so no value carries over from the previous
		/// row. A j outside 0 to 2, or an i outside 1 to 12 when j is 0 or 2, leaves the fields
		/// unchanged.
		/// </summary>
		private void copyFromWizardFields(int i, int j)
		{
			//C1 -> GMTH
			if (j == 0)
			{
				switch(i)
				{
					// Only gate 1 gets the key "L"; gates 2 to 12 get "N".
					case 1://COMPUERTAS
						tb0.Text = "1";//ID
						tb1.Text = wiz_tbC1.Text;//tbTP
						tb4.Text = wiz_tbC1.Text;//tbCM
						tb7.Text = wiz_tbC1.Text;//tbCT_VST
						tb10.Text = wiz_tbC1.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "L";//tbCI_CLE
						tb17.Text = "LOC_C1";//tbCI_NOM
					break;

					case 2://PURGADO
						tb0.Text = "2";//ID
						tb1.Text = wiz_tbC2.Text;//tbTP
						tb4.Text = wiz_tbC2.Text;//tbCM
						tb7.Text = wiz_tbC2.Text;//tbCT_VST
						tb10.Text = wiz_tbC2.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "N";//tbCI_CLE
						tb17.Text = "NAC_C2";//tbCI_NOM
					break;

					case 3://TURBINAS
						tb0.Text = "3";//ID
						tb1.Text = wiz_tbC3.Text;//tbTP
						tb4.Text = wiz_tbC3.Text;//tbCM
						tb7.Text = wiz_tbC3.Text;//tbCT_VST
						tb10.Text = wiz_tbC3.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "N";//tbCI_CLE
						tb17.Text = "NAC_C3";//tbCI_NOM
					break;
					case 4://CONTROLADORES
						tb0.Text = "4";//ID
						tb1.Text = wiz_tbC4.Text;//tbTP
						tb4.Text = wiz_tbC4.Text;//tbCM
						tb7.Text = wiz_tbC4.Text;//tbCT_VST
						tb10.Text = wiz_tbC4.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "N";//tbCI_CLE
						tb17.Text = "NAC_C4";//tbCI_NOM
					break;

					case 5:
						tb0.Text = "5";//ID
						tb1.Text = wiz_tbC5.Text;//tbTP
						tb4.Text = wiz_tbC5.Text;//tbCM
						tb7.Text = wiz_tbC5.Text;//tbCT_VST
						tb10.Text = wiz_tbC5.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "N";//tbCI_CLE
						tb17.Text = "NAC_C5";//tbCI_NOM
					break;

					case 6:
						tb0.Text = "6";//ID
						tb1.Text = wiz_tbC6.Text;//tbTP
						tb4.Text = wiz_tbC6.Text;//tbCM
						tb7.Text = wiz_tbC6.Text;//tbCT_VST
						tb10.Text = wiz_tbC6.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "N";//tbCI_CLE
						tb17.Text = "NAC_C6";//tbCI_NOM
					break;

					// IDs 7 to 12 have no input of their own and take the C6 value. Only the ID
					// and the generated name, e.g. "NAC_C9", differ.
					case 7:
					case 8:
					case 9:
					case 10:
					case 11:
					case 12:
						tb0.Text = i.ToString();//ID
						tb1.Text = wiz_tbC6.Text;//tbTP
						tb4.Text = wiz_tbC6.Text;//tbCM
						tb7.Text = wiz_tbC6.Text;//tbCT_VST
						tb10.Text = wiz_tbC6.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "N";//tbCI_CLE
						tb17.Text = "NAC_C" + i.ToString();//tbCI_NOM
					break;
				}
			}

			//CE -> EVENTOS
			if (j == 1)
			{
				// The event rows all take the single CE value. Only the ID (61 to 72) and the name
				// "CE_C" + i differ.
				int id = 60 + i;
				tb0.Text = id.ToString();//ID
				tb1.Text = wiz_tbCE.Text;//tbTP
				tb4.Text = wiz_tbCE.Text;//tbCM
				tb7.Text = wiz_tbCE.Text;//tbCT_VST
				tb10.Text = wiz_tbCE.Text;//tbCE_CT
				tb2.Text = wiz_tbTF.Text;//tbTF
				tb3.Text = wiz_tbTF.Text;//tbTB
				tb5.Text = wiz_tbTF.Text;//tbTF_VST
				tb6.Text = wiz_tbTF.Text;//tbTP_VST
				tb8.Text = wiz_tbTF.Text;//tbCE_TF
				tb9.Text = wiz_tbTF.Text;//tbCE_TP
				tb11.Text = wiz_tbTF.Text;//tbCI_TF
				tb12.Text = wiz_tbTF.Text;//tbCI_TP
				tb13.Text = wiz_stCM;//tbCI_CM
				tb14.Text = wiz_tbTM.Text;//tbCI_MIN
				tb15.Text = wiz_stMD;//tbCI_MD
				tb16.Text = "C";//tbCI_CLE
				tb17.Text = "CE_C" + i.ToString();//tbCI_NOM
			}

			//I -> INTERVALOS
			if (j == 2)
			{
				int id = 20 + i;
				// Switches on the derived ID, so the case labels are 21 to 32, not 1 to 12.
				switch (id)
				{
					case 21:
						tb0.Text = id.ToString();//ID
						tb1.Text = wiz_tbI1.Text;//tbTP
						tb4.Text = wiz_tbI1.Text;//tbCM
						tb7.Text = wiz_tbI1.Text;//tbCT_VST
						tb10.Text = wiz_tbI1.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "I";//tbCI_CLE
						tb17.Text = "INT_G1";//tbCI_NOM
					break;

					case 22:
						tb0.Text = id.ToString();//ID
						tb1.Text = wiz_tbI2.Text;//tbTP
						tb4.Text = wiz_tbI2.Text;//tbCM
						tb7.Text = wiz_tbI2.Text;//tbCT_VST
						tb10.Text = wiz_tbI2.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "I";//tbCI_CLE
						tb17.Text = "INT_G2";//tbCI_NOM
					break;

					case 23:
						tb0.Text = id.ToString();//ID
						tb1.Text = wiz_tbI3.Text;//tbTP
						tb4.Text = wiz_tbI3.Text;//tbCM
						tb7.Text = wiz_tbI3.Text;//tbCT_VST
						tb10.Text = wiz_tbI3.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "I";//tbCI_CLE
						tb17.Text = "INT_G3";//tbCI_NOM
					break;

					case 24:
						tb0.Text = id.ToString();//ID
						tb1.Text = wiz_tbI4.Text;//tbTP
						tb4.Text = wiz_tbI4.Text;//tbCM
						tb7.Text = wiz_tbI4.Text;//tbCT_VST
						tb10.Text = wiz_tbI4.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "I";//tbCI_CLE
						tb17.Text = "INT_G4";//tbCI_NOM
					break;

					case 25:
						tb0.Text = id.ToString();//ID
						tb1.Text = wiz_tbI5.Text;//tbTP
						tb4.Text = wiz_tbI5.Text;//tbCM
						tb7.Text = wiz_tbI5.Text;//tbCT_VST
						tb10.Text = wiz_tbI5.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "I";//tbCI_CLE
						tb17.Text = "INT_G5";//tbCI_NOM
					break;

					case 26:
						tb0.Text = id.ToString();//ID
						tb1.Text = wiz_tbI6.Text;//tbTP
						tb4.Text = wiz_tbI6.Text;//tbCM
						tb7.Text = wiz_tbI6.Text;//tbCT_VST
						tb10.Text = wiz_tbI6.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "I";//tbCI_CLE
						tb17.Text = "INT_G6";//tbCI_NOM
					break;

					// IDs 27 to 32 take the I6 value. The name uses i, not the ID, so ID 29 gets
					// "INT_G9".
					case 27:
					case 28:
					case 29:
					case 30:
					case 31:
					case 32:
						tb0.Text = id.ToString();//ID
						tb1.Text = wiz_tbI6.Text;//tbTP
						tb4.Text = wiz_tbI6.Text;//tbCM
						tb7.Text = wiz_tbI6.Text;//tbCT_VST
						tb10.Text = wiz_tbI6.Text;//tbCE_CT
						tb2.Text = wiz_tbTF.Text;//tbTF
						tb3.Text = wiz_tbTF.Text;//tbTB
						tb5.Text = wiz_tbTF.Text;//tbTF_VST
						tb6.Text = wiz_tbTF.Text;//tbTP_VST
						tb8.Text = wiz_tbTF.Text;//tbCE_TF
						tb9.Text = wiz_tbTF.Text;//tbCE_TP
						tb11.Text = wiz_tbTF.Text;//tbCI_TF
						tb12.Text = wiz_tbTF.Text;//tbCI_TP
						tb13.Text = wiz_stCM;//tbCI_CM
						tb14.Text = wiz_tbTM.Text;//tbCI_MIN
						tb15.Text = wiz_stMD;//tbCI_MD
						tb16.Text = "I";//tbCI_CLE
						tb17.Text = "INT_G" + i.ToString();//tbCI_NOM
					break;
				}
			}
		}

		/// <summary>
		/// Runs the validators on the server for each derived row, because the row fields were
		/// filled in code after the postback. Each call clears reval5 and shows HtmlTable2, and the
		/// caller hides it again when the row is valid.
		/// </summary>
		private bool IsAddDataRowValid()
		{
			reval5.Text = "";
			HtmlTable2.Visible = true;

			rfval1.Validate();
			rfval2.Validate();
			rfval3.Validate();
			rfval4.Validate();
			rfval5.Validate();

			reval1.Validate();

			// A row is valid only if all five required-field checks and reval1 pass.
			return ((rfval1.IsValid && rfval2.IsValid && rfval3.IsValid && rfval4.IsValid && rfval5.IsValid 
				&& reval1.IsValid)); 
		}
	}
}

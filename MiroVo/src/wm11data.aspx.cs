namespace MiroVo
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class ImportInfoPage : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
		protected System.Web.UI.WebControls.Label import_session_info;

		protected System.Web.UI.HtmlControls.HtmlControl divisor1;
		protected System.Web.UI.HtmlControls.HtmlInputFile filMyFile;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable3;

		#region manejador de administración por evento
		protected override void OnInit(EventArgs e)
		{
		   base.OnInit(e);

				wmxOnInitContext(this); // configurar la página en cada llamado
		}


		/* <summary>*/
		/// Manejador de administración del evento de inicialización del contexto de página
		/* </summary>*/
		/// <param name="ths">Contexto de Página</param>
		public WSClassLibrary.ReportSecurityInfo wmxOnInitContext(ImportInfoPage ths)
		{
					// habilitar acceso a la vista de monitoreo

			WSClassLibrary.ReportSecurityInfo
				info = wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());

			if(!info.b_allowed)
			{
				ths.wmxShowInfoAuth();
				return info;
			}

			if (!ths.Page.IsPostBack)
			{
				ths.BindDataGrid();
			}

			return info;
		}
		#endregion

		/* <summary>*/
		/// visualización de página no disponible por falta de autorización de acceso
		/* </summary>*/
		public void wmxShowInfoAuth()
		{
			string msg;
			msg = "<font color=red>";
			msg = msg + "<i><b>Usuario no autorizado o sin nivel de permiso<br/>";
			msg = msg + "suficiente para realizar esta operación<br/></b></i>";
			msg = msg + "</font>";

			HtmlTable1.Visible = false;
			divisor1.Visible = false;
			import_session_info.Text = msg;
		}

		public WSClassLibrary.wsDatabaseWebService wsdb = new WSClassLibrary.wsDatabaseWebService();
		
		#region ACTIONS: Importar

		#region binding
		/* <summary>*/
		/// Obtiene información de la última importación, visualización del resumen de requisición
		/* </summary>*/
		public void BindDataGrid()
		{
			import_session_info.Text = wsdb.wmGetImportSessionInfo();
		}
		#endregion


		#region verificación de datos
		/* <summary>*/
		/// Obtener el nombre del archivo a partir de la ruta de origen de los datos
		/* </summary>*/
		public string getFileNamePostedBack()
		{
			string fileName = "";

			if(filMyFile.PostedFile != null)
			{
				fileName = filMyFile.PostedFile.FileName;
				fileName = fileName.Substring(fileName.LastIndexOfAny(new char[] {'\\', '/'})+1);
			}
			return fileName;
		}
		
		#endregion
		
		#region botones de acceso rápido a componentes realativos a la información de requisición
		/* <summary>*/
		/// Regresar a la página de seleccion de llave de reset de los datos de requisición
		/* </summary>*/
		/// <param name="sender">Botón de Reiniciar</param>
		/// <param name="e">Origen del Evento</param>
		public void back_page(object sender, System.EventArgs e)
		{
			Response.Redirect("cdxcfg10.aspx");
		}

		public void view_data(object sender, System.EventArgs e)
		{
			HtmlTable3.Visible = true;
		}

		#endregion
		#endregion
			
		public void update_data_source()
		{
			Response.Write("update_data_source");
		}
			
		/* <summary>*/
		/// ruta completa del archivo de origen de datos
		/* </summary>*/
		public string get_source_path()
		{
			string fileName = getFileNamePostedBack();
			string sourcePath = Server.MapPath("data/velnovex/" + fileName);

			if(sourcePath.EndsWith("\\") || sourcePath.EndsWith("/"))
			{
				sourcePath = "";
			}
			return sourcePath;
		}

		/* <summary>*/
		/// volcado de archivo de datos
		/* </summary>*/
		public string read_data_from_file()
		{
			string sourcePath = get_source_path();

			return wmReadImportDataFromFile(sourcePath);
		}

		public string wmReadImportDataFromFile(string sourcePath)
		{
			int read_n = 0;
			string import_msg = "";
			string import_counter = "0";

			if(sourcePath.Equals(""))
			{
				import_msg = import_msg + "<font color=red><i><b>Seleccionar el origen de datos</b></i></font>";
				return import_msg;
			}
			
			import_msg = "<b>" + sourcePath + "</b><br/><br/>";

			System.IO.StreamReader instream = System.IO.File.OpenText(sourcePath);
			string in_line = null;
			// read a file line by line.

			while((in_line = instream.ReadLine()) != null)
			{ 
				read_n = read_n + 1;

				import_msg = import_msg + read_n.ToString() + "|" + in_line + "|<br/>";
			}
			instream.Close();

			import_counter = read_n.ToString();
			import_msg = import_msg + "<br/><font color=blue><b>Registros leídos: " + import_counter + "</b></font><br/>";

			return import_msg;
		}
	}
}

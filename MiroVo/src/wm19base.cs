/*
 * Hosts web pages that check access when they start and then either show a red "not authorized"
 * message or set up their controls, plus a helper class that starts external programs.
 * InterfaceServicePage reads the back-end mode, runs the access check, and enables three buttons
 * according to the master mode and hard lock. Each button reads javaw, a jar and a working
 * directory from appSettings and has ComponentInterfaceProcess start them, then sets a matching
 * status label. ImportDataPage takes an uploaded file name and a year, reads that file from
 * data/velnovex into dataList, and passes the list to the database service for insertion. Reading
 * must come before insertion because both steps share dataList, which is emptied once the insert
 * finishes.
 */
namespace MiroVo
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Diagnostics;
	using System.Configuration;
	using System.Collections.Generic;

	public class InterfaceBase : System.Web.UI.Page
	{
		public InterfaceBase()
		{
		}

	}

	/* <summary>*/
	/// Interfase Plantilla: Formato General
	/* </summary>*/
	public class InterfaceTemplate : System.Web.UI.Page
	{
		public InterfaceTemplate()
		{
		}
	}

	/* <summary>*/
	/// Proceso InterfaceProcess
	/* </summary>*/
	public class ComponentInterfaceProcess
	{
		private string workingDirectory = @"C:\Inetpub\wwwroot\nexocdx";
		public string stdOutput = "";
		public bool bProcessResponding = false;
		public int exitCode = 0;
		public int timeOut = 30000;

		public WSClassLibrary.wsDatabaseWebService wsdb = new WSClassLibrary.wsDatabaseWebService();

		/// <summary>
		/// Starts IExplore.exe through the shell with no arguments.
		/// </summary>
		public void wmxOpenWebApplication(string myAppPath)
		{
			System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(Environment.CurrentDirectory);
			string fldr = dirInfo.FullName;
			System.Diagnostics.Process.Start("IExplore.exe");
		}

		// Use the Process class to start some applications

		public void wmxOpenWithArguments()
		{
			// open an HTML file in Internet Explorer
			System.Diagnostics.Process.Start("IExplore.exe", "http://localhost/nexocdx");
		}


		/// <summary>
		/// Starts cmd with cmdParams as its arguments after checking that the file named in
		/// cmdParams exists in the current directory. Callers pass cmd wrapped in quotes, for
		/// example "\"javaw\"", and Trim('"') turns it back into javaw before it becomes the file
		/// name.
		/// </summary>
		public void wmxOpenWithStartInfo(string cmd, string cmdParams, string pwd)
		{
			ProcessStartInfo startInfo = new ProcessStartInfo(cmd.Trim('"'));

			if(!pwd.Equals(""))
			{
				// Environment.CurrentDirectory belongs to the whole process, so setting it affects
				// every request the application is serving. With UseShellExecute false and no
				// WorkingDirectory set, the started program inherits this directory, and the
				// existence check below searches it.
				Environment.CurrentDirectory = pwd;
			}

			// A missing file throws before anything is logged or started. The return value is not
			// used here; only the exception stops the launch.
			wmxExistsThisProcess(cmdParams);

			startInfo.UseShellExecute = false;
			startInfo.RedirectStandardOutput = false;
			startInfo.WindowStyle = ProcessWindowStyle.Hidden;

			string moduleName = "exe_cmd";
			string msg;
			msg = "<br/>cmd:[" + cmd + "]";
			msg = msg + "<br/>pms:[" + cmdParams + "]";
			msg = msg + "<br/>pwd:[" + pwd + "]";
			msg = msg + "";
			// The log entry is written before Process.Start, so a start that fails still leaves
			// the command, parameters and directory in the log.
			wsdb.wmxWriteLog(moduleName,msg);

			startInfo.Arguments = cmdParams;
			// Process.Start returns without waiting, and the Process it returns is not kept, so
			// callers cannot follow or stop the program.
			System.Diagnostics.Process.Start(startInfo);

		}

		/// <summary>
		/// Starts cmd through the shell, with no existence check and no log entry.
		/// </summary>
		public void wmxOpenWithShellStartInfo(	string cmd,
												string cmdParams,
												string pwd)
		{
			ProcessStartInfo startInfo = new ProcessStartInfo(cmd);

			if(!pwd.Equals(""))
			{
				Environment.CurrentDirectory = pwd;
			}

			startInfo.UseShellExecute = true;
			startInfo.RedirectStandardOutput = false;

			// Only startInfo.FileName is carried over; the two-string Process.Start overload
			// builds its own start settings.
			System.Diagnostics.Process.Start(startInfo.FileName, cmdParams.Replace("\\", "\\\\")); // Mono splits the arguments as a shell does: keep the backslashes of Windows paths

		}

		/// <summary>
		/// Returns true when exactly one file in the current directory matches the last
		/// backslash-separated part of cmdParams, and throws otherwise. For example, "lib\\wc.jar"
		/// becomes the pattern "wc.jar". With no backslash, LastIndexOf gives -1, so the whole
		/// string is used. The part is passed to GetFiles as a search pattern, so wildcards can
		/// match more than one file, which counts as not found.
		/// </summary>
		public bool wmxExistsThisProcess(string cmdParams)
		{
			bool bexistsProcess = false;

			string cmdFile;
			cmdFile = cmdParams.Substring(cmdParams.LastIndexOf('\\')+1);

			System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(Environment.CurrentDirectory);
			string fldr = dirInfo.FullName;
			bool exists = dirInfo.Exists;
			bexistsProcess = dirInfo.GetFiles(cmdFile).Length.Equals(1);

			if(!bexistsProcess)
			{
				throw new System.Exception("No existe el módulo [" + cmdFile + "] en la ruta de acceso [" + fldr + "]");
			}

			return bexistsProcess;
		}

		/// <summary>
		/// Runs cmd synchronously and returns its exit code, with standard output placed in the out
		/// parameter.
		/// </summary>
		public int wmxExecuteProcess(	string cmd,
										string cmdParams,
										string workingDirectory,
										int timeout,
										out string stdOutput)
		{
			using (Process process = new Process { StartInfo = new ProcessStartInfo(cmd,cmdParams) })
			{
				process.StartInfo.WorkingDirectory = workingDirectory;
				process.StartInfo.CreateNoWindow = false;
				process.StartInfo.UseShellExecute = false;
				process.StartInfo.RedirectStandardOutput = true;
				process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
				process.Start();
				// ReadToEnd blocks until the child closes its output, usually when it exits.
				// Reading before waiting keeps a full output pipe from stalling the child.
				stdOutput = process.StandardOutput.ReadToEnd();
				// If timeout milliseconds pass before the process exits, WaitForExit returns false
				// and reading ExitCode throws InvalidOperationException.
				process.WaitForExit(timeout);
				return(process.ExitCode);
			}
		}

		/// <summary>
		/// Runs the browser and notepad launch helpers one after another on a new instance.
		/// </summary>
		private void wmxCheckProcess()
		{
			string cshc;
			cshc = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Favorites);

			ComponentInterfaceProcess cop = new ComponentInterfaceProcess();
			
			cop.wmxOpenWebApplication(cshc);
			cop.wmxOpenWithArguments();
			cop.wmxOpenWithStartInfo("notepad","","");
		}


	}

	/* <summary>*/
	/// Requerimientos y configuración del ambiente de ejecución
	/* </summary>*/
	public class RunTimeEnvironment
	{
		/// <summary>
		/// Filled by wmxGetRunTimeEnvironment from the rte.* appSettings keys. Each jar and pwd
		/// pair is one launch target: up for Button1, wc for Button2 and si for Button3, all
		/// started with javaw.
		/// </summary>
		public string javaw;
		public string upjar;
		public string uppwd;
		public string wcjar;
		public string wcpwd;
		public string sijar;
		public string sipwd;
	}

	/* <summary>*/
	/// Class InterfaceServicePage. (servicio de fondo y ventana de control)
	/* </summary>*/
	public class InterfaceServicePage : System.Web.UI.Page
	{
		public WSClassLibrary.wsDatabaseWebService wsdb = new WSClassLibrary.wsDatabaseWebService();

		public RunTimeEnvironment rte = new RunTimeEnvironment();

		/// <summary>
		/// Set in OnInit from the database service's security environment, before the access check
		/// runs.
		/// </summary>
		public int backEndMode = 0;

		/* <summary>*/
		/// Refrescar el modo de respuesta del back-end
		/* </summary>*/
		/// <param name="mode">mode of back-end</param>
		public void wmxSetBackEndMode(int mode)
		{
			this.backEndMode = mode;
		}


		/* <summary>*/
		/// Maneja el evento Init para configurar la interfase
		/* </summary>*/
		/// <param name="e">Objeto EventArgs</param>
		protected override void OnInit(EventArgs e)
		{
		   // The back-end mode is read outside the try block, so an exception there reaches the
		   // framework. Any exception during the access check or control setup instead shows the
		   // unauthorized message and reports the failure, with its message, to the back end.
		   base.OnInit(e);
				
			wmxSetBackEndMode
				(wsdb.wmxGetSecurityEnvironment().BackEndMode);

			try
			{
				wmxOnInitContext(this);
			}
			catch(System.Exception oe)
			{
				wmxShowInfoAuth();
				wsdb.wmxBackEndResponseSecurityInfo(false, oe.Message, null);
			}
		}


		/* <summary>*/
		/// Manejador de administración del evento de inicialización del contexto de página
		/* </summary>*/
		/// <param name="ths">obj this</param>
		public WSClassLibrary.ReportSecurityInfo
			wmxOnInitContext(InterfaceServicePage ths)
		{
			// checar procesamiento del back-end

			WSClassLibrary.ReportSecurityInfo
				info = wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());

			// When access is denied, control setup is skipped entirely.
			if(!info.b_allowed)
			{
				ths.wmxShowInfoAuth();
				return info;
			}

			// Buttons are set up only on the first request. On postbacks, the Enabled values kept
			// in view state, including those switched off by the click handlers, stay as they
			// were.
			if (!ths.Page.IsPostBack)
			{
				ths.wmxOnInitEnabledContext();
			}

			return info;
		}


		/* <summary>*/
		/// Mensajes e información del sistema (Error Handler)
		/* </summary>*/
		public void wmxShowInfoAuth()
		{
			// Across this class, Button1 and Status1 are always null-checked, while the other
			// buttons and labels are used directly. Only those two may be left out of the page
			// markup.
			HtmlTable1.Visible = false;
			if (Button1!=null) {Button1.Enabled = false;}
			Button2.Enabled = false;
			Button3.Enabled = false;
			string msg;
			msg = "<font color=red>";
			msg = msg + "<i><b>Usuario no autorizado o sin nivel de permiso<br/>";
			msg = msg + "suficiente para realizar esta operación<br/></b></i>";
			msg = msg + "</font>";
			reval5.Text = msg;
			HtmlTable2.Visible = true;
		}

		protected System.Web.UI.WebControls.Label reval5;

		/// <summary>
		/// Sets which launch buttons are usable, each status label following its button. MasterMode
		/// 0 turns all three off. Otherwise, HardLock 0 enables Button1 and Button2 and disables
		/// Button3, and any other HardLock enables Button1 and Button3 and disables Button2. For
		/// example, MasterMode 1 with HardLock 0 leaves only Button3 disabled. The values come from
		/// the security service, not from wsdb.
		/// </summary>
		private void wmxEnableInterfaceBasedOnMode()
		{
			WSClassLibrary.wsSecurityWebService wss = new WSClassLibrary.wsSecurityWebService();
			int MasterMode = wss.wmxGetSecurityEnvironment().MasterMode;
			int HardLock = wss.wmxGetSecurityEnvironment().HardLock;

				
			if (MasterMode==0x00)
			{
				if (Button1!=null) {Button1.Enabled = false; if (Status1!=null) {Status1.Enabled=false;} }
				Button2.Enabled = false;Status2.Enabled=false;
				Button3.Enabled = false;Status3.Enabled=false;
			}
			else
			{
				if (HardLock==0x00)
				{
					if (Button1!=null) {Button1.Enabled = true; if (Status1!=null) {Status1.Enabled=true;} }
					Button2.Enabled = true;Status2.Enabled=true;
					Button3.Enabled = false;Status3.Enabled=false;
				}
				else
				{
					if (Button1!=null) {Button1.Enabled = true; if (Status1!=null) {Status1.Enabled=true;} }
					Button2.Enabled = false;Status2.Enabled=false;
					Button3.Enabled = true;Status3.Enabled=true;
				}
			}
		}

		/* <summary>*/
		/// Configurar el ambiente de websuite en el encabezado de página
		/* </summary>*/
		public void wmxOnInitEnabledContext()
		{
			// opciones activas o no disponibles según el estado del sistema

			wmxEnableInterfaceBasedOnMode();

			// The start texts are set whether or not the button was enabled above.
			if (Status1!=null)
			{
				Status1.Text = "inicia actualizador de software";
				Status1.ForeColor = System.Drawing.Color.DarkGreen;
			}

			Status2.Text = "inicia interfase de datos TCPIP";
			Status2.ForeColor = System.Drawing.Color.DarkGreen;

			Status3.Text = "inicia interfase de datos SERIE";
			Status3.ForeColor = System.Drawing.Color.DarkGreen;

		}

		/// <summary>
		/// Builds a new RunTimeEnvironment on each call. A missing key leaves its field null, and a
		/// null jar or pwd later makes wmxOpenWithStartInfo throw; the button handler turns that
		/// into the error status.
		/// </summary>
		public RunTimeEnvironment wmxGetRunTimeEnvironment()
		{
			RunTimeEnvironment RTE = new RunTimeEnvironment();

			RTE.javaw		= ConfigurationSettings.AppSettings["rte.javaw"];

			RTE.upjar		= ConfigurationSettings.AppSettings["rte.upjar"];
			RTE.uppwd		= ConfigurationSettings.AppSettings["rte.uppwd"];

			RTE.wcjar		= ConfigurationSettings.AppSettings["rte.wcjar"];
			RTE.wcpwd		= ConfigurationSettings.AppSettings["rte.wcpwd"];

			RTE.sijar		= ConfigurationSettings.AppSettings["rte.sijar"];
			RTE.sipwd		= ConfigurationSettings.AppSettings["rte.sipwd"];

			return RTE;
		}


		/* <summary>*/
		/// Requerimientos de ejecución: Parámetros requeridos
		/* </summary>*/
		public bool wmxCheckRequiredParameters()
		{
			// Throws when the smdr_db_year setting is empty, so on return the result is always
			// false. The local wsdb is a separate service instance from the page field.
			bool required = false;
			WSClassLibrary.wsDatabaseWebService wsdb;
			wsdb = new WSClassLibrary.wsDatabaseWebService();
			string smdr_db_year;
			smdr_db_year = wsdb.wmGetSettingValue("smdr_db_year");

			if(smdr_db_year.Equals(""))
			{
				required = true;
				throw new System.Exception("El parámetro [smdr_db_year] no está configurado.");
			}

			return required;
		}


		/// <summary>
		/// The button is disabled before the launch and stays disabled even when an error occurs,
		/// so a repeated click cannot start a second copy within the same page state. Unlike
		/// Button2 and Button3, this launch does not require smdr_db_year.
		/// </summary>
		public void Button1_Click(object sender, System.EventArgs e)
		{
			Button1.Enabled = false;

			try
			{
				rte = wmxGetRunTimeEnvironment();

				string cmd		= "\"" + rte.javaw + "\"";
				string cmdParams= rte.upjar;
				string cmdPwd	= rte.uppwd;

				ComponentInterfaceProcess cop = new ComponentInterfaceProcess();

				cop.wmxOpenWithStartInfo(cmd, cmdParams, cmdPwd);

				if (Status1!=null)
				{
					wmxSetStatusOnLabel(Status1,0x01);
				}
			}
			catch(System.Exception oe)
			{
				// Errors go straight into the response with a per-button tag, and the status label
				// switches to red.
				Response.Write("<font color='#cc0000'><b>#tsh_info[41]:</b><br/>" + oe.Message + "</font>");
				if (Status1!=null)
				{
					wmxSetStatusOnLabel(Status1,0x02);
				}
			}
		}


		/// <summary>
		/// The smdr_db_year check runs first, so when it is missing no process is started and the
		/// exception message is shown.
		/// </summary>
		public void Button2_Click(object sender, System.EventArgs e)
		{
			Button2.Enabled = false;

			try
			{
				wmxCheckRequiredParameters();
				rte = wmxGetRunTimeEnvironment();

				string cmd		= "\"" + rte.javaw + "\"";
				
				string cmdParams= rte.wcjar;
				string cmdPwd	= rte.wcpwd;

				ComponentInterfaceProcess cop = new ComponentInterfaceProcess();
				cop.wmxOpenWithStartInfo(cmd, cmdParams, cmdPwd);
				wmxSetStatusOnLabel(Status2,0x01);
			}
			catch(System.Exception oe)
			{
				Response.Write("<font color='#cc0000'><b>#tsh_info[42]:</b><br/>" + oe.Message + "</font>");
				wmxSetStatusOnLabel(Status2,0x02);
			}
		}

		/// <summary>
		/// Same flow as Button2_Click, but uses the si jar and directory.
		/// </summary>
		public void Button3_Click(object sender, System.EventArgs e)
		{
			Button3.Enabled = false;

			try
			{
				wmxCheckRequiredParameters();
				rte = wmxGetRunTimeEnvironment();

				string cmd		= "\"" + rte.javaw + "\"";
				string cmdParams= rte.sijar;
				string cmdPwd	= rte.sipwd;

				ComponentInterfaceProcess cop = new ComponentInterfaceProcess();
				cop.wmxOpenWithStartInfo(cmd, cmdParams, cmdPwd);
				wmxSetStatusOnLabel(Status3,0x01);
			}
			catch(System.Exception oe)
			{
				Response.Write("<font color='#cc0000'><b>#tsh_info[43]:</b><br/>" + oe.Message + "</font>");
				wmxSetStatusOnLabel(Status3,0x02);
			}
		}


		/* <summary>*/
		/// Configurar el valor de el label de status
		/* </summary>*/
		/// <param name="Status">Label</param>
		/// <param name="state">Estado</param>
		public void wmxSetStatusOnLabel(Label Status, int state)
		{
			// Only state 1 (running, orange) and state 2 (error, red) change the label; any other
			// value leaves it as it is.
			if(state==0x01)
			{
				Status.Text = "proceso en ejecución (ventana o ícono de control)";
				Status.ForeColor = System.Drawing.Color.DarkOrange;
			}

			if(state==0x02)
			{
				Status.Text = "error de ejecución";
				Status.ForeColor = System.Drawing.Color.Red;
			}
		}

		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable2;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.Button Button3;
		protected System.Web.UI.WebControls.Label Status1;
		protected System.Web.UI.WebControls.Label Status2;
		protected System.Web.UI.WebControls.Label Status3;
	}


	/* <summary>*/
	/// Importador de registros SMDR mediante capturar al sistema un archivo en línea
	/* </summary>*/
	public class ImportDataPage : System.Web.UI.Page
	{
		public WSClassLibrary.wsDatabaseWebService wsdb = new WSClassLibrary.wsDatabaseWebService();

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			wmxOnInitContext(this);
		}

		/* <summary>*/
		/// Manejador de administración del evento de inicialización del contexto de página
		/* </summary>*/
		/// <param name="ths">Contexto de Página</param>
		public WSClassLibrary.ReportSecurityInfo wmxOnInitContext(ImportDataPage ths)
		{
			// habilitar acceso a la vista de monitoreo

			WSClassLibrary.ReportSecurityInfo
				info = wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());

			// When access is denied, the message is shown and the year list is not bound.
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

			// The form parts are hidden, but import_result stays visible to carry the message.
			HtmlTable1.Visible = false;
			divisor1.Visible = false;
			add_info1.Visible = false;

			update_import_result(msg);
		}


		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
		protected System.Web.UI.WebControls.DropDownList bytime;
		protected System.Web.UI.WebControls.Label import_result;
		protected System.Web.UI.WebControls.Label add_info1;

		protected System.Web.UI.HtmlControls.HtmlControl divisor1;
		protected System.Web.UI.HtmlControls.HtmlInputFile filMyFile;

		#region actualizar campos de importación de datos
		/* <summary>*/
		/// binding: lista de años en la selección de datos
		/* </summary>*/
		public void BindDataGrid()
		{
			// After binding, bytime.Text holds the selected year, which get_data_from_file reads.
			bytime.DataSource = wsdb.wmGetImportYearListDataTable();
			bytime.DataBind();

			update_import_result("<i>datos no procesados</i>");
		}

		private void update_import_result(string info)
		{
			import_result.Text = info;
		}

		/* <summary>*/
		/// Obtener el nombre del archivo a partir de la ruta de origen de los datos
		/* </summary>*/
		private string getFileNamePostedBack()
		{
			string fileName = "";

			if(filMyFile.PostedFile != null)
			{
				fileName = filMyFile.PostedFile.FileName;
				// Keeps only the text after the last backslash or slash, because the posted name
				// can include the client's path. For example, "C:\\dir\\calls.txt" becomes
				// "calls.txt". A bare name gives -1+1 = 0 and is unchanged.
				fileName = fileName.Substring(fileName.LastIndexOfAny(new char[] {'\\', '/'})+1);
			}
			return fileName;
		}
		#endregion

		#region control de importación de datos
		public void submit_Click(object sender, System.EventArgs e)
		{
			// Clears the previous result before importing.
			update_import_result(" ");
			get_data_from_file();
		}


		/* <summary>*/
		/// ruta completa del archivo de origen de datos
		/* </summary>*/
		public string	get_source_path()
		{
			string fileName = getFileNamePostedBack();
			string sourcePath = Server.MapPath("data/velnovex/" + fileName);

			// With no file posted, the name is empty and the mapped folder path ends in a
			// separator. That case becomes "", which the callers treat as "no source selected".
			if(sourcePath.EndsWith("\\") || sourcePath.EndsWith("/"))
			{
				sourcePath = "";
			}
			return sourcePath;
		}

		/// <summary>
		/// Checks the source and the year, reads the file into dataList, inserts the list for the
		/// chosen year, and reports the count. For example, 120 lines read with 118 inserted shows
		/// "Registros procesados: 118" in red; the text is green only when the inserted count
		/// equals dataList.Count.
		/// </summary>
		public void	get_data_from_file()
		{
			int read_n = 0;
			string import_msg = "";
			
			string sourcePath = get_source_path();
			
			string import_counter = "0";
			string project_year = "2009";

			if(sourcePath.Equals(""))
			{
				import_msg = import_msg + "<font color=red><i><b>Falta seleccionar el origen de datos</b></i></font>";
				update_import_result(import_msg);
				return;
			}

			if(bytime.Text.Equals(""))
			{
				import_msg = import_msg + "<font color=red><i><b>Falta seleccionar el año</b></i></font>";
				update_import_result(import_msg);
				return;
			}

			project_year = bytime.Text;
			
			// Fills dataList as a side effect. A read error is written by the reader itself, and
			// the insert below still runs with whatever lines were collected.
			import_msg = wmReadImportDataFromFileToList(sourcePath);

			// insertar la colección de datos
			// del archivo en la base de datos
			try
			{
				read_n = wsdb.wmInsertDataListIntoDB(dataList, project_year);

				import_counter = read_n.ToString();

				if(read_n == dataList.Count)
				{
					import_msg = import_msg + "<font color=green><b>Registros procesados: " + import_counter + "</b></font><br/>";
				}
				else
				{
					import_msg = import_msg + "<font color=red><b>Registros procesados: " + import_counter + "</b></font><br/>";
				}

				// The session info is updated only when the insert call returns normally.
				wsdb.wmUpdateImportSessionInfo(import_counter);

				sourcePath = "";
			}
			catch(System.Exception e0)
			{
				dataList.Clear();

				import_counter = read_n.ToString();

				import_msg = import_msg + "<font color=red><b>Registros procesados: " + import_counter + "</b></font><br/>";
				// If the insert throws, read_n is still 0, so the reported count is 0.
				Response.Write("Error de procesamiento [" + import_counter + "]<br/>" + e0.Message);
			}
			finally
			{
				// dataList is emptied on every path, so its lines do not carry into a later import
				// on the same page object.
				dataList.Clear();
			}
			update_import_result(import_msg);
		}

		/// <summary>
		/// Shared between wmReadImportDataFromFileToList, which fills it, and get_data_from_file,
		/// which inserts it. It holds one line per entry, with no parsing.
		/// </summary>
		public IList<string> dataList = new List<string>();


		public string wmReadImportDataFromFileToList(string sourcePath)
		{
			int read_n = 0;
			string import_msg = "";
			string import_counter = "0";

			try
			{
				if(sourcePath.Equals(""))
				{
					import_msg = import_msg + "<font color=red><i><b>Seleccionar el origen de datos</b></i></font>";
					return import_msg;
				}
			
				import_msg = import_msg + "<b>" + sourcePath + "</b><br/><br/>";

				// Cleared before reading so that only the current file's lines are inserted.
				dataList.Clear();

				System.IO.StreamReader instream = System.IO.File.OpenText(sourcePath);
				string in_line = null;
				// read a file line by line.

				while((in_line = instream.ReadLine()) != null)
				{ 
					read_n = read_n + 1;

					dataList.Add(in_line);
				}
				instream.Close();

				import_counter = read_n.ToString();
				import_msg = "<font color=blue><b>Registros leídos: " + import_counter + "</b></font><br/>";
			}
			catch(System.Exception e0)
			{
				// Exceptions are written to the response instead of being thrown, so the caller
				// cannot tell a failed read from a short file.
				Response.Write("Error de procesamiento [sourcePath=" + sourcePath + "]<br/>" + e0.Message);
			}
			return import_msg;
		}


		#endregion
	}
}

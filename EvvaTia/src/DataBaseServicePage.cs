/*
 * Runs database backup, update and restore jobs from a web page. It turns a posted file name or a
 * hidden-field path into a full path and passes it to a batch script started through cmd.exe. Each
 * click handler resolves its path, stops with a red message if none results, and hands the path to
 * its process method. Those methods reload the folder settings from AppSettings, reject paths
 * holding shell characters, start the script, and then log the job through the web service and
 * write a red or green outcome into import_result. Page access is checked in OnInit, and a refused
 * user has both tables and add_info1 hidden.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MiroVo;
using WSClassLibrary;

namespace EvvaTia
{
	/// <summary>
	///		Summary description for DataBaseServicePage.
	/// </summary>
	public class DataBaseServicePage : System.Web.UI.Page
	{
		/// <summary>
		/// Overwritten from configuration by get_scriptpath and by each process method before its
		/// fields are read.
		/// </summary>
		public RunTimeEnvironment rte = new RunTimeEnvironment();
		public wsDatabaseWebService wsdb = new wsDatabaseWebService();
		
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable1;
		protected System.Web.UI.HtmlControls.HtmlTable HtmlTable3;
		/// <summary>
		/// Only the FileName of the posted file is read by this class; it decides the backup folder
		/// and is not used as the backup name.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputFile inBackupFile;
		protected System.Web.UI.WebControls.HiddenField inRestorePath;
		protected System.Web.UI.WebControls.HiddenField inUpdatePath;
		protected System.Web.UI.WebControls.Label import_result;
		protected System.Web.UI.WebControls.Label add_info1;

		public static IList<string> dataList = new List<string>();

		protected override void OnInit(EventArgs e) {
			base.OnInit(e);
			// Runs during Init, ahead of the click handlers; the returned security info is
			// discarded here.
			this.wmxOnInitContext(this);
		}

		/// <summary>
		/// Asks the web service whether this page is allowed, keyed by the ToString of the header's
		/// naming container. On refusal it shows the refusal message and skips binding. For an
		/// allowed user it sets the idle status text on the first request only. Any exception
		/// writes its text straight into the response and also shows the refusal message; ret keeps
		/// its default value if the lookup itself threw.
		/// </summary>
		public ReportSecurityInfo wmxOnInitContext(DataBaseServicePage ths) {
			ReportSecurityInfo ret = default(ReportSecurityInfo);
			try {
				ret = this.wsdb.wmxGetReportInfoAuth(ths.Page.Header.NamingContainer.ToString());
				if (!ret.b_allowed) {
					ths.wmxShowInfoAuth();
					return ret;
				}
				if (!ths.Page.IsPostBack) {
					ths.BindDataGrid();
				}
			} catch (Exception ex) {
				Response.Write("<font color='#cc0000'><b>tsh_info[45]:</b><br/>Base de datos con registros no válidos.<br/>" + ex.Message + "</font>");
				ths.wmxShowInfoAuth();
			}
			return ret;
		}

		/// <summary>
		/// Puts the refusal text into import_result after hiding the two tables and the extra info
		/// label.
		/// </summary>
		public void wmxShowInfoAuth() {
			String info =  "<font color='#cc0000'><i><b>Usuario no autorizado o sin nivel de permiso" +
				"<br/>suficiente para realizar otras operaciones" +
				"<br/></b></i></font>";
			this.HtmlTable1.Visible = false;
			this.HtmlTable3.Visible = false;
			this.add_info1.Visible = false;
			this.update_import_result(info);
		}
		
		/// <summary>
		/// Binds no grid; it only resets the status label to the gray not-processed text.
		/// </summary>
		public void BindDataGrid() {
			this.standby_Result(false);
		}

		private void update_import_result(string info) {
			import_result.Text = info;
		}
		
		/// <summary>
		/// Builds a fresh settings object from the seven rte.* AppSettings keys on every call, and
		/// a missing key leaves its field null. Of these fields, only uppwd is read in this class,
		/// as the root folder for the data and setup paths.
		/// </summary>
		public RunTimeEnvironment wmxGetRunTimeEnvironment() {
			RunTimeEnvironment ret = new RunTimeEnvironment();
			ret.javaw=System.Configuration.ConfigurationSettings.AppSettings["rte.javaw"];
			ret.upjar=System.Configuration.ConfigurationSettings.AppSettings["rte.upjar"];
			ret.uppwd=System.Configuration.ConfigurationSettings.AppSettings["rte.uppwd"];
			ret.wcjar=System.Configuration.ConfigurationSettings.AppSettings["rte.wcjar"];
			ret.wcpwd=System.Configuration.ConfigurationSettings.AppSettings["rte.wcpwd"];
			ret.sijar=System.Configuration.ConfigurationSettings.AppSettings["rte.sijar"];
			ret.sipwd=System.Configuration.ConfigurationSettings.AppSettings["rte.sipwd"];
			return ret;
		}

		/// <summary>
		/// Joins the local time as year, month, day, hour, minute and second, each part
		/// zero-padded, so all names have the same width and sort by time. For example, month 3,
		/// day 7 at 14:05:09 gives 0307140509 after the four-digit year. Two calls within the same
		/// second return the same name.
		/// </summary>
		public string getBackupFileName() {
			DateTime dateTime = DateTime.Now;
			string num4digit = dateTime.Year.ToString().PadLeft(4, '0');
			string num2digitMonth = dateTime.Month.ToString().PadLeft(2, '0');
			string num2digitDay = dateTime.Day.ToString().PadLeft(2, '0');
			string num2digitHour = dateTime.Hour.ToString().PadLeft(2, '0');
			string num2digitMinute = dateTime.Minute.ToString().PadLeft(2, '0');
			string num2digitSecond = dateTime.Second.ToString().PadLeft(2, '0');
			string ts = num4digit + num2digitMonth + num2digitDay + num2digitHour + num2digitMinute + num2digitSecond;
			return "mysql_backup_" + ts + ".sql";
		}

		private void updateLabelBackupFullPath(string info) {
		}
		
		/// <summary>
		/// Returns empty unless the posted name has a backslash after its first character.
		/// Otherwise it keeps the part from the last backslash on, backslash included, and maps it
		/// under the site's data/backup folder. For example, C:\dir\a.sql keeps \a.sql and maps
		/// data/backup/\a.sql, while a bare a.sql yields empty, so backup_Click falls back to its
		/// default folder.
		/// </summary>
		private string getBackupFileNamePostedBack() {
			string fileName = "";
			int slash = 0;
			
			if (this.inBackupFile.PostedFile != null && !this.inBackupFile.PostedFile.FileName.Equals("")) {
				//strip off the path from the filename
				slash = inBackupFile.PostedFile.FileName.LastIndexOf('\\');
				if (slash > 0) {
					fileName = inBackupFile.PostedFile.FileName.Substring(slash);
					fileName = Server.MapPath("data/backup/" + fileName);
				}
			}
			return fileName;
		} 

		/// <summary>
		/// Only switches the status label to the green processed text; no backup runs here.
		/// </summary>
		public void backup_Change(object sender, EventArgs e) {
			this.standby_Result(true);
		}
		
		/// <summary>
		/// Turns a subfolder keyword into a file path under the configured root. A backup uses the
		/// posted file name. An update uses the hidden-field value cut at its last backslash, or
		/// given a leading one if it has none. A restore uses the fixed name RESTORE_origen in the
		/// backup folder.
		/// </summary>
		public string get_scriptpath(string subfolder) {
			rte = this.wmxGetRunTimeEnvironment();
			// Doubled backslashes in the setting are collapsed, so C:\\app becomes C:\app.
			string retFullPath = rte.uppwd.Replace("\\\\", "\\");
			string fileName = "";
			int slash = 0;

			if (subfolder.Equals("backup")) {
				fileName = inBackupFile.PostedFile.FileName;
			}

			if (subfolder.Equals("update")) {
				int updateSlash = inUpdatePath.Value.LastIndexOf('\\');
				fileName = updateSlash >= 0 ? inUpdatePath.Value.Substring(updateSlash) : "\\" + inUpdatePath.Value;
			}

			if (subfolder.Equals("restore")) {
				fileName = "RESTORE_origen";
				subfolder = "backup";
			}

			slash = fileName.LastIndexOf('\\');
			if (slash <= 0) {
				if (subfolder.Equals("update")) {
					// Update names already begin with a backslash, so none is added between folder
					// and name.
					fileName = retFullPath + "\\data\\" + subfolder + fileName;
				}
				else {
					fileName = retFullPath + "\\data\\" + subfolder + "\\" + fileName;
				}
			}

			return fileName;
		}
		
		/// <summary>
		/// Resolves the target folder from the posted file name, or from get_scriptpath when that
		/// yields nothing, and stores the backup under a fresh timestamped name in that folder.
		/// </summary>
		public void backup_Click(object sender, EventArgs e) {
		 	string info = "";
			string defaultFile = this.get_scriptpath("backup");
			string postedFile = getBackupFileNamePostedBack();
				
			// Empty means no usable posted name; the blue message notes the predefined target and
			// the configured path replaces it.
			if (postedFile.Equals("")) {
				info = "<font color='blue'><i><b>BACKUP destino predefinido</b></i></font>";
				this.update_import_result(info);
				postedFile = defaultFile;
			}

			// Keeps only the folder part, so root\data\backup\ becomes root\data\backup before the
			// timestamped name is appended.
			int slashPosition = postedFile.LastIndexOf('\\');
			postedFile = postedFile.Substring(0, slashPosition);
			if (!postedFile.Equals("")) {
				postedFile = postedFile + "\\" + this.getBackupFileName();
				this.updateLabelBackupFullPath(postedFile);
			} 

			string backupFullPath = postedFile; 
			if (backupFullPath.Equals("destino no definido")) {
				info = "<font color=red><i><b>BACKUP " + backupFullPath + "</b></i></font>";
				this.update_import_result(info);
				return;
			}
		
			// This interim text is replaced by backup_Result once processBackup finishes.
			this.update_import_result("BACKUP ");
			this.processBackup(backupFullPath);
		} 

		/// <summary>
		/// Returns false when the text holds any listed cmd.exe control, quoting, variable or
		/// line-break character, and true for null. Each process method calls it before appending
		/// its path to the command line.
		/// </summary>
		private static bool IsSafeShellArgument(string argument) {
			if (argument == null) {
				return true;
			}
			return argument.IndexOfAny(new char[] { '&', '|', '<', '>', '^', '"', '%', '\r', '\n' }) < 0;
		}
		
		/// <summary>
		/// Runs the backup batch script from the configured setup\scripts\backup folder through
		/// cmd.exe /C, with the target path appended after the script name and that folder as
		/// working directory. done becomes true only when the launch call returns without an
		/// exception; a rejected path or a launch failure writes its message into the response
		/// instead.
		/// </summary>
		public void processBackup(string backupFullPath) {
			bool done=false;
			rte = this.wmxGetRunTimeEnvironment();
			string setupPath = rte.uppwd;
			try {
				if (!IsSafeShellArgument(backupFullPath)) {
					throw new ArgumentException("ruta no válida");
				}
				string commandName = "cmd.exe";
				string commandParams = "/C " + setupPath + "\\setup\\scripts\\backup\\nexocdx_backup_db.bat " + backupFullPath;
				string commandWorkDir = setupPath + "\\setup\\scripts\\backup";
				MiroVo.ComponentInterfaceProcess nwProcess = new MiroVo.ComponentInterfaceProcess();
				nwProcess.wmxOpenWithShellStartInfo(commandName, commandParams, commandWorkDir);
				done = true;
			} catch (Exception ex) {
				Response.Write("<font color='#cc0000'><b>#tsh_info[44]:</b><br/>" + ex.Message + "</font>");
			} finally {
				string entity = "backup_db";
				string fileName = backupFullPath;
				wsdb.wmxWriteLog(entity, fileName);
				backup_Result(backupFullPath, done);
			}
		} 

		/// <summary>
		/// Takes the path from the update hidden field; if it resolves to empty, a red message is
		/// shown and no script runs.
		/// </summary>
		public void update_Click(object sender, EventArgs e) {
			string info = "";
			string updatePath = inUpdatePath.Value;
			string updateFullPath = getUpdatePathPostedBack(updatePath);
			if (updateFullPath.Equals("")) {
				info = "<font color='red'><i><b>UPDATE archivo no definido</b></i></font>";
				this.update_import_result(info);
				return;
			}
			
			this.processUpdate(updateFullPath);
		} 

		/// <summary>
		/// Gray not-processed text for false, green processed text for true.
		/// </summary>
		private void standby_Result(bool done) {
		 	string info = "<font color='gray'><i><b>---- datos no procesados ----</b></i></font>";
		 	if (done) {
		 		info = "<font color='green'><i><b>datos procesados</b></i></font>";
		 	}
			this.update_import_result(info);
		}
		
		/// <summary>
		/// Red text for a failed launch, green for a started one, with the path HTML-encoded after
		/// the job name.
		/// </summary>
		private void update_Result(string updateFileName, bool done) {
			string info = "<font color='red'><i><b>UPDATE " + HttpUtility.HtmlEncode(updateFileName) + "</b></i></font>";
			if (done) {
				info = "<font color='green'><i><b>UPDATE " + HttpUtility.HtmlEncode(updateFileName) + "</b></i></font>";
			}
			this.update_import_result(info);
		}
		
		private void backup_Result(string backupFileName, bool done) {
			string info = "<font color='red'><i><b>BACKUP " + backupFileName + "</b></i></font>";
			if (done) {
				info = "<font color='green'><i><b>BACKUP " + backupFileName + "</b></i></font>";
			}
			this.update_import_result(info);
		}
		
		private void restore_Result(string restoreFileName, bool done) {
			string info = "<font color='red'><i><b>RESTORE " + HttpUtility.HtmlEncode(restoreFileName) + "</b></i></font>";
			if (done) {
				info = "<font color='green'><i><b>RESTORE " + HttpUtility.HtmlEncode(restoreFileName) + "</b></i></font>";
			}
			this.update_import_result(info);		
		}
		
		/// <summary>
		/// Null or empty input comes back unchanged. If the text after the last backslash or slash
		/// is exactly .., the result is empty. A name behind a separator keeps that separator and
		/// is mapped under data/update. A name with no separator goes to get_scriptpath, which
		/// reads the hidden field again rather than this argument.
		/// </summary>
		private string getUpdatePathPostedBack(string update_path) {
			string ret = "";
			int slash = 0;

			ret = update_path;

			if (ret != null && !ret.Equals("")) {
				// the file name is what follows the last '\' or '/'; a parent folder ("..") names no file
				slash = ret.LastIndexOfAny(new char[] { '\\', '/' });
				// With no separator slash is -1, so Substring(0) tests the whole text; both .. and
				// dir\.. give empty.
				if (ret.Substring(slash + 1).Equals("..")) {
					ret = "";
				}
				else if (slash >= 0) {
					ret = ret.Substring(slash);
					ret = Server.MapPath("data/update/" + ret);
				}
				else {
					ret = this.get_scriptpath("update");
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Same launch steps as processBackup, but with the update script; the update_db log entry
		/// and the encoded outcome are written in finally whatever the result.
		/// </summary>
		public void processUpdate(string updateFullPath) {
			bool done=false;
			rte = this.wmxGetRunTimeEnvironment();
			string setupPath = rte.uppwd;
			try {
				if (!IsSafeShellArgument(updateFullPath)) {
					throw new ArgumentException("ruta no válida");
				}
				string commandName = "cmd.exe";
				string commandParams = "/C " + setupPath + "\\setup\\scripts\\backup\\nexocdx_update_db.bat " + updateFullPath;
				string commandWorkDir = setupPath + "\\setup\\scripts\\backup";
				MiroVo.ComponentInterfaceProcess nwProcess = new MiroVo.ComponentInterfaceProcess();
				nwProcess.wmxOpenWithShellStartInfo(commandName, commandParams, commandWorkDir);
				done = true;
			} catch (Exception ex) {
				Response.Write("<font color='#cc0000'><b>#tsh_info[44]:</b><br/>" + ex.Message + "</font>");
			} finally {
				string entity = "update_db";
				string fileName = updateFullPath;
				wsdb.wmxWriteLog(entity, fileName);
				update_Result(updateFullPath, done);
			}			
		}

		/// <summary>
		/// Works like getUpdatePathPostedBack but maps under data/backup. A name without a
		/// separator is replaced by the fixed RESTORE_origen file that get_scriptpath returns.
		/// </summary>
		private string getRestorePathPostedBack(string restore_path) {
			string ret = "";
			int slash = 0;

			ret = restore_path;
			
			if (ret != null && !ret.Equals("")) {
				// the file name is what follows the last '\' or '/'; a parent folder ("..") names no file
				slash = ret.LastIndexOfAny(new char[] { '\\', '/' });
				if (ret.Substring(slash + 1).Equals("..")) {
					ret = "";
				}
				else if (slash >= 0) {
					ret = ret.Substring(slash);
					ret = Server.MapPath("data/backup/" + ret);
				}
				else {
					ret = this.get_scriptpath("restore");
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Writes only a marker line into the response; nothing is restored here.
		/// </summary>
		public void restore_Change(Object sender, EventArgs e) {
			HttpContext.Current.Response.Write("restore_Change<br/>");
		}
		
		/// <summary>
		/// An empty resolved path shows a red message and no script runs.
		/// </summary>
		public void restore_Click(Object sender, EventArgs e) {
			string info = "";
			string restorePath = inRestorePath.Value;
			string restoreFullPath = getRestorePathPostedBack(restorePath);
			if (restoreFullPath.Equals("")) {
				info = "<font color='red'><i><b>RESTORE origen no definido</b></i></font>";
				this.update_import_result(info);
				return;
			}
							
			this.processRestore(restoreFullPath);
		}

		/// <summary>
		/// Starts the restore script the same way as processBackup, then logs restore_db and sets
		/// the outcome in finally.
		/// </summary>
		public void processRestore(string restoreFullPath) {
			bool done=false;
			rte = this.wmxGetRunTimeEnvironment();
			string setupPath = rte.uppwd;
			try {
				if (!IsSafeShellArgument(restoreFullPath)) {
					throw new ArgumentException("ruta no válida");
				}
				string commandName = "cmd.exe";
				string commandParams = "/C " + setupPath + "\\setup\\scripts\\backup\\nexocdx_restore_db.bat " + restoreFullPath;
				string commandWorkDir = setupPath + "\\setup\\scripts\\backup";
				MiroVo.ComponentInterfaceProcess nwProcess = new MiroVo.ComponentInterfaceProcess();
				nwProcess.wmxOpenWithShellStartInfo(commandName, commandParams, commandWorkDir);
				done = true;
			} catch (Exception ex) {
				Response.Write("<font color='#cc0000'><b>#tsh_info[44]:</b><br/>" + ex.Message + "</font>");
			} finally {
				string entity = "restore_db";
				string fileName = restoreFullPath;
				wsdb.wmxWriteLog(entity, fileName);
				restore_Result(restoreFullPath, done);
			}
		}
	}
}

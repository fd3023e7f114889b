/*
 * Exposes an ASMX web service between the pages of a call-accounting application and a MySQL
 * database reached over ODBC. It covers login checks, SMDR call import, report queries, drop-down
 * lookup tables, edit operations on configuration tables, rate-zone computation from coordinates,
 * and license checks. Imported lines go from wmInsertDataListIntoDB through wmInsertSMDRLineIntoDB
 * and wmProcessSMDRLine, and then either to the call-record insert path or to the
 * check-in/check-out path in another service class. Many methods open and close the shared
 * odbcConn field around a single command, while others build their own connection from ConnStr
 * inside using blocks. Report methods leave a row count in the dbri field, which
 * wmGetDataBaseResultInfo reads afterwards, so a query has to run on the same instance before that
 * formatter is called.
 */
using System.Web;
using System.Web.Services;
using System.Web.UI.WebControls;
using System.Collections;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Text;
using System.Collections.Generic;
using NexoHardLibrary;
using System;

namespace WSClassLibrary
{
    /// <summary>
    /// NexoCDX: wsDatabaseWebService
    /// Methods: database data record handling web services
    /// Settings: ConnStr, odbcConn, sLogFileTime, sLogFileName
    /// </summary>
    
    [WebService(Namespace = "WebServicesClassLibraries")]
    public class wsDatabaseWebService : System.Web.Services.WebService
    {
        /// <summary>
        /// Each instance gets its own SystemSecurityInfo. Its license fields keep whatever the
        /// SystemSecurityInfo constructor sets until wmxCheckHardLock or wmxSetupHardLock passes a
        /// valid lock record to wmxUpdateSystemSecurityInfo. Several methods below create further
        /// wsDatabaseWebService instances for single calls, and each of those carries its own
        /// separate copy of this state.
        /// </summary>
        public wsDatabaseWebService() {
            
            ssinfo = new SystemSecurityInfo();
        }

        /// <summary>
        /// Returns fixed identification strings for the library, the class, the version and the
        /// build, so a client can tell which service build answered. Nothing is read from the
        /// database or the environment, so the call works even when MySQL is unreachable.
        /// </summary>
        [WebMethod(Description = "Get web service class information")]
        public WebServiceClassInfo wmGetClassInfo()
        {
            return new WebServiceClassInfo
               {
                    WebClassLibraryName = "WSClassLibrary",
                    WebClassServiceName = "wsDatabaseWebService",
                    WebClassServiceVersion = "1.8",
                    WebClassServiceBuild = "20110912"
                };
        }

        /// <summary>
        /// Holds the counters of the most recent query run on this instance. The summary
        /// data-source methods and wmGetQueryResultDataTable replace it with a new object and set
        /// rows_returned, and wmGetDataBaseResultInfo formats it later. wmxGetDestNacDataTable also
        /// fills it with import counters, which wmxGetDestNacDataSource then renders. It stays null
        /// until one of these has run, so call order on an instance matters.
        /// </summary>
        public DataBaseResultInfo dbri;

        /// <summary>
        /// License limits and module flags. wmxUpdateSystemSecurityInfo fills them from a
        /// hardware-lock record, and wmxCheckSystemSecurityInfo and wmxRetrieveLicenseInfo read
        /// them. Because each instance has its own copy, the limits are known only on an instance
        /// whose lock check has already succeeded.
        /// </summary>
        public SystemSecurityInfo ssinfo;

        /// <summary>
        /// DataBase Connection Settings: ConnStr, odbcConn
        /// </summary>

        public string ConnStr = "Driver={MySQL ODBC 3.51 Driver};Server=localhost;Database=nexosmdr;uid=root;pwd=YOUR_DB_PASSWORD;option=3";

        /// <summary>
        /// Shared connection for the methods that call odbcConn.Open and Close themselves,
        /// including wmxExecuteScalar and wmxExecuteNonQuery. It is built from its own literal, so
        /// editing ConnStr does not change it. Calling Open on an OdbcConnection that is already
        /// open throws InvalidOperationException, so methods that use it must not run inside one
        /// another while it is open.
        /// </summary>
        public OdbcConnection odbcConn =  new OdbcConnection(
            "Driver={MySQL ODBC 3.51 Driver};Server=localhost;Database=nexosmdr;uid=root;pwd=YOUR_DB_PASSWORD;option=3");

        
        /// <summary>
        /// Logging services: sLogFileTime, sLogFileName, sLogAppendMode
        /// </summary>
        
        private string sLogFileTime;
        /// <summary>
        /// Full path of the current day's log file. wmxCreateLogFile rebuilds it at the start of
        /// every wmxWriteLog and wmxViewLogFile call, so a service instance that lives past
        /// midnight moves on to the next day's file without any extra step.
        /// </summary>
        public string sLogFileName;
        /// <summary>
        /// Passed to the StreamWriter constructor as its append flag, so each wmxWriteLog call adds
        /// a line to the day's file. Set to false, every write would replace the whole file with a
        /// single line.
        /// </summary>
        public bool sLogAppendMode = true;

        /// <summary>
        /// Escapes a value to be placed inside a quoted SQL string literal
        /// </summary>

        private string sqlValue(string value)
        {
            // A null value passes through unchanged. Concatenating a null string in C# contributes
            // nothing, so callers that wrap the result in quotes produce the empty literal '' for
            // null input.
            if (value == null)
            {
                return null;
            }

            // Doubles backslashes and single quotes so the value can sit inside a single-quoted
            // MySQL literal; MySQL treats backslash as an escape inside strings by default, so
            // both need doubling. Example: the input it's a\b becomes it''s a\\b and reads back
            // unchanged once MySQL parses the literal.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// DebugServices: shows debug information on the current http response
        /// </summary>
        
        [WebMethod(EnableSession=false)]
        public void wmShowDebugInfoOnHttpContext(string info)
        {            
            // Writes directly into the current HTTP response, so the text appears inside whatever
            // page is rendering at the time. HttpContext.Current is null outside a request, and
            // this line would then throw NullReferenceException. wmInsertDataListIntoDB uses it to
            // report a failing import line.
            HttpContext context = HttpContext.Current;            
            context.Response.Write("<font color=red><b>debug_info:</b><br/>" + info + "<br/></font><br/>");
        }

        /// <summary>
        /// ShowTSHInfoServices: Shows TSH (troubleshoot) information 
        /// </summary>
        
        [WebMethod(EnableSession=false)]
        public void wmxShowTSHInfo(string tsh_code, string tsh_info)
        {
            // Same response-writing approach as the debug method, with the troubleshooting code
            // shown in brackets. wmGetSettingValue uses code 21 and 22, wmxGetRedirectURL 31,
            // wmxGetPrintingURL 32, and the two security response methods 09 and 19, so the code
            // identifies which step produced the message.
            HttpContext context = HttpContext.Current;            
            context.Response.Write("<font color=\"#cc0000\"><b>tsh_info[" + tsh_code + "]:</b><br/>" + tsh_info + "<br/></font><br/>");
        }


        /// <summary>
        /// =================== start: user_auth code ===================
        /// </summary>


        public DataSet wmGetUsers()
        {
            // Loads usernames and password values from smdr_users into a DataSet table of the same
            // name, using the shared connection. It has no WebMethod attribute, so it is reachable
            // only from code, not over SOAP.
            OdbcCommand myCommand = new OdbcCommand("SELECT username, password FROM smdr_users", odbcConn);
            myCommand.CommandTimeout = 30;
            OdbcDataAdapter myDataAdapter = new OdbcDataAdapter();
            myDataAdapter.SelectCommand = myCommand;
            // Fill opens a closed connection by itself and closes it again afterwards. Opening it
            // here keeps it open across the Fill, and the explicit Close below releases it.
            odbcConn.Open();
            DataSet myDataSet = new DataSet();
            myDataAdapter.Fill(myDataSet, "smdr_users");
            odbcConn.Close();
            return myDataSet;
        }

        /// <summary>
        /// Returns true when the user name and password pair matches a row in smdr_users. The check
        /// runs on the shared connection, and the password comparison happens inside the database
        /// rather than in C#.
        /// </summary>
        [WebMethod(Description = "Returns User Permission", EnableSession = false)]
        public bool wmGetUserPermission(string user, string pass)
        {
            bool bStatus = false;
            // The supplied password goes through MySQL's PASSWORD() function before the
            // comparison. wmUpdateUsers, wmUsersInsertDataRow and wmUsersUpdateDataRow store
            // passwords through the same function, so a stored value matches only when both sides
            // go through it.
            string dbSQLStr = "SELECT username, password FROM smdr_users WHERE username = ? and password = password(?)";
            OdbcCommand myCommand = new OdbcCommand(dbSQLStr, odbcConn);
            // A null user or pass becomes an empty string, so both parameters always carry a
            // value. ODBC binds parameters to the ? marks by position in the order they are added,
            // so the @ names serve only as labels.
            myCommand.Parameters.Add("@username", OdbcType.VarChar, 255).Value = user ?? "";
            myCommand.Parameters.Add("@password", OdbcType.VarChar, 255).Value = pass ?? "";
            myCommand.CommandTimeout = 30;
            odbcConn.Open();
            // ExecuteScalar returns the first column of the first row, or null when no row
            // matches. A non-null result therefore means the user and password pair exists.
            if (myCommand.ExecuteScalar() != null)
            {
                bStatus = true;
            }
            odbcConn.Close();
            return bStatus;
        }

        /// <summary>
        /// Writes the pending changes of the caller's smdr_users table back to the database. The
        /// adapter runs InsertCommand for added rows, UpdateCommand for modified rows and
        /// DeleteCommand for deleted rows. Each parameter reads its value from the named source
        /// column of the row being written.
        /// </summary>
        [WebMethod(Description = "Updates Users Information ", EnableSession = false)]
        public DataSet wmUpdateUsers(DataSet custDS)
        {
            OdbcDataAdapter myDataAdapter = new OdbcDataAdapter();
            myDataAdapter.InsertCommand = new OdbcCommand(
                "INSERT INTO smdr_users (username, password) " +
                "Values(?, PASSWORD(?))", odbcConn);

            // These two parameters fill the INSERT's ? marks in order from the username and
            // password columns. The password is hashed by PASSWORD() on the server, so the DataSet
            // carries plain text to the database.
            myDataAdapter.InsertCommand.Parameters.Add("@username", OdbcType.VarChar, 30, "username");
            myDataAdapter.InsertCommand.Parameters.Add("@password", OdbcType.VarChar, 100, "password");

            myDataAdapter.UpdateCommand = new OdbcCommand(
                "UPDATE smdr_users " +
                "Set username = ?, " +
                    "password = PASSWORD(?) " +
                "WHERE username = ?", odbcConn);

            myDataAdapter.UpdateCommand.Parameters.Add("@username", OdbcType.VarChar, 30, "username");
            myDataAdapter.UpdateCommand.Parameters.Add("@password", OdbcType.VarChar, 100, "password");

            // The third update parameter reads the row's Original username. A row whose username
            // was edited in the DataSet therefore still finds its old record; reading the current
            // value instead would target the new name and update nothing.
            OdbcParameter parameter = myDataAdapter.UpdateCommand.Parameters.Add("@old_username", OdbcType.VarChar, 30, "username");
            parameter.SourceVersion = DataRowVersion.Original;
            myDataAdapter.DeleteCommand = new OdbcCommand("DELETE FROM smdr_users WHERE username = ?", odbcConn);
            parameter = myDataAdapter.DeleteCommand.Parameters.Add("@username",
                OdbcType.VarChar, 30, "username");

            // Deleted rows have no current version, only an original one. The delete key must read
            // Original, or the adapter would fail to get a value for the parameter.
            parameter.SourceVersion = DataRowVersion.Original;
            // After each successful write the adapter marks the row Unchanged, and the same
            // DataSet object is returned. The caller ends up holding a DataSet that matches the
            // database state.
            myDataAdapter.Update(custDS, "smdr_users");
            return custDS;


        }

        /// <summary>
        /// =================== end: user_auth code ===================
        /// </summary>


        /// <summary>
        /// =================== start: check connectivity code ===================
        /// </summary>
        
        private int getErrorCodeFromErrorDesc(string errorDesc)
        {
            // Maps an exception message to a diagnostic code: 99 by default, 5 when the message
            // contains IM002 and 4 when it contains 10061. The two checks are not exclusive and
            // the later one wins, so a message holding both texts yields 4.
            int iErrCode = 99;

            if (errorDesc.Contains("IM002"))
            {
                iErrCode = 05;
            }

            // Checked after the IM002 test, so it overrides code 5 when both texts appear in the
            // same message.
            if (errorDesc.Contains("10061"))
            {
                iErrCode = 04;
            }

            return iErrCode; 
        }

        private string getErrorTroubleShootingFromErrorCode(int errorCode)
        {
            // This default text covers every code without a case below, including 99 from
            // getErrorCodeFromErrorDesc and 0 from a successful check.
            string errorTrouble = "La información disponible es insuficiente para determinar la causa del error";

            // Codes 4 and 5 come from getErrorCodeFromErrorDesc, and 9 comes from
            // wmCheckDatabaseConnection finding no users. Adding a new diagnostic means adding a
            // case here and a matching rule in the code mapper.
            switch (errorCode)
            {
                case 4:
                    errorTrouble = "El servicio de base de datos MySQL está detenido o no responde";
                    break;
                case 5:
                    errorTrouble = "El driver ODBC no está instalado o no responde";
                    break;
                case 9:
                    errorTrouble = "No existe ningún usuario administrador en la base de datos";
                    break;
            }
            
            return errorTrouble; 
        }
        
        /// <summary>
        /// Runs a small query against smdr_users and reports the outcome in a WebServiceErrorInfo
        /// instead of throwing. There are three outcomes: no error with code 0, code 9 when the
        /// table has no rows, or the exception details with a code derived from the message text.
        /// </summary>
        [WebMethod(Description = "Returns Diagnostics", EnableSession = false)]
        public WebServiceErrorInfo wmCheckDatabaseConnection()
        {
            string dbSQLStr = "SELECT username FROM smdr_users";
            
            WebServiceErrorInfo wsErrorInfo = new WebServiceErrorInfo();
            
            try
            {
                // The fields are set inside the try, so a successful run returns explicit empty
                // strings and code 0 rather than whatever the WebServiceErrorInfo constructor
                // leaves.
                wsErrorInfo.ErrorDetected = false;
                wsErrorInfo.ErrorCode = 0;
                wsErrorInfo.ErrorDescription = "";
                wsErrorInfo.ErrorBaseException = "";
                wsErrorInfo.ErrorType = "";
                wsErrorInfo.ErrorSource = "";
                
                OdbcCommand myCommand = new OdbcCommand(dbSQLStr, odbcConn);
                myCommand.CommandTimeout = 30;
                odbcConn.Open();

                // A null scalar means the query returned no rows, meaning smdr_users is empty. The
                // result is code 9, and its troubleshooting text comes from
                // getErrorTroubleShootingFromErrorCode.
                if (myCommand.ExecuteScalar() == null)
                {
                    wsErrorInfo.ErrorDetected = true;
                    wsErrorInfo.ErrorCode = 09;                            
                    wsErrorInfo.ErrorDescription    = "No hay usuarios habilitados [CDX09]";
                    wsErrorInfo.ErrorBaseException  = "wsDatabaseWebService";
                    wsErrorInfo.ErrorType           = "";
                    wsErrorInfo.ErrorSource         = "";
                    wsErrorInfo.ErrorTroubleShooting = getErrorTroubleShootingFromErrorCode(wsErrorInfo.ErrorCode); 
                }

                odbcConn.Close();
            }
            catch (Exception be)
            {
                // Any failure while opening or querying lands here. The exception message is
                // scanned by getErrorCodeFromErrorDesc, so the driver's message text decides
                // whether code 4, 5 or 99 is reported and which troubleshooting sentence goes with
                // it.
                wsErrorInfo.ErrorDetected = true;                
                wsErrorInfo.ErrorDescription = be.Message.ToString();
                wsErrorInfo.ErrorBaseException = be.GetBaseException().ToString();
                wsErrorInfo.ErrorTargetSite = be.TargetSite.ToString();
                wsErrorInfo.ErrorStackTrace = be.StackTrace.ToString();
                wsErrorInfo.ErrorType = be.GetType().ToString();
                wsErrorInfo.ErrorSource = be.ToString();
                wsErrorInfo.ErrorCode = getErrorCodeFromErrorDesc(wsErrorInfo.ErrorDescription); 
                wsErrorInfo.ErrorTroubleShooting = getErrorTroubleShootingFromErrorCode(wsErrorInfo.ErrorCode); 
            }
            return wsErrorInfo;
        }

        /// <summary>
        /// =================== end: check connectivity code ===================
        /// </summary>

        /// <summary>
        /// ImportParametersWebMethod: gets and store ImportYearList, ImportSessionInfo 
        /// </summary>

        [WebMethod(Description = "Gets import year list data table", EnableSession = false)]
        public DataTable wmGetImportYearListDataTable()
        {
            // Builds a two-column table for a year drop-down. The year strings from
            // wmGetImportByTimeArray serve as both the value column and the display text.
            int i = 0;

            DataSet thisDataSet = new DataSet();

            thisDataSet.Tables.Add("ByTime");

            string[] byTimeValueArray = new string[92];
            string[] byTimeTextArray  = new string[92];

            // Both arrays come from the same helper, so each row's value and text are identical.
            // The 92-slot arrays allocated above are simply replaced by the returned arrays.
            byTimeValueArray  = wmGetImportByTimeArray();
            byTimeTextArray   = wmGetImportByTimeArray();


            thisDataSet.Tables["ByTime"].Columns.Add("bytime_value", typeof(string));
            thisDataSet.Tables["ByTime"].Columns.Add("bytime_text", typeof(string));

            i = 0;

            // One row is added per element of the value array, with i advancing in step to fetch
            // the matching text. The text array must be at least as long as the value array, or
            // GetValue throws.
            foreach(string value in byTimeValueArray)
            {
                DataRow dataRow = thisDataSet.Tables["ByTime"].NewRow();
                dataRow["bytime_value"]  = value;
                dataRow["bytime_text"]   = byTimeTextArray.GetValue(i++);
                thisDataSet.Tables["ByTime"].Rows.Add(dataRow);
            }

            return thisDataSet.Tables["ByTime"];
        }

        /// <summary>
        /// Generates year strings counting up from 2009 until it reaches the current year, then
        /// returns them in a shorter array sized to fit.
        /// </summary>
        private string[] wmGetImportByTimeArray()
        {
            int i = 0;
            string[] a_value = new string[92];
            int j = 0;

            a_value[0] = "";
            string[] b_value;


            string today = DateTime.Today.Year.ToString();

            // Slot 0 of the work array holds the current year. The loop compares each generated
            // year against this value to know where to stop.
            a_value[0] = today;

            // Index i holds the year i + 2008, so index 1 is 2009, index 2 is 2010, and so on. The
            // loop breaks at the index whose year equals the current year; for a current year of
            // 2008 + 5 it stops at i = 5. If no match is found, the loop ends with i = 92.
            for (i = 1; i < 92; i++)
            {
                int d = i + 2008;
                a_value[i] = d.ToString();
                if (a_value[i].Equals(today))
                {
                    break;

                }

            }

            // j is one past the stop index, giving room for indexes 1 through i. With a stop at i
            // = 5 the new array has 6 slots, and the copy loop fills slots 1 to 5 from the work
            // array.
            j = i + 1;
            b_value = new string[j];


            for (i = 1; i < j; i++)
            {
                b_value[i] = a_value[i];
            }

            return b_value;

        }

        /// <summary>
        /// Builds an HTML fragment with the date, time and record count of the last import, as
        /// stored by wmUpdateImportSessionInfo. A missing setting contributes nothing to the text,
        /// because wmGetSettingValue then returns null. It also writes a troubleshooting note into
        /// the response.
        /// </summary>
        [WebMethod(Description = "Gets import session information", EnableSession = false)]
        public string wmGetImportSessionInfo()
        {
            string info = "";


            info += "Fecha: " + wmGetSettingValue("cdx_import_date") + "<br />";
            info += "Hora: " + wmGetSettingValue("cdx_import_time") + "<br />";
            info += "Regs: " + wmGetSettingValue("cdx_import_recs") + "<br />";

            return info;
        }



        /// <summary>
        /// Looks up one value in the setting table by name. It uses its own connection from
        /// ConnStr, so it can run while odbcConn is in use elsewhere.
        /// </summary>
        [WebMethod(Description = "Gets setting value based on parameter name", EnableSession = false)]
        public string wmGetSettingValue(string name)
        {

            string value = null;

            string sqlQuery;
            sqlQuery = "SELECT value FROM setting WHERE name = ?";

            try
            {
                using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
                {

                    using (OdbcCommand myCommand = new OdbcCommand(sqlQuery, myConnection))
                    {
                        myCommand.CommandTimeout = 30;
                        // A null name is sent as an empty string, which simply matches no row
                        // unless a setting with an empty name exists.
                        myCommand.Parameters.Add("@name", OdbcType.VarChar, 255).Value = name ?? "";
                        myConnection.Open();
                        // When no row matches, ExecuteScalar returns null and ToString throws. The
                        // catch below then reports troubleshooting code 21 and the method returns
                        // null. A NULL column value comes back as DBNull, whose text is empty, and
                        // is reported as code 22 instead.
                        value = myCommand.ExecuteScalar().ToString();
                        myConnection.Close();


                        // A stored empty value is still returned as an empty string, but it also
                        // writes a code 22 notice into the response so the page shows which
                        // parameter is blank.
                        if (value.Equals(""))
                        {
                            string xTsh = "22";
                            string xTshInfo = "Parámetro con valor nulo [" + name + "]";
                            wmxShowTSHInfo(xTsh, xTshInfo);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure path ends here: a missing row, an unreachable database or a bad
                // connection string. The message names the setting and appends the exception text,
                // and value stays null for the caller.
                string xTsh = "21";
                string xTshInfo = "Parámetro no configurado [" + name + "]<br/>" + ex.Message; 
                wmxShowTSHInfo(xTsh, xTshInfo);
            }


            return value;
        }

        /// <summary>
        /// Overwrites the value of an existing setting by name on the shared connection. It is
        /// private, so within this service it is reached only through wmUpdateImportSessionInfo. An
        /// UPDATE on an unknown name changes nothing and does not create the row.
        /// </summary>
        [WebMethod(Description = "Updates setting value based on parameter name", EnableSession = false)]
        private void wmUpdateSettingValue(string name, string value)
        {

            using (OdbcCommand myCommand = new OdbcCommand("UPDATE setting SET value = ? WHERE name = ?", odbcConn))
            {

                myCommand.Parameters.Add("@value", OdbcType.VarChar, 255).Value = value;
                myCommand.Parameters.Add("@name", OdbcType.VarChar, 255).Value = name;

                odbcConn.Open();
                myCommand.ExecuteNonQuery();
                odbcConn.Close();
            }
        }

        /// <summary>
        /// Stamps the server's current date and time, in the culture's short date and long time
        /// formats, together with the given record count into three settings.
        /// wmGetImportSessionInfo reads them back. The setting rows must already exist, because
        /// wmUpdateSettingValue only updates.
        /// </summary>
        [WebMethod(Description = "Updates import session information", EnableSession = false)]
        public void wmUpdateImportSessionInfo(string import_recs)
        {
            string import_date;
            string import_time;

            DateTime thisDay = DateTime.Now;
            import_date = thisDay.ToShortDateString();
            import_time = DateTime.Now.ToLongTimeString();

            wmUpdateSettingValue("cdx_import_date", import_date);
            wmUpdateSettingValue("cdx_import_time", import_time);
            wmUpdateSettingValue("cdx_import_recs", import_recs);

        }

        /// <summary>
        /// ImportParametersWebMethod End. //////////////////////////////////////////////
        /// </summary>

        /// <summary>
        /// ImportCDXFileWebMethod: store parameters from file into database 
        /// </summary>

        public bool wmxExistCallRecord(DataBaseCallValues dbcv)
        {
            // Reports whether calls already holds a record with the same start time, number
            // dialed, station, duration and trunk line. When it does, the duplicate is logged.
            bool status = false;
            string error = "";
            String checkSql;
            bool unique_call_record;
            string tag, data;

            string begin_datetime, number_dialed, station, duration_seconds;


            begin_datetime = dbcv.begin_datetime.ToString();
            number_dialed = dbcv.number_dialed.Trim();
            station = dbcv.station.Trim();
            // trunk_line must parse as an integer after trimming. A non-numeric value throws
            // FormatException before any query runs, and the exception reaches
            // wmxInsertCallDataRecord's caller.
            int itl = System.Convert.ToInt32(dbcv.trunk_line.Trim());
            duration_seconds = dbcv.duration_seconds.Trim();

            // Compares the five fields as quoted, escaped strings, with the trunk written from the
            // parsed integer. A trunk field of 07 is therefore matched as 7, the same value the
            // insert binds.
            checkSql = "select count(*) as n from calls where begin_datetime = '" + sqlValue(begin_datetime) + "' and number_dialed = '" + sqlValue(number_dialed) +
                       "' and station = '" + sqlValue(station) + "' and duration_seconds = '" + sqlValue(duration_seconds) + "' and trunk_line = '" + itl + "'";

            // wmxExecuteScalar returns the count as text. Only the exact string 0 counts as
            // unique, so any positive count marks the call as already present.
            unique_call_record = wmxExecuteScalar(checkSql).Equals("0");

            status = !unique_call_record;

            // On a duplicate, the raw call fields are joined with commas and logged under the tag
            // insert_call_record, followed by a Spanish marker saying the record already exists.
            if (status == true)
            {
                error = error + dbcv.call_type + ",";
                error = error + dbcv.begin_datetime + ",";
                error = error + dbcv.duration_seconds + ",";
                error = error + dbcv.station + ",";
                error = error + dbcv.trunk_line + ",";
                error = error + dbcv.number_dialed + ",";

                tag = "insert_call_record";
                data = error + "|ya existe";
                wmxWriteLog(tag, data);
            }

            return status;
        }

        /// <summary>
        /// Inserts one call row unless wmxExistCallRecord finds an identical one. It returns true
        /// only when the insert statement actually executed.
        /// </summary>
        [WebMethod(Description = "Inserts call data record", EnableSession = false)]
        public bool wmxInsertCallDataRecord(DataBaseCallValues dbcv)
        {
            bool status = false;

            if (!wmxExistCallRecord(dbcv))
            {
                using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
                {
                    // MySQL's REPLACE removes any existing row that has the same primary or unique
                    // key before inserting. A key collision with a row that differs in the checked
                    // fields therefore overwrites that row instead of failing.
                    using (OdbcCommand myCommand = new OdbcCommand("REPLACE INTO calls(call_type, begin_date, begin_datetime, duration_seconds, duration_minutes, station, trunk_line, number_dialed, account_number) VALUES (?,?,?,?,?,?,?,?,?)", myConnection))
                    {

                        // Each value is trimmed first. duration_seconds, duration_minutes and
                        // trunk_line go through Convert.ToInt32, so non-numeric text throws before
                        // the connection opens. The date and datetime values are passed as strings
                        // for the ODBC layer to convert.
                        myCommand.Parameters.Add("@call_type", OdbcType.Char, 2).Value = dbcv.call_type.Trim();
                        myCommand.Parameters.Add("@begin_date", OdbcType.Date, 255).Value = dbcv.begin_date.Trim();
                        myCommand.Parameters.Add("@begin_datetime", OdbcType.DateTime, 255).Value = dbcv.begin_datetime.Trim();                     
                        myCommand.Parameters.Add("@duration_seconds", OdbcType.Int, 11).Value = System.Convert.ToInt32(dbcv.duration_seconds.Trim());
                        myCommand.Parameters.Add("@duration_minutes", OdbcType.Int, 11).Value = System.Convert.ToInt32(dbcv.duration_minutes.Trim());
                        myCommand.Parameters.Add("@station", OdbcType.VarChar, 10).Value = dbcv.station.Trim();
                        myCommand.Parameters.Add("@trunk_line", OdbcType.SmallInt, 4).Value = System.Convert.ToInt32(dbcv.trunk_line.Trim());
                        myCommand.Parameters.Add("@number_dialed", OdbcType.VarChar, 20).Value = dbcv.number_dialed.Trim(); ;
                        myCommand.Parameters.Add("@account_number", OdbcType.VarChar, 16).Value = dbcv.account_number.Trim(); ;

                        
                        // The connection opens only after every parameter is bound. The using
                        // blocks close and dispose it even when ExecuteNonQuery throws, and that
                        // exception then propagates.
                        myConnection.Open();
                        myCommand.ExecuteNonQuery();
                        status = true;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Maps the seven normalized fields from wmProcessSMDRLine into a DataBaseCallValues and
        /// passes it to wmxInsertCallDataRecord. The positions are: 0 call type, 1 station, 2 trunk
        /// line, 3 date, 4 time, 5 duration in seconds, 6 number dialed.
        /// </summary>
        [WebMethod(Description = "Inserts import fields into database table", EnableSession = false)]
        public bool wmInsertImportFieldsIntoDB(string[] dbfields)
        {
            bool status = false;
            DataBaseCallValues dbcv = new DataBaseCallValues();

            dbcv.call_type = dbfields[0];
            dbcv.station = dbfields[1];
            dbcv.trunk_line = dbfields[2];

            dbcv.begin_date = dbfields[3];
            dbcv.begin_time = dbfields[4];
            // Joins date and time with a single space, so a date in YYYY-MM-DD form and a time in
            // HH:MM:SS form give YYYY-MM-DD HH:MM:SS. The same string is also used in the
            // duplicate check.
            dbcv.begin_datetime = dbfields[3] + " " + dbfields[4];

            dbcv.duration_seconds = dbfields[5];
            // Rounds minutes up by adding 59 before the integer division. 61 seconds gives (61 +
            // 59) / 60 = 2, 60 gives 1, and 0 gives 0. A non-numeric duration throws
            // FormatException here.
            dbcv.duration_minutes = System.Convert.ToString((System.Convert.ToInt32(dbfields[5]) + 59) / 60);

            dbcv.number_dialed = dbfields[6];

            dbcv.area_code_dialed = "";
            // The account number is set to the station value, so account filters in the reports
            // match by extension. area_code_dialed is left empty.
            dbcv.account_number = dbcv.station;

            // An empty call type, which convert_to_dbfield produces for the @ and * markers, means
            // nothing is inserted and false is returned.
            if (!dbcv.call_type.Equals(""))
            {
                status = wmxInsertCallDataRecord(dbcv);
            }

            return status;

        }



        public string wmxGetGroupIDFromStation(string station)
        {
            // Returns the group mapped to a station in group_station_map, or an empty string when
            // the lookup throws. With no mapping row, wmxExecuteScalar calls ToString on a null
            // result, which throws, so that case also returns empty. A station in several groups
            // yields whichever row the database returns first.
            string groupID = "";
            string sSqlQuery;

            sSqlQuery = "select group_id from group_station_map where station='" + sqlValue(station) + "'";
            try
            {
                groupID = wmxExecuteScalar(sSqlQuery);
            }
            catch (Exception)
            {
            }



            return groupID;
        }

        /// <summary>
        /// Handles check-in and check-out lines. The station's group is looked up, and when there
        /// is one, the check-in or check-out method of wsCallCostsWebService is called with a
        /// query-string object built here. It returns true when one of those calls ran without
        /// throwing.
        /// </summary>
        [WebMethod(Description = "Inserts check fields into database table", EnableSession = false)]
        public bool wmxInsertCheckFieldsIntoDB(string[] dbfields)
        {
            string tag = "";
            bool checkStatus = false;


            DataBaseCheckFields dbck = new DataBaseCheckFields();

            dbck.call_type = dbfields[0];
            dbck.station = dbfields[1];
            // Index 2, which holds the trunk line for call records, carries the check type here
            // and is expected to be IN or OU.
            dbck.check_type = dbfields[2];

            dbck.begin_date = dbfields[3];
            dbck.begin_time = dbfields[4];
            dbck.begin_datetime = dbfields[3] + " " + dbfields[4];
            dbck.group_id = wmxGetGroupIDFromStation(dbck.station);


            // The query-string object marks a cost period that begins and ends at this line's
            // time, with none_flag set to 1 and a fixed period name. The cost service reads these
            // fields.
            WebServiceQueryString qsc = new WebServiceQueryString();

            qsc.group_id = dbck.group_id;
            qsc.cost_begin_datetime = "";
            qsc.none_flag = "1";
            qsc.new_cost_begin_datetime = dbck.begin_datetime;
            qsc.cost_period_name =  "guestname";
            qsc.cost_end_datetime = dbck.begin_datetime;
            
            tag = tag + dbck.call_type + "|";
            tag = tag + dbck.begin_date + "|";
            tag = tag + dbck.begin_time + "|";
            tag = tag + dbck.begin_datetime + "|";
            tag = tag + dbck.station + "|";
            tag = tag + dbck.check_type + "|";
            tag = tag + dbck.group_id + "|";
            tag += "<br/>";

            // A station without a group has an empty id, so no cost-service call is made and false
            // is returned.
            if (!dbck.group_id.Equals(""))
            {
                var wbs = new wsCallCostsWebService();

                // IN and OU are tested by separate ifs. Any other check type, such as an empty
                // string, leaves checkStatus false.
                if (dbck.check_type.Equals("IN"))
                {
                    qsc.submit = "CheckIn";
                    wbs.wm_change_checkin_save(qsc);
                    checkStatus = true;
                }

                if (dbck.check_type.Equals("OU"))
                {

                            // For check-out, the start of the group's current cost period is
                            // fetched from the cost service and stored in the query string before
                            // wm_do_checkout runs, so the checkout covers the period from that
                            // start to this line's time.
                            qsc.cost_begin_datetime = wbs.wmGetCostBeginEndDateTime(dbck.group_id, "").db_begin_datetime;
                            qsc.submit = "CheckOut";

                            wbs.wm_do_checkout(qsc);
                            checkStatus = true;

                }
            }


            return checkStatus;
        }


        /// <summary>
        /// Inserts check fields into database table, End //////////////// 
        /// </summary>

        [WebMethod(Description = "Insert data list into database", EnableSession = false)]
        public int wmInsertDataListIntoDB(IList<string> dataList, string db_year)
        {
            // Imports a list of raw SMDR lines and returns how many were stored. k counts
            // successful inserts and is also passed as the index argument to
            // wmInsertSMDRLineIntoDB. db_year supplies the year for dates that do not carry one.
            int k = 0;
            int i = 0;
            string smdr_line = null;
            string tag = null;
            bool status = false;  

            try
            {

                for (i = 0; i < dataList.Count; i++)
                {

                    smdr_line = dataList[i];

                    // Lines starting with * or @ are skipped before parsing. A null element in the
                    // list would throw here, which ends the loop through the catch below.
                    if (!smdr_line.StartsWith("*") && !smdr_line.StartsWith("@"))
                    {
                        status = wmInsertSMDRLineIntoDB(k, smdr_line, db_year);
                        if(status)
                        {
                            k++;
                        }
                    }
                }
            }
            catch (Exception be)
            {
                // Any exception stops the whole loop. The message and the index of the failing
                // line are written to the response, and the count so far is returned. Example: a
                // failure at the fourth line (i = 3) after two stored inserts writes the message
                // followed by |i=3| and returns 2.
                tag = be.Message + "|i=" + i.ToString() + "|";
                wmShowDebugInfoOnHttpContext(tag);

            }

            return k;
        }

        [WebMethod(Description = "Insert SMDR line into database", EnableSession = false)]
        public bool wmInsertSMDRLineIntoDB(int idx, string smdr_line, string db_year)
        {
            // Normalizes one line and routes it by the converted call type. IN and OB go to the
            // call-record path. Everything else, including CK and the empty type from marker
            // lines, goes to the check-in/check-out path.
            bool status = false;
            string[] smdrStrArray = wmProcessSMDRLine(idx, smdr_line, db_year);

            if (smdrStrArray[0].Equals("IN") || smdrStrArray[0].Equals("OB"))
            {
                status = wmInsertImportFieldsIntoDB(smdrStrArray);
            }
            else
            {
                status = wmxInsertCheckFieldsIntoDB(smdrStrArray);
            }

            return status;
        }


        /// <summary>
        /// Splits a line into up to seven non-empty words and converts each one by position with
        /// convert_to_dbfield. The result always has seven entries, in the order
        /// wmInsertImportFieldsIntoDB and wmxInsertCheckFieldsIntoDB read them.
        /// </summary>
        [WebMethod(Description = "Process SMDR line", EnableSession = false)]
        public string[] wmProcessSMDRLine(int idx, string smdr_line, string db_year)
        {

            int i = 0;
            int j = 0;
            int k = 0;

            string[] words;

            string[] token = new string[7];

            string[] db_smdr_line = new string[7];

            // Space, CR, LF and | all separate fields. Runs of spaces therefore produce empty
            // words, which the loop drops, so column alignment with extra spaces does not shift
            // the token positions.
            char[] delimiterChars = { ' ', '\r', '\n', '|' };

            words = smdr_line.Split(delimiterChars);
            // GetUpperBound(0) is the last index, and the loop runs while i < k, so the final
            // piece after the last delimiter is not examined. Lines that end with CR, LF or a
            // space have an empty final piece.
            k = words.GetUpperBound(0);

            i = 0;
            j = 0;
            // Non-empty words fill token from index 0. More than seven non-empty words would
            // overflow the seven-slot array and throw IndexOutOfRangeException. Fewer words leave
            // trailing nulls, which convert_to_dbfield turns into empty strings.
            for (i = 0; i < k; i++)
            {
                if (!words[i].Equals(""))
                {
                    token[j] = words[i];
                    j++;
                }
            }

            j = 0;
            for (j = 0; j < 7; j++)
            {
                // Every position from 0 to 6 goes through the converter, including missing tokens,
                // so callers can index all seven entries without checking the length.
                db_smdr_line[j] = convert_to_dbfield(j, token[j], db_year);
            }

            return db_smdr_line;

        }

        /// <summary>
        /// convert_to_dbfield executes data conversion
        /// </summary>

        public string convert_to_dbfield(int i, string datafield, string db_year)
        {

            // Converts one positional field. A null field, which is how a missing token arrives,
            // yields an empty string regardless of position, before any Substring call can fail.
            string value = "";
            if (datafield == null)
            {
                return value;
            }

            switch (i)
            {
                case 0:
                    // Position 0 is the call type: S becomes OB, E becomes IN, C becomes CK, the
                    // markers @ and * become empty, and any other text falls back to IN. The ifs
                    // are independent, but the tested values are distinct, so at most one applies.
                    value = "IN";
                    if (datafield.Equals("S")) // salientes
                    {
                        value = "OB";
                    }

                    if (datafield.Equals("E")) // entrantes
                    {
                        value = "IN";
                    }

                    if (datafield.Equals("C"))
                    {
                        value = "CK";
                    }

                    if (datafield.Equals("@"))
                    {
                        value = "";
                    }

                    if (datafield.Equals("*"))
                    {
                        value = "";
                    }
                    break;

                case 1:
                    value = datafield;
                    break;

                case 2:
                    value = datafield;
                    break;

                case 3:
                    // Position 3 is the date. The day comes from characters 2 and 3 and the month
                    // from characters 5 and 6. For fields longer than 8 characters, the year is 20
                    // followed by characters 8 and 9; otherwise db_year is used. So a field whose
                    // characters 2-3 are DD, 5-6 MM and 8-9 YY becomes 20YY-MM-DD.
                    value = "2010-01-01";
                    string year = db_year;

                    if (datafield.Length > 8)
                    {
                        // A field 9 characters long passes the length test but cannot supply
                        // characters 8 and 9, so Substring throws. A field shorter than 7
                        // characters throws on the month Substring.
                        year = "20" + datafield.Substring(8, 2);
                    }
                    string month = datafield.Substring(5, 2);
                    string day = datafield.Substring(2, 2);
                    value = year + "-" + month + "-" + day;
                    break;

                case 4:
                    value = "00:00:00";
                    // Position 4 is the time of day, and seconds are appended, so HH:MM becomes
                    // HH:MM:00. The preceding default is immediately overwritten.
                    value = datafield + ":00";
                    break;

                case 5:

                    // Position 5 is the duration, with minutes in characters 0-1 and seconds in
                    // 3-4, the middle character being skipped. 02:35 gives 2 * 60 + 35 = 155. The
                    // field must have at least five characters with numeric parts, or Substring or
                    // ToInt32 throws.
                    string strm = datafield.Substring(0, 2);
                    string strs = datafield.Substring(3, 2);
                    int j = Convert.ToInt32(strm) * 60 + Convert.ToInt32(strs);
                    value = j.ToString();
                    break;

                case 6:
                    // Position 6 is the dialed number, cleaned by convert_to_number_dialed before
                    // it is stored or compared in the duplicate check.
                    value = convert_to_number_dialed(datafield);
                    break;

                default:
                    value = datafield;
                    break;
            }
            return value;


        }

        public string convert_to_number_dialed(string datafield)
        {
            // Cleans a dialed number. A leading P blanks it, a trailing # is removed, and any *, #
            // or : that remains afterwards blanks it. Example: 5551234# gives 5551234, while 12*34
            // gives an empty string.
            string value = "";

            value = datafield;
            char[] errorSpecialCharacters = { '*', '#', ':' };

            if (datafield == null)
            {
                value = "";
                return value;
            }

            // An empty string would throw here, because Substring(0, 1) needs one character.
            // Tokens from wmProcessSMDRLine are never empty, since empty words are dropped there,
            // and null is handled just above.
            if (datafield.Substring(0, 1).Equals("P"))
            {
                value = "";
            }

            if (datafield.EndsWith("#"))
            {
                value = datafield.Substring(0, datafield.Length - 1);
            }

            if (value.IndexOfAny(errorSpecialCharacters) != -1)
            {
                value = "";  
            }

            return value;
        }


        private string[] wmGetSortByDataArray(bool vt)
        {
            // Returns either the sort keys (vt false) or their Spanish labels (vt true), in
            // matching order. The keys are the strings getOrderByClause recognizes. The empty
            // first key falls through to its default newest-first order, which the first label
            // names.
            string[] s_value = new string[5];

            if (vt == false)
            {
                s_value[0] = "";
                s_value[1] = "date_asc";
                s_value[2] = "station";
                s_value[3] = "smdr_call_type";
                s_value[4] = "account_number";
            }
            else
            {
                s_value[0] = "Fecha";
                s_value[1] = "Fecha Ascendente";
                s_value[2] = "Estacion";
                s_value[3] = "Tipo LLamada";
                s_value[4] = "Número Cuenta";
            }

            return s_value;
        }

        [WebMethod(Description = "Gets SortBy data table", EnableSession = false)]
        public DataTable wmGetSortByDataTable()
        {
            // Pairs the two arrays by index into a drop-down table, taking the value column from
            // the keys and the text column from the labels. Both arrays come from the same helper,
            // so their lengths stay equal as long as both branches there are edited together.
            int i = 0;

            DataSet thisDataSet = new DataSet();

            thisDataSet.Tables.Add("SortBy");

            string[] SortByValueArray = new string[5];
            string[] SortByTextArray = new string[5];

            SortByValueArray = wmGetSortByDataArray(false);
            SortByTextArray = wmGetSortByDataArray(true);


            thisDataSet.Tables["SortBy"].Columns.Add("sortby_value", typeof(string));
            thisDataSet.Tables["SortBy"].Columns.Add("sortby_text", typeof(string));

            i = 0;

            foreach (string value in SortByValueArray)
            {
                DataRow dataRow = thisDataSet.Tables["SortBy"].NewRow();
                dataRow["sortby_value"] = value;
                dataRow["sortby_text"] = SortByTextArray.GetValue(i++);
                thisDataSet.Tables["SortBy"].Rows.Add(dataRow);
            }

            return thisDataSet.Tables["SortBy"];
        }

        /// <summary>
        /// SortBySelectWebMethod End. ////////////////////////////////////////////// 
        /// </summary>

        private string[] wmGetDateOptDataArray(bool vt)
        {
            // Key and label pairs for date-range options, in the same order in both branches.
            // Nothing in this class turns these keys into dates; the page that receives them does
            // that.
            string[] s_value = new string[6];

            if (vt == false)
            {
                s_value[0] = "today";
                s_value[1] = "yesterday";
                s_value[2] = "thisweek";
                s_value[3] = "lastweek";
                s_value[4] = "thismonth";
                s_value[5] = "lastmonth";
            }
            else
            {
                s_value[0] = "Hoy";
                s_value[1] = "Ayer";
                s_value[2] = "Semana Actual";
                s_value[3] = "Semana Pasada";
                s_value[4] = "Mes Actual";
                s_value[5] = "Mes Pasado";
            }

            return s_value;
        }

        [WebMethod(Description = "Gets DateOpt data table", EnableSession = false)]
        public DataTable wmGetDateOptDataTable()
        {
            // Built the same way as the sort table, giving six rows with a dateopt_value key and
            // its Spanish label.
            int i = 0;

            DataSet thisDataSet = new DataSet();

            thisDataSet.Tables.Add("DateOpt");

            string[] DateOptValueArray = new string[6];
            string[] DateOptTextArray = new string[6];

            DateOptValueArray = wmGetDateOptDataArray(false);
            DateOptTextArray = wmGetDateOptDataArray(true);


            thisDataSet.Tables["DateOpt"].Columns.Add("dateopt_value", typeof(string));
            thisDataSet.Tables["DateOpt"].Columns.Add("dateopt_text", typeof(string));

            i = 0;

            foreach (string value in DateOptValueArray)
            {
                DataRow dataRow = thisDataSet.Tables["DateOpt"].NewRow();
                dataRow["dateopt_value"] = value;
                dataRow["dateopt_text"] = DateOptTextArray.GetValue(i++);
                thisDataSet.Tables["DateOpt"].Rows.Add(dataRow);
            }

            return thisDataSet.Tables["DateOpt"];
        }

        private string[] wmGetCallTypesDataArray(bool vt)
        {
            // Values and labels for the call-type filter. The empty first entry means no filter,
            // because wmGetCallDetailDataTable skips an empty call_type. There, OUTBOUND and
            // INBOUND are reduced to OB or IN by their first letter.
            string[] s_value = new string[3];

            if (vt == false)
            {
                s_value[0] = "";
                s_value[1] = "OUTBOUND";
                s_value[2] = "INBOUND";
            }
            else
            {
                s_value[0] = "";
                s_value[1] = "Saliente";
                s_value[2] = "Entrante";
            }

            return s_value;
        }

        [WebMethod(Description = "Gets call types data table", EnableSession = false)]
        public DataTable wmGetCallTypesDataTable()
        {
            // Same index-paired construction as the other lookup tables, giving three rows
            // including the blank no-filter choice.
            int i = 0;

            DataSet thisDataSet = new DataSet();

            thisDataSet.Tables.Add("CallTypes");

            string[] CallTypesValueArray = new string[3];
            string[] CallTypesTextArray = new string[3];

            CallTypesValueArray = wmGetCallTypesDataArray(false);
            CallTypesTextArray = wmGetCallTypesDataArray(true);


            thisDataSet.Tables["CallTypes"].Columns.Add("call_type_value", typeof(string));
            thisDataSet.Tables["CallTypes"].Columns.Add("call_type_text", typeof(string));

            i = 0;

            foreach (string value in CallTypesValueArray)
            {
                DataRow dataRow = thisDataSet.Tables["CallTypes"].NewRow();
                dataRow["call_type_value"] = value;
                dataRow["call_type_text"] = CallTypesTextArray.GetValue(i++);
                thisDataSet.Tables["CallTypes"].Rows.Add(dataRow);
            }

            return thisDataSet.Tables["CallTypes"];
        }

        private string wmBindData_htmlString()
        {
            // Returns a fixed single option element for binding to a select list.
            string htmlStr = @"<option>None</option>";

            return htmlStr;
        }

        [WebMethod(Description = "Gets webpage from report name", EnableSession = false)]
        public string wmGetWebPageFromReportName(string s_report)
        {
            // Maps a report key to its page name and falls back to the first page for unknown
            // keys. The ifs are independent, but the keys are distinct, so at most one replaces
            // the default. A null key throws on Equals.
            string s_redirect = "cdxrep80.aspx";

            if (s_report.Equals("extension_summary"))
            {
                s_redirect = "cdxrep81.aspx";
            }
            if (s_report.Equals("group_summary"))
            {
                s_redirect = "cdxrep83.aspx";
            }

            if (s_report.Equals("trunk_summary"))
            {
                s_redirect = "cdxrep84.aspx";
            }

            if (s_report.Equals("total_summary"))
            {
                s_redirect = "cdxweb81.aspx";
            }

            if (s_report.Equals("most_active"))
            {
                s_redirect = "cdxrep85.aspx";
            }

            if (s_report.Equals("most_active_stations"))
            {
                s_redirect = "cdxrep86.aspx";
            }

            if (s_report.Equals("longest_calls"))
            {
                s_redirect = "cdxrep87.aspx";
            }


            return s_redirect;

        }

        /// <summary>
        /// ExecuteQueryWebMethod start: execute queries 
        /// </summary>

        [WebMethod(Description = "Gets user groups data set", EnableSession = false)]
        public DataSet wmGetUserGroupsDataSet()
        {
            // Uses its own connection from ConnStr rather than odbcConn. Groups come back ordered
            // with the highest security_level first.
            OdbcConnection myConnection = new OdbcConnection(ConnStr);
            OdbcCommand myCommand = new OdbcCommand("SELECT user_group_id, user_group_name FROM smdr_user_groups ORDER BY security_level DESC", myConnection);
            myCommand.CommandTimeout = 30;
            OdbcDataAdapter myDataAdapter = new OdbcDataAdapter();
            myDataAdapter.SelectCommand = myCommand;
            myConnection.Open();
            DataSet myDataSet = new DataSet();
            myDataAdapter.Fill(myDataSet, "smdr_user_groups");
            myConnection.Close();

            return myDataSet;
        }

        [WebMethod(Description = "Gets user group name string", EnableSession = false)]
        public string wmGetUserGroupNameString(string user_group_id)
        {
            string value = "";
            // The id is escaped and quoted. For an unknown id, ExecuteScalar returns null and the
            // ToString call below throws NullReferenceException to the caller.
            string dbSQLStr = "SELECT user_group_name FROM smdr_user_groups WHERE user_group_id = '" + sqlValue(user_group_id) + "'";
            OdbcConnection myConnection = new OdbcConnection(ConnStr);
            OdbcCommand myCommand = new OdbcCommand(dbSQLStr, myConnection);
            myCommand.CommandTimeout = 30;
            myConnection.Open();
            // A group name stored as NULL arrives as DBNull and becomes an empty string.
            value = myCommand.ExecuteScalar().ToString();
            myConnection.Close();

            return value;
        }

        [WebMethod(Description = "Gets report security level string", EnableSession = false)]
        public string wmxGetReportSecurityLevelString(string report_security)
        {
            // Translates a numeric security level into its label. The gu_seguridad drop-down table
            // is keyed on dd_value and the matching row is looked up. Any failure returns
            // Indefinido. Example: 60 gives Moderado.
            string value = "Indefinido";
            try
            {
                DataTable dt = wmxGetDropDownDataTable("gu_seguridad");
                dt.PrimaryKey = new DataColumn[1] { dt.Columns["dd_value"] };
                // Find returns null for a level that is not in the list. Reading dd_text from null
                // then throws, and the catch returns the default text.
                DataRow dr = dt.Rows.Find(report_security);
                value = dr["dd_text"].ToString();
            }
            catch
            {
                return value;
            }

            return value;
        }







        [WebMethod(Description = "Gets call cost custom data table", EnableSession = false)]
        public DataTable wmGetCallCostCustomDataTable()
        {
            // Copies call_cost into a table of four string columns by reading the rows one at a
            // time. GetValues fills the four-slot array by position, so the first four columns of
            // SELECT * must be pattern, tier, cost and seconds; further columns are dropped.
            DataTable myDataTable = new DataTable();
            myDataTable.Columns.AddRange(new DataColumn[4] { new DataColumn("area_code_pattern", typeof(System.String)),
                                                        new DataColumn("tier", typeof(System.String)),
                                                        new DataColumn("cost", typeof(System.String)),
                                                        new DataColumn("seconds", typeof(System.String)) });

            object[] values = new object[4];
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand("SELECT * FROM call_cost ORDER BY area_code_pattern,tier", myConnection))
                {
                    myConnection.Open();
                    // CloseConnection closes the connection when the reader closes, and the using
                    // block on myConnection closes it as well when the block ends.
                    OdbcDataReader dataReader = myCommand.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
                    while (dataReader.Read())
                    {
                        dataReader.GetValues(values);
                        // Rows.Add copies the array's values into a new row, so the same array can
                        // be refilled on the next iteration. AcceptChanges marks the rows
                        // Unchanged so the table carries no pending edits.
                        myDataTable.Rows.Add(values);
                        myDataTable.AcceptChanges();
                    }
                }
            }

            return myDataTable;
        }

        [WebMethod(Description = "Gets call cost data table", EnableSession = false)]
        public DataTable wmGetCallCostDataTable()
        {

            // Returns the same rows through a DataAdapter on the shared connection. This keeps the
            // database column set and types instead of forcing everything to strings. The table
            // name given to Fill does not matter, because Tables[0] is returned.
            OdbcCommand myCommand = new OdbcCommand("SELECT * FROM call_cost ORDER BY area_code_pattern,tier", odbcConn);
            myCommand.CommandTimeout = 30;
            OdbcDataAdapter myDataAdapter = new OdbcDataAdapter();
            myDataAdapter.SelectCommand = myCommand;
            odbcConn.Open();
            DataSet myDataSet = new DataSet();
            myDataAdapter.Fill(myDataSet, "smdr_info");
            odbcConn.Close();

            return myDataSet.Tables[0];
        }


        /// <summary>
        /// Prepares the duration report for display. It adds a duration_mmss column, replaces
        /// call_type codes with labels, records the row count in dbri, and writes the count text
        /// into the label the page passes in.
        /// </summary>
        [WebMethod(Description = "Gets summary by duration information DataTable contents from database query and set result info on DataLabel components ", EnableSession = false)]
        public DataTable wmGetSummaryByDurationDataSource(WebServiceQueryString qs, Label label_result_info)
        {

            DataTable thisDataTable = wmGetSummaryByDurationDataTable(qs);

            thisDataTable.Columns.Add(new DataColumn("duration_mmss", typeof(System.String)));

            foreach (DataRow row in thisDataTable.Rows)
            {
                // Each row is converted in place; for example 125 seconds becomes 02:05, and OB
                // becomes SAL while any other type becomes ENT. Because call_type is overwritten,
                // the returned table no longer holds the database codes.
                row["duration_mmss"] = wmxFormatDuration(row["duration_seconds"].ToString());
                row["call_type"] = wmxFormatCallType(row["call_type"].ToString());
            }

            dbri = new DataBaseResultInfo();
            dbri.rows_returned = thisDataTable.Rows.Count.ToString();

            label_result_info.Text = wmGetDataBaseResultInfo();

            return thisDataTable;
        }

        /// <summary>
        /// Returns the 20 longest calls between two dates, inclusive at both ends, as string
        /// columns.
        /// </summary>
        [WebMethod(Description = "Get summary by duration datatable from database query", EnableSession = false)]
        public DataTable wmGetSummaryByDurationDataTable(WebServiceQueryString qs)
        {

            DataTable myDataTable = new DataTable();
            myDataTable.Columns.AddRange(new DataColumn[5] { new DataColumn("station", typeof(System.String)),
                                                        new DataColumn("number_dialed", typeof(System.String)),
                                                        new DataColumn("call_type", typeof(System.String)),
                                                        new DataColumn("duration_minutes", typeof(System.String)),
                                                        new DataColumn("duration_seconds", typeof(System.String))   });

            int n = 5;

            object[] values = new object[n];

            // The two dates are escaped and compared as quoted text against begin_date. They must
            // be in a form MySQL can compare with that column, such as YYYY-MM-DD.
            string sqlQuery = "SELECT station, number_dialed, call_type, duration_minutes, duration_seconds" +
                              " FROM calls WHERE begin_date >='" + sqlValue(qs.start_date) + "' AND begin_date <='" +
                              sqlValue(qs.end_date) + "' ORDER BY duration_seconds DESC LIMIT 20 ";

            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand(sqlQuery, myConnection))
                {
                    myConnection.Open();
                    OdbcDataReader dataReader = myCommand.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
                    while (dataReader.Read())
                    {
                        dataReader.GetValues(values);
                        myDataTable.Rows.Add(values);
                        myDataTable.AcceptChanges();
                    }
                }
            }
            return myDataTable;
        }
        
        #region station_summary_symbols

        /// <summary>
        /// Same display preparation as the duration source, without a formatted duration column.
        /// </summary>
        [WebMethod(Description = "Gets summary by station information DataTable contents from database query and set result info on DataLabel components ", EnableSession = false)]
        public DataTable wmGetSummaryByStationDataSource(WebServiceQueryString qs, Label label_result_info)
        {

            DataTable thisDataTable = wmGetSummaryByStationDataTable(qs);

            foreach (DataRow row in thisDataTable.Rows)
            {                
                row["call_type"] = wmxFormatCallType(row["call_type"].ToString());
            }

            dbri = new DataBaseResultInfo();
            dbri.rows_returned = thisDataTable.Rows.Count.ToString();

            label_result_info.Text = wmGetDataBaseResultInfo();

            return thisDataTable;
        }

        /// <summary>
        /// Counts outbound calls with a non-empty number per station in the date range and keeps
        /// the 20 busiest stations.
        /// </summary>
        [WebMethod(Description = "Get summary by station datatable from database query", EnableSession = false)]
        public DataTable wmGetSummaryByStationDataTable(WebServiceQueryString qs)
        {

            DataTable myDataTable = new DataTable();
            myDataTable.Columns.AddRange(new DataColumn[3] { new DataColumn("station", typeof(System.String)),
                                                        new DataColumn("count_dialed", typeof(System.String)),
                                                        new DataColumn("call_type", typeof(System.String))  });

            int n = 3;

            object[] values = new object[n];

            // call_type is selected without being grouped, but the WHERE clause fixes it to OB, so
            // every group carries the same value.
            string sqlQuery = "SELECT station, count(*) AS count_dialed, call_type" +
                              " FROM calls WHERE number_dialed <> '' AND call_type = 'OB' AND begin_date >='" + sqlValue(qs.start_date) + "' AND begin_date <='" +
                              sqlValue(qs.end_date) + "' GROUP BY station ORDER BY count_dialed DESC limit 20 ";

            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand(sqlQuery, myConnection))
                {
                    myConnection.Open();
                    OdbcDataReader dataReader = myCommand.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
                    while (dataReader.Read())
                    {
                        dataReader.GetValues(values);
                        myDataTable.Rows.Add(values);
                        myDataTable.AcceptChanges();
                    }
                }
            }
            return myDataTable;
        }


        /// <summary>
        /// Same display preparation for the per-number summary.
        /// </summary>
        [WebMethod(Description = "Gets summary by number information DataTable contents from database query and set result info on DataLabel components ", EnableSession = false)]
        public DataTable wmGetSummaryByNumberDataSource(WebServiceQueryString qs, Label label_result_info)
        {

            DataTable thisDataTable = wmGetSummaryByNumberDataTable(qs);

            foreach (DataRow row in thisDataTable.Rows)
            {                
                row["call_type"] = wmxFormatCallType(row["call_type"].ToString());
            }

            dbri = new DataBaseResultInfo();
            dbri.rows_returned = thisDataTable.Rows.Count.ToString();

            label_result_info.Text = wmGetDataBaseResultInfo();

            return thisDataTable;
        }

        [WebMethod(Description = "Get summary by number datatable from database query", EnableSession = false)]
        public DataTable wmGetSummaryByNumberDataTable(WebServiceQueryString qs)
        {

            DataTable myDataTable = new DataTable();
            myDataTable.Columns.AddRange(new DataColumn[3] { new DataColumn("number_dialed", typeof(System.String)),
                                                        new DataColumn("count_dialed", typeof(System.String)),
                                                        new DataColumn("call_type", typeof(System.String))  });

            int n = 3;

            object[] values = new object[n];

            // Same filtering as the station summary, grouped by number dialed, which gives the 20
            // most frequently dialed outbound numbers.
            string sqlQuery = "SELECT number_dialed, count(*) AS count_dialed, call_type" +
                              " FROM calls WHERE number_dialed <> '' AND call_type = 'OB' AND begin_date >='" + sqlValue(qs.start_date) + "' AND begin_date <='" +
                              sqlValue(qs.end_date) + "' GROUP BY number_dialed, call_type ORDER BY count_dialed DESC limit 20 ";

            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand(sqlQuery, myConnection))
                {
                    myConnection.Open();
                    OdbcDataReader dataReader = myCommand.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
                    while (dataReader.Read())
                    {
                        dataReader.GetValues(values);
                        myDataTable.Rows.Add(values);
                        myDataTable.AcceptChanges();
                    }
                }
            }
            return myDataTable;
        }

        
        #endregion station_summary_symbols

        #region group_summary

        /// <summary>
        /// Parses the average with the current culture and formats it without decimals. The custom
        /// format #0. rounds half away from zero, so 3.5 becomes 4 and 2.4 becomes 2. A NULL
        /// average arrives as empty text, which double.Parse rejects with FormatException.
        /// </summary>
        string wmFormatAverage(string avg)
        {
            double fltAvg = double.Parse(avg);

            return fltAvg.ToString("#0.");
        }

        /// <summary>
        /// Wraps the group summary query and records its row count in dbri for the result label.
        /// </summary>
        [WebMethod(Description = "Gets group summary information DataTable contents from database query and set result info on DataLabel components ", EnableSession = false)]
        public DataTable wmGetGroupSummaryDataSource(WebServiceQueryString qs, Label label_result_info)
        {

            DataTable thisDataTable = wmGetGroupSummaryDataTable(qs);

            dbri = new DataBaseResultInfo();
            dbri.rows_returned = thisDataTable.Rows.Count.ToString();

            label_result_info.Text = wmGetDataBaseResultInfo();

            return thisDataTable;
        }

        [WebMethod(Description = "Get group summary datatable from database query", EnableSession = false)]
        public DataTable wmGetGroupSummaryDataTable(WebServiceQueryString qs)
        {

            // Joins groups, the station map and calls, and per group counts calls, averages
            // duration_minutes and tallies inbound and outbound calls separately. The query
            // returns seven columns but the array holds five, so GetValues copies group_name
            // through outgoing_sum and drops group_id and begin_date.
            DataTable myDataTable = new DataTable();
            myDataTable.Columns.AddRange(new DataColumn[5] { new DataColumn("group_name", typeof(System.String)),
                                                        new DataColumn("call_count", typeof(System.String)),
                                                        new DataColumn("average_duration", typeof(System.String)),
                                                        new DataColumn("incoming_sum", typeof(System.String)),
                                                        new DataColumn("outgoing_sum", typeof(System.String))
                                                        });

            // Both indexes are 2, so the average is read from slot 2 and its rounded text is
            // written back into the same slot before the row is added.
            int iAvg = 2;
            int iDurams = 2;

            int n = 5;
            object[] values = new object[n];

            // A station that belongs to several groups counts its calls once in each of those
            // groups.
            string sqlQuery = "SELECT group_name, count(*) AS call_count, avg(duration_minutes) average_duration, " +
                              "sum(if(call_type='IN',1,0)) AS incoming_sum, sum(if(call_type='OB',1,0)) AS outgoing_sum, " +
                              "g.group_id group_id, begin_date FROM smdr_groups g, group_station_map m, calls d " +
                              "WHERE g.group_id = m.group_id AND m.station = d.station AND " +

                              "begin_date >='" + sqlValue(qs.start_date) + "' AND begin_date <='" +
                              sqlValue(qs.end_date) + "' GROUP BY group_name, g.group_id ORDER BY group_name ";

            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand(sqlQuery, myConnection))
                {
                    myConnection.Open();
                    OdbcDataReader dataReader = myCommand.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
                    while (dataReader.Read())
                    {
                        dataReader.GetValues(values);
                        values.SetValue(wmFormatAverage(values.GetValue(iAvg).ToString()),iDurams);
                        myDataTable.Rows.Add(values);
                        myDataTable.AcceptChanges();
                    }
                }
            }
            return myDataTable;
        }

        #endregion group_summary

        #region station_summary

        /// <summary>
        /// Wraps the per-station summary and records its row count in dbri.
        /// </summary>
        [WebMethod(Description = "Gets station summary information DataTable contents from database query and set result info on DataLabel components ", EnableSession = false)]
        public DataTable wmGetStationSummaryDataSource(WebServiceQueryString qs, Label label_result_info)
        {

            DataTable thisDataTable = wmGetStationSummaryDataTable(qs);

            dbri = new DataBaseResultInfo();
            dbri.rows_returned = thisDataTable.Rows.Count.ToString();

            label_result_info.Text = wmGetDataBaseResultInfo();

            return thisDataTable;
        }

        [WebMethod(Description = "Get station summary datatable from database query", EnableSession = false)]
        public DataTable wmGetStationSummaryDataTable(WebServiceQueryString qs)
        {

            DataTable myDataTable = new DataTable();
            myDataTable.Columns.AddRange(new DataColumn[5] { new DataColumn("station", typeof(System.String)),
                                                        new DataColumn("call_count", typeof(System.String)),
                                                        new DataColumn("average_duration", typeof(System.String)),
                                                        new DataColumn("incoming_sum", typeof(System.String)),
                                                        new DataColumn("outgoing_sum", typeof(System.String))
                                                        });

            int iAvg = 2;
            int iDurams = 2;

            int n = 5;

            object[] values = new object[n];

            // Per-station totals over the date range with no row limit, each with an average in
            // minutes and inbound and outbound tallies.
            string sqlQuery = "SELECT station, count(*) AS call_count, avg(duration_minutes) average_duration, " +
                              "sum(if(call_type='IN',1,0)) AS incoming_sum, sum(if(call_type='OB',1,0)) AS outgoing_sum FROM calls WHERE begin_date >='" + sqlValue(qs.start_date) + "' AND begin_date <='" +
                              sqlValue(qs.end_date) + "' GROUP BY station ";

            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand(sqlQuery, myConnection))
                {
                    myConnection.Open();
                    OdbcDataReader dataReader = myCommand.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
                    while (dataReader.Read())
                    {
                        dataReader.GetValues(values);
                        values.SetValue(wmFormatAverage(values.GetValue(iAvg).ToString()), iDurams);
                        myDataTable.Rows.Add(values);
                        myDataTable.AcceptChanges();
                    }
                }
            }
            return myDataTable;
        }

        #endregion station_summary

        #region trunk_summary

        /// <summary>
        /// Wraps the per-trunk summary and records its row count in dbri.
        /// </summary>
        [WebMethod(Description = "Gets trunk line summary information DataTable contents from database query and set result info on DataLabel components ", EnableSession = false)]
        public DataTable wmGetTrunkSummaryDataSource(WebServiceQueryString qs, Label label_result_info)
        {

            DataTable thisDataTable = wmGetTrunkSummaryDataTable(qs);

            dbri = new DataBaseResultInfo();
            dbri.rows_returned = thisDataTable.Rows.Count.ToString();

            label_result_info.Text = wmGetDataBaseResultInfo();

            return thisDataTable;
        }

        [WebMethod(Description = "Get trunk line summary datatable from database query", EnableSession = false)]
        public DataTable wmGetTrunkSummaryDataTable(WebServiceQueryString qs)
        {

            DataTable myDataTable = new DataTable();
            myDataTable.Columns.AddRange(new DataColumn[5] { new DataColumn("trunk_line", typeof(System.String)),
                                                        new DataColumn("call_count", typeof(System.String)),
                                                        new DataColumn("average_duration", typeof(System.String)),
                                                        new DataColumn("incoming_sum", typeof(System.String)),
                                                        new DataColumn("outgoing_sum", typeof(System.String))
                                                        });
            int iAvg = 2;
            int iDurams = 2;

            int n = 5;

            object[] values = new object[n];


            // The connection here is built from a local copy of the connection text rather than
            // ConnStr, so changing ConnStr does not affect this query.
            string myConn = "Driver={MySQL ODBC 3.51 Driver};Server=localhost;Database=nexosmdr;uid=root;pwd=YOUR_DB_PASSWORD;option=3";

            string sqlQuery = "SELECT trunk_line, count(*) AS call_count, avg(duration_minutes) average_duration, " +
                              "sum(if(call_type='IN',1,0)) AS incoming_sum, sum(if(call_type='OB',1,0)) AS outgoing_sum FROM calls WHERE begin_date >='" + sqlValue(qs.start_date) + "' AND begin_date <='" +
                              sqlValue(qs.end_date) + "' GROUP BY trunk_line ";

            using (OdbcConnection myConnection = new OdbcConnection(myConn))
            {
                using (OdbcCommand myCommand = new OdbcCommand(sqlQuery, myConnection))
                {
                    myConnection.Open();
                    OdbcDataReader dataReader = myCommand.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
                    while (dataReader.Read())
                    {
                        dataReader.GetValues(values);
                        values.SetValue(wmFormatAverage(values.GetValue(iAvg).ToString()),iDurams);
                        myDataTable.Rows.Add(values);
                        myDataTable.AcceptChanges();
                    }
                }
            }
            return myDataTable;

        }

        #endregion trunk_summary

        /// <summary>
        /// Executes a caller-built SELECT on the shared connection with a 90-second timeout and
        /// records the row count in dbri before returning the first table. Callers pass the
        /// complete SQL text, so any value they embed must already be escaped with sqlValue.
        /// </summary>
        public DataTable wmGetQueryResultDataTable(string query)
        {
            OdbcCommand myCommand = new OdbcCommand(query, odbcConn);
            myCommand.CommandTimeout = 90;
            OdbcDataAdapter myDataAdapter = new OdbcDataAdapter();
            myDataAdapter.SelectCommand = myCommand;
            odbcConn.Open();
            DataSet myDataSet = new DataSet();


            myDataAdapter.Fill(myDataSet, "query_result");
            odbcConn.Close();
            myDataAdapter.Dispose();
            myCommand.Dispose();

            // Rows.Count is an int, widened to long and stored as text for
            // wmGetDataBaseResultInfo.
            long nRows = myDataSet.Tables[0].Rows.Count;

            dbri = new DataBaseResultInfo();
            dbri.rows_returned = nRows.ToString();

            return myDataSet.Tables[0];
        }

        #region query_string

        /// <summary>
        /// Joins conditions with AND. Each condition passed in ends with a space, so
        /// begin_date&gt;='x' followed by station ='y' gives begin_date&gt;='x' AND station ='y'
        /// with the spacing intact.
        /// </summary>
        string addToWhereClause(string whereStr, string addStr)
        {
            string whereClause = "";

            if (whereStr.Equals(""))
            {
                whereClause = addStr;
            }
            else
            {
                whereClause = whereStr + "AND " + addStr;
            }
            return whereClause;
        }

        /// <summary>
        /// Joins order terms the same way as addToWhereClause, using the same AND separator.
        /// </summary>
        string addToOrderClause(string orderStr, string addStr)
        {
            string orderClause = "";

            if (orderStr.Equals(""))
            {
                orderClause = addStr;
            }
            else
            {
                orderClause = orderStr + "AND " + addStr;
            }
            return orderClause;
        }

        public string getOrderByClause(string orderStr)
        {
            // Maps a sort key to an ORDER BY clause ending in a space. Unknown keys, including an
            // empty string, give newest-first by begin_datetime. Only these fixed clauses reach
            // the SQL, so the client's sort_by text is never inserted directly.
            string orderBy = "ORDER BY begin_datetime DESC ";  // default

            if (orderStr.Equals("date_asc"))
            {
                orderBy = "ORDER BY begin_datetime ASC ";
            }
            if (orderStr.Equals("station"))
            {
                orderBy = "ORDER BY station ";
            }
            if (orderStr.Equals("smdr_call_type"))
            {
                orderBy = "ORDER BY call_type ";
            }
            if (orderStr.Equals("account_number"))
            {
                orderBy = "ORDER BY account_number ";
            }

            return orderBy;
        }

        #endregion query_string

        /// <summary>
        /// Formats dbri.rows_returned. dbri is null until a query method has run on this instance,
        /// and this line then throws NullReferenceException.
        /// </summary>
        [WebMethod(Description = "Gets database result information ", EnableSession = false)]
        public string wmGetDataBaseResultInfo()
        {
            string result = "Registros: " + dbri.rows_returned + "<br/>";

            return result;
        }

       
        /// <summary>
        /// Unlike the summary sources, this one does not create dbri itself. It relies on
        /// wmGetQueryResultDataTable having set it during wmGetCallDetailDataTable, which is why
        /// the label is filled after that call.
        /// </summary>
        [WebMethod(Description = "Get call detail DataTable contents and set result info on DataLabel components ", EnableSession = false)]
        public DataTable wmGetCallDetailDataSource(WebServiceQueryString qs, Label label_result_info)
        {

            DataTable thisDataTable = wmGetCallDetailDataTable(qs);

            thisDataTable.Columns.Add(new DataColumn("duration_mmss", typeof(System.String)));

            foreach (DataRow row in thisDataTable.Rows)
            {
                row["duration_mmss"] = wmxFormatDuration(row["duration_seconds"].ToString());
                row["call_type"] = wmxFormatCallType(row["call_type"].ToString());
            }

            label_result_info.Text = wmGetDataBaseResultInfo();

            return thisDataTable;
        }

        [WebMethod(Description = "Gets call detail data table", EnableSession = false)]
        public DataTable wmGetCallDetailDataTable(WebServiceQueryString qs)
        {
            // Builds a SELECT over calls from the non-empty filters in qs, joined with AND, plus
            // an ORDER BY derived from sort_by, and runs it through wmGetQueryResultDataTable.
            // Every filter field must be non-null, because each one is tested with Equals.
            string start_date, end_date, number_dialed, account_number, station, call_type, sort_by;

            string whereClause = "";
            string clauseStr = "";
            string orderClause = "";

            start_date = qs.start_date;
            if (!start_date.Equals(""))
            {
                // DateTime.Parse uses the server culture, and the date is rebuilt as
                // year/month/day without zero padding; day 5 of month 3 in year Y becomes Y/3/5.
                // Since the text is rebuilt from a DateTime, it carries no user characters into
                // the SQL.
                DateTime thisDate0 = DateTime.Parse(start_date);
                start_date = thisDate0.Year + "/" + thisDate0.Month + "/" + thisDate0.Day;
                clauseStr = "begin_date>='" + start_date + "' ";
                whereClause = addToWhereClause(whereClause, clauseStr);
            }

            end_date = qs.end_date;
            if (!end_date.Equals(""))
            {
                DateTime thisDate0 = DateTime.Parse(end_date);
                end_date = thisDate0.Year + "/" + thisDate0.Month + "/" + thisDate0.Day;
                clauseStr = "begin_date<='" + end_date + "' ";
                whereClause = addToWhereClause(whereClause, clauseStr);
            }

            number_dialed = qs.number_dialed;
            if (!number_dialed.Equals(""))
            {
                clauseStr = "number_dialed ='" + sqlValue(number_dialed) + "' ";
                whereClause = addToWhereClause(whereClause, clauseStr);
            }

            account_number = qs.account_number;
            if (!account_number.Equals(""))
            {
                clauseStr = "account_number ='" + sqlValue(account_number) + "' ";
                whereClause = addToWhereClause(whereClause, clauseStr);
            }

            station = qs.station;
            if (!station.Equals(""))
            {
                clauseStr = "station ='" + sqlValue(station) + "' ";
                whereClause = addToWhereClause(whereClause, clauseStr);
            }

            call_type = qs.call_type;
            if (!call_type.Equals(""))
            {
                if (call_type.Substring(0, 1).Equals("I"))
                {
                    call_type = "IN";
                }
                else
                {
                    call_type = "OB";
                }
                clauseStr = "call_type ='" + call_type + "' ";
                whereClause = addToWhereClause(whereClause, clauseStr);
            }

            // A non-empty sort_by is passed to getOrderByClause. An empty one goes straight to the
            // default newest-first order.
            sort_by = qs.sort_by;
            if (!sort_by.Equals(""))
            {
                orderClause = sort_by;
            }

            if (!orderClause.Equals(""))
            {
                orderClause = getOrderByClause(orderClause);
            }
            else
            {
                orderClause = "ORDER BY begin_datetime DESC ";   // default
            }

            // WHERE is prefixed only when at least one filter was added. With no filters the query
            // is SELECT * FROM calls ORDER BY begin_datetime DESC.
            if (!whereClause.Equals(""))
            {
                whereClause = "WHERE " + whereClause;
            }

            string[] queryStrArray = new string[3];

            // Example: a start date in year Y, month 3, day 1 and station 201 give SELECT * FROM
            // calls WHERE begin_date>='Y/3/1' AND station ='201' ORDER BY begin_datetime DESC.
            queryStrArray[0] = "SELECT * FROM calls " + whereClause + orderClause;  // execute query

            return wmGetQueryResultDataTable(queryStrArray[0]);
        }

        [WebMethod(Description = "Get formatted representation of its argument", EnableSession = false)]
        public string wmxFormatDuration(string duration)
        {
            // Converts whole seconds into MM:SS. A DateTime is built from ticks (10,000,000 per
            // second) only to format the seconds part. Negative input makes the DateTime
            // constructor throw, and non-numeric input makes long.Parse throw.
            long duration7ticks = long.Parse(duration) * 10000000;

            DateTime timeSpan = new DateTime(duration7ticks);

            // Minutes are computed separately and are not wrapped at the hour. 3725 seconds gives
            // 62:05, and 45 gives 00:45 because of the 00 format.
            return (long.Parse(duration) / 60).ToString("00") + timeSpan.ToString(":ss");
        }


        [WebMethod(Description = "Get formatted representation of its argument", EnableSession = false)]
        public string wmxFormatCallType(string calltype)
        {
            // Anything other than OB is labelled ENT, including the check code CK and an empty
            // type.
            string status = "ENT";

            if (calltype.Equals("OB"))
            {
                status = "SAL";
            }

            return status;
        }

        [WebMethod(Description = "Gets call detail information DataTable contents and set result info on DataLabel components ", EnableSession = false)]
        public DataTable wmGetCallDetailInfoDataSource(WebServiceQueryString qs, Label label_result_info)
        {

            // Same display preparation as wmGetCallDetailDataSource, relying on dbri being set by
            // the query this method triggers.
            DataTable thisDataTable = wmGetCallDetailInfoDataTable(qs);

            thisDataTable.Columns.Add(new DataColumn("duration_mmss", typeof(System.String)));

            foreach (DataRow row in thisDataTable.Rows)
            {
                row["duration_mmss"] = wmxFormatDuration(row["duration_seconds"].ToString());
                row["call_type"] = wmxFormatCallType(row["call_type"].ToString());
            }

            label_result_info.Text = wmGetDataBaseResultInfo();

            return thisDataTable;
        }

        [WebMethod(Description = "Gets call detail information data table", EnableSession = false)]
        public DataTable wmGetCallDetailInfoDataTable(WebServiceQueryString qs)
        {
            // Same filter and order building as wmGetCallDetailDataTable, without the call type
            // filter.
            string start_date, end_date, number_dialed, account_number, station;

            string whereClause = "";
            string clauseStr = "";
            string orderClause = "";

            start_date = qs.start_date;
            if (!start_date.Equals(""))
            {
                DateTime thisDate0 = DateTime.Parse(start_date);
                start_date = thisDate0.Year + "/" + thisDate0.Month + "/" + thisDate0.Day;
                clauseStr = "begin_date>='" + start_date + "' ";
                whereClause = addToWhereClause(whereClause, clauseStr);
            }

            end_date = qs.end_date;
            if (!end_date.Equals(""))
            {
                DateTime thisDate0 = DateTime.Parse(end_date);
                end_date = thisDate0.Year + "/" + thisDate0.Month + "/" + thisDate0.Day;
                clauseStr = "begin_date<='" + end_date + "' ";
                whereClause = addToWhereClause(whereClause, clauseStr);
            }

            number_dialed = qs.number_dialed;
            if (!number_dialed.Equals(""))
            {
                clauseStr = "number_dialed ='" + sqlValue(number_dialed) + "' ";
                whereClause = addToWhereClause(whereClause, clauseStr);
            }

            account_number = qs.account_number;
            if (!account_number.Equals(""))
            {
                clauseStr = "account_number ='" + sqlValue(account_number) + "' ";
                whereClause = addToWhereClause(whereClause, clauseStr);
            }

            station = qs.station;
            if (!station.Equals(""))
            {
                clauseStr = "station ='" + sqlValue(station) + "' ";
                whereClause = addToWhereClause(whereClause, clauseStr);
            }

            if (!whereClause.Equals(""))
            {
                whereClause = "WHERE " + whereClause;
            }

            string sort_by;
            sort_by = qs.sort_by;
            if (!sort_by.Equals(""))
            {
                orderClause = sort_by;
            }

            if (!orderClause.Equals(""))
            {
                orderClause = getOrderByClause(orderClause);
            }
            else
            {
                orderClause = "ORDER BY begin_datetime DESC ";   // default
            }

            string[] queryStrArray = new string[3];

            queryStrArray[0] = "SELECT * FROM calls " + whereClause + orderClause;  // execute query

            return wmGetQueryResultDataTable(queryStrArray[0]);

        }

        /// <summary>
        /// ExecuteQueryWebMethod End. //////////////////////////////////////////////
        /// </summary>


        [WebMethod(Description = "Update data row on call_cost table", EnableSession = false)]
        public void wmCallCostUpdateDataRow(string fn0, string fn1, string fn2, string fn3, string fn4)
        {
            // Updates cost and seconds of the call_cost row identified by area code pattern and
            // tier.
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand("UPDATE call_cost SET cost = ?, seconds = ? WHERE area_code_pattern = ? AND tier = ? ", myConnection))
                {
                    // Parameters are bound in the order of the ? marks (cost, seconds, pattern,
                    // tier), which is why fn2 and fn3 are added before fn0 and fn1.
                    myCommand.Parameters.Add("@cost", OdbcType.Double, 255).Value = fn2;
                    myCommand.Parameters.Add("@seconds", OdbcType.VarChar, 255).Value = fn3;
                    myCommand.Parameters.Add("@area_code_pattern", OdbcType.VarChar).Value = fn0;
                    myCommand.Parameters.Add("@tier", OdbcType.VarChar, 255).Value = fn1;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }

        }

        [WebMethod(Description = "Delete data row from call_cost table", EnableSession = false)]
        public void wmCallCostDeleteDataRow(string fn0)
        {

            // Deletes every row with the given area_code_pattern, so all of its tiers are removed
            // together.
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand("DELETE FROM call_cost WHERE area_code_pattern = ?", myConnection))
                {
                    myCommand.Parameters.Add("@area_code_pattern", OdbcType.VarChar).Value = fn0;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }

        }

        [WebMethod(Description = "Insert data row into call_cost table", EnableSession = false)]
        public void wmCallCostInsertDataRow(string fn0, string fn1, string fn2, string fn3, string fn4)
        {

            // Writes two rows for the same pattern: first the requested tier with the given
            // values, then tier 2 with the same cost and seconds and an empty description.
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand("REPLACE INTO call_cost(area_code_pattern, tier, cost, seconds, description) VALUES(?,?,?,?,?)", myConnection))
                {


                    myCommand.Parameters.Add("@area_code_pattern", OdbcType.VarChar, 255).Value = fn0;
                    // tier and seconds go through ToInt16. A value outside -32768 to 32767, or
                    // non-numeric text, throws before the connection opens.
                    myCommand.Parameters.Add("@tier", OdbcType.SmallInt, 255).Value = System.Convert.ToInt16(fn1);
                    myCommand.Parameters.Add("@cost", OdbcType.Double, 255).Value = fn2;
                    myCommand.Parameters.Add("@seconds", OdbcType.SmallInt, 255).Value = System.Convert.ToInt16(fn3);
                    myCommand.Parameters.Add("@description", OdbcType.VarChar, 255).Value = fn4;


                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }

            // Second statement on a fresh connection. If it fails, the first row has already been
            // written, because the two statements share no transaction.
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand("REPLACE INTO call_cost(area_code_pattern, tier, cost, seconds, description) VALUES (?,?,?,?,?)", myConnection))
                {

                    myCommand.Parameters.Add("@area_code_pattern", OdbcType.VarChar, 255).Value = fn0;
                    myCommand.Parameters.Add("@tier", OdbcType.SmallInt, 255).Value = System.Convert.ToInt16("2");  // default
                    myCommand.Parameters.Add("@cost", OdbcType.Double, 255).Value = fn2;
                    myCommand.Parameters.Add("@seconds", OdbcType.SmallInt, 255).Value = System.Convert.ToInt16(fn3);
                    myCommand.Parameters.Add("@description", OdbcType.VarChar, 255).Value = "";


                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }

        }


        [WebMethod(Description = "Update data row on smdr_stations table", EnableSession = false)]
        public void wmStationsUpdateDataRow(string fn0, string fn1, string fn2)
        {
            // Parameters follow the order of the ? marks: first name, last name, then the station
            // key.
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand("UPDATE smdr_stations SET first_name = ?, last_name = ? WHERE station = ? ", myConnection))
                {
                    myCommand.Parameters.Add("@first_name", OdbcType.VarChar, 255).Value = fn1;
                    myCommand.Parameters.Add("@last_name", OdbcType.VarChar, 255).Value = fn2;
                    myCommand.Parameters.Add("@station", OdbcType.VarChar).Value = fn0;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Delete data row from smdr_stations table", EnableSession = false)]
        public void wmStationsDeleteDataRow(string fn0)
        {
            // Removes the station row. This statement leaves its group_station_map entries in
            // place.
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand("DELETE FROM smdr_stations WHERE station = ?", myConnection))
                {
                    myCommand.Parameters.Add("@station", OdbcType.VarChar).Value = fn0;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }




        [WebMethod(Description = "Insert data row into smdr_stations table", EnableSession = false)]
        public void wmStationsInsertDataRow(string fn0, string fn1, string fn2)
        {

            // REPLACE lets the same call add a new station or overwrite an existing row that has
            // the same key.
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand("REPLACE INTO smdr_stations(station, first_name, last_name) VALUES (?,?,?)", myConnection))
                {


                    myCommand.Parameters.Add("@station", OdbcType.VarChar, 255).Value = fn0;
                    myCommand.Parameters.Add("@first_name", OdbcType.VarChar, 255).Value = fn1;
                    myCommand.Parameters.Add("@last_name", OdbcType.VarChar, 255).Value = fn2;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Gets smdr_stations data table", EnableSession = false)]
        public DataTable wmGetStationsDataTable()
        {

            // Lists stations with their names, ordered by station, on the shared connection.
            OdbcCommand myCommand = new OdbcCommand("SELECT station, first_name, last_name FROM smdr_stations ORDER BY station", odbcConn);
            myCommand.CommandTimeout = 30;
            OdbcDataAdapter myDataAdapter = new OdbcDataAdapter();
            myDataAdapter.SelectCommand = myCommand;
            odbcConn.Open();
            DataSet myDataSet = new DataSet();
            myDataAdapter.Fill(myDataSet, "smdr_info");
            odbcConn.Close();

            return myDataSet.Tables[0];
        }

        [WebMethod(Description = "Gets stations report html link", EnableSession = false)]
        public string wmGetStationsReportLink(string group_id)
        {
            // Builds the same anchor markup that wmGetGroupsDataTable generates inside its SQL, so
            // the page name and parameters must be kept in step in both places.
            string link = "<a href=\"cdxcfg07.aspx?func=edit_members&group_id=" + group_id + "&submit=edit_data\">Estaciones</a>";

            return link;
        }

        [WebMethod(Description = "Gets smdr_groups data table", EnableSession = false)]
        public DataTable wmGetGroupsDataTable()
        {

            // The report_link column is assembled by CONCAT from the group_id and cast to CHAR, so
            // the grid receives ready-made link text for each group.
            OdbcCommand myCommand = new OdbcCommand("SELECT group_id, group_name, group_desc, everyone, CAST(CONCAT('<a href=\"cdxcfg07.aspx?func=edit_members&group_id=',group_id,'&submit=edit_data\">Estaciones</a>') AS CHAR) report_link FROM smdr_groups order by group_name", odbcConn);
            myCommand.CommandTimeout = 30;
            OdbcDataAdapter myDataAdapter = new OdbcDataAdapter();
            myDataAdapter.SelectCommand = myCommand;
            odbcConn.Open();
            DataSet myDataSet = new DataSet();
            myDataAdapter.Fill(myDataSet, "smdr_info");
            odbcConn.Close();

            return myDataSet.Tables[0];
        }


        [WebMethod(Description = "Insert data row into smdr_groups table", EnableSession = false)]
        public void wmGroupsInsertDataRow(string fn0, string fn1)
        {

            // Inserts a group by name and description only, without a group_id value, using
            // REPLACE so a collision with an existing key overwrites that row.
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand("REPLACE INTO smdr_groups(group_name, group_desc) VALUES (?,?)", myConnection))
                {
                    myCommand.Parameters.Add("@group_name", OdbcType.VarChar, 255).Value = fn0;
                    myCommand.Parameters.Add("@group_desc", OdbcType.VarChar, 255).Value = fn1;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Update data row on smdr_groups table", EnableSession = false)]
        public void wmGroupsUpdateDataRow(string fn0, string fn1, string fn2)
        {
            // fn0 is the numeric group_id and must parse as Int32. fn1 and fn2 are the new name
            // and description.
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand("UPDATE smdr_groups SET group_name = ?, group_desc = ? WHERE group_id = ?", myConnection))
                {
                    myCommand.Parameters.Add("@group_name", OdbcType.VarChar, 255).Value = fn1;
                    myCommand.Parameters.Add("@group_desc", OdbcType.VarChar, 255).Value = fn2;
                    myCommand.Parameters.Add("@group_id", OdbcType.Int, 255).Value = System.Convert.ToInt32(fn0);

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Delete data row from smdr_groups table", EnableSession = false)]
        public void wmGroupsDeleteDataRow(string fn0)
        {
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand("DELETE FROM smdr_groups WHERE group_id = ?", myConnection))
                {
                    myCommand.Parameters.Add("@group_id", OdbcType.Int).Value = System.Convert.ToInt32(fn0);

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Gets group stations data table", EnableSession = false)]
        public DataTable wmGetGroupStationsDataTable(string group_id)
        {

            // Lists the stations mapped to one group, joined with their names from smdr_stations.
            // The group id is escaped and quoted.
            OdbcCommand myCommand = new OdbcCommand("SELECT s.station station, s.first_name first_name, s.last_name last_name FROM group_station_map m, smdr_stations s WHERE s.station = m.station " +
                                                    " AND group_id = '" + sqlValue(group_id) + "' ORDER by station", odbcConn);
            myCommand.CommandTimeout = 30;
            OdbcDataAdapter myDataAdapter = new OdbcDataAdapter();
            myDataAdapter.SelectCommand = myCommand;
            odbcConn.Open();
            DataSet myDataSet = new DataSet();
            myDataAdapter.Fill(myDataSet, "smdr_info");
            odbcConn.Close();

            return myDataSet.Tables[0];
        }

        [WebMethod(Description = "Insert data row into group_station_map table", EnableSession = false)]
        public void wmGroupStationsInsertDataRow(string fn0, string fn1)
        {

            // Both the group id and the station are converted to Int32 and bound as Int. A station
            // identifier that is not numeric throws FormatException before the connection opens.
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                using (OdbcCommand myCommand = new OdbcCommand("REPLACE INTO group_station_map (group_id, station ) VALUES (?,?) ", myConnection))
                {
                    myCommand.Parameters.Add("@group_id", OdbcType.Int, 255).Value = System.Convert.ToInt32(fn0);
                    myCommand.Parameters.Add("@station", OdbcType.Int, 255).Value = System.Convert.ToInt32(fn1);

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Update data row on smdr_stations table", EnableSession = false)]
        public void wmGroupStationsUpdateDataRow(string fn0, string fn1, string fn2)
        {
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // Despite its group-station name, this runs the same smdr_stations name update as
                // wmStationsUpdateDataRow, keyed by station.
                using (OdbcCommand myCommand = new OdbcCommand("UPDATE smdr_stations SET first_name = ?, last_name = ? WHERE station = ? ", myConnection))
                {
                    myCommand.Parameters.Add("@first_name", OdbcType.VarChar, 255).Value = fn1;
                    myCommand.Parameters.Add("@last_name", OdbcType.VarChar, 255).Value = fn2;
                    myCommand.Parameters.Add("@station", OdbcType.VarChar).Value = fn0;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        

        

        [WebMethod(Description = "Delete data row from group_station_map table", EnableSession = false)]
        public void wmGroupStationsDeleteDataRow(string fn0, string fn1)
        {
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // Removes one station from one group. fn0 is the station and fn1 the group, and
                // both must be numeric.
                using (OdbcCommand myCommand = new OdbcCommand("DELETE FROM group_station_map WHERE station = ? AND group_id = ?", myConnection))
                {

                    myCommand.Parameters.Add("@station", OdbcType.Int).Value = System.Convert.ToInt32(fn0);
                    myCommand.Parameters.Add("@group_id", OdbcType.Int).Value = System.Convert.ToInt32(fn1);

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }


        [WebMethod(Description = "Gets setting data table", EnableSession = false)]
        public DataTable wmGetSettingDataTable()
        {

            // Returns all settings ordered by name, as the setting editor and wmGetSettingValue
            // see them.
            OdbcCommand myCommand = new OdbcCommand("SELECT name, value FROM setting ORDER BY name", odbcConn);
            myCommand.CommandTimeout = 30;
            OdbcDataAdapter myDataAdapter = new OdbcDataAdapter();
            myDataAdapter.SelectCommand = myCommand;
            odbcConn.Open();
            DataSet myDataSet = new DataSet();
            myDataAdapter.Fill(myDataSet, "smdr_info");
            odbcConn.Close();

            return myDataSet.Tables[0];
        }


        [WebMethod(Description = "Insert data row into setting table", EnableSession = false)]
        public void wmSettingInsertDataRow(string fn0, string fn1)
        {

            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // REPLACE either creates the setting or overwrites the existing one with that
                // name.
                using (OdbcCommand myCommand = new OdbcCommand("REPLACE INTO setting(name, value) VALUES (?,?)", myConnection))
                {
                    myCommand.Parameters.Add("@name", OdbcType.VarChar, 255).Value = fn0;
                    myCommand.Parameters.Add("@value", OdbcType.VarChar, 255).Value = fn1;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Update data row on setting table", EnableSession = false)]
        public void wmSettingUpdateDataRow(string fn0, string fn1)
        {
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // Parameters are bound value first, then name, to match the order of the ? marks.
                using (OdbcCommand myCommand = new OdbcCommand("UPDATE setting SET value = ? WHERE name = ?", myConnection))
                {
                    myCommand.Parameters.Add("@value", OdbcType.VarChar, 255).Value = fn1;
                    myCommand.Parameters.Add("@name", OdbcType.VarChar, 255).Value = fn0;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Delete data row from setting table", EnableSession = false)]
        public void wmSettingDeleteDataRow(string fn0)
        {
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // Deletes the setting by name. Later calls to wmGetSettingValue for that name then
                // report troubleshooting code 21.
                using (OdbcCommand myCommand = new OdbcCommand("DELETE FROM setting WHERE name = ?", myConnection))
                {
                    myCommand.Parameters.Add("@name", OdbcType.VarChar).Value = fn0;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Gets user data table", EnableSession = false)]
        public DataTable wmGetUserDataTable()
        {

            // Returns every column of smdr_users, ordered by the display name column.
            OdbcCommand myCommand = new OdbcCommand("SELECT * FROM smdr_users ORDER BY name", odbcConn);
            myCommand.CommandTimeout = 30;
            OdbcDataAdapter myDataAdapter = new OdbcDataAdapter();
            myDataAdapter.SelectCommand = myCommand;
            odbcConn.Open();
            DataSet myDataSet = new DataSet();
            myDataAdapter.Fill(myDataSet, "smdr_info");
            odbcConn.Close();

            return myDataSet.Tables[0];
        }



        [WebMethod(Description = "Insert data row into smdr_users table", EnableSession = false)]
        public void wmUsersInsertDataRow(string fn0, string fn1, string fn2, string fn3)
        {

            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // Stores the password through PASSWORD() so wmGetUserPermission can compare it the
                // same way. fn3 is the numeric user group id and must parse as Int32.
                using (OdbcCommand myCommand = new OdbcCommand("REPLACE INTO smdr_users(username, password, name, user_group_id) VALUES (?,PASSWORD(?),?,?)", myConnection))
                {
                    myCommand.Parameters.Add("@username", OdbcType.VarChar, 255).Value = fn0;
                    myCommand.Parameters.Add("@password", OdbcType.VarChar, 255).Value = fn1;
                    myCommand.Parameters.Add("@name", OdbcType.VarChar, 255).Value = fn2;
                    myCommand.Parameters.Add("@user_group_id", OdbcType.Int).Value = System.Convert.ToInt32(fn3);

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Update data row on smdr_users table", EnableSession = false)]
        public void wmUsersUpdateDataRow(string fn0, string fn1, string fn2, string fn3)
        {
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // Every update rewrites the password as well, so callers must send it even when it
                // is unchanged. An empty fn1 stores PASSWORD of an empty string.
                using (OdbcCommand myCommand = new OdbcCommand("UPDATE smdr_users SET password = PASSWORD(?), name = ?, user_group_id = ? WHERE username = ?", myConnection))
                {
                    myCommand.Parameters.Add("@password", OdbcType.VarChar, 255).Value = fn1;
                    myCommand.Parameters.Add("@name", OdbcType.VarChar, 255).Value = fn2;
                    myCommand.Parameters.Add("@user_group_id", OdbcType.Int).Value = System.Convert.ToInt32(fn3);
                    myCommand.Parameters.Add("@username", OdbcType.VarChar, 255).Value = fn0;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        

        [WebMethod(Description = "Delete data row from smdr_users table", EnableSession = false)]
        public void wmUsersDeleteDataRow(string fn0)
        {
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // Deletes the user by username. After that, wmGetUserPermission returns false for
                // that name.
                using (OdbcCommand myCommand = new OdbcCommand("DELETE FROM smdr_users WHERE username = ?", myConnection))
                {
                    myCommand.Parameters.Add("@username", OdbcType.VarChar, 255).Value = fn0;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }


        [WebMethod(Description = "Gets smdr_reports security data table", EnableSession = false)]
        public DataTable wmxGetReportSecurityDataTable()
        {
            // Lists report names with their required security level, using its own connection.
            OdbcConnection myConnection = new OdbcConnection(ConnStr);
            OdbcCommand myCommand = new OdbcCommand("SELECT report_id, report_name, report_security FROM smdr_reports ORDER BY report_name", myConnection);
            myCommand.CommandTimeout = 30;
            OdbcDataAdapter myDataAdapter = new OdbcDataAdapter();
            myDataAdapter.SelectCommand = myCommand;
            myConnection.Open();
            DataSet myDataSet = new DataSet();
            myDataAdapter.Fill(myDataSet, "smdr_reports");
            myConnection.Close();

            return myDataSet.Tables[0];
        }

        [WebMethod(Description = "Insert data row into smdr_reports table", EnableSession = false)]
        public void wmxReportSecurityInsertDataRow(string fn0, string fn1)
        {
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // REPLACE keyed on whatever unique keys smdr_reports has. report_id is not
                // supplied here.
                using (OdbcCommand myCommand = new OdbcCommand("REPLACE INTO smdr_reports(report_name, report_security) VALUES (?,?)", myConnection))
                {
                    myCommand.Parameters.Add("@report_name", OdbcType.VarChar, 255).Value = fn0;
                    myCommand.Parameters.Add("@report_security", OdbcType.VarChar, 255).Value = fn1;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }


        [WebMethod(Description = "Update data row on smdr_reports table", EnableSession = false)]
        public void wmxReportSecurityUpdateDataRow(string fn0, string fn1)
        {
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // Changes the required level of a report identified by name. wmxGetReportInfoAuth
                // reads this value.
                using (OdbcCommand myCommand = new OdbcCommand("UPDATE smdr_reports SET report_security = ? WHERE report_name = ?", myConnection))
                {
                    myCommand.Parameters.Add("@report_security", OdbcType.VarChar, 255).Value = fn1;
                    myCommand.Parameters.Add("@report_name", OdbcType.VarChar, 255).Value = fn0;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Delete data row from smdr_user_groups table", EnableSession = false)]
        public void wmxReportSecurityDeleteDataRow(string fn0)
        {
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // Deleting a report's row makes wmxGetReportInfo return null for it, and
                // wmxGetReportInfoAuth then denies access.
                using (OdbcCommand myCommand = new OdbcCommand("DELETE FROM smdr_reports WHERE report_name = ?", myConnection))
                {
                    myCommand.Parameters.Add("@report_name", OdbcType.VarChar).Value = fn0;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Gets user groups data table", EnableSession = false)]
        public DataTable wmGetUserGroupsDataTable()
        {
            // Same group list as wmGetUserGroupsDataSet, with security_level included.
            OdbcConnection myConnection = new OdbcConnection(ConnStr);
            OdbcCommand myCommand = new OdbcCommand("SELECT user_group_id, user_group_name, security_level FROM smdr_user_groups ORDER BY security_level DESC", myConnection);
            myCommand.CommandTimeout = 30;
            OdbcDataAdapter myDataAdapter = new OdbcDataAdapter();
            myDataAdapter.SelectCommand = myCommand;
            myConnection.Open();
            DataSet myDataSet = new DataSet();
            myDataAdapter.Fill(myDataSet, "smdr_user_groups");
            myConnection.Close();

            return myDataSet.Tables[0];
        }

        

        [WebMethod(Description = "Insert data row into smdr_user_groups table", EnableSession = false)]
        public void wmUserGroupsInsertDataRow(string fn0, string fn1)
        {
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // security_level is bound as text. Level strings are later compared numerically
                // only after Convert.ToInt32 elsewhere.
                using (OdbcCommand myCommand = new OdbcCommand("REPLACE INTO smdr_user_groups(user_group_name, security_level) VALUES (?,?)", myConnection))
                {
                    myCommand.Parameters.Add("@user_group_name", OdbcType.VarChar, 255).Value = fn0;
                    myCommand.Parameters.Add("@security_level", OdbcType.VarChar, 255).Value = fn1;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Update data row on smdr_user_groups table", EnableSession = false)]
        public void wmUserGroupsUpdateDataRow(string fn0, string fn1)
        {
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // Groups are identified by name here, not by user_group_id.
                using (OdbcCommand myCommand = new OdbcCommand("UPDATE smdr_user_groups SET security_level = ? WHERE user_group_name = ?", myConnection))
                {
                    myCommand.Parameters.Add("@security_level", OdbcType.VarChar, 255).Value = fn1;
                    myCommand.Parameters.Add("@user_group_name", OdbcType.VarChar, 255).Value = fn0;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }

        [WebMethod(Description = "Delete data row from smdr_user_groups table", EnableSession = false)]
        public void wmUserGroupsDeleteDataRow(string fn0)
        {
            using (OdbcConnection myConnection = new OdbcConnection(ConnStr))
            {
                // Deletes by group name. Users that point to the group's id are left as they are.
                using (OdbcCommand myCommand = new OdbcCommand("DELETE FROM smdr_user_groups WHERE user_group_name = ?", myConnection))
                {
                    myCommand.Parameters.Add("@user_group_name", OdbcType.VarChar).Value = fn0;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                }
            }
        }


        /// <summary>
        /// Gets prefixes data table from destinos_nac database
        /// </summary>

        [WebMethod(Description = "Gets data table", EnableSession = false)]
        public DataTable wmGetPrefixesDataTable()
        {

            // Full destinos_nac listing through wmGetQueryResultDataTable, so dbri receives its
            // row count.
            string queryStr = "SELECT * FROM destinos_nac ORDER BY provincia, ciudad";

            return wmGetQueryResultDataTable(queryStr);
        }

        /// <summary>
        /// Gets prefixes data table from destinos_nac database
        /// </summary>

        [WebMethod(Description = "Gets data table", EnableSession = false)]
        public DataTable wmGetPrefixesDataTableByPlace(string provincia, string ciudad)
        {

            // Both parts are escaped. wmxGetDestLocDataTable and wmxGetDestNacDataTable read row 0
            // of this result as the origin city.
            string queryStr = "SELECT * FROM destinos_nac WHERE provincia = '" + sqlValue(provincia) + "' AND ciudad = '" + sqlValue(ciudad) + "'";

            return wmGetQueryResultDataTable(queryStr);
        }

        /// <summary>
        /// Gets prefixes data table from destinos_nac database
        /// </summary>

        [WebMethod(Description = "Gets data table", EnableSession = false)]
        public DataTable wmGetPrefixesDataTableByAreaCode(string carac, string ciudad)
        {

            // wmxGetDestLocDataTable calls this with a 0-prefixed code and the area name and reads
            // row 0, so an unmatched pair throws there and ends that loop.
            string queryStr = "SELECT * FROM destinos_nac WHERE carac = '" + sqlValue(carac) + "' AND ciudad = '" + sqlValue(ciudad) + "'";

            return wmGetQueryResultDataTable(queryStr);
        }

        /// <summary>
        /// Gets area codes data table from codigos_loc database
        /// </summary>

        [WebMethod(Description = "Gets data table", EnableSession = false)]
        public DataTable wmGetAreaCodesDataTable()
        {

            // Lists codigos_loc ordered by its Codigo column.
            string queryStr = "SELECT * FROM codigos_loc ORDER BY Codigo";

            return wmGetQueryResultDataTable(queryStr);
        }

        /// <summary>
        /// Gets area codes data table from codigos_loc database
        /// </summary>

        [WebMethod(Description = "Gets data table", EnableSession = false)]
        public DataTable wmGetAreaCodesDataTableByCode(string codigo)
        {

            // Codigo is compared as quoted text. wmxGetDestLocDataTable passes the origin carac
            // without its first character.
            string queryStr = "SELECT * FROM codigos_loc WHERE Codigo ='" + sqlValue(codigo) + "'";

            return wmGetQueryResultDataTable(queryStr);
        }


        /// <summary>
        /// Runs a statement on the shared connection and returns the number of affected rows, or -1
        /// when opening or executing fails, so callers can tell a failure from zero rows. Failures
        /// are swallowed here.
        /// </summary>
        public int wmxExecuteNonQuery(string sql)
        {
            int i = 0;

            OdbcCommand myCommand = new OdbcCommand(sql, odbcConn);
            myCommand.CommandTimeout = 60;

            try
            {
                odbcConn.Open();
                i = myCommand.ExecuteNonQuery();
            }
            catch
            {
                // Both open and execute errors arrive here. The exception itself is discarded, so
                // callers that need the reason must log the SQL themselves, as the destination
                // insert loops do.
                i = -1;
            }
            finally
            {
                odbcConn.Close();
                myCommand.Dispose();
            }
            return i;
        }

        /// <summary>
        /// Runs a query on the shared connection and returns the first cell as text. Database
        /// exceptions propagate after finally has closed the connection.
        /// </summary>
        public string wmxExecuteScalar(string strQuery)
        {
            Object o = null;

            OdbcCommand myCommand = new OdbcCommand(strQuery, odbcConn);
            myCommand.CommandTimeout = 60;

            try
            {
                odbcConn.Open();
                o = myCommand.ExecuteScalar();
            }
            finally
            {
                odbcConn.Close();
                myCommand.Dispose();
            }

            // A query that returns no rows leaves o null, and ToString throws
            // NullReferenceException. A NULL cell gives DBNull, whose text is empty. Callers such
            // as wmxGetGroupIDFromStation and the BH inserts rely on these two outcomes.
            return o.ToString();
        }


        /// <summary>
        /// Produces the log line prefix, short date then | then long time then |, both in the
        /// server culture.
        /// </summary>
        private string wmxGetLogDateTime()
        {
            string dtAct;

            DateTime dt = System.DateTime.Now;
            dtAct = dt.ToShortDateString().ToString() + "|" + DateTime.Now.ToLongTimeString().ToString() + "|";

            return dtAct;
        }


        /// <summary>
        /// Sets sLogFileTime to YYYYMMDD and builds the log path from it, so each day writes to its
        /// own file. A caller-supplied path must end with a separator, since the file name is
        /// appended directly.
        /// </summary>
        [WebMethod(Description = "Logging services: settle log filename for today activity", EnableSession=false)]
        public void wmxCreateLogFile(string sPathName)
        {
            string dtY,dtM,dtD;

            // Each part is zero-padded, so month 3 and day 5 give 03 and 05, and the file name has
            // a fixed width.
            dtY = System.DateTime.Now.Year.ToString().PadLeft(4,'0');
            dtM = System.DateTime.Now.Month.ToString().PadLeft(2,'0');
            dtD = System.DateTime.Now.Day.ToString().PadLeft(2,'0');

            sLogFileTime = dtY + dtM + dtD;

            // With an empty path, logs/ is mapped under the current request. When the result
            // contains the lower-case text wsclasslibrary, ../logs/ is mapped instead, so the log
            // lands in the parent's logs folder. Contains is case-sensitive.
            if(sPathName.Equals(""))
            {
                sPathName = Server.MapPath("logs/");
                if(sPathName.Contains("wsclasslibrary"))
                {
                    sPathName = Server.MapPath("../logs/");                    
                }
            }

            
            // Example: a mapped folder ending in \logs\ and a date stamp of YYYYMMDD give
            // ...\logs\logYYYYMMDD.txt.
            sLogFileName =  sPathName + "log" + sLogFileTime + ".txt";
        }


        /// <summary>
        /// Appends one line in the form date|time|action|data| to today's file. The file name is
        /// recomputed first, so a change of day is picked up. A | inside the data appears as an
        /// extra separator.
        /// </summary>
        [WebMethod(Description = "Logging services: write datetime, action and data to log file", EnableSession = false)]
        public void wmxWriteLog(string sAction, string sData)
        {
            wmxCreateLogFile("");

            // A failure to open the file, such as a missing folder or missing write permission,
            // propagates as an exception to the caller. That includes the import and destination
            // methods that log as they go.
            StreamWriter sw = new StreamWriter( sLogFileName, sLogAppendMode );

            string sDtAct = wmxGetLogDateTime();

            sw.WriteLine(sDtAct + sAction + "|" + sData + "|");
            sw.Flush();
            sw.Close();
        }


        /// <summary>
        /// Returns today's log as HTML with newlines turned into &lt;br/&gt;. A read error is shown
        /// in red in the result instead of being thrown.
        /// </summary>
        [WebMethod(Description = "Logging services: returns log contents in html formatted string", EnableSession = false)]
        public string wmxViewLogFile()
        {

            string fromFile = "";
            string contents = "Actividad registrada:<hr />";


            try
            {
                wmxCreateLogFile("");

                StreamReader sr = new StreamReader(sLogFileName);
                // Only \n is replaced, so each \r from WriteLine stays in the text, where HTML
                // treats it as whitespace.
                fromFile = sr.ReadToEnd().Replace("\n","<br/>");
                sr.Close();
            }
            catch (Exception e)
            {
                fromFile = "<font color=\"red\">Error: " + e.Message + "</font>";
            }
            finally
            {
                // Runs in finally, so the heading and the file path are added whether the read
                // succeeded or failed.
                fromFile = contents + fromFile;
                fromFile = fromFile + "<hr /><font color=\"teal\">LogFile: " + sLogFileName + "</font>";
            }

            return fromFile;
        }


        /// <summary>
        /// Formats import counters as HTML and, as a side effect, sets status and error on the
        /// passed object: 0 when every processed row was inserted or updated, 2 otherwise, and 1
        /// when nothing was processed. Insert or update is chosen by the first letter of action.
        /// </summary>
        [WebMethod(Description = "Gets HTML formatted database interpreted result information ", EnableSession=false)]
        public string wmxGetHtmlInterpretedResultInfo(DataBaseResultInfo dbri)
        {
            string result = "Procesados: " + dbri.rows_processed + "<br/>";



            // An empty or null action makes Substring or the call itself throw. The counts are
            // compared as strings, so 5 matches 5 but a value with extra spaces would not.
            switch (dbri.action.Substring(0, 1))
            {
                case "i":
                    result += "Insertados: " + dbri.rows_inserted + "<br/>";
                    result += "Rechazados: " + dbri.rows_rejected + "<br/>";
                    if (dbri.rows_processed.Equals(dbri.rows_inserted))
                    {
                        dbri.status = "0"; dbri.error = "proceso ejecutado correctamente";
                    }
                    else
                    {
                        dbri.status = "2"; dbri.error = "proceso con excepciones";
                    }

                    break;

                case "u":
                    result += "Actualizados: " + dbri.rows_updated + "<br/>";
                    result += "No procesados: " + dbri.rows_unprocessed + "<br/>";
                    if (dbri.rows_processed.Equals(dbri.rows_updated))
                    {
                        dbri.status = "0"; dbri.error = "proceso ejecutado correctamente";
                    }
                    else
                    {
                        dbri.status = "2"; dbri.error = "proceso con excepciones";
                    }
                    break;

                default:
                    result += "No procesados: " + dbri.rows_unprocessed + "<br/>";
                    break;
            }


            // This check runs last and overrides status 0 or 2. Example: 5 processed with 3
            // inserted gives status 2 with the exceptions text, while 0 processed gives status 1.
            if (dbri.rows_processed.Equals("0"))
            {
                dbri.status = "1"; dbri.error = "ningún dato procesado";
            }

            // In the default branch the error text is whatever the caller left in dbri.error,
            // because only the i and u branches set it.
            result += "<font color=\"teal\"><b>Resultado: " + dbri.error + "</b></font>&nbsp;(<a href=\"cdxlog01.aspx\">+info</a>)<br/>";

            return result;
        }

        /// <summary>
        /// Plain rendering of the insert counters without any status logic. dbri.error is shown
        /// exactly as the caller left it.
        /// </summary>
        [WebMethod(Description = "Gets HTML formatted database result information ", EnableSession=false)]
        public string wmxGetHtmlFormattedResultInfo(DataBaseResultInfo dbri)
        {
            string result = "Procesados: " + dbri.rows_processed + "<br/>";            

            result += "Insertados: " + dbri.rows_inserted + "<br/>";
            result += "Rechazados: " + dbri.rows_rejected + "<br/>";


            


            result += "<font color=\"teal\"><b>Resultado: " + dbri.error + "</b></font><br/>";

            return result;
        }



        /// <summary>
        /// Same insert loop as wmxInsertDataIntoDestLoc. The difference is that all database calls
        /// and logging go through a second, newly created service instance wbs instead of this one,
        /// so this instance's shared connection is not used.
        /// </summary>
        [WebMethod(Description = "reference_template ", EnableSession=false)]
        public DataBaseResultInfo wmxInsertDataIntoDestRef(DataTable dtt)
        {
            int result_rows_inserted = 0,
                result_rows_inserted_add = 0,
                result_rows_rejected = 0,
                result_rows_processed = 0,
                result_rows_unprocessed = 0;

            bool exist = false;

            string SqlQuery = "";
            
            // A fresh instance has its own odbcConn and its own log file name, both built the same
            // way as this instance's.
            wsDatabaseWebService wbs = new wsDatabaseWebService();
            DataBaseResultInfo dbri = new DataBaseResultInfo();
            

            dbri.action = "insert";
            dbri.status = "0";

            result_rows_processed = dtt.Rows.Count;
            dbri.rows_processed = result_rows_processed.ToString();

            string tag = "insert_destinos_loc";
            string data = "@";
            wbs.wmxWriteLog(tag, data);

            string carac = "";
            string cargo = "";
            string banda = "";
            string r = "";
            string tipo = "";
            string ppcel = "";
            string dscr = "";


            // An empty table returns at once with status 1. The start marker has already been
            // logged by then.
            if (result_rows_processed <= 0)
            {
                dbri.status = "1"; dbri.error = "ningún dato procesado";
                return dbri;
            }



            foreach (DataRow dr in dtt.Rows)
            {

                carac = dr["carac"].ToString();
                cargo = dr["cargo"].ToString();
                banda = dr["banda"].ToString();
                r = dr["ref"].ToString();
                tipo = dr["tipo"].ToString();
                ppcel = dr["ppcel"].ToString();
                dscr = dr["dscr"].ToString();


                SqlQuery = "select count(*) as n from destinos_loc where carac = '" + sqlValue(carac) + "'";

                exist = wbs.wmxExecuteScalar(SqlQuery).Equals("1");
                if (!exist)
                {
                    SqlQuery = "insert into destinos_loc value('" + sqlValue(carac) + "','" + sqlValue(cargo) + "','" + sqlValue(banda) + "','" + sqlValue(r) + "','" + sqlValue(tipo) + "','" + sqlValue(ppcel) + "','" + sqlValue(dscr) + "')";


                    result_rows_inserted_add = wbs.wmxExecuteNonQuery(SqlQuery);
                    if (result_rows_inserted_add > 0)
                    {
                        result_rows_inserted += result_rows_inserted_add;
                        data = carac + "|insertado";
                        wbs.wmxWriteLog(tag, data);
                    }
                    else
                    {
                        result_rows_unprocessed += 1;
                        data = "execute_non_query|" + SqlQuery;
                        wbs.wmxWriteLog(tag, data);

                    }


                }
                else
                {
                    result_rows_rejected += 1;

                    data = carac + "|existe en tabla";
                    wbs.wmxWriteLog(tag, data);
                }
            }

            dbri.rows_inserted = result_rows_inserted.ToString();
            dbri.rows_rejected = result_rows_rejected.ToString();
            dbri.rows_unprocessed = result_rows_unprocessed.ToString();

            return dbri;


        }



        [WebMethod(Description = "Insert datatable content into destinos_loc ", EnableSession=false)]
        public DataBaseResultInfo wmxInsertDataIntoDestLoc(DataTable dtt)
        {
            // Inserts rows from a seven-column table (carac, cargo, banda, ref, tipo, ppcel, dscr)
            // into destinos_loc and skips any carac already present. It returns counters for
            // wmxGetHtmlInterpretedResultInfo.
            int result_rows_inserted = 0,
                result_rows_inserted_add = 0,
                result_rows_rejected = 0,
                result_rows_processed = 0,
                result_rows_unprocessed = 0;

            bool exist = false;

            string SqlQuery = "";



            DataBaseResultInfo dbri = new DataBaseResultInfo();


            dbri.action = "insert";
            dbri.status = "0";

            result_rows_processed = dtt.Rows.Count;
            dbri.rows_processed = result_rows_processed.ToString();

            string tag = "insert_destinos_loc";
            string data = "@";
            // The @ entry marks the start of a batch in the log under the tag insert_destinos_loc,
            // so each run's lines can be found after it.
            wmxWriteLog(tag, data);

            string carac = "";
            string cargo = "";
            string banda = "";
            string r = "";
            string tipo = "";
            string ppcel = "";
            string dscr = "";


            // A table with no rows returns status 1 and no counters. A null table would already
            // have thrown on dtt.Rows above.
            if (result_rows_processed <= 0)
            {
                dbri.status = "1"; dbri.error = "ningún dato procesado";
                return dbri;
            }



            foreach (DataRow dr in dtt.Rows)
            {

                carac = dr["carac"].ToString();
                cargo = dr["cargo"].ToString();
                banda = dr["banda"].ToString();
                r = dr["ref"].ToString();
                tipo = dr["tipo"].ToString();
                ppcel = dr["ppcel"].ToString();
                dscr = dr["dscr"].ToString();


                // A carac counts as existing only when the count text is exactly 1.
                SqlQuery = "select count(*) as n from destinos_loc where carac = '" + sqlValue(carac) + "'";

                exist = wmxExecuteScalar(SqlQuery).Equals("1");
                if (!exist)
                {
                    // The INSERT supplies values in table column order without naming the columns,
                    // using MySQL's VALUE synonym. The destinos_loc column order must therefore be
                    // carac, cargo, banda, ref, tipo, ppcel, dscr.
                    SqlQuery = "insert into destinos_loc value('" + sqlValue(carac) + "','" + sqlValue(cargo) + "','" + sqlValue(banda) + "','" + sqlValue(r) + "','" + sqlValue(tipo) + "','" + sqlValue(ppcel) + "','" + sqlValue(dscr) + "')";



                    // wmxExecuteNonQuery returns -1 on failure and 0 when nothing was written.
                    // Both count as unprocessed, and the full SQL is logged so it can be rerun by
                    // hand.
                    result_rows_inserted_add = wmxExecuteNonQuery(SqlQuery);
                    if (result_rows_inserted_add > 0)
                    {
                        result_rows_inserted += result_rows_inserted_add;
                        data = carac + "|insertado";
                        wmxWriteLog(tag, data);
                    }
                    else
                    {
                        result_rows_unprocessed += 1;
                        data = "execute_non_query|" + SqlQuery;
                        wmxWriteLog(tag, data);

                    }


                }
                else
                {
                    // Codes already in the table count as rejected and are logged with a Spanish
                    // marker saying they exist.
                    result_rows_rejected += 1;

                    data = carac + "|existe en tabla";
                    wmxWriteLog(tag, data);
                }
            }

            // rows_processed was taken from the input row count at the start. With one row per
            // insert, processed equals inserted plus rejected plus unprocessed; for example 10
            // rows with 3 already present give 7 inserted and 3 rejected.
            dbri.rows_inserted = result_rows_inserted.ToString();
            dbri.rows_rejected = result_rows_rejected.ToString();
            dbri.rows_unprocessed = result_rows_unprocessed.ToString();

            return dbri;


        }


        [WebMethod(Description = "Get rows number from destinos_nac ", EnableSession = false)]
        public string wmxGetCountFromDestNac()
        {

            // Each count helper builds a new service instance and returns count(*) as text through
            // that instance's wmxExecuteScalar. A failed query throws to the caller, and
            // wmxCheckDatabaseInstance parses the text with int.Parse.
            string c = "0";

            wsDatabaseWebService wbs = new wsDatabaseWebService();
            string SqlQuery = "select count(*) as n from destinos_nac";

            c = wbs.wmxExecuteScalar(SqlQuery);

            return c;
        }

        [WebMethod(Description = "Get rows number from destinos_loc ", EnableSession = false)]
        public string wmxGetCountFromDestLoc()
        {

            // Row count of destinos_loc, obtained the same way as the other count helpers.
            string c = "0";

            wsDatabaseWebService wbs = new wsDatabaseWebService();
            string SqlQuery = "select count(*) as n from destinos_loc";

            c = wbs.wmxExecuteScalar(SqlQuery);
            return c;
        }

        [WebMethod(Description = "Get rows number from destinos_int ", EnableSession = false)]
        public string wmxGetCountFromDestInt()
        {

            // Row count of destinos_int, obtained the same way as the other count helpers.
            string c = "0";

            wsDatabaseWebService wbs = new wsDatabaseWebService();
            string SqlQuery = "select count(*) as n from destinos_int";

            c = wbs.wmxExecuteScalar(SqlQuery);
            return c;
        }

        [WebMethod(Description = "Get rows number from destinos_esp ", EnableSession = false)]
        public string wmxGetCountFromDestEsp()
        {

            // Row count of destinos_esp, obtained the same way as the other count helpers.
            string c = "0";

            wsDatabaseWebService wbs = new wsDatabaseWebService();
            string SqlQuery = "select count(*) as n from destinos_esp";

            c = wbs.wmxExecuteScalar(SqlQuery);
            return c;
        }


        [WebMethod(Description = "Get rows number from calls ", EnableSession = false)]
        public string wmxGetCountFromCalls()
        {

            // Row count of calls, which wmxCheckDatabaseInstance compares with its limit.
            string c = "0";

            wsDatabaseWebService wbs = new wsDatabaseWebService();
            string SqlQuery = "select count(*) as n from calls";

            c = wbs.wmxExecuteScalar(SqlQuery);
            return c;
        }

        [WebMethod(Description = "Get rows number from smdr_stations ", EnableSession = false)]
        public string wmxGetCountFromStations()
        {

            // Row count of stations, used by both the instance check and the license check.
            string c = "0";

            wsDatabaseWebService wbs = new wsDatabaseWebService();
            string SqlQuery = "select count(*) as n from smdr_stations";

            c = wbs.wmxExecuteScalar(SqlQuery);
            return c;
        }

        [WebMethod(Description = "Get rows number from smdr_groups ", EnableSession = false)]
        public string wmxGetCountFromStationGroups()
        {

            // Row count of station groups. wmxCheckSystemSecurityInfo subtracts one from it before
            // comparing.
            string c = "0";

            wsDatabaseWebService wbs = new wsDatabaseWebService();
            string SqlQuery = "select count(*) as n from smdr_groups";

            c = wbs.wmxExecuteScalar(SqlQuery);
            return c;
        }

        [WebMethod(Description = "Get rows number from smdr_users ", EnableSession = false)]
        public string wmxGetCountFromUsers()
        {

            // Row count of users, used by both the instance check and the license check.
            string c = "0";

            wsDatabaseWebService wbs = new wsDatabaseWebService();
            string SqlQuery = "select count(*) as n from smdr_users";

            c = wbs.wmxExecuteScalar(SqlQuery);
            return c;
        }

        [WebMethod(Description = "Get rows number from smdr_user_groups ", EnableSession = false)]
        public string wmxGetCountFromUserGroups()
        {

            // Row count of user groups. wmxCheckSystemSecurityInfo adds one to it before
            // comparing.
            string c = "0";

            wsDatabaseWebService wbs = new wsDatabaseWebService();
            string SqlQuery = "select count(*) as n from smdr_user_groups";

            c = wbs.wmxExecuteScalar(SqlQuery);
            return c;
        }


        /// <summary>
        /// A blank row is inserted at position 0 so a drop-down bound to the table starts with an
        /// empty choice. The count already in dbri does not include it.
        /// </summary>
        [WebMethod(Description = "Gets provincias data table from destinos_nac", EnableSession = false)]
        public DataTable wmxGetProvinciasDataTable()
        {

            string queryStr = "select distinct(provincia) as provincia from destinos_nac order by provincia";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            thisDataTable.Rows.InsertAt(thisDataTable.NewRow(), 0);

            return thisDataTable;
        }

        [WebMethod(Description = "Gets ciudades data table from destinos_nac", EnableSession = false)]
        public DataTable wmxGetCiudadesByProvDataTable(string prov)
        {

            // Cities of one province, without a blank first row. The province is escaped.
            string queryStr = "select distinct(ciudad) as ciudad from destinos_nac where provincia = '" + sqlValue(prov) + "' order by ciudad";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);

            return thisDataTable;
        }


        [WebMethod(Description = "Gets ciudades data table", EnableSession = false)]
        public DataTable wmxGetCiudadesDataTable()
        {

            // All distinct cities, with a blank first row like the province list.
            string queryStr = "select distinct(ciudad) as ciudad from destinos_nac order by ciudad";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            thisDataTable.Rows.InsertAt(thisDataTable.NewRow(), 0);

            return thisDataTable;
        }

        /// <summary>
        /// Value holder for a destination code built by getAddDestCode. Being a struct, it is
        /// copied on every assignment.
        /// </summary>
        public struct DestCodeInfo
        {
            public string localidad;
            public string codigo;
            public string tipo;
            public string carac;
            public string clave;
            public int row;
        }

        /// <summary>
        /// Holds the nine text columns of a destinos_nac row in their order, plus code, which
        /// setGeoAreaCode derives. getAreaKey combines the pairs as lag*60+lam and log*60+lom after
        /// parsing them as integers.
        /// </summary>
        public struct GeoAreaCode
        {
            public string provincia;
            public string ciudad;
            public string carac;
            public string tipo;
            public string lag;
            public string lam;
            public string log;
            public string lom;
            public string verdad;
            public string code;
        }

        /// <summary>
        /// Holds a codigos_loc row as read by setAreaCodeInfo, plus areacode, which is codigo with
        /// a leading 0.
        /// </summary>
        public struct AreaCodeInfo
        {
            public string area;
            public string codigo;
            public string tipo;
            public string carac;
            public string areacode;
        }

        /// <summary>
        /// Result of getAreaKey: the computed distancia plus the tipollamada, cargo and clave of
        /// the band it falls in. alterAreaKey may lower clave afterwards.
        /// </summary>
        public struct AreaKeyInfo
        {
            public byte tipollamada;
            public byte cargo;
            public string clave;
            public double distancia;
        }

        /// <summary>
        /// Builds a DestCodeInfo from the first two columns of a row, with tipo, clave and row set
        /// to fixed values and carac taken from the argument.
        /// </summary>
        public DestCodeInfo getAddDestCode(DataRow dr, string carac)
        {
            DestCodeInfo dCode = new DestCodeInfo();

            dCode.localidad = dr[0].ToString();
            dCode.codigo = dr[1].ToString();
            dCode.tipo = "BASICA";
            dCode.carac = carac;
            dCode.clave = "1";
            dCode.row = 0;

            return dCode;
        }

        /// <summary>
        /// Creates a row for the seven-column destination table with the given carac, cargo 1,
        /// banda 0 and tipo L. ref comes from column 1 and dscr from column 0 of the source row.
        /// ppcel is the length of carac, so 4 gives 1. The row is created but not added; callers
        /// add it.
        /// </summary>
        public DataRow getDestCodeDataRow(DataTable dtt, DataRow dr, string carac)
        {
            DataRow dRow = dtt.NewRow();
            dRow["carac"] = carac;
            dRow["cargo"] = "1";
            dRow["banda"] = "0";
            dRow["ref"] = dr[1].ToString();
            dRow["tipo"] = "L";
            dRow["ppcel"] = carac.Length;
            dRow["dscr"] = dr[0].ToString();

            return dRow;
        }

        /// <summary>
        /// Reads columns 0 to 8 by position, so the source row must follow destinos_nac's column
        /// order.
        /// </summary>
        public GeoAreaCode setGeoAreaCode(DataRow dr)
        {
            GeoAreaCode a_geo = new GeoAreaCode();

            a_geo.provincia = dr[0].ToString();
            a_geo.ciudad = dr[1].ToString();
            a_geo.carac = dr[2].ToString();
            a_geo.tipo = dr[3].ToString();
            a_geo.lag = dr[4].ToString();
            a_geo.lam = dr[5].ToString();
            a_geo.log = dr[6].ToString();
            a_geo.lom = dr[7].ToString();
            a_geo.verdad = dr[8].ToString();

            // code drops the first character of carac, so 0123 gives 123. An empty carac makes
            // Substring(1) throw ArgumentOutOfRangeException.
            a_geo.code = a_geo.carac.Substring(1);

            return a_geo;
        }

        /// <summary>
        /// Positional reader for codigos_loc rows. areacode prefixes a 0, so code 123 becomes 0123,
        /// which is the value wmxGetDestLocDataTable passes as carac to
        /// wmGetPrefixesDataTableByAreaCode.
        /// </summary>
        public AreaCodeInfo setAreaCodeInfo(DataRow dr)
        {
            AreaCodeInfo a_info = new AreaCodeInfo();

            a_info.area = dr[0].ToString();
            a_info.codigo = dr[1].ToString();
            a_info.tipo = dr[2].ToString();
            a_info.carac = dr[3].ToString();
            a_info.areacode = "0" + a_info.codigo;

            return a_info;
        }

        /// <summary>
        /// Copies the nine geographic columns by name into a new row of dt1, which must have those
        /// columns. DataRow column lookup falls back to a case-insensitive match, so Provincia also
        /// finds provincia. The new row is not added to dt1.
        /// </summary>
        public DataRow getGeoDataRowFrom(DataTable dt1, DataRow dr0)
        {
            DataRow dRow = dt1.NewRow();

            dRow["Provincia"] = dr0["Provincia"];
            dRow["Ciudad"] = dr0["Ciudad"];
            dRow["Carac"] = dr0["Carac"];
            dRow["Tipo"] = dr0["Tipo"];
            dRow["latigra"] = dr0["latigra"];
            dRow["latimin"] = dr0["latimin"];
            dRow["longigra"] = dr0["longigra"];
            dRow["longimin"] = dr0["longimin"];
            dRow["verdad"] = dr0["verdad"];


            return dRow;
        }

        /// <summary>
        /// Plain Euclidean length of the vector (x, y): 3 and 4 give 5.
        /// </summary>
        public double getHypotF(double x, double y)
        {
            double base2 = x * x + y * y;
            double value = Math.Sqrt(base2);

            return value;
        }

        /// <summary>
        /// Computes a scaled planar distance between two places and picks a band. Up to 30 gives
        /// tipollamada 1, cargo 9, clave 1. Each wider band raises cargo and clave by one, up to
        /// cargo 22 and clave 12 above 1680. Each upper boundary is inclusive.
        /// </summary>
        public AreaKeyInfo getAreaKey(GeoAreaCode geo1, GeoAreaCode geo2)
        {

            // All eight parts must parse as integers. A blank or non-numeric value throws
            // FormatException, which ends the calling loop through its catch.
            int la1Gra = Convert.ToInt32(geo1.lag);
            int la1Min = Convert.ToInt32(geo1.lam);
            int lo1Gra = Convert.ToInt32(geo1.log);
            int lo1Min = Convert.ToInt32(geo1.lom);

            int la2Gra = Convert.ToInt32(geo2.lag);
            int la2Min = Convert.ToInt32(geo2.lam);
            int lo2Gra = Convert.ToInt32(geo2.log);
            int lo2Min = Convert.ToInt32(geo2.lom);

            AreaKeyInfo aki = new AreaKeyInfo();

            // Each coordinate becomes part*60 + sub-part. The longitude difference is scaled by
            // 1.55 and the latitude difference by 1.85. Example: differences of 20 and 10 give
            // sqrt(31² + 18.5²) ≈ 36.1, in the 30-55 band, so cargo is 12 and clave 2.
            aki.distancia = getHypotF(((lo1Gra * 60 + lo1Min) - (lo2Gra * 60 + lo2Min)) * 1.55, ((la1Gra * 60 + la1Min) - (la2Gra * 60 + la2Min)) * 1.85);

            // A distance of exactly 30 stays in this first band, the only one with tipollamada 1.
            if (aki.distancia <= 30)
            {
                aki.tipollamada = 1;
                aki.cargo = 9;
                aki.clave = "1";
            }
            else if ((aki.distancia <= 55) && (aki.distancia > 30))
            {
                aki.tipollamada = 2;
                aki.cargo = 12;
                aki.clave = "2";
            }
            else if ((aki.distancia <= 110) && (aki.distancia > 55))
            {
                aki.tipollamada = 2;
                aki.cargo = 13;
                aki.clave = "3";
            }
            else if ((aki.distancia <= 170) && (aki.distancia > 110))
            {
                aki.tipollamada = 2;
                aki.cargo = 14;
                aki.clave = "4";
            }
            else if ((aki.distancia <= 240) && (aki.distancia > 170))
            {
                aki.tipollamada = 2;
                aki.cargo = 15;
                aki.clave = "5";
            }
            else if ((aki.distancia <= 320) && (aki.distancia > 240))
            {
                aki.tipollamada = 2;
                aki.cargo = 16;
                aki.clave = "6";
            }
            else if ((aki.distancia <= 440) && (aki.distancia > 320))
            {
                aki.tipollamada = 2;
                aki.cargo = 17;
                aki.clave = "7";
            }
            else if ((aki.distancia <= 600) && (aki.distancia > 440))
            {
                aki.tipollamada = 2;
                aki.cargo = 18;
                aki.clave = "8";
            }
            else if ((aki.distancia <= 840) && (aki.distancia > 600))
            {
                aki.tipollamada = 2;
                aki.cargo = 19;
                aki.clave = "9";
            }
            else if ((aki.distancia <= 1200) && (aki.distancia > 840))
            {
                aki.tipollamada = 2;
                aki.cargo = 20;
                aki.clave = "10";
            }
            else if ((aki.distancia <= 1680) && (aki.distancia > 1200))
            {
                aki.tipollamada = 2;
                aki.cargo = 21;
                aki.clave = "11";
            }
            else if (aki.distancia > 1680)
            {
                // The last band is open-ended. Since distancia is never negative, every result
                // falls into exactly one branch and the fields are always set.
                aki.tipollamada = 2;
                aki.cargo = 22;
                aki.clave = "12";
            }

            return aki;
        }

        /// <summary>
        /// Copies the key and lowers clave to 3 for cargo 14 through 22, which covers every
        /// distance above 110. tipollamada, cargo and distancia are left unchanged.
        /// </summary>
        public AreaKeyInfo alterAreaKey(AreaKeyInfo aki0)
        {
            AreaKeyInfo aki = new AreaKeyInfo();
            aki = aki0;

            // Example: a key with cargo 17 and clave 7 comes back with clave 3. Cargo 13 already
            // has clave 3, so after this step clave ranges from 1 to 3.
            if ((aki0.cargo == 14) || (aki0.cargo == 15) || (aki0.cargo == 16) || (aki0.cargo == 17) ||
                (aki0.cargo == 18) || (aki0.cargo == 19) || (aki0.cargo == 20) || (aki0.cargo == 21) || (aki0.cargo == 22))
            {
                aki.clave = "3";
            }

            return aki;
        }

        /// <summary>
        /// Sets the header label, builds the local-destination table, inserts its rows into
        /// destinos_loc and shows the interpreted counters in the result label. A wrong func makes
        /// the builder return null, and the insert step then throws on dtt.Rows.
        /// </summary>
        [WebMethod(Description = "Get DataTable contents, insert into destinos_loc and set DataLabel components", EnableSession = false)]
        public DataTable wmxGetDestLocDataSource(WebServiceQueryString qs, Label label_header_info, Label label_result_info)
        {

            label_header_info.Text = "Destinos locales: " + qs.ciudad + " (" + qs.provincia + ")";

            DataTable thisDataTable = wmxGetDestLocDataTable(qs);

            DataBaseResultInfo dbri = wmxInsertDataIntoDestLoc(thisDataTable);

            // The counters come from the local dbri returned by the insert, not from the dbri
            // field, so this display does not depend on earlier calls.
            label_result_info.Text = wmxGetHtmlInterpretedResultInfo(dbri);

            return thisDataTable;
        }

        [WebMethod(Description = "Get destinos_loc datatable from database queries", EnableSession = false)]
        public DataTable wmxGetDestLocDataTable(WebServiceQueryString qs)
        {
            // Continues only when qs.func is config_destinos. Otherwise it logs a Spanish
            // invalid-identifier message and returns null.
            string tag = "get_dest_loc";
            string data = "Identificador func no válido";
            if (!qs.func.Equals("config_destinos"))
            {
                wmxWriteLog(tag, data);
                return null;
            }


            // provCodAtt marks that the current destination row has tipo a. provCodExists makes
            // sure the three fixed codes 4, 5 and 6 are added at most once per run. setLoc is
            // compared as text against verdad further down.
            bool provCodAtt = false;
            bool setLoc = true;
            bool provCodExists = false;

            DataTable genericDataTable = new DataTable();

            try
            {
                string sProvincia = qs.provincia;
                string sCiudad = qs.ciudad;

                // Row 0 of the lookup for the chosen province and city is the origin. An unknown
                // pair leaves no rows, and the catch then logs the error and returns a table that
                // has no columns yet.
                DataTable planeDataTable = wmGetPrefixesDataTableByPlace(sProvincia, sCiudad);

                GeoAreaCode geo0 = setGeoAreaCode(planeDataTable.Rows[0]);
                GeoAreaCode geo1;

                // geo0.code, the origin carac without its first character, selects the codigos_loc
                // rows that make up the local area.
                DataTable areaDataTable = wmGetAreaCodesDataTableByCode(geo0.code);

                genericDataTable.Columns.AddRange(new DataColumn[7] { new DataColumn("carac", typeof(System.String)),
                                                            new DataColumn("cargo", typeof(System.String)),
                                                            new DataColumn("banda", typeof(System.String)),
                                                            new DataColumn("ref", typeof(System.String)),
                                                            new DataColumn("tipo", typeof(System.String)),
                                                            new DataColumn("ppcel", typeof(System.String)),
                                                            new DataColumn("dscr", typeof(System.String))
                                                           });

                // planeDataTable is emptied but keeps its schema, so it can hold the destinos_nac
                // rows accepted below and give NewRow the right columns.
                planeDataTable.Clear();
                int iRow = 0;


                AreaCodeInfo aci = new AreaCodeInfo();
                AreaKeyInfo aki = new AreaKeyInfo();
                bool vt = true;

                // For each area code, the destinos_nac row with carac 0 plus codigo and the area
                // name is found and copied into a geographic row. Its distance from the origin
                // becomes a charge key, and a destination row is prepared from both.
                foreach (DataRow dr in areaDataTable.Rows)
                {
                    aci = setAreaCodeInfo(dr);
                    // Rows[0] throws when the area has no matching destinos_nac row, which stops
                    // the whole loop through the catch.
                    DataRow drPlan = wmGetPrefixesDataTableByAreaCode(aci.areacode, aci.area).Rows[0];

                    iRow++;
                    DataRow drx = getGeoDataRowFrom(planeDataTable, drPlan);

                    // The DataRow indexer returns object, so Equals compares the boxed value with
                    // the string a. A DBNull Tipo gives false.
                    provCodAtt = drx["Tipo"].Equals("a");

                    geo1 = setGeoAreaCode(drx);

                    aki = getAreaKey(geo0, geo1);
                    // alterAreaKey limits clave to 3 for far places, so the cargo written into the
                    // local table is 1, 2 or 3.
                    aki = alterAreaKey(aki);

                    // verdad is overwritten with True or False from the tipo test and then
                    // compared with setLoc, which is True, further down. Rows of tipo a are
                    // therefore left out of the local list.
                    drx["verdad"] = provCodAtt.ToString();

                    DataRow drg = genericDataTable.NewRow();
                    drg["carac"] = dr["Carac"];
                    drg["cargo"] = aki.clave;
                    drg["banda"] = "0";
                    drg["ref"] = dr["Codigo"];
                    drg["tipo"] = dr["Tipo"];
                    drg["ppcel"] = dr["Carac"].ToString().Length;
                    drg["dscr"] = drx["Ciudad"];

                    // The first tipo a row also adds three rows with carac 4, 5 and 6, taking ref
                    // and dscr from that codigos_loc row, with cargo 1 and ppcel 1.
                    if (provCodAtt && !provCodExists)
                    {
                        DataRow dre = getDestCodeDataRow(genericDataTable, dr, "4");
                        genericDataTable.Rows.Add(dre);

                        dre = getDestCodeDataRow(genericDataTable, dr, "5");
                        genericDataTable.Rows.Add(dre);

                        dre = getDestCodeDataRow(genericDataTable, dr, "6");
                        genericDataTable.Rows.Add(dre);

                        provCodAtt = false;
                        provCodExists = true;

                    }


                    // vt is false for tipo CPP or MPP, which keeps those codes out of the local
                    // list.
                    vt = !drg["tipo"].Equals("CPP") && !drg["tipo"].Equals("MPP");

                    // Only rows that are neither tipo a nor CPP or MPP are kept. Their tipo is
                    // forced to L before they are added.
                    if (!drx["verdad"].Equals(setLoc.ToString()))
                    {
                        if (vt)
                        {
                            planeDataTable.Rows.Add(drx);
                            planeDataTable.AcceptChanges();

                            drg["tipo"] = "L";

                            genericDataTable.Rows.Add(drg);
                            genericDataTable.AcceptChanges();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the loop, and the message is logged. Rows gathered before the
                // failure are still returned.
                data = ex.Message;
                wmxWriteLog(tag, data);
            }

            return genericDataTable;
        }

        /// <summary>
        /// Copies twelve named columns into a new row of dt1: the nine geographic ones plus cargo,
        /// banda and ppcel. The source row must already carry those three, which
        /// wmxGetDestNacDataTable sets just before the call.
        /// </summary>
        public DataRow getGeoDataRowFromDataTable(DataTable dt1, DataRow dr0)
        {
            DataRow drg = dt1.NewRow();

            drg["provincia"] = dr0["provincia"];
            drg["ciudad"]    = dr0["ciudad"];
            drg["carac"]     = dr0["carac"];
            drg["tipo"]      = dr0["tipo"];
            drg["latigra"]   = dr0["latigra"];
            drg["latimin"]   = dr0["latimin"];
            drg["longigra"]  = dr0["longigra"];
            drg["longimin"]  = dr0["longimin"];
            drg["verdad"]    = dr0["verdad"];
            drg["cargo"]     = dr0["cargo"];
            drg["banda"]     = dr0["banda"];
            drg["ppcel"]     = dr0["ppcel"];

            return drg;
        }


        /// <summary>
        /// Sets the header, rebuilds the national charge keys and renders the counters.
        /// </summary>
        [WebMethod(Description = "Get DataTable contents, insert into destinos_loc and set DataLabel components", EnableSession=false)]
        public DataTable wmxGetDestNacDataSource(WebServiceQueryString qs, Label label_header_info, Label label_result_info)
        {

            label_header_info.Text = "Destinos nacionales: " + qs.ciudad + " (" + qs.provincia + ")";

            DataTable updatingDataTable = wmxGetDestNacDataTable(qs);

            // Unlike the local variant, the counters come from the dbri field set inside
            // wmxGetDestNacDataTable. If func was wrong, the field holds whatever an earlier call
            // left there, or null, in which case the formatter throws.
            label_result_info.Text = wmxGetHtmlInterpretedResultInfo(dbri);

            return updatingDataTable;
        }


        [WebMethod(Description = "Get destinos_loc datatable from database queries", EnableSession=false)]
        public DataTable wmxGetDestNacDataTable(WebServiceQueryString qs)
        {
            // Same func guard as the local variant. On failure it logs under get_dest_nac and
            // returns null.
            string tag = "get_dest_nac";
            string data = "Identificador func no válido";
            if (!qs.func.Equals("config_destinos"))
            {
                wmxWriteLog(tag, data);
                return null;
            }

            DataTable updatingDataTable = new DataTable();

            try
            {
                string sProvincia = qs.provincia;
                string sCiudad = qs.ciudad;

                DataTable planeDataTable = wmGetPrefixesDataTableByPlace(sProvincia, sCiudad);

                GeoAreaCode geo0 = setGeoAreaCode(planeDataTable.Rows[0]);
                GeoAreaCode geo1;

                // Despite its codigo argument, the helper returns every destinos_nac row of tipo
                // a.
                DataTable areaDataTable = wmxGetPrimaryAreaCodesDataTable(geo0.code);

                int iRow = 0;
                AreaKeyInfo aki = new AreaKeyInfo();


                // Columns match getGeoDataRowFromDataTable's twelve names, so its NewRow and copy
                // line up.
                updatingDataTable.Columns.AddRange(new DataColumn[12] { 
                            new DataColumn("provincia", typeof(System.String)),
                            new DataColumn("ciudad", typeof(System.String)),
                            new DataColumn("carac", typeof(System.String)),
                            new DataColumn("tipo", typeof(System.String)),
                            new DataColumn("latigra", typeof(System.String)),
                            new DataColumn("latimin", typeof(System.String)),
                            new DataColumn("longigra", typeof(System.String)),
                            new DataColumn("longimin", typeof(System.String)),
                            new DataColumn("verdad", typeof(System.String)),

                            new DataColumn("cargo", typeof(System.String)),
                            new DataColumn("banda", typeof(System.String)),
                            new DataColumn("ppcel", typeof(System.String))
                           });
                
                int result_rows_affected = 0,
                    result_rows_updated = 0,
                    result_rows_processed = 0,
                    result_rows_unprocessed = 0;

                DataRow temporalDataRow;

                // dbri is replaced here so that wmxGetDestNacDataSource reads this run's counters
                // and not those of an earlier query.
                dbri = new DataBaseResultInfo();
                dbri.action = "update";
                dbri.status = "0";

                tag = "update_destinos_nac";
                data = "@";
                wmxWriteLog(tag, data);

                string s_carac = "";
                string s_cargo = "";
                string s_banda = "";
                string s_ppcel = "";

                // For each tipo a row, the charge key against the origin goes into cargo, banda is
                // set to 1 and ppcel to the length of carac. The row is then copied, written back
                // to destinos_nac by carac, and added to the returned table.
                foreach (DataRow dr in areaDataTable.Rows)
                {
                    geo1 = setGeoAreaCode(dr);

                    aki = getAreaKey(geo0, geo1);
                    // clave comes straight from getAreaKey without alterAreaKey, so values 1 to 12
                    // are possible here, unlike the local table.
                    dr["cargo"] = aki.clave; 
                    dr["banda"] = "1";
                    dr["ppcel"] = dr["carac"].ToString().Length;

                    temporalDataRow = getGeoDataRowFromDataTable(updatingDataTable, dr);
                
                    // A carac of @ gets cargo @ and ppcel 0 instead of the computed values.
                    if (temporalDataRow["carac"].ToString().Equals("@"))
                    {
                        temporalDataRow["cargo"] = "@";
                        temporalDataRow["ppcel"] = "0";
                    }

                    s_carac = temporalDataRow["carac"].ToString();
                    s_cargo = temporalDataRow["cargo"].ToString();
                    s_banda = temporalDataRow["banda"].ToString();
                    s_ppcel = temporalDataRow["ppcel"].ToString();

                    // Each row is updated through a new service instance. A result of 0 or -1
                    // counts as unprocessed.
                    result_rows_affected = wmxUpdateDataIntoDestNac(s_carac,s_cargo,s_banda,s_ppcel);
                    if (result_rows_affected > 0)
                    {
                        result_rows_updated += result_rows_affected;
                        data = s_carac + "|actualizado";
                        wmxWriteLog(tag, data);
                    }
                    else
                    {
                        result_rows_unprocessed += 1;
                        data = "execute_non_query|wmxUpdateDataIntoDestNac.sql";
                        wmxWriteLog(tag, data);

                    }
                    
                    
                    result_rows_processed += 1;

                    iRow++;
                    updatingDataTable.Rows.Add(temporalDataRow);
                    updatingDataTable.AcceptChanges();
                }

                // rows_affected is the loop count, while rows_processed is the current total row
                // count of destinos_nac. wmxGetHtmlInterpretedResultInfo therefore compares the
                // updated rows with the size of the whole table.
                dbri.rows_affected = result_rows_processed.ToString();
                dbri.rows_processed = wmxGetCountFromDestNac();
                dbri.rows_updated = result_rows_updated.ToString();
                dbri.rows_unprocessed = result_rows_unprocessed.ToString();
                

            }
            catch (Exception ex)
            {
                // Errors are logged under a different tag, create_destinos_nac, and the partly
                // filled table is returned.
                wmxWriteLog("create_destinos_nac", ex.Message);
            }

            return updatingDataTable;
        }


        [WebMethod(Description = "Gets primary area codes datatable ", EnableSession=false)]
        public DataTable wmxGetPrimaryAreaCodesDataTable(string codigo)
        {
            wsDatabaseWebService wbs = new wsDatabaseWebService();

            // Fetches through a new service instance, so this instance's dbri is not touched.
            string SqlQuery = "SELECT * FROM destinos_nac WHERE tipo ='a'";  
            
            return wbs.wmGetQueryResultDataTable(SqlQuery);
        }


        [WebMethod(Description = "Update register in destinos_nac ", EnableSession=false)]
        public int wmxUpdateDataIntoDestNac(string s_carac, string s_cargo, string s_banda, string s_ppcel)
        {

            wsDatabaseWebService wbs = new wsDatabaseWebService();
            string SqlQuery;

            // Updates every row with that carac, whatever its tipo, and returns the affected count
            // from wmxExecuteNonQuery, or -1 on failure.
            SqlQuery = "update destinos_nac set cargo = '" + sqlValue(s_cargo) + "', banda = '" + sqlValue(s_banda) + "', ppcel = '" + sqlValue(s_ppcel) + "' where carac = '" + sqlValue(s_carac) + "'";
            return wbs.wmxExecuteNonQuery(SqlQuery);
        }




        public string wmxGetRedirectURL(WebServiceQueryString qs)
        {

            // Builds a relative URL with a query string for the cost reports. The cdx_rate_system
            // setting chooses between two page families, with DTL selecting the second set of page
            // names. Unhandled func values return null.
            string redirectStr = null;

            string s_rate_system;
            bool useDtlRate;

            try
            {

                // When the setting is missing, wmGetSettingValue returns null and Equals throws.
                // The catch turns that into troubleshooting code 31.
                s_rate_system = wmGetSettingValue("cdx_rate_system");

                useDtlRate = false;
                if (s_rate_system.Equals("DTL"))
                {
                    useDtlRate = true;
                }


                // Both account functions first build the single-account URL. The group variant
                // then rebuilds it with group_id inserted before the call type.
                if (qs.func.Equals("cost_by_account") || qs.func.Equals("group_cost_by_account"))
                {
                    string str_func = "?func=" + qs.func;
                    string str_date_opt = "&date_opt=" + qs.date_opt;
                    // date_opt_sel and smdr_call_type are sent empty in these URLs.
                    string str_date_opt_sel = "&date_opt_sel=";
                    string str_start_date = "&start_date=" + qs.start_date;
                    string str_end_date = "&end_date=" + qs.end_date;
                    string str_number_dialed = "&number_dialed=" + qs.number_dialed;
                    string str_account_number = "&account_number=" + qs.account_number;
                    string str_station = "&station=" + qs.station;
                    string str_call_type = "&smdr_call_type=";
                    string str_sort_by = "&sb=" + qs.sort_by;
                    // Spaces in submit become underscores. The other values are inserted as they
                    // are, so they must already be safe to place in a URL.
                    string str_submit = "&submit=" + qs.submit.Replace(' ', '_');

                    string strPageName = "cdxrep41.aspx";
                    if (useDtlRate)
                    {
                        strPageName = "cdxreq41.aspx";
                    }

                    redirectStr = strPageName + str_func + str_date_opt + str_date_opt_sel + str_start_date + str_end_date +
                                         str_number_dialed + str_account_number + str_station + str_call_type + str_sort_by + str_submit;
                    if (qs.func.Equals("group_cost_by_account"))
                    {
                        string str_group_id = "&group_id=" + qs.group_id;
                        strPageName = "cdxrep43.aspx";
                        if (useDtlRate)
                        {
                            strPageName = "cdxreq43.aspx";
                        }

                        redirectStr = strPageName + str_func + str_date_opt + str_date_opt_sel + str_start_date + str_end_date +
                                            str_number_dialed + str_account_number + str_station + str_group_id + str_call_type + str_sort_by + str_submit;
                    }
                }

                // group_cost sends an empty cost_begin_datetime, while wmxGetPrintingURL sends the
                // actual one.
                if (qs.func.Equals("group_cost"))
                {
                    string str_func = "?func=" + qs.func;
                    string str_cost_begin_datetime = "&cost_begin_datetime=";
                    string str_group_id = "&group_id=" + qs.group_id;
                    string str_submit = "&submit=" + qs.submit;

                    string myPageName = "cdxrep51.aspx";
                    if (useDtlRate)
                    {
                        myPageName = "cdxreq51.aspx";
                    }

                    redirectStr = myPageName + str_func + str_cost_begin_datetime + str_group_id + str_submit;
                }
            }
            catch (Exception ex)
            {
                // A null qs.func makes qs.func.ToString throw here as well, and that exception is
                // not caught.
                string xTsh = "31";
                string xTshInfo = "Redireccionamiento no válido [" + qs.func.ToString() + "]<br/>" + ex.Message; 
                wmxShowTSHInfo(xTsh, xTshInfo);
            }


            return redirectStr;
        }

        /// <summary>
        /// Only group_cost has a printing URL. It adds the cost period start and the fixed submit
        /// value print_report. Failures report troubleshooting code 32 and return null.
        /// </summary>
        [WebMethod(Description = "PrintingServices: gets printing redirection URL", EnableSession=false)]
        public string wmxGetPrintingURL(WebServiceQueryString qs)
        {

            string redirectStr = null;

            string s_rate_system;
            bool useDtlRate;

            try
            {

                s_rate_system = wmGetSettingValue("cdx_rate_system");

                useDtlRate = false;
                if (s_rate_system.Equals("DTL"))
                {
                    useDtlRate = true;
                }

                if (qs.func.Equals("group_cost"))
                {
                    string str_func = "?func=" + qs.func;
                    string str_cost_begin_datetime = "&cost_begin_datetime=" + qs.cost_begin_datetime;
                    string str_group_id = "&group_id=" + qs.group_id;
                    string str_submit = "&submit=print_report";

                    string myPageName = "cdxrep51.aspx";
                    if (useDtlRate)
                    {
                        myPageName = "cdxreq51.aspx";
                    }

                    redirectStr = myPageName + str_func + str_cost_begin_datetime + str_group_id + str_submit;
                }
            }
            catch (Exception ex)
            {
                string xTsh = "32";
                string xTshInfo = "Redireccionamiento de impresión no válido [" + qs.func.ToString() + "]<br/>" + ex.Message;
                wmxShowTSHInfo(xTsh, xTshInfo);
            }


            return redirectStr;
        }



        /// <summary>
        /// Lists the column names of any table as rows of a one-column table, in column order.
        /// </summary>
        [WebMethod(Description = "Gets column names from data table", EnableSession=false)]
        public DataTable wmxGetColumnNames(DataTable dt)
        {
            DataTable ct = new DataTable("ColumnNames");
            ct.Columns.AddRange(new DataColumn[1] { new DataColumn("name", typeof(System.String)) });
            DataRow tDataRow;

            foreach (DataColumn item in dt.Columns)
            {
                tDataRow = ct.NewRow();
                tDataRow["name"] = item.ToString();
                ct.Rows.Add(tDataRow);
                ct.AcceptChanges();
            }

            return ct;
        }


        /// <summary>
        /// Gets cargos data table 
        /// </summary>

        [WebMethod(Description = "Gets cargos data table", EnableSession=false)]
        public DataTable wmxeGetCargosDT(Label label_result_info)
        {

            // abs(cargo) makes MySQL sort the codes numerically, so 2 comes before 10 even if they
            // are stored as text. The label shows the count directly without using dbri.
            string queryStr = "select * from cargos order by abs(cargo)";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            label_result_info.Text = "Registros: " + thisDataTable.Rows.Count.ToString();

            return thisDataTable;
        }


        [WebMethod(Description = "Insert data row into cargos database table", EnableSession=false)]
        public void wmxInsertDataRowCT(string fn0, string fn1, string fn2, string fn3, string fn4, string fn5, string fn6, string fn7, string fn8, string fn9, string fn10, string fn11, string fn12, string fn13, string fn14, string fn15, string fn16, string fn17)
        {
            // Inserts a cargos row of eighteen values only when no row with that cargo exists.
            // Every value is sent as quoted, escaped text in table column order.
            string selectSql = "select count(*) as n from cargos where cargo = '" + sqlValue(fn0) + "'";
            bool exist = wmxExecuteScalar(selectSql).Equals("1");

            if (!exist)
            {
                string insertSql = "insert into cargos values('" + sqlValue(fn0) + "','" + sqlValue(fn1) + "','" + sqlValue(fn2) + "','" + sqlValue(fn3) + "'," +
                        "'" + sqlValue(fn4) + "','" + sqlValue(fn5) + "','" + sqlValue(fn6) + "','" + sqlValue(fn7) + "','" + sqlValue(fn8) + "','" + sqlValue(fn9) + "','" +
                            sqlValue(fn10) + "','" + sqlValue(fn11) + "','" + sqlValue(fn12) + "','" + sqlValue(fn13) + "','" + sqlValue(fn14) + "','" + sqlValue(fn15) + "','" + sqlValue(fn16) + "','" + sqlValue(fn17) + "')";

                wmxExecuteNonQuery(insertSql);
            }
        }

        [WebMethod(Description = "Delete cargos data row ", EnableSession=false)]
        public void wmxDeleteDataRowCT(string fn0)
        {

            string deleteSql = "delete from cargos where cargo = '" + sqlValue(fn0) + "'";

            wmxExecuteNonQuery(deleteSql);
        }

        [WebMethod(Description = "Update cargos data row", EnableSession=false)]
        public void wmxUpdateDataRowCT(string fn0, string fn1, string fn2, string fn3, string fn4, string fn5, string fn6, string fn7, string fn8, string fn9, string fn10, string fn11, string fn12, string fn13, string fn14, string fn15, string fn16, string fn17)
        {
            // Updates all seventeen non-key columns by cargo. No existence check is made, so an
            // unknown cargo changes nothing.
            string updateSql = "update cargos set cin = '" + sqlValue(fn1) + "', tin = '" + sqlValue(fn2) + "', fin = '" + sqlValue(fn3) + "', cir = '" + sqlValue(fn4) + "', tir = '" + sqlValue(fn5) + "', fir = '" + sqlValue(fn6) + "', csn = '" + sqlValue(fn7) + "', tsn = '" + sqlValue(fn8) + "', fsn = '" + sqlValue(fn9) + "', csr = '" + sqlValue(fn10) + "', tsr = '" + sqlValue(fn11) + "', fsr = '" + sqlValue(fn12) + "', cmin = '" + sqlValue(fn13) + "', tmin = '" + sqlValue(fn14) + "', modo = '" + sqlValue(fn15) + "', tipo = '" + sqlValue(fn16) + "', dscr = '" + sqlValue(fn17) + "' where cargo = '" + sqlValue(fn0) + "'";

            wmxExecuteNonQuery(updateSql);
        }



        /// <summary>
        /// Gets destinos_nac data table 
        /// </summary>

        [WebMethod(Description = "Gets data table", EnableSession=false)]
        public DataTable wmxeGetDestNacDT(Label label_result_info)
        {

            // Lists only the tipo a rows, the same set wmxGetDestNacDataTable recalculates.
            string queryStr = "select * from destinos_nac where tipo='a' order by carac";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            label_result_info.Text = "Registros: " + thisDataTable.Rows.Count.ToString();

            return thisDataTable;
        }


        [WebMethod(Description = "Insert data row into database table", EnableSession=false)]
        public void wmxInsertDataRowDN(string fn0, string fn1, string fn2, string fn3, string fn4, string fn5, string fn6, string fn7, string fn8)
        {
            // Inserts twelve values in table order: fn0, fn1, carac, tipo a, fn5 to fn8, verdad 1,
            // cargo fn3, banda fn4 and ppcel as the length of carac. Example: carac 0123 gives
            // ppcel 4.
            string selectSql = "select count(*) as n from destinos_nac where carac = '" + sqlValue(fn2) + "' and tipo='a'";
            bool exist = wmxExecuteScalar(selectSql).Equals("1");

            if (!exist)
            {
                string insertSql, ppcel;
                int x = fn2.Length;
                ppcel = x.ToString();

                insertSql = "insert into destinos_nac values('" + sqlValue(fn0) + "','" + sqlValue(fn1) + "','" + sqlValue(fn2) + "','a','" + sqlValue(fn5) + "','" + sqlValue(fn6) + "'," +
                        "'" + sqlValue(fn7) + "','" + sqlValue(fn8) + "','1','" + sqlValue(fn3) + "','" + sqlValue(fn4) + "','" + ppcel + "')";
                wmxExecuteNonQuery(insertSql);
            }
        }


        [WebMethod(Description = "Delete data row ", EnableSession=false)]
        public void wmxDeleteDataRowDN(string fn2)
        {

            // Deletes only the tipo a row with this carac.
            string deleteSql = "delete from destinos_nac where carac = '" + sqlValue(fn2) + "' and tipo = 'a'";
            wmxExecuteNonQuery(deleteSql);
        }

        [WebMethod(Description = "Update data row", EnableSession=false)]
        public void wmxUpdateDataRowDN(string fn0, string fn1, string fn2, string fn3, string fn4)
        {

            // ppcel is recomputed from carac so it always equals its length.
            string ppcel;
            int x = fn2.Length;
            ppcel = x.ToString();

            string updateSql = "update destinos_nac set cargo = '" + sqlValue(fn3) + "', banda = '" + sqlValue(fn4) + "', ppcel = '" + ppcel + "'" +
                " where carac = '" + sqlValue(fn2) + "' and tipo = 'a'";

            wmxExecuteNonQuery(updateSql);
        }


        /// <summary>
        /// Gets destinos_loc data table 
        /// </summary>

        [WebMethod(Description = "Gets data table", EnableSession=false)]
        public DataTable wmxeGetDestLocDT(Label label_result_info)
        {

            // Lists local destinations ordered by description, then code.
            string queryStr = "select * from destinos_loc order by dscr, carac";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            label_result_info.Text = "Registros: " + thisDataTable.Rows.Count.ToString();

            return thisDataTable;
        }


        [WebMethod(Description = "Insert data row into database table", EnableSession=false)]
        public void wmxInsertDataRowDL(string fn2, string fn3, string fn4, string fn5, string fn8)
        {
            // tipo is fixed to L and ppcel is derived from the carac length, matching what
            // wmxGetDestLocDataTable produces.
            string selectSql = "select count(*) as n from destinos_loc where carac = '" + sqlValue(fn2) + "'";
            bool exist = wmxExecuteScalar(selectSql).Equals("1");

            if (!exist)
            {
                string insertSql, tipo, ppcel;

                int x = fn2.Length;
                ppcel = x.ToString();
                tipo = "L";

                insertSql = "insert into destinos_loc values('" + sqlValue(fn2) + "','" + sqlValue(fn3) + "','" + sqlValue(fn4) + "','" + sqlValue(fn5) + "'," +
                        "'" + tipo + "','" + ppcel + "','" + sqlValue(fn8) + "')";

                wmxExecuteNonQuery(insertSql);
            }
        }


        [WebMethod(Description = "Delete data row ", EnableSession=false)]
        public void wmxDeleteDataRowDL(string fn2)
        {

            // Deletes the local destination by carac.
            string deleteSql = "delete from destinos_loc where carac = '" + sqlValue(fn2) + "'";

            wmxExecuteNonQuery(deleteSql);
        }

        [WebMethod(Description = "Update data row", EnableSession=false)]
        public void wmxUpdateDataRowDL(string fn2, string fn3, string fn4, string fn5, string fn8)
        {

            // ppcel is rewritten from the carac length on every update.
            string ppcel;
            int x = fn2.Length;
            ppcel = x.ToString();

            string updateSql = "update destinos_loc set cargo = '" + sqlValue(fn3) + "', banda = '" + sqlValue(fn4) + "', ref = '" + sqlValue(fn5) + "'," +
                        " ppcel = '" + ppcel + "', dscr = '" + sqlValue(fn8) + "' where carac = '" + sqlValue(fn2) + "'";

            wmxExecuteNonQuery(updateSql);

        }


        /// <summary>
        /// Gets destinos_int data table 
        /// </summary>

        [WebMethod(Description = "Gets data table", EnableSession=false)]
        public DataTable wmxeGetDestIntDT(Label label_result_info)
        {

            // Lists international destinations by carac.
            string queryStr = "select * from destinos_int order by carac";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            label_result_info.Text = "Registros: " + thisDataTable.Rows.Count.ToString();

            return thisDataTable;
        }


        [WebMethod(Description = "Insert data row into database table", EnableSession=false)]
        public void wmxInsertDataRowDI(string fn2, string fn3, string fn4, string fn5, string fn8)
        {
            string selectSql = "select count(*) as n from destinos_int where carac = '" + sqlValue(fn2) + "'";
            bool exist = wmxExecuteScalar(selectSql).Equals("1");

            if (!exist)
            {
                string insertSql, ppcel, tipo;
                int x;

                x = fn2.Length;
                ppcel = x.ToString();

                tipo = "I";

                insertSql = "insert into destinos_int(carac,cargo,banda,ref,tipo,ppcel,dscr) values('" + sqlValue(fn2) + "','" + sqlValue(fn3) + "','" + sqlValue(fn4) + "','" + sqlValue(fn5) + "','" + tipo + "','" + ppcel + "','" + sqlValue(fn8) + "')";

                wmxExecuteNonQuery(insertSql);
            }
        }


        [WebMethod(Description = "Delete data row ", EnableSession=false)]
        public void wmxDeleteDataRowDI(string fn2)
        {

            string deleteSql = "delete from destinos_int where carac = '" + sqlValue(fn2) + "'";

            wmxExecuteNonQuery(deleteSql);
        }

        [WebMethod(Description = "Update data row", EnableSession=false)]
        public void wmxUpdateDataRowDI(string fn2, string fn3, string fn4, string fn5, string fn8)
        {

            // ppcel is rewritten from the carac length on every update.
            string ppcel;
            int x = fn2.Length;
            ppcel = x.ToString();

            string updateSql = "update destinos_int set cargo = '" + sqlValue(fn3) + "', banda = '" + sqlValue(fn4) + "', ref = '" + sqlValue(fn5) + "'," +
                    " ppcel = '" + ppcel + "', dscr = '" + sqlValue(fn8) + "' where carac = '" + sqlValue(fn2) + "'";

            wmxExecuteNonQuery(updateSql);
        }


        /// <summary>
        /// Gets destinos_esp data table 
        /// </summary>

        [WebMethod(Description = "Gets data table", EnableSession=false)]
        public DataTable wmxeGetDestEspDT(Label label_result_info)
        {

            // Lists special destinations by carac.
            string queryStr = "select * from destinos_esp order by carac";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            label_result_info.Text = "Registros: " + thisDataTable.Rows.Count.ToString();

            return thisDataTable;
        }


        [WebMethod(Description = "Insert data row into database table", EnableSession=false)]
        public void wmxInsertDataRowDE(string fn2, string fn3, string fn4, string fn6, string fn8)
        {
            // Inserts five named columns, with tipo taken from the caller.
            string selectSql = "select count(*) as n from destinos_esp where carac = '" + sqlValue(fn2) + "'";
            bool exist = wmxExecuteScalar(selectSql).Equals("1");

            if (!exist)
            {
                string insertSql, ppcel;
                int x;
                x = fn2.Length;
                ppcel = x.ToString();

                insertSql = "insert into destinos_esp(carac,cargo,banda,tipo,dscr) values('" + sqlValue(fn2) + "','" + sqlValue(fn3) + "','" + sqlValue(fn4) + "','" + sqlValue(fn6) + "','" + sqlValue(fn8) + "')";

                wmxExecuteNonQuery(insertSql);
            }
        }


        [WebMethod(Description = "Delete data row ", EnableSession=false)]
        public void wmxDeleteDataRowDE(string fn2)
        {

            string deleteSql = "delete from destinos_esp where carac = '" + sqlValue(fn2) + "'";

            wmxExecuteNonQuery(deleteSql);
        }

        [WebMethod(Description = "Update data row", EnableSession=false)]
        public void wmxUpdateDataRowDE(string fn2, string fn3, string fn4, string fn6, string fn8)
        {

            // Updates cargo, banda, tipo and dscr by carac.
            string updateSql = "update destinos_esp set cargo = '" + sqlValue(fn3) + "', banda = '" + sqlValue(fn4) + "', tipo = '" + sqlValue(fn6) + "', dscr = '" + sqlValue(fn8) + "' where carac = '" + sqlValue(fn2) + "'";

            wmxExecuteNonQuery(updateSql);

        }

        /// <summary>
        /// Gets bandas data table 
        /// </summary>

        [WebMethod(Description = "Gets data table", EnableSession=false)]
        public DataTable wmxeGetBandasDT(Label label_result_info)
        {

            // Orders numerically by tbh and then by orden, so bands appear in the order they were
            // appended.
            string queryStr = "select * from bandas order by abs(tbh), abs(orden)";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            label_result_info.Text = "Registros: " + thisDataTable.Rows.Count.ToString();

            return thisDataTable;
        }

        /// <summary>
        /// Gets data table tbx
        /// </summary>

        [WebMethod(Description = "Gets data table tbx", EnableSession=false)]
        public DataTable wmxeGetBandasDTX(Label label_result_info)
        {

            // Same listing for bandas_tbx.
            string queryStr = "select * from bandas_tbx order by abs(tbh), abs(orden)";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            label_result_info.Text = "Registros: " + thisDataTable.Rows.Count.ToString();

            return thisDataTable;
        }



        [WebMethod(Description = "Insert data row into database table", EnableSession=false)]
        public void wmxInsertDataRowBH(string fn2, string fn4, string fn5, string fn6, string fn7, string fn8)
        {
            // Appends a band to group tbh with an orden one past the current maximum. For an empty
            // group, max returns NULL, which comes back as empty text, so imax stays 0 and the
            // first band gets orden 0. Example: existing orders 0, 1 and 2 give 3.
            int imax = 0;
            string selectSql0 = "select max(orden) as orden from bandas where tbh = '" + sqlValue(fn2) + "'";
            string data0;
            data0 = wmxExecuteScalar(selectSql0);

            // A group that has no rows yields an empty string, not null, so this test catches the
            // empty group.
            if ((data0 != null) && (!data0.Equals("")))
            {
                imax = System.Convert.ToInt32(wmxExecuteScalar(selectSql0)) + 1;
            }

            if (imax >= 0)
            {
                string strmax = imax.ToString();

                string insertSql = "insert into bandas values('" + sqlValue(fn2) + "','" + strmax + "','" + sqlValue(fn4) + "','" + sqlValue(fn5) + "','" + sqlValue(fn6) + "','" + sqlValue(fn7) + "','" + sqlValue(fn8) + "')";
                wmxExecuteNonQuery(insertSql);
            }
        }

        [WebMethod(Description = "Insert data row into database table tbx", EnableSession=false)]
        public void wmxInsertDataRowBHX(string fn2, string fn4, string fn5, string fn6, string fn7, string fn8, string fn9, string fn10, string fn11, string fn12)
        {
            // Same append rule for bandas_tbx, with four more values placed after ref.
            int imax = 0;
            string selectSql0 = "select max(orden) as orden from bandas_tbx where tbh = '" + sqlValue(fn2) + "'";
            string data0;
            data0 = wmxExecuteScalar(selectSql0);

            if ((data0 != null) && (!data0.Equals("")))
            {
                imax = System.Convert.ToInt32(wmxExecuteScalar(selectSql0)) + 1;
            }

            if (imax >= 0)
            {
                string strmax = imax.ToString();

                string insertSql = "insert into bandas_tbx values('" +
                    sqlValue(fn2) + "','" + strmax + "','" + 
                    sqlValue(fn4) + "','" + sqlValue(fn5) + "','" + 
                    sqlValue(fn6) + "','" + sqlValue(fn7) + "','" + 
                    sqlValue(fn8) + "','" + sqlValue(fn9) + "','" + 
                    sqlValue(fn10) + "','" + sqlValue(fn11) + "','" + 
                    sqlValue(fn12) + "')";

                wmxExecuteNonQuery(insertSql);
            }
        }


        [WebMethod(Description = "Delete data row ", EnableSession=false)]
        public void wmxDeleteDataRowBH(string fn2, string fn3)
        {

            // A band is identified by tbh and orden together.
            string deleteSql = "delete from bandas where tbh = '" + sqlValue(fn2) + "' and orden = '" + sqlValue(fn3) + "'";

            wmxExecuteNonQuery(deleteSql);
        }

        [WebMethod(Description = "Delete data row on table tbx", EnableSession=false)]
        public void wmxDeleteDataRowBHX(string fn2, string fn3)
        {

            string deleteSql = "delete from bandas_tbx where tbh = '" + sqlValue(fn2) + "' and orden = '" + sqlValue(fn3) + "'";

            wmxExecuteNonQuery(deleteSql);
        }

        [WebMethod(Description = "Update data row", EnableSession=false)]
        public void wmxUpdateDataRowBH(string fn2, string fn3, string fn4, string fn5, string fn6, string fn8)
        {

            // Updates desde, hasta, tipo and ref, keeping tbh and orden as they are.
            string updateSql = "update bandas set desde = '" + sqlValue(fn4) + "', hasta = '" + sqlValue(fn5) + "', tipo = '" + sqlValue(fn6) + "', ref = '" +
                sqlValue(fn8) + "' where tbh = '" + sqlValue(fn2) + "' and orden = '" + sqlValue(fn3) + "'";

            wmxExecuteNonQuery(updateSql);

        }

        [WebMethod(Description = "Update data row on table tbx", EnableSession=false)]
        public void wmxUpdateDataRowBHX(string fn2, string fn3, string fn4, string fn5, string fn6, string fn8, string fn9, string fn10, string fn11, string fn12)
        {

            // Same as the bandas update, with the four extra bandas_tbx columns.
            string updateSql = "update bandas_tbx set desde = '" + sqlValue(fn4) + "', hasta = '" + sqlValue(fn5) + "', tipo = '" + sqlValue(fn6) + "', ref = '" +
                sqlValue(fn8) + "', ci = '" + sqlValue(fn9) + "', cp = '" + sqlValue(fn10) + "', xi = '" + sqlValue(fn11) + "', xp = '" + sqlValue(fn12) + 
                "' where tbh = '" + sqlValue(fn2) + "' and orden = '" + sqlValue(fn3) + "'";

            wmxExecuteNonQuery(updateSql);

        }

        /// <summary>
        /// Gets prefijos data table 
        /// </summary>

        public DataTable wmxeGetPrefijosDT(Label label_result_info)
        {

            // Has no WebMethod attribute, so it is callable only from code. The prefijos editing
            // methods below are likewise plain public methods.
            string queryStr = "select * from prefijos order by prefijo";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            label_result_info.Text = "Registros: " + thisDataTable.Rows.Count.ToString();

            return thisDataTable;
        }


        public void wmxInsertDataRowPR(string fn2, string fn3, string fn4, string fn6, string fn8)
        {
            // Inserts a prefix only when none with the same value exists.
            string selectSql = "select count(*) as n from prefijos where prefijo = '" + sqlValue(fn2) + "'";
            bool exist = wmxExecuteScalar(selectSql).Equals("1");

            if (!exist)
            {
                string insertSql = "insert into prefijos(prefijo,tipo,selector,accion,dscr) values('" + sqlValue(fn2) + "','" + sqlValue(fn3) + "','" + sqlValue(fn4) + "','" + sqlValue(fn6) + "','" + sqlValue(fn8) + "')";

                wmxExecuteNonQuery(insertSql);
            }
        }


        public void wmxDeleteDataRowPR(string fn2)
        {

            string deleteSql = "delete from prefijos where prefijo = '" + sqlValue(fn2) + "'";

            wmxExecuteNonQuery(deleteSql);
        }

        public void wmxUpdateDataRowPR(string fn2, string fn3, string fn4, string fn6, string fn8)
        {

            // Updates the prefix's tipo, selector, accion and dscr by prefijo.
            string updateSql = "update prefijos set tipo = '" + sqlValue(fn3) + "', selector = '" + sqlValue(fn4) + "', accion = '" + sqlValue(fn6) + "', dscr = '" + sqlValue(fn8) + "' where prefijo = '" + sqlValue(fn2) + "'";

            wmxExecuteNonQuery(updateSql);

        }



        /// <summary>
        /// Gets feriados data table 
        /// </summary>

        [WebMethod(Description = "Gets data table", EnableSession=false)]
        public DataTable wmxeGetFeriadosDT(Label label_result_info)
        {

            // Holidays are ordered by month and then day.
            string queryStr = "select * from feriados order by mm, dd";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            label_result_info.Text = "Registros: " + thisDataTable.Rows.Count.ToString();

            return thisDataTable;
        }


        [WebMethod(Description = "Insert data row into database table", EnableSession=false)]
        public void wmxInsertDataRowFR(string fn2, string fn3, string fn6, string fn8)
        {
            string selectSql;
            // A holiday is keyed by day and month together, so the same date cannot be stored
            // twice.
            selectSql = "select count(*) as n from feriados where dd = '" + sqlValue(fn2) + "' and mm = '" + sqlValue(fn3) + "'";
            bool exist = wmxExecuteScalar(selectSql).Equals("1");

            if (!exist)
            {
                string insertSql;
                insertSql = "insert into feriados(dd,mm,activo,dscr) values('" + sqlValue(fn2) + "','" + sqlValue(fn3) + "','" + sqlValue(fn6) + "','" + sqlValue(fn8) + "')";

                wmxExecuteNonQuery(insertSql);
            }
        }


        [WebMethod(Description = "Delete data row ", EnableSession=false)]
        public void wmxDeleteDataRowFR(string fn2, string fn3)
        {
            string deleteSql;
            deleteSql = "delete from feriados where dd = '" + sqlValue(fn2) + "' and mm = '" + sqlValue(fn3) + "'";

            wmxExecuteNonQuery(deleteSql);
        }

        [WebMethod(Description = "Update data row", EnableSession=false)]
        public void wmxUpdateDataRowFR(string fn2, string fn3, string fn6, string fn8)
        {
            string updateSql;

            updateSql = "update feriados set activo = '" + sqlValue(fn6) + "', dscr = '" + sqlValue(fn8) + "'" +
                " where dd = '" + sqlValue(fn2) + "' and mm = '" + sqlValue(fn3) + "'";

            wmxExecuteNonQuery(updateSql);
        }


        /// <summary>
        /// Gets carriers data table 
        /// </summary>

        [WebMethod(Description = "Gets data table", EnableSession=false)]
        public DataTable wmxeGetCarriersDT(Label label_result_info)
        {

            // Lists carriers by name.
            string queryStr = "select * from carriers order by carrier";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            label_result_info.Text = "Registros: " + thisDataTable.Rows.Count.ToString();

            return thisDataTable;
        }


        [WebMethod(Description = "Insert data row into database table", EnableSession=false)]
        public void wmxInsertDataRowCR(string fn2, string fn3, string fn4, string fn6, string fn8)
        {
            string selectSql;
            // Inserts a carrier only when no row with that name exists.
            selectSql = "select count(*) as n from carriers where carrier = '" + sqlValue(fn2) + "'";
            bool exist = wmxExecuteScalar(selectSql).Equals("1");

            if (!exist)
            {
                string insertSql;
                insertSql = "insert into carriers(carrier,tipo,selector,base,dscr) values('" + sqlValue(fn2) + "','" + sqlValue(fn3) + "','" + sqlValue(fn4) + "','" + sqlValue(fn6) + "','" + sqlValue(fn8) + "')";

                wmxExecuteNonQuery(insertSql);
            }
        }


        [WebMethod(Description = "Delete data row ", EnableSession=false)]
        public void wmxDeleteDataRowCR(string fn2)
        {
            string deleteSql = "delete from carriers where carrier = '" + sqlValue(fn2) + "'";

            wmxExecuteNonQuery(deleteSql);
        }

        [WebMethod(Description = "Update data row", EnableSession=false)]
        public void wmxUpdateDataRowCR(string fn2, string fn3, string fn4, string fn6, string fn8)
        {
            string updateSql;

            updateSql = "update carriers set tipo = '" + sqlValue(fn3) + "', selector = '" + sqlValue(fn4) + "', base = '" + sqlValue(fn6) + "', dscr = '" + sqlValue(fn8) + "'" +
                " where carrier = '" + sqlValue(fn2) + "'";

            wmxExecuteNonQuery(updateSql);
        }


        /// <summary>
        /// Gets lineas data table 
        /// </summary>

        [WebMethod(Description = "Gets data table", EnableSession=false)]
        public DataTable wmxeGetLineasDT(Label label_result_info)
        {

            // Lists lines by linea.
            string queryStr = "select * from lineas order by linea";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            label_result_info.Text = "Registros: " + thisDataTable.Rows.Count.ToString();

            return thisDataTable;
        }


        [WebMethod(Description = "Insert data row into database table", EnableSession=false)]
        public void wmxInsertDataRowLN(string fn2, string fn3, string fn4, string fn6, string fn8)
        {
            string selectSql;
            // Inserts a line only when no row with that linea exists.
            selectSql = "select count(*) as n from lineas where linea = '" + sqlValue(fn2) + "'";
            bool exist = wmxExecuteScalar(selectSql).Equals("1");

            if (!exist)
            {
                string insertSql;

                insertSql = "insert into lineas(linea,tipo,numero,carrier,dscr) values('" + sqlValue(fn2) + "','" + sqlValue(fn3) + "','" + sqlValue(fn4) + "','" + sqlValue(fn6) + "','" + sqlValue(fn8) + "')";

                wmxExecuteNonQuery(insertSql);
            }
        }


        [WebMethod(Description = "Delete data row ", EnableSession=false)]
        public void wmxDeleteDataRowLN(string fn2)
        {
            string deleteSql;

            deleteSql = "delete from lineas where linea = '" + sqlValue(fn2) + "'";

            wmxExecuteNonQuery(deleteSql);
        }

        [WebMethod(Description = "Update data row", EnableSession=false)]
        public void wmxUpdateDataRowLN(string fn2, string fn3, string fn4, string fn6, string fn8)
        {
            string updateSql;

            updateSql = "update lineas set tipo = '" + sqlValue(fn3) + "', numero = '" + sqlValue(fn4) + "', carrier = '" + sqlValue(fn6) + "', dscr = '" + sqlValue(fn8) + "'" +
                " where linea = '" + sqlValue(fn2) + "'";

            wmxExecuteNonQuery(updateSql);
        }

        /// <summary>
        /// Returns the first user whose user_security is non-empty, joined with the user's group.
        /// The query takes no user argument, so the same row comes back for every caller. With no
        /// such user, Rows[0] throws.
        /// </summary>
        [WebMethod(Description = "Get current user authentication session security information")]
        public DataRow wmxGetCurrentUserInfo()
        {
            string queryStr = "select * from smdr_users, smdr_user_groups " +
                              "where smdr_users.user_security <> '' and smdr_users.user_group_id = smdr_user_groups.user_group_id";

            
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);

            // The returned row still belongs to its table, so callers can read any column of
            // either joined table.
            DataRow thisDataRow = thisDataTable.Rows[0];            

            return thisDataRow;
        }


        /// <summary>
        /// Builds the page title from the group name and the display name of
        /// wmxGetCurrentUserInfo's row.
        /// </summary>
        public string wmxGetPageTitle()
        {
            DataRow dataRow = wmxGetCurrentUserInfo();

            string s_title = dataRow["user_group_name"].ToString();

            string s_username = dataRow["name"].ToString();

            string result = "NexoCDX [" + s_title + ": " + s_username + "]";

            return result;
        }

        /// <summary>
        /// Reads the security environment twice, once per field.
        /// </summary>
        public string wmxGetModeTitle()
        {
            string modeTitle = "";
            string currentMode = "mode";

            wsSecurityWebService wss = new wsSecurityWebService();

            int masterModeSecVar = wss.wmxGetSecurityEnvironment().MasterMode;
            int hardLockSecVar = wss.wmxGetSecurityEnvironment().HardLock;

            // MasterMode 0 takes priority over HardLock. The label is DEMO when MasterMode is 0,
            // TCPIP when only HardLock is 0, and SERIE otherwise.
            if (masterModeSecVar == 0)
            {
                currentMode = "DEMO";
            }
            else if (hardLockSecVar == 0)
            {
                currentMode = "TCPIP";
            }
            else
            {
                currentMode = "SERIE";
            }

            modeTitle = "[modo: " + currentMode + "]";

            return modeTitle;
        }



        /// <summary>
        /// Builds a two-row table in memory, keyed on report_name, with both rows at security level
        /// 80.
        /// </summary>
        public DataTable wmGetReportInfoDataTable()
        {
            DataTable myDataTable = new DataTable();
            myDataTable.Columns.AddRange(new DataColumn[4] {    new DataColumn("report_id", typeof(System.String)),
                                                                new DataColumn("report_name", typeof(System.String)),  
                                                                new DataColumn("report_desc", typeof(System.String)),
                                                                new DataColumn("report_security", typeof(System.String)) });

            // With report_name as the primary key, adding a second row with an existing name
            // throws ConstraintException. Rows.Add copies the values, which is why the array can
            // be reused.
            myDataTable.PrimaryKey = new DataColumn[1] { myDataTable.Columns["report_name"] };

            object[] values = new object[4];

            values[0] = "1";
            values[1] = "ASP.EditStationsPage";
            values[2] = "";
            values[3] = "80";
            myDataTable.Rows.Add(values);

            values[0] = "2";
            values[1] = "ASP.EditSMDRGroupsPage";
            values[2] = "";
            values[3] = "80";
            myDataTable.Rows.Add(values);

            myDataTable.AcceptChanges();


            return myDataTable;
        }



        /// <summary>
        /// Returns row 0 of smdr_reports for the name. It returns null when no row matches, because
        /// the IndexOutOfRangeException from Rows[0] is caught, and also when the query itself
        /// fails.
        /// </summary>
        [WebMethod(Description = "Get report information")]
        public DataRow wmxGetReportInfo(string report_name)
        {           
                        
            string queryStr = "select * from smdr_reports " + "where report_name = '" + sqlValue(report_name) + "'";
            DataRow thisDataRow = null;
            try
            {
                DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);

                if (thisDataTable != null)
                {

                    // wmGetQueryResultDataTable returns a table even when it is empty, so this
                    // index is what signals a missing report.
                    thisDataRow = thisDataTable.Rows[0];
                }

            }
            catch
            {
                return thisDataRow;
            }
            
            return thisDataRow;
        }


        /// <summary>
        /// Allows a report when the current user's level is at least the report's level, and
        /// records the gap. A report that is not found leaves r_sec at 0 and access denied.
        /// </summary>
        [WebMethod(Description = "Get report security info authorization", EnableSession=false)]
        public ReportSecurityInfo wmxGetReportInfoAuth(string report_name)
        {

            ReportSecurityInfo netSecInfo = new ReportSecurityInfo();


            bool report_allow = false;
            int SecurityGap = 0;

            string user_security       = wmxGetCurrentUserInfo()["user_security"].ToString();

            DataRow reportDataRow      = wmxGetReportInfo(report_name);
            string  rep_security_level = "";
            string  report_description = "";

            int repSecurityLevel = 0;
            // A user_security that is not numeric throws FormatException before any report check.
            int usrSecurityLevel = Convert.ToInt32(user_security);

            if (reportDataRow != null)
            {
                rep_security_level = reportDataRow["report_security"].ToString();
                report_description = reportDataRow["report_desc"].ToString();
                repSecurityLevel = Convert.ToInt32(rep_security_level);

                // Example: a user at 60 and a report at 40 give allowed with a gap of 20. A user
                // at 40 and a report at 60 give denied with a gap of 0.
                if (usrSecurityLevel >= repSecurityLevel)
                {
                    report_allow = true;
                    SecurityGap = usrSecurityLevel - repSecurityLevel;
                }
            }
            
            netSecInfo.b_allowed = report_allow;
            netSecInfo.report_name = report_name;
            netSecInfo.report_desc = report_description;
            
            netSecInfo.r_sec = repSecurityLevel;
            netSecInfo.u_sec = usrSecurityLevel;
            netSecInfo.d_sec = SecurityGap;

            netSecInfo.report_auth =  report_allow.ToString();

            // The hardlock check runs after the decision and throws when the lock is invalid, so
            // the result is returned only when the lock is valid.
            wmxCheckHardLock(false);

            return netSecInfo;
        }


        /// <summary>
        /// Reads the database clock and returns it as the raw text plus date-only and time-only
        /// parts.
        /// </summary>
        [WebMethod(Description = "Get current date time info", EnableSession=false)]
        public WebServiceDateTimeInfo wmxGetNowDateTimeInfo()
        {

            WebServiceDateTimeInfo netDateInfo = new WebServiceDateTimeInfo();

            string getDateSql = "select now()";
            string dt_now = wmxExecuteScalar(getDateSql);

            // The text is parsed with the server culture and reformatted with the u pattern minus
            // its trailing Z, giving yyyy-MM-dd HH:mm:ss. The date is the first ten characters and
            // the time starts at index 11.
            string db_now = DateTime.Parse(dt_now).ToString("u").TrimEnd('Z');
            string db_now_date = db_now.Substring(0, 10);
            string db_now_time = db_now.Substring(11);

            netDateInfo.s_now = dt_now;
            netDateInfo.db_now = db_now;
            netDateInfo.db_now_date = db_now_date;
            netDateInfo.db_now_time = db_now_time;

            return netDateInfo;
        }

        /// <summary>
        /// Deletes every call for the station and reports whether any were removed. A failure gives
        /// -1 and therefore false.
        /// </summary>
        [WebMethod(Description = "Delete test station data record", EnableSession=false)]
        public bool wmxDeleteTestDataRecord(string station)
        {
            bool status = false;
            string deleteSql = "delete from calls where station = '" + sqlValue(station) + "'";
            int nRows = wmxExecuteNonQuery(deleteSql);

            if (nRows > 0)
            {
                status = true;
            }

            return status;
        }

        /// <summary>
        /// Builds the seven fields wmInsertImportFieldsIntoDB expects, describing an outbound call
        /// on trunk 1 lasting 60 seconds at the database's current time. 60 seconds gives
        /// duration_minutes 1.
        /// </summary>
        [WebMethod(Description = "Insert test station data record based on number_dialed", EnableSession=false)]
        public bool wmxInsertTestDataRecord(string station, string number_dialed)
        {
            WebServiceDateTimeInfo netDateInfo = wmxGetNowDateTimeInfo();

            string[] dbfields = new string[7];
            dbfields[0] = "OB";
            dbfields[1] = station;
            dbfields[2] = "1";
            dbfields[3] = netDateInfo.db_now_date;
            dbfields[4] = netDateInfo.db_now_time;
            dbfields[5] = "60";
            dbfields[6] = number_dialed;


            return wmInsertImportFieldsIntoDB(dbfields);
        }


        /// <summary>
        /// Delete, then insert.
        /// </summary>
        [WebMethod(Description = "Update test station data record based on number_dialed", EnableSession=false)]
        public void wmxUpdateTestDataRecord(string station, string number)
        {
            // Deleting first leaves the station with only the new test call.
            wmxDeleteTestDataRecord(station);
            wmxInsertTestDataRecord(station, number);
        }

        /// <summary>
        /// Uses a fixed station number for test data and returns it, so callers can look up the
        /// inserted record.
        /// </summary>
        [WebMethod(Description = "Create test station data record based on number_dialed", EnableSession=false)]
        public string wmxCreateTestDataRecord(string number)
        {
            string station = "999";
            wmxUpdateTestDataRecord(station, number);

            return station;
        }



        /// <summary>
        /// Returns the first carac found for the place. With no match, wmxExecuteScalar throws.
        /// </summary>
        [WebMethod(Description = "Get carac number from destinos_nac geo information", EnableSession=false)]
        public string wmxGetCaracFromDestNac(string s_provincia, string s_ciudad)
        {
            string SqlQuery = "select carac from destinos_nac where provincia = '" + sqlValue(s_provincia) + "' and ciudad = '" + sqlValue(s_ciudad) + "'";

            return wmxExecuteScalar(SqlQuery);
        }


        /// <summary>
        /// Countries come from the distinct descriptions in destinos_int, with a blank first row
        /// for the drop-down.
        /// </summary>
        [WebMethod(Description = "Get paises data table from destinos_int", EnableSession=false)]
        public DataTable wmxGetPaisesDataTable()
        {

            string queryStr = "select distinct(dscr) as pais from destinos_int order by pais";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            thisDataTable.Rows.InsertAt(thisDataTable.NewRow(), 0);

            return thisDataTable;
        }

        /// <summary>
        /// min(carac) picks the lowest code for the country, compared as stored. For an unknown
        /// country, MIN returns NULL, which comes back as an empty string.
        /// </summary>
        [WebMethod(Description = "Get carac number from destinos_int geo information", EnableSession=false)]
        public string wmxGetCaracFromDestInt(string s_pais)
        {
            string SqlQuery;
            SqlQuery = "select min(carac) from destinos_int where dscr = '" + sqlValue(s_pais) + "'";

            return wmxExecuteScalar(SqlQuery);
        }


        /// <summary>
        /// Distinct local descriptions used as city names, with a blank first row.
        /// </summary>
        [WebMethod(Description = "Gets ciudades data table from destinos_loc", EnableSession = false)]
        public DataTable wmxGetCiudadesLocDataTable()
        {

            string queryStr = "select distinct(dscr) as ciudad from destinos_loc order by ciudad";
            DataTable thisDataTable = wmGetQueryResultDataTable(queryStr);
            thisDataTable.Rows.InsertAt(thisDataTable.NewRow(), 0);

            return thisDataTable;
        }


        /// <summary>
        /// Same lowest-code lookup against destinos_loc by description.
        /// </summary>
        [WebMethod(Description = "Get carac number from destinos_loc geo information", EnableSession=false)]
        public string wmxGetCaracFromDestLoc(string s_ciudad)
        {
            string SqlQuery;
            SqlQuery = "select min(carac) from destinos_loc where dscr = '" + sqlValue(s_ciudad) + "'";

            return wmxExecuteScalar(SqlQuery);
        }



        /// <summary>
        /// Value and label arrays for drop-downs. wmxGetDropDownDataTable pairs them by index, so
        /// both branches must keep the same length and order.
        /// </summary>
        private string[] wmGetBHTipoDataArray(bool vt)
        {
            string[] s_value = new string[2];

            if (vt == false)
            {
                s_value[0] = "N";
                s_value[1] = "R";
            }
            else
            {
                s_value[0] = "Normal (N)";
                s_value[1] = "Reducida (R)";
            }

            return s_value;
        }

        private string[] wmGetBHAplicaDataArray(bool vt)
        {
            string[] s_value = new string[3];

            if (vt == false)
            {
                s_value[0] = "L";
                s_value[1] = "S";
                s_value[2] = "D";
            }
            else
            {
                s_value[0] = "Lun a Vie (L)";
                s_value[1] = "Sabados (S)";
                s_value[2] = "Dom y Fer (D)";
            }

            return s_value;
        }

        /// <summary>
        /// wmxGetReportSecurityLevelString looks levels up in this list, so 80 is shown as Alto.
        /// </summary>
        private string[] wmGetGUSeguridadDataArray(bool vt)
        {
            string[] s_value = new string[4];

            if (vt == false)
            {
                s_value[0] = "20";
                s_value[1] = "40";
                s_value[2] = "60";
                s_value[3] = "80";
            }
            else
            {
                s_value[0] = "Bajo";
                s_value[1] = "Medio";
                s_value[2] = "Moderado";
                s_value[3] = "Alto";
            }

            return s_value;
        }

        /// <summary>
        /// Picks a value and label array pair by field key and builds a dd_value/dd_text table. An
        /// unknown key returns null.
        /// </summary>
        [WebMethod(Description = "Gets drop down data table", EnableSession=false)]
        public DataTable wmxGetDropDownDataTable(string field)
        {

            string[] arrayValue = null;
            string[] arrayText  = null;
            
            if(field.Equals("bh_tipo"))
            {
                arrayValue = wmGetBHTipoDataArray(false);
                arrayText = wmGetBHTipoDataArray(true);
            }

            if(field.Equals("bh_aplica"))
            {
                arrayValue = wmGetBHAplicaDataArray(false);
                arrayText = wmGetBHAplicaDataArray(true);
            }

            if(field.Equals("gu_seguridad"))
            {
                arrayValue = wmGetGUSeguridadDataArray(false);
                arrayText = wmGetGUSeguridadDataArray(true);
            }


            int i = 0;
            DataTable thisDataTable = new DataTable();
            thisDataTable.Columns.Add("dd_value", typeof(string));
            thisDataTable.Columns.Add("dd_text", typeof(string));

            i = 0;

            // The empty table is built before this check but is discarded for an unknown key.
            if(arrayValue == null)
            {
                return null;
            }

            foreach (string value in arrayValue)
            {
                DataRow dataRow = thisDataTable.NewRow();
                dataRow["dd_value"] = value;
                dataRow["dd_text"]  = arrayText.GetValue(i++);
                thisDataTable.Rows.Add(dataRow);
            }

            return thisDataTable;
        }



        /// <summary>
        /// Wraps the URL in a script block that opens a popup window.
        /// </summary>
        [WebMethod(Description = "PrintingServices: gets printing script", EnableSession=false)]
        public string wmxGetPrintingScript(string redirectStr)
        {
            System.Text.StringBuilder myScript = new System.Text.StringBuilder();
            myScript.Append("<script language='javascript'>");
            // JavaScriptStringEncode escapes quotes and other special characters, so the URL stays
            // inside the single-quoted string argument.
            myScript.Append("window.open('" + HttpUtility.JavaScriptStringEncode(redirectStr) + "', 'PrintingPopUp',");
            myScript.Append("'top=0, left=0, width=680, height=520, menubar=no,toolbar=no,status=1,resizable=yes,scrollbars=yes,location=no');");
            myScript.Append("</script>");

            return myScript.ToString();
        }




        /// <summary>
        /// Counts rows in several tables and, when MasterMode is 0, throws if any limit is
        /// exceeded. Otherwise it stores version information from a file into setting. Every count
        /// goes through int.Parse, so a failed count query throws before any check.
        /// </summary>
        [WebMethod(Description = "check database instance", EnableSession = false)]
        public void wmxCheckDatabaseInstance()
        {
            int nDestLoc = int.Parse(wmxGetCountFromDestLoc());
            int nDestNac = int.Parse(wmxGetCountFromDestNac());
            int nDestInt = int.Parse(wmxGetCountFromDestInt());
            int nDestEsp = int.Parse(wmxGetCountFromDestEsp());
            int nCountCalls = int.Parse(wmxGetCountFromCalls());
            int nCountStations = int.Parse(wmxGetCountFromStations());
            int nCountUsers = int.Parse(wmxGetCountFromUsers());

            wsSecurityWebService wss = new wsSecurityWebService();
            int masterModeSecVar = wss.wmxGetSecurityEnvironment().MasterMode;
            
            if (masterModeSecVar == 0)
            {
                // Example: 1300 calls, or 11 stations, or 3 users is enough to throw. All three
                // conditions are strict greater-than tests.
                if ((nCountCalls > 1250) || (nCountStations > 10) || (nCountUsers > 2))
                {
                    string strError = "La configuración de la base de datos no corresponde a la versión instalada." +
                                      "<br/>Parámetros fuera del rango permitido por la versión o la licencia.";

                    throw new System.Exception(strError);
                } 
            }
            
            // Reached only when MasterMode is not 0 or when every count is within its limit.
            wmxStoreUpdateInfoIntoSetting();

        }

        /// <summary>
        /// Delegates to the security service.
        /// </summary>
        [WebMethod(Description = "Get security environment")]
        public SecurityEnvironment wmxGetSecurityEnvironment()
        {
            wsSecurityWebService wss = new wsSecurityWebService();
            return (wss.wmxGetSecurityEnvironment());
        }


        /// <summary>
        /// Copies license values from a lock record into ssinfo. Station and user limits come from
        /// two numeric fields, and the group limits are set equal to them. 32 module flags come
        /// from a 0/1 string, and the first four flags are named as interfaces.
        /// </summary>
        private void wmxUpdateSystemSecurityInfo(hardLock hlock)
        {

           
            ssinfo.licStations     = Convert.ToInt32(hlock.licGlo);
            ssinfo.licStationGroups = ssinfo.licStations;

            ssinfo.licUsers        = Convert.ToInt32(hlock.licExe);
            ssinfo.licUserGroups = ssinfo.licUsers;



            // modules must be at least 32 characters long, or Substring throws. A character 1 sets
            // the flag and any other character clears it. For example, a string starting 1010
            // enables the first and third interfaces.
            for (int i = 0; i < 32; i++)
            {
                ssinfo.licModules[i] = hlock.modules.Substring(i, 1).Equals("1");
            }

            ssinfo.licTCPIPInterface = ssinfo.licModules[0];
            ssinfo.licSerialInterface = ssinfo.licModules[1];
            ssinfo.licFileInterface = ssinfo.licModules[2];
            ssinfo.licProxyInterface = ssinfo.licModules[3];

            
            // Null key strings become empty, so getProductCodeName can call Equals on licProduct.
            if (hlock.locKey != null) {
                ssinfo.licServices = hlock.locKey;
            } else {
                ssinfo.licServices = "";
            }
            
            if (hlock.locKnl != null) {
                ssinfo.licProduct = hlock.locKnl;
            } else {
                ssinfo.licProduct = "";
            }
            
            ssinfo.licCodeName = getProductCodeName(ssinfo.licProduct);
        }


        /// <summary>
        /// Compares the product string with three key constants from the lock library and returns
        /// the matching display name, or an empty string when none match.
        /// </summary>
        private string getProductCodeName(string licProduct)
        {
            string productName = "";
           
            if (licProduct.Equals(PRODUCT_KEY.NEXOCDX_ID))
            {
                productName = "NexoCDX";
            }

            if (licProduct.Equals(PRODUCT_KEY.NEXONPS_ID))
            {
                productName = "NexoNPS";
            }
            
            if (licProduct.Equals(PRODUCT_KEY.NEXOPRD_ID))
            {
                productName = "NexoPRD";
            }

            return productName;
        }


        /// <summary>
        /// Returns true when any selected count has reached its licensed limit. param 0 checks all
        /// four counts, 1 stations, 2 users, 3 station groups and 4 user groups.
        /// </summary>
        [WebMethod(Description = "Check system security environment")]
        public bool wmxCheckSystemSecurityInfo(int param)
        {
            bool status = false;

            if ((param == 0) || (param == 1))
            {
                int nStation = int.Parse(wmxGetCountFromStations());

                if (nStation >= ssinfo.licStations)
                {
                    status = true;
                }
            }

            if ((param == 0) || (param == 2))
            {
                int nUsers = int.Parse(wmxGetCountFromUsers());

                if (nUsers >= ssinfo.licUsers)
                {
                    status = true;
                }
            }

            if ((param == 0) || (param == 3))
            {
                int nStationGroup = int.Parse(wmxGetCountFromStationGroups());
                
                // One station group is left out of the count. Example: 4 groups against a limit of
                // 3 gives 3 >= 3, which is true.
                if(nStationGroup > 0)
                {
                    nStationGroup -= 1;
                }

                if (nStationGroup >= ssinfo.licStationGroups)
                {
                    status = true;
                }
            }

            if ((param == 0) || (param == 4))
            {
                // One is added to the user-group count, so 2 groups count as 3.
                int nUserGroup = int.Parse(wmxGetCountFromUserGroups()) + 1;

                if (nUserGroup >= ssinfo.licUserGroups)
                {
                    status = true;
                }
            }


            wsSecurityWebService wss = new wsSecurityWebService();
            int masterModeSecVar = wss.wmxGetSecurityEnvironment().MasterMode;

            // The result is forced to false whenever MasterMode is not 0, so the limits apply only
            // in that mode.
            if (masterModeSecVar != 0)
            {
                status = false;
            }

            return status;
        }



        /// <summary>
        /// Returns true when the lock information reports an empty product code. It stores the
        /// opposite in the static hardlockDetected flag, which every instance in the process
        /// shares.
        /// </summary>
        [WebMethod(Description = "Get hardware protection mode from environment")]
        public bool wmxGetHardwareProtectionMode()
        {
            hardLock hlock = HardProtection.getHardLockInfo(false);

            bool status = hlock.prdCode.Equals("");

            if (status == true)
            {
                HardwareEnvironment.hardlockDetected = false;
            }
            else
            {
                HardwareEnvironment.hardlockDetected = true;
            }

            return status;
        }



        /// <summary>
        /// Derives the trial flag from the environment, where HardLock 0 means trial, and replaces
        /// the value passed in.
        /// </summary>
        [WebMethod(Description = "Check security hardlock environment")]
        public void wmxCheckHardLock(bool trial)
        {
            wsSecurityWebService wss = new wsSecurityWebService();

            int hardLockSecVar = wss.wmxGetSecurityEnvironment().HardLock;

            // The argument is overwritten on both branches before it is used.
            if (hardLockSecVar == 0)
            {
                trial = true;
            }
            else
            {
                trial = false;
            }

            hardLock hlock = HardProtection.getHardLockInfo(trial);

            string hardStr = "";

            // A record counts as valid when estado is the success status and prdCode is the text
            // True. A valid record refreshes ssinfo, and any other record throws with the lock's
            // status code and text.
            if ((hlock.estado.Equals("00000")) && (hlock.prdCode.Equals("True")))
            {
                wmxUpdateSystemSecurityInfo(hlock);
                hardStr += "<font color='green'><b>HardLock: valid</b></font>";
            }
            else
            {
                hardStr += "<font color='red'><b>HardLock: invalid</b></font>";
                throw new System.Exception("Error en hardlock [" + hlock.estado + "]: " + hlock.status);
            }

            bool verbose = false;
            if (verbose == true)
            {
                hardStr += "<hr>";
                hardStr += HardProtection.retrieveHardLockInfo(hlock);
                HttpContext.Current.Response.Write(hardStr);
            }
        }


        /// <summary>
        /// Writes the lock settings for a category. On success it refreshes ssinfo and writes a
        /// green note to the response.
        /// </summary>
        [WebMethod(Description = "Setup security hardlock environment")]
        public void wmxSetupHardLock(int category)
        {

            try
            {
                hardLock hlock = HardProtection.setHardLockInfo(category);

                string hardStr = "";

                bool verbose;

                // A bad status throws inside the try. The catch below writes the message, which
                // already contains markup, to the response, and nothing propagates to the caller.
                if (hlock.estado.Equals("00000"))
                {
                    wmxUpdateSystemSecurityInfo(hlock);
                    hardStr += "<font color='green'><b>HardLock: actualizado</b></font><br/>";
                }
                else
                {
                    hardStr += "<font color='red'><b>HardLock: no válido</b></font><br/>";
                    throw new System.Exception("<font color=\"red\"><b>Error en hardlock [" + hlock.estado + "]: " + hlock.status + "</b></font>");
                }



                verbose = true;

                if (verbose == true)
                {
                    HttpContext.Current.Response.Write(hardStr);
                }

            }
            catch (Exception ex)
            {
                // Every exception ends here, including failures from the lock library itself.
                HttpContext.Current.Response.Write("<font color=\"red\"><b>ERROR: " + ex.Message + "</b></font><br/>");
            }

        }


        /// <summary>
        /// Renders values from ssinfo as HTML lines. The output shows the limits from this
        /// instance's most recent successful lock update.
        /// </summary>
        public string wmxRetrieveLicenseInfo(hardLock hlock)
        {

            System.Text.StringBuilder strLicenseInfo = new System.Text.StringBuilder();
            
            strLicenseInfo.Append("licStations: " + ssinfo.licStations + "<br/>");
            strLicenseInfo.Append("licUsers:" + ssinfo.licUsers + "<br/>");
            strLicenseInfo.Append("licTCPIPInterface: " + ssinfo.licTCPIPInterface + "<br/>");
            strLicenseInfo.Append("licSerialInterface: " + ssinfo.licSerialInterface + "<br/>");
            strLicenseInfo.Append("licFileInterface: " + ssinfo.licFileInterface + "<br/>");
            strLicenseInfo.Append("licProxyInterface: " + ssinfo.licProxyInterface + "<br/>");

            
            return strLicenseInfo.ToString(); ;
        }


        /// <summary>
        /// Shows the message with code 09 and disables the given button so the page cannot be
        /// submitted. A null button is allowed.
        /// </summary>
        [WebMethod(Description = "FrontEnd security information based on protected environment")]
        public void wmxResponseSecurityInfo(bool trial, string tsh_info, System.Web.UI.WebControls.Button submit_button)
        {

            string t_code = "09";
            wmxShowTSHInfo(t_code, tsh_info);

            if (submit_button != null)
            {
                submit_button.Enabled = false;
            }
        }

        /// <summary>
        /// Back-end variant using code 19, with an added Spanish instruction to log out and correct
        /// the error.
        /// </summary>
        [WebMethod(Description = "BackEnd security information based on protected environment")]
        public void wmxBackEndResponseSecurityInfo(bool trial, string _tsh_info, System.Web.UI.WebControls.Button submit_button)
        {
            string t_code = "19";
            string tsh_info = _tsh_info +
                              "<br/>Se requiere cerrar sesión y aplicar acción correctiva según el error indicado.";

            wmxShowTSHInfo(t_code, tsh_info);

            if (submit_button != null)
            {
                submit_button.Enabled = false;
            }
        }


        #region update_info


        public void wmxStoreUpdateInfoIntoSetting()
        {
            string sP = "C:\\Inetpub\\wwwroot\\nexocdx\\update.txt";
            int nR = 0;
            UpdateWebInfo netWI = wmxReadUpdateWebInfoFromFile(sP);

            // A missing file leaves records at 0 through the reader's catch, and nothing is
            // stored.
            if (netWI.records >= 2)
            {
                nR += wmxStoreSettingRecord("cdx_core_version", netWI.info[0]);
                nR += wmxStoreSettingRecord("cdx_core_build", netWI.info[1]);
            }
        }

        /// <summary>
        /// Updates the setting when a row with the name exists and inserts it otherwise. Returns
        /// the affected rows, or -1 on failure.
        /// </summary>
        public int wmxStoreSettingRecord(string name, string value)
        {
            int status = 0;

            string sqlStr2 = "select count(*) as n from setting where name = '" + sqlValue(name) + "'";

            // Any count other than 0 is treated as existing. With two rows of the same name, the
            // UPDATE changes both.
            bool existing = !wmxExecuteScalar(sqlStr2).Equals("0");

            if (existing)
            {
                sqlStr2 = "UPDATE setting SET value = '" + sqlValue(value) + "' WHERE name = '" + sqlValue(name) + "'";
            }
            else
            {
                sqlStr2 = "INSERT INTO setting(name, value) VALUES ('" + sqlValue(name) + "' ,'" + sqlValue(value) + "')";                
            }

            status = wmxExecuteNonQuery(sqlStr2);

            return status;
        }



        /// <summary>
        /// Reads every line into pUpd.info and pUpd.content and reports how many lines were read.
        /// An empty path returns a prompt message with records at 0. Read errors put the exception
        /// message into result.
        /// </summary>
        public UpdateWebInfo wmxReadUpdateWebInfoFromFile(string sourcePath)
        {

            int n;
            string result;
            string records_str;
            UpdateWebInfo pUpd = new UpdateWebInfo();

            n = 0;
            result = "";
            records_str = "0";

            pUpd.records = 0;
            pUpd.content = "";

            

            try
            {
                StringBuilder sbUpd = new StringBuilder();

                // An empty path stops here, before any file access, and the prompt goes back in
                // result.
                if (sourcePath.Equals(""))
                {
                    result += "<font color=red><i><b>Seleccionar el origen de datos</b></i></font>";
                    pUpd.result = result;
                    return pUpd;
                }

                result = result + "<b>" + sourcePath + "</b><br/><br/>";
                StreamReader fstream = File.OpenText(sourcePath);
                string inString = null;

                while ((inString = fstream.ReadLine()) != null)
                {

                    // info is indexed directly, so it must exist with at least as many slots as
                    // the file has lines. Otherwise the exception is caught and records stays 0.
                    pUpd.info[n] = inString;
                    sbUpd.AppendLine(inString);
                    n++;
                }


                fstream.Close();

                records_str = n.ToString();
                result = "<font color=blue><b>Registros leídos: " + records_str + "</b></font><br/>";
                pUpd.records = n;
                pUpd.content = sbUpd.ToString(); ;
                pUpd.result = result;

            }
            catch (Exception e)
            {
                // Only the message is kept. records and content keep their initial values of 0 and
                // an empty string.
                result = e.Message;
                pUpd.result = result;
            }

            return pUpd;
        }

        #endregion update_info





    }
}

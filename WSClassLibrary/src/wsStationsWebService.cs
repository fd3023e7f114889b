/*
 * Exposes station and user data from a MySQL database over ODBC as web methods. Each instance owns
 * one connection, which the methods open just before their command and close after it. The station
 * queries fill a DataSet table named smdr_stations; other methods reuse wmGetStations and reshape
 * its result into a table with a blank first row, a bare table, or an HTML option list. The user
 * methods check a name and password against smdr_users and write DataSet changes back to that
 * table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Web.Services;
using System.Web.UI.WebControls;

/// <summary>
/// Web Services Library
/// </summary>
namespace WSClassLibrary
{
	/// <summary>
	/// wsStationsWebService Web Service Class - wsStationsWebService.cs
	/// </summary>
	[WebService( Namespace = "WebServicesClassLibraries")]
	public class wsStationsWebService
	{
		#region Variables

		/// <summary>
		/// Database connection
		/// </summary>
		public OdbcConnection odbcConn = new OdbcConnection( "Driver={MySQL ODBC 3.51 Driver};Server=localhost;Database=nexosmdr;uid=root;pwd=YOUR_DB_PASSWORD;option=3" );
						
		#endregion Variables

		#region WebMethods

		#region  public WebServiceClassInfo wmGetClassInfo()
		/// <summary>
		/// Get web service class information
		/// </summary>
		/// <returns>WebServiceClassInfo containing current class information.</returns>
		[WebMethod( Description = "Get web service class information" )]
		public WebServiceClassInfo wmGetClassInfo()
		{
			// Get Class Information
			WebServiceClassInfo ClassInfo = new WebServiceClassInfo();

			// Only these four fields are set; the two URL path fields stay null.
			ClassInfo.WebClassLibraryName = "WSClassLibrary";
			ClassInfo.WebClassServiceName = "wsStationsWebService";
			ClassInfo.WebClassServiceVersion = "1.3";
			ClassInfo.WebClassServiceBuild = "20100317";

			return ClassInfo;
		}//wmGetClassInfo() end
		#endregion
		
		#region public DataSet wmGetStations()
		/// <summary>
		/// Gets Stations DataSet from web service 
		/// </summary>
		/// <returns>DataSet</returns>
		[WebMethod(Description = "Returns Stations Information", EnableSession=false)]
		public DataSet wmGetStations()
		{
			// Reads only the station column, with no ordering.
			OdbcCommand myCommand = new OdbcCommand("SELECT station FROM smdr_stations", odbcConn);
			myCommand.CommandTimeout = 30;
            OdbcDataAdapter custDA = new OdbcDataAdapter();
			custDA.SelectCommand = myCommand;
			// The connection is opened only for the fill and closed afterwards, so it is not held
			// open between calls on this instance.
			odbcConn.Open();
			DataSet custDS = new DataSet();
			// The DataSet is new, so this table becomes Tables[0], which the callers below rely
			// on.
			custDA.Fill(custDS, "smdr_stations");
			odbcConn.Close();

			return custDS;
		}//wmGetStations() end
		#endregion		

		#region public DataTable wmGetStationsDataTable()
		/// <summary>
		/// Get Station DataTable with unselected option
		/// </summary>
		/// <returns>DataTable</returns>
		[WebMethod(Description = "Get Station DataTable with unselected option", EnableSession=false)]
		public DataTable wmGetStationsDataTable()
		{			
			DataSet myDataSet = wmGetStations();
			// A blank row with DBNull in every column is put at position 0, giving an unselected
			// first choice ahead of the stations.
			myDataSet.Tables[0].Rows.InsertAt(myDataSet.Tables[0].NewRow(), 0);
			return myDataSet.Tables[0];
		}//wmGetStationsDataTable() end
		#endregion	

		#region public DataTable wmGetStationsDataSource()
		/// <summary>
		/// Get Station DataTable contents
		/// </summary>
		/// <returns>DataTable</returns>
		[WebMethod(Description = "Get Station DataTable contents", EnableSession=false)]
		public DataTable wmGetStationsDataSource()
		{			
			// Same data as wmGetStationsDataTable but without the blank first row.
			DataSet myDataSet = wmGetStations();
			return myDataSet.Tables[0];
		}//wmGetStationsDataSource() end
		#endregion	
		
		#region public DataSet wmGetStationsDataSet()
		/// <summary>
		/// Gets Stations DataSet from web service 
		/// </summary>
		/// <returns>DataSet</returns>
		[WebMethod(Description = "Gets Stations DataSet", EnableSession=false)]
		public DataSet wmGetStationsDataSet()
		{
			// station_text joins the columns and puts a space in place of a null name. For
			// example, station 101 with a null first_name and a last_name of B gives "101 -   B".
			// If station itself were null, MySQL CONCAT would return null.
			OdbcCommand myCommand = new OdbcCommand("SELECT station, first_name, last_name, CONCAT(station,' - ',IFNULL(first_name,' '),' ',IFNULL(last_name,' ')) AS station_text FROM smdr_stations", odbcConn);
			myCommand.CommandTimeout = 30;
            OdbcDataAdapter custDA = new OdbcDataAdapter();
			custDA.SelectCommand = myCommand;
			odbcConn.Open();
			DataSet custDS = new DataSet();
			custDA.Fill(custDS, "smdr_stations");
			odbcConn.Close();
			
			return custDS;
		}//wmGetStationsDataSet() end
		#endregion

		#region public DataSet wmGetExclusiveStationsDataSet(String station_list)
		/// <summary>
		/// Gets exclusive Stations DataSet from web service 
		/// </summary>
		/// <returns>DataSet</returns>
		[WebMethod(Description = "Gets exclusive Stations DataSet", EnableSession=false)]
		public DataSet wmGetExclusiveStationsDataSet(String station_list)
		{
			// Filled with one of two statements; only the first excludes stations.
			String sqlStatement = "";
			List<string> stationValues = new List<string>();
			// station_list must not be null, because Equals is called on it; an empty string
			// selects every station.
			if (!station_list.Equals(""))
			{
				string placeholders = "";
				foreach (string station in station_list.Split(','))
				{
					// Each comma-separated entry is stripped of spaces and then of quote
					// characters. For example, "'101', \"102\"" gives the values 101 and 102. An
					// empty entry, such as the one between the commas in "101,,102", adds an empty
					// value.
					stationValues.Add(station.Trim().Trim('\'', '"'));
					// Adds one ? per value, so two values give "?,?".
					placeholders += (placeholders.Length > 0 ? "," : "") + "?";
				}
				sqlStatement = "SELECT station, first_name, last_name, CONCAT(station,' - ',IFNULL(first_name,' '),' ',IFNULL(last_name,' ')) AS station_text FROM smdr_stations WHERE station NOT IN ("+placeholders+") order by station ";
			}
			else
			{
				sqlStatement = "SELECT station, first_name, last_name, CONCAT(station,' - ',IFNULL(first_name,' '),' ',IFNULL(last_name,' ')) AS station_text FROM smdr_stations order by station ";
			}
			OdbcCommand myCommand = new OdbcCommand(sqlStatement, odbcConn);
			foreach (string stationValue in stationValues)
			{
				// ODBC binds ? markers by position, so these names are only labels (@station0,
				// @station1, …) and the values must be added in the same order as the markers.
				myCommand.Parameters.AddWithValue("@station" + myCommand.Parameters.Count, stationValue);
			}
			myCommand.CommandTimeout = 30;
            OdbcDataAdapter custDA = new OdbcDataAdapter();
			custDA.SelectCommand = myCommand;
			// The connection is opened for the fill and closed after it, as in wmGetStations.
			odbcConn.Open();
			DataSet custDS = new DataSet();
			custDA.Fill(custDS, "smdr_stations");
			odbcConn.Close();

			return custDS;
		}//wmGetExclusiveStationsDataSet() end
		#endregion

		#region public bool wmGetUserPermission(string user, string pass)
		/// <summary>
		/// Gets User Permission
		/// </summary>
		/// <returns>Boolean</returns>
		[WebMethod( Description = "Returns User Permission", EnableSession=false )]
		public bool wmGetUserPermission(string user, string pass)
		{
			// Stays false unless a matching row is found.
			bool flag = false;

			//.................................................... Procedure to validate the sysman
			string sqlStatement = "SELECT username, password FROM smdr_users WHERE username = ? and password = password(?)";
			// The markers bind in order: the user name first, then the password, which MySQL's
			// PASSWORD() hashes before it is compared with the stored value.
			OdbcCommand myCommand = new OdbcCommand(sqlStatement, odbcConn);
			// A null user or password is sent as an empty string instead.
			myCommand.Parameters.AddWithValue("@username", user ?? "");
			myCommand.Parameters.AddWithValue("@password", pass ?? "");
			myCommand.CommandTimeout = 30;
			odbcConn.Open();

			// ExecuteScalar returns null when no row matches, so any matching row gives true.
			if (myCommand.ExecuteScalar() != null)
			{
				flag = true;
			}
			// Closed before returning, so the result does not depend on the connection staying
			// open.
			odbcConn.Close();

			return flag;
		}//wmGetUserPermission() end
		#endregion

		#region public DataSet wmUpdateUsers(DataSet custDS)
		/// <summary>
		/// Writes the inserted, changed and deleted rows of the smdr_users table in the given
		/// DataSet back to the database through the three commands below, then returns the same
		/// DataSet. The DataSet must contain a table named smdr_users. Update opens the closed
		/// connection itself for the duration of the call.
		/// </summary>
		[WebMethod(Description = "Updates Users Information ", EnableSession = false)]
		public DataSet wmUpdateUsers(DataSet custDS)
		{
			OdbcDataAdapter custDA = new OdbcDataAdapter();

			custDA.InsertCommand = new OdbcCommand("INSERT INTO smdr_users (username, password) Values(?, PASSWORD(?))", odbcConn);
			// Each parameter takes its value from the named row column, username with size 30 and
			// password with size 100, bound in the order of the ? markers.
			custDA.InsertCommand.Parameters.Add("@username", OdbcType.VarChar, 30, "username");
			custDA.InsertCommand.Parameters.Add("@password", OdbcType.VarChar, 100, "password");

			// The password is stored as the PASSWORD() hash of the value in the row.
			custDA.UpdateCommand = new OdbcCommand("UPDATE smdr_users Set username = ?, password = PASSWORD(?) WHERE username = ?", odbcConn);
			custDA.UpdateCommand.Parameters.Add("@username", OdbcType.VarChar, 30, "username");
			custDA.UpdateCommand.Parameters.Add("@password", OdbcType.VarChar, 100, "password");
			// Takes the row's original username, so a renamed user is still found. For example, a
			// row changed from "a" to "b" runs UPDATE … SET username='b' … WHERE username='a'.
			OdbcParameter parm = custDA.UpdateCommand.Parameters.Add("@old_username", OdbcType.VarChar, 30, "username");
			parm.SourceVersion = DataRowVersion.Original;

			custDA.DeleteCommand = new OdbcCommand("DELETE FROM smdr_users WHERE username = ?", odbcConn);
			parm = custDA.DeleteCommand.Parameters.Add("@username", OdbcType.VarChar, 30, "username");
			// Deleted rows only expose their original values, so the key comes from that version.
			parm.SourceVersion = DataRowVersion.Original;

			// Rows written successfully have their changes accepted, so the DataSet that is
			// returned reflects the new state.
			custDA.Update(custDS, "smdr_users");

			return custDS;
		}//wmUpdateUsers() end
		#endregion

		#endregion WebMethods

		#region Private Methods

		#region public string wmBindData_Stations()
		/// <summary>
		/// Builds an HTML option list of stations from a separate service instance with its own
		/// connection, starting with a blank option.
		/// </summary>
		public string wmBindData_Stations()
		{
			string ResultHTML = "";

			wsStationsWebService ws = new wsStationsWebService();
			DataSet myDataSet = ws.wmGetStations();
			// Same blank first row as wmGetStationsDataTable, so the first option has an empty
			// value.
			myDataSet.Tables[0].Rows.InsertAt(myDataSet.Tables[0].NewRow(), 0);

			foreach (DataRow dataRow in myDataSet.Tables[0].Rows)
			{
				// The first column is written as both the value and the text. For example, station
				// 101 gives <option value="101">101</option>, and the blank row gives <option
				// value=""></option>.
				ResultHTML = ResultHTML + "<option value=\"" + dataRow[0] + "\">" + dataRow[0] + "</option>";
			}

			return ResultHTML;
		}//wmBindData_Stations() end
		#endregion
		#endregion
	}//wsStationsWebService class end
}//WSClassLibrary namespace end

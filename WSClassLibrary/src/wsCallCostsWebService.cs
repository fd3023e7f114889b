/*
 * Prices outgoing telephone calls stored in a database and serves the results as ASP.NET web
 * methods, together with the check-in and check-out periods that group the calls. There are two
 * pricing paths. The wm path calls wmInit to load the call_cost tariff into dt and dtlen, and then
 * prices a number with wmGetCost and _getCostByPattern. The wmx path calls wmxInit to load the
 * prefix table and a destination table. It then classifies the number, reloads the destination
 * table for that class, and prices the call with wmxGetCostByPattern, using charge rows, time
 * bands, holidays, fractions and a cell-phone surcharge. The report methods filter the calls
 * table, price each row, and leave their totals in wsgct and their period in wsgcio, so a report
 * method must run on the same instance before the label methods that read those fields.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Data;
using System.Data.Odbc;

namespace WSClassLibrary
{
	// Web services for callcosts calc
	//
	[System.Web.Services.WebServiceAttribute(Namespace = "WebServicesClassLibraries")]	

	public class wsCallCostsWebService 
	{
		/// <summary>
		/// Size of the row buffer that wmInit reuses, matching the four columns its call_cost query
		/// selects.
		/// </summary>
		private int len_row = 4;
		/// <summary>
		/// Size of the buffer for the single column returned by the pattern-length query in wmInit.
		/// </summary>
		private int len_rowlen = 1;
		
		/// <summary>
		/// Tariff cache keyed by (area_code_pattern, tier), filled by wmInit. Its columns are added
		/// inside wmInit, so that method can run only once on a given instance.
		/// </summary>
		public DataTable dt = new DataTable();
		/// <summary>
		/// Distinct lengths of area_code_pattern in ascending order, stored as strings and parsed
		/// back to ints by wmGetCost.
		/// </summary>
		public DataTable dtlen = new DataTable();
		
		/// <summary>
		/// Destination table for one prefix kind, replaced wholesale by wmxReloadDestDataTable and
		/// keyed on carac so that Rows.Find can take a single prefix string.
		/// </summary>
		public DataTable dest_dt = new DataTable();
		/// <summary>
		/// Distinct carac lengths for the current kind in descending order, so the pricing loop
		/// tries the longest prefix first.
		/// </summary>
		public DataTable dest_dtlen = new DataTable();
		/// <summary>
		/// Prefix table keyed on prefijo, loaded by wmxInit and read by wmxGetPrefixKind; p_dtlen
		/// holds its distinct prefix lengths in descending order.
		/// </summary>
		public DataTable p_dt = new DataTable();
		public DataTable p_dtlen = new DataTable();
		/// <summary>
		/// Cell-phone prefix taken by wmxInit from destinos_esp; it stays empty when that lookup
		/// fails, and wmxIsCPP compares against it.
		/// </summary>
		public string cell_prefix = "";

		/// <summary>
		/// Connection string used both by the short-lived connections inside using blocks and by
		/// the shared odbcConn.
		/// </summary>
		private const string ConnStr = "Driver={MySQL ODBC 3.51 Driver};Server=localhost;Database=nexosmdr;uid=root;pwd=YOUR_DB_PASSWORD;option=3";
		/// <summary>
		/// Shared connection that several methods open, fill and close in sequence; opening it
		/// while it is already open throws, so those methods cannot overlap on one instance.
		/// </summary>
		public OdbcConnection odbcConn = new OdbcConnection(ConnStr);
		/// <summary>
		/// Check-in and check-out of the last group report. The group report methods assign it and
		/// wmGetGroupCostCheck reads it; it is null until one of them has run.
		/// </summary>
		public WebServiceGroupCheckInOut wsgcio;
		/// <summary>
		/// Totals of the last report: formatted cost, minutes and call count. Every report table
		/// method replaces it at its end; wmGetGroupCostTotal and the wmxGetTotalCost methods read
		/// it.
		/// </summary>
		public WebServiceGroupCostTotal wsgct;
		/// <summary>
		/// Row count of the last history query, assigned by wmGetGroupHistoryDataTable and read by
		/// wmGetResultDataSetInfo.
		/// </summary>
		public WebServiceResultDataSetInfo wsrdsi;
		/// <summary>
		/// Offset added to every cargo number in wmxGetRateInfo. wmxGetCostByDateTimeLine sets it
		/// for each call from the trunk line's carrier, so it must be set before pricing; it is 0
		/// if nothing has set it.
		/// </summary>
		public int c_base;
		
		/// <summary>
		/// Scratch SQL text shared by wmInit, wmxInit and wmxReloadDestDataTable, overwritten at
		/// each step.
		/// </summary>
		private string sql;
		
		
		[WebMethod(Description = "Get web service class information")]
		public WebServiceClassInfo wmGetClassInfo()
		{
			// Builds a fixed identification record; no database access is involved.
			WebServiceClassInfo result = new WebServiceClassInfo();
			result.WebClassLibraryName = "WSClassLibrary";
			result.WebClassServiceName = "wsCallCostsWebService";
			result.WebClassServiceVersion = "1.7";
			result.WebClassServiceBuild = "20100317";
			return result;
		}
		
		
		[WebMethod(EnableSession = false)]
		public void wmShowDebugInfoOnHttpContext(string info)
		{
			// Needs a current HTTP context; the text is written into the HTML as given, without
			// encoding.
			HttpResponse httpResponse = HttpContext.Current.Response;
			httpResponse.Write("<font color=teal><b>debug_info:</b><br/>"+info+"<br/></font><br/>");
		}
		
		
		public string wmGetConnStr()
		{
			// Plain accessor, not exposed as a web method because it has no WebMethod attribute.
			return ConnStr;
		}
		

		
		
		
		[WebMethod(Description = "Initialize CallCosts services ",EnableSession = false)]
		public void wmInit()
		{
			// Columns are typed as string, so costs and seconds are parsed again wherever they are
			// used.
			dt.Columns.AddRange(new DataColumn[] {
				new DataColumn("area_code_pattern", typeof(string)),  
				new DataColumn("tier", typeof(string)),
				new DataColumn("cost", typeof(string)),  
				new DataColumn("seconds", typeof(string)) });
			// The composite key lets Rows.Find take a (pattern, tier) pair. A duplicate pair in
			// call_cost would make Rows.Add throw a ConstraintException partway through the load.
			dt.PrimaryKey = new DataColumn[] { dt.Columns["area_code_pattern"], dt.Columns["tier"] };
			
			dtlen.Columns.AddRange(new DataColumn[] { new DataColumn("len", typeof(string)) } );
			
			sql = "SELECT area_code_pattern, tier, cost, seconds FROM call_cost ORDER BY area_code_pattern";
			
			//loads and opens dt
			object[] result = new object[len_row];
			// Uses its own connection closed by the using block, so the shared odbcConn is left
			// untouched.
			using (OdbcConnection connection = new OdbcConnection(ConnStr))
			using (OdbcCommand command = new OdbcCommand(sql, connection))
			{
				connection.Open();
				OdbcDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
				
				while (reader.Read())
				{
					// GetValues refills the same buffer for each row; Rows.Add creates a new row
					// from its values, so reusing the array does not alter earlier rows.
					reader.GetValues(result);
					dt.Rows.Add(result);
					// Marks the row unchanged immediately, so the cache never carries pending
					// edits.
					dt.AcceptChanges();
				}
			}
			
			//query to get the length of area_code_patterns
			sql = "SELECT DISTINCT LENGTH(area_code_pattern) FROM call_cost ORDER BY LENGTH(area_code_pattern)";
			// Ascending order makes wmGetCost test the shortest prefixes first. For lengths 2, 3
			// and 4 it tries the first 2, then 3, then 4 digits of the number.
			object[] result2 = new object[len_rowlen];
			using (OdbcConnection connection = new OdbcConnection(ConnStr))
			using (OdbcCommand command = new OdbcCommand(sql, connection))
			{
				connection.Open();
				OdbcDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
				
				while (reader.Read())
				{
					reader.GetValues(result2);
					dtlen.Rows.Add(result2);
					dtlen.AcceptChanges();
				}
			}
			
		}
		
		
		
		
		
		/// <summary>
		/// Walks dtlen in ascending order, takes that many leading digits, and stops at the first
		/// prefix that has a tier-1 row, which it passes to _getCostByPattern. A number shorter
		/// than one of the lengths makes Substring throw. That exception, like any thrown while
		/// pricing a found pattern, is swallowed, and pricing falls back to pattern "@". wmInit
		/// must have filled dt and dtlen first.
		/// </summary>
		[WebMethod(Description = "Calculate the cost from number_dialed and duration_seconds",EnableSession = false)]
		public string wmGetCost(string number_dialed, string duration_seconds)
		{
			string[] s = new string[2];
			try
			{
				foreach (DataRow row in dtlen.Rows)
				{	
					// With lengths 2 and 5 and the number 1234, the 2-digit probe runs, and the
					// 5-digit probe throws, which sends the call to the "@" fallback.
					s[0] = number_dialed.Substring(0, Int32.Parse(row[0].ToString()));
					// Only tier 1 is probed, so a pattern that has tier-2 rows but no tier-1 row
					// is never matched.
					s[1] = "1";
					if(dt.Rows.Find(s) != null)
					{
						return _getCostByPattern(s[0], duration_seconds);
					}
				}
			}
			catch (Exception)
			{
			}
			// Default pattern. If "@" has no tier-1 row, the NullReferenceException from
			// _getCostByPattern escapes to the caller because this call is outside the try.
			return _getCostByPattern("@",duration_seconds);
		}
		
		
		
		/// <summary>
		/// Prices a call with tier 1 as the opening block and tier 2 as repeated blocks, charging a
		/// whole tier-2 block even for a partial one. Example: tier 1 costs 0.50 for 60 s and tier
		/// 2 costs 0.10 per 30 s. A 100 s call leaves 40 s, which takes two tier-2 blocks, so the
		/// result is 0.70. A missing tier-2 row raises a NullReferenceException once the duration
		/// exceeds tier 1.
		/// </summary>
		public string _getCostByPattern(string pat, string duration_seconds)
		{		
			string[] s = new string[2];
			string cost = "";			
			double the_cost = 0.0;
			int n_sec = 0;
				
			s[0] = pat;
			s[1] = "1";

			DataRow o_row_first = dt.Rows.Find(s);
				// The comparison is inclusive, so a call exactly as long as tier 1's seconds costs
				// only the tier-1 amount.
				if (Int32.Parse(duration_seconds) <= Int32.Parse(o_row_first[3].ToString()))
				{
					// Returns the cost text exactly as stored. Longer calls return double.ToString
					// text instead, so the two cases can differ in format, as in 0.50 against 0.7.
					cost = o_row_first[2].ToString();
					return cost;				
				}
				// Tier-1 cost is the starting amount, and its seconds are subtracted before the
				// loop.
				the_cost = Double.Parse(o_row_first[2].ToString());
				n_sec = Int32.Parse(duration_seconds);
				n_sec -= Int32.Parse(o_row_first[3].ToString());
	
			s[0] = pat;
			s[1] = "2";
			DataRow o_row_second = dt.Rows.Find(s);					
				// Each iteration charges one full tier-2 block and subtracts its seconds until
				// nothing remains.
				while (n_sec > 0)
				{
					the_cost += Double.Parse(o_row_second[2].ToString());
					n_sec -= Int32.Parse(o_row_second[3].ToString());
				}
			cost = the_cost.ToString();
			return cost;
		}
		
		
		
		[WebMethod(Description = "Get currency representation of its argument", EnableSession = false)]
		public string wmFormatCost(string cost)
		{
			string tcost = "";
			double ncost = 0.0;
			// Throws FormatException on text that is not numeric; parsing and formatting both
			// follow the current culture.
			ncost = Double.Parse(cost);
			// Custom format with a literal prefix and two decimals: 0.7 becomes "$ 0.70" and 12
			// becomes "$ 12.00".
			tcost = ncost.ToString("$ #0.00");
			return tcost;
		}
		
		
		
		public string wmGetQueryString(int idx, WebServiceQueryString qs)
		{
			string[] listQueryString = new String[2];
			return listQueryString[idx];
		}
		
		
		[WebMethod(Description = "Where clause constructor",EnableSession = false)]
		public string addToWhereClause(string whereStr, string addStr)
		{
			string result = "";
			// An empty whereStr returns addStr unchanged; otherwise the two are joined with "AND
			// ". Each fragment callers pass ends in a space, which keeps the joined text well
			// formed.
			if(whereStr.Equals(""))
			{
				result = addStr;
			}else{
				result = whereStr + "AND " + addStr;
			}
			return result;
		}
		
		
		public string getOrderByClause(string orderStr)
		{
			// Each clause ends with a space so it can be appended directly after the WHERE text.
			// An unrecognised key keeps the newest-first default.
			string result = "ORDER BY begin_datetime DESC ";		//default order by
			if(orderStr.Equals("date_asc"))
			{
				result = "ORDER BY begin_datetime ASC ";
			}
			if(orderStr.Equals("station"))
			{
				result = "ORDER BY station ";
			}
			if(orderStr.Equals("smdr_call_type"))
			{
				result = "ORDER BY call_type ";
			}
			if(orderStr.Equals("account_number"))
			{
				result = "ORDER BY account_number ";
			}
			return result;
		}



		/// <summary>
		/// Builds a report of calls filtered by date range, account and either a group's stations
		/// or one station, limited to call_type OB. Each row is priced with the wm path (wmGetCost)
		/// and given a mm:ss duration. Totals go into wsgct, with minutes summed from the
		/// duration_minutes column rather than from seconds. wmInit runs inside, so the method can
		/// run only once on an instance.
		/// </summary>
		[WebMethod(Description = "Get cost by account datatable from database query",EnableSession = false)]
		public DataTable wmGetCostByAccountDataTable(WebServiceQueryString qs)
		{
		    string tstart_date = "";
			string tend_date   = "";	
			string taccno      = "";
			string tstation    = "";
			string ttype       = "";
			string torderby    = "";
			string query       = "";

			DataTable newDt = new DataTable();
			// Target layout. The query returns nine columns into this ten-slot buffer: slot 7
			// first receives station and is then overwritten with the cost, and slot 9 receives
			// the mm:ss text.
			newDt.Columns.AddRange(new DataColumn[] {
				new DataColumn("begin_date", typeof(string)),  
				new DataColumn("begin_time", typeof(string)),
				new DataColumn("end_time", typeof(string)),  
				new DataColumn("number_dialed", typeof(string)),  
				new DataColumn("duration_minutes", typeof(string)),  
				new DataColumn("duration_seconds", typeof(string)),
				new DataColumn("account_number", typeof(string)),  
				new DataColumn("cost", typeof(string)),  
				new DataColumn("call_type", typeof(string)),  
				new DataColumn("duration_mmss", typeof(string)) });
 		    
 		    
 		    
			string current_cost_str="";
			double total_cost_dbl=0.0;	//total cost
			long total_min_long=0;	//total duration_minutes
			long total_calls_long=0;  //total calls
			// These indexes address slots of odbcResult, so they must follow the SELECT column
			// order, not the newDt column names.
			int i_n_dial = 3;	//odbc result set define
			int i_p_min  = 4;	//odbc result set define
			int i_p_sec = 5;	//odbc result set define																	
			int i_cost  = 7;  //odbc result set define
			int i_d_mmss = 9; 
			int count_columns = newDt.Columns.Count;	
			
			// Loads dt and dtlen, which wmGetCost needs before the first row is read.
			wmInit();

			object[] odbcResult = new object[count_columns];
			
			string connection  = odbcConn.ConnectionString;
			string whereClause = "";		
			string orderClause = "";
			string addClause   = "";
			// Values for the ? markers, in the order the markers are appended. ODBC binds
			// parameters by position, so the two orders must stay in step.
			List<object> whereValues = new List<object>();
			
			// start_date
			tstart_date = qs.start_date;
			if(!tstart_date.Equals(""))
			{
				DateTime dtstart_date = DateTime.Parse(tstart_date);
				// The date is parsed in the current culture and rebuilt as year/month/day without
				// padding, for example 2009/3/5, then written into the SQL as a literal.
				tstart_date = dtstart_date.Year+"/"+dtstart_date.Month+"/"+dtstart_date.Day;
				addClause = "begin_date>='"+tstart_date+"' ";
				whereClause = addToWhereClause(whereClause, addClause);
			}
			

			
			tend_date = qs.end_date;
			if(!tend_date.Equals(""))
			{	
				DateTime dtend_date = DateTime.Parse(tend_date);
				tend_date = dtend_date.Year+"/"+dtend_date.Month+"/"+dtend_date.Day;
				addClause = "begin_date<='"+tend_date+"' ";
				whereClause = addToWhereClause(whereClause, addClause);
			}
			
			
			taccno = qs.account_number;
			if(!taccno.Equals(""))
			{
				addClause = "account_number =? ";
				whereValues.Add(taccno);
				whereClause = addToWhereClause(whereClause, addClause);
			}
			
			tstation = qs.station;
			// A group takes precedence over a single station. A group with no stations yields "",
			// which Split turns into one empty string, so the filter becomes station in (?) bound
			// to '' and matches only rows with an empty station.
			if(qs.group_id != null)
			{
				string[] group_stations = wm_get_station_list(qs.group_id).Split(',');
				addClause = "station in ("+String.Join(",", Array.ConvertAll(group_stations, s => "?"))+") ";
				whereValues.AddRange(group_stations);
				whereClause = addToWhereClause(whereClause, addClause);
			}else if(!tstation.Equals(""))
			{
				addClause = "station =? ";
				whereValues.Add(tstation);
				whereClause = addToWhereClause(whereClause, addClause);
			}else{
				// With neither a group nor a station, the report is restricted to rows whose
				// station is empty.
				addClause = "station ='' ";
				whereClause = addToWhereClause(whereClause, addClause);
			}
			
			ttype = "OB";
			addClause = "call_type ='"+ttype+"' ";
			whereClause = addToWhereClause(whereClause, addClause);

						
			torderby = qs.sort_by;
			if(!torderby.Equals(""))
			{
				orderClause = torderby;
			}
			
			// A non-empty sort key is mapped by getOrderByClause; otherwise the default is newest
			// first.
			if(!orderClause.Equals(""))
			{
				orderClause = getOrderByClause(orderClause);
			}else{
				orderClause = "ORDER BY begin_datetime DESC ";
			}
			
			
			// The WHERE keyword is added only once, after every fragment has been joined.
			if(!whereClause.Equals(""))
			{
				whereClause = "WHERE " + whereClause;
			}
			
			
			
			// DATE_FORMAT with CAST returns date and times as strings in dd/mm/yyyy and HH:MM:SS
			// form. The column order here fixes the slot indexes declared above.
			query = "SELECT CAST(DATE_FORMAT(begin_date,'%d/%m/%Y') AS CHAR) begin_date,CAST(DATE_FORMAT(begin_datetime,'%T') AS CHAR) begin_time,CAST(DATE_FORMAT(end_datetime,'%T') AS CHAR) end_time,number_dialed,duration_minutes,duration_seconds,account_number,station,call_type FROM calls "+whereClause+orderClause;
			
			using (OdbcConnection connection2 = new OdbcConnection(connection))
			using (OdbcCommand command = new OdbcCommand(query, connection2))
			{
				// Binds the collected values in order; the date filters are literals and need no
				// parameters.
				foreach(object value in whereValues)
				{
					command.Parameters.AddWithValue("?", value);
				}
				connection2.Open();
				OdbcDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
				
				while (reader.Read())
				{
					reader.GetValues(odbcResult);
					
					// The raw cost string feeds the running total, while the row receives the
					// currency-formatted copy.
					current_cost_str = wmGetCost(odbcResult.GetValue(i_n_dial).ToString(), odbcResult.GetValue(i_p_sec).ToString());
					odbcResult.SetValue(wmFormatCost(current_cost_str),i_cost);

					// Replaces slot 9, which still holds the previous row's text, since GetValues
					// fills only nine of the ten slots.
					odbcResult.SetValue(wmxFormatDuration(odbcResult.GetValue(i_p_sec).ToString()),i_d_mmss);
					
					total_cost_dbl += Double.Parse(current_cost_str);
					// Sums the database's duration_minutes value as given, with no rounding.
					total_min_long += Int64.Parse(odbcResult.GetValue(i_p_min).ToString());
					total_calls_long++;
				
					newDt.Rows.Add(odbcResult);
					newDt.AcceptChanges();
				
				}//endwhile
			}//endusing
			
			// Stored on the instance so that label methods called afterwards on the same object
			// can display these totals.
			wsgct = new WebServiceGroupCostTotal();
			wsgct.total_cost = wmFormatCost(total_cost_dbl.ToString());
			wsgct.total_min = total_min_long.ToString();
			wsgct.total_calls = total_calls_long.ToString();
			
			return newDt;
		}
		
		
		
		[WebMethod(Description = "Get rounded and formatted representation of its argument",EnableSession = false)]
		public string wmxFormatMinutes(string tmin)
		{
			string mmin="";
			long lmin = 0;
			long resto=0;			
			// Converts seconds to whole minutes, rounding up: 125 gives 2 remainder 5 and becomes
			// 3, while 120 stays 2. A negative remainder is not rounded up.
			resto = Convert.ToInt64(tmin) % 60;
			lmin  = Convert.ToInt64(tmin) / 60;
		
			if(resto > 0)
			{
				lmin++;
			}
			mmin = lmin.ToString();
			return mmin;						
		}				
		
		[WebMethod(Description = "Get formatted representation of its argument",EnableSession = false)]
		public string wmxFormatDuration(string duration)
		{
			string mmss = "";			
			// A second is 10,000,000 ticks, so the DateTime represents the duration counted from
			// the start of the calendar; a negative duration throws.
			long ticks = Int64.Parse(duration)*10000000;
			DateTime date = new DateTime(ticks);
			// Minutes come from integer division and seconds from the DateTime, so 125 gives
			// "02:05" and 3700 gives "61:40". The colon in the format is the culture's time
			// separator.
			mmss = (Int64.Parse(duration) / 60).ToString("00") + date.ToString(":ss");
			return mmss;
		}



		[WebMethod(Description = "Returns CallCosts object environment information",EnableSession = false)]
		public DataSet wmGetCallCostsParameters()
		{
			//ODBC
			OdbcCommand selectCommand = new OdbcCommand("SELECT station FROM smdr_stations",odbcConn);
			// Uses the shared connection; a failure in Fill leaves it open, because Close is not
			// in a finally block.
			selectCommand.CommandTimeout=30; //in seconds
			OdbcDataAdapter da = new OdbcDataAdapter();
			da.SelectCommand = selectCommand;
			odbcConn.Open();
			DataSet ds = new DataSet();
			// The result holds one table named smdr_stations with the single station column.
			da.Fill(ds, "smdr_stations");
			odbcConn.Close();
			return ds;
		}



		[WebMethod(Description = "Returns group cost begin and end datetime information",EnableSession = false)]
		public WebServiceGroupCostPeriod wmGetCostBeginEndDateTime(string group_id, string cost_begin_datetime)
		{
			//retrieve cost begin datetime, if any
			WebServiceGroupCostPeriod ws;
			ws = new WebServiceGroupCostPeriod();	//cost periond datetime
			
			string squery;
			// An explicit begin selects that exact period. An empty one selects the open period,
			// whose end is NULL; both are limited to the group.
			if(!cost_begin_datetime.Equals(""))
			{
				squery = "SELECT cost_begin_datetime,cost_end_datetime, cost_period_name FROM group_cost_period WHERE cost_begin_datetime=? AND group_id = ?";
			}else{
				squery = "SELECT cost_begin_datetime,cost_end_datetime, cost_period_name FROM group_cost_period WHERE cost_end_datetime is NULL AND group_id = ?";
			}
			
			OdbcCommand selectCommand = new OdbcCommand(squery,odbcConn);
			selectCommand.CommandTimeout=30; //in seconds
			// Parameters must follow marker order: the begin value first, when present, then the
			// group.
			if(!cost_begin_datetime.Equals(""))
			{
				selectCommand.Parameters.AddWithValue("?", cost_begin_datetime);
			}
			// A null group id is sent as an empty string.
			selectCommand.Parameters.AddWithValue("?", group_id ?? "");
			OdbcDataAdapter da = new OdbcDataAdapter();
			da.SelectCommand = selectCommand;
			odbcConn.Open();
			DataSet ds = new DataSet();
			da.Fill(ds, "group_cost_period");
			odbcConn.Close();
			// Only the first matching row is used; with no row, every field is set to "" so
			// callers can test with Equals.
			if(ds.Tables[0].Rows.Count>0)
			{
				// A NULL column arrives as DBNull, whose ToString is "". An open period therefore
				// has an empty end_datetime, and db_end_datetime is left unassigned.
				ws.begin_datetime = ds.Tables[0].Rows[0][0].ToString();
				
				if(!ws.begin_datetime.Equals(""))
				{
					DateTime dtbegin_datetime = DateTime.Parse(ws.begin_datetime);
					// The "u" format gives yyyy-MM-dd HH:mm:ssZ without time-zone conversion for a
					// DateTime; trimming the Z leaves yyyy-MM-dd HH:mm:ss for use back in SQL.
					ws.db_begin_datetime = dtbegin_datetime.ToString("u").TrimEnd(new char[]{'Z'});
				}
				
				ws.end_datetime = ds.Tables[0].Rows[0][1].ToString();
				if(!ws.end_datetime.Equals(""))
				{
					ws.db_end_datetime = DateTime.Parse(ws.end_datetime).ToString("u").TrimEnd(new char[]{'Z'});
				}
				
				ws.period_name = ds.Tables[0].Rows[0][2].ToString();
			}else{
				ws.begin_datetime = "";
				ws.db_begin_datetime = "";
				ws.end_datetime = "";
				ws.db_end_datetime = "";
				ws.period_name = "";
			}
			return ws;
		}







		public string wm__GetGroupCostCheck(WebServiceGroupCheckInOut wsgcio)
		{
			string check_str = "";
			
			// Formats the passed object, whose parameter hides the wsgcio field, as two HTML
			// lines.
			check_str = "Check In: "+wsgcio.check_in_datetime+"<br/>";
			check_str = check_str + "Check Out: "+wsgcio.check_out_datetime+"<br/>";			
			
			return check_str;
		}




		
		[WebMethod(Description = "Returns check-in and check-out datetime information",EnableSession = false)]
		public WebServiceGroupCheckInOut wmGetGroupCostCheckInOutDateTime(string begin_datetime,string end_datetime)
		{
			//console period checkin-checkout datetime
			WebServiceGroupCheckInOut cwsgcio = new WebServiceGroupCheckInOut();
			
			string tbegin_datetime = begin_datetime;
			string tend_datetime   = "";
			
			// An empty end means the period is still open, so the database clock supplies the
			// check-out time.
			if(end_datetime.Equals("")) //get now as check-out datetime
			{
				string odbcNow = "SELECT NOW()";
				OdbcCommand selectCommandNow = new OdbcCommand(odbcNow,odbcConn);
				selectCommandNow.CommandTimeout=30; //in seconds
				OdbcDataAdapter daNow = new OdbcDataAdapter();
				daNow.SelectCommand = selectCommandNow;
				// Uses the shared connection for a one-row NOW() query; the value returns as the
				// DateTime's default string form.
				odbcConn.Open();
				DataSet dsNow = new DataSet();
				daNow.Fill(dsNow, "check_out_date");
				odbcConn.Close();
				if(dsNow.Tables[0].Rows.Count>0)
				{
					tend_datetime = dsNow.Tables[0].Rows[0][0].ToString();
				}
			
			}else{
				tend_datetime = end_datetime;
			}
			
			// The begin value is passed through unchanged, even when it is empty.
			cwsgcio.check_in_datetime = tbegin_datetime;
			cwsgcio.check_out_datetime = tend_datetime;
			
			return cwsgcio;
		}



		[WebMethod(Description = "Returns group cost period information",EnableSession = false)]
		public WebServiceGroupCostPeriod wmGetCostCheckOutDateTime(string group_id, string cost_end_datetime)
		{
			//retrieve cost end datetime, if any
			WebServiceGroupCostPeriod ws;
			ws = new WebServiceGroupCostPeriod();	//cost end datetime

			string squery;
			// Mirrors wmGetCostBeginEndDateTime but matches on the end datetime. period_name is
			// not assigned on either branch here.
			if(!cost_end_datetime.Equals(""))
			{
				squery = "SELECT cost_begin_datetime,cost_end_datetime FROM group_cost_period WHERE cost_end_datetime=? AND group_id = ?";
			}else{
				squery = "SELECT cost_begin_datetime,cost_end_datetime FROM group_cost_period WHERE cost_end_datetime is NULL AND group_id = ?";
			}
			
			OdbcCommand selectCommand = new OdbcCommand(squery,odbcConn);
			selectCommand.CommandTimeout=30; //in seconds
			// The end value, when present, is bound before the group to match the marker order.
			if(!cost_end_datetime.Equals(""))
			{
				selectCommand.Parameters.AddWithValue("?", cost_end_datetime);
			}
			selectCommand.Parameters.AddWithValue("?", group_id ?? "");
			OdbcDataAdapter da = new OdbcDataAdapter();
			da.SelectCommand = selectCommand;
			odbcConn.Open();
			DataSet ds = new DataSet();
			da.Fill(ds, "group_cost_period");
			odbcConn.Close();
			if(ds.Tables[0].Rows.Count>0)
			{
				ws.begin_datetime = ds.Tables[0].Rows[0][0].ToString();
				
				if(!ws.begin_datetime.Equals(""))
				{
					DateTime dtbegin_datetime = DateTime.Parse(ws.begin_datetime);
					ws.db_begin_datetime = dtbegin_datetime.ToString("u").TrimEnd(new char[]{'Z'});
				}
				
				ws.end_datetime = ds.Tables[0].Rows[0][1].ToString();
				if(!ws.end_datetime.Equals(""))
				{
					ws.db_end_datetime = DateTime.Parse(ws.end_datetime).ToString("u").TrimEnd(new char[]{'Z'});
				}
			}else{
				ws.begin_datetime = "";
				ws.db_begin_datetime = "";
				ws.end_datetime = "";
				ws.db_end_datetime = "";
			}
			return ws;
		}
	




		public string wm__GetGroupCostTotal(WebServiceGroupCostTotal wsgct)
		{
			// Formats the given totals as three HTML lines; it does not read the wsgct field,
			// which the parameter hides.
			string total_cost = "Total: "+wsgct.total_cost+"<br/>"+
				"Minutos: "+wsgct.total_min+"<br/>"+
				"LLamadas: "+wsgct.total_calls+"<br/>";		
			return total_cost;
		}
		
		
		[WebMethod(Description = "Shows internal information",EnableSession = false)]
		public void wmShowQueries(HttpResponse httpResponse, string query)
		{
			// Writes the query text into whichever response the caller passes.
			httpResponse.Write("sql: "+query+"<br/>");
		}
		
		
		[WebMethod(Description = "Get station group relationship information",EnableSession = false)]
		public DataSet wmGetStationList(string group_id)
		{
			//ODBC		
			string squery;
			// The group id is bound as a parameter; a null id is sent as "".
			squery = "SELECT station FROM group_station_map "+
					"WHERE group_id = ?";					
				
			OdbcCommand selectCommand = new OdbcCommand(squery,odbcConn);
			selectCommand.CommandTimeout=30; //in seconds
			selectCommand.Parameters.AddWithValue("?", group_id ?? "");
			OdbcDataAdapter da = new OdbcDataAdapter();
			da.SelectCommand = selectCommand;
			odbcConn.Open();
			DataSet dsg2s = new DataSet();
			da.Fill(dsg2s, "group_station_map");
			odbcConn.Close();
			return dsg2s;
		}
		
		
		
		[WebMethod(Description = "Get station list string information",EnableSession = false)]
		public string wm_get_station_list(string group_id)
		{
			string mys_list="";
			// Each station is followed by a comma and the final comma is cut, so stations 101 and
			// 102 give "101,102" and a group with no stations gives "".
			DataSet ds = wmGetStationList(group_id);

			foreach(DataRow row in ds.Tables[0].Rows)
			{
				mys_list += row[0].ToString()+",";
			}
			
			int len = mys_list.Length;
			if(len>0)
			{
				mys_list = mys_list.Substring(0,len-1);
			}
		
			return mys_list; 
		}	
		
		
		[WebMethod(Description = "Get group check-in check-out information",EnableSession = false)]
		public string wmGetGroupCostCheck()
		{
			string check_str = "";
			
			// Reads wsgcio, so a group report table method must already have run on this instance;
			// otherwise this throws a NullReferenceException.
			check_str = "Desde: "+wsgcio.check_in_datetime+"<br/>";
			check_str = check_str + "Hasta: "+wsgcio.check_out_datetime+"<br/>";			
			
			return check_str;
		}
		
		
		[WebMethod(Description = "Get group total amount information",EnableSession = false)]
		public string wmGetGroupCostTotal()
		{
			// Reads wsgct, which is null until a report table method has run on this instance.
			string total_cost = "Total: "+wsgct.total_cost+"<br/>"+
				"Minutos: "+wsgct.total_min+"<br/>"+
				"LLamadas: "+wsgct.total_calls+"<br/>";		
			return total_cost;
		}
		
		
		[WebMethod(Description = "Get group name and descriptive information",EnableSession = false)]
		public string wmGetGroupCostInfo(WebServiceQueryString qs)
		{
			//retrieve cost info, if any			
			string group_id = qs.group_id;
			
			// The group name comes from the groups service; only the id from qs is used.
			wsGroupsWebService wsgroups = new wsGroupsWebService();
			string group_name = wsgroups.wm_get_group_name(group_id);
			
			string info_str = "Grupo: "+group_name;
			return info_str;
		}
		
		
		[WebMethod(Description = "Get station number and descriptive information",EnableSession = false)]
		public string wmGetStationInfo(WebServiceQueryString qs)
		{
			//retrieve station info, if any
			string station   = qs.station;
			// Echoes the requested station into an HTML line without looking it up.
			string info_str  = "Estación: "+station+"<br/>";
			return info_str;
		}
		
		//set text on Label component
		public void wmSetTextOnLabel(string text, Label label)
		{
			// Assigns the text as given; Label renders it without encoding.
			label.Text = text;
		}
		
				
		
		[WebMethod(Description = "Get DataTable contents and set DataLabel components",EnableSession = false)]
		public DataTable wmGetGroupCostDataSource(WebServiceQueryString qs, Label label_group_info, Label label_check_info, Label label_total_info)
		{
			// The table must be built first because it sets wsgcio and wsgct, which the label step
			// reads.
			DataTable dt = wmGetGroupCostDataTable(qs);

			//display cost and checkin-checkout information
			wmSetDataOnLabelComponents(qs, label_group_info, label_check_info, label_total_info);
			
			return dt;
		}
		
		
		[WebMethod(Description = "Get DataTable contents and set DataLabel components",EnableSession = false)]
		public DataTable wmGetCostByAccountDataSource(WebServiceQueryString qs, Label label_station_info, Label label_check_info, Label label_total_info)
		{
			// Builds the table first so wsgct holds these totals; label_check_info is not used.
			DataTable dt = wmGetCostByAccountDataTable(qs);

			//display cost and checkin-checkout information
			wmSetDataOnLabelComponents2(qs, label_station_info, label_total_info);
			
			return dt;
		}

		
		[WebMethod(Description = "Set contents on label components",EnableSession = false)]
		public void wmSetDataOnLabelComponents(WebServiceQueryString qs, Label label_group_info, Label label_check_info, Label label_total_info)
		{
			//retrieve cost info, if any
			wmSetTextOnLabel(wmGetGroupCostInfo(qs),label_group_info);
			
			//retrieve cost check in and check out datetime
			wmSetTextOnLabel(wmGetGroupCostCheck(),label_check_info);
			
			//retrieve cost total information
			wmSetTextOnLabel(wmGetGroupCostTotal(),label_total_info);
		}
		
		
		[WebMethod(Description = "Set contents on label components",EnableSession = false)]
		public void wmSetDataOnLabelComponents2(WebServiceQueryString qs, Label label_station_info, Label label_total_info)
		{
			//retrieve cost info, if any
			wmSetTextOnLabel(wmGetStationInfo(qs),label_station_info);
					
			//retrieve cost total information
			wmSetTextOnLabel(wmGetGroupCostTotal(),label_total_info);
		}
		
		/// <summary>
		/// Builds the report for a group's current cost period using wm pricing. The period comes
		/// from the requested begin or from the open period. A closed period ending at that begin,
		/// when found, replaces the begin and end used for wsgcio and for the begin-filter test.
		/// The WHERE clause itself still uses ws's own begin and end values. Totals are summed in
		/// seconds and shown as rounded-up minutes.
		/// </summary>
		[WebMethod(Description = "Get DataTable with group cost information",EnableSession = false)]
		public DataTable wmGetGroupCostDataTable(WebServiceQueryString qs)
		{
			string current_cost_str = "";
			double total_cost_dbl=0.0;				//total cost
			long total_min_long=0;						//total duration_minutes
			long total_calls_long=0;					//total calls
			int i_n_dial = 3;													//odbc result set define
			int i_p_sec = 5;													//odbc result set define
			int i_cost  = 8;													//odbc result set define
			int i_d_mmss = 10;


			
			DataTable newDt = new DataTable();
			// The query returns ten columns, with a NULL placeholder at slot 8 for the cost, into
			// this eleven-slot buffer; slot 10 receives the mm:ss text.
			newDt.Columns.AddRange(new DataColumn[] {
				new DataColumn("begin_date", typeof(string)),  
				new DataColumn("begin_time", typeof(string)),
				new DataColumn("end_time", typeof(string)),	
				new DataColumn("number_dialed", typeof(string)),	
				new DataColumn("duration_minutes", typeof(string)),	
				new DataColumn("duration_seconds", typeof(string)),	
				new DataColumn("account_number", typeof(string)),
				new DataColumn("station", typeof(string)),				
				new DataColumn("cost", typeof(string)),
				new DataColumn("call_type", typeof(string)),
				new DataColumn("duration_mmss", typeof(string)) });
 		    
 		    int count_columns = newDt.Columns.Count;
 		    
 		    
 		    // Loads the call_cost tables that wmGetCost reads for each row.
 		    wmInit();// this loads the cost-dt table with g_row and start its values
		
			//querys
			object[] odbcResult = new object[count_columns];
			
			string connection = odbcConn.ConnectionString;
			string smdr_station_list;
			
			//retrieve cost begin datetime, if any
			WebServiceGroupCostPeriod ws;
			string cost_begin_datetime = "";
			string cost_end_datetime = "";
			
			smdr_station_list = wm_get_station_list(qs.group_id);

			// Finds the requested or open period for the group; the db_begin_datetime form feeds
			// the checkout lookup on the next step.
			ws = wmGetCostBeginEndDateTime(qs.group_id, qs.cost_begin_datetime);
			cost_begin_datetime = ws.begin_datetime;
			cost_end_datetime = ws.end_datetime;
			
			//check if previous checkout exists to set new datetime periods
			WebServiceGroupCostPeriod wsco; //cost checkout
			// Looks for a closed period whose end equals this period's begin.
			wsco = wmGetCostCheckOutDateTime(qs.group_id, ws.db_begin_datetime);
			if(!wsco.begin_datetime.Equals(""))
			{
				cost_begin_datetime = wsco.begin_datetime;
				cost_end_datetime = wsco.end_datetime;
			}
			
			//get checkin in wsgcio got from view (display) and 
			wsgcio = wmGetGroupCostCheckInOutDateTime(cost_begin_datetime,cost_end_datetime);
			
			string[] group_stations = smdr_station_list.Split(',');
			// One marker is generated per station. An empty station list still gives one marker
			// bound to '' and matches only empty stations.
			string whereClause = "WHERE station in ("+String.Join(",", Array.ConvertAll(group_stations, s => "?"))+") AND call_type ='OB' ";
			if(!cost_begin_datetime.Equals(""))
			{
				// The begin bound is exclusive and inserted as a literal; the end bound below is
				// inclusive and passed as a parameter.
				whereClause = whereClause + " AND begin_datetime > '"+ws.db_begin_datetime+"' ";
			}
			if(!ws.end_datetime.Equals(""))
			{
				whereClause = whereClause + " AND begin_datetime <= ? ";
			}
			
			string orderClause = "ORDER BY begin_datetime ASC ";
			
			//construct query
			string query = "SELECT DATE_FORMAT(begin_date,'%d/%m/%Y') AS f_begin_date, "+
					"DATE_FORMAT(begin_datetime,'%T') AS f_begin_time, "+
					"DATE_FORMAT(end_datetime,'%T') AS f_end_time, "+
					"number_dialed, duration_minutes, duration_seconds, "+
					"account_number, "+
					"station, NULL cost, "+
					"call_type "+
					"FROM calls "+
					whereClause+orderClause;
			
			//loads and opens cost_dt, receives clean rows
			
			using (OdbcConnection connection2 = new OdbcConnection(connection))
			using (OdbcCommand command = new OdbcCommand(query, connection2))
			{
				// Station values bind first, then the end datetime, matching the order of the
				// markers in the clause.
				foreach(string station in group_stations) command.Parameters.AddWithValue("?", station);
				if(!ws.end_datetime.Equals("")) command.Parameters.AddWithValue("?", ws.db_end_datetime);
				connection2.Open();
				OdbcDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
				
				while (reader.Read())
				{
					reader.GetValues(odbcResult);
					
					current_cost_str = wmGetCost(odbcResult.GetValue(i_n_dial).ToString(), odbcResult.GetValue(i_p_sec).ToString());
					odbcResult.SetValue(wmFormatCost(current_cost_str),i_cost);

					odbcResult.SetValue(wmxFormatDuration(odbcResult.GetValue(i_p_sec).ToString()),i_d_mmss);
					
					total_cost_dbl += Double.Parse(current_cost_str);
					total_min_long += Int64.Parse(odbcResult.GetValue(i_p_sec).ToString());
					total_calls_long++;
				
					newDt.Rows.Add(odbcResult);
					newDt.AcceptChanges();
								
				}//endwhile
			}//end using connection
			
			wsgct = new WebServiceGroupCostTotal();
			wsgct.total_cost = wmFormatCost(total_cost_dbl.ToString());
			wsgct.total_min = wmxFormatMinutes(total_min_long.ToString());
			wsgct.total_calls = total_calls_long.ToString();
			
			return newDt;
		}//end GetGroupCostDataTable
		
		
		
		
		public DataRow CreateRow(string Text,string Value,DataTable dt)
		{
			// Creates a detached row of the given table with Value in column 0 and Text in column
			// 1; it is not added to the table.
			DataRow dr = dt.NewRow();
			dr[0]=Value;
			dr[1]=Text;
			return dr;
		}
		
		
		
		
		
		
		
		//nonquery
		public int wm_mysql_nquery(string sql)
		{
			int n_rows;
			// Runs the statement text as given on the shared connection and returns the
			// affected-row count.
			OdbcCommand selectCommand = new OdbcCommand(sql, odbcConn);
			selectCommand.CommandTimeout=30; //in seconds
			OdbcDataAdapter da = new OdbcDataAdapter();
			da.SelectCommand = selectCommand;
			odbcConn.Open();
			n_rows = selectCommand.ExecuteNonQuery();
			odbcConn.Close();
			return n_rows;
		}
		
		//nonquery with positional parameters
		private int wm_mysql_nquery_params(string sql, params object[] values)
		{
			int n_rows;
			OdbcCommand command = new OdbcCommand(sql, odbcConn);
			command.CommandTimeout=30; //in seconds
			// Binds each value in order to the ? markers in sql; the caller must supply exactly
			// one value per marker.
			foreach(object value in values)
			{
				command.Parameters.AddWithValue("?", value);
			}
			odbcConn.Open();
			n_rows = command.ExecuteNonQuery();
			odbcConn.Close();
			return n_rows;
		}
		
		//get checkout history
		public string wm_checkout_history()
		{
			// Returns the SQL text without running it.
			string sql = "SELECT g.group_id, g.group_name, gc.cost_period_name, cost_begin_datetime,cost_end_datetime "+
					"FROM group_cost_period gc, smdr_groups g "+
					"WHERE g.group_id = gc.group_id "+
					"AND cost_end_datetime is NOT NULL";
			return sql;
		}
		
		[WebMethod(Description = "Get html ReportLink to GroupCost webpage ",EnableSession = false)]
		public string wmGetReportLink(string group_id, string begin_datetime)
		{
			string tbegin_datetime, reportLink;
			DateTime dtbegin_datetime = DateTime.Parse(begin_datetime);
			// Normalises the begin to yyyy-MM-dd HH:mm:ss, the form that wmGetCostBeginEndDateTime
			// matches against cost_begin_datetime.
			tbegin_datetime = dtbegin_datetime.ToString("u").TrimEnd(new char[]{'Z'});
			reportLink = "<a href=\"cdxrep51.aspx?func=group_cost"+
							"&cost_begin_datetime="+tbegin_datetime+
							"&group_id="+group_id+
							"&submit=view_report\">Ver Reporte</a>";
			return reportLink;
		}



		[WebMethod(Description = "Get html ReportLink to GroupCost webpage ",EnableSession = false)]
		public string wmxGetReportLink(string group_id, string begin_datetime)
		{
			string tbegin_datetime, reportLink;
			DateTime dtbegin_datetime = DateTime.Parse(begin_datetime);
			tbegin_datetime = dtbegin_datetime.ToString("u").TrimEnd(new char[]{'Z'});
			
			wsDatabaseWebService wsdb = new wsDatabaseWebService();
			// The rate-system setting chooses the target page; only the value DTL switches to the
			// alternative page.
			string tariff = wsdb.wmGetSettingValue("cdx_rate_system");
			bool is_dtl = false;
			if(tariff.Equals("DTL"))
			{
				is_dtl = true;
			}
			
			string pagefolder;
			pagefolder = "cdxrep51.aspx";
			if(is_dtl)
			{
				pagefolder = "cdxreq51.aspx";	// DTL
			}
			
			reportLink = "<a href=\""+pagefolder+"?func=group_cost"+
							"&cost_begin_datetime="+tbegin_datetime+
							"&group_id="+group_id+
							"&submit=view_report\">Ver Reporte</a>";
			return reportLink;
		}
		
		
		[WebMethod(Description = "Get history DataTable contents and set result info on DataLabel components ", EnableSession = false)]
		public DataTable wmGetGroupHistoryDataSource(Label label_query_info)
		{
			// The table runs first because it sets wsrdsi, which the label text reads.
			DataTable dt = wmGetGroupHistoryDataTable();
			
			label_query_info.Text = wmGetResultDataSetInfo();
			
			return dt;
		}

		public string wmGetResultDataSetInfo()
		{
			// Throws a NullReferenceException if wmGetGroupHistoryDataTable has not run on this
			// instance.
			string result_dataset_info = "Registros: "+wsrdsi.rows_returned+"<br/>";			
			return result_dataset_info;
		}
		
		
		[WebMethod(Description = "Get history DataTable contents ",EnableSession = false)]
		public DataTable wmGetGroupHistoryDataTable()
		{

			DataTable newDt = new DataTable();
			newDt.Columns.AddRange(new DataColumn[] {
				new DataColumn("group_id", typeof(string)),  
				new DataColumn("begin_datetime", typeof(string)),
				new DataColumn("end_datetime", typeof(string)),	
				new DataColumn("group_name", typeof(string)),	
				new DataColumn("period_name", typeof(string)),	
				new DataColumn("report_link", typeof(string)) });

			long lrows_returned = 0;
 		    // Six slots for five selected columns; slot 5 receives the generated report link.
 		    int count_columns = 6;
 		    
 		    int i_group_id   = 0;
 		    int i_begin_datetime   = 1;
			int i_report_link =5;
 		    
			object[] odbcResult = new object[count_columns];
			
			// Lists only closed periods joined to their group name, with the latest end first.
			string wsmng_group_history_sql = "SELECT g.group_id, cost_begin_datetime, cost_end_datetime, g.group_name, gc.cost_period_name "+
					"FROM group_cost_period gc, smdr_groups g "+
					"WHERE g.group_id = gc.group_id "+
					"AND cost_end_datetime is NOT NULL order by gc.cost_end_datetime desc";
			

			using (OdbcConnection connection = new OdbcConnection(ConnStr))
			using (OdbcCommand command = new OdbcCommand(wsmng_group_history_sql, connection))
			{
				connection.Open();
				OdbcDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
				
				while (reader.Read())
				{
					reader.GetValues(odbcResult);
					
					// The link uses the group id and begin datetime from the row just read.
					odbcResult.SetValue(wmxGetReportLink(odbcResult.GetValue(i_group_id).ToString(), odbcResult.GetValue(i_begin_datetime).ToString()),i_report_link);
									
					lrows_returned++;
				
					newDt.Rows.Add(odbcResult);
					newDt.AcceptChanges();
								
				}//endwhile
			}//end using connection

			// Replaced on each call, so it describes only the latest history query.
			wsrdsi = new WebServiceResultDataSetInfo();
			wsrdsi.rows_returned = lrows_returned.ToString();
			return newDt;
		}//end GetGroupHistoryDataTable







		[WebMethod(Description = "Get group cost early begin datetime ",EnableSession = false)]
		public string wmGetGroupCostMinBeginDateTime(string group_id)
		{
			//get check-in min(begin_datetime)
			string min_begin_datetime = "";
			
			wmInit();//this loads the cost-dt table with g_row and start its values
			//ODBC
			
			string smdr_station_list = wm_get_station_list(group_id);

			string squery;
			// Each station gets its own bound marker, as in the group reports.
			string[] group_stations = smdr_station_list.Split(',');

			squery = "SELECT MIN(begin_datetime) FROM calls "+
					"WHERE station in ("+String.Join(",", Array.ConvertAll(group_stations, s => "?"))+") ";

			OdbcCommand selectCommand = new OdbcCommand(squery,odbcConn);
			selectCommand.CommandTimeout=30; //in seconds
			foreach(string station in group_stations) selectCommand.Parameters.AddWithValue("?", station);
			OdbcDataAdapter da = new OdbcDataAdapter();
			da.SelectCommand = selectCommand;
			odbcConn.Open();
			DataSet ds = new DataSet();
			da.Fill(ds, "begin_datetime");
			odbcConn.Close();
			// MIN yields one row even when no call matches; its NULL then becomes "".
			min_begin_datetime = ds.Tables[0].Rows[0][0].ToString();
		
			return min_begin_datetime;
		}






		public bool wm_validate_checkout_data(WebServiceQueryString qs)
		{
			//returns flag != 0 only if data is not empty
			bool flag = false;
			// All three fields must be non-empty; a null field throws a NullReferenceException
			// instead of returning false.
			if(!qs.group_id.Equals("") && !qs.cost_end_datetime.Equals("") && !qs.cost_begin_datetime.Equals(""))
			{
				flag = true;
			}
			return flag;
		}

		[WebMethod(Description = "Update checkout information on group_cost_period ",EnableSession = false)]
		public string wm_do_checkout(WebServiceQueryString qs)
		{
			//get _GET parameters
			string group_id = qs.group_id;
			string cost_end_datetime = qs.cost_end_datetime;
			string cost_period_name = qs.cost_period_name;
			string update_sql = "";
			string result_str = "";
			int n_rows =0;
			
			
			// Rejected input returns a message and writes nothing.
			if(!wm_validate_checkout_data(qs)) 
			{
				result_str = "Cancelada, los datos no son válidos"; 
				return result_str;
			}//end validation
			
			wsGroupsWebService wsgroups = new wsGroupsWebService();
			string group_name = wsgroups.wm_get_group_name(group_id);
			
			// Closes the group's open period, whose end is NULL, by filling its end and name.
			update_sql = "UPDATE group_cost_period SET cost_end_datetime = ?"+
									",cost_period_name = ?"+
									" WHERE cost_end_datetime is NULL AND group_id = ?";
			
			n_rows = wm_mysql_nquery_params(update_sql, cost_end_datetime, cost_period_name ?? "", group_id);
			// With no open period updated, a closed period is inserted directly from the given
			// begin and end.
			if(n_rows==0)
			{
				result_str = "No existía un check-in para el grupo "+group_name+", se creó un nuevo registro"; 
				wm_mysql_nquery_params("INSERT INTO group_cost_period (group_id, cost_period_name, cost_begin_datetime, cost_end_datetime) VALUES (?, ?, ?, ?)",
						group_id, cost_period_name ?? "", qs.cost_begin_datetime, cost_end_datetime);
			}else{
				result_str = "Se realizó un check-out para el grupo "+group_name; 
			}
			
			
			
			return result_str;
		}


		[WebMethod(Description = "Update checkin information on group_cost_period ",EnableSession = false)]
		public string wm_change_checkin_save(WebServiceQueryString qs)
		{
			//get _GET parameters
			string group_id = qs.group_id;
			string cost_begin_datetime = qs.cost_begin_datetime;
			string none_flag = qs.none_flag;
			string new_cost_begin_datetime = qs.new_cost_begin_datetime;
			string save_sql = "";
			string result_str = "";
			
			int n_rows =0;
			
			// An empty new begin is rejected without any database change.
			if(!new_cost_begin_datetime.Equals(""))
			{
			
				// Any none_flag other than "0" replaces the open period: the open row is deleted
				// here and a new open row inserted below.
				if(!none_flag.Equals("0"))
				{
					//volar el checkin abierto
					save_sql = "delete from group_cost_period "+
							"where cost_end_datetime is NULL and group_id = ?";
					wm_mysql_nquery_params(save_sql, group_id ?? "");
				}//else no hay nada para borrar con ese criterio, ya se han actualizado check-outs sin checkin
			
				
				////actualiza o inserta
				wsGroupsWebService wsgroups = new wsGroupsWebService();
				string group_name = wsgroups.wm_get_group_name(group_id);
				
				if(!none_flag.Equals("0"))
				{
					save_sql = "INSERT INTO group_cost_period (group_id, cost_period_name, cost_begin_datetime) VALUES (" +
							"?,'guestname', ?)";
					// The new open period gets a fixed literal as its name and no end.
					n_rows = wm_mysql_nquery_params(save_sql, group_id ?? "", new_cost_begin_datetime);
					result_str = "Se realizó un check-in para el grupo "+group_name;
				}else{
					// With none_flag "0", the period whose begin equals the old begin has its
					// begin moved.
					save_sql = "UPDATE group_cost_period SET cost_begin_datetime=?" +
							" WHERE group_id = ?"+
							" AND cost_begin_datetime=?";
					n_rows = wm_mysql_nquery_params(save_sql, new_cost_begin_datetime, group_id ?? "", cost_begin_datetime ?? "");
					result_str = "Se actualizó el check-in para el grupo "+group_name;
				}
				
				// Zero affected rows replace the success message with the refusal text; otherwise
				// the message is kept.
				if(n_rows>0)
				{
					//fue afectado al menos un registro
					result_str = result_str; 
				}else{
					result_str = "no permitida, pulse Continuar"; 
				}
			}else{
				result_str = "Cancelada, la fecha de check-in no es válida"; 
			}
			
			return result_str;
		}









		[WebMethod(Description = "Get group cost checkin information ",EnableSession = false)]
		public WebServiceGroupCheckInOut wmGetGroupCostCheckInfo(string group_id)
		{
			//retrieve cost datetimes from group_cost_period
			WebServiceGroupCheckInOut wsrck = new WebServiceGroupCheckInOut();
			// An empty group id returns an empty record with no database access.
			if(!group_id.Equals(""))
			{
				WebServiceQueryString qs;
				qs= new WebServiceQueryString();
				qs.group_id=group_id;
				qs.cost_begin_datetime="";
			
				//retrieve cost begin datetime, if any

				WebServiceGroupCostPeriod ws;
				string cost_begin_datetime = "";
				string cost_end_datetime = "";
				
				// An empty begin selects the group's open period.
				ws = wmGetCostBeginEndDateTime(qs.group_id, qs.cost_begin_datetime);
				cost_begin_datetime = ws.begin_datetime;
				cost_end_datetime = ws.end_datetime;
			

				//console period checkin-checkout datetime
				wsrck = wmGetGroupCostCheckInOutDateTime(cost_begin_datetime,cost_end_datetime);
				
				wsrck.check_period_name = ws.period_name;
			}//end verify empty string group_id
			return wsrck;
		}



		[WebMethod(Description = "Get group cost checkout information ",EnableSession = false)]
		public WebServiceGroupCheckInOut wmGetGroupCostCheckOutInfo(string group_id)
		{
			
			
			//retrieve cost datetimes from group_cost_period
			WebServiceGroupCheckInOut wsrck = new WebServiceGroupCheckInOut();
			// Same flow as wmGetGroupCostCheckInfo: open period, then check-in and check-out with
			// NOW() for an open end.
			if(!group_id.Equals(""))
			{
				WebServiceQueryString qs;
				qs= new WebServiceQueryString();
				qs.group_id=group_id;
				qs.cost_begin_datetime="";
			
				//retrieve cost begin datetime, if any

				WebServiceGroupCostPeriod ws;
				string cost_begin_datetime = "";
				string cost_end_datetime = "";
				
				ws = wmGetCostBeginEndDateTime(qs.group_id, qs.cost_begin_datetime);
				cost_begin_datetime = ws.begin_datetime;
				cost_end_datetime = ws.end_datetime;
			

				//console period checkin-checkout datetime
				wsrck = wmGetGroupCostCheckInOutDateTime(cost_begin_datetime,cost_end_datetime);
				
				wsrck.check_period_name = ws.period_name;
			}//end verify empty string group_id
			return wsrck;
		}
		
		
		
		
		
		//---------------- web services refactoring ---------------
		
		//init wmx
		[WebMethod(Description = "Initialize eXtended CallCosts services ",EnableSession = false)]
		public void wmxInit()
		{	
			// Order matters: the cell prefix, then the default destination tables for kind D, then
			// the prefix table. wmxGetPrefixKind and wmxGetCostByDateTime read all three.
			wsDatabaseWebService dbc = new wsDatabaseWebService();
			//cell prefix
			cell_prefix = wmxGetCellPrefix();

		    // main dt
			wmxReloadDestDataTable("D");
		
			// prefijos dt
			sql = "select prefijo, tipo, selector, accion from prefijos";
			// The query result comes from the database service and has its key set here.
			p_dt=dbc.wmGetQueryResultDataTable(sql);
			// Keyed on prefijo so Rows.Find can take a single string; duplicate prefixes would
			// make setting the key throw.
			p_dt.PrimaryKey = new DataColumn[] { p_dt.Columns["prefijo"] };
			
			sql = "select distinct length(prefijo) as len from prefijos order by len desc";
			// Descending lengths make wmxGetPrefixKind return the longest matching prefix.
			p_dtlen=dbc.wmGetQueryResultDataTable(sql);
			
		}//end wmxInit
		
	
	
		//given a kind, load the required destination table into dest_dt
		[WebMethod(Description = "Reload destination datatables based on kind ", EnableSession = false)]
		public void wmxReloadDestDataTable(string kind)
		{
			wsDatabaseWebService dbc = new wsDatabaseWebService();		    
			
			// Each recognised kind swaps in its own destinos table joined to cargos; an
			// unrecognised kind leaves the previous tables in place.
			if(kind.Equals("D"))
			{
				sql = "select destinos.carac as carac, cargos.cin as cin, cargos.tin as tin, cargos.fin as fin, "+
						"cargos.csn as csn, cargos.tsn as tsn, cargos.fsn as fsn "+
						"from destinos, cargos where destinos.cargo=cargos.cargo";
				// Clear empties the old table object, which the next assignment then replaces with
				// a new query result.
				dest_dt.Clear();
				dest_dt=dbc.wmGetQueryResultDataTable(sql);
				// A carac repeated within the chosen table would make setting the key throw.
				dest_dt.PrimaryKey = new DataColumn[] { dest_dt.Columns["carac"] };
				
				sql = "select distinct length(carac) as len from destinos order by len desc";
				dest_dtlen.Clear();
				dest_dtlen=dbc.wmGetQueryResultDataTable(sql);
			}
			if(kind.Equals("L"))
			{
				sql = "select destinos_loc.carac as carac, cargos.cin as cin, cargos.tin as tin, cargos.fin as fin, "+
						"cargos.csn as csn, cargos.tsn as tsn, cargos.fsn as fsn "+
						"from destinos_loc, cargos where destinos_loc.cargo=cargos.cargo";
				dest_dt.Clear();
				dest_dt=dbc.wmGetQueryResultDataTable(sql);
				dest_dt.PrimaryKey = new DataColumn[] { dest_dt.Columns["carac"] };
				
				sql = "select distinct length(carac) as len from destinos_loc order by len desc";
				dest_dtlen.Clear();
				dest_dtlen=dbc.wmGetQueryResultDataTable(sql);
			}
			if(kind.Equals("N"))
			{
				sql = "select distinct destinos_nac.carac as carac, cargos.cin as cin, cargos.tin as tin, cargos.fin as fin, "+
						"cargos.csn as csn, cargos.tsn as tsn, cargos.fsn as fsn "+
						"from destinos_nac, cargos where destinos_nac.cargo=cargos.cargo and destinos_nac.tipo='a'";
				dest_dt.Clear();
				dest_dt=dbc.wmGetQueryResultDataTable(sql);
				dest_dt.PrimaryKey = new DataColumn[] { dest_dt.Columns["carac"] };
				
				sql = "select distinct length(carac) as len from destinos_nac order by len desc";
				dest_dtlen.Clear();
				dest_dtlen=dbc.wmGetQueryResultDataTable(sql);
			}
			if(kind.Equals("I"))
			{
				sql = "select destinos_int.carac as carac, cargos.cin as cin, cargos.tin as tin, cargos.fin as fin, "+
						"cargos.csn as csn, cargos.tsn as tsn, cargos.fsn as fsn "+
						"from destinos_int, cargos where destinos_int.cargo=cargos.cargo";
				dest_dt.Clear();
				dest_dt=dbc.wmGetQueryResultDataTable(sql);
				dest_dt.PrimaryKey = new DataColumn[] { dest_dt.Columns["carac"] };
				
				sql = "select distinct length(carac) as len from destinos_int order by len desc";
				dest_dtlen.Clear();
				dest_dtlen=dbc.wmGetQueryResultDataTable(sql);
			}
			if(kind.Equals("E"))
			{
				sql = "select destinos_esp.carac as carac, cargos.cin as cin, cargos.tin as tin, cargos.fin as fin, "+
						"cargos.csn as csn, cargos.tsn as tsn, cargos.fsn as fsn "+
						"from destinos_esp, cargos where destinos_esp.cargo=cargos.cargo";
				dest_dt.Clear();
				dest_dt=dbc.wmGetQueryResultDataTable(sql);
				dest_dt.PrimaryKey = new DataColumn[] { dest_dt.Columns["carac"] };
				
				sql = "select distinct length(carac) as len from destinos_esp order by len desc";
				dest_dtlen.Clear();
				dest_dtlen=dbc.wmGetQueryResultDataTable(sql);
			}			
		}//end wmxReloadDestDataTable
	
	
		[WebMethod(Description = "Get prefix kind ", EnableSession = false)]
		public string wmxGetPrefixKind(string number_dialed)
		{
			//LOCAL
			//D (Directo DDD1),
			//L (Local SIN LD_CODE, SIN LDI_CODE, SIN AREA_CODE) 
			
			//CELL-PHONE
			//E  (local celular )	- only 0114 ... or D kind
			//N  (nacional celular - LD_CODE) 	- only 01149 ... or D kind
			
			//INTERNATIONAL 
			//I  (LDI + LD_CODE) 
			//ND (LD_CODE)
			string kind = "";
			
			//all about prefix_kind
			string s_prefix_kind = "";
			
			//prefix dt declarations
			int substr_len = 0;

			// The "@" row, if present, supplies the default kind; without it the default is L.
			string s_defwhat = "@";
			
			DataRow row_fst = null;
			DataRow row_snd;
			
			try{
				// The kind is the first character of tipo; an empty tipo throws inside the try,
				// and the method returns whatever kind it had so far.
				if((row_fst = p_dt.Rows.Find(s_defwhat)) != null)
				{
					s_prefix_kind = row_fst["tipo"].ToString().Substring(0,1);
				}else{
					s_prefix_kind = "L";
				}
	
				kind = s_prefix_kind;
				
				// Probes the longest prefix lengths first and returns on the first hit. With
				// lengths 4 and 2, the first four digits are tried before the first two.
				foreach (DataRow row in p_dtlen.Rows)
				{
					
					substr_len = Int32.Parse(row[0].ToString());

					// A length at or past the number's length is clamped, so short numbers are
					// tried whole instead of throwing.
					if(substr_len >= number_dialed.Length)
					{
						substr_len = number_dialed.Length;
					}

					string[] keys = new string[2];
					keys[0] = number_dialed.Substring(0, substr_len);
					keys[1] = "1";

					if((row_snd=p_dt.Rows.Find(keys[0])) != null)
					{
						kind = row_snd["tipo"].ToString().Substring(0,1);
						return kind;
					}
				}
				
			}catch{
			}
			return kind;
			
		}//end wmxGetPrefixKind()
		



		// find dt row with destinos.carac
		[WebMethod(Description = "Find destination carac ", EnableSession = false)]
		public bool wmxFindDestCarac(string substr)
		{
			bool found = false;
			// Rows.Find uses dest_dt's carac key, so this reflects the kind most recently loaded.
			if(dest_dt.Rows.Find(substr) != null)
			{
				found=true;
			}
			return found;
		}
	
		// originally getCallCost($rowX7, $rowX8, $rowX9, NULL)
		[WebMethod(Description = "Gets call cost based on date, time, trunk_line and carrier ", EnableSession = false)]
		public string wmxGetCostByDateTimeLine(string number_dialed, string duration_seconds, DateTime date_time, string trunk_line)
		{
			string cost = "";
			
			// The base must be set before pricing, because wmxGetRateInfo adds c_base to every
			// cargo it looks up.
			string s_base = wmxGetBaseFromLinea(trunk_line);
			
			//set current base
			c_base = Convert.ToInt32(s_base);

			// Pricing uses the call's own date and time for the band and holiday checks.
			cost = wmxGetCostByDateTime(number_dialed, duration_seconds, date_time);
			
			return cost;
		}//end wmxGetCostByDateTimeLine



		// gets the base from the specified trunk line
		[WebMethod(Description = "Gets cargo base based on line ", EnableSession = false)]
		public string wmxGetBaseFromLinea(string s_linea)
		{
			string s_base = "";
			string squery = "";
			wsDatabaseWebService dbc = new wsDatabaseWebService();
			//get the base from Lineas
			try{
				// The trunk line is bound as a parameter; a line with no row makes ExecuteScalar
				// return null, and the ToString call then throws into the catch.
				squery = "select carriers.base from carriers, lineas where carriers.carrier = lineas.carrier and linea = ?";
				using (OdbcConnection connection = new OdbcConnection(ConnStr))
				using (OdbcCommand command = new OdbcCommand(squery, connection))
				{
					command.CommandTimeout=30; //in seconds
					command.Parameters.AddWithValue("?", s_linea ?? "");
					connection.Open();
					object value = command.ExecuteScalar();
					s_base = value.ToString();
				}
			}catch{
				// Falls back to the carrier base of the "@" line.
				squery = "select carriers.base from carriers, lineas where carriers.carrier = lineas.carrier and linea = '@'";
				s_base = dbc.wmxExecuteScalar(squery);
			}
			
			return s_base;
		}

		// originally getCallCost($rowX7, $rowX8, $rowX9, NULL)
		public string wmxGetCostByDateTime(string number_dialed, string duration_seconds, DateTime date_time)
		{
			// Prices one call. It classifies the number, reloads the destination table for that
			// kind, and strips two leading digits for kind I. It then finds the longest matching
			// carac, tests for the cell-phone surcharge and computes the cost. A call that is not
			// priced is logged with its number. Any exception in the matching step leaves the
			// pattern at "@".
			string cost = "";
			string[] s = new string[2];
			int key_len = 0;

			string pattern = "@";
			
			string myFile = "calc_cost_dest";
			string information = "@";

			
			bool is_cpp = false;		// is a cell phone call?	
			
			//retrieve kind from database
			string prefix_kind = wmxGetPrefixKind(number_dialed);

			// multiple reads from database to search the right pattern
			// get the destination carac that match and leave the foreach loop
			try{
	
				// Re-reads the destination tables from the database for every call priced.
				wmxReloadDestDataTable(prefix_kind);
				
				//remove first two characters if int'l
				if(prefix_kind.Equals("I"))
				{
					// International numbers lose their first two digits before matching, and the
					// shortened number also reaches wmxIsCPP and the log.
					number_dialed = number_dialed.Substring(2);
				}
				
				
				foreach (DataRow row in dest_dtlen.Rows)
				{
					
					key_len = Int32.Parse(row[0].ToString());

					// Clamped as in wmxGetPrefixKind, so numbers shorter than the longest carac
					// are still matched.
					if(key_len >= number_dialed.Length)
					{
						key_len = number_dialed.Length;
					}
					
					s[0] = number_dialed.Substring(0, key_len);
					s[1] = "1";
					
					// The first hit is the longest matching carac, because dest_dtlen is in
					// descending order.
					if(wmxFindDestCarac(s[0]))
					{
						pattern = s[0];
						break;
					}
				}
			}
			catch
			{
			}
			
			// When no carac matched, the pattern is still "@" at this point.
			is_cpp = wmxIsCPP(number_dialed, pattern, prefix_kind);
			
			
			cost = wmxGetCostByPattern(pattern, duration_seconds, date_time, prefix_kind, is_cpp);
			
			// "0.00" is the exact text wmxGetCostByPattern returns when a destination or rate row
			// is missing. Zero costs computed in other ways, such as "0.0", are not logged.
			if(cost.Equals("0.00"))
			{
				wsDatabaseWebService dbc = new wsDatabaseWebService();
				information = number_dialed+"|no configurado";
				dbc.wmxWriteLog(myFile, information);
			}
			
			return cost;
		}
		
		// gets cpp charge (cargo)
		public string wmxGetCargoCPP(string s_cargo)
		{
			int cargo_cpp = 0;
			// An empty or "@" cargo counts as 0, so the result is "60"; a cargo of 12 gives "72".
			if(! s_cargo.Equals("") && ! s_cargo.Equals("@") && s_cargo != null)
			{
				cargo_cpp = Convert.ToInt32(s_cargo);
			}
			cargo_cpp = cargo_cpp + 60;
			return cargo_cpp.ToString();
		}
		
		// originally ccCELU2()
		public bool wmxIsCPP(string number_dialed, string pattern, string kind)
		{
			// Kind E counts as a cell-phone call when the matched pattern itself equals
			// cell_prefix. Kind N counts when the digits right after the pattern begin with it.
			// Example: with cell_prefix 9, pattern 341 and number 3419123, the remainder 9123
			// starts with 9, so a kind N call is true.
			bool res = false;
			int pattern_len = pattern.Length;
			string s_substr="";
			string s_substr_cpp="";
			
			// If the pattern is longer than the number, the remainder stays empty.
			if(pattern_len <= number_dialed.Length)
			{
				s_substr = number_dialed.Substring(pattern_len);
			}
			

			if(s_substr.Length >= cell_prefix.Length)
			{
				s_substr_cpp = s_substr.Substring(0,cell_prefix.Length);
			}
			
			
			if(pattern.Equals(cell_prefix) && kind.Equals("E"))
			{
				res =  true;
			}
			if(s_substr_cpp.Equals(cell_prefix) && kind.Equals("N"))
			{
				res =  true;
			}			
			
			return res;
		}




		
		// performs the final cost calculations
		public string wmxGetCostByPattern(string pat, string duration_seconds, DateTime date_time, string kind, bool is_cpp)
	  {			
			
			// Computes the base charge from the destination's rate row, then adds a second charge
			// for cell-phone calls. Example: cin 0.30 for tin 60, csn 0.20 per tsn 60, fsn 10, and
			// a 130 s call. That gives 0.30, then one full block of 0.20, then 10 s priced by
			// fraction at 0.0333, for a total near 0.5333.
			string[] s= new String[2];
			// Returned unchanged when the destination or rate row is missing, which is the text
			// wmxGetCostByDateTime checks before logging.
			string cost = "0.00";
			string cost_cel  = "0.00";
			double the_cost = 0.0;
			double the_cost_cel = 0.0;
			double the_min = 0.0;
			int n_sec = 0;
			
			//rate charge col field definition			
			string s_charge_in = "";
			string s_seconds_in = "";
			string s_charge_out = "";
			string s_seconds_out = "";
			string s_fraction = "";
			
			string s_charge_cmin = "";
			string s_seconds_cmin = "";
			
			string s_cargo = "";
			string s_band = "";
			
			string s_cargo_cpp = "";
			// set keys
			s[0] = pat;
			s[1] = "1";
	
	
	
			//-------- GetRateCells by rate, not by CPP, and until the end ------------
			////get dest row
			DataRow o_row = dest_dt.Rows.Find(s[0]);	//destinos table
			// Looks in the table loaded for this kind, so pattern "@" returns "0.00" unless "@" is
			// itself a carac there.
			if(o_row == null)
			{	//carrier charge not found, maintenance needed
				//let it return 0.00 cost, otherwise could return error information
				return cost;
			}
			////get cargo data and return cost
			DataRow o_cols = wmxGetRateInfo(s[0],kind);		//cargos table
			if(o_cols == null)
			{	//carrier charge not found, maintenance needed
				//let it return 0.00 cost, otherwise could return error information
				return cost;
			}
			
			s_cargo = o_cols["cargo"].ToString();
			
			// Kind D always uses band 0; other kinds take the band from the destination row.
			if(kind.Equals("D"))
			{
				s_band = "0";
			}else{
				s_band = o_cols["banda"].ToString();
			}
			
			// #******************************************
			// # calcular costo cpp, usa tarifa caso D, CPP
			// #******************************************
			if(is_cpp){
				//as it is CPP, it should uses tarifa caso D to add it with the cpp cost.
				s_cargo_cpp = wmxGetCargoCPP(s_cargo);
			}//end cpp cost
	
			
			//if tbh is reducida, get diurna values
			bool is_tariff_reducida = wmxGetBandInfo(date_time, s_band);
			
			// Full-rate and reduced-rate rows use different charge columns; the minimum-charge
			// columns are shared.
			if(!is_tariff_reducida)
			{
				////full
				s_charge_in = o_cols["cin"].ToString();
				s_seconds_in = o_cols["tin"].ToString();
				s_charge_out = o_cols["csn"].ToString();
				s_seconds_out = o_cols["tsn"].ToString();
				s_fraction = o_cols["fsn"].ToString();
																
				s_charge_cmin = o_cols["cmin"].ToString();
				s_seconds_cmin = o_cols["tmin"].ToString();
				
			}else{
				////reduced time
				s_charge_in = o_cols["cir"].ToString();
				s_seconds_in = o_cols["tir"].ToString();
				s_charge_out = o_cols["csr"].ToString();
				s_seconds_out = o_cols["tsr"].ToString();
				s_fraction = o_cols["fsr"].ToString();
				
				s_charge_cmin = o_cols["cmin"].ToString();
				s_seconds_cmin = o_cols["tmin"].ToString();
			}
			
			// The minimum charge applies after the normal calculation.
			the_min = Double.Parse(s_charge_cmin);
			
			// Calls no longer than tmin seconds are charged nothing; this is applied after the
			// minimum, so it overrides it.
			int secs_ignore = Int32.Parse(s_seconds_cmin);
			
			
			// A call within the opening block pays only cin, returned as stored text.
			if(Int32.Parse(duration_seconds) <= Int32.Parse(s_seconds_in))				
			{
				cost = s_charge_in;
			}else{
				//n_in = time needed on tariff system to start cost calculation
				the_cost = Double.Parse(s_charge_in);
				n_sec = Int32.Parse(duration_seconds);
				n_sec -= Int32.Parse(s_seconds_in);

				//the_cost contains cin
				while(n_sec > 0)
				{
					// Whole csn blocks are charged while at least tsn seconds remain; the rest is
					// priced in fractions.
					if(n_sec >= Int32.Parse(s_seconds_out))
					{
						the_cost += Double.Parse(s_charge_out);
						n_sec -= Int32.Parse(s_seconds_out);
					}else{
						//fraction calc
						the_cost += wmxCalcCostFrac(n_sec, Double.Parse(s_charge_out), Int32.Parse(s_seconds_out), Int32.Parse(s_fraction));
						n_sec = 0;
					}
				}
				cost = the_cost.ToString();
			}//end normal cost		
			

			// Parses back the text from either branch so it can be compared with the minimum.
			the_cost = Double.Parse(cost);
			if(the_cost < the_min)
			{
				cost = s_charge_cmin;
			}
			

			// Produces "0.0", which the "0.00" check in wmxGetCostByDateTime does not match, so
			// ignored calls are not logged.
			if(Int32.Parse(duration_seconds) <= secs_ignore)
			{
				cost = "0.0";
			}
			
			
			///////// CPP? - get cost ////////////////
			//It is a cell phone call
			//Then get another cost (Tarifa Caso D) and add it to the previous
			//EL CPP admite LD sin SP
			if(is_cpp){
				//s_cargo has cargo_g, s_cargo_cpp has cargo_cpp
			
				DataRow o_cols_cpp =wmxGetRateInfoCPP(s_cargo_cpp);
				
				// Without a surcharge row, the call is logged and returns the base cost alone.
				if(o_cols_cpp == null)
				{
					string myFile2 = "get_rate_cpp";
					string info2 = "No existe el cargo "+s_cargo_cpp+" |"+s[0];
					wsDatabaseWebService dbc2 = new wsDatabaseWebService();
					dbc2.wmxWriteLog(myFile2, info2);
					return cost;
				}			
				
				//if tbh is reducida, get diurna values
				if(!is_tariff_reducida)
				{
					////full				
					s_charge_in = o_cols_cpp["cin"].ToString();
					s_seconds_in = o_cols_cpp["tin"].ToString();
					s_charge_out = o_cols_cpp["csn"].ToString();
					s_seconds_out = o_cols_cpp["tsn"].ToString();
					s_fraction = o_cols_cpp["fsn"].ToString();
					
					s_charge_cmin = o_cols_cpp["cmin"].ToString();
					s_seconds_cmin = o_cols_cpp["tmin"].ToString();
					
				}else{
					////reduced time				
					s_charge_in = o_cols_cpp["cir"].ToString();
					s_seconds_in = o_cols_cpp["tir"].ToString();
					s_charge_out = o_cols_cpp["csr"].ToString();
					s_seconds_out = o_cols_cpp["tsr"].ToString();
					s_fraction = o_cols_cpp["fsr"].ToString();
					
					s_charge_cmin = o_cols_cpp["cmin"].ToString();
					s_seconds_cmin = o_cols_cpp["tmin"].ToString();
				}
				
				/////******* CALC COST
				
				the_min = Double.Parse(s_charge_cmin);
				// The surcharge uses its own opening block, fractions, minimum and ignore
				// threshold, computed exactly like the base cost.
				secs_ignore = Int32.Parse(s_seconds_cmin);
				
												
				if(Int32.Parse(duration_seconds) <= Int32.Parse(s_seconds_in))				
				{
					cost_cel = s_charge_in;
				}else{
					//n_in = time needed on tariff system to start cost calculation
					the_cost_cel = Double.Parse(s_charge_in);
					n_sec = Int32.Parse(duration_seconds);
					n_sec -= Int32.Parse(s_seconds_in);
					
					//the_cost contains cin
					while(n_sec > 0)
					{
						if(n_sec >= Int32.Parse(s_seconds_out))
						{
							the_cost_cel += Double.Parse(s_charge_out);
							n_sec -= Int32.Parse(s_seconds_out);
						}else{
							//fraction calc
							the_cost_cel += wmxCalcCostFrac(n_sec, Double.Parse(s_charge_out), Int32.Parse(s_seconds_out), Int32.Parse(s_fraction));
							n_sec = 0;
						}
					}
					
					cost_cel = the_cost_cel.ToString();
				}//end normal cost		
				
				
				the_cost_cel = Double.Parse(cost_cel);
				if(the_cost_cel < the_min)
				{
					cost_cel = s_charge_cmin;
				}
				
				// A short call zeroes the surcharge too; the surcharge is then added to the base
				// cost.
				if(Int32.Parse(duration_seconds) <= secs_ignore)
				{
					cost_cel = "0.0";
				}
				
				
				/////// small join //////
				
				cost  = (Double.Parse(cost) + Double.Parse(cost_cel)).ToString();
				
				
			}//end if CPP
			
		  	// The result is stored text, as with cin or the minimum, or double.ToString output, so
		  	// its format varies.
		  	return cost;
		}//end wmxGetCostByPattern()
		
	
	// equiv to calcFracCost()
	// returns fracc cost
	public double wmxCalcCostFrac(int _duration_seconds, double csn, int tsn, int fsn)
	{
		// Prices leftover seconds in units of fsn seconds at the pro-rata rate of csn per tsn,
		// rounding the unit count up. Example: 25 s with csn 0.60, tsn 60 and fsn 10 gives
		// ceil(2.5) = 3 units at 0.10, so 0.30.
		double frac_cost = 0.0;
		double cst = 0.0;
		double uni = 0.0;
		
		//redondeo hacia arriba duration sec / fraction
		uni = Math.Ceiling((Convert.ToDouble(_duration_seconds)) / (Convert.ToDouble(fsn)));
	
		//csn (costo de peajes) / tsn (tiempo de peajes) * fsn (tiempo de fraccion))
		cst = (Convert.ToDouble(fsn) / Convert.ToDouble(tsn)) * csn;
		
		//redondeando multiplica el costo del peaje por 1 dependiendo de la siguiente fraccion
		frac_cost = cst * uni;

		return frac_cost;	
	}//end wmxCalcCostFrac
	
	
	
	// returns true / false (tbh reducida is rtariff)
	// tbh = tasa de bloque horario
	public bool wmxGetBandInfo(DateTime date_time, string s_band)
	{
		// Returns true only when a bandas row for this band, day kind and time has tipo R; with no
		// row the full rate applies.
		bool is_tariff = false;
		int kday = wmxGetDayKind(date_time);

		System.TimeSpan tstime;
		tstime = date_time.TimeOfDay;		//current_time
		
		// TimeSpan text is hh:mm:ss with two-digit hours, plus a fractional part if the time has
		// sub-second ticks; the SQL compares it as text against desde and hasta.
		string s_time = tstime.ToString();	//"8:10:54"
		
		string w_kind = "";
		
		switch(kday)
		{
			case 0: //laboral
				w_kind = "L";
				break;
			case 1: //sabado
				w_kind = "S";
				break;
			case 2: //domingo & feriado
				w_kind = "D";
				break;
			default:
				w_kind = "L";
				break;
		}
		
		string squery;
		string t_band = "";
		//DB
		squery = "select tipo from bandas where tbh = '"+s_band+"' and aplica = '"+w_kind+"' and desde <= '"+s_time+"' and hasta > '"+s_time+"'";
		wsDatabaseWebService dbc = new wsDatabaseWebService();
		
		DataTable dt_db;
		
		dt_db = dbc.wmGetQueryResultDataTable(squery);

		if(dt_db.Rows.Count>0)
		{
			t_band = dt_db.Rows[0]["tipo"].ToString();
			
			if(t_band.Equals("R"))
			{
				is_tariff = true;	// reducida		
			}
		}
		
		return is_tariff;
		
	}//end wmxGetBandInfo
	
	
	
	// week_day = number(domingo: 0 ... sabado: 6, lunes: 1 ... viernes: 5)
	// return 0 (laboral) / 1 (sabado) / 2 (domingo o feriado)
	public int wmxGetDayKind(DateTime date_time)
	{
		// Weekdays give 0, Saturday 1 and Sunday 2; a holiday then overrides the result with 2.
		int return_value = 0;
		
		DayOfWeek dayOfWeek = date_time.DayOfWeek;
		
		
		// An enum's GetHashCode returns its underlying value, so it matches the cast DayOfWeek
		// values.
		switch ( dayOfWeek.GetHashCode() )	
		{
			   case (int)DayOfWeek.Sunday    :	//0
			       return_value = 2;
			   break;
			   case (int) DayOfWeek.Saturday : 	//6
			       return_value = 1;	//sat
			   break;
			   case (int) DayOfWeek.Monday   :	//1
			   case (int) DayOfWeek.Tuesday  :	//2
			   case (int) DayOfWeek.Wednesday:	//3
			   case (int) DayOfWeek.Thursday :	//4
			   case (int) DayOfWeek.Friday   :	//5
			       return_value = 0;  //is a working day
			   break;			   
		}
		
		//check if it is a holiday
		if(wmxIsHoliday(date_time))	
		{
			return_value = 2;
		}
	
		return return_value;
	}//end wmxGetDayKind
	
	
	
	
	
	// check if date_time is a holiday
	// regresa true o false
	public bool wmxIsHoliday(DateTime date_time)
	{	
			bool is_holiday = false;
			string dd, mm;
			// Day and month are padded to two digits, and no year is used, so a feriados row
			// applies every year.
			dd = date_time.Day.ToString().PadLeft(2, '0');
			mm = date_time.Month.ToString().PadLeft(2, '0');
			
			string squery = "select activo from feriados where dd = '"+dd+"' and mm = '"+mm+"'";

			wsDatabaseWebService dbc = new wsDatabaseWebService();
			DataTable dt_db = dbc.wmGetQueryResultDataTable(squery);
			
			string info = "";
			if(dt_db.Rows.Count>0)
			{
				info = dt_db.Rows[0]["activo"].ToString();
				// Only an activo value of 1 marks the date as a holiday.
				if(info.Equals("1"))
				{
					is_holiday = true;
				}
			}
			
			return is_holiday;
	}//end wmxIsHoliday
	
	
	// gets cell phone prefix from destinos_esp
	public string wmxGetCellPrefix()
	{
		string cpref = "";
		
		try
		{
			string squery;
			squery = "select carac from destinos_esp where tipo='C'";
			wsDatabaseWebService dbc = new wsDatabaseWebService();
			// Failure is logged and the prefix stays empty.
			cpref = dbc.wmxExecuteScalar(squery);
		}
		catch
		{
			string myFile2 = "get_cell_prefix";
			string info2 = "No existe un destino_esp tipo='C'";
			wsDatabaseWebService dbc2 = new wsDatabaseWebService();
			dbc2.wmxWriteLog(myFile2, info2);
		}
		return cpref;
	}//end wmxGetCellPrefix

	
	// originally getCargoInfo()
	// finds cargo in dest tables by carac and kind, and returns cargo nbr.
	public string wmxGetCargoInfo(string carac,string kind)
	{
		//kindD-->destinos
		//kindL -->destinos_loc
		//kindN -->destinos_nac
		//kindI -->destinos_int
		//kindE -->destinos_esp
		string cargo = "0";
		
		// The kind selects the destinos table to search; D and any unrecognised kind use destinos,
		// and N also requires tipo 'a'. Any exception leaves the cargo at "0".
		try
		{
			string squery;
			squery = "select cargo from destinos where carac = '"+carac+"'";
			if(kind.Equals("L"))
			{
				squery = "select cargo from destinos_loc where carac = '"+carac+"'";
			}
			if(kind.Equals("N"))
			{
				squery = "select cargo from destinos_nac where carac = '"+carac+"' and tipo='a'";
			}
			if(kind.Equals("I"))
			{
				squery = "select cargo from destinos_int where carac = '"+carac+"'";
			}
			if(kind.Equals("E"))
			{
				squery = "select cargo from destinos_esp where carac = '"+carac+"'";
			}

			wsDatabaseWebService dbc = new wsDatabaseWebService();
			cargo = dbc.wmxExecuteScalar(squery);

		
		}catch{
			//not found carac, use default value 0
		}
		
		return cargo;
	}//end wmxGetCargoInfo



	//returns a row with used part (carac=primary key)
	//returns full rates containing none charges also
	public DataRow wmxGetRateInfo(string carac,string kind)
	{
		// Looks up the destination's cargo and adds c_base, then joins the destination with that
		// cargos row. For example, cargo 5 with base 100 reads cargo 105. A missing row is logged
		// and null returned.
		DataRow o_cols = null;
		
		// obtengo cargo y sus componentes respecto del numero marcada
		
		string cargo = wmxGetCargoInfo(carac, kind);

		//default value 0 require base
		if(cargo.Equals("@"))
		{
			cargo = "0";
		}
		
		// Runs outside the try, so a non-numeric cargo throws to the caller.
		int icargo = Convert.ToInt32(cargo) + c_base;
		cargo = icargo.ToString();

		// get cost from other table (distance rate tables)

		try{
			string query;
			query = "select destinos.carac, cargos.cargo, destinos.banda, cargos.cin, cargos.tin, cargos.fin, "+
				"cargos.cir, cargos.tir, cargos.fir, cargos.csn, cargos.tsn, cargos.fsn, cargos.csr, cargos.tsr, cargos.fsr, cargos.cmin, cargos.tmin, "+
				"cargos.modo "+
				"from destinos, cargos where cargos.cargo = '"+cargo+"' and destinos.carac = '"+carac+"'";
			
			if(kind.Equals("L"))
			{
				query ="select destinos_loc.carac, cargos.cargo, destinos_loc.banda, cargos.cin, cargos.tin, cargos.fin, "+
					"cargos.cir, cargos.tir, cargos.fir, cargos.csn, cargos.tsn, cargos.fsn, cargos.csr, cargos.tsr, cargos.fsr, cargos.cmin, cargos.tmin, "+
					"cargos.modo "+
					"from destinos_loc, cargos where cargos.cargo = '"+cargo+"' and destinos_loc.carac = '"+carac+"'";
			}
			if(kind.Equals("N"))
			{
				query ="select destinos_nac.carac, cargos.cargo, destinos_nac.banda, cargos.cin, cargos.tin, cargos.fin, "+
					"cargos.cir, cargos.tir, cargos.fir, cargos.csn, cargos.tsn, cargos.fsn, cargos.csr, cargos.tsr, cargos.fsr, cargos.cmin, cargos.tmin, "+
					"cargos.modo "+
					"from destinos_nac, cargos where cargos.cargo = '"+cargo+"' and destinos_nac.carac = '"+carac+"' and destinos_nac.tipo='a'";
			}
			if(kind.Equals("I"))
			{
				query ="select destinos_int.carac, cargos.cargo, destinos_int.banda, cargos.cin, cargos.tin, cargos.fin, "+
					"cargos.cir, cargos.tir, cargos.fir, cargos.csn, cargos.tsn, cargos.fsn, cargos.csr, cargos.tsr, cargos.fsr, cargos.cmin, cargos.tmin, "+
					"cargos.modo "+
					"from destinos_int, cargos where cargos.cargo = '"+cargo+"' and destinos_int.carac = '"+carac+"'";
			}
			if(kind.Equals("E"))
			{
				query ="select destinos_esp.carac, cargos.cargo, destinos_esp.banda, cargos.cin, cargos.tin, cargos.fin, "+
					"cargos.cir, cargos.tir, cargos.fir, cargos.csn, cargos.tsn, cargos.fsn, cargos.csr, cargos.tsr, cargos.fsr, cargos.cmin, cargos.tmin, "+
					"cargos.modo "+
					"from destinos_esp, cargos where cargos.cargo = '"+cargo+"' and destinos_esp.carac = '"+carac+"'";
			}			
			wsDatabaseWebService dbc = new wsDatabaseWebService();
			DataTable dt = dbc.wmGetQueryResultDataTable(query);
			// An empty result makes Rows[0] throw, which the catch turns into a log entry and a
			// null return.
			o_cols = dt.Rows[0];
			
		}catch{
			///////not found cargo, default 0
			string myFile2 = "get_rate_info";
			string info2 = "No existe el cargo "+cargo+" |c_base:"+c_base;
			wsDatabaseWebService dbc2 = new wsDatabaseWebService();
			dbc2.wmxWriteLog(myFile2, info2);
		}
		return o_cols;
	}//end wmxGetRateInfo
	
	// originally getCargoInfoCelu()
	// gets the cells charge for the specified car.
	public DataRow wmxGetRateInfoCPP(string s_cargo_cpp)
	{
		DataRow o_cols = null;	
		try{
			string squery;
			// Returns the whole cargos row, or null when none exists or the query fails.
			squery = "select * from cargos where cargo = '"+s_cargo_cpp+"'";
			wsDatabaseWebService dbc = new wsDatabaseWebService();
			DataTable dt = dbc.wmGetQueryResultDataTable(squery);
			o_cols = dt.Rows[0];

		}catch{
		}
		return o_cols;
	}//end wmxGetRateInfoCPP


		
		
		[WebMethod(Description = "Get DataTable contents and set DataLabel components",EnableSession = false)]
		public WebServiceGroupCostTotal wmxGetTotalCostByAccountByStation(WebServiceQueryString qs)
		{
			// Runs the report only for its side effect on wsgct; the table itself is discarded.
			DataTable dt = wmxGetCostByAccountDataTable(qs);
			
			return wsgct;
		}
		
		
		
		[WebMethod(Description = "Get DataTable contents and set DataLabel components",EnableSession = false)]
		public DataTable wmxGetCostByAccountDataSource(WebServiceQueryString qs, Label label_station_info, Label label_check_info, Label label_total_info)
		{
			// Builds the table first so the total label can read the new wsgct.
			DataTable dt = wmxGetCostByAccountDataTable(qs);

			//display cost and checkin-checkout information
			wmSetDataOnLabelComponents2(qs, label_station_info, label_total_info);
			
			return dt;
		}
		
		
		
		/// <summary>
		/// Same filters and buffer layout as wmGetCostByAccountDataTable without the group option,
		/// but slot 4 holds trunk_line. Each row is priced with the wmx path using its date, time
		/// and line. Minutes are summed from seconds and rounded up. wmxInit runs at the start.
		/// </summary>
		[WebMethod(Description = "Get cost by account datatable from database query",EnableSession = false)]
		public DataTable wmxGetCostByAccountDataTable(WebServiceQueryString qs)
		{
		    string tstart_date = "";
			string tend_date   = "";	
			string taccno      = "";
			string tstation    = "";
			string ttype       = "";
			string torderby    = "";
			string query       = "";

			DataTable newDt = new DataTable();
			newDt.Columns.AddRange(new DataColumn[] {
				new DataColumn("begin_date", typeof(string)),  
				new DataColumn("begin_time", typeof(string)),
				new DataColumn("end_time", typeof(string)),  
				new DataColumn("number_dialed", typeof(string)),  
				new DataColumn("trunk_line", typeof(string)),  
				new DataColumn("duration_seconds", typeof(string)),
				new DataColumn("account_number", typeof(string)),  
				new DataColumn("cost", typeof(string)),  
				new DataColumn("call_type", typeof(string)),  
				new DataColumn("duration_mmss", typeof(string)) });
 		    
 		    
 		    
			string current_cost_str="";
			double total_cost_dbl=0.0;	//total cost
			long total_min_long=0;	//total duration_minutes
			long total_calls_long=0;  //total calls
			int i_begin_date = 0;
			int i_begin_time = 1;
			int i_n_dial = 3;	//odbc result set define dialed
			// Slot 4 now carries the trunk line used to pick the carrier base.
			int i_t_line  = 4;
			int i_p_sec = 5;	//odbc result set define																	
			int i_cost  = 7;  //odbc result set define
																
			int i_d_mmss = 9; 
			int count_columns = newDt.Columns.Count;	
			
			// Loads the prefix table and cell prefix; the destination tables are reloaded per call
			// during pricing.
			wmxInit();

			object[] odbcResult = new object[count_columns];
			
			string whereClause = "";		
			string orderClause = "";
			string addClause   = "";
			List<object> whereValues = new List<object>();
			
			// start_date
			tstart_date = qs.start_date;
			if(!tstart_date.Equals(""))
			{
				DateTime dtstart_date = DateTime.Parse(tstart_date);
				tstart_date = dtstart_date.Year+"/"+dtstart_date.Month+"/"+dtstart_date.Day;
				addClause = "begin_date>='"+tstart_date+"' ";
				whereClause = addToWhereClause(whereClause, addClause);
			}

		
			
			tend_date = qs.end_date;
			if(!tend_date.Equals(""))
			{	
				DateTime dtend_date = DateTime.Parse(tend_date);
				tend_date = dtend_date.Year+"/"+dtend_date.Month+"/"+dtend_date.Day;
				addClause = "begin_date<='"+tend_date+"' ";
				whereClause = addToWhereClause(whereClause, addClause);
			}
			
			
			taccno = qs.account_number;
			if(!taccno.Equals(""))
			{
				addClause = "account_number =? ";
				whereValues.Add(taccno);
				whereClause = addToWhereClause(whereClause, addClause);
			}
			
			tstation = qs.station;
			// Without a station, only rows with an empty station are included.
			if(!tstation.Equals(""))
			{
				addClause = "station =? ";
				whereValues.Add(tstation);
				whereClause = addToWhereClause(whereClause, addClause);
			}else{
				addClause = "station ='' ";
				whereClause = addToWhereClause(whereClause, addClause);
			}
			
			
			ttype = "OB";
			addClause = "call_type ='"+ttype+"' ";
			whereClause = addToWhereClause(whereClause, addClause);

						
			torderby = qs.sort_by;
			if(!torderby.Equals(""))
			{
				orderClause = torderby;
			}
			
			if(!orderClause.Equals(""))
			{
				orderClause = getOrderByClause(orderClause);
			}else{
				orderClause = "ORDER BY begin_datetime DESC ";
			}
			
			
			if(!whereClause.Equals(""))
			{
				whereClause = "WHERE " + whereClause;
			}
			
			// Column order fixes the slot indexes above; call_type lands in slot 8 and station in
			// slot 7, which is then overwritten with the cost.
			query = "SELECT CAST(DATE_FORMAT(begin_date,'%d/%m/%Y') AS CHAR) begin_date,CAST(DATE_FORMAT(begin_datetime,'%T') AS CHAR) begin_time,CAST(DATE_FORMAT(end_datetime,'%T') AS CHAR) end_time,number_dialed,trunk_line,duration_seconds,account_number,station,call_type FROM calls "+whereClause+orderClause;
			
			using (OdbcConnection connection2 = new OdbcConnection(ConnStr))
			using (OdbcCommand command = new OdbcCommand(query, connection2))
			{
				foreach(object value in whereValues)
				{
					command.Parameters.AddWithValue("?", value);
				}
				connection2.Open();
				OdbcDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
				
				while (reader.Read())
				{
					reader.GetValues(odbcResult);
					
					// The row's formatted date and time are passed on as the DateTime that drives
					// the band and holiday lookups.
					wsDateTime wsdt = new wsDateTime(odbcResult.GetValue(i_begin_date).ToString(),odbcResult.GetValue(i_begin_time).ToString());
					// The trunk line sets c_base before this row's price is computed.
					current_cost_str = wmxGetCostByDateTimeLine(odbcResult.GetValue(i_n_dial).ToString(), odbcResult.GetValue(i_p_sec).ToString(), wsdt.datetime , odbcResult.GetValue(i_t_line).ToString());
					odbcResult.SetValue(wmFormatCost(current_cost_str),i_cost);

					odbcResult.SetValue(wmxFormatDuration(odbcResult.GetValue(i_p_sec).ToString()),i_d_mmss);
					
					total_cost_dbl += Double.Parse(current_cost_str);
					total_min_long += Int64.Parse(odbcResult.GetValue(i_p_sec).ToString());
					total_calls_long++; 
				
					newDt.Rows.Add(odbcResult);
					newDt.AcceptChanges();
				
				}//endwhile
				
				// Closes explicitly before the using block ends; the dispose that follows is
				// harmless.
				connection2.Close();
				
			}//endusing
			
			// Totals stored for later label and total methods on this instance.
			wsgct = new WebServiceGroupCostTotal();
			wsgct.total_cost = wmFormatCost(total_cost_dbl.ToString());
			wsgct.total_min = wmxFormatMinutes(total_min_long.ToString());
			wsgct.total_calls = total_calls_long.ToString();
			
			return newDt;
		}
		
		
		
		[WebMethod(Description = "Get DataTable contents and set DataLabel components",EnableSession = false)]
		public DataTable wmxGetGroupCostDataSource(WebServiceQueryString qs, Label label_group_info, Label label_check_info, Label label_total_info)
		{
			DataTable dt = wmxGetGroupCostDataTable(qs);

			//display cost and checkin-checkout information
			wmSetDataOnLabelComponents(qs, label_group_info, label_check_info, label_total_info);
			
			return dt;
		}
		
		
		/// <summary>
		/// Same period logic as wmGetGroupCostDataTable, but the buffer carries trunk_line instead
		/// of duration_minutes and rows are priced with the wmx path.
		/// </summary>
		[WebMethod(Description = "Get DataTable with group cost information",EnableSession = false)]
		public DataTable wmxGetGroupCostDataTable(WebServiceQueryString qs)
		{
			string current_cost_str = "";
			double total_cost_dbl=0.0;				//total cost
			long total_min_long=0;						//total duration_minutes
			long total_calls_long=0;					//total calls
			int i_begin_date = 0;
			int i_begin_time = 1;
			int i_n_dial = 3;													//odbc result set define
			int i_t_line  = 4;
			int i_p_sec = 5;													//odbc result set define
			int i_cost  = 8;													//odbc result set define
			int i_d_mmss = 10;


			
			DataTable newDt = new DataTable();
			newDt.Columns.AddRange(new DataColumn[] {
				new DataColumn("begin_date", typeof(string)),  
				new DataColumn("begin_time", typeof(string)),
				new DataColumn("end_time", typeof(string)),	
				new DataColumn("number_dialed", typeof(string)),	
				new DataColumn("trunk_line", typeof(string)),
				new DataColumn("duration_seconds", typeof(string)),	
				new DataColumn("account_number", typeof(string)),
				new DataColumn("station", typeof(string)),				
				new DataColumn("cost", typeof(string)),
				new DataColumn("call_type", typeof(string)),
				new DataColumn("duration_mmss", typeof(string)) });
 		    
 		    int count_columns = newDt.Columns.Count;
 		    
 		    
 		    wmxInit();// this loads the cost-dt table with g_row and start its values
		
			//querys
			object[] odbcResult = new object[count_columns];
			
			string smdr_station_list;
			
			//retrieve cost begin datetime, if any
			WebServiceGroupCostPeriod ws;
			string cost_begin_datetime = "";
			string cost_end_datetime = "";
			
			smdr_station_list = wm_get_station_list(qs.group_id);

			// The requested or open period gives the bounds used in the WHERE clause below.
			ws = wmGetCostBeginEndDateTime(qs.group_id, qs.cost_begin_datetime);
			cost_begin_datetime = ws.begin_datetime;
			cost_end_datetime = ws.end_datetime;
			
			//check if previous checkout exists to set new datetime periods
			WebServiceGroupCostPeriod wsco; //cost checkout
			// A closed period ending at this begin changes only the displayed check-in and
			// check-out and the begin-filter test.
			wsco = wmGetCostCheckOutDateTime(qs.group_id, ws.db_begin_datetime);
			if(!wsco.begin_datetime.Equals(""))
			{
				cost_begin_datetime = wsco.begin_datetime;
				cost_end_datetime = wsco.end_datetime;
			}
			
			//get checkin in wsgcio got from view (display) and 
			wsgcio = wmGetGroupCostCheckInOutDateTime(cost_begin_datetime,cost_end_datetime);
			
			string[] group_stations = smdr_station_list.Split(',');
			// Starts with a complete WHERE clause, so later fragments are appended directly.
			string whereClause = "WHERE station in ("+String.Join(",", Array.ConvertAll(group_stations, s => "?"))+") AND call_type ='OB' ";
			if(!cost_begin_datetime.Equals(""))
			{
				whereClause = whereClause + " AND begin_datetime > '"+ws.db_begin_datetime+"' ";
			}
			if(!ws.end_datetime.Equals(""))
			{
				whereClause = whereClause + " AND begin_datetime <= ? ";
			}
			
			string orderClause = "ORDER BY begin_datetime ASC ";		
			//construct query
			string query = "SELECT CAST(DATE_FORMAT(begin_date,'%d/%m/%Y') AS CHAR) f_begin_date, "+
					"CAST(DATE_FORMAT(begin_datetime,'%T') AS CHAR) f_begin_time, "+
					"CAST(DATE_FORMAT(end_datetime,'%T') AS CHAR) f_end_time, "+
					"number_dialed, trunk_line, duration_seconds, "+   //drop duration_minutes
					"account_number, "+
					"station, NULL cost, "+
					"call_type "+
					"FROM calls "+
					whereClause+orderClause;
			
			//loads and opens cost_dt, receives clean rows
			
			using (OdbcConnection connection2 = new OdbcConnection(ConnStr))
			using (OdbcCommand command = new OdbcCommand(query, connection2))
			{
				// Stations bind first, then the end bound, matching the order of the markers.
				foreach(string station in group_stations) command.Parameters.AddWithValue("?", station);
				if(!ws.end_datetime.Equals("")) command.Parameters.AddWithValue("?", ws.db_end_datetime);
				connection2.Open();
				OdbcDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
				
				while (reader.Read())
				{
					reader.GetValues(odbcResult);
					
					wsDateTime wsdt = new wsDateTime(odbcResult.GetValue(i_begin_date).ToString(),odbcResult.GetValue(i_begin_time).ToString());
					current_cost_str = wmxGetCostByDateTimeLine(odbcResult.GetValue(i_n_dial).ToString(), odbcResult.GetValue(i_p_sec).ToString(), wsdt.datetime , odbcResult.GetValue(i_t_line).ToString());
					odbcResult.SetValue(wmFormatCost(current_cost_str),i_cost);
	
					odbcResult.SetValue(wmxFormatDuration(odbcResult.GetValue(i_p_sec).ToString()),i_d_mmss);
					
					total_cost_dbl += Double.Parse(current_cost_str);
					total_min_long += Int64.Parse(odbcResult.GetValue(i_p_sec).ToString());
					total_calls_long++;
					
					newDt.Rows.Add(odbcResult);
					newDt.AcceptChanges();
								
				}//endwhile
			
			}//end using connection
			
			wsgct = new WebServiceGroupCostTotal();
			wsgct.total_cost = wmFormatCost(total_cost_dbl.ToString());
			wsgct.total_min = wmxFormatMinutes(total_min_long.ToString());
			wsgct.total_calls = total_calls_long.ToString();
			
			return newDt;
		}//end GetGroupCostDataTable
		
		
		
		
		
		
		[WebMethod(Description = "Get DataTable contents and set DataLabel components",EnableSession = false)]
		public WebServiceGroupCostTotal wmxGetTotalCostByAccountByGroup(WebServiceQueryString qs)
		{
			// Runs the date-range group report for its totals; the table is discarded.
			DataTable dt = wmxGetGroupCostByAccountDataTable(qs);
			
			return wsgct;
		}
		
		
		[WebMethod(Description = "Get DataTable contents and set DataLabel components",EnableSession = false)]
		public DataTable wmxGetGroupCostByAccountDataSource(WebServiceQueryString qs, Label label_group_info, Label label_check_info, Label label_total_info)
		{
			// The table runs first because it sets both wsgcio and wsgct for the labels.
			DataTable dt = wmxGetGroupCostByAccountDataTable(qs);

			//display cost and checkin-checkout information
			wmSetDataOnLabelComponents(qs, label_group_info, label_check_info, label_total_info);
			
			return dt;
		}
		
		
		/// <summary>
		/// Group report driven by a date range instead of a cost period. The stations come from the
		/// group, the dates become literal filters, and wsgcio just echoes the requested dates.
		/// Rows are priced with the wmx path and minutes are rounded up from seconds.
		/// </summary>
		[WebMethod(Description = "Get DataTable with group cost information",EnableSession = false)]
		public DataTable wmxGetGroupCostByAccountDataTable(WebServiceQueryString qs)
		{
			string current_cost_str = "";
			double total_cost_dbl=0.0;				//total cost
			long total_min_long=0;						//total duration_minutes
			long total_calls_long=0;					//total calls
			int i_begin_date = 0;
			int i_begin_time = 1;
			int i_n_dial = 3;													//odbc result set define
			int i_t_line  = 4;
			int i_p_sec = 5;													//odbc result set define
			int i_cost  = 8;													//odbc result set define
			int i_d_mmss = 10;


			
			DataTable newDt = new DataTable();
			newDt.Columns.AddRange(new DataColumn[] {
				new DataColumn("begin_date", typeof(string)),  
				new DataColumn("begin_time", typeof(string)),
				new DataColumn("end_time", typeof(string)),	
				new DataColumn("number_dialed", typeof(string)),	
				new DataColumn("trunk_line", typeof(string)),
				new DataColumn("duration_seconds", typeof(string)),	
				new DataColumn("account_number", typeof(string)),
				new DataColumn("station", typeof(string)),				
				new DataColumn("cost", typeof(string)),
				new DataColumn("call_type", typeof(string)),
				new DataColumn("duration_mmss", typeof(string)) });
 		    
 		    int count_columns = newDt.Columns.Count;
 		    
 		    
 		    wmxInit();// this loads the cost-dt table with g_row and start its values
		
			//querys
			object[] odbcResult = new object[count_columns];
			
			string smdr_station_list;
			
			string start_date = "";
			string end_date = "";
			string check_in_date = "";
			string check_out_date = "";
			
			smdr_station_list = wm_get_station_list(qs.group_id);

			string[] group_stations = smdr_station_list.Split(',');
			// Non-empty from the start, so addToWhereClause appends AND fragments to it.
			string whereClause = "WHERE station in ("+String.Join(",", Array.ConvertAll(group_stations, s => "?"))+") AND call_type ='OB' ";
			
			// start_date
			start_date = qs.start_date;
			if(!start_date.Equals(""))
			{
				DateTime dtstart_date2 = DateTime.Parse(start_date);
				// The check-in text uses the current culture's short date form and is empty when
				// no start date is given.
				check_in_date = dtstart_date2.ToShortDateString();
				start_date = dtstart_date2.Year+"/"+dtstart_date2.Month+"/"+dtstart_date2.Day;
				
				string addClause = "begin_date>='"+start_date+"' ";
				whereClause = addToWhereClause(whereClause, addClause);
			}
			
			end_date = qs.end_date;
			if(!end_date.Equals(""))
			{	
				DateTime dtend_date2 = DateTime.Parse(end_date);
				check_out_date = dtend_date2.ToShortDateString();
				end_date = dtend_date2.Year+"/"+dtend_date2.Month+"/"+dtend_date2.Day;
				
				string addClause = "begin_date<='"+end_date+"' ";
				whereClause = addToWhereClause(whereClause, addClause);
			}			
			

			//since all data rows are returned somehow, dt-checkout shouldnt break		
			wsgcio = new WebServiceGroupCheckInOut();
			wsgcio.check_in_datetime = check_in_date;
			wsgcio.check_out_datetime = check_out_date;
			
			string orderClause = " ORDER BY begin_datetime ASC ";		
			
			string query = "SELECT CAST(DATE_FORMAT(begin_date,'%d/%m/%Y') AS CHAR) f_begin_date, "+
					"CAST(DATE_FORMAT(begin_datetime,'%T') AS CHAR) f_begin_time, "+
					"CAST(DATE_FORMAT(end_datetime,'%T') AS CHAR) f_end_time, "+
					"number_dialed, trunk_line, duration_seconds, "+	//drop duration_minutes
					"account_number, "+
					"station, NULL cost, "+
					"call_type "+
					"FROM calls "+
					whereClause+orderClause;
			
			//loads and opens cost_dt, receives clean rows
			
			using (OdbcConnection connection2 = new OdbcConnection(ConnStr))
			using (OdbcCommand command = new OdbcCommand(query, connection2))
			{
				// Only the stations are parameters here; both dates are literals in the clause.
				foreach(string station in group_stations) command.Parameters.AddWithValue("?", station);
				connection2.Open();
				OdbcDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);
				
				while (reader.Read())
				{
					reader.GetValues(odbcResult);
					
					wsDateTime wsdt = new wsDateTime(odbcResult.GetValue(i_begin_date).ToString(),odbcResult.GetValue(i_begin_time).ToString());
					current_cost_str = wmxGetCostByDateTimeLine(odbcResult.GetValue(i_n_dial).ToString(), odbcResult.GetValue(i_p_sec).ToString(), wsdt.datetime , odbcResult.GetValue(i_t_line).ToString());
					
					odbcResult.SetValue(wmFormatCost(current_cost_str),i_cost);

					odbcResult.SetValue(wmxFormatDuration(odbcResult.GetValue(i_p_sec).ToString()),i_d_mmss);
					
					total_cost_dbl += Double.Parse(current_cost_str);
					// Seconds are summed and converted to rounded-up minutes when the totals are
					// stored.
					total_min_long += Int64.Parse(odbcResult.GetValue(i_p_sec).ToString());
					total_calls_long++;
					
					newDt.Rows.Add(odbcResult);
					newDt.AcceptChanges();
								
				}//endwhile
				
				connection2.Close();
				
			}//end using connection
			
			// Totals for the label and total methods called later on this instance.
			wsgct = new WebServiceGroupCostTotal();
			wsgct.total_cost = wmFormatCost(total_cost_dbl.ToString());
			wsgct.total_min = wmxFormatMinutes(total_min_long.ToString());
			wsgct.total_calls = total_calls_long.ToString();
			
			return newDt;
		}//end GetGroupCostDataTable		
	}
}

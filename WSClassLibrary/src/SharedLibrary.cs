/*
 * Declares the plain data types that the web services use to carry query-string values, error
 * details, class and configuration info, database results, security settings and call, cost and
 * check-in records. The fields are mostly strings, plus a few ints, bools and one double, and the
 * structs have no methods, so callers fill and read them directly. One static class holds a single
 * application-wide flag. wsDateTime is the only type with behaviour: its constructor turns a
 * separate date and time string into one DateTime.
 */
using System;
using System.Data.Odbc;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Principal;

namespace WSClassLibrary
{
	#region Struct Declarations

	#region public struct WebServiceQueryString
	/// <summary>
	/// Every field is a string, so a default-constructed instance has all fields null until a
	/// caller sets them.
	/// </summary>
	public struct WebServiceQueryString
	{
		public String func;
		public String date_opt;
		public String date_opt_sel;			
		public String start_date;
		public String end_date;
		public String number_dialed;
		public String account_number;
		public String group_id;
		public String station;
		public String call_type;
		public String cost_begin_datetime;
		public String none_flag;
		public String new_cost_begin_datetime;
		public String cost_end_datetime;
		public String cost_period_name;
		public String sort_by;
		public String submit;
		public String provincia;
		public String ciudad;
	}
	#endregion

	#region public struct WebServiceErrorInfo
	/// <summary>
	/// Reports an error as text fields plus a flag and a numeric code; a default instance has
	/// ErrorDetected false and ErrorCode 0.
	/// </summary>
	public struct WebServiceErrorInfo
	{
		//Error values
		public bool ErrorDetected;
		/// <summary>
		/// Zero is the default when no code has been assigned.
		/// </summary>
		public int ErrorCode;
		public String ErrorDescription;
		public String ErrorSource;
		public String ErrorStackTrace;
		public String ErrorTargetSite;
		public String ErrorType;
		public String ErrorBaseException;
		public String ErrorTroubleShooting;
	}
	#endregion

	#region public struct WebServiceClassInfo
	public struct WebServiceClassInfo
	{
		//Class values
		public String WebClassLibraryName;
		public String WebClassServiceName;
		public String WebClassServiceVersion;
		public String WebClassServiceBuild;
		public String WebClassServiceURLPath;
		public String WebClassReferenceURLPath;
	}
	#endregion

	#region public struct WebServiceDateTimeInfo
	/// <summary>
	/// Holds the current moment as text in two groups, the s_ fields and the db_ fields, each split
	/// into a full value, a date part and a time part.
	/// </summary>
	public struct WebServiceDateTimeInfo
	{
		public String s_now;
		public String s_now_date;
		public String s_now_time;
		public String db_now;
		public String db_now_date;
		public String db_now_time;
	}
	#endregion

	#region public struct DataBaseResultInfo
	/// <summary>
	/// Row counts are kept as strings, so a caller that does arithmetic on them must parse them
	/// first.
	/// </summary>
	public struct DataBaseResultInfo
	{
		//Result values
		public String server;
		public String database;
		public String table;
		public String query;
		public String action;
		public String rows_returned;
		public String rows_affected;
		public String rows_processed;
		public String rows_unprocessed;
		public String rows_inserted;
		public String rows_rejected;
		public String rows_updated;
		public String status;
		public String error;
	}
	#endregion

	#region public struct WebServiceResultDataSetInfo
	/// <summary>
	/// A reduced form of DataBaseResultInfo with only the server, database, two row counts, status
	/// and error.
	/// </summary>
	public struct WebServiceResultDataSetInfo
	{
		//Result values
		public String server;
		public String database;
		public String rows_returned;
		public String rows_affected;
		public String status;
		public String error;
	}
	#endregion

	#region public struct WebAppConfig
	/// <summary>
	/// Website location parts as strings; none are combined here, so any URL must be built by the
	/// caller.
	/// </summary>
	public struct WebAppConfig
	{
		//Website values
		public String WebProtocol;
		public String WebServicesDomain;
		public String WebReferenceRoot; 
		public String WebServiceRoot; 
		public String WebReferenceURLPath; 
		public String WebServiceURLPath; 
	}
	#endregion
	#region public struct BackEndConfig
	/// <summary>
	/// Back-end location parts, held separately from WebAppConfig.
	/// </summary>
	public struct BackEndConfig
	{
		public String beProtocol;
		public String beServer;
		public String beDomain;
		public String beVirtualRoot;
		public String beVirtualURLPath;
		public String beServiceRoot;
		public String beServiceURLPath;		
	}
	#endregion

	#region public struct SecurityContext
	/// <summary>
	/// Two user names with their authentication types, kept as plain strings rather than identity
	/// objects.
	/// </summary>
	public struct SecurityContext
	{
		public String UserIdentityName;
		public String UserIdentityAuthenticationType;			
		public String WindowsIdentityName;
		public String WindowsIdentityAuthenticationType;
	}	
	#endregion

	#region public struct SecurityInfo
	public struct SecurityInfo
	{
		public String SecurityCode;			
		public String ComponentName;
		/// <summary>
		/// The only non-string field here; it defaults to 0.0.
		/// </summary>
		public double ServiceRate;
	}	
	#endregion

    #region struct WebServiceGroupCostPeriod
    /// <summary>
    /// Each period carries its begin and end twice, in a plain field and a db_ field, so two text
    /// forms can travel together.
    /// </summary>
    public struct WebServiceGroupCostPeriod
	{
        public String group_id;
        public String period_name;
        public String begin_datetime;
		public String db_begin_datetime;
        public String end_datetime;
		public String db_end_datetime;
    }
    #endregion

    #region struct WebServiceGroupCheckInOut
    /// <summary>
    /// The check-in and check-out moments are strings, with a period name beside them.
    /// </summary>
    public struct WebServiceGroupCheckInOut
	{
        public String check_in_datetime;
        public String check_out_datetime;
        public String check_period_name;
    }
    #endregion

    #region struct DataBaseCallValues
    /// <summary>
    /// Date, time and combined date-time are separate strings, and the duration is given in both
    /// seconds and minutes, all as text.
    /// </summary>
    public struct DataBaseCallValues
    {
        public String call_type;
        public String begin_date;
        public String begin_time;
        public String begin_datetime;
        public String end_date;
        public String end_time;
        public String end_datetime;
        public String duration_seconds;
        public String duration_minutes;
        public String station;
        public String trunk_line;
        public String number_dialed;
        public String area_code_dialed;
        public String caller_id;
        public String account_number;
    }
    #endregion

    #region public struct ReportSecurityInfo
    /// <summary>
    /// b_allowed defaults to false and the three int fields default to 0 on a default instance.
    /// </summary>
    public struct ReportSecurityInfo
	{
		public bool	b_allowed;
		public String report_name;
		public String report_desc;
		public int r_sec;
		public int u_sec;
		public int d_sec;
		public String report_auth;
	}
	#endregion

	#region struct WebServiceGroupCostTotal
	/// <summary>
	/// Totals and ratios are all strings, so any rounding or formatting is done before they are
	/// stored.
	/// </summary>
	public struct WebServiceGroupCostTotal
	{
        public String total_cost;
        public String total_min;
		public String total_calls;
		public String stat_cost_by_min;
		public String stat_cost_by_call;
		public String stat_min_by_call;
	}	
	#endregion

    #region struct DataBaseCheckFields
    /// <summary>
    /// Shares most fields with DataBaseCallValues but adds check_type and group_id and has no
    /// duration or dialled-number fields.
    /// </summary>
    public struct DataBaseCheckFields
    {
        public String call_type;
        public String begin_date;
        public String begin_time;
        public String begin_datetime;
        public String end_date;
        public String end_time;
        public String end_datetime;
        public String check_type;
        public String station;
        public String group_id;
        public String account_number;
    }
    #endregion

    #region struct SecurityEnvironment
    /// <summary>
    /// Three int modes and a lock value beside three code strings; all ints default to 0.
    /// </summary>
    public struct SecurityEnvironment
	{
		public int MasterMode;			
		public int BackEndMode;
		public int FrontEndMode;
		public int HardLock;
		public String SecurityMasterCode;
		public String SecurityServiceMode;
		public String SecurityServiceCode;
	}	
	#endregion

    #region public class HardwareEnvironment
    /// <summary>
    /// A static class, so this one flag is shared by every request in the application domain and
    /// stays false until something sets it.
    /// </summary>
    public static class HardwareEnvironment
	{
		public static bool hardlockDetected;
	}	
	#endregion

    #region public class wsDateTime
    // A call's date (dd/MM/yyyy) and time (HH:mm:ss), as the cost queries format them, read as one DateTime
    public class wsDateTime
	{
		/// <summary>
		/// Set once by the constructor.
		/// </summary>
		public DateTime datetime;

		/// <summary>
		/// Joins the two parts with a space and parses them exactly with the invariant culture. For
		/// example, "05/03/2010" and "14:07:09" give 5 March 2010 at 14:07:09. Any other layout,
		/// such as single-digit days, throws FormatException. A null part turns into an empty
		/// string during concatenation and then fails the same way.
		/// </summary>
		public wsDateTime(string date, string time)
		{
			datetime = DateTime.ParseExact(date + " " + time, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
	#endregion
	#endregion
}//WSClassLibrary END

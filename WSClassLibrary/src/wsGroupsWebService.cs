/*
 * Web methods that read group and user rows from MySQL through one ODBC connection held by the
 * instance. The group queries open that connection before filling a DataSet and close it in a
 * finally block, so it is released even when the query throws. wmGetGroups is the base query: the
 * DataSource, name and info methods call it again on every request and work on its single table.
 * The user methods check a login with a parameterised query against server-side password hashes.
 * They also write a changed users DataSet back through adapter insert, update and delete commands.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Web;
using System.Web.Services;
using System.ComponentModel;
using NexoHardLibrary;

namespace WSClassLibrary
{
    /// <summary>
    /// Web Service for Groups Information Management
    /// Perform several tasks: retrieve Group information/name, login permissions, and update user login table 
    /// </summary>

    [WebService(Namespace = "WebServicesClassLibraries")]
    public class wsGroupsWebService
    {
        // This web service uses the specified connection string to access the MySQL Server
        public OdbcConnection odbcConn = new OdbcConnection("Driver={MySQL ODBC 3.51 Driver};Server=localhost;Database=nexosmdr;uid=root;pwd=YOUR_DB_PASSWORD;option=3");

        #region Status Methods

        [WebMethod(Description = "Get web service class information")]
        public WebServiceClassInfo wmGetClassInfo()
        {
            // Returns fixed identity values only and never touches the database.
            return (new WebServiceClassInfo {
                                                WebClassLibraryName = "WSClassLibrary", 
                                                WebClassServiceName = "wsGroupsWebService",
                                                WebClassServiceVersion = "1.4",
                                                WebClassServiceBuild = "20111215"
                                            });
        }

        #endregion

        #region Groups Information Methods

        [WebMethod(Description = "Returns Groups Information", EnableSession=false)]
        public DataSet wmGetGroups()
        {
            // everyone=0 leaves out rows flagged as everyone. group_text joins name and
            // description with " - ", so a group "Sales" described as "Outbound" yields "Sales -
            // Outbound".
            OdbcCommand custCMD = new OdbcCommand("SELECT group_id, group_name, CONCAT(group_name,\" - \",group_desc) AS group_text, group_desc FROM smdr_groups WHERE everyone=0 ORDER BY group_name", odbcConn);
            // Timeout is in seconds.
            custCMD.CommandTimeout = 30;
            

            OdbcDataAdapter custDA = new OdbcDataAdapter();
            custDA.SelectCommand = custCMD;

            odbcConn.Open();
            DataSet custDS = new DataSet();
            try
            {
                // Names the filled table "smdr_groups", which is the Tables[0] the DataSource and
                // lookup methods read.
                custDA.Fill(custDS, "smdr_groups");
            }
            finally
            {
                odbcConn.Close();
            }

            return (custDS);
        }

        [WebMethod(Description = "Returns Opened Groups Information", EnableSession = false)]
        public DataSet wmxGetOpenedGroups()
        {
            // Joins each group to its cost periods and keeps only periods whose end time is NULL,
            // that is, not yet closed. A group with two open periods appears twice.
            OdbcCommand custCMD = new OdbcCommand("SELECT smdr_groups.group_id, group_name, CONCAT(group_name,\" - \",group_desc) AS group_text, group_desc FROM smdr_groups, group_cost_period WHERE everyone=0 AND smdr_groups.group_id = group_cost_period.group_id AND isnull(group_cost_period.cost_end_datetime) ORDER BY group_name", odbcConn);
            custCMD.CommandTimeout = 30;

            OdbcDataAdapter custDA = new OdbcDataAdapter();
            custDA.SelectCommand = custCMD;

            odbcConn.Open();
            DataSet custDS = new DataSet();
            try
            {
                custDA.Fill(custDS, "smdr_groups");
            }
            finally
            {
                odbcConn.Close();
            }

            return (custDS);
        }

        /// <summary>
        /// Web Method wmxGetOpenedGroupsDataSource: Gets the Opened Groups DataSet and return its table
        /// Updated on 20110329
        /// </summary>
        /// <returns>
        /// DataTable Opened Groups DataSource
        /// </returns>
        [WebMethod(Description="Get Opened Groups DataTable contents", EnableSession=false)]
        public DataTable wmxGetOpenedGroupsDataSource()
        {
            // Takes the first table of the DataSet that wmxGetOpenedGroups just filled.
            return (wmxGetOpenedGroups().Tables[0]);
        }

        /// <summary>
        /// Web Method wmGetGroupsDataSource: Gets the Groups DataSet and return its table
        /// Updated on 20100213
        /// </summary>
        /// <returns>
        /// DataTable Groups DataSource
        /// </returns>
        [WebMethod(Description = "Get Group DataTable contents", EnableSession = false)]
        public DataTable wmGetGroupsDataSource()
        {
            return (wmGetGroups().Tables[0]);
        }

        [WebMethod(Description = "Returns group name information", EnableSession = false)]
        public string wm_get_group_name(string group_id)
        {
            // Stays empty when no group matches, including ids of groups flagged everyone, which
            // wmGetGroups never returns.
            string grp_name = "";

            // Each call re-reads the whole group list from the database to look up one row.
            DataSet custDS = wmGetGroups();

            DataTable dtbl = custDS.Tables[0];
            DataRow parentRow;
            // Set the primary key so we can use the Find method.
            DataColumn[] col = new DataColumn[1];
            col[0] = custDS.Tables[0].Columns["group_id"];
            // Rows.Find needs a primary key; without this it throws instead of searching.
            dtbl.PrimaryKey = col;

            parentRow = custDS.Tables[0].Rows.Find(group_id);
            if (parentRow != null)
            {
                grp_name = parentRow["group_name"].ToString();
            }
            return (grp_name);
        }

        [WebMethod(Description = "Returns group information: name and description string", EnableSession = false)]
        public string wm_get_group_info(string group_id)
        {
            string grp_name = "";
            string grp_desc = "";
            string grp_info = "";

            DataSet GroupInfoDS = wmGetGroups();

            DataTable dtbl = GroupInfoDS.Tables[0];
            DataRow parentRow;
            // Set the primary key so we can use the Find method.
            DataColumn[] col = new DataColumn[1];
            col[0] = GroupInfoDS.Tables[0].Columns["group_id"];
            dtbl.PrimaryKey = col;

            // Same keyed lookup as wm_get_group_name, over a freshly fetched DataSet.
            parentRow = GroupInfoDS.Tables[0].Rows.Find(group_id);
            if (parentRow != null)
            {
                grp_name = parentRow["group_name"].ToString();
                grp_desc = parentRow["group_desc"].ToString();
            }

            // With no match this yields a single space. A match gives e.g. "Sales Outbound".
            grp_info = grp_name + " " + grp_desc;
            return (grp_info);
        }

        #endregion //public DataSet wmGetGroups()

        #region User Methods

        [WebMethod(Description = "Returns User Permission", EnableSession = false)]
        public bool wmGetUserPermission(string user, string pass)
        {
            bool permission = false;

            // The two ? markers are bound by position, not by the parameter names, so the order of
            // the AddWithValue calls below must match. The stored password is compared with the
            // server's PASSWORD() hash of the supplied text.
            String sqlSmdrUsers = "SELECT username, password " +
                                                "FROM   smdr_users " +
                                                "WHERE  username = ? and password = password(?)";
            
            OdbcCommand custCMD = new OdbcCommand(sqlSmdrUsers, odbcConn);
            custCMD.CommandTimeout = 30;
            // A null argument is sent as an empty string rather than as a NULL parameter.
            custCMD.Parameters.AddWithValue("@user", user ?? "");
            custCMD.Parameters.AddWithValue("@pass", pass ?? "");

            odbcConn.Open();
            try
            {
                // ExecuteScalar returns null when no row matches, so any matching username and
                // hash pair grants permission.
                if (custCMD.ExecuteScalar() != null)
                {
                    permission = true;
                }
            }
            finally
            {
                odbcConn.Close();
            }

            return (permission);
        }

        /// <summary>
        /// Web Method wmUpdateUsers: Writes the Table updates in the login DataSet back into the database 
        /// using the standard Update method for the OdbcDataAdapter.
        /// Updated on 20100213
        /// </summary>
        /// <param name="custDS">
        /// custDS: DataSet with updated data
        /// </param>
        /// <returns>
        /// custDS: Updated DataSet 
        /// </returns>
        [WebMethod(Description = "Updates Users Information ", EnableSession = false)]
        public DataSet wmUpdateUsers(DataSet custDS)
        {
            
            // No SelectCommand is set; the adapter only needs the commands for the row states
            // present in the incoming DataSet.
            OdbcDataAdapter custDA = new OdbcDataAdapter();

            // The DataSet carries the plain password, and the server hashes it on insert.
            custDA.InsertCommand = new OdbcCommand("INSERT INTO smdr_users (username, password) " +
            "Values(?, PASSWORD(?))", odbcConn);
            custDA.InsertCommand.Parameters.Add("@username", OdbcType.VarChar, 30, "username");
            custDA.InsertCommand.Parameters.Add("@password", OdbcType.VarChar, 100, "password");

            custDA.UpdateCommand = new OdbcCommand("UPDATE smdr_users " +
                        "Set username = ?, password = PASSWORD(?) " +
                        "WHERE username = ?", odbcConn);
            // Parameters follow the ? order of the UPDATE: new username, password, then the old
            // username.
            custDA.UpdateCommand.Parameters.Add("@username", OdbcType.VarChar, 30, "username");
            custDA.UpdateCommand.Parameters.Add("@password", OdbcType.VarChar, 100, "password");

            OdbcParameter parameter = custDA.UpdateCommand.Parameters.Add(
            "@old_username", OdbcType.VarChar, 30, "username");
            // Binding to the Original row version lets a renamed user's WHERE clause find the row
            // under its previous name.
            parameter.SourceVersion = DataRowVersion.Original;

            custDA.DeleteCommand = new OdbcCommand("DELETE FROM smdr_users " +
                        "WHERE username = ?", odbcConn);
            parameter = custDA.DeleteCommand.Parameters.Add(
            "@username", OdbcType.VarChar, 30, "username");
            // Deleted rows only keep original values, so the key must come from the Original
            // version.
            parameter.SourceVersion = DataRowVersion.Original;

            
            // Update the database with the contents of the System DataSet
            custDA.Update(custDS, "smdr_users");
            
            // Returns the same DataSet the caller sent. It must hold a table named "smdr_users"
            // for the Update call above to find the rows; rows written successfully are accepted
            // and marked Unchanged.
            return (custDS);
        }

        #endregion //public DataSet wmUpdateUsers(DataSet custDS)

    }     //class wsGroupsWebService
   
}         //namespace WSClassLibrary

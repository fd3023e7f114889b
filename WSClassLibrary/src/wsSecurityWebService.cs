/*
 * Security class definition
 * 
 * Date: 16/09/2008
 * 
 */

using System;
using System.Data.Common;
using System.ComponentModel;
using System.Security;
using System.Web;
using System.Web.Services;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using System.Web.Security;
using NexoHardLibrary;

namespace WSClassLibrary
{
    /// <summary>
    /// Summary description for wsSecurityWebService
    /// </summary>
    [WebService(Namespace="WebServicesClassLibraries")]
    public class wsSecurityWebService : WebService
    {
        /// <summary>
        /// Per-instance settings built in the constructor; because an ASMX service object is
        /// created for each call, every request starts from these defaults.
        /// </summary>
        SecurityEnvironment sec_env;
        /// <summary>
        /// Holds the values last produced by AssignValues; wmGetSecurityInfo copies them out into a
        /// new object.
        /// </summary>
        SecurityInfo Security;
        
        public wsSecurityWebService()
        {
            //
            // NOTA: los parámetros serán configurados acorde a 
            // las necesidades del WebFrontEnd y el WebBackEnd
            //

            sec_env.MasterMode = 1;

            // HardLock is taken from the static hardware detection flag at construction time, as 1
            // when detected and 0 otherwise.
            sec_env.HardLock = wmxGetHardLockFromHE();

            sec_env.BackEndMode = 0;
            sec_env.FrontEndMode = 0;

            //
            // API Security information default values
            //

            Security.SecurityCode = "";
            Security.ComponentName = "";
            Security.ServiceRate = 0.0;

        }

        //
        // Obtiene el estado del [HardLock]
        //

        public int wmxGetHardLockFromHE()
        {
            int iLockFlag = 0;

            if (HardwareEnvironment.hardlockDetected)
            {
                iLockFlag = 1;
            }

            return (iLockFlag);

        }

        private void AssignValues(string Code)
        {
            // Both strings embed the code verbatim between fixed texts, e.g. code A1 gives
            // SecurityCode:A1ENCRYPT.
            Security.SecurityCode = "SecurityCode:" + Code + "ENCRYPT";
            Security.ComponentName = "ComponentName:" + Code + " and assembly dependencies";
            Random r = new Random();
            Random rmin = new Random(r.Next(1, 10));
            double rmind = rmin.NextDouble();
            // Formatting with ##.## and parsing the result back rounds the random fraction to two
            // decimals under the current culture, e.g. 0.4567 becomes 0.46.
            Security.ServiceRate = double.Parse(rmind.ToString("##.##"));
        }

        #region wsSecurityWebService Security Environment and Security Context Information

        //
        // Get Security Environment
        //

        [WebMethod(Description = "Get security environment")]
        public SecurityEnvironment wmxGetSecurityEnvironment()
        {
            // A non-zero MasterMode overrides both end modes; with the constructor's value of 1,
            // both are returned as 1.
            if (sec_env.MasterMode != 0)
            {
                sec_env.BackEndMode = sec_env.MasterMode;
                sec_env.FrontEndMode = sec_env.MasterMode;
            }

            return (sec_env);
        }


        //
        //  This method call provide result information about wsSecurityWebService class version.
        //

        [WebMethod(Description = "This method provides information about service version.",
        EnableSession = false)]
        public string wmGetClassInfo()
        {
            string sInfoResult;

            sInfoResult = "wsSecurityWebService v1.6";

            return (sInfoResult);
        }

        #endregion wsSecurityWebService Security Environment and Security Context Information

        //
        //  Call this method to get the component name and the service rate for a given security code. 
        //

        [WebMethod(Description = "This method call will get the component name and the " +
        "service rate for a given security code.",
        EnableSession = false)]
        public SecurityInfo wmGetSecurityInfo(String Code)
        {
            // AssignValues must run first, because it fills the instance fields that are copied
            // into the returned object.
            AssignValues(Code);
            return new SecurityInfo { SecurityCode = Security.SecurityCode, ComponentName = Security.ComponentName, ServiceRate = Security.ServiceRate };
        }
        
        #region wsSecurityWebService Context and Authentication

        // SecurityContext structure
        // 
        [WebMethod(Description = "Gets security context environment")]
        public SecurityContext wmGetSecurityContext()
        {
            // Two identities are reported: Context.User is the authenticated web user of the
            // request, while WindowsIdentity.GetCurrent gives the Windows account the code runs
            // under.
            WindowsPrincipal curPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

            return new SecurityContext
            {
                UserIdentityName = Context.User.Identity.Name,
                UserIdentityAuthenticationType = Context.User.Identity.AuthenticationType.ToString(),
                WindowsIdentityName = curPrincipal.Identity.Name,
                WindowsIdentityAuthenticationType = curPrincipal.Identity.AuthenticationType
            };
        }

        // Inicia la sesión de validación de acceso
        //

        [WebMethod(Description = "Starts login access validation session")]
        public void wmxStartLoginAccessValidationSession(bool action)
        {
            //
            // La variable [action] puede tomar el valor de 
            // los códigos de operación de base de datos
            // [log_in, log_out]
            //

            string logged_action = "log_in";
            string observations = "@";

            wsDatabaseWebService wsW = new wsDatabaseWebService();

            try
            {
                // The logged action is always log_in, whatever action holds; action appears only
                // in the observations text, e.g. action|False. A failure while writing the log is
                // shown through wmxShowTSHInfo instead of being thrown.
                observations = "action|" + action.ToString();
                wsW.wmxWriteLog(logged_action, observations);
            }
            catch (Exception ex)
            {
                string shows = "11";
                string infoW = ex.Message;

                wsW.wmxShowTSHInfo(shows, infoW);
            }
        }

        // Muestra la sesión de validación de acceso
        //

        [WebMethod(Description = "Starts security access validation session")]
        public void wmxStartSecurityAccessValidationSession(bool action, Label secAccessValidation)
        {
            // The order is: log the attempt, then clear user_security for all users, then set the
            // label text for the current state.
            wmxStartLoginAccessValidationSession(action);

            // Reset user security information
            //

            wmxUpdateUserSecurity("");

            wmShowSecurityAccessValidation(action, secAccessValidation);

        }

        [WebMethod(Description = "Shows security access validation on control")]
        public void wmShowSecurityAccessValidation(bool action, Label secAccessValidation)
        {
            // True shows the credentials prompt; false shows the message for incomplete
            // identification or invalid authorization.
            if (action)
            {
                secAccessValidation.Text = "Ingrese sus credenciales de acceso";
            }
            else
            {
                secAccessValidation.Text = "Identificación incompleta o autorización no válida";
            }

        }

        //
        //  Call this method for user authentication. 
        //
        [WebMethod(Description = "Gets security user authentication")]
        public bool wmxGetUserAuthentication(string user, string pass, Label secAV)
        {
            wsDatabaseWebService wsW = new wsDatabaseWebService();

            // wmGetUserPermission decides the outcome. On success, the user's level is stored
            // before the forms ticket is issued with a persistent cookie and the browser is sent
            // back to the requested page.
            bool bGetUserAuth = wsW.wmGetUserPermission(user, pass);

            if (bGetUserAuth)
            {
                wmxUpdateUserSecurity(user);

                FormsAuthentication.RedirectFromLoginPage(user, true);
            }
            else
            {
                // Reset user security information
                //
                wmxUpdateUserSecurity("");

                // On failure, every user's stored security is cleared and the message goes to the
                // supplied label; no redirect happens, so the same page stays shown.
                secAV.Text = "Acceso denegado: los datos ingresados no son válidos";
            }

            return (bGetUserAuth);

        }

        [WebMethod(Description = "Gets security redirected user authentication")]
        public bool wmxGetRedirectedUserAuthentication(string user,
            string pass, Label secAV, string redirectStr)
        {
            wsDatabaseWebService wsW = new wsDatabaseWebService();

            bool bGetUserAuth = wsW.wmGetUserPermission(user, pass);

            if (bGetUserAuth)
            {
                // Save user security information
                //
                wmxUpdateUserSecurity(user);
                
                // Response.Redirect with one argument ends the response, so on success the return
                // below is not reached in classic ASP.NET request handling.
                HttpContext.Current.Response.Redirect(redirectStr);

            }
            else
            {
                // Reset user security information
                //
                wmxUpdateUserSecurity("");

                secAV.Text = "Acceso denegado: los datos ingresados no son válidos";
            }

            return (bGetUserAuth);
        }

        //
        // Close the current Authentication session. 
        //
        [WebMethod(Description = "Close the current authentication session")]
        public void wmSignOut()
        {
            // SignOut removes the forms ticket first, so the login page is reached
            // unauthenticated.
            FormsAuthentication.SignOut();
            FormsAuthentication.RedirectToLoginPage();
        }

        [WebMethod(Description = "Update the current authentication session and current user security information")]
        public bool wmxUpdateUserSecurity(string user)
        {
            bool bRetVal = false;

            wsDatabaseWebService wsW = new wsDatabaseWebService();

            string sqlTE;
            string qryResult;
            string sqlTE2;
            int result;
            string sqlTE3;

            if (!(user).Equals(""))
            {
                // Single quotes are doubled so the name can sit inside the SQL string literals
                // below; the same escaped value is used in both the lookup and the update.
                string sqlUser = user.Replace("'", "''");

                // Retrieve the user security information
                //

                sqlTE = "select security_level as user_security from smdr_user_groups, smdr_users " +
                    "where smdr_user_groups.user_group_id = smdr_users.user_group_id " +
                    "and smdr_users.username = '" + sqlUser + "'";

                // Reads the security_level of the user's group through smdr_users.user_group_id; a
                // null result is stored as an empty string by the update below.
                qryResult = wsW.wmxExecuteScalar(sqlTE);

                // Reset user security information
                //
                sqlTE2 = "update smdr_users set user_security = ''";

                // Clearing every row before setting one means at most one user keeps a non-empty
                // user_security after the call.
                wsW.wmxExecuteNonQuery(sqlTE2);

                // Set the user security information
                //

                sqlTE3 = "update smdr_users set user_security = '" + (qryResult ?? "").Replace("'", "''") + "' " +
                    "where username = '" + sqlUser + "'";

                // Returns true only when the update touched a row, that is, when the user name
                // exists; an unknown user leaves all rows cleared and returns false.
                result = wsW.wmxExecuteNonQuery(sqlTE3);

                if (result > 0)
                {
                    bRetVal = true;
                }

            }
            else
            {
                // Reset user security information
                //

                sqlTE2 = "update smdr_users set user_security = ''";

                // An empty user only clears every row, and the method returns false.
                wsW.wmxExecuteNonQuery(sqlTE2);                              

            }

            return (bRetVal);
        }

        #endregion wsSecurityWebService Context and Authentication
    }

}

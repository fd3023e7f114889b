/*
 * Runs the login form. OnInit starts a security access validation session, telling the security
 * service whether this is the first request and handing it the message label. Two buttons
 * authenticate. One first checks hardware protection, the hard lock and the database instance
 * before authenticating. The other goes straight to a redirecting authentication that targets
 * default2.aspx. Both write ODBC errors as code 08 and any other error as code 09.
 */
namespace RenneBexFrontEnd
{
  using System;
  using System.Web;
  using System.Web.Security;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;
  
  public class FrontEndLogin : System.Web.UI.Page {
    protected Label secAccessValidation;
    protected TextBox tbxUsername;
    protected TextBox tbxPassword;

    // OnInit
    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      WSClassLibrary.wsSecurityWebService wsSecurity =
                      new WSClassLibrary.wsSecurityWebService();
      
      // !IsPostBack is true only on the first load of the form.
      wsSecurity.wmxStartSecurityAccessValidationSession(!IsPostBack, 
                                                         secAccessValidation);
    }

    // btnIdentificarse_Click
    public void btnIdentificarse_Click(System.Object sender, System.EventArgs e)
    {
      WSClassLibrary.wsDatabaseWebService wsDb =
                      new WSClassLibrary.wsDatabaseWebService();
      
      try
      {
        // The checks run in this order, and any throw skips authentication.
        wsDb.wmxGetHardwareProtectionMode();
        
        wsDb.wmxCheckHardLock(/*bWeb=*/false);
        
        WSClassLibrary.wsSecurityWebService wsSecurity =
                        new WSClassLibrary.wsSecurityWebService();

        wsDb.wmxCheckDatabaseInstance();

        wsSecurity.wmxGetUserAuthentication(tbxUsername.Text,
                                            tbxPassword.Text,
                                            secAccessValidation);
      }
      catch (System.Data.Odbc.OdbcException oe)
      {
        // The ODBC catch must come before the general one, because C# requires the more specific
        // type first. The message is HTML-encoded before it is written.
        Response.Write("<font color='#cc0000'><b>#tsh_info[08]:</b><br/>Base de datos no reconocida.<br/>" +
                       HttpUtility.HtmlEncode(oe.Message) + "</font>");
      }
      catch (System.Exception exc)
      {
        Response.Write("<font color='#cc0000'><b>#tsh_info[09]:</b><br/>" +
                       HttpUtility.HtmlEncode(exc.Message) + "</font>");
      }
    }

    // btnIdentificarseOnTbx_Click
    public void btnIdentificarseOnTbx_Click(System.Object sender, System.EventArgs e)
    {
      try
      {
        WSClassLibrary.wsSecurityWebService wsSecurity =
                        new WSClassLibrary.wsSecurityWebService();
        

        // The page the security service is given as the redirect target for authentication.
        string  pageName = "default2.aspx";
        
        wsSecurity.wmxGetRedirectedUserAuthentication(tbxUsername.Text,
                                                      tbxPassword.Text,
                                                      secAccessValidation,
                                                      pageName);
      }
      catch (System.Data.Odbc.OdbcException oe)
      {
        Response.Write("<font color='#cc0000'><b>#tsh_info[08]:</b><br/>Base de datos no reconocida.<br/>" +
                       HttpUtility.HtmlEncode(oe.Message) + "</font>");
      }
      catch (System.Exception exc)
      {
        // Non-ODBC failures share code 09 with the other button.
        Response.Write("<font color='#cc0000'><b>#tsh_info[09]:</b><br/>" +
                       HttpUtility.HtmlEncode(exc.Message) + "</font>");
      }
    }

  }
}

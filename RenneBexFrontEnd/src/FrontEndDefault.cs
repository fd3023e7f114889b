/*
 * Sets the start page title and runs startup checks, sending the user to the login page if any
 * check fails. OnInit builds the title from the page and mode titles, then checks the hardware
 * lock and then the database instance. An exception at any step is reported as code 09 through
 * wmxShowTSHInfo before the redirect.
 */
namespace RenneBexFrontEnd
{
  using System;
  using System.Web;
  using System.Web.Security;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;
  
  public class FrontEndDefault : System.Web.UI.Page {
    protected override void OnInit(EventArgs e)
    {
      // Created outside the try so the catch can use it to report errors.
      WSClassLibrary.wsDatabaseWebService wsDb =
                      new WSClassLibrary.wsDatabaseWebService();

      try
      {
        base.OnInit(e);

        string  strTitle = wsDb.wmxGetPageTitle() + " " +
                           wsDb.wmxGetModeTitle();
        
        this.Page.Title = strTitle;

        wsDb.wmxCheckHardLock(/*bWeb=*/false);

        WSClassLibrary.wsSecurityWebService wsSecurity =
                        new WSClassLibrary.wsSecurityWebService();

        wsDb.wmxCheckDatabaseInstance();
      }
      catch (System.Exception exc)
      {
        string code  = "09";
        string error = exc.Message;

        wsDb.wmxShowTSHInfo(code, error);

        Response.Redirect("cdxlogin.aspx");
      }
    }

    protected void OnInit_(EventArgs e)
    {
      base.OnInit(e);

      WSClassLibrary.wsDatabaseWebService wsDb =
                      new WSClassLibrary.wsDatabaseWebService();

      this.Page.Title = wsDb.wmxGetPageTitle();
    }

  }
}

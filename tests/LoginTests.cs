/*
 * Tests the login page over HTTP with the admin account: the first button is refused by the
 * hardlock check, the second checks the password, and the menu page sends the user back to login.
 */
using Xunit;

namespace Tests
{
    // cdxlogin.aspx (FrontEndLogin) and default2.aspx (FrontEndDefault)
    public class LoginTests
    {
        [Fact]
        public void FirstButtonShowsTheHardlockRefusal()
        {
            var page = Site.Post(Site.Get("cdxlogin.aspx"), "btnIdentificarse", "tbxUsername", "admin", "tbxPassword", "admin");
            Assert.Contains("#tsh_info[09]:", page.Body);
            Assert.Contains("Error en hardlock", page.Body);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            var page = Site.Post(Site.Get("cdxlogin.aspx"), "btnIdentificarseOnTbx", "tbxUsername", "admin", "tbxPassword", "wrong");
            Assert.Contains("Acceso denegado: los datos ingresados no son válidos", page.Body);
            // After a refused login, admin's user_security is still "".
            Assert.Equal("", Db.Scalar("select user_security from smdr_users where username = ?", "admin"));
        }

        [Fact]
        public void RightPasswordLogsInAndTheMenuSendsBackBehindTheLicence()
        {
            // The right password redirects to the menu and sets user_security to 80, yet the menu
            // itself still redirects back to login because of the licence check.
            var page = Site.Post(Site.Get("cdxlogin.aspx"), "btnIdentificarseOnTbx", "tbxUsername", "admin", "tbxPassword", "admin");
            Assert.Equal("/default2.aspx", page.Location);
            Assert.Equal("80", Db.Scalar("select user_security from smdr_users where username = ?", "admin"));
            Assert.Equal("/cdxlogin.aspx", Site.Get("default2.aspx").Location);
        }
    }
}

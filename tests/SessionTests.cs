/*
 * Covers login and logout through AddIn. A good login answers with its state, a version value and
 * four folder lists. After logout the same session is refused, and a login outside the version
 * range fails and opens no session. CommonUtils.AppMinVersion is static, so the test that changes
 * it restores it in finally.
 */
using eu.valrelio.vxo.Common;
using Xunit;

public class SessionTests
{
    [Fact]
    public void LoginRegistersTheSessionAndAnswersWithClientIdVersionAndFolders()
    {
        using (AddIn addIn = new AddIn())
        {
            string result = addIn.Login("login-ok");
            Assert.Contains("<state>COMPLETED</state>", result);
            Assert.Contains("<value>1.7.13</value>", result);
            foreach (string list in new[] { "mailFolders", "appointmentFolders", "taskFolders", "contactFolders" })
            {
                Assert.Contains("<searchFoldersKey>" + list + "</searchFoldersKey>", result);
            }
            Assert.Contains("<folderName>Contacts</folderName>", result);

            Assert.Equal("var anyValue = null;", addIn.Run("login-ok", "logout", AddIn.Command("CLIENT_LOGOUT", null)));
            Assert.Contains("<result class=\"string\">success</result>", addIn.Result("logout"));
            // The same session id now gets the invalid-session alert instead of a result.
            Assert.Equal("alert('Invalid session');", addIn.Run("login-ok", "after-logout", AddIn.Command("CLIENT_LOGOUT", null)));
        }
    }

    [Fact]
    public void LoginAcceptsOnlyAVersionInsideTheRange()
    {
        using (AddIn addIn = new AddIn())
        {
            // A login that asks for version 1.9.0 fails, and the failed login leaves no session
            // behind.
            string result = addIn.Login("login-old", "1.9.0");
            Assert.Contains("<state>FAILURE</state>", result);
            Assert.Contains("Ihre Anwendung verlangt die Add-In-Version [1.9.0]", result);
            Assert.Equal("alert('Invalid session');", addIn.Run("login-old", "no-session", AddIn.Command("CLIENT_LOGOUT", null)));

            string min = CommonUtils.AppMinVersion;
            CommonUtils.AppMinVersion = "1.7.9";
            try
            {
                // 1.7.10 comes after 1.7.9 only when the parts are compared as numbers; compared
                // as text, "10" would sort before "9".
                Assert.Contains("<state>COMPLETED</state>", addIn.Login("login-range", "1.7.10"));
            }
            finally
            {
                CommonUtils.AppMinVersion = min;
            }
        }
    }
}

/*
 * An empty Page subclass; the pages in these files derive from Page directly, not from it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace RenneBexFrontEnd
{
	public class FrontEndBase : System.Web.UI.Page
	{
		public FrontEndBase()
		{
		}
	}
}

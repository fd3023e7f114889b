/*
 * An empty ASP.NET page base class with only a no-argument constructor.
 */
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using WSClassLibrary;

namespace EvvaTia
{
	public class BackEndBase: System.Web.UI.Page
    {
        public BackEndBase()
        {
		}
	}
}

/*
 * Test pages whose button handlers call the import and database services directly and write the
 * result into the response. UserActionTest1 inserts one fixed record line, and UserActionTest3
 * checks the hard lock, prints the license fields, and sends fixed codes to the hard-lock setup.
 */
namespace MiroVo
{
	using System;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class UserActionTest1 : System.Web.UI.Page
	{
		public void Button1_Click(object sender, System.EventArgs e)
		{
			bool vok = false;
			string[] data = new string[7] {"OB","999","9","2010-01-01","10:01:31","60","5550100"};
			string vline = "E 999 09 LU01/01 10:01  01:00 5550100         ";
			string year = "2010";

			WSClassLibrary.wsImportWebService
				wsbi = new WSClassLibrary.wsImportWebService();

			// Passes 0, one fixed record line and its year to the import service; only the
			// returned flag is shown.
			vok = wsbi.wmxInsertSMDRLineIntoDB(0,vline,year);

			Response.Write("Inserted:|" + vok.ToString() + "|");
		}

	}

	public class UserActionTest3 : System.Web.UI.Page
	{
		public void Button1_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The license fields are read from the same wsdb instance right after this call,
				// and an exception from either step is shown in red.
				wsdb.wmxCheckHardLock(false);

				string msg = "";
				msg = msg + "licStations: " + wsdb.ssinfo.licStations.ToString() + "<br/>";
				msg = msg + "licUsers: " + wsdb.ssinfo.licUsers.ToString() + "<br/>";
				msg = msg + "licTCPIPInterface: " + wsdb.ssinfo.licTCPIPInterface.ToString() + "<br/>";
				msg = msg + "licSerialInterface: " + wsdb.ssinfo.licSerialInterface.ToString() + "<br/>";
				msg = msg + "licFileInterface: " + wsdb.ssinfo.licFileInterface.ToString() + "<br/>";
				msg = msg + "licProxyInterface: " + wsdb.ssinfo.licProxyInterface.ToString() + "<br/>";
				msg = msg + "licProduct: " + wsdb.ssinfo.licProduct.ToString() + "<br/>";
				msg = msg + "licCodeName: " + wsdb.ssinfo.licCodeName.ToString() + "<br/>";
				System.Web.HttpContext.Current.Response.Write(msg);
			}
			catch(System.Exception oe)
			{
				Response.Write("<font color=\"red\"><b>" + oe.Message + "</b></font>");
			}

		}

		public void Button2_Click(object sender, System.EventArgs e)
		{
			// These handlers each pass a fixed code to wmxSetupHardLock and write nothing back.
			wsdb.wmxSetupHardLock(0x02);
		}

		public void Button3_Click(object sender, System.EventArgs e)
		{
			wsdb.wmxSetupHardLock(0x03);
		}

		public void Button4_Click(object sender, System.EventArgs e)
		{
			wsdb.wmxSetupHardLock(0x04);
		}

		public void Button11_Click(object sender, System.EventArgs e)
		{
			wsdb.wmxSetupHardLock(11);
		}

		public void Button99_Click(object sender, System.EventArgs e)
		{
			wsdb.wmxSetupHardLock(99);
		}



		private WSClassLibrary.wsDatabaseWebService wsdb = new WSClassLibrary.wsDatabaseWebService();

		/// <summary>
		/// Turns the first 32 flags into "T|" or "F|" using the first letter of "True" or "False",
		/// so [true, false, ...] gives "T|F|...". The array must hold at least 32 entries.
		/// </summary>
		public string wmxModulesToString(bool[] licModules)
		{
			StringBuilder sb = new StringBuilder();

			for(int i=0;i<(32);i++)
			{
			sb.Append(System.Convert.ToString(licModules[i]).Substring(0,1) + "|");
			}

			return sb.ToString();
		}


	}

	public class UserActionTest4 : System.Web.UI.Page
	{

	}

}

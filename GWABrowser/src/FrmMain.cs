using System;
using System.Configuration;
using System.Windows.Forms;

namespace GWABrowser
{
	/// <summary>
	/// The program's window: a browser filling it, showing the editor at the address set in the
	/// config file.
	/// </summary>
	internal class FrmMain : Form
	{
		private WebBrowser browser;

		public FrmMain()
		{
			Text = "Generator Wniosków Aplikacyjnych - Edytor";
			Width = 1024;
			Height = 768;
			browser = new WebBrowser();
			browser.Dock = DockStyle.Fill;
			Controls.Add(browser);
			browser.Navigate(ConfigurationManager.AppSettings["editorUrl"]);
		}
	}
}

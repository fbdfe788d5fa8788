using System;

namespace Taldalio.Office.Outlook.Addin.VDialer
{
	/// <summary>
	/// The add-in that Outlook loads: it hands Outlook to OutlookManager and adds VDialer's entries
	/// to the contacts' context menu and its page to Outlook's Options.
	/// </summary>
	public class VDialerAddIn : Microsoft.Office.Tools.Outlook.OutlookAddIn
	{
		private VDialerContextMenuHandler _contextMenuHandler;

		public VDialerAddIn()
		{
			Startup += OnStartup;
			Shutdown += OnShutdown;
		}

		protected override void Initialize()
		{
			base.Initialize();
			Globals.VDialerAddIn = this;
		}

		private void OnStartup(object sender, EventArgs e)
		{
			OutlookManager.Init(Application);
			OutlookManager.AddOptionPage(typeof(VDialerPropertyPage), Properties.Resources.PROP_PAGE_TITLE);
			_contextMenuHandler = new VDialerContextMenuHandler(Application);
		}

		private void OnShutdown(object sender, EventArgs e)
		{
			_contextMenuHandler.Dispose();
		}
	}
}

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Taldalio.Office.Outlook.Addin.VDialer.Properties;

namespace Taldalio.Office.Outlook.Addin.VDialer
{
	/// <summary>
	/// Adds a popup with one button per phone number to the context menu of a selected contact; a
	/// button dials its number.
	/// </summary>
	class VDialerContextMenuHandler : OutlookItemContextMenuHandler
	{
		public VDialerContextMenuHandler(Application app) : base(app) { }

		protected override void OnItemContextMenuDisplay(CommandBar cmd, Selection sel)
		{
			ContactItem contact = sel.Count == 1 ? sel[1] as ContactItem : null;
			if (contact == null)
				return;
			ContactInfo info = new ContactInfo(contact);
			if (!info.HasPhoneNumbers)
				return;

			CommandBarPopup popup = AddCommandBarPopup(cmd, Resources.MENU_CONTEXT_TITLE, Resources.MENU_CONTEXT_TITLE);
			for (int i = 0; i < info.PhoneNumbers.Count; i++)
			{
				int index = i;
				CommandBarButton button = AddCommandBarButton(popup, info.PhoneNumbers[i].ToString(), info.PhoneNumbers[i].Id);
				button.Click += delegate(CommandBarButton ctrl, ref bool cancelDefault)
				{
					info.SelectedIndex = index;
					new Dialer(info).Dial();
				};
			}
		}
	}
}

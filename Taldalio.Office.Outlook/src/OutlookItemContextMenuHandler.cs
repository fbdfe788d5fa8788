using System;

namespace Taldalio.Office.Outlook
{
	using Outlook = Microsoft.Office.Interop.Outlook;
	using Office = Microsoft.Office.Core;

	public partial class OutlookItemContextMenuHandler : IDisposable
	{
		private Outlook.Application _app;

		/// <summary>
		/// Raised when the item menu is displayed
		/// </summary>
		protected virtual void OnItemContextMenuDisplay(Office.CommandBar cmd, Outlook.Selection sel)
		{
		}

		/// <summary>
		/// Raised when the item menu is closed
		/// </summary>
		protected virtual void OnContextMenuClose(Outlook.OlContextMenu ctxMenu)
		{
		}

		/// <summary>
		/// Adds a CommandBarPopup to exsisting commandBars item menus
		/// </summary>
		public static Office.CommandBarPopup AddCommandBarPopup(Office.CommandBar parent,
														string caption, string tag)
		{
			// Type.Missing for the other arguments appends a new, non-temporary control at the end
			// of the parent.
			Office.CommandBarPopup cPopUp = (Office.CommandBarPopup)parent.Controls.
				Add(Office.MsoControlType.msoControlPopup, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

			cPopUp.Caption = caption;
			cPopUp.Visible = true;
			// The tag lets later code find this control again.
			cPopUp.Tag = tag;
			return cPopUp;
		}

		/// <summary>
		/// Adds a CommandBarButton to a CommandBarPopup item
		/// </summary>
		public static Office.CommandBarButton AddCommandBarButton(Office.CommandBarPopup parent,
				string caption, string tag)
		{
			// Appended at the end of the popup, the same as in AddCommandBarPopup.
			Office.CommandBarButton cButton = (Office.CommandBarButton)parent.Controls.Add
				(Office.MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

			cButton.Caption = caption;
			cButton.Visible = true;
			cButton.Tag = tag;

			return cButton;
		}
	}
}

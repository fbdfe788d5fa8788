/*
 * Construction subscribes to the application's item context menu display and close events; Dispose
 * removes both handlers from the same stored Application.
 */
namespace Taldalio.Office.Outlook
{
	using Outlook = Microsoft.Office.Interop.Outlook;

	public partial class OutlookItemContextMenuHandler
	{
		public OutlookItemContextMenuHandler(Outlook.Application app)
		{
			_app = app;
			_app.ItemContextMenuDisplay += OnItemContextMenuDisplay;
			_app.ContextMenuClose += OnContextMenuClose;
		}

		public void Dispose()
		{
			_app.ItemContextMenuDisplay -= OnItemContextMenuDisplay;
			_app.ContextMenuClose -= OnContextMenuClose;
		}
	}
}

using Microsoft.Office.Interop.Outlook;
using Taldalio.Office.Outlook;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VDialer.Tests
{
	/// <summary>The one Outlook session of the test run, as Outlook hands it to the add-in.</summary>
	static class Host
	{
		public static readonly Application App = Load();

		static Application Load()
		{
			Application app = new Application();
			OutlookManager.Init(app);
			return app;
		}
	}
}

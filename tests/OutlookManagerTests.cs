/*
 * Checks OutlookManager against the Host session: how journal folders are listed across stores,
 * creating a journal item in a folder referenced only by its id, and adding a registered page when
 * Outlook asks for option pages. Folders added here stay in the shared session.
 */
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using Taldalio.Office.Outlook;
using Xunit;

namespace VDialer.Tests
{
	public class OutlookManagerTests : Hosted
	{
		[Fact]
		public void JournalFoldersOfEveryStoreButPublicOnesDepthFirst()
		{
			NameSpace session = Host.App.Session;
			Folder journal = (Folder)session.GetDefaultFolder(OlDefaultFolders.olFolderJournal);
			journal.Folders.Add("Old calls", OlItemType.olJournalItem);
			// The journal folder sits under a mail folder, so the search has to descend through
			// folders that are not journals.
			Folder projects = session.Stores[1].Root.Folders.Add("Projects", OlItemType.olMailItem);
			projects.Folders.Add("Project calls", OlItemType.olJournalItem);
			// Journal folders in a public folder store are left out of the result.
			session.Stores.Add("Public Folders", OlExchangeStoreType.olExchangePublicFolder)
				.Root.Folders.Add("Shared journal", OlItemType.olJournalItem);
			session.Stores.Add("Archive", OlExchangeStoreType.olNotExchange)
				.Root.Folders.Add("Archived calls", OlItemType.olJournalItem);

			OutlookFolderRef[] refs = OutlookManager.GetJournalFolders();

			// The expected order is depth first by store: the default journal, its subfolder, the
			// nested project folder, then the archive store.
			Assert.Equal(new[] { "Personal Folders - Journal", "Personal Folders - Old calls",
				"Personal Folders - Project calls", "Archive - Archived calls" }, refs.Select(r => r.ToString()));
			Assert.Equal(journal.EntryID, refs[0].FolderId);
		}

		[Fact]
		public void CreateJournalInFolderReadBackFromItsId()
		{
			Folder calls = (Folder)Host.App.Session.GetDefaultFolder(OlDefaultFolders.olFolderJournal);
			// The reference is rebuilt from the id alone, so Folder has to look the folder up.
			OutlookFolderRef fref = new OutlookFolderRef(OutlookManager.GetDefaultJournalFolder().Id);

			JournalItem item = OutlookManager.CreateJournal(fref);
			item.Save();

			Assert.Same(calls, fref.Folder);
			Assert.Contains(item, calls.Items.Cast<object>());
		}

		[Fact]
		public void RegisteredOptionPageIsAddedWhenOutlookAsksForPages()
		{
			OutlookManager.AddOptionPage(typeof(OutlookPropertyPage), "Registered page");
			PropertyPages pages = new PropertyPages();

			Host.App.RaiseOptionsPagesAdd(pages);

			Assert.Contains(pages, p => p.Value == "Registered page" && p.Key is OutlookPropertyPage);
		}
	}
}

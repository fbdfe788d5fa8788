using System;
using System.Collections.Generic;

namespace Taldalio.Office.Outlook
{
	using Outlook = Microsoft.Office.Interop.Outlook;
	using Office = Microsoft.Office.Core;

	/// <summary>
	/// Init must be called before any member that uses Application, or they throw
	/// NullReferenceException.
	/// </summary>
	public static class OutlookManager
	{
		private static List<OptionPage> _optionPages = new List<OptionPage>();
		private static Outlook.Application _application = null;

		private class OptionPage
		{
			private Type _type;
			private string _title;

			public OptionPage(Type type, string title)
			{
				this._type = type;
				this._title = title;
			}

			public string Title
			{
				get { return this._title;}
			}

			public Outlook.PropertyPage Page
			{
				// A new page is created on each access. The type needs a public parameterless
				// constructor, and one that is not a PropertyPage gives null.
				get { return (Activator.CreateInstance(_type) as Outlook.PropertyPage);}
			}
		}

		public static void Init(Outlook.Application app)
		{
			_application = app;
			_application.OptionsPagesAdd += OnOptionPagesAdd;
		}

		/// <summary>
		/// Adds a page of the given PropertyPage type to Outlook's Options, under the given title
		/// </summary>
		public static void AddOptionPage(Type type, string title)
		{
			_optionPages.Add(new OptionPage(type, title));
		}

		/// <summary>
		/// A reference to the Application instance
		/// </summary>
		public static Outlook.Application Application
		{
			get { return _application;}
		}

		/// <summary>
		/// A collection of all categories available
		/// </summary>
		public static Outlook.Categories Categories
		{
			get
			{
				return Application.Session.Categories;
			}
		}

		private static void OnOptionPagesAdd(Outlook.PropertyPages pages)
		{
			if(_optionPages.Count == 0)
				return;

			foreach(OptionPage opt in _optionPages)
			{
				pages.Add(opt.Page, opt.Title);
			}
		}

		/// <summary>
		/// Get the folders and stores corresponding to the specified types
		/// </summary>
		public static OutlookFolderRef[] GetFolders(Outlook.OlItemType itemType)
		{
			Outlook.Stores stores = Application.Session.Stores;
			List<OutlookFolderRef> refs = new List<OutlookFolderRef>();
			foreach(Microsoft.Office.Interop.Outlook.Store store in stores)
			{
				// Public folder stores are skipped.
				if(!store.ExchangeStoreType.Equals(Microsoft.Office.Interop.Outlook.OlExchangeStoreType.olExchangePublicFolder))
				{
					GetFolders(refs, (Outlook.Folder)store.GetRootFolder(), itemType);
				}
			}
			return refs.ToArray();
		}

		/// <summary>
		/// Get all the folder references down the road...
		/// </summary>
		private static void GetFolders(List<OutlookFolderRef> refs, Outlook.Folder root, Outlook.OlItemType itemType)
		{
			// The root folder itself is never added, only the folders below it.
			if(root.Folders == null || root.Folders.Count == 0)
				return;
			foreach(Outlook.Folder folder in root.Folders)
			{
				//check the item type
				if(folder.DefaultItemType.Equals(itemType))
				{
					refs.Add(new OutlookFolderRef(folder.StoreID, folder.Store.DisplayName, folder.EntryID, folder.Name));
				}
				// Every folder is searched, matching or not, so a matching folder under a
				// non-matching parent is still found. The result is depth-first, each parent
				// before its children.
				GetFolders (refs, folder, itemType);
			}

		}

		/// <summary>
		/// Get all folder for the Journal item type
		/// </summary>
		public static OutlookFolderRef[] GetJournalFolders()
		{
			return GetFolders (Outlook.OlItemType.olJournalItem);
		}

		public static OutlookFolderRef GetDefaultJournalFolder()
		{
			Outlook.Folder jfolder = (Outlook.Folder) Application.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderJournal);
			if(jfolder == null)
				return null;
			// Built with store and folder names, so ToString shows readable text.
			return new OutlookFolderRef(jfolder.StoreID, jfolder.Store.DisplayName, jfolder.EntryID, jfolder.Name);
		}

		public static Outlook.JournalItem CreateJournal()
		{
			return (Outlook.JournalItem) Application.CreateItem(Outlook.OlItemType.olJournalItem);
		}

		public static Outlook.JournalItem CreateJournal(OutlookFolderRef fref)
		{
			// Gives null if the added item is not a JournalItem.
			return fref.Folder.Items.Add(Outlook.OlItemType.olJournalItem) as Outlook.JournalItem;
		}

	}
}

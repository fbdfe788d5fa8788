// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook), which needs Outlook
// itself. Plain in-memory objects with only the members VDialer and its example host call; the
// methods marked host-side are the host's part (what Outlook does when the user acts).
using System;
using System.Collections;
using System.Collections.Generic;
namespace Microsoft.Office.Interop.Outlook
{
	using Office = Microsoft.Office.Core;

	public enum OlItemType { olMailItem = 0, olContactItem = 2, olJournalItem = 4 }
	public enum OlDefaultFolders { olFolderContacts = 10, olFolderJournal = 11 }
	public enum OlExchangeStoreType { olPrimaryExchangeMailbox = 0, olExchangePublicFolder = 2, olNotExchange = 3 }
	public enum OlSensitivity { olNormal = 0, olPersonal = 1, olPrivate = 2, olConfidential = 3 }
	public enum OlContextMenu { olItemContextMenu = 0 }

	public delegate void ItemContextMenuDisplayEventHandler(Office.CommandBar CommandBar, Selection Selection);
	public delegate void ContextMenuCloseEventHandler(OlContextMenu ContextMenu);
	public delegate void OptionsPagesAddEventHandler(PropertyPages Pages);
	public delegate void NewInspectorEventHandler(Inspector Inspector);

	public class Application
	{
		public Application() { Session = new NameSpace(); }

		public NameSpace Session { get; private set; }
		public event ItemContextMenuDisplayEventHandler ItemContextMenuDisplay;
		public event ContextMenuCloseEventHandler ContextMenuClose;
		public event OptionsPagesAddEventHandler OptionsPagesAdd;
		/// <summary>Outlook raises this through Application.Inspectors.</summary>
		public event NewInspectorEventHandler NewInspector;

		public object CreateItem(OlItemType ItemType)
		{
			OlDefaultFolders kind = ItemType == OlItemType.olContactItem ? OlDefaultFolders.olFolderContacts : OlDefaultFolders.olFolderJournal;
			// Only contact and journal items can be made here, and every other type looks in the
			// journal folder and then throws ArgumentException; Outlook's CreateItem makes an item
			// of any type it knows.
			return ((Folder)Session.GetDefaultFolder(kind)).Items.Create(ItemType);
		}

		// Host-side: the user right-clicked the selection, closed the menu, opened Options, opened an item.
		public void RaiseItemContextMenuDisplay(Office.CommandBar bar, Selection selection) { if (ItemContextMenuDisplay != null) ItemContextMenuDisplay(bar, selection); }
		public void RaiseContextMenuClose(OlContextMenu menu) { if (ContextMenuClose != null) ContextMenuClose(menu); }
		public void RaiseOptionsPagesAdd(PropertyPages pages) { if (OptionsPagesAdd != null) OptionsPagesAdd(pages); }
		public Inspector OpenInspector(object item)
		{
			Inspector inspector = new Inspector(item);
			if (NewInspector != null) NewInspector(inspector);
			return inspector;
		}
	}

	public class NameSpace
	{
		public NameSpace()
		{
			Stores = new Stores();
			Categories = new Categories();
			Store store = Stores.Add("Personal Folders", OlExchangeStoreType.olNotExchange);
			store.Root.Folders.Add("Contacts", OlItemType.olContactItem);
			store.Root.Folders.Add("Journal", OlItemType.olJournalItem);
		}

		public Stores Stores { get; private set; }
		public Categories Categories { get; private set; }

		public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
		{
			OlItemType type = FolderType == OlDefaultFolders.olFolderContacts ? OlItemType.olContactItem : OlItemType.olJournalItem;
			// Only the first store is searched, and any folder type but contacts is taken as the
			// journal; Outlook's GetDefaultFolder serves every default folder type.
			foreach (Folder folder in Stores[1].Root.Folders)
				if (folder.DefaultItemType == type) return folder;
			return null;
		}

		/// <summary>
		/// An id that matches no store or folder gives null here, while Outlook's GetFolderFromID
		/// raises an error.
		/// </summary>
		public MAPIFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore)
		{
			foreach (Store store in Stores)
				if (store.StoreID == (string)EntryIDStore) return store.Root.Find(EntryIDFolder);
			return null;
		}
	}

	public class Stores : IEnumerable
	{
		private readonly List<Store> _stores = new List<Store>();
		public Store this[int index] { get { return _stores[index - 1]; } }
		public IEnumerator GetEnumerator() { return _stores.GetEnumerator(); }

		// Host-side: mounts a store (a mailbox, a public-folder store, a .pst file).
		public Store Add(string displayName, OlExchangeStoreType type)
		{
			Store store = new Store(displayName, type);
			_stores.Add(store);
			return store;
		}
	}

	public class Store
	{
		internal Store(string displayName, OlExchangeStoreType type)
		{
			DisplayName = displayName;
			ExchangeStoreType = type;
			StoreID = Folder.Id(displayName);
			Root = new Folder(this, displayName, OlItemType.olMailItem);
		}

		public string DisplayName { get; private set; }
		public string StoreID { get; private set; }
		public OlExchangeStoreType ExchangeStoreType { get; private set; }
		/// <summary>Host-side: the root folder as a Folder.</summary>
		public Folder Root { get; private set; }
		public MAPIFolder GetRootFolder() { return Root; }
	}

	/// <summary>The interop's base folder interface; Folder is the class behind it.</summary>
	public interface MAPIFolder { }

	public class Folder : MAPIFolder
	{
		internal Folder(Store store, string name, OlItemType type, string parentId = "")
		{
			Store = store;
			Name = name;
			DefaultItemType = type;
			// The id here is a hash of the store id, the parent's id and the name, so it is the
			// same in every session; Outlook assigns entry ids that are not built from names.
			EntryID = "0000" + Id(store.StoreID + parentId + "/" + name);
			Folders = new Folders(this);
			Items = new Items(this);
		}

		public string Name { get; private set; }
		public string EntryID { get; private set; }
		public string StoreID { get { return Store.StoreID; } }
		public Store Store { get; private set; }
		public OlItemType DefaultItemType { get; private set; }
		public Folders Folders { get; private set; }
		public Items Items { get; private set; }

		/// <summary>Ids follow from names, so that a saved id finds its folder in the next session too.</summary>
		internal static string Id(string name)
		{
			return BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(name))).Replace("-", "");
		}

		internal Folder Find(string entryId)
		{
			if (EntryID == entryId) return this;
			foreach (Folder child in Folders)
			{
				Folder found = child.Find(entryId);
				if (found != null) return found;
			}
			return null;
		}
	}

	public class Folders : IEnumerable
	{
		private readonly Folder _parent;
		private readonly List<Folder> _folders = new List<Folder>();
		internal Folders(Folder parent) { _parent = parent; }
		public int Count { get { return _folders.Count; } }
		public IEnumerator GetEnumerator() { return _folders.GetEnumerator(); }

		public Folder Add(string Name, OlItemType Type)
		{
			Folder folder = new Folder(_parent.Store, Name, Type, _parent.EntryID);
			_folders.Add(folder);
			return folder;
		}
	}

	public class Items : IEnumerable
	{
		private readonly Folder _folder;
		internal readonly List<object> List = new List<object>();
		internal Items(Folder folder) { _folder = folder; }
		public int Count { get { return List.Count; } }
		public IEnumerator GetEnumerator() { return List.GetEnumerator(); }

		/// <summary>Makes an item of this folder; it is put into the folder when saved.</summary>
		public object Add(object Type)
		{
			object item = Create((OlItemType)Type);
			// A contact counts among the folder's items as soon as it is made, but a journal item
			// counts only after Save; in Outlook, either kind joins the folder only when it is
			// saved.
			if (item is ContactItem) List.Add(item);
			return item;
		}

		internal object Create(OlItemType type)
		{
			if (type == OlItemType.olContactItem) return new ContactItem();
			if (type == OlItemType.olJournalItem) return new JournalItem(_folder);
			throw new ArgumentException("Unsupported item type " + type);
		}
	}

	public class ItemProperty
	{
		private readonly Dictionary<string, object> _values;
		private readonly string _name;
		internal ItemProperty(Dictionary<string, object> values, string name) { _values = values; _name = name; }
		public object Value
		{
			get { object value; return _values.TryGetValue(_name, out value) ? value : null; }
			set { _values[_name] = value; }
		}
	}

	public class ItemProperties
	{
		private readonly Dictionary<string, object> _values;
		internal ItemProperties(Dictionary<string, object> values) { _values = values; }
		public ItemProperty this[object index] { get { return new ItemProperty(_values, (string)index); } }
	}

	public class ContactItem
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		public ContactItem() { ItemProperties = new ItemProperties(_values); }

		public ItemProperties ItemProperties { get; private set; }
		public string FileAs { get { return (string)ItemProperties["FileAs"].Value; } set { ItemProperties["FileAs"].Value = value; } }
		public string CompanyName { get { return (string)ItemProperties["CompanyName"].Value; } set { ItemProperties["CompanyName"].Value = value; } }
		public string Categories { get { return (string)ItemProperties["Categories"].Value; } set { ItemProperties["Categories"].Value = value; } }
	}

	public class JournalItem
	{
		private readonly Folder _folder;
		internal JournalItem(Folder folder) { _folder = folder; Links = new Links(); }

		public string Type { get; set; }
		public string Subject { get; set; }
		public string Body { get; set; }
		public string Companies { get; set; }
		public string Categories { get; set; }
		public OlSensitivity Sensitivity { get; set; }
		public Links Links { get; private set; }
		/// <summary>Host-side: the folder that holds or will hold the item, and whether its form was shown.</summary>
		public Folder Parent { get { return _folder; } }
		public bool Shown { get; private set; }

		public void Save() { if (!_folder.Items.List.Contains(this)) _folder.Items.List.Add(this); }
		/// <summary>
		/// This only records that the form was shown: nothing is displayed, and Modal is ignored.
		/// </summary>
		public void Display(object Modal) { Shown = true; }
	}

	public class Links : IEnumerable
	{
		private readonly List<object> _items = new List<object>();
		public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
		public void Add(object Item) { _items.Add(Item); }
	}

	public class Selection
	{
		private readonly object[] _items;
		/// <summary>Host-side: the items the user selected.</summary>
		public Selection(params object[] items) { _items = items; }
		public int Count { get { return _items.Length; } }
		public object this[object Index] { get { return _items[(int)Index - 1]; } }
	}

	public class Category
	{
		internal Category(string name) { Name = name; }
		public string Name { get; private set; }
	}

	public class Categories : IEnumerable
	{
		private readonly List<Category> _list = new List<Category>();
		public IEnumerator GetEnumerator() { return _list.GetEnumerator(); }
		public Category this[object Index]
		{
			get { return _list.Find(c => c.Name.Equals((string)Index, StringComparison.OrdinalIgnoreCase)); }
		}
		public Category Add(object Name) { Category category = new Category((string)Name); _list.Add(category); return category; }
	}

	public class Inspector
	{
		internal Inspector(object item) { CurrentItem = item; }
		public object CurrentItem { get; private set; }
	}

	public class Explorer { }

	public interface PropertyPage
	{
		void GetPageInfo(ref string HelpFile, ref int HelpContext);
		bool Dirty { get; }
		void Apply();
	}

	public interface PropertyPageSite
	{
		void OnStatusChange();
	}

	/// <summary>The pages handed to OptionsPagesAdd; the host shows each with its title.</summary>
	public class PropertyPages : List<KeyValuePair<object, string>>
	{
		public void Add(object Page, string Title) { Add(new KeyValuePair<object, string>(Page, Title)); }
	}
}

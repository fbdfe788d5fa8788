// The example host: it does Outlook's part, and no more, so that VDialer can be loaded and used.
// It builds an Outlook session with the contacts of a text file, loads the add-in, and shows the
// contacts (right-click for the context menu, double-click to open an inspector with its ribbons),
// Outlook's Options with the pages the add-in adds, and the journal items of the journal folders.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Ribbon;
using Taldalio.Office.Outlook;
using Taldalio.Office.Outlook.Addin.VDialer;
using Form = System.Windows.Forms.Form;

namespace VDialerHost
{
	/// <summary>
	/// Main window of the example host; its static Main also builds the session, loads the add-in
	/// and unloads it after the window closes.
	/// </summary>
	class HostForm : Form
	{
		private readonly Microsoft.Office.Interop.Outlook.Application _app;
		private readonly ListView _contacts = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };
		private readonly ListView _journal = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

		/// <summary>
		/// Windows Forms requires a single-threaded apartment on its UI thread.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			System.Windows.Forms.Application.EnableVisualStyles();
			Microsoft.Office.Interop.Outlook.Application app = new Microsoft.Office.Interop.Outlook.Application();
			// Creates a journal folder, Project calls, inside the mail folder Projects in the
			// first store, so a journal folder exists below the top level.
			Folder root = app.Session.Stores[1].Root;
			root.Folders.Add("Projects", OlItemType.olMailItem).Folders.Add("Project calls", OlItemType.olJournalItem);
			foreach (string category in new[] { "Customers", "Suppliers", "Personal" })
				app.Session.Categories.Add(category);
			Items contacts = ((Folder)app.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts)).Items;
			// The path is the first argument, or contacts.txt in the working directory; blank
			// lines and lines beginning with # are skipped, and every other line becomes one
			// contact.
			foreach (string line in File.ReadAllLines(args.Length > 0 ? args[0] : "contacts.txt"))
			{
				if (line.Trim().Length == 0 || line.StartsWith("#"))
					continue;
				ContactItem contact = (ContactItem)contacts.Add(OlItemType.olContactItem);
				// Pairs are split on ';' and each name ends at its first '=', so "Body=a=b" sets
				// Body to "a=b", while a value cannot hold ';'.
				foreach (string setting in line.Split(';'))
					contact.ItemProperties[setting.Substring(0, setting.IndexOf('='))].Value = setting.Substring(setting.IndexOf('=') + 1);
			}
			// Load hands the add-in the application; Unload runs only after Run returns, once the
			// host window has closed.
			VDialerAddIn addIn = new VDialerAddIn();
			addIn.Load(app);
			System.Windows.Forms.Application.Run(new HostForm(app));
			addIn.Unload();
		}

		HostForm(Microsoft.Office.Interop.Outlook.Application app)
		{
			_app = app;
			Text = "VDialer example host (Outlook's part)";
			ClientSize = new Size(760, 480);
			_contacts.Columns.Add("Contact", 200);
			_contacts.Columns.Add("Company", 150);
			_contacts.Columns.Add("Categories", 120);
			// Contacts are listed once, here; each row's Tag keeps its ContactItem for the menu
			// and inspector handlers.
			foreach (ContactItem contact in ((Folder)app.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts)).Items)
				_contacts.Items.Add(new ListViewItem(new[] { contact.FileAs, contact.CompanyName, contact.Categories }) { Tag = contact });
			_contacts.MouseUp += OnContactsMouseUp;
			// ItemActivate fires on double-click or Enter; with MultiSelect off, SelectedItems[0]
			// is the activated contact.
			_contacts.ItemActivate += delegate { OpenInspector((ContactItem)_contacts.SelectedItems[0].Tag); };
			foreach (string column in new[] { "Journal folder", "Type", "Subject", "Company", "Categories", "Private", "Body" })
				_journal.Columns.Add(column, 110);

			Button options = new Button { Text = "Options...", Dock = DockStyle.Right, Width = 100 };
			options.Click += delegate { ShowOptions(); };
			Panel bar = new Panel { Dock = DockStyle.Top, Height = 28 };
			bar.Controls.Add(new Label { Text = "Contacts: right-click for the context menu, double-click to open", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft });
			bar.Controls.Add(options);
			SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 200 };
			split.Panel1.Controls.Add(_contacts);
			split.Panel2.Controls.Add(_journal);
			split.Panel2.Controls.Add(new Label { Text = "Journal items", Dock = DockStyle.Top, Height = 20 });
			Controls.Add(split);
			Controls.Add(bar);
			// A Windows Forms timer ticks on the UI thread, so ListJournal can touch the list
			// view; it runs once a second and decides itself whether to rebuild.
			Timer timer = new Timer { Interval = 1000, Enabled = true };
			timer.Tick += delegate { ListJournal(); };
		}

		/// <summary>What Outlook does on a right-click: it asks the add-ins to fill the item menu.</summary>
		private void OnContactsMouseUp(object sender, MouseEventArgs e)
		{
			ListViewItem item = _contacts.GetItemAt(e.X, e.Y);
			if (e.Button != MouseButtons.Right || item == null)
				return;
			item.Selected = true;
			CommandBar commandBar = new CommandBar();
			// VDialer's handler adds its popup to commandBar during this call, and only for a
			// single contact with phone numbers; otherwise the menu shows just Open.
			_app.RaiseItemContextMenuDisplay(commandBar, new Selection(item.Tag));
			ContextMenuStrip menu = new ContextMenuStrip();
			menu.Items.Add("Open").Click += delegate { OpenInspector((ContactItem)item.Tag); };
			AddControls(menu.Items, commandBar.Controls);
			// Raising ContextMenuClose when the menu closes mirrors Outlook, so handlers
			// subscribed to it run after each menu.
			menu.Closed += delegate { _app.RaiseContextMenuClose(OlContextMenu.olItemContextMenu); };
			menu.Show(_contacts, e.Location);
		}

		/// <summary>
		/// Mirrors the command bar recursively: a button runs Execute when clicked, and any other
		/// control is taken as a popup whose controls become a submenu. VDialer's popup with two
		/// numbers becomes one item with two subitems.
		/// </summary>
		private static void AddControls(ToolStripItemCollection items, CommandBarControls controls)
		{
			foreach (CommandBarControl control in controls)
			{
				ToolStripMenuItem menuItem = new ToolStripMenuItem(control.Caption) { Visible = control.Visible };
				CommandBarButton button = control as CommandBarButton;
				if (button != null)
					menuItem.Click += delegate { button.Execute(); };
				else
					AddControls(menuItem.DropDownItems, ((CommandBarPopup)control).Controls);
				items.Add(menuItem);
			}
		}

		/// <summary>An inspector window holding the ribbons the add-in made for it.</summary>
		private void OpenInspector(ContactItem contact)
		{
			Inspector inspector = _app.OpenInspector(contact);
			Form form = new Form { Text = contact.FileAs + " - Contact", ClientSize = new Size(420, 140) };
			FlowLayoutPanel ribbonBar = new FlowLayoutPanel { Dock = DockStyle.Fill };
			// One group box per group of each ribbon made for this inspector; Enabled is copied
			// once, so a later change on the ribbon button is not reflected.
			foreach (OfficeRibbon ribbon in new RibbonReadOnlyCollection().GetRibbonContextCollection<RibbonReadOnlyCollection>(inspector))
				foreach (RibbonTab tab in ribbon.Tabs)
					foreach (RibbonGroup group in tab.Groups)
					{
						GroupBox box = new GroupBox { Text = tab.Label + ": " + group.Label, Size = new Size(180, 100) };
						FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill };
						foreach (RibbonControl control in group.Items)
						{
							RibbonButton ribbonButton = control as RibbonButton;
							Button button = new Button { Text = control.Label, Enabled = control.Enabled, Size = new Size(70, 50) };
							// Only RibbonButtons forward clicks; other ribbon controls show as
							// buttons that do nothing.
							if (ribbonButton != null)
								button.Click += delegate { ribbonButton.PerformClick(); };
							buttons.Controls.Add(button);
						}
						box.Controls.Add(buttons);
						ribbonBar.Controls.Add(box);
					}
			form.Controls.Add(ribbonBar);
			form.Show(this);
		}

		/// <summary>Outlook's Options: each page the add-ins add is a tab; OK and Apply apply the pages.</summary>
		private void ShowOptions()
		{
			PropertyPages pages = new PropertyPages();
			// The add-in adds its page during this raise; each entry pairs the page control (Key)
			// with its tab title (Value).
			_app.RaiseOptionsPagesAdd(pages);
			Form form = new Form { Text = "Options", ClientSize = new Size(420, 640), FormBorderStyle = FormBorderStyle.FixedDialog };
			TabControl tabs = new TabControl { Dock = DockStyle.Fill };
			foreach (var page in pages)
			{
				TabPage tab = new TabPage(page.Value);
				Control control = (Control)page.Key;
				control.Dock = DockStyle.Fill;
				tab.Controls.Add(control);
				tabs.TabPages.Add(tab);
			}
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
			Button ok = new Button { Text = "OK" }, cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel }, apply = new Button { Text = "Apply" };
			// OK and Apply both call Apply on every page, and OK then closes; Cancel only closes,
			// so pages applied earlier keep what they saved.
			EventHandler applyAll = delegate { foreach (var page in pages) ((PropertyPage)page.Key).Apply(); };
			apply.Click += applyAll;
			ok.Click += applyAll;
			ok.Click += delegate { form.Close(); };
			buttons.Controls.AddRange(new Control[] { cancel, apply, ok });
			form.Controls.Add(tabs);
			form.Controls.Add(buttons);
			form.CancelButton = cancel;
			form.ShowDialog(this);
		}

		private void ListJournal()
		{
			// The total item count across the journal folders is compared with the rows shown.
			// With folders of 3 and 1 items and 4 rows, nothing is rebuilt, so an edit that keeps
			// the count stays unseen until the count changes.
			OutlookFolderRef[] folders = OutlookManager.GetJournalFolders();
			int count = 0;
			foreach (OutlookFolderRef fref in folders)
				count += fref.Folder.Items.Count;
			if (count == _journal.Items.Count)
				return;
			_journal.Items.Clear();
			foreach (OutlookFolderRef fref in folders)
				foreach (JournalItem item in fref.Folder.Items)
					_journal.Items.Add(new ListViewItem(new[] { fref.ToString(), item.Type, item.Subject, item.Companies, item.Categories,
						item.Sensitivity == OlSensitivity.olPrivate ? "Yes" : "No", item.Body }));
		}
	}
}

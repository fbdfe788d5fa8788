/*
 * Edits the shared journal options. The constructor copies
 * VDialerConfiguration.Instance.JournalOptions into the controls, and OK writes the controls back
 * and saves them. Each list is filled before its selection is set, because SelectedItem only
 * selects an entry already in the list. Cancel closes through its DialogResult and leaves the
 * options unchanged.
 */
using System;
using System.Windows.Forms;
using Taldalio.Office.Outlook.Addin.VDialer.Properties;

namespace Taldalio.Office.Outlook.Addin.VDialer
{
	/// <summary>
	/// Dialog for the journal entries of placed calls; OK writes VDialerJournalOptions.
	/// </summary>
	public class VDialerJournalOptionsForm : Form
	{
		public VDialerJournalOptionsForm()
		{
			InitializeComponent();
			VDialerJournalOptions options = VDialerConfiguration.Instance.JournalOptions;

			_cmbFolder.Items.AddRange(OutlookManager.GetJournalFolders());
			_cmbFolder.SelectedItem = options.Folder;
			_rdoDefaultFolder.Checked = options.UseDefaultFolder;
			_rdoFolder.Checked = !options.UseDefaultFolder;
			_cmbSubject.Items.AddRange(StringUtil.GetOptions(Resources.JOURNAL_OPTIONS_SUBJECT));
			// A fresh Option instance is selected only if it equals a listed one, so Option's
			// equality decides the match.
			_cmbSubject.SelectedItem = new StringUtil.Option(options.Subject);
			_txtEntryType.Text = options.EntryType;
			// The fixed choices, then the session's categories by name.
			_cmbCategory.Items.AddRange(StringUtil.GetOptions(Resources.JOURNAL_OPTIONS_CATEGORY));
			foreach (Microsoft.Office.Interop.Outlook.Category category in OutlookManager.Categories)
				_cmbCategory.Items.Add(category.Name);
			// The stored category is tried first as a fixed choice, then as a category name: with
			// "Customers" stored and no such Option, SelectedIndex is -1 and the plain string
			// entry is selected instead.
			_cmbCategory.SelectedItem = new StringUtil.Option(options.Category);
			if (_cmbCategory.SelectedIndex < 0)
				_cmbCategory.SelectedItem = options.Category;
			_chkLinkContact.Checked = options.LinkContact;
			_chkCopyCompany.Checked = options.CopyCompany;
			_chkMarkPrivate.Checked = options.MarkPrivate;
			_chkAutoSave.Checked = options.AutoSave;
			_chkOpenForm.Checked = options.OpenForm;
		}

		private void OnBtnOk(object sender, EventArgs e)
		{
			VDialerJournalOptions options = VDialerConfiguration.Instance.JournalOptions;
			options.UseDefaultFolder = _rdoDefaultFolder.Checked;
			options.Folder = (OutlookFolderRef)_cmbFolder.SelectedItem;
			options.Subject = ((StringUtil.Option)_cmbSubject.SelectedItem).Id;
			options.EntryType = _txtEntryType.Text;
			// The reverse of the load: a fixed choice is saved by its Id, a category name as the
			// plain string.
			StringUtil.Option category = _cmbCategory.SelectedItem as StringUtil.Option;
			options.Category = category != null ? category.Id : (string)_cmbCategory.SelectedItem;
			options.LinkContact = _chkLinkContact.Checked;
			options.CopyCompany = _chkCopyCompany.Checked;
			options.MarkPrivate = _chkMarkPrivate.Checked;
			options.AutoSave = _chkAutoSave.Checked;
			options.OpenForm = _chkOpenForm.Checked;
			options.Save();
			// Setting DialogResult closes the modal dialog and reports OK to ShowDialog.
			DialogResult = DialogResult.OK;
		}

		#region Windows Form Designer generated code

		internal RadioButton _rdoDefaultFolder;
		internal RadioButton _rdoFolder;
		internal ComboBox _cmbFolder;
		internal Label _lblSubject;
		internal ComboBox _cmbSubject;
		internal Label _lblEntryType;
		internal TextBox _txtEntryType;
		internal Label _lblCategory;
		internal ComboBox _cmbCategory;
		internal CheckBox _chkLinkContact;
		internal CheckBox _chkCopyCompany;
		internal CheckBox _chkMarkPrivate;
		internal CheckBox _chkAutoSave;
		internal CheckBox _chkOpenForm;
		internal Button _btnOk;
		internal Button _btnCancel;


		private void InitializeComponent()
		{
			_rdoDefaultFolder = new RadioButton();
			_rdoFolder = new RadioButton();
			_cmbFolder = new ComboBox();
			_lblSubject = new Label();
			_cmbSubject = new ComboBox();
			_lblEntryType = new Label();
			_txtEntryType = new TextBox();
			_lblCategory = new Label();
			_cmbCategory = new ComboBox();
			_chkLinkContact = new CheckBox();
			_chkCopyCompany = new CheckBox();
			_chkMarkPrivate = new CheckBox();
			_chkAutoSave = new CheckBox();
			_chkOpenForm = new CheckBox();
			_btnOk = new Button();
			_btnCancel = new Button();
			// 
			// _rdoDefaultFolder
			// 
			_rdoDefaultFolder.AutoSize = true;
			_rdoDefaultFolder.Location = new System.Drawing.Point(12, 12);
			_rdoDefaultFolder.Name = "_rdoDefaultFolder";
			_rdoDefaultFolder.Size = new System.Drawing.Size(200, 17);
			_rdoDefaultFolder.Text = "Default journal folder";
			// 
			// _rdoFolder
			// 
			_rdoFolder.AutoSize = true;
			_rdoFolder.Location = new System.Drawing.Point(12, 38);
			_rdoFolder.Name = "_rdoFolder";
			_rdoFolder.Size = new System.Drawing.Size(100, 17);
			_rdoFolder.Text = "This folder:";
			// 
			// _cmbFolder
			// 
			_cmbFolder.Location = new System.Drawing.Point(120, 36);
			_cmbFolder.Name = "_cmbFolder";
			_cmbFolder.Size = new System.Drawing.Size(230, 21);
			_cmbFolder.DropDownStyle = ComboBoxStyle.DropDownList;
			// 
			// _lblSubject
			// 
			_lblSubject.AutoSize = true;
			_lblSubject.Location = new System.Drawing.Point(12, 69);
			_lblSubject.Name = "_lblSubject";
			_lblSubject.Size = new System.Drawing.Size(100, 13);
			_lblSubject.Text = "Subject:";
			// 
			// _cmbSubject
			// 
			_cmbSubject.Location = new System.Drawing.Point(120, 66);
			_cmbSubject.Name = "_cmbSubject";
			_cmbSubject.Size = new System.Drawing.Size(230, 21);
			_cmbSubject.DropDownStyle = ComboBoxStyle.DropDownList;
			// 
			// _lblEntryType
			// 
			_lblEntryType.AutoSize = true;
			_lblEntryType.Location = new System.Drawing.Point(12, 97);
			_lblEntryType.Name = "_lblEntryType";
			_lblEntryType.Size = new System.Drawing.Size(100, 13);
			_lblEntryType.Text = "Entry type:";
			// 
			// _txtEntryType
			// 
			_txtEntryType.Location = new System.Drawing.Point(120, 94);
			_txtEntryType.Name = "_txtEntryType";
			_txtEntryType.Size = new System.Drawing.Size(230, 20);
			// 
			// _lblCategory
			// 
			_lblCategory.AutoSize = true;
			_lblCategory.Location = new System.Drawing.Point(12, 125);
			_lblCategory.Name = "_lblCategory";
			_lblCategory.Size = new System.Drawing.Size(100, 13);
			_lblCategory.Text = "Category:";
			// 
			// _cmbCategory
			// 
			_cmbCategory.Location = new System.Drawing.Point(120, 122);
			_cmbCategory.Name = "_cmbCategory";
			_cmbCategory.Size = new System.Drawing.Size(230, 21);
			_cmbCategory.DropDownStyle = ComboBoxStyle.DropDownList;
			// 
			// _chkLinkContact
			// 
			_chkLinkContact.AutoSize = true;
			_chkLinkContact.Location = new System.Drawing.Point(12, 154);
			_chkLinkContact.Name = "_chkLinkContact";
			_chkLinkContact.Size = new System.Drawing.Size(200, 17);
			_chkLinkContact.Text = "Link the contact";
			// 
			// _chkCopyCompany
			// 
			_chkCopyCompany.AutoSize = true;
			_chkCopyCompany.Location = new System.Drawing.Point(12, 177);
			_chkCopyCompany.Name = "_chkCopyCompany";
			_chkCopyCompany.Size = new System.Drawing.Size(200, 17);
			_chkCopyCompany.Text = "Copy the contact's company";
			// 
			// _chkMarkPrivate
			// 
			_chkMarkPrivate.AutoSize = true;
			_chkMarkPrivate.Location = new System.Drawing.Point(12, 200);
			_chkMarkPrivate.Name = "_chkMarkPrivate";
			_chkMarkPrivate.Size = new System.Drawing.Size(200, 17);
			_chkMarkPrivate.Text = "Mark private";
			// 
			// _chkAutoSave
			// 
			_chkAutoSave.AutoSize = true;
			_chkAutoSave.Location = new System.Drawing.Point(12, 223);
			_chkAutoSave.Name = "_chkAutoSave";
			_chkAutoSave.Size = new System.Drawing.Size(200, 17);
			_chkAutoSave.Text = "Save the entry";
			// 
			// _chkOpenForm
			// 
			_chkOpenForm.AutoSize = true;
			_chkOpenForm.Location = new System.Drawing.Point(12, 246);
			_chkOpenForm.Name = "_chkOpenForm";
			_chkOpenForm.Size = new System.Drawing.Size(200, 17);
			_chkOpenForm.Text = "Open the entry";
			// 
			// _btnOk
			// 
			_btnOk.Location = new System.Drawing.Point(194, 278);
			_btnOk.Name = "_btnOk";
			_btnOk.Size = new System.Drawing.Size(75, 23);
			_btnOk.Text = "OK";
			_btnOk.Click += OnBtnOk;
			// 
			// _btnCancel
			// 
			_btnCancel.Location = new System.Drawing.Point(275, 278);
			_btnCancel.Name = "_btnCancel";
			_btnCancel.Size = new System.Drawing.Size(75, 23);
			_btnCancel.Text = "Cancel";
			_btnCancel.DialogResult = DialogResult.Cancel;
			// 
			// VDialerJournalOptionsForm
			// 
			AcceptButton = _btnOk;
			CancelButton = _btnCancel;
			ClientSize = new System.Drawing.Size(362, 313);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "VDialerJournalOptionsForm";
			ShowIcon = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Journal options";
			SuspendLayout();
			Controls.Add(_rdoDefaultFolder);
			Controls.Add(_rdoFolder);
			Controls.Add(_cmbFolder);
			Controls.Add(_lblSubject);
			Controls.Add(_cmbSubject);
			Controls.Add(_lblEntryType);
			Controls.Add(_txtEntryType);
			Controls.Add(_lblCategory);
			Controls.Add(_cmbCategory);
			Controls.Add(_chkLinkContact);
			Controls.Add(_chkCopyCompany);
			Controls.Add(_chkMarkPrivate);
			Controls.Add(_chkAutoSave);
			Controls.Add(_chkOpenForm);
			Controls.Add(_btnOk);
			Controls.Add(_btnCancel);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}

/*
 * Options page for the dialer. OnLoadSettings copies VDialerConfiguration.Instance into the
 * controls, OnSaveSettings checks the numeric fields, writes the controls back and saves, and each
 * edit marks the page dirty. OnChanged also keeps the dependent controls enabled only while their
 * checkbox is checked. Get numbers queries Vonage with the typed, not yet saved, user name and
 * password.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Taldalio.Office.Outlook.Addin.VDialer.Properties;
using Taldalio.Services.Vonage;

namespace Taldalio.Office.Outlook.Addin.VDialer
{
	/// <summary>
	/// VDialer's page in Outlook's Options: the Vonage account, the dialing rules, the dial dialog
	/// and the journal, read from and written to VDialerConfiguration.
	/// </summary>
	public class VDialerPropertyPage : OutlookPropertyPage
	{
		public VDialerPropertyPage()
			: base(Resources.PROP_PAGE_TITLE, string.Empty, 0)
		{
			InitializeComponent();
			// Only these three fields are validated; OnSaveSettings checks the same three.
			foreach (Control ctrl in new Control[] { _txtCountryCode, _txtInternationalPrefix, _txtLongDistancePrefix })
				AddValidator(ctrl, IsNumeric, Resources.ERROR_NUMERIC_FIELD);
			// TextChanged is hooked on every panel control, labels and buttons included, which is
			// why OnChanged ignores those senders; checkboxes also get CheckedChanged.
			foreach (Control ctrl in _pagePanel.Controls)
			{
				ctrl.TextChanged += OnChanged;
				if (ctrl is CheckBox)
					((CheckBox)ctrl).CheckedChanged += OnChanged;
			}
		}

		private static bool IsNumeric(Control ctrl, string value)
		{
			// The pattern also accepts empty text, while "+44" or "0 0" fail.
			return Regex.IsMatch(value, "^[0-9]*$");
		}

		private void OnChanged(object sender, EventArgs e)
		{
			if (sender is Button || sender is Label)
				return;
			// Unchecking Show dialog greys out Wait and Auto close but keeps their checked state,
			// which is still saved.
			_chkWait.Enabled = _chkAutoClose.Enabled = _chkShowDialog.Checked;
			_btnJournalOptions.Enabled = _chkCreateJournal.Checked;
			Dirty = true;
		}

		protected override void OnLoadSettings()
		{
			VDialerConfiguration config = VDialerConfiguration.Instance;
			_txtUserName.Text = config.UserName;
			_txtPassword.Text = config.Password;
			_cmbOwnNumber.Text = config.DisplayNumber;
			_chkContactCenter.Checked = config.UseContactCenter;
			_txtCountryCode.Text = config.CountryCode;
			_txtInternationalPrefix.Text = config.InternationalPrefix;
			_txtLongDistancePrefix.Text = config.LongDistancePrefix;
			_chkIgnoreExtension.Checked = config.IgnoreExtension;
			_chkShowDialog.Checked = config.ShowDialDialog;
			_chkWait.Checked = config.ShowDialDialogWait;
			_chkAutoClose.Checked = config.ShowDialDialogAutoClose;
			_chkCreateJournal.Checked = config.CreateJournal;
			// Called once directly so the enabled states match the loaded values.
			OnChanged(this, EventArgs.Empty);
		}

		protected override void OnSaveSettings()
		{
			// When one of the numeric fields reports an error, nothing is written and
			// base.OnSaveSettings is skipped, so the stored configuration keeps its old values.
			if (CheckError(_txtCountryCode) || CheckError(_txtInternationalPrefix) || CheckError(_txtLongDistancePrefix))
				return;
			VDialerConfiguration config = VDialerConfiguration.Instance;
			config.UserName = _txtUserName.Text;
			config.Password = _txtPassword.Text;
			config.DisplayNumber = _cmbOwnNumber.Text;
			config.UseContactCenter = _chkContactCenter.Checked;
			config.CountryCode = _txtCountryCode.Text;
			config.InternationalPrefix = _txtInternationalPrefix.Text;
			config.LongDistancePrefix = _txtLongDistancePrefix.Text;
			config.IgnoreExtension = _chkIgnoreExtension.Checked;
			config.ShowDialDialog = _chkShowDialog.Checked;
			config.ShowDialDialogWait = _chkWait.Checked;
			config.ShowDialDialogAutoClose = _chkAutoClose.Checked;
			config.CreateJournal = _chkCreateJournal.Checked;
			config.Save();
			// Reached only after config.Save has returned without throwing.
			base.OnSaveSettings();
		}

		private void OnBtnGetNumbers(object sender, EventArgs e)
		{
			try
			{
				// Any exception, from the service or otherwise, is shown in a message box; a
				// failure before Clear leaves the list as it was.
				string[] numbers = Click2Call.GetNumbers(_txtUserName.Text, _txtPassword.Text);
				_cmbOwnNumber.Items.Clear();
				_cmbOwnNumber.Items.AddRange(numbers);
				// The first number is chosen only when the box is empty, so a loaded or typed
				// number is kept.
				if (numbers.Length > 0 && _cmbOwnNumber.Text.Length == 0)
					_cmbOwnNumber.SelectedIndex = 0;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Resources.PROP_PAGE_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void OnBtnJournalOptions(object sender, EventArgs e)
		{
			// The dialog saves the journal options itself on OK, apart from this page's Apply.
			using (VDialerJournalOptionsForm form = new VDialerJournalOptionsForm())
				form.ShowDialog(this);
		}

		#region Component Designer generated code

		internal Taldalio.Office.Outlook.OutlookPropertyPageDivider _divAccount;
		internal Label _lblUserName;
		internal TextBox _txtUserName;
		internal Label _lblPassword;
		internal TextBox _txtPassword;
		internal Label _lblOwnNumber;
		internal ComboBox _cmbOwnNumber;
		internal Button _btnGetNumbers;
		internal CheckBox _chkContactCenter;
		internal Taldalio.Office.Outlook.OutlookPropertyPageDivider _divDialing;
		internal Label _lblCountryCode;
		internal TextBox _txtCountryCode;
		internal Label _lblInternationalPrefix;
		internal TextBox _txtInternationalPrefix;
		internal Label _lblLongDistancePrefix;
		internal TextBox _txtLongDistancePrefix;
		internal CheckBox _chkIgnoreExtension;
		internal Taldalio.Office.Outlook.OutlookPropertyPageDivider _divDialog;
		internal CheckBox _chkShowDialog;
		internal CheckBox _chkWait;
		internal CheckBox _chkAutoClose;
		internal Taldalio.Office.Outlook.OutlookPropertyPageDivider _divJournal;
		internal CheckBox _chkCreateJournal;
		internal Button _btnJournalOptions;


		private void InitializeComponent()
		{
			_divAccount = new Taldalio.Office.Outlook.OutlookPropertyPageDivider();
			_lblUserName = new Label();
			_txtUserName = new TextBox();
			_lblPassword = new Label();
			_txtPassword = new TextBox();
			_lblOwnNumber = new Label();
			_cmbOwnNumber = new ComboBox();
			_btnGetNumbers = new Button();
			_chkContactCenter = new CheckBox();
			_divDialing = new Taldalio.Office.Outlook.OutlookPropertyPageDivider();
			_lblCountryCode = new Label();
			_txtCountryCode = new TextBox();
			_lblInternationalPrefix = new Label();
			_txtInternationalPrefix = new TextBox();
			_lblLongDistancePrefix = new Label();
			_txtLongDistancePrefix = new TextBox();
			_chkIgnoreExtension = new CheckBox();
			_divDialog = new Taldalio.Office.Outlook.OutlookPropertyPageDivider();
			_chkShowDialog = new CheckBox();
			_chkWait = new CheckBox();
			_chkAutoClose = new CheckBox();
			_divJournal = new Taldalio.Office.Outlook.OutlookPropertyPageDivider();
			_chkCreateJournal = new CheckBox();
			_btnJournalOptions = new Button();
			// 
			// _divAccount
			// 
			_divAccount.Location = new System.Drawing.Point(8, 8);
			_divAccount.Name = "_divAccount";
			_divAccount.Size = new System.Drawing.Size(364, 17);
			_divAccount.Text = "Vonage account";
			// 
			// _lblUserName
			// 
			_lblUserName.AutoSize = true;
			_lblUserName.Location = new System.Drawing.Point(16, 33);
			_lblUserName.Name = "_lblUserName";
			_lblUserName.Size = new System.Drawing.Size(100, 13);
			_lblUserName.Text = "User name:";
			// 
			// _txtUserName
			// 
			_txtUserName.Location = new System.Drawing.Point(150, 30);
			_txtUserName.Name = "_txtUserName";
			_txtUserName.Size = new System.Drawing.Size(150, 20);
			// 
			// _lblPassword
			// 
			_lblPassword.AutoSize = true;
			_lblPassword.Location = new System.Drawing.Point(16, 59);
			_lblPassword.Name = "_lblPassword";
			_lblPassword.Size = new System.Drawing.Size(100, 13);
			_lblPassword.Text = "Password:";
			// 
			// _txtPassword
			// 
			_txtPassword.Location = new System.Drawing.Point(150, 56);
			_txtPassword.Name = "_txtPassword";
			_txtPassword.Size = new System.Drawing.Size(150, 20);
			_txtPassword.UseSystemPasswordChar = true;
			// 
			// _lblOwnNumber
			// 
			_lblOwnNumber.AutoSize = true;
			_lblOwnNumber.Location = new System.Drawing.Point(16, 85);
			_lblOwnNumber.Name = "_lblOwnNumber";
			_lblOwnNumber.Size = new System.Drawing.Size(100, 13);
			_lblOwnNumber.Text = "Own number:";
			// 
			// _cmbOwnNumber
			// 
			_cmbOwnNumber.Location = new System.Drawing.Point(150, 82);
			_cmbOwnNumber.Name = "_cmbOwnNumber";
			_cmbOwnNumber.Size = new System.Drawing.Size(150, 21);
			// 
			// _btnGetNumbers
			// 
			_btnGetNumbers.Location = new System.Drawing.Point(150, 108);
			_btnGetNumbers.Name = "_btnGetNumbers";
			_btnGetNumbers.Size = new System.Drawing.Size(100, 23);
			_btnGetNumbers.Text = "Get numbers";
			_btnGetNumbers.Click += OnBtnGetNumbers;
			// 
			// _chkContactCenter
			// 
			_chkContactCenter.AutoSize = true;
			_chkContactCenter.Location = new System.Drawing.Point(16, 138);
			_chkContactCenter.Name = "_chkContactCenter";
			_chkContactCenter.Size = new System.Drawing.Size(200, 17);
			_chkContactCenter.Text = "Use Contact Center";
			// 
			// _divDialing
			// 
			_divDialing.Location = new System.Drawing.Point(8, 166);
			_divDialing.Name = "_divDialing";
			_divDialing.Size = new System.Drawing.Size(364, 17);
			_divDialing.Text = "Dialing";
			// 
			// _lblCountryCode
			// 
			_lblCountryCode.AutoSize = true;
			_lblCountryCode.Location = new System.Drawing.Point(16, 191);
			_lblCountryCode.Name = "_lblCountryCode";
			_lblCountryCode.Size = new System.Drawing.Size(120, 13);
			_lblCountryCode.Text = "Country code:";
			// 
			// _txtCountryCode
			// 
			_txtCountryCode.Location = new System.Drawing.Point(150, 188);
			_txtCountryCode.Name = "_txtCountryCode";
			_txtCountryCode.Size = new System.Drawing.Size(60, 20);
			// 
			// _lblInternationalPrefix
			// 
			_lblInternationalPrefix.AutoSize = true;
			_lblInternationalPrefix.Location = new System.Drawing.Point(16, 217);
			_lblInternationalPrefix.Name = "_lblInternationalPrefix";
			_lblInternationalPrefix.Size = new System.Drawing.Size(120, 13);
			_lblInternationalPrefix.Text = "International prefix:";
			// 
			// _txtInternationalPrefix
			// 
			_txtInternationalPrefix.Location = new System.Drawing.Point(150, 214);
			_txtInternationalPrefix.Name = "_txtInternationalPrefix";
			_txtInternationalPrefix.Size = new System.Drawing.Size(60, 20);
			// 
			// _lblLongDistancePrefix
			// 
			_lblLongDistancePrefix.AutoSize = true;
			_lblLongDistancePrefix.Location = new System.Drawing.Point(16, 243);
			_lblLongDistancePrefix.Name = "_lblLongDistancePrefix";
			_lblLongDistancePrefix.Size = new System.Drawing.Size(120, 13);
			_lblLongDistancePrefix.Text = "Long distance prefix:";
			// 
			// _txtLongDistancePrefix
			// 
			_txtLongDistancePrefix.Location = new System.Drawing.Point(150, 240);
			_txtLongDistancePrefix.Name = "_txtLongDistancePrefix";
			_txtLongDistancePrefix.Size = new System.Drawing.Size(60, 20);
			// 
			// _chkIgnoreExtension
			// 
			_chkIgnoreExtension.AutoSize = true;
			_chkIgnoreExtension.Location = new System.Drawing.Point(16, 268);
			_chkIgnoreExtension.Name = "_chkIgnoreExtension";
			_chkIgnoreExtension.Size = new System.Drawing.Size(200, 17);
			_chkIgnoreExtension.Text = "Ignore extensions";
			// 
			// _divDialog
			// 
			_divDialog.Location = new System.Drawing.Point(8, 296);
			_divDialog.Name = "_divDialog";
			_divDialog.Size = new System.Drawing.Size(364, 17);
			_divDialog.Text = "Dial dialog";
			// 
			// _chkShowDialog
			// 
			_chkShowDialog.AutoSize = true;
			_chkShowDialog.Location = new System.Drawing.Point(16, 320);
			_chkShowDialog.Name = "_chkShowDialog";
			_chkShowDialog.Size = new System.Drawing.Size(250, 17);
			_chkShowDialog.Text = "Show the dial dialog";
			// 
			// _chkWait
			// 
			_chkWait.AutoSize = true;
			_chkWait.Location = new System.Drawing.Point(32, 343);
			_chkWait.Name = "_chkWait";
			_chkWait.Size = new System.Drawing.Size(250, 17);
			_chkWait.Text = "Wait until Call is pressed";
			// 
			// _chkAutoClose
			// 
			_chkAutoClose.AutoSize = true;
			_chkAutoClose.Location = new System.Drawing.Point(32, 366);
			_chkAutoClose.Name = "_chkAutoClose";
			_chkAutoClose.Size = new System.Drawing.Size(250, 17);
			_chkAutoClose.Text = "Close after a successful call";
			// 
			// _divJournal
			// 
			_divJournal.Location = new System.Drawing.Point(8, 394);
			_divJournal.Name = "_divJournal";
			_divJournal.Size = new System.Drawing.Size(364, 17);
			_divJournal.Text = "Journal";
			// 
			// _chkCreateJournal
			// 
			_chkCreateJournal.AutoSize = true;
			_chkCreateJournal.Location = new System.Drawing.Point(16, 418);
			_chkCreateJournal.Name = "_chkCreateJournal";
			_chkCreateJournal.Size = new System.Drawing.Size(250, 17);
			_chkCreateJournal.Text = "Create a journal entry for each call";
			// 
			// _btnJournalOptions
			// 
			_btnJournalOptions.Location = new System.Drawing.Point(32, 441);
			_btnJournalOptions.Name = "_btnJournalOptions";
			_btnJournalOptions.Size = new System.Drawing.Size(130, 23);
			_btnJournalOptions.Text = "Journal options...";
			_btnJournalOptions.Click += OnBtnJournalOptions;
			_pagePanel.SuspendLayout();
			SuspendLayout();
			_pagePanel.Controls.Add(_divAccount);
			_pagePanel.Controls.Add(_lblUserName);
			_pagePanel.Controls.Add(_txtUserName);
			_pagePanel.Controls.Add(_lblPassword);
			_pagePanel.Controls.Add(_txtPassword);
			_pagePanel.Controls.Add(_lblOwnNumber);
			_pagePanel.Controls.Add(_cmbOwnNumber);
			_pagePanel.Controls.Add(_btnGetNumbers);
			_pagePanel.Controls.Add(_chkContactCenter);
			_pagePanel.Controls.Add(_divDialing);
			_pagePanel.Controls.Add(_lblCountryCode);
			_pagePanel.Controls.Add(_txtCountryCode);
			_pagePanel.Controls.Add(_lblInternationalPrefix);
			_pagePanel.Controls.Add(_txtInternationalPrefix);
			_pagePanel.Controls.Add(_lblLongDistancePrefix);
			_pagePanel.Controls.Add(_txtLongDistancePrefix);
			_pagePanel.Controls.Add(_chkIgnoreExtension);
			_pagePanel.Controls.Add(_divDialog);
			_pagePanel.Controls.Add(_chkShowDialog);
			_pagePanel.Controls.Add(_chkWait);
			_pagePanel.Controls.Add(_chkAutoClose);
			_pagePanel.Controls.Add(_divJournal);
			_pagePanel.Controls.Add(_chkCreateJournal);
			_pagePanel.Controls.Add(_btnJournalOptions);
			_pagePanel.ResumeLayout(false);
			_pagePanel.PerformLayout();
			ResumeLayout(false);
		}

		#endregion
	}
}

/*
 * Tests VDialer's options page and the journal options dialog by setting their controls directly,
 * then applying them or pressing OK. The stored settings are read back through new instances made
 * with the non-public constructor, so what was persisted is checked rather than the in-memory
 * singleton. ShowPage obtains the page the way Outlook does, by raising OptionsPagesAdd and
 * picking the page by its title.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Taldalio.Office.Outlook;
using Taldalio.Office.Outlook.Addin.VDialer;
using Taldalio.Office.Outlook.Addin.VDialer.Interop;
using Taldalio.Office.Outlook.Addin.VDialer.Properties;
using Xunit;
using Form = System.Windows.Forms.Form;

namespace VDialer.Tests
{
	public class OptionsTests : Hosted
	{
		/// <summary>VDialer's page as Outlook's Options shows it.</summary>
		static VDialerPropertyPage ShowPage(Form options)
		{
			PropertyPages pages = new PropertyPages();
			Host.App.RaiseOptionsPagesAdd(pages);
			// Single fails if no page, or more than one page, carries the title.
			VDialerPropertyPage page = (VDialerPropertyPage)pages.Single(p => p.Value == Resources.PROP_PAGE_TITLE).Key;
			// Placing the page on a shown form creates its controls, as Outlook's dialog would.
			options.Controls.Add(page);
			options.Show();
			return page;
		}

		[Fact]
		public void AppliedSettingsComeBackOnAFreshLoad()
		{
			using (Form options = new Form())
			{
				VDialerPropertyPage page = ShowPage(options);
				page._txtUserName.Text = "carol";
				page._txtPassword.Text = "pw 2";
				page._cmbOwnNumber.Text = "+1 555 010 0003";
				page._txtCountryCode.Text = "44";
				page._txtInternationalPrefix.Text = "00";
				page._txtLongDistancePrefix.Text = "0";
				page._chkIgnoreExtension.Checked = false;
				page._chkShowDialog.Checked = true;
				page._chkWait.Checked = false;
				page._chkAutoClose.Checked = true;
				page._chkCreateJournal.Checked = true;
				page._chkContactCenter.Checked = false;
				Assert.True(page.Dirty);

				page.Apply();

				VDialerConfiguration loaded = Host.FreshLoad();
				Assert.Equal(new object[] { "carol", "pw 2", "+1 555 010 0003", "44", "00", "0", false, true, false, true, true, false },
					new object[] { loaded.UserName, loaded.Password, loaded.DisplayNumber, loaded.CountryCode, loaded.InternationalPrefix,
						loaded.LongDistancePrefix, loaded.IgnoreExtension, loaded.ShowDialDialog, loaded.ShowDialDialogWait,
						loaded.ShowDialDialogAutoClose, loaded.CreateJournal, loaded.UseContactCenter });
				string user, password;
				// The password is also kept in the credential store under CREDENTIALS_KEY, and
				// that copy is checked too.
				CredentialsInterop.ReadCredentials(Resources.CREDENTIALS_KEY, out user, out password);
				Assert.Equal("pw 2", password);
			}
		}

		[Fact]
		public void NonDigitFieldShowsErrorAndApplySavesNothing()
		{
			using (Form options = new Form())
			{
				VDialerPropertyPage page = ShowPage(options);
				// The stored user name is read first, so a save of the changed name below would be
				// detectable.
				string before = Host.FreshLoad().UserName;
				page._txtUserName.Text = before + "-changed";
				// "4a" is not all digits, so Apply must save nothing, not even the valid user name
				// change.
				page._txtCountryCode.Text = "4a";

				page.Apply();

				Assert.Equal(Resources.ERROR_NUMERIC_FIELD, page.GetError(page._txtCountryCode));
				Assert.Equal(before, Host.FreshLoad().UserName);
			}
		}

		[Fact]
		public void GetNumbersFillsTheOwnNumbersFromVonage()
		{
			using (Form options = new Form())
			{
				VDialerPropertyPage page = ShowPage(options);
				page._txtUserName.Text = "alice";
				page._txtPassword.Text = "secret";

				page._btnGetNumbers.PerformClick();

				Assert.Equal(new[] { "15550100001", "15550100002" }, page._cmbOwnNumber.Items.Cast<string>());
			}
		}

		[Fact]
		public void JournalDialogChoicesAreSavedAndReadBack()
		{
			using (VDialerJournalOptionsForm form = new VDialerJournalOptionsForm())
			{
				form.Show();
				OutlookFolderRef journal = OutlookManager.GetDefaultJournalFolder();
				form._rdoFolder.Checked = true;
				// Choosing the folder option keeps UseDefaultFolder false even though the chosen
				// folder is the default journal.
				form._cmbFolder.SelectedItem = journal;
				// Subject index 1 is stored as "TypeNumber".
				form._cmbSubject.SelectedIndex = 1;
				form._txtEntryType.Text = "Conversation";
				form._cmbCategory.SelectedItem = "Customers";
				form._chkLinkContact.Checked = false;
				form._chkCopyCompany.Checked = true;
				form._chkMarkPrivate.Checked = true;
				form._chkAutoSave.Checked = false;
				form._chkOpenForm.Checked = true;

				form._btnOk.PerformClick();
			}

			VDialerJournalOptions loaded = (VDialerJournalOptions)Activator.CreateInstance(typeof(VDialerJournalOptions), true);
			Assert.Equal(new object[] { false, OutlookManager.GetDefaultJournalFolder().Id, "TypeNumber", "Conversation", "Customers", false, true, true, false, true },
				new object[] { loaded.UseDefaultFolder, loaded.Folder.Id, loaded.Subject, loaded.EntryType, loaded.Category,
					loaded.LinkContact, loaded.CopyCompany, loaded.MarkPrivate, loaded.AutoSave, loaded.OpenForm });
		}
	}
}

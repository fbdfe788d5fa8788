/*
 * Tests drive the VDialer add-in through the in-memory Outlook host of the Hosted base class and
 * check what a user would see and what ends up in storage. Two tests check the contact context
 * menu and the inspector ribbon's dial button against a contact's phone numbers. Two tests check
 * that saved settings load back with their values, and that a login kept in the registry is moved
 * into the credential store. Each test reaches the add-in only through host-side calls such as
 * raising menu events, opening inspectors and loading the configuration again.
 */
using System;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Taldalio.Office.Outlook.Addin.VDialer;
using Taldalio.Office.Outlook.Addin.VDialer.Interop;
using Taldalio.Office.Outlook.Addin.VDialer.Properties;
using Xunit;

namespace VDialer.Tests
{
	public class AddInTests : Hosted
	{
		[Fact]
		public void ContextMenuOffersEachNumberInTypeOrder()
		{
			// The numbers are given mobile first, but the menu is expected to list business first,
			// so the order must come from the number type and not from the contact.
			ContactItem contact = Host.Contact("Doe, Jane", "MobileTelephoneNumber=+1 555 010 2000", "BusinessTelephoneNumber=(555) 010-1000");
			CommandBar bar = new CommandBar();

			Host.App.RaiseItemContextMenuDisplay(bar, new Selection(contact));

			CommandBarPopup popup = (CommandBarPopup)bar.Controls.Cast<CommandBarControl>().Single();
			Assert.Equal(Resources.MENU_CONTEXT_TITLE, popup.Caption);
			Assert.Equal(new[] { "Business: (555) 010-1000", "Mobile: +1 555 010 2000" },
				popup.Controls.Cast<CommandBarButton>().Select(b => b.Caption));

			bar = new CommandBar();
			// A contact with no numbers must get no popup at all, not an empty one.
			Host.App.RaiseItemContextMenuDisplay(bar, new Selection(Host.Contact("No, Numbers")));
			Assert.Equal(0, bar.Controls.Count);
		}

		[Fact]
		public void RibbonDialButtonFollowsTheContactsNumbers()
		{
			Inspector without = Host.App.OpenInspector(Host.Contact("No, Numbers"));
			Inspector with = Host.App.OpenInspector(Host.Contact("Roe, Rick", "HomeTelephoneNumber=555 0100"));

			// Each inspector's own ribbon is checked, so the enabled state cannot leak from one
			// contact to the other.
			Assert.False(Globals.Ribbons[without].Vonage.btnDial.Enabled);
			Assert.True(Globals.Ribbons[with].Vonage.btnDial.Enabled);
		}

		[Fact]
		public void SavedSettingsComeBackWithThePasswordInTheCredentialStore()
		{
			VDialerConfiguration config = Host.FreshLoad();
			config.UserName = "alice";
			config.Password = "s3cret pass";
			config.DisplayNumber = "+1 (555) 010-0001";
			config.CountryCode = "1";
			config.InternationalPrefix = "011";
			config.LongDistancePrefix = "1";
			config.ShowDialDialog = false;
			config.ShowDialDialogWait = false;
			config.ShowDialDialogAutoClose = false;
			config.IgnoreExtension = false;
			config.CreateJournal = true;
			config.UseContactCenter = true;
			config.Save();
			// This change comes after Save and is never saved, so the load below must still read
			// true from storage.
			config.UseContactCenter = false;

			VDialerConfiguration loaded = Host.FreshLoad();

			// OwnNumber is never set here; the expected value is the digits of DisplayNumber, so
			// +1 (555) 010-0001 gives 15550100001.
			Assert.Equal(new object[] { "alice", "s3cret pass", "+1 (555) 010-0001", "15550100001", "1", "011", "1", false, false, false, false, true, true },
				new object[] { loaded.UserName, loaded.Password, loaded.DisplayNumber, loaded.OwnNumber, loaded.CountryCode, loaded.InternationalPrefix,
					loaded.LongDistancePrefix, loaded.ShowDialDialog, loaded.ShowDialDialogWait, loaded.ShowDialDialogAutoClose,
					loaded.IgnoreExtension, loaded.CreateJournal, loaded.UseContactCenter });
			// A loaded UseContactCenter of true must also switch the static service that calls go
			// through.
			Assert.Equal(Taldalio.Services.Vonage.Click2Call.Service.ContactCenter, Taldalio.Services.Vonage.Click2Call.VonageService);
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Resources.REG_KEY))
				Assert.DoesNotContain("s3cret pass", key.GetValueNames().Select(n => key.GetValue(n)));
			// VonageService is static, so this reset keeps later tests from inheriting the Contact
			// Center service.
			loaded.UseContactCenter = false;
		}

		[Fact]
		public void OldRegistryLoginMovesIntoTheCredentialStore()
		{
			// The stored login is emptied first, so the registry values written below are what the
			// load has to pick up.
			CredentialsInterop.StoreCredentials(Resources.CREDENTIALS_KEY, "", "");
			using (RegistryKey key = VDialerConfiguration.GetOrCreateKey(Resources.REG_KEY))
			{
				key.SetValue(Resources.REG_KEY_USERNAME, "olduser");
				key.SetValue(Resources.REG_KEY_PASSWORD, "oldpass");
			}

			VDialerConfiguration loaded = Host.FreshLoad();

			string user, password;
			CredentialsInterop.ReadCredentials(Resources.CREDENTIALS_KEY, out user, out password);
			Assert.Equal(new[] { "olduser", "oldpass", "olduser", "oldpass" }, new[] { loaded.UserName, loaded.Password, user, password });
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Resources.REG_KEY))
				Assert.Empty(key.GetValueNames().Intersect(new[] { Resources.REG_KEY_USERNAME, Resources.REG_KEY_PASSWORD }));
		}
	}
}

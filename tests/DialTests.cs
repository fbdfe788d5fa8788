using System.Linq;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using Microsoft.Office.Interop.Outlook;
using Taldalio.Office.Outlook.Addin.VDialer;
using Xunit;

namespace VDialer.Tests
{
	public class DialTests : Hosted
	{
		/// <summary>
		/// The configuration is a singleton that other tests change, so every setting these tests
		/// rely on is set again each time.
		/// </summary>
		static VDialerConfiguration Configure(bool showDialog, bool autoClose = true)
		{
			VDialerConfiguration config = VDialerConfiguration.Instance;
			config.UserName = "alice";
			config.Password = "secret";
			config.DisplayNumber = "+1 555 010 0002";
			config.CountryCode = "1";
			config.InternationalPrefix = "011";
			config.LongDistancePrefix = "1";
			config.IgnoreExtension = true;
			config.UseContactCenter = false;
			config.CreateJournal = false;
			config.ShowDialDialog = showDialog;
			config.ShowDialDialogWait = false;
			config.ShowDialDialogAutoClose = autoClose;
			Host.TakeCalls();
			return config;
		}

		static string Status(Form form)
		{
			return form.Controls.Find("_lblStatusText", true)[0].Text;
		}

		[Fact]
		public void DialogDialsTheFormattedNumberAndClosesItself()
		{
			VDialerConfiguration config = Configure(true);
			// With IgnoreExtension set, "+1 (555) 010-4000 x 9" loses its extension and is dialed
			// as 15550104000.
			ContactInfo info = new ContactInfo(Host.Contact("Dial, Dora", "BusinessTelephoneNumber=+1 (555) 010-4000 x 9"));

			new Dialer(info).Dial();

			VDialerDialForm form = Application.OpenForms.OfType<VDialerDialForm>().Single();
			Assert.Equal("Dial from +1 555 010 0002", form.Text);
			// With AutoClose on, the dialog disposes itself once the call succeeds.
			Assert.True(Host.PumpUntil(() => form.IsDisposed));
			Assert.Contains("CALL alice from 15550100002 to 15550104000", Host.TakeCalls());

			// Closed by the user while a Contact Center call is still under way, the dialog lets it finish.
			object unhandled = null;
			System.UnhandledExceptionEventHandler record = (sender, e) => unhandled = e.ExceptionObject;
			System.AppDomain.CurrentDomain.UnhandledException += record;
			config.UseContactCenter = true;
			Dialer dialer = new Dialer(info);
			dialer.Dial();
			form = Application.OpenForms.OfType<VDialerDialForm>().Single();
			Assert.True(Host.PumpUntil(() => Status(form).StartsWith("Dialing")));
			((Button)form.Controls.Find("_btnClose", true)[0]).PerformClick();
			// A non-empty Status marks the end of the call begun before the close.
			Assert.True(Host.PumpUntil(() => dialer.Status.Length > 0));
			// Extra loop turns let work queued after the call's end run before the checks for
			// exceptions.
			for (int i = 0; i < 10; i++, System.Threading.Thread.Sleep(20))
				Application.DoEvents();
			config.UseContactCenter = false;
			System.AppDomain.CurrentDomain.UnhandledException -= record;
			Assert.Null(unhandled);
			Assert.False(dialer.Error, dialer.Status);
			Assert.Contains("CALL alice from 15550100002 to 15550104000", Host.TakeCalls());
		}

		[Fact]
		public void FailedCallKeepsTheDialogOpenWithTheError()
		{
			Configure(true);
			ContactInfo info = new ContactInfo(Host.Contact("Short, Sam", "OtherTelephoneNumber=12"));

			new Dialer(info).Dial();

			VDialerDialForm form = Application.OpenForms.OfType<VDialerDialForm>().Single();
			Assert.True(Host.PumpUntil(() => Status(form) == "Invalid destination number: 12"));
			Host.PumpUntil(() => form.Controls.Find("_btnRedial", true)[0].Enabled);
			for (int i = 0; i < 10; i++, System.Threading.Thread.Sleep(20))
				Application.DoEvents();
			// A failure keeps the dialog open even though Configure turned AutoClose on.
			Assert.False(form.IsDisposed);
			form.Close();
		}

		[Fact]
		public void NumberIsMadeDialable()
		{
			VDialerConfiguration config = Configure(false);
			ContactInfo info = new ContactInfo(Host.Contact("Rules, Ray", "BusinessTelephoneNumber=+1 (555) 010-1000 Ext. 12",
				"HomeTelephoneNumber=(555) 010-2000 x 7", "MobileTelephoneNumber=+44 20 7946 0000", "OtherTelephoneNumber=555.010.3000"));
			Dialer dialer = new Dialer(info);
			Assert.True(info.HasPhoneNumbers);

			// Each index selects one of the four numbers; the expected digits for each are listed
			// in the assertion below.
			for (int i = 0; i < 4; i++)
			{
				info.SelectedIndex = i;
				dialer.InitiateCall();
				Assert.False(dialer.Error, dialer.Status);
			}
			// With extensions kept, "Ext. 12" is appended: 1555010100012.
			config.IgnoreExtension = false;
			info.SelectedIndex = 0;
			dialer.InitiateCall();

			Assert.Equal(new[] { "15550101000", "15550102000", "011442079460000", "5550103000", "1555010100012" },
				Host.TakeCalls().Split('\n').Where(l => l.Length > 0).Select(l => l.Substring(l.LastIndexOf(' ') + 1).Trim()));
		}

		[Fact]
		public void SuccessfulCallAndOnlyThatIsJournaled()
		{
			VDialerConfiguration config = Configure(false);
			config.CreateJournal = true;
			VDialerJournalOptions options = config.JournalOptions;
			options.UseDefaultFolder = true;
			options.EntryType = "Phone call";
			options.LinkContact = options.CopyCompany = options.MarkPrivate = true;
			options.Category = "Copy";
			options.Subject = "Contact";
			options.OpenForm = false;
			Items journal = ((Folder)Host.App.Session.GetDefaultFolder(OlDefaultFolders.olFolderJournal)).Items;
			ContactItem contact = Host.Contact("Doe, John", "CompanyName=Acme", "Categories=Customers", "MobileTelephoneNumber=555 0101");
			// The journal is shared with other tests, so only the change in count is checked.
			int before = journal.Count;

			Dialer dialer = new Dialer(new ContactInfo(contact));
			Assert.True(dialer.ContactInfo.HasPhoneNumbers);
			dialer.InitiateCall();

			JournalItem item = (JournalItem)journal.Cast<object>().Last();
			Assert.Equal(before + 1, journal.Count);
			// Subject and body are built from the contact's FileAs, the number's kind and the
			// number itself.
			Assert.Equal(new object[] { "Phone call", contact, "Acme", OlSensitivity.olPrivate, "Customers", "Call to Doe, John (Mobile: 555 0101)",
					"Called Doe, John on Mobile number 555 0101 with VDialer." },
				new object[] { item.Type, item.Links.Cast<object>().Single(), item.Companies, item.Sensitivity, item.Categories, item.Subject, item.Body });

			// This call fails on "12", so no second entry may appear.
			dialer = new Dialer(new ContactInfo(Host.Contact("Short, Sue", "MobileTelephoneNumber=12")));
			Assert.True(dialer.ContactInfo.HasPhoneNumbers);
			dialer.InitiateCall();
			Assert.True(dialer.Error);
			Assert.Equal(before + 1, journal.Count);
		}
	}
}

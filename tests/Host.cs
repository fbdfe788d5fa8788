using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.Office.Interop.Outlook;
using Taldalio.Office.Outlook.Addin.VDialer;

namespace VDialer.Tests
{
	/// <summary>Every test class derives from this, so that the session is set up before a test runs.</summary>
	public abstract class Hosted
	{
		protected Hosted()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Host).TypeHandle);
		}
	}

	/// <summary>
	/// The one Outlook session of the test run, as Outlook hands it to the add-in, and the Vonage
	/// stand-in, reached as the proxy of every web request.
	/// </summary>
	static class Host
	{
		public static readonly Application App;
		public static readonly StringWriter VonageLog = new StringWriter();

		static Host()
		{
			// Each run starts with no settings and no stored login: test.runsettings gives it a home of its own.
			string home = System.Environment.GetEnvironmentVariable("HOME");
			if (Path.GetFileName(home) == "vdialer-tests-home" && Directory.Exists(home))
				Directory.Delete(home, true);
			Directory.CreateDirectory(home);
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			string accounts = Path.GetTempFileName();
			File.WriteAllText(accounts, "# user password numbers\nalice secret 15550100001,15550100002\nbob pw 15550100009\ncarol a&b+c=d 15550100003\n");
			new Stubs.VonageServer(accounts, VonageLog).Start(port);
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
			App = Load();
		}

		static Application Load()
		{
			Application app = new Application();
			app.Session.Categories.Add("Customers");
			new VDialerAddIn().Load(app);
			return app;
		}

		/// <summary>A contact in the Contacts folder, with "Property=Value" settings.</summary>
		public static ContactItem Contact(string fileAs, params string[] properties)
		{
			Folder contacts = (Folder)App.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
			ContactItem contact = (ContactItem)contacts.Items.Add(OlItemType.olContactItem);
			contact.FileAs = fileAs;
			foreach (string property in properties)
			{
				int eq = property.IndexOf('=');
				contact.ItemProperties[property.Substring(0, eq)].Value = property.Substring(eq + 1);
			}
			return contact;
		}

		/// <summary>The settings as a new start of Outlook loads them.</summary>
		public static VDialerConfiguration FreshLoad()
		{
			return (VDialerConfiguration)System.Activator.CreateInstance(typeof(VDialerConfiguration), true);
		}

		/// <summary>Runs the message loop until the condition holds, for at most 20 seconds.</summary>
		public static bool PumpUntil(System.Func<bool> condition)
		{
			System.DateTime end = System.DateTime.Now.AddSeconds(20);
			while (!condition() && System.DateTime.Now < end)
			{
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			return condition();
		}

		/// <summary>The calls the stand-in placed since the last call of this method.</summary>
		public static string TakeCalls()
		{
			lock (VonageLog)
			{
				string calls = VonageLog.ToString();
				VonageLog.GetStringBuilder().Clear();
				return calls;
			}
		}
	}
}

/*
 * Places a call to a contact's selected number. Dial first checks the configuration, then either
 * opens a non-modal dial form and returns, or calls InitiateCall directly and shows any error.
 * InitiateCall normalizes the number, asks Click2Call to place the call, records the outcome in
 * _status and _error, and can add an Outlook journal entry. Clear resets that outcome between
 * attempts.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Microsoft.Office.Interop.Outlook;

using Taldalio.Office.Outlook;
using Taldalio.Office.Outlook.Addin.VDialer.Properties;

using Taldalio.Services.Vonage;

namespace Taldalio.Office.Outlook.Addin.VDialer
{
	public class Dialer
	{
		private ContactInfo _contact;
		private bool _error = false;
		private string _status = String.Empty;

		public Dialer(ContactInfo contact)
		{
			_contact = contact;
		}

		public ContactInfo ContactInfo
		{
			get { return _contact; }
		}

		public void Dial()
		{
			VDialerConfiguration config = VDialerConfiguration.Instance;

			// Just make sure we have a valid configuration
			if (!config.ConfigurationValid)
			{
				MessageBox.Show(Resources.ERROR_MISSING_CONFIG,
					Resources.ERROR_MISSING_CONFIG_CAPTION,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Are we showing dialing dialog?
			if (config.ShowDialDialog)
			{
				VDialerDialForm dialog;

				// Create dialog with auto-close and wait settings
				dialog = new VDialerDialForm(this,
					config.ShowDialDialogAutoClose,
					config.ShowDialDialogWait);
				// The form is shown modelessly and this method returns right away, so no error is
				// reported here on this path.
				dialog.Show();
				return;
			}

			// Need to initiate call
			InitiateCall();

			// Let the user know if the call failed
			if (Error)
			{
				MessageBox.Show(_status,
					Resources.ERROR_CALL_CAPTION,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public void InitiateCall()
		{
			VDialerConfiguration config = VDialerConfiguration.Instance;
			// Requires the contact's number list to be loaded and SelectedIndex to be valid.
			string dialed = FormatNumber(_contact.SelectedItem.Number);

			// Initiate call
			try
			{
				Click2Call.MakeCall(config.UserName, config.Password, config.OwnNumber, dialed);
				_status = Resources.DIALER_STATUS_COMPLETED;
				_error = false;
				// The journal is written inside the try, so an exception while creating it also
				// marks the attempt as an error after the call was placed.
				if (config.CreateJournal)
					CreateJournal();
			}
			catch (System.Exception ex)
			{
				_status = ex.Message;
				_error = true;
			}
		}

		public void Clear()
		{
			_status = String.Empty;
			_error = false;
		}

		public string Status
		{
			get { return _status; }
		}

		public bool Error
		{
			get { return _error; }
		}

		private void CreateJournal()
		{
			VDialerJournalOptions options = VDialerConfiguration.Instance.JournalOptions;
			JournalItem item = OutlookManager.CreateJournal(options.Folder);

			if (!String.IsNullOrEmpty(options.EntryType))
				item.Type = options.EntryType;

			if (options.LinkContact)
				item.Links.Add(_contact.ContactItem);

			if (options.CopyCompany)
				item.Companies = _contact.ContactItem.CompanyName;

			if (options.MarkPrivate)
				item.Sensitivity = OlSensitivity.olPrivate;

			// An empty category or "None" in any letter case leaves the entry's categories
			// unchanged.
			if (!String.IsNullOrEmpty(options.Category) && !"None".Equals(
				options.Category, StringComparison.CurrentCultureIgnoreCase))
			{
				if ("Copy".Equals(options.Category, StringComparison.CurrentCultureIgnoreCase))
					item.Categories = _contact.ContactItem.Categories;
				else
					item.Categories = OutlookManager.Categories[options.Category].Name;
			}

			// Locate journal link style
			StringUtil.Option linkOption = Array.Find(
				subjectfmt, delegate(StringUtil.Option opt)
				{
					return (opt.Id.Equals(options.Subject));
				});

			// When no subject option matches, the entry keeps its default subject.
			if (linkOption != null)
			{
				// The format receives {0} number, {1} phone label and {2} the contact's FileAs
				// name.
				item.Subject = String.Format(linkOption.Description,
					_contact.SelectedItem.Number,
					_contact.SelectedItem.Type,
					_contact.ContactItem.FileAs);
			}

			item.Body = String.Format(Resources.JOURNAL_OPTIONS_BODY_FMT,
				_contact.SelectedItem.Number,
				_contact.SelectedItem.Type,
				_contact.ContactItem.FileAs);

			if (options.AutoSave)
				item.Save();
			if (options.OpenForm)
				item.Display(false);
		}

		private string FormatNumber(string number)
		{
			VDialerConfiguration config = VDialerConfiguration.Instance;

			number = number.Trim();
			// Lowercasing comes before the extension check, so that pattern only ever sees
			// lowercase text.
			number = number.ToLower();

			// Check for extensions
			if (config.IgnoreExtension && extexpr.IsMatch(number))
			{
				Match match = extexpr.Match(number);
				// Keeps only the text before the start of the extension match.
				number = number.Substring(0, match.Index);
			}

			// Check for normalized form
			if (number.StartsWith("+" + config.CountryCode + " "))
				number = number.Substring(config.CountryCode.Length + 2);
			else if (number.StartsWith("+"))
				number = number.Replace("+", config.InternationalPrefix);

			// Check for local number
			if (number.StartsWith("(") && !String.IsNullOrEmpty(config.LongDistancePrefix))
				number = config.LongDistancePrefix + number;

			// Remove unwanted characters
			char[] chars = number.ToCharArray();
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			for (int i = 0, n = chars.Length; i < n; ++i)
			{
				// Each character is tested on its own against the allowed-characters pattern;
				// characters that do not match are dropped.
				if (expr.IsMatch(chars[i].ToString()))
					sb.Append(chars[i]);
			}

			return sb.ToString().Trim();
		}

		private static readonly Regex
			expr = new Regex(Resources.CONTACT_NUMBER_ALLOWED_CHARS, RegexOptions.Compiled),
			extexpr = new Regex(Resources.CONTACT_NUMBER_EXTENSIONS, RegexOptions.Compiled);

		/// <summary>
		/// Options parsed from the subject-format resource; CreateJournal matches their Id against
		/// the configured subject choice.
		/// </summary>
		private static StringUtil.Option[] subjectfmt =
			StringUtil.GetOptions(Resources.JOURNAL_OPTIONS_SUBJECT_FMT);
	}
}

/*
 * Lists a contact's phone numbers for dialing. A static table of supported phone-property names
 * and their display labels is parsed once from a resource string. Each instance wraps one Outlook
 * contact, reads the supported properties on first access to PhoneNumbers, and keeps the non-empty
 * ones. A selection index then picks one number for the dialer.
 */
using System;
using System.Collections.Generic;

using Microsoft.Office.Interop.Outlook;
using Taldalio.Office.Outlook;
using Taldalio.Office.Outlook.Addin.VDialer.Properties;

namespace Taldalio.Office.Outlook.Addin.VDialer
{
	public class ContactInfo
	{
		/// <summary>
		/// Maps Outlook item-property names to the display labels shown in the phone list; it is
		/// shared by all instances.
		/// </summary>
		private static Dictionary<string, string> _phoneTypes;
		private ContactItem _contact;
		private List<PhoneNumber> _numbers;
		/// <summary>
		/// Index into _numbers; it is not range-checked, so callers must keep it between 0 and
		/// PhoneNumbers.Count - 1.
		/// </summary>
		private int _selected = 0;

		static ContactInfo()
		{
			// Initialize dictionary
			_phoneTypes = new Dictionary<string, string>();
			// The resource holds entries such as "key=label" separated by '|'; empty entries are
			// dropped by the split.
			string[] seq = Resources.CONTACT_NUMBER_TYPES.Split(
				new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string str in seq)
			{
				string[] pair = str.Split(new char[] {'='});
				// Add throws on a repeated key, and pair[1] throws if an entry has no '='; either
				// failure stops the type from initializing.
				_phoneTypes.Add(pair[0], pair[1]);
			}
		}

		// Checks if the given type of phone number is supported
		public static bool IsPropertySupported(string name)
		{
			return _phoneTypes.ContainsKey(name);
		}

		public ContactInfo(ContactItem contact)
		{
			_contact = contact;
		}

		public ContactItem ContactItem
		{
			get { return _contact; }
		}

		public int SelectedIndex
		{
			get { return _selected; }
			set { _selected = value; }
		}

		public PhoneNumber SelectedItem
		{
			// Reads the cached list directly, so PhoneNumbers must have been read first or
			// _numbers is still null.
			get { return (_numbers[_selected]); }
		}

		public bool HasPhoneNumbers
		{
			get { return (PhoneNumbers.Count > 0); }
		}

		public List<PhoneNumber> PhoneNumbers
		{
			get
			{
				// If first time, extract data
				if (_numbers == null)
				{
					// Initial buffers
					_numbers = new List<PhoneNumber>();

					// Walk through all supported phone numbers
					foreach (string id in _phoneTypes.Keys)
					{
						// Null and empty values are both skipped below, so a contact with no
						// supported numbers yields an empty list.
						string number = PropertyValue(id);
						if (!String.IsNullOrEmpty(number))
						{
							_numbers.Add(new PhoneNumber(
								this, id, _phoneTypes[id], number));
						}
					}
				}
				// The list is built only once per instance; later changes to the contact are not
				// picked up.
				return (_numbers);
			}
		}

		private string PropertyValue(string name)
		{
			// The property value is cast to string, so a property holding another type makes the
			// cast throw.
			return ((string)_contact.ItemProperties[name].Value);
		}

		public class PhoneNumber
		{
			private ContactInfo _ci;
			private string _id;
			private string _number;
			private string _type;

			public PhoneNumber(ContactInfo ci, string id, string type, string number)
			{
				_ci = ci;
				_id = id;
				_type = type;
				_number = number;
			}

			public string Id
			{
				get { return _id; }
			}

			public string Type
			{
				get { return _type; }
			}

			public string Number
			{
				get { return _number; }
			}

			public ContactInfo ContactInfo
			{
				get { return _ci; }
			}

			public override string ToString()
			{
				return (String.Format(Resources.CONTACT_NUMBER_FORMAT, _type, _number));
			}
		}
	}
}

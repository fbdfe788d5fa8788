/*
 * Gives the contact inspector a Dial button. On load the inspector's current item is wrapped in
 * ContactInfo, and the button is enabled only for a contact with phone numbers; a click hands that
 * ContactInfo to Dialer.
 */
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Ribbon;

namespace Taldalio.Office.Outlook.Addin.VDialer
{
	/// <summary>
	/// The contact inspector's ribbon: a Dial button, enabled when the open contact has phone
	/// numbers, that dials the contact.
	/// </summary>
	public class VDialerContactRibbon : OfficeRibbon
	{
		private ContactInfo _contactInfo;

		public VDialerContactRibbon()
		{
			InitializeComponent();
		}

		private void OnRibbonLoad(object sender, RibbonUIEventArgs e)
		{
			// Context is cast to Inspector because this ribbon is registered for contact
			// inspectors.
			ContactItem contact = ((Inspector)Context).CurrentItem as ContactItem;
			_contactInfo = contact == null ? null : new ContactInfo(contact);
			btnDial.Enabled = _contactInfo != null && _contactInfo.HasPhoneNumbers;
		}

		private void OnBtnDial(object sender, RibbonControlEventArgs e)
		{
			new Dialer(_contactInfo).Dial();
		}

		#region Designer generated code

		internal RibbonTab tabContact;
		internal RibbonGroup grpVDialer;
		internal RibbonButton btnDial;

		private void InitializeComponent()
		{
			tabContact = new RibbonTab();
			grpVDialer = new RibbonGroup();
			btnDial = new RibbonButton();
			// 
			// tabContact
			// 
			tabContact.Name = "tabContact";
			tabContact.Label = "Contact";
			tabContact.Groups.Add(grpVDialer);
			// 
			// grpVDialer
			// 
			grpVDialer.Name = "grpVDialer";
			grpVDialer.Label = "VDialer";
			grpVDialer.Items.Add(btnDial);
			// 
			// btnDial
			// 
			btnDial.Name = "btnDial";
			btnDial.Label = "Dial";
			btnDial.Click += OnBtnDial;
			// 
			// VDialerContactRibbon
			// 
			RibbonType = "Microsoft.Outlook.Contact";
			Tabs.Add(tabContact);
			Load += OnRibbonLoad;
		}

		#endregion
	}
}

/*
 * Holds journal-entry settings, loaded from a per-user registry key when constructed and written
 * back by Save. The constructor reads each value through VDialerConfiguration helpers, and the
 * setters change only the in-memory copy until Save is called. A folder reference is kept only
 * when a folder id is stored and the default-folder flag is off. Otherwise the Folder getter falls
 * back to the default journal folder from OutlookManager. AutoSave reads as true whenever OpenForm
 * is off.
 */
using System;
using Microsoft.Win32;

namespace Taldalio.Office.Outlook.Addin.VDialer
{
    class VDialerJournalOptions
    {
        private bool _useDefaultFolder;
        private OutlookFolderRef _folder;
        private string _subject;
        private string _entryType;
        private string _category;
        private bool _linkContact;
        private bool _copyCompany;
        private bool _markPrivate;
        private bool _autosave;
        private bool _openForm;

        internal VDialerJournalOptions()
        {
            string folderId;
            // OpenSubKey yields null if the key is missing. A using block accepts a null key, so
            // that null is passed on to each read helper.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Properties.Resources.REG_KEY_JOURNAL))
            {
                _useDefaultFolder = VDialerConfiguration.GetRegistryBoolValue(key, Properties.Resources.REG_KEY_JOURNAL_DEFAULT_FOLDER);
                folderId = VDialerConfiguration.GetRegistryStringValue(key, Properties.Resources.REG_KEY_JOURNAL_FOLDER);
                _subject = VDialerConfiguration.GetRegistryStringValue(key, Properties.Resources.REG_KEY_JOURNAL_SUBJECT);
                _entryType = VDialerConfiguration.GetRegistryStringValue(key, Properties.Resources.REG_KEY_JOURNAL_ENTRY_TYPE);
                _category = VDialerConfiguration.GetRegistryStringValue(key, Properties.Resources.REG_KEY_JOURNAL_CATEGORY);
                _linkContact = VDialerConfiguration.GetRegistryBoolValue(key, Properties.Resources.REG_KEY_JOURNAL_LINK_CONTACT);
                _copyCompany = VDialerConfiguration.GetRegistryBoolValue(key, Properties.Resources.REG_KEY_JOURNAL_COPY_COMPANY);
                _markPrivate = VDialerConfiguration.GetRegistryBoolValue(key, Properties.Resources.REG_KEY_JOURNAL_MARK_PRIVATE);

                _autosave = VDialerConfiguration.GetRegistryBoolValue(key, Properties.Resources.REG_KEY_JOURNAL_AUTOSAVE);
                _openForm = VDialerConfiguration.GetRegistryBoolValue(key, Properties.Resources.REG_KEY_JOURNAL_OPENFORM);

            }
            // An empty id or a set default-folder flag leaves _folder null, so Folder resolves to
            // the default journal folder.
            if (string.IsNullOrEmpty(folderId) || _useDefaultFolder)
            {
                _folder = null;
            }
            else
            {
                // The stored id is wrapped as read. It is not checked here against existing
                // folders.
                _folder = new OutlookFolderRef(folderId);
            }
        }

        #region Properties

        public Boolean UseDefaultFolder
        {
            get { return _useDefaultFolder; }
            set { _useDefaultFolder = value; }
        }

        public OutlookFolderRef Folder
        {
            get
            {
                // The default folder is looked up on each get, not cached. A folder assigned while
                // UseDefaultFolder is true is kept but not returned.
                return _useDefaultFolder || _folder == null ? OutlookManager.GetDefaultJournalFolder() : _folder;
            }
            set { _folder = value; }
        }

        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public string EntryType
        {
            get { return _entryType; }
            set { _entryType = value; }
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public Boolean LinkContact
        {
            get { return _linkContact; }
            set { _linkContact = value; }
        }

        public Boolean CopyCompany
        {
            get { return _copyCompany; }
            set { _copyCompany = value; }
        }

        public Boolean MarkPrivate
        {
            get { return _markPrivate; }
            set { _markPrivate = value; }
        }

        public Boolean AutoSave
        {
            // With OpenForm false this reads true whatever _autosave holds. The stored _autosave
            // itself is left unchanged.
            get { return _openForm ? _autosave : true; }
            // The value is stored even while OpenForm is false, and Save writes it as given.
            set { _autosave = value; }
        }
        public Boolean OpenForm
        {
            get { return _openForm; }
            set { _openForm = value; }
        }
        #endregion

        public void Save()
        {
            // Writing goes through GetOrCreateKey, whereas the constructor opens the key read-only
            // with OpenSubKey.
            using (RegistryKey key = VDialerConfiguration.GetOrCreateKey(Properties.Resources.REG_KEY_JOURNAL))
            {
                // This mirrors the constructor's rule. A null folder or a set default flag stores
                // an empty id, which the next load turns back into a null _folder.
                string folderId = (_folder == null || _useDefaultFolder) ? string.Empty : _folder.Id;
                VDialerConfiguration.SetRegistryBoolValue(key, Properties.Resources.REG_KEY_JOURNAL_DEFAULT_FOLDER, _useDefaultFolder);
                VDialerConfiguration.SetRegistryStringValue(key, Properties.Resources.REG_KEY_JOURNAL_FOLDER, folderId);
                VDialerConfiguration.SetRegistryStringValue(key, Properties.Resources.REG_KEY_JOURNAL_SUBJECT, _subject);
                VDialerConfiguration.SetRegistryStringValue(key, Properties.Resources.REG_KEY_JOURNAL_ENTRY_TYPE, _entryType);
                VDialerConfiguration.SetRegistryStringValue(key, Properties.Resources.REG_KEY_JOURNAL_CATEGORY, _category);
                VDialerConfiguration.SetRegistryBoolValue(key, Properties.Resources.REG_KEY_JOURNAL_LINK_CONTACT, _linkContact);
                VDialerConfiguration.SetRegistryBoolValue(key, Properties.Resources.REG_KEY_JOURNAL_COPY_COMPANY, _copyCompany);
                VDialerConfiguration.SetRegistryBoolValue(key, Properties.Resources.REG_KEY_JOURNAL_MARK_PRIVATE, _markPrivate);
                VDialerConfiguration.SetRegistryBoolValue(key, Properties.Resources.REG_KEY_JOURNAL_OPENFORM, _openForm);
                // The raw _autosave is saved, not the AutoSave getter, so a false value survives
                // while OpenForm is off.
                VDialerConfiguration.SetRegistryBoolValue(key, Properties.Resources.REG_KEY_JOURNAL_AUTOSAVE, _autosave);
                key.Close();
            }
        }

    }
}

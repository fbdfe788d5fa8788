/*
 * Identifies an Outlook folder by its store ID and folder entry ID, keeping the store and folder
 * display names only for ToString. Equals and GetHashCode both use just the two IDs. Id joins them
 * as "store@folder", and the single-string constructor splits that form back apart. Folder looks
 * the folder up again through the session of OutlookManager.Application.
 */
using System;

namespace Taldalio.Office.Outlook
{
	public class OutlookFolderRef
	{
		private string _storeId;
		private string _folderId;
		private string _storeName;
		private string _folderName;
		private int _hashCode;

		public OutlookFolderRef(string storeid, string storeName, string folderid, string folderName)
		{
			this._storeId = storeid;
			this._folderId = folderid;
			this._storeName = storeName;
			this._folderName = folderName;
		}

		public OutlookFolderRef(string storeid, string folderid)
			:this(storeid, string.Empty, folderid, string.Empty) { }

		/// <summary>
		/// This splits at the first "@", so "S@F@X" gives store "S" and folder "F@X", with empty
		/// names; a string with no "@" makes Substring throw ArgumentOutOfRangeException.
		/// </summary>
		public OutlookFolderRef(string id)
			:this(id.Substring(0, id.IndexOf("@")), id.Substring(id.IndexOf("@")+1)) { }

		public string Id
		{
			get
			{
				return this._storeId + "@" + this._folderId;
			}
		}

		public string StoreId
		{
			get
			{
				return this._storeId;
			}
		}

		public string FolderId
		{
			get
			{
				return this._folderId;
			}
		}

		public override bool Equals(object obj)
		{
			if(obj == null)
				return false;
			OutlookFolderRef oor = obj as OutlookFolderRef;
			if(oor == null)
				return false;

			// Names are ignored here, so refs built by different constructors compare equal when
			// their IDs match.
			return this._storeId.Equals(oor._storeId) && this._folderId.Equals(oor._folderId);
		}

		public Microsoft.Office.Interop.Outlook.Folder Folder
		{
			get
			{
				return OutlookManager.Application.Session.GetFolderFromID(this._folderId, this._storeId) as Microsoft.Office.Interop.Outlook.Folder;
			}
		}
		public override int GetHashCode()
		{
			// A zero field means the hash is not yet cached, so a string whose hash is 0 is
			// recomputed on every call.
			if (this._hashCode == 0)
			{
				this._hashCode = (this._storeId + "@" + this._folderId).GetHashCode();
			}
			return this._hashCode;
		}

		public override string ToString()
		{
			return this._storeName + " - " + this._folderName;
		}

	}
}

/*
 * Builds a native-layout credential record for a user name and password, with the strings copied
 * into unmanaged memory so the record can be passed to native credential calls.
 */
namespace Taldalio.Office.Outlook.Addin.VDialer.Interop
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;
    using System.Text;

    /// <summary>
    /// Sequential layout means field order and types must match the native structure exactly;
    /// reordering or resizing any field shifts every later offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct CREDENTIAL
    {
        public uint Flags;
        public CRED_TYPE Type;
        public IntPtr TargetName;
        public IntPtr Comment;
        public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
        public uint CredentialBlobSize;
        public IntPtr CredentialBlob;
        public uint Persist;
        public uint AttributeCount;
        public IntPtr Attributes;
        public IntPtr TargetAlias;
        public IntPtr UserName;

        internal static CREDENTIAL CreateCredential(string key, string username, string password, CRED_TYPE type, CRED_PERSIST persist)
        {
            CREDENTIAL credential = new CREDENTIAL();
            byte[] credBlob = Encoding.Unicode.GetBytes(password);
            credential.AttributeCount = 0;
            credential.Attributes = IntPtr.Zero;
            credential.Comment = IntPtr.Zero;
            credential.TargetAlias = IntPtr.Zero;
            credential.Type = type;
            credential.Persist = (UInt32)persist;
            // UTF-16 byte count without terminator, e.g. "abc" gives 6, matching the blob copied
            // below.
            credential.CredentialBlobSize = (uint)credBlob.Length;
            // These three allocations belong to the caller, who must free each with
            // Marshal.FreeCoTaskMem.
            credential.TargetName = Marshal.StringToCoTaskMemUni(key);
            credential.CredentialBlob = Marshal.StringToCoTaskMemUni(password);
            credential.UserName = Marshal.StringToCoTaskMemUni(username);
            return credential;
        }
    }
}

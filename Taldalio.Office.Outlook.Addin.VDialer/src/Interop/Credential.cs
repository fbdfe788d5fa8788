namespace Taldalio.Office.Outlook.Addin.VDialer.Interop
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security;
    using System.Text;

    /// <summary>
    /// Sequential Unicode layout so the field order matches the native credential record;
    /// reordering or inserting fields would misplace every field after the change.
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
            CREDENTIAL _credential = new CREDENTIAL();
            // The blob size counts UTF-16 bytes without a terminator, e.g. "abc" gives 6. It must
            // match the Unicode buffer allocated for the password below.
            byte[] credBlob = Encoding.Unicode.GetBytes(password);
            _credential.AttributeCount = 0;
            _credential.Attributes = IntPtr.Zero;
            _credential.Comment = IntPtr.Zero;
            _credential.TargetAlias = IntPtr.Zero;
            _credential.Type = type;
            _credential.Persist = (UInt32)persist;
            _credential.CredentialBlobSize = (uint)credBlob.Length;
            // These three buffers are unmanaged COM task memory. Whoever receives the struct owns
            // them and must release each with Marshal.FreeCoTaskMem.
            _credential.TargetName = Marshal.StringToCoTaskMemUni(key);
            _credential.CredentialBlob = Marshal.StringToCoTaskMemUni(password);
            _credential.UserName = Marshal.StringToCoTaskMemUni(username);
            return _credential;
        }
    }
}

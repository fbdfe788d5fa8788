/*
 * Stores and reads a generic Windows credential, a user name and password under a target key,
 * through advapi32. Storing writes a CREDENTIAL whose strings are unmanaged memory and frees them
 * afterwards. Reading copies both strings out of the buffer CredRead returns, then frees that
 * buffer with CredFree. Either call's failure becomes a Win32Exception carrying the last Win32
 * error.
 */
namespace Taldalio.Office.Outlook.Addin.VDialer.Interop
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Keeps a user name and password in the Windows credential store, under a key.
    /// </summary>
    internal static class CredentialsInterop
    {
        /// <summary>
        /// SetLastError = true is what lets Marshal.GetLastWin32Error report the error of the call
        /// that failed.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredWrite([In] ref CREDENTIAL credential, [In] uint flags);

        [DllImport("advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredRead(string target, CRED_TYPE type, uint flags, out IntPtr credential);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern void CredFree([In] IntPtr buffer);

        internal static void StoreCredentials(string key, string username, string password)
        {
            CREDENTIAL credential = CREDENTIAL.CreateCredential(key, username, password, CRED_TYPE.CRED_TYPE_GENERIC, CRED_PERSIST.CRED_PERSIST_LOCAL_MACHINE);
            try
            {
                if (!CredWrite(ref credential, 0))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            finally
            {
                // Freed whether or not the write succeeded; FreeCoTaskMem requires
                // CreateCredential to allocate these three from the COM task allocator.
                Marshal.FreeCoTaskMem(credential.TargetName);
                Marshal.FreeCoTaskMem(credential.CredentialBlob);
                Marshal.FreeCoTaskMem(credential.UserName);
            }
        }

        internal static void ReadCredentials(string key, out string username, out string password)
        {
            IntPtr buffer;
            if (!CredRead(key, CRED_TYPE.CRED_TYPE_GENERIC, 0, out buffer))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            try
            {
                CREDENTIAL credential = (CREDENTIAL)Marshal.PtrToStructure(buffer, typeof(CREDENTIAL));
                username = Marshal.PtrToStringUni(credential.UserName);
                // CredentialBlobSize counts bytes and the blob is read as UTF-16, so a 16-byte
                // blob gives an 8-character password.
                password = Marshal.PtrToStringUni(credential.CredentialBlob, (int)credential.CredentialBlobSize / 2);
            }
            finally
            {
                // PtrToStringUni has already copied both strings, so the buffer can go back to
                // Windows here.
                CredFree(buffer);
            }
        }
    }
}

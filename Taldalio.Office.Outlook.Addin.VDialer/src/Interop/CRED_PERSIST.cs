/*
 * Unsigned persistence scopes for a credential stored through the Windows credential API.
 */
namespace Taldalio.Office.Outlook.Addin.VDialer.Interop
{
    internal enum CRED_PERSIST : uint
    {
        CRED_PERSIST_SESSION = 1,
        CRED_PERSIST_LOCAL_MACHINE = 2,
        CRED_PERSIST_ENTERPRISE = 3
    }
}

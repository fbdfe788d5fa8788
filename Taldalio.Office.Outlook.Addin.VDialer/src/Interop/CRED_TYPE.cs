/*
 * Unsigned credential kinds for the Windows credential API, ranging from generic credentials to
 * domain-visible passwords.
 */
namespace Taldalio.Office.Outlook.Addin.VDialer.Interop
{
    internal enum CRED_TYPE : uint
    {
        CRED_TYPE_GENERIC = 1,
        CRED_TYPE_DOMAIN_PASSWORD = 2,
        CRED_TYPE_DOMAIN_CERTIFICATE = 3,
        CRED_TYPE_DOMAIN_VISIBLE_PASSWORD = 4
    }
}

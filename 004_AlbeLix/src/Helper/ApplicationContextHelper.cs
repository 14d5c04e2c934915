/*
 * Reports whether the current Windows identity belongs to the built-in Administrators role,
 * returning false when no identity is available.
 */
using System.Security.Principal;

namespace AlbeLix.Helper
{
    public static class ApplicationContextHelper
    {
        public static bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            if (identity == null) return false;

            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}

using System;

namespace AlbeLix.Helper
{
    public static class UserHelper
    {
        /// <summary>
        /// The user of the interactive session, which may differ from the user the process runs as.
        /// </summary>
        public static string GetLoggedInUserName(bool withDomain)
        {
            var name = Environment.GetEnvironmentVariable("USERNAME") ?? Environment.GetEnvironmentVariable("USER") ?? Environment.UserName;
            return withDomain ? Environment.UserDomainName + "\\" + name : name;
        }

        /// <summary>
        /// The user the process runs as.
        /// </summary>
        public static string GetUserName(bool withDomain)
        {
            return withDomain ? Environment.UserDomainName + "\\" + Environment.UserName : Environment.UserName;
        }
    }
}

using System;
using System.Text;

namespace AlbeLix.Helper
{
    public static class StringHelper
    {
        public static string Base64Encode(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }
    }
}

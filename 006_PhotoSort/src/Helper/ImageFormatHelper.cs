/*
 * Decides whether a file extension, given with or without dots, is one of the listed image
 * formats, compared case-insensitively.
 */
using System;
using System.Linq;

namespace PhotoSort.Helper
{
    public static class ImageFormatHelper
    {
        public static string[] SupportedFormats = { "jpg", "jpeg", "png", "bmp", "tiff" };

        public static bool IsSupportedFormat(string extension)
        {
            if (extension.Contains("."))
                extension = extension.Replace(".","");
            // Every dot is removed first, so ".PNG" matches png; an empty extension, or one made
            // only of dots, also counts as supported.
            return (string.IsNullOrEmpty(extension))
                    || SupportedFormats.Any(x => x.Equals(extension, StringComparison.OrdinalIgnoreCase));
        }
    }
}

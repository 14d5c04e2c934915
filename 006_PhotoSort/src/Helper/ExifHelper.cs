using System;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;

namespace PhotoSort.Helper
{
    public static class ExifHelper
    {
        /// <summary>
        /// Reads the EXIF orientation tag of the image file without decoding its pixels. Returns
        /// Unknown when the file is no image ImageSharp knows, has no EXIF profile or no valid tag.
        /// </summary>
        public static ExifOrientation GetExifOrientation(string imagePath)
        {
            var orientation = Image.Identify(imagePath)?.Metadata?.ExifProfile?.GetValue(ExifTag.Orientation);
            if (orientation == null || !Enum.IsDefined(typeof(ExifOrientation), orientation.Value))
            {
                return ExifOrientation.Unknown;
            }
            return (ExifOrientation)orientation.Value;
        }
    }
}

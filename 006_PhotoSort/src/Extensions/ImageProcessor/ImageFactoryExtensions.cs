/*
 * Extension methods that straighten an image according to its EXIF orientation and keep its EXIF
 * metadata consistent with the result. RotateByExif reads the tag from the file on disk and
 * applies a flip followed by a rotation. RemoveExifRotationProperty resets the tag to upright, and
 * WriteResolutionToExif stores a width and height in the profile.
 */
using PhotoSort.Helper;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using SixLabors.ImageSharp.Processing;
using System.IO;
using SixLabors.ImageSharp.Formats;

namespace PhotoSort.Extensions.ImageProcessor
{
    public static class ImageFactoryExtensions
    {
        /// <summary>
        /// Rotates the image by exif.
        /// </summary>
        /// <param name="imagePath">The image file path.</param>
        /// <returns>
        /// The <see cref="SixLabors.ImageSharp.Processing.IImageProcessingContext" />.
        /// </returns>
        public static IImageProcessingContext RotateByExif(
            this IImageProcessingContext image,
            string imagePath)
        {
            // The orientation is read from the file path, not from the image being processed, so
            // when the file is missing the image passes through unchanged.
            if (!File.Exists(imagePath))
            {
                return image;
            }

            var flipMode = FlipMode.None;
            var rotateMode = RotateMode.None;
            var orientation = ExifHelper.GetExifOrientation(imagePath);
            // Horizontal, Unknown and any value without a case leave both modes at None, which
            // makes the Flip and Rotate calls below do nothing.
            switch (orientation)
            {
                case ExifOrientation.MirrorHorizontal:
                    flipMode = FlipMode.Horizontal;
                    break;

                case ExifOrientation.Rotate180:
                    rotateMode = RotateMode.Rotate180;
                    break;

                case ExifOrientation.MirrorVertical:
                    flipMode = FlipMode.Vertical;
                    break;

                case ExifOrientation.MirrorHorizontalAndRotate270CCW:
                    // Tag 5 (transposed): after the flip a turn by 270, where tag 7 turns by 90.
                    flipMode = FlipMode.Horizontal;
                    rotateMode = RotateMode.Rotate270;
                    break;

                case ExifOrientation.Rotate90CW:
                    rotateMode = RotateMode.Rotate90;
                    break;

                case ExifOrientation.MirrorHorizontalAndRotate90CW:
                    flipMode = FlipMode.Horizontal;
                    rotateMode = RotateMode.Rotate90;
                    break;

                case ExifOrientation.Rotate270CW:
                    rotateMode = RotateMode.Rotate270;
                    break;

                case ExifOrientation.Horizontal:
                    break;
                case ExifOrientation.Unknown:
                    break;
            }

            // Flip runs before Rotate, so tag 7 mirrors left to right first and then turns by 90.
            return image.Flip(flipMode).Rotate(rotateMode);
        }

        public static Image RemoveExifRotationProperty(this Image image)
        {
            // Setting the tag to 1 marks pixels that have already been turned as upright. An image
            // without an EXIF profile is left as it is.
            image?.Metadata?.ExifProfile?.SetValue(ExifTag.Orientation, (ushort)(ExifOrientation.Horizontal));
            return image;
        }

        public static Image WriteResolutionToExif(this Image image, int width, int height)
        {
            if (image == null)
            {
                return image;
            }

            var currWidth = image?.Metadata?.ExifProfile?.GetValue(ExifTag.ImageWidth);
            // The value is written only when the tag is missing or differs: a stored 4000 with a
            // width of 3000 becomes 3000. A missing profile is created first so that SetValue has
            // somewhere to write.
            if (currWidth == null ||
                (Number)currWidth.GetValue() != (Number)width)
            {
                if (image?.Metadata.ExifProfile == null)
                {
                    image.Metadata.ExifProfile = new ExifProfile();
                }

                image?.Metadata?.ExifProfile?.SetValue(ExifTag.ImageWidth, (Number)width);
            }

            // Height goes into the ImageLength tag and is checked the same way as the width.
            var curHeight = image?.Metadata?.ExifProfile?.GetValue(ExifTag.ImageLength);
            if (curHeight == null ||
                (Number)curHeight.GetValue() != (Number)height)
            {
                if (image?.Metadata.ExifProfile == null)
                {
                    image.Metadata.ExifProfile = new ExifProfile();
                }

                image?.Metadata?.ExifProfile?.SetValue(ExifTag.ImageLength, (Number)height);
            }

            return image;
        }
    }
}

/*
 * Checks the ImageSharp extensions for EXIF orientation, resolution tags and supported file types.
 * SaveImage writes a small PNG into a per-test GUID folder, which the constructor creates and
 * Dispose deletes. The picture has a red left column on blue, so a few pixel reads tell every
 * rotation or flip apart. RotateByExif is given a file path, and the missing-file test shows that
 * the orientation is read from that path and not from the loaded image.
 */
using System;
using System.IO;
using PhotoSort.Extensions.ImageProcessor;
using PhotoSort.Helper;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using Xunit;

namespace Tests
{
    public class PhotoSortTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "PhotoSortTests" + Guid.NewGuid().ToString("N"));

        public PhotoSortTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Saves a 4x2 picture whose left column is red, with the given EXIF orientation (none for null).
        /// </summary>
        private string SaveImage(ushort? orientation)
        {
            var path = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".png");
            // Width 4 and height 2, so pixels (0,0) and (0,1) form the whole left column.
            using (var image = new Image<Rgba32>(4, 2, Color.Blue))
            {
                image[0, 0] = Color.Red;
                image[0, 1] = Color.Red;
                if (orientation.HasValue)
                {
                    // An EXIF profile is attached only when an orientation is given. With null the
                    // PNG has none, which is the Unknown case tested below.
                    image.Metadata.ExifProfile = new ExifProfile();
                    image.Metadata.ExifProfile.SetValue(ExifTag.Orientation, orientation.Value);
                }
                image.SaveAsPng(path);
            }
            return path;
        }

        [Fact]
        public void ImageWithExifOrientationIsTurnedUprightAndTagReset()
        {
            var path = SaveImage((ushort)ExifOrientation.Rotate90CW);
            Assert.Equal(ExifOrientation.Rotate90CW, ExifHelper.GetExifOrientation(path));

            using (var image = Image.Load<Rgba32>(path))
            {
                image.Mutate(ctx => ctx.RotateByExif(path));
                // The tag is reset to Horizontal after the turn, so a viewer will not rotate the
                // pixels a second time.
                image.RemoveExifRotationProperty();

                // A 90 degree turn swaps the sides: 4x2 becomes 2x4.
                Assert.Equal(2, image.Width);
                Assert.Equal(4, image.Height);
                // The red left column of the stored pixels is the top row once turned clockwise.
                Assert.Equal(Color.Red.ToPixel<Rgba32>(), image[0, 0]);
                Assert.Equal(Color.Red.ToPixel<Rgba32>(), image[1, 0]);
                // (0,3) is now the bottom-left pixel, which came from the stored right column and
                // stays blue.
                Assert.Equal(Color.Blue.ToPixel<Rgba32>(), image[0, 3]);
                Assert.Equal((ushort)ExifOrientation.Horizontal, image.Metadata.ExifProfile.GetValue(ExifTag.Orientation).Value);
            }
        }

        [Fact]
        public void MirroredOrientationFlipsWithoutTurning()
        {
            var path = SaveImage((ushort)ExifOrientation.MirrorHorizontal);
            using (var image = Image.Load<Rgba32>(path))
            {
                // MirrorHorizontal flips left to right without turning: the width stays 4 and the
                // red column moves from x 0 to x 3.
                image.Mutate(ctx => ctx.RotateByExif(path));

                Assert.Equal(4, image.Width);
                Assert.Equal(Color.Red.ToPixel<Rgba32>(), image[3, 0]);
                Assert.Equal(Color.Blue.ToPixel<Rgba32>(), image[0, 0]);
            }
        }

        [Fact]
        public void TransposedOrientationFlipsThenTurnsBy270()
        {
            var path = SaveImage((ushort)ExifOrientation.MirrorHorizontalAndRotate270CCW);
            using (var image = Image.Load<Rgba32>(path))
            {
                image.Mutate(ctx => ctx.RotateByExif(path));

                // Transposed: the red left column of the stored pixels is the top row, not the bottom one.
                Assert.Equal(2, image.Width);
                Assert.Equal(Color.Red.ToPixel<Rgba32>(), image[1, 0]);
                // (1,3) is now the bottom-right pixel, which came from the stored right column and
                // stays blue.
                Assert.Equal(Color.Blue.ToPixel<Rgba32>(), image[1, 3]);
            }
        }

        [Fact]
        public void OrientationIsUnknownWithoutExifOrWithInvalidTag()
        {
            // Both a PNG without an EXIF profile and an orientation of 9, outside the EXIF range 1
            // to 8, give Unknown.
            Assert.Equal(ExifOrientation.Unknown, ExifHelper.GetExifOrientation(SaveImage(null)));
            Assert.Equal(ExifOrientation.Unknown, ExifHelper.GetExifOrientation(SaveImage(9)));
        }

        [Fact]
        public void MissingFileLeavesTheImageUnturned()
        {
            var path = SaveImage((ushort)ExifOrientation.Rotate90CW);
            using (var image = Image.Load<Rgba32>(path))
            {
                // A path with no file behind it yields no orientation, so the image is not turned:
                // the width stays 4, and no exception escapes Mutate.
                image.Mutate(ctx => ctx.RotateByExif(Path.Combine(folder, "missing.png")));

                Assert.Equal(4, image.Width);
            }
        }

        [Fact]
        public void ResolutionIsWrittenToExifCreatingTheProfile()
        {
            using (var image = new Image<Rgba32>(4, 2))
            {
                // A new image has no EXIF profile, so WriteResolutionToExif has to create one
                // before it writes.
                Assert.Null(image.Metadata.ExifProfile);

                image.WriteResolutionToExif(image.Width, image.Height);

                // Width and height are written as Number values to ImageWidth and ImageLength,
                // here 4 and 2.
                Assert.Equal((Number)4, image.Metadata.ExifProfile.GetValue(ExifTag.ImageWidth).Value);
                Assert.Equal((Number)2, image.Metadata.ExifProfile.GetValue(ExifTag.ImageLength).Value);
            }
        }

        [Fact]
        public void SupportedFormatsIgnoreDotsAndCase()
        {
            // Both the leading dot and the letter case are ignored.
            Assert.True(ImageFormatHelper.IsSupportedFormat(".JPG"));
            Assert.True(ImageFormatHelper.IsSupportedFormat("tiff"));
            Assert.False(ImageFormatHelper.IsSupportedFormat(".gif"));
            // No extension at all counts as supported.
            Assert.True(ImageFormatHelper.IsSupportedFormat(".."));
        }
    }
}

/*
 * Builds resized, upright copies of images in a cache folder and loads them as frozen WPF bitmaps.
 * CreateThumbnail checks the source, derives a cache path from the source folder and, on a worker
 * task, calls CreateThumbnailWithOrientation. That method, under one static lock, applies the EXIF
 * orientation, resizes to a fixed width and saves, retrying on failure. LoadThumbNail turns an
 * ImageObject's thumbnail path into a BitmapImage, falling back to a bundled placeholder and
 * reusing an already loaded bitmap when the path matches. RotateImage rewrites a source image in
 * place.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Threading;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.Processing.Processors.Transforms;
using ImageSharp = SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using PhotoSort.Extensions.ImageProcessor;
using SixLabors.ImageSharp;
using PhotoSort.Model;

namespace PhotoSort.Helper
{
    public class ThumbnailCreator
    {
        /// <summary>
        /// Target widths in pixels; the height is left at 0 so it follows the aspect ratio.
        /// </summary>
        public const int smallThumbnailWidth = 180;
        public const int bigThumbnailWidth = 385;
        /// <summary>
        /// Static, so thumbnail creation is serialized across all callers, including the Task.Run
        /// workers.
        /// </summary>
        private static readonly object ThumbCrationLock = new object();

        /// <summary>
        /// Returns the thumbnail path, or an empty string when the token is already cancelled, the
        /// source is missing or unsupported, or creation fails. The token is checked only at entry,
        /// not inside the task.
        /// </summary>
        public static async Task<string> CreateThumbnail(string imagePath, CancellationToken cancellationToken, bool isSmall = true, bool forceCreation = false)
        {
            if (cancellationToken.IsCancellationRequested)
                return string.Empty;

            if (!File.Exists(imagePath))
            {
                MinoDor.AbstractApplication.Log.Info("Cannot create Thumbnail. Image path does not exist: " + imagePath);
                return string.Empty;
            }
            if (!ImageFormatHelper.IsSupportedFormat(Path.GetExtension(imagePath)))
            {
                MinoDor.AbstractApplication.Log.Info("Imageformat " + Path.GetExtension(imagePath) + " is not supported.");
                return string.Empty;
            }
            return await Task.Run(
                    () =>
                    {
                        var size = new ResizeOptions();
                        // A height of 0 lets ImageSharp derive it from the width. For example, a
                        // 4000×3000 source becomes 180×135; if the EXIF tag turns it upright
                        // first, the 3000×4000 result becomes 180×240, because Rotate runs before
                        // Resize.
                        if (isSmall)
                            size.Size = new SixLabors.ImageSharp.Size(smallThumbnailWidth, 0);
                        else
                            size.Size = new SixLabors.ImageSharp.Size(bigThumbnailWidth, 0);

                        string toSaveImagepath = string.Empty;

                        string basePath = App.Settings.CacheFolder;
                        // The subfolder name ends in a short hash of the source folder's full path,
                        // so a\x\1.jpg and b\x\1.jpg get thumbnails of their own, e.g.
                        // cache\x_1A2B3C4D\thumb_1.jpg.
                        string sourceFolder = Path.GetFullPath(Path.GetDirectoryName(imagePath));
                        string foldername = new DirectoryInfo(sourceFolder).Name + "_" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(sourceFolder))).Substring(0, 8);
                        string filename = Path.GetFileName(imagePath);
                        toSaveImagepath = Path.Combine(basePath, foldername, "thumb_" + filename);

                        // CreateDirectory does nothing for a folder that already exists, so
                        // concurrent callers reaching this point do not fail.
                        if (!Directory.Exists(Path.Combine(basePath, foldername)))
                            Directory.CreateDirectory(Path.Combine(basePath, foldername));
                        try
                        {
                            // Any failure, including the exception thrown once the save retries
                            // run out, is logged and turned into an empty path.
                            CreateThumbnailWithOrientation(imagePath, toSaveImagepath, size, forceCreation);
                        }
                        catch (Exception ex)
                        {
                            MinoDor.AbstractApplication.Log.Error("Cannot create a thumbnail, therefore cannot not be added to Gallery: " + imagePath);
                            MinoDor.AbstractApplication.Log.Error(ex.Message);
                            toSaveImagepath = string.Empty;
                        }

                        return toSaveImagepath;
                    });
        }

        public static BitmapImage LoadThumbNail(ImageObject image, bool forceReload = false)
        {
            // For a null image the BitmapImage is returned without BeginInit ever being called on
            // it.
            BitmapImage bi = new BitmapImage();
            if (image == null)
            {
                return bi;
            }
            try
            {
                bi.BeginInit();
                if (bi != null)
                {
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    // IgnoreImageCache makes WPF read the file again instead of serving a cached
                    // decode of the same URI, which matters after a thumbnail was rewritten under
                    // the same path.
                    if (String.IsNullOrEmpty(image.ThumbnailPath) || forceReload || image.ForceReload)
                    {
                        // A forced reload also skips the reuse of the loaded thumbnail below.
                        if (image.ForceReload)
                        {
                            image.ForceReload = false;
                            forceReload = true;
                        }
                        bi.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    }
                    else
                    {
                        // DelayCreation defers initialization of the bitmap until it is needed.
                        bi.CreateOptions = BitmapCreateOptions.DelayCreation;
                    }
                }
                // An empty path yields the bundled placeholder image.
                if (String.IsNullOrEmpty(image.ThumbnailPath))
                {
                    try
                    {
                        bi.UriSource = new Uri("pack://application:,,,/Resources/Images/notavailablethumb.png");
                    }
                    catch (Exception ex)
                    {
                    }
                    return bi;
                }
                // The already loaded bitmap is returned when its URI equals the current path,
                // which avoids a second decode; the new bi then has no source and is left
                // uninitialized.
                if (image.ThumbnailImage != null && !forceReload && new Uri(image.ThumbnailPath) == image.ThumbnailImage.UriSource)
                {
                    return image.ThumbnailImage;
                }
                // A path that is set but has no file also yields the placeholder, after an error
                // is logged.
                if (!File.Exists(image.ThumbnailPath))
                {
                    MinoDor.AbstractApplication.Log.Error("Cannot find Thumbnail path.");
                    try
                    {
                        bi.UriSource = new Uri("pack://application:,,,/Resources/Images/notavailablethumb.png");
                    }
                    catch (Exception ex)
                    {
                    }
                    return bi;
                }
                // With OnLoad the file is read fully at EndInit, so it is not held open afterwards
                // and a later CreateThumbnail can overwrite it.
                bi.UriSource = new Uri(image.ThumbnailPath);
            }
            finally
            {
                // A return inside try still runs this block, so each new bitmap that received a
                // source is initialized and frozen before the caller gets it; without a source,
                // EndInit is skipped.
                if (bi.UriSource != null || bi.StreamSource != null)
                {
                    bi.EndInit();
                    bi.Freeze();
                }
            }
            return bi;
        }

        /// <summary>
        /// Overwrites the source file. Failures are logged at Info level and swallowed, so the
        /// caller cannot tell whether the image was rotated.
        /// </summary>
        public static void RotateImage(int degree, string imagePath)
        {
            try
            {
                using (var image = ImageSharp.Image.Load(imagePath))
                {
                    // Rotate image by its EXIF orientation, then by the given degree
                    image.Mutate(ctx => ctx.RotateByExif(imagePath).Rotate(degree));
                    // The pixels are upright now, so the EXIF tag must not turn them again.
                    image.RemoveExifRotationProperty();

                    // Then save the image.
                    image.Save(imagePath);
                }
            }
            catch (Exception ex)
            {
                MinoDor.AbstractApplication.Log.Info("Could not rotate image " + imagePath + ".", ex);
            }
        }

        /// <summary>
        /// Turns any save failure into false for the retry loop; ImageSharp picks the encoder from
        /// the path's extension.
        /// </summary>
        private static bool TrySave(ImageSharp.Image image, String path)
        {
            try
            {
                image.Save(path);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private static void CreateThumbnailWithOrientation(String imagePath, String targetPath, ResizeOptions size, bool forceCreation = false)
        {
            // The lock covers loading, transforming and saving, so two requests for the same
            // target never write it at the same time.
            lock (ThumbCrationLock)
            {
                using (var image = ImageSharp.Image.Load(imagePath))
                {
                    // An existing thumbnail is kept unless forceCreation is set, so repeated calls
                    // for the same source skip the transform and the save.
                    if (!File.Exists(targetPath) || forceCreation)
                    {
                        FlipMode flipMode = FlipMode.None;
                        RotateMode rotateMode = RotateMode.None;


                        // The EXIF tag becomes a flip and a rotation that together make the pixels
                        // upright; Unknown, Horizontal and any other value leave both at None.
                        switch (ExifHelper.GetExifOrientation(imagePath))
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

                            case ExifOrientation.Unknown:
                            case ExifOrientation.Horizontal:
                            default:
                                break;
                        }

                        try
                        {
                            // Called with the full source width and height, before the resize; a
                            // failure is only logged.
                            image.WriteResolutionToExif(image.Width, image.Height);
                        }
                        catch (Exception ex)
                        {
                            MinoDor.AbstractApplication.Log.Error("Could not write resolution to exif data.", ex);
                        }
                        // Flip runs before Rotate, which matters for the mirrored tags, since
                        // flipping after rotating gives the other diagonal mirror.
                        image.Mutate(ctx => ctx
                                   .Flip(flipMode)
                                   .Rotate(rotateMode)
                                   .Resize(size));

                        try
                        {
                            // The tag is cleared because the pixels are already upright; otherwise
                            // viewers would apply the orientation a second time.
                            image.RemoveExifRotationProperty();
                        }
                        catch (Exception ex)
                        {
                            MinoDor.AbstractApplication.Log.Error("Could not remove exif rotation property.", ex);
                        }

                        // Each failed save waits 2 s. The 51st failure throws, so there are at
                        // most 51 attempts and 50 waits, about 100 s, all while the lock blocks
                        // every other thumbnail.
                        int count = 0;
                        while (!TrySave(image, targetPath))
                        {
                            count++;
                            if (count > 50)
                                throw new Exception("Could not save image, possible GDI error, or a fileerror.");

                            System.Threading.Thread.Sleep(2000);
                        }
                    }
                }
            }
        }
    }
}

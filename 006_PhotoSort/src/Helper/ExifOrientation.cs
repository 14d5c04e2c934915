/*
 * Values 1 to 8 match the EXIF Orientation tag, so a numeric tag value can be cast directly. 0
 * lies outside that range.
 */
namespace PhotoSort.Helper
{
    /// <summary>
    /// Defines the EXIF orientation values.
    /// </summary>
    public enum ExifOrientation : ushort
    {
        Unknown = 0,

        Horizontal = 1,

        MirrorHorizontal = 2,

        Rotate180 = 3,

        MirrorVertical = 4,

        MirrorHorizontalAndRotate270CCW = 5,

        Rotate90CW = 6,

        MirrorHorizontalAndRotate90CW = 7,

        Rotate270CW = 8
    }
}

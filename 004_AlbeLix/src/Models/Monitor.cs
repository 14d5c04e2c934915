using System.Windows;

namespace AlbeLix.Models
{
    /// <summary>
    /// A display, with its bounds and its work area (without task bars) in device-independent units.
    /// </summary>
    public class Monitor
    {
        public string DeviceName { get; set; }
        public Rect Bounds { get; set; }
        public Rect WorkArea { get; set; }
        public bool IsPrimary { get; set; }
    }
}

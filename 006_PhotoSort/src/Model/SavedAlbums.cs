using System;
using System.Collections.Generic;

namespace PhotoSort.Model
{
    /// <summary>
    /// Holds a list of albums with its last-change time and dbVersion string.
    /// </summary>
    public class SavedAlbums
    {
        public DateTime LastChange { get; set; }

        public string dbVersion { get; set; }

        public List<Album> Albums { get; set; } = new List<Album>();
    }
}

using System.Collections.Generic;

namespace AlbeLix.Models
{
    /// <summary>
    /// Describes the running application: names, version, price and the features it switches on.
    /// </summary>
    public class AppInformation
    {
        public string AppName { get; set; }
        public string CompanyName { get; set; }
        public string Title { get; set; }
        public double Version { get; set; }
        public int Year { get; set; }
        public double Price { get; set; }
        public int AppId { get; set; }
        public string PromoTag { get; set; }
        public string SetupAppId { get; set; }
        public Purpose Purpose { get; set; }
        public bool DebugMode { get; set; }
        public bool XamlDebugMode { get; set; }
        public Dictionary<string, string> AdditionalParameters { get; set; } = new Dictionary<string, string>();
        public AppFeatures Features { get; set; } = new AppFeatures();
    }

    public class AppFeatures
    {
        public bool TipScreen { get; set; }
        public bool Expires { get; set; }
        public bool LanvenexRegistration { get; set; }
        public bool UseOptionalRegistration { get; set; }
    }

    public enum Purpose
    {
        Website,
        Promotion,
        Shop,
        Test
    }

    public enum OsEnum
    {
        windowsvista,
        windows7,
        windows8,
        windows10
    }

    public enum VersionEnum
    {
        freeversion,
        testversion,
        promoversion,
        fullversion
    }
}

using AlbeLix.Models;

namespace PhotoSort.Bootstrap
{
    /// <summary>
    /// What PhotoSort tells the application base about itself: names, version, price and the
    /// features it uses (trial with expiry, tip screen on close, optional registration).
    /// </summary>
    public static class PhotoSortAppInformation
    {
        public static AppInformation Create()
        {
            return new AppInformation
            {
                AppName = "PhotoSort",
                CompanyName = "PhotoSortSuite",
                Title = "PhotoSort",
                Version = 1.0,
                Year = 2020,
                Price = 19.99,
                AppId = 6,
                PromoTag = "PhotoSort",
                SetupAppId = "PhotoSort",
                Purpose = Purpose.Website,
                Features = new AppFeatures
                {
                    TipScreen = true,
                    Expires = true,
                    LanvenexRegistration = false,
                    UseOptionalRegistration = true
                }
            };
        }
    }
}

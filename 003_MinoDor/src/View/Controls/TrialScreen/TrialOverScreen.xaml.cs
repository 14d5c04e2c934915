/*
 * Renders the end-of-trial purchase prompt as a user control whose own properties feed its XAML,
 * because the constructor makes the control the data context of its content. Dependency properties
 * carry the price, app data, feature texts and flags set by the hosting window. The computed
 * paragraph and button texts combine localized resource templates with offer prices from
 * DiscountAndUrlHelper. They are refreshed only through PropertyChanged, which is raised when
 * Language is assigned or switches. The buy button opens a website or offer link and then raises
 * OnClose, as the decline button does. When SizeToContent is true, a header size change measures
 * the title and subtitle and widens the control to fit them.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using AlbeLix.Helper;
using AlbeLix.Models;
using MinoDor.Helper;
using AbLanguage;
using AbLanguage.Model;
using CytaLin;
using AbTelemetry;

namespace MinoDor.View.Controls.TrialScreen
{
    /// <summary>
    /// Interaction logic for TrialOverScreen.xaml
    /// </summary>
    public partial class TrialOverScreen : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Kept so the LanguageChanged handler can be detached from the previous instance when a
        /// new one is assigned.
        /// </summary>
        private Language _language;

        /// <summary>
        /// Defaults to false, and while it is false Header_OnSizeChanged leaves the width alone.
        /// </summary>
        public static readonly DependencyProperty SizeToContentProperty = DependencyProperty.Register(
            "SizeToContent", typeof(bool), typeof(TrialOverScreen));
        
        /// <summary>
        /// Chooses both the subtitle measured in Header_OnSizeChanged and which offer link the buy
        /// button opens.
        /// </summary>
        public static readonly DependencyProperty FirstTimeDiscountProperty = DependencyProperty.Register(
            "FirstTimeDiscount", typeof(bool), typeof(TrialOverScreen));
        
        /// <summary>
        /// Defaults to 0, and any value not above 0 makes the price texts use their fallback or
        /// null.
        /// </summary>
        public static readonly DependencyProperty PriceProperty = DependencyProperty.Register(
            "Price", typeof(double), typeof(TrialOverScreen));

        public static readonly DependencyProperty AppInformationProperty = DependencyProperty.Register(
            "AppInformation", typeof(AppInformation), typeof(TrialOverScreen));
        
        /// <summary>
        /// When not empty, this link is opened instead of any computed offer link.
        /// </summary>
        public static readonly DependencyProperty WebsiteUrlProperty = DependencyProperty.Register(
            "WebsiteUrl", typeof(string), typeof(TrialOverScreen));

        public static readonly DependencyProperty Feature1Property = DependencyProperty.Register(
            "Feature1", typeof(string), typeof(TrialOverScreen));

        public static readonly DependencyProperty Feature2Property = DependencyProperty.Register(
            "Feature2", typeof(string), typeof(TrialOverScreen));

        public static readonly DependencyProperty Feature3Property = DependencyProperty.Register(
            "Feature3", typeof(string), typeof(TrialOverScreen));

        public static readonly DependencyProperty Feature4Property = DependencyProperty.Register(
            "Feature4", typeof(string), typeof(TrialOverScreen));

        public static readonly DependencyProperty Feature5Property = DependencyProperty.Register(
            "Feature5", typeof(string), typeof(TrialOverScreen));

        /// <summary>
        /// Registered without metadata, so the three visibility properties default to Visible.
        /// </summary>
        public static readonly DependencyProperty SupportFeatureVisibilityProperty = DependencyProperty.Register(
            "SupportFeatureVisibility", typeof(Visibility), typeof(TrialOverScreen));

        public static readonly DependencyProperty UpdateFeatureVisibilityProperty = DependencyProperty.Register(
            "UpdateFeatureVisibility", typeof(Visibility), typeof(TrialOverScreen));

        public static readonly DependencyProperty NoLimitFeatureVisibilityProperty = DependencyProperty.Register(
            "NoLimitFeatureVisibility", typeof(Visibility), typeof(TrialOverScreen));
        
        /// <summary>
        /// Setting the data context on the content rather than on the control keeps the control's
        /// own DataContext inherited from its parent. Bindings the host puts on this control
        /// therefore still resolve against the host's data, while the inner XAML binds to this
        /// control.
        /// </summary>
        public TrialOverScreen()
        {
            InitializeComponent();
            ((FrameworkElement) Content).DataContext = this;
        }

        /// <summary>
        /// Nothing else raises these notifications. A change to Price or AppInformation made after
        /// Language is set therefore shows only on the next language switch or Language assignment.
        /// </summary>
        private void Instance_LanguageChanged(LanguageMeta newLanguage)
        {
            OnPropertyChanged("Paragraph1Part1Text");
            OnPropertyChanged("Paragraph1Part3Text");
            OnPropertyChanged("Buy2Text");
            
        }

        public Language Language
        {
            get => _language;
            // Assigning the same instance again unsubscribes before resubscribing, so the handler
            // is never attached twice. Assigning null only detaches.
            set
            {
                if (_language != null)
                    _language.LanguageChanged -= Instance_LanguageChanged;
                _language = value;
                if (_language != null)
                    _language.LanguageChanged += Instance_LanguageChanged;
                // The windows set the language last, so the texts computed from the other properties are
                // refreshed here.
                Instance_LanguageChanged(_language?.SelectedLanguage);
            }
        }

        /// <summary>
        /// Percentage text for the special-offer dialog, taken from the helper on each read. It is
        /// not among the texts notified on a language change.
        /// </summary>
        public string Discount
        {
            get
            {
                return DiscountAndUrlHelper.GetDiscountPercentage(DiscountAndUrlHelper.Dialog.TrialExpiredSpecialOffer);
            }
        }
        
        public string Paragraph1Part1Text
        {
            get
            {
                // TryFindResource searches this element, its ancestors and the application
                // resources, and yields null for a missing key. The checks below treat that like
                // an empty template.
                var lp1p1 = TryFindResource("MinoDor.TrialOverScreen.Paragraph1Part1") as string;
                
                // The template is used only when there is an app name to put into its placeholder;
                // otherwise the fallback text is returned.
                if (!string.IsNullOrEmpty(lp1p1) && AppInformation != null && !string.IsNullOrEmpty(AppInformation.AppName))
                {
                    var appNameWithYear = AppInformation.AppName;
                    // A year of 0 or less is left out, so the app name is inserted alone.
                    if (AppInformation.Year > 0)
                    {
                        appNameWithYear = AppInformation.AppName + " " + AppInformation.Year;
                    }

                    lp1p1 = String.Format(lp1p1, appNameWithYear);
                    return lp1p1;
                }

                // If the fallback key is missing as well, the property returns null.
                lp1p1 = TryFindResource("MinoDor.TrialOverScreen.Paragraph1Part1Fallback") as string;
               
                return lp1p1;
            }
        }

        public string Paragraph1Part3Text
        {
            get
            {
                var lp1p3 = TryFindResource("MinoDor.TrialOverScreen.Paragraph1Part3") as string;
                
                // Without a positive price there is no offer to show, so the property returns null
                // rather than a template with an unfilled placeholder.
                if (!string.IsNullOrEmpty(lp1p3) && Price > 0)
                {
                    // The helper derives this price from Price for the TrialExpiredSpecialOffer
                    // dialog, whereas Buy2Text uses the TrialExpired dialog.
                    var specialPrice = DiscountAndUrlHelper.GetOfferPrice(DiscountAndUrlHelper.Dialog.TrialExpiredSpecialOffer, Price);
                    // Formatted as currency under the de-DE culture whatever the UI language, so
                    // 19.99 shows as 19,99 € with a decimal comma and a trailing euro sign.
                    lp1p3 = String.Format(lp1p3, specialPrice.ToString("C", new CultureInfo("de-DE")));
                    return lp1p3;
                }

                return null;
            }
        }

        public string Buy2Text
        {
            get
            {
                var b2 = TryFindResource("MinoDor.TrialOverScreen.Buy2") as string;
                
                // A missing Buy2 template yields null even when Buy2Fallback exists, because the
                // fallback is only tried inside this branch.
                if (!string.IsNullOrEmpty(b2))
                {
                    if (Price > 0)
                    {
                        var specialBuyPrice = DiscountAndUrlHelper.GetOfferPrice(DiscountAndUrlHelper.Dialog.TrialExpired, Price);
                        b2 = String.Format(b2, specialBuyPrice.ToString("C", new CultureInfo("de-DE")));
                        return b2;
                    }
                    // With no positive price the button shows this fallback, which carries no
                    // price.
                    var buyFallback = TryFindResource("MinoDor.TrialOverScreen.Buy2Fallback") as string;
                    if (!string.IsNullOrEmpty(buyFallback))
                    {
                        return buyFallback;
                    }
                }

                return null;
            }
        }

        public bool SizeToContent
        {
            get => (bool) GetValue(SizeToContentProperty);
            set => SetValue(SizeToContentProperty, value);
        }

        public bool FirstTimeDiscount
        {
            get => (bool) GetValue(FirstTimeDiscountProperty);
            set => SetValue(FirstTimeDiscountProperty, value);
        }
        
        public double Price
        {
            get => (double) GetValue(PriceProperty);
            set => SetValue(PriceProperty, value);
        }
        
        public AppInformation AppInformation
        {
            get => (AppInformation) GetValue(AppInformationProperty);
            set => SetValue(AppInformationProperty, value);
        }

        public String WebsiteUrl
        {
            get => (String) GetValue(WebsiteUrlProperty);
            set => SetValue(WebsiteUrlProperty, value);
        }
        
        public String Feature1
        {
            get => (String) GetValue(Feature1Property);
            set => SetValue(Feature1Property, value);
        }
        
        public String Feature2
        {
            get => (String) GetValue(Feature2Property);
            set => SetValue(Feature2Property, value);
        }
        
        public String Feature3
        {
            get => (String) GetValue(Feature3Property);
            set => SetValue(Feature3Property, value);
        }
        
        public String Feature4
        {
            get => (String) GetValue(Feature4Property);
            set => SetValue(Feature4Property, value);
        }
        
        public String Feature5
        {
            get => (String) GetValue(Feature5Property);
            set => SetValue(Feature5Property, value);
        }

        public Visibility SupportFeatureVisibility
        {
            get => (Visibility) GetValue(SupportFeatureVisibilityProperty);
            set => SetValue(SupportFeatureVisibilityProperty, value);
        }
        
        public Visibility UpdateFeatureVisibility
        {
            get => (Visibility) GetValue(UpdateFeatureVisibilityProperty);
            set => SetValue(UpdateFeatureVisibilityProperty, value);
        }
        
        public Visibility NoLimitFeatureVisibility
        {
            get => (Visibility) GetValue(NoLimitFeatureVisibilityProperty);
            set => SetValue(NoLimitFeatureVisibilityProperty, value);
        }

        /// <summary>
        /// Raised by both buttons once their work is done; the hosting window closes itself on this
        /// event.
        /// </summary>
        public event EventHandler OnClose;

        /// <summary>
        /// Raises OnClose with the control as sender and leaves the actual closing to whoever
        /// handles the event.
        /// </summary>
        private void Close()
        {
            OnClose?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// A configured WebsiteUrl takes priority over both computed offer links.
        /// </summary>
        private void OnYesClick(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(WebsiteUrl))
            {
                InternetHelper.OpenUrl(WebsiteUrl);
            }
            else
            {
                // The first-time-discount case links to the special offer, and the other case
                // links to the plain trial-expired offer.
                if (FirstTimeDiscount)
                {
                    var urlF = DiscountAndUrlHelper.GetOfferUrl(AppInformation,
                        DiscountAndUrlHelper.Dialog.TrialExpiredSpecialOffer);
                    // An empty offer link opens nothing, yet the control still closes below.
                    if (!string.IsNullOrEmpty(urlF))
                    {
                        InternetHelper.OpenUrl(urlF);
                    }
                }
                else
                {
                    var url = DiscountAndUrlHelper.GetOfferUrl(AppInformation,
                        DiscountAndUrlHelper.Dialog.TrialExpired);
                    if (!string.IsNullOrEmpty(url))
                    {
                        InternetHelper.OpenUrl(url);
                    }
                }
            }

            // Runs on every path, so a click always ends in OnClose even when no link was opened.
            Close();
        }

        private void OnNoClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Lets bindings re-read the computed text properties, which are plain properties without
        /// dependency change tracking.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Widens the control so the title and the visible subtitle fit on one line, unless that
        /// would exceed the border's MaxWidth.
        /// </summary>
        private void Header_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (SizeToContent)
            {
                var maxWidth = TrialScreenBorder.MaxWidth;
                var width = double.NaN;
                // Only the subtitle that FirstTimeDiscount makes visible is measured.
                var visibleSubtitle = FirstTimeDiscount ? SubtitleWithDiscount : SubtitleWithoutDiscount;
                var titleTextWrapping = Title.TextWrapping;
                var subTitleTextWrapping = visibleSubtitle.TextWrapping;
                
                // Wrapping is turned off and the measure is unbounded, so DesiredSize gives each
                // text's single-line width. The original wrapping is restored right after
                // measuring.
                Title.TextWrapping = TextWrapping.NoWrap;
                visibleSubtitle.TextWrapping = TextWrapping.NoWrap;
                
                Title.Measure(new Size(
                    Double.PositiveInfinity, 
                    Double.PositiveInfinity));
                
                visibleSubtitle.Measure(new Size(
                    Double.PositiveInfinity, 
                    Double.PositiveInfinity));
                
                // An infinite, NaN or non-positive MaxWidth means there is no limit. In that case
                // width stays NaN, so the control is always resized below.
                if (!double.IsPositiveInfinity(maxWidth) && !double.IsNaN(maxWidth) && maxWidth > 0)
                {
                    MaxWidth = maxWidth;
                    // This is the room left for the texts beside the image. For example, a
                    // MaxWidth of 600 and an image 100 wide with margins of 10 on each side leaves
                    // 480.
                    width = maxWidth - ComputerImage.ActualWidth - ComputerImage.Margin.Left - ComputerImage.Margin.Right;
                }

                var titleWidth = Title.DesiredSize.Width + Title.Margin.Left + Title.Margin.Right;
                var subTitleWidth = visibleSubtitle.DesiredSize.Width + visibleSubtitle.Margin.Left + visibleSubtitle.Margin.Right;
                
                Title.TextWrapping = titleTextWrapping;
                visibleSubtitle.TextWrapping = subTitleTextWrapping;

                // Continuing the example, a title 300 wide and a subtitle 350 wide both fit under
                // 480, so Width is set. A subtitle 500 wide does not fit, so Width is left
                // unchanged and the text wraps within MaxWidth.
                if (double.IsNaN(width) || (!double.IsNaN(width) && titleWidth < width && subTitleWidth < width))
                {
                    // The header width is built from the wider of the two measured texts, their
                    // margins, and the image with its margins.
                    var expectedHeaderWidth = titleWidth + Title.Margin.Left + Title.Margin.Right + ComputerImage.ActualWidth + ComputerImage.Margin.Left + ComputerImage.Margin.Right;
                    if (titleWidth < subTitleWidth)
                    {
                        expectedHeaderWidth = subTitleWidth + visibleSubtitle.Margin.Left + visibleSubtitle.Margin.Right +
                                              ComputerImage.ActualWidth + ComputerImage.Margin.Left + ComputerImage.Margin.Right;
                    }

                    var borderWidth = TrialScreenBorder.BorderThickness.Left + TrialScreenBorder.BorderThickness.Right + TrialScreenBorder.Margin.Left +
                                      TrialScreenBorder.Margin.Right;
                    
                    var headerMargin = Header.Margin.Right + Header.Margin.Left;

                    var headerContentMargin = HeaderContent.Margin.Right + HeaderContent.Margin.Left;

                    // Adds the horizontal border thickness and the margins of the border, the
                    // header and the header content around the header width.
                    var expectedWidth = expectedHeaderWidth + borderWidth + headerMargin + headerContentMargin;
                    
                    // Capped at the border's MaxWidth. When that is infinite or NaN the comparison
                    // is false, and the expected width is used as it is.
                    Width = maxWidth < expectedWidth ? maxWidth : expectedWidth;
                }
            }
        }
    }
}

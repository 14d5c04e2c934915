/*
 * A WPF control that tells the user a function is locked and offers an upgrade at a shown price.
 * Its description, price text and image are computed on each read from resources found with
 * TryFindResource. They are not dependency properties, so the control raises PropertyChanged for
 * them whenever Language, AppInformation or ImageUri changes. The Yes button opens a website or
 * offer URL and then raises OnClose; the No button only raises OnClose. Two size-changed handlers
 * keep the text column and the button panel inside the width left over by MainBorder.MaxWidth.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using AlbeLix.Helper;
using AlbeLix.Models;
using MinoDor.Helper;
using AbLanguage;
using AbLanguage.Model;

namespace MinoDor.View.Controls.TipScreen
{
    /// <summary>
    /// Interaction logic for TipFunctionLimitationScreen.xaml
    /// </summary>
    public partial class TipFunctionLimitationScreen : INotifyPropertyChanged
    {
        /// <summary>
        /// The Language whose LanguageChanged event this control currently listens to; it is kept
        /// so the handler can be detached when another Language is assigned.
        /// </summary>
        private Language _language;

        /// <summary>
        /// Raised after either button is handled; the control does not close or hide itself, so the
        /// host must react to this event.
        /// </summary>
        public event EventHandler OnClose;

        public TipFunctionLimitationScreen()
        {
            InitializeComponent();
            ((FrameworkElement) Content).DataContext = this;
        }

        /// <summary>
        /// The new language argument is ignored; the three resource-derived properties are only
        /// re-announced so bindings read them again against the current resources.
        /// </summary>
        private void Instance_LanguageChanged(LanguageMeta newLanguage)
        {
            OnPropertyChanged("DescriptionText");
            OnPropertyChanged("DonationText");
            OnPropertyChanged(nameof(ImageUriToBindIntern));
        }

        public Language Language
        {
            get { return _language; }
            set
            {
                // Detaching first stops a replaced Language from still calling into this control;
                // null is allowed for both the old and the new value.
                if (_language != null)
                {
                    _language.LanguageChanged -= Instance_LanguageChanged;
                }
                _language = value;
                if (_language != null)
                {
                    _language.LanguageChanged += Instance_LanguageChanged;
                }
                // The windows set the language last, so the texts computed from the other properties are
                // refreshed here.
                Instance_LanguageChanged(_language?.SelectedLanguage);
            }
        }

        public string DescriptionText
        {
            get
            {
                // Returns null when the resource is missing, empty or not a string, or when
                // AppInformation is not set. The app name goes into placeholder {0}, with the year
                // appended after a space only when Year is above 0.
                if (TryFindResource("MinoDor.TipFunctionLimitationScreen.FunctionLocked") is string txt && !string.IsNullOrEmpty(txt) && AppInformation != null)
                {
                    var appName = AppInformation.AppName;
                    if (AppInformation.Year > 0)
                    {
                        appName += " " + AppInformation.Year;
                    }

                    // string.Format throws a FormatException if the resource text uses a
                    // placeholder index above {0}, since only one argument is passed.
                    return string.Format(txt, appName);
                }

                return null;
            }
        }

        public string DonationText
        {
            get
            {
                // Price defaults to 0, so this stays null until a positive price is assigned; a
                // missing or empty resource also gives null.
                if (TryFindResource("MinoDor.TipFunctionLimitationScreen.Donation") is string txt && !string.IsNullOrEmpty(txt) && Price > 0)
                {
                    // The shown amount is whatever GetOfferPrice returns for the Donation dialog,
                    // not Price itself.
                    var price = DiscountAndUrlHelper.GetOfferPrice(DiscountAndUrlHelper.Dialog.Donation, Price);
                    // Formatted as currency in the German culture whatever the UI language, so for
                    // example 4.5 appears as "4,50 €".
                    txt = string.Format(txt, price.ToString("C", new CultureInfo("de-DE")));
                    return txt;
                }

                return null;
            }
        }

        public Uri ImageUri
        {
            get { return (Uri) GetValue(ImageUriProperty); }
            set { SetValue(ImageUriProperty, value); }
        }

        public static readonly DependencyProperty ImageUriProperty =
            DependencyProperty.Register("ImageUri", typeof(Uri), typeof(TipFunctionLimitationScreen), new PropertyMetadata(ImageUriPropertyChangedCallback));

        /// <summary>
        /// Forwards a change of ImageUri as a notification for ImageUriToBindIntern, the property
        /// the XAML reads.
        /// </summary>
        private static void ImageUriPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TipFunctionLimitationScreen)?.OnPropertyChanged(nameof(ImageUriToBindIntern));
        }

        public Uri ImageUriToBindIntern
        {
            get
            {
                // An explicitly set ImageUri wins; otherwise the localized resource is used, and
                // the result is null if that resource is missing or not a Uri.
                if (ImageUri != null)
                {
                    return ImageUri;
                }  
                return TryFindResource("MinoDor.LocalizedInformation.TipScreen.ImageUri") as Uri;
            }
        }

        public bool SizeToContent
        {
            get { return (bool) GetValue(SizeToContentProperty); }
            set { SetValue(SizeToContentProperty, value); }
        }

        public static readonly DependencyProperty SizeToContentProperty =
            DependencyProperty.Register("SizeToContent", typeof(bool), typeof(TipFunctionLimitationScreen), new PropertyMetadata(SizeToContentChangedCallback));

        /// <summary>
        /// With SizeToContent on, the header does not wrap, so its natural width is what
        /// Header_OnSizeChanged uses to size the text column; with it off, the header wraps within
        /// the layout.
        /// </summary>
        private static void SizeToContentChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is TipFunctionLimitationScreen && dependencyPropertyChangedEventArgs.NewValue is bool)
            {
                var tipFunctionLimitationScreen = (TipFunctionLimitationScreen) dependencyObject;
                if ((bool) dependencyPropertyChangedEventArgs.NewValue)
                {
                    tipFunctionLimitationScreen.Header.TextWrapping = TextWrapping.NoWrap;
                }
                else
                {
                    tipFunctionLimitationScreen.Header.TextWrapping = TextWrapping.Wrap;
                }
            }
        }

        /// <summary>
        /// Registered without metadata, so Price has no change callback and defaults to 0.
        /// </summary>
        public static readonly DependencyProperty PriceProperty =
            DependencyProperty.Register("Price", typeof(double), typeof(TipFunctionLimitationScreen));

        public double Price
        {
            get { return (double) GetValue(PriceProperty); }
            set { SetValue(PriceProperty, value); }
        }

        public static readonly DependencyProperty AppInformationProperty =
            DependencyProperty.Register("AppInformation", typeof(AppInformation), typeof(TipFunctionLimitationScreen), new PropertyMetadata(AppInformationPropertyChanged));

        public AppInformation AppInformation
        {
            get { return (AppInformation) GetValue(AppInformationProperty); }
            set { SetValue(AppInformationProperty, value); }
        }

        /// <summary>
        /// DescriptionText depends on AppInformation, so it is re-announced here. PropertyChanged
        /// is also raised for AppInformation itself, for listeners of that event.
        /// </summary>
        private static void AppInformationPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is TipFunctionLimitationScreen tipFunctionLimitationScreen)
            {
                tipFunctionLimitationScreen.OnPropertyChanged("DescriptionText");
                tipFunctionLimitationScreen.OnPropertyChanged(nameof(AppInformation));
            }
        }

        /// <summary>
        /// Feature1 to Feature5 and the visibility properties below have no callbacks or logic
        /// here; they only carry values for the XAML.
        /// </summary>
        public static readonly DependencyProperty Feature1Property =
            DependencyProperty.Register("Feature1", typeof(string), typeof(TipFunctionLimitationScreen));

        public string Feature1
        {
            get { return (string) GetValue(Feature1Property); }
            set { SetValue(Feature1Property, value); }
        }

        public static readonly DependencyProperty Feature2Property =
            DependencyProperty.Register("Feature2", typeof(string), typeof(TipFunctionLimitationScreen));

        public string Feature2
        {
            get { return (string) GetValue(Feature2Property); }
            set { SetValue(Feature2Property, value); }
        }

        public static readonly DependencyProperty Feature3Property =
            DependencyProperty.Register("Feature3", typeof(string), typeof(TipFunctionLimitationScreen));

        public string Feature3
        {
            get { return (string) GetValue(Feature3Property); }
            set { SetValue(Feature3Property, value); }
        }

        public static readonly DependencyProperty Feature4Property =
            DependencyProperty.Register("Feature4", typeof(string), typeof(TipFunctionLimitationScreen));

        public string Feature4
        {
            get { return (string) GetValue(Feature4Property); }
            set { SetValue(Feature4Property, value); }
        }

        public static readonly DependencyProperty Feature5Property =
            DependencyProperty.Register("Feature5", typeof(string), typeof(TipFunctionLimitationScreen));

        public string Feature5
        {
            get { return (string) GetValue(Feature5Property); }
            set { SetValue(Feature5Property, value); }
        }

        /// <summary>
        /// The three visibility properties default to Visible, the default of the Visibility enum,
        /// so each feature shows unless a host sets it otherwise.
        /// </summary>
        public static readonly DependencyProperty SupportFeatureVisibilityProperty =
            DependencyProperty.Register("SupportFeatureVisibility", typeof(Visibility), typeof(TipFunctionLimitationScreen));

        public Visibility SupportFeatureVisibility
        {
            get { return (Visibility) GetValue(SupportFeatureVisibilityProperty); }
            set { SetValue(SupportFeatureVisibilityProperty, value); }
        }

        public static readonly DependencyProperty UpdateFeatureVisibilityProperty =
            DependencyProperty.Register("UpdateFeatureVisibility", typeof(Visibility), typeof(TipFunctionLimitationScreen));

        public Visibility UpdateFeatureVisibility
        {
            get { return (Visibility) GetValue(UpdateFeatureVisibilityProperty); }
            set { SetValue(UpdateFeatureVisibilityProperty, value); }
        }

        public static readonly DependencyProperty NoAdvertisementFeatureVisibilityProperty =
            DependencyProperty.Register("NoAdvertisementFeatureVisibility", typeof(Visibility), typeof(TipFunctionLimitationScreen));

        public Visibility NoAdvertisementFeatureVisibility
        {
            get { return (Visibility) GetValue(NoAdvertisementFeatureVisibilityProperty); }
            set { SetValue(NoAdvertisementFeatureVisibilityProperty, value); }
        }

        /// <summary>
        /// When set, WebsiteUrl replaces the offer URL that OnYesClick would otherwise compute.
        /// </summary>
        public static readonly DependencyProperty WebsiteUrlProperty =
            DependencyProperty.Register("WebsiteUrl", typeof(string), typeof(TipFunctionLimitationScreen));

        public string WebsiteUrl
        {
            get { return (string) GetValue(WebsiteUrlProperty); }
            set { SetValue(WebsiteUrlProperty, value); }
        }

        private void Close()
        {
            OnClose?.Invoke(this, new EventArgs());
        }

        private void OnYesClick(object sender, RoutedEventArgs e)
        {
            // If WebsiteUrl is empty and the helper also returns an empty URL, nothing is opened,
            // but the control still closes.
            if (!string.IsNullOrEmpty(WebsiteUrl))
            {
                InternetHelper.OpenUrl(WebsiteUrl);
            }
            else
            {
                var upgradeUrl = DiscountAndUrlHelper.GetOfferUrl(AppInformation, DiscountAndUrlHelper.Dialog.DonationFunctioUpgrade);
                if (!string.IsNullOrEmpty(upgradeUrl))
                {
                    InternetHelper.OpenUrl(upgradeUrl);
                }
            }

            Close();
        }

        private void OnNoClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Header_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Nothing happens unless SizeToContent is on. The available width is
            // MainBorder.MaxWidth minus the image width and the left and right margins of the
            // image, text column and main panel. It stays infinite when MaxWidth is unset, NaN or
            // not positive. For example, MaxWidth 600, an image 100 wide and margins totalling 40
            // leave 460.
            if (SizeToContent)
            {
                var maxWidth = MainBorder.MaxWidth;
                var maxWidthToUse = double.PositiveInfinity;
                if (!double.IsPositiveInfinity(maxWidth) && !double.IsNaN(maxWidth) && maxWidth > 0)
                {
                    maxWidthToUse = maxWidth - Image.ActualWidth - Image.Margin.Left - Image.Margin.Right - TextColumn.Margin.Left - TextColumn.Margin.Right - MainPanel.Margin.Left - MainPanel.Margin.Right;
                }
                var width = Header.ActualWidth + Header.Margin.Left + Header.Margin.Right;
                // A header wider than the available width is capped at it and switched to
                // wrapping. With 460 available, a 500-wide header gives a column of 460.
                if (!double.IsNaN(maxWidthToUse) && width > maxWidthToUse)
                {
                    width = maxWidthToUse;
                    Header.TextWrapping = TextWrapping.Wrap;
                }
                else if (width < ButtonsGrid.ActualWidth)
                {
                    width = ButtonsGrid.ActualWidth;
                }

                TextColumn.Width = width;
            }
        }

        private void TextColumn_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs whether or not SizeToContent is on, and uses the same available width as
            // Header_OnSizeChanged. That width is compared with both buttons side by side,
            // including their margins. For example, 300 available against buttons of 160 and 140
            // plus 20 of margins gives 320, so the panel turns vertical.
            var maxWidth = MainBorder.MaxWidth;
            var maxWidthToUse = double.PositiveInfinity;
            if (!double.IsPositiveInfinity(maxWidth) && !double.IsNaN(maxWidth) && maxWidth > 0)
            {
                maxWidthToUse = maxWidth - Image.ActualWidth - Image.Margin.Left - Image.Margin.Right - TextColumn.Margin.Left - TextColumn.Margin.Right - MainPanel.Margin.Left - MainPanel.Margin.Right;
            }

            var width = YesButton.ActualWidth + NoButton.ActualWidth + YesButton.Margin.Left + YesButton.Margin.Right + NoButton.Margin.Left + NoButton.Margin.Right;
            // The orientation checks make each switch happen once per crossing. When the widths
            // are exactly equal, neither branch runs and the layout stays as it is.
            if (maxWidthToUse < width && ButtonsGrid.Orientation == Orientation.Horizontal)
            {
                ButtonsGrid.Orientation = Orientation.Vertical;
                // Moving the second child to the front swaps the two buttons' order. This needs at
                // least two children, and doing the same swap in both branches restores the
                // original order when the panel turns horizontal again.
                var element = ButtonsGrid.Children[1];
                ButtonsGrid.Children.Remove(element);
                ButtonsGrid.Children.Insert(0, element);
            }
            else if (maxWidthToUse > width && ButtonsGrid.Orientation == Orientation.Vertical)
            {
                ButtonsGrid.Orientation = Orientation.Horizontal;
                var element = ButtonsGrid.Children[1];
                ButtonsGrid.Children.Remove(element);
                ButtonsGrid.Children.Insert(0, element);
            }
        }
    }
}

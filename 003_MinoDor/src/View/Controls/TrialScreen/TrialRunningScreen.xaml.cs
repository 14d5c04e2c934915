/*
 * Shows the in-trial purchase prompt as a user control bound to its own properties, with an
 * introduction text and a buy button text in place of the end-of-trial paragraphs. The
 * introduction text comes from AdditionalText or an application resource. It is re-notified when
 * AdditionalText changes and when the language is assigned or switches. The buy button text is a
 * localized template filled with the price as euro currency. The buy button opens the website or
 * the within-trial offer link and then raises OnClose, as the decline button does.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using AlbeLix.Helper;
using AlbeLix.Models;
using MinoDor.Helper;
using AbLanguage;
using AbLanguage.Model;

namespace MinoDor.View.Controls.TrialScreen
{
    /// <summary>
    /// Interaction logic for TrialRunningScreen.xaml
    /// </summary>
    public partial class TrialRunningScreen : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        private Language _language;

        /// <summary>
        /// The only property here with metadata: it defaults to an empty string, and its callback
        /// re-notifies the introduction texts whenever AdditionalText changes.
        /// </summary>
        public static readonly DependencyProperty AdditionalTextProperty = DependencyProperty.Register(
            "AdditionalText", typeof(string), typeof(TrialRunningScreen), new PropertyMetadata(string.Empty, additionalTextChangedCallback));

        public static readonly DependencyProperty DaysLeftProperty = DependencyProperty.Register(
            "DaysLeft", typeof(int), typeof(TrialRunningScreen));

        public static readonly DependencyProperty MaxDaysProperty = DependencyProperty.Register(
            "MaxDays", typeof(int), typeof(TrialRunningScreen));
        
        /// <summary>
        /// Defaults to 0, which makes the buy button show the Buy2 text.
        /// </summary>
        public static readonly DependencyProperty PriceProperty = DependencyProperty.Register(
            "Price", typeof(double), typeof(TrialRunningScreen));
        
        public static readonly DependencyProperty AppInformationProperty = DependencyProperty.Register(
            "AppInformation", typeof(AppInformation), typeof(TrialRunningScreen));
        
        public static readonly DependencyProperty WebsiteUrlProperty = DependencyProperty.Register(
            "WebsiteUrl", typeof(string), typeof(TrialRunningScreen));
        
        public static readonly DependencyProperty Feature1Property = DependencyProperty.Register(
            "Feature1", typeof(string), typeof(TrialRunningScreen));
        
        public static readonly DependencyProperty Feature2Property = DependencyProperty.Register(
            "Feature2", typeof(string), typeof(TrialRunningScreen));
        
        public static readonly DependencyProperty Feature3Property = DependencyProperty.Register(
            "Feature3", typeof(string), typeof(TrialRunningScreen));
        
        public static readonly DependencyProperty Feature4Property = DependencyProperty.Register(
            "Feature4", typeof(string), typeof(TrialRunningScreen));
        
        public static readonly DependencyProperty Feature5Property = DependencyProperty.Register(
            "Feature5", typeof(string), typeof(TrialRunningScreen));
        
        public static readonly DependencyProperty SupportFeatureVisibilityProperty = DependencyProperty.Register(
            "SupportFeatureVisibility", typeof(Visibility), typeof(TrialRunningScreen));
        
        public static readonly DependencyProperty UpdateFeatureVisibilityProperty = DependencyProperty.Register(
            "UpdateFeatureVisibility", typeof(Visibility), typeof(TrialRunningScreen));
        
        public static readonly DependencyProperty NoLimitFeatureVisibilityProperty = DependencyProperty.Register(
            "NoLimitFeatureVisibility", typeof(Visibility), typeof(TrialRunningScreen));
        
        /// <summary>
        /// Only the content binds to this control, so the control's own DataContext stays inherited
        /// from its host.
        /// </summary>
        public TrialRunningScreen()
        {
            InitializeComponent();
            ((FrameworkElement) Content).DataContext = this;
        }

        /// <summary>
        /// Only the Language setter and a language change raise these notifications. BuyButtonText
        /// reads Price, so a later Price change appears only on the next notification.
        /// </summary>
        private void Instance_LanguageChanged(LanguageMeta newLanguage)
        {
            OnPropertyChanged("BuyButtonText");
            OnPropertyChanged("IntroductionTextVisibility");
            OnPropertyChanged("IntroductionText");
        }

        public Language Language
        {
            get => _language;
            set
            {
                // Detaches from the previous instance before attaching to the new one, so
                // reassigning the same instance does not attach the handler twice.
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

        public Visibility IntroductionTextVisibility
        {
            get
            {
                // IntroductionText returns an empty string rather than null, so Trim always gets a
                // string, and whitespace-only text collapses the element.
                if (string.IsNullOrEmpty(IntroductionText.Trim()))
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public string IntroductionText
        {
            get
            {
                // Looked up on the application rather than on this element, so only
                // application-level resources count. A null Application.Current gives null.
                var text = Application.Current?.TryFindResource("MinoDor.TrialRunningScreen.AdditionalText") as string;
                
                // A non-empty AdditionalText wins, and the resource text is used only as a
                // fallback.
                if (!string.IsNullOrEmpty(AdditionalText))
                {
                    return AdditionalText;
                }
                
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }

                // Never null, which IntroductionTextVisibility relies on.
                return string.Empty;
            }
        }

        public string BuyButtonText
        {
            get
            {
                var text = TryFindResource("MinoDor.TrialRunningScreen.Buy1") as string;
                
                // If the Buy1 template is missing or the price is not above 0, the Buy2 text is
                // used instead, and that text may be null.
                if (!string.IsNullOrEmpty(text) && Price > 0)
                {
                    // The price is inserted as de-DE currency, so 9.5 becomes 9,50 €. The result
                    // then goes through String.Format once more with the raw Price.
                    text = String.Format(text, Price.ToString("C", new CultureInfo("de-DE")));
                    return String.Format(text, Price);
                }

                return TryFindResource("MinoDor.TrialRunningScreen.Buy2") as string;
            }
        }
        
        /// <summary>
        /// Static because dependency property callbacks are registered on the type; the cast
        /// reaches the instance whose value changed.
        /// </summary>
        private static void additionalTextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TrialRunningScreen)?.OnPropertyChanged("IntroductionText");
            (d as TrialRunningScreen)?.OnPropertyChanged("IntroductionTextVisibility");
        }

        public string AdditionalText
        {
            get => (string) GetValue(AdditionalTextProperty);
            set => SetValue(AdditionalTextProperty, value);
        }
        
        public int DaysLeft
        {
            get => (int) GetValue(DaysLeftProperty);
            set => SetValue(DaysLeftProperty, value);
        }

        public int MaxDays
        {
            get => (int) GetValue(MaxDaysProperty);
            set => SetValue(MaxDaysProperty, value);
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
        
        public event EventHandler OnClose;

        /// <summary>
        /// Raises OnClose with the control as sender and leaves the actual closing to the event's
        /// handler.
        /// </summary>
        private void Close()
        {
            OnClose?.Invoke(this, new EventArgs());
        }

        private void OnYesClick(object sender, RoutedEventArgs e)
        {
            // A configured WebsiteUrl wins. Otherwise the within-trial offer link is opened if the
            // helper returns a non-empty one.
            if (!string.IsNullOrEmpty(WebsiteUrl))
            {
                InternetHelper.OpenUrl(WebsiteUrl);
            }
            else
            {
                var url = DiscountAndUrlHelper.GetOfferUrl(AppInformation,
                    DiscountAndUrlHelper.Dialog.TrialWithin);
                if (!string.IsNullOrEmpty(url))
                {
                    InternetHelper.OpenUrl(url);
                }
            }

            // Runs after every path, so the host always receives OnClose.
            Close();
        }

        private void OnNoClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Lets bindings re-read the computed texts, which are plain properties without dependency
        /// change tracking.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}

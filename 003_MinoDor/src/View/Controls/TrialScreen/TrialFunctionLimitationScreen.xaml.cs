/*
 * A trial upgrade prompt that fills its texts from resources and dependency properties and opens
 * an offer page when the user accepts. The host sets the feature, price, app and visibility
 * properties and then assigns Language. Setting Language, or a language change on it, raises
 * PropertyChanged for the two computed paragraphs, which re-read their resource strings and format
 * them with the app name or an offer price. Yes opens the website and offer URLs, and both buttons
 * raise OnClose. When SizeToContent is true, header size changes recompute the control's Width
 * from the one-line title width, capped by the border's MaxWidth.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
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
  /// Interaction logic for TrialFunctionLimitationScreen.xaml
  /// </summary>
  public partial class TrialFunctionLimitationScreen : UserControl, INotifyPropertyChanged
  {
    private Language _language;

    /// <summary>
    /// When true, Header_OnSizeChanged fits the control to its title; otherwise header size changes
    /// are ignored.
    /// </summary>
    public static readonly DependencyProperty SizeToContentProperty  = DependencyProperty.Register("SizeToContent", typeof(bool), typeof(TrialFunctionLimitationScreen));

    public static readonly DependencyProperty PriceProperty             = DependencyProperty.Register("Price", typeof(double), typeof(TrialFunctionLimitationScreen));
    public static readonly DependencyProperty AppInformationProperty    = DependencyProperty.Register("AppInformation", typeof(AppInformation), typeof(TrialFunctionLimitationScreen));
    public static readonly DependencyProperty WebsiteUrlProperty        = DependencyProperty.Register("WebsiteUrl", typeof(string), typeof(TrialFunctionLimitationScreen));
    public static readonly DependencyProperty Feature1Property          = DependencyProperty.Register("Feature1", typeof(string), typeof(TrialFunctionLimitationScreen));
    public static readonly DependencyProperty Feature2Property          = DependencyProperty.Register("Feature2", typeof(string), typeof(TrialFunctionLimitationScreen));
    public static readonly DependencyProperty Feature3Property          = DependencyProperty.Register("Feature3", typeof(string), typeof(TrialFunctionLimitationScreen));
    public static readonly DependencyProperty Feature4Property          = DependencyProperty.Register("Feature4", typeof(string), typeof(TrialFunctionLimitationScreen));
    public static readonly DependencyProperty Feature5Property          = DependencyProperty.Register("Feature5", typeof(string), typeof(TrialFunctionLimitationScreen));
    public static readonly DependencyProperty SupportFeatureVisibilityProperty  = DependencyProperty.Register("SupportFeatureVisibility", typeof(Visibility), typeof(TrialFunctionLimitationScreen));
    public static readonly DependencyProperty UpdateFeatureVisibilityProperty   = DependencyProperty.Register("UpdateFeatureVisibility", typeof(Visibility), typeof(TrialFunctionLimitationScreen));
    public static readonly DependencyProperty NoLimitFeatureVisibilityProperty  = DependencyProperty.Register("NoLimitFeatureVisibility", typeof(Visibility), typeof(TrialFunctionLimitationScreen));

    public TrialFunctionLimitationScreen()
    {
      InitializeComponent();
      ((FrameworkElement) Content).DataContext = this;
    }

    /// <summary>
    /// The parameter is not used; the two notifications only make bindings read the computed texts
    /// again.
    /// </summary>
    private void Instance_LanguageChanged(LanguageMeta newLanguage)
    {
      OnPropertyChanged("Paragraph1Part1Text");
      OnPropertyChanged("AdvantagesParagraph");
    }

    public Language Language
    {
      get { return _language; }
      set
      {
        // Detach from the previous instance first, so a replaced language no longer refreshes this
        // control.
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

    /// <summary>
    /// Uses the app name, or the name plus a space and Year when Year is positive, so name Demo
    /// with Year 7 gives "Demo 7". A missing or empty resource, a null AppInformation or an empty
    /// AppName returns the fallback resource instead.
    /// </summary>
    public string Paragraph1Part1Text
    {
      get
      {
        // TryFindResource returns null rather than throwing for an unknown key, and the as cast
        // turns a non-string resource into null.
        var text = TryFindResource("MinoDor.TrialFunctionLimitationScreen.Paragraph1Part1") as string;
        if (!string.IsNullOrEmpty(text) && AppInformation != null && !string.IsNullOrEmpty(AppInformation.AppName))
        {
          string appName = AppInformation.AppName;
          if (AppInformation.Year > 0)
          {
            appName = AppInformation.AppName + " " + AppInformation.Year;
          }
          // string.Format throws FormatException if the resource has a malformed placeholder or
          // one above index 0.
          text = string.Format(text, appName);
          return text;
        }
        else
        {
          text = TryFindResource("MinoDor.TrialFunctionLimitationScreen.Paragraph1Part1Fallback") as string;
          return text;
        }
      }
    }

    /// <summary>
    /// Uses an offer price only when the resource exists and AppInformation reports a positive
    /// Price; otherwise it returns the fallback resource.
    /// </summary>
    public string AdvantagesParagraph
    {
      get
      {
        var text = TryFindResource("MinoDor.TrialFunctionLimitationScreen.AdvantagesParagraph") as string;
        if (!string.IsNullOrEmpty(text) && AppInformation != null && AppInformation.Price > 0)
        {
          // The offer price comes from DiscountAndUrlHelper for the TrialFunctionUpgrade dialog,
          // based on this control's Price property.
          var discountedOfferPrice = DiscountAndUrlHelper.GetOfferPrice(DiscountAndUrlHelper.Dialog.TrialFunctionUpgrade, Price);
          // Currency is formatted with German culture whatever the UI language, so 19.99 becomes
          // "19,99 €".
          text = string.Format(text, discountedOfferPrice.ToString("C", new CultureInfo("de-DE")));
          return text;
        }
        else
        {
          text = TryFindResource("MinoDor.TrialFunctionLimitationScreen.AdvantagesParagraphFallback") as string;
          return text;
        }
      }
    }

    public bool SizeToContent
    {
      get { return (bool) GetValue(SizeToContentProperty); }
      set { SetValue(SizeToContentProperty, value); }
    }

    public double Price
    {
      get { return (double) GetValue(PriceProperty); }
      set { SetValue(PriceProperty, value); }
    }

    public AppInformation AppInformation
    {
      get { return (AppInformation) GetValue(AppInformationProperty); }
      set { SetValue(AppInformationProperty, value); }
    }

    public string WebsiteUrl
    {
      get { return (string) GetValue(WebsiteUrlProperty); }
      set { SetValue(WebsiteUrlProperty, value); }
    }

    public string Feature1
    {
      get { return (string) GetValue(Feature1Property); }
      set { SetValue(Feature1Property, value); }
    }

    public string Feature2
    {
      get { return (string) GetValue(Feature2Property); }
      set { SetValue(Feature2Property, value); }
    }

    public string Feature3
    {
      get { return (string) GetValue(Feature3Property); }
      set { SetValue(Feature3Property, value); }
    }

    public string Feature4
    {
      get { return (string) GetValue(Feature4Property); }
      set { SetValue(Feature4Property, value); }
    }

    public string Feature5
    {
      get { return (string) GetValue(Feature5Property); }
      set { SetValue(Feature5Property, value); }
    }

    public Visibility SupportFeatureVisibility
    {
      get { return (Visibility) GetValue(SupportFeatureVisibilityProperty); }
      set { SetValue(SupportFeatureVisibilityProperty, value); }
    }

    public Visibility UpdateFeatureVisibility
    {
      get { return (Visibility) GetValue(UpdateFeatureVisibilityProperty); }
      set { SetValue(UpdateFeatureVisibilityProperty, value); }
    }

    public Visibility NoLimitFeatureVisibility
    {
      get { return (Visibility) GetValue(NoLimitFeatureVisibilityProperty); }
      set { SetValue(NoLimitFeatureVisibilityProperty, value); }
    }

    /// <summary>
    /// Raised by both buttons once their work is done.
    /// </summary>
    public event EventHandler OnClose;

    private void Close()
    {
      OnClose?.Invoke(this, new EventArgs());
    }

    private void OnYesClick(object sender, RoutedEventArgs e)
    {
      // Both URLs may be opened: the website first, then the offer URL built from AppInformation.
      // Each one is skipped when it is empty.
      if (!string.IsNullOrEmpty(WebsiteUrl))
      {
        InternetHelper.OpenUrl(WebsiteUrl);
      }
      var offerUrl = DiscountAndUrlHelper.GetOfferUrl(AppInformation, DiscountAndUrlHelper.Dialog.TrialFunctionUpgrade);
      if (!string.IsNullOrEmpty(offerUrl))
      {
        InternetHelper.OpenUrl(offerUrl);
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
    /// <summary>
    /// Fits the control's width to the title on one line, plus the computer image, borders and
    /// margins.
    /// </summary>
    private void Header_OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (SizeToContent)
      {
        double? maxWidth = TrialScreenBorder.MaxWidth;
        double? titleWidth = null;
        // With wrapping off and unlimited space, the title measures at its natural one-line width.
        // The old wrapping is restored before any width is set.
        var oldWrapping = Title.TextWrapping;
        Title.TextWrapping = TextWrapping.NoWrap;
        Title.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        // Only a finite, positive border MaxWidth caps the control. NaN, infinity or zero leave
        // titleWidth null, so the width is then recomputed without a fit check.
        if (maxWidth != null && !double.IsNaN(maxWidth.Value) && !double.IsPositiveInfinity(maxWidth.Value) && maxWidth.Value > 0)
        {
          MaxWidth = maxWidth.Value;
          // This is the room left for the title beside the image: MaxWidth 600 with a 64-wide
          // image and margins of 8 on each side leaves 520.
          titleWidth = maxWidth.Value - ComputerImage.ActualWidth - ComputerImage.Margin.Left - ComputerImage.Margin.Right;
        }
        var currentTitleWidth = Title.DesiredSize.Width + Title.Margin.Left + Title.Margin.Right;
        Title.TextWrapping = oldWrapping;
        // With a cap, Width changes only if the title fits in that room; a longer title leaves
        // Width as it is.
        if (titleWidth == null || titleWidth != null && currentTitleWidth < titleWidth.Value)
        {
          var wantedContentWidth = currentTitleWidth + Title.Margin.Left + Title.Margin.Right + ComputerImage.ActualWidth + ComputerImage.Margin.Left + ComputerImage.Margin.Right;
          var wantedTrialScreenBorderWidth = TrialScreenBorder.BorderThickness.Left + TrialScreenBorder.BorderThickness.Right + TrialScreenBorder.Margin.Left + TrialScreenBorder.Margin.Right;
          var wantedHeaderWidth = Header.Margin.Right + Header.Margin.Left;
          var wantedHeaderContent = HeaderContent.Margin.Right + HeaderContent.Margin.Left;
          // Example: a 300-wide title with no margins and a 64-wide image with margins of 8 and 8
          // give 380. Border thickness 1 and 1 with margins 5 and 5 add 12, and header and header
          // content margins of 10 on each side add 20 each, for 432 in all.
          double wantedWidth = wantedContentWidth + wantedTrialScreenBorderWidth + wantedHeaderWidth + wantedHeaderContent;
          // The sum is capped at the border's MaxWidth; a NaN or infinite MaxWidth never compares
          // less, so the sum is used as it is.
          Width = maxWidth < wantedWidth ? maxWidth.Value : wantedWidth;
        }
      }
    }
  }
}

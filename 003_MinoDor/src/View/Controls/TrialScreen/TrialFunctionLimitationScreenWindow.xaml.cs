/*
 * A window that hosts the trial limitation screen and feeds it from a TrialScreenParameter. The
 * parameter becomes the data context, non-empty feature keys become resource references on the
 * screen's five feature properties, and the language is assigned last. After loading, the window
 * is sized around the screen, and it closes when the screen asks to close.
 */
using System;
using System.Windows;
using AlbeLix.Helper;
using MinoDor.Model.TrialScreen;

namespace MinoDor.View.Controls.TrialScreen
{
  /// <summary>
  /// Interaction logic for TrialFunctionLimitationScreenWindow.xaml
  /// </summary>
  public partial class TrialFunctionLimitationScreenWindow : Window
  {
    public TrialFunctionLimitationScreenWindow(TrialScreenParameter parameter)
    {
      //resize the window to full size to get the maximum size for the screen
      Width = int.MaxValue;
      Height = int.MaxValue;
      // Set before the XAML loads, so its bindings find the parameter from the start.
      DataContext = parameter;
      InitializeComponent();
      if (parameter?.WindowStartupLocation == WindowStartupLocation.CenterScreen)
      {
          this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
      }
      
      // A resource reference keeps each feature text tied to its key, so the text follows changes
      // to that resource. An empty key leaves the property null, and the null checks let a null
      // parameter pass through every step.
      if (!string.IsNullOrEmpty(parameter?.Feature1Key))
      {
        TrialFunctionLimitationScreen.SetResourceReference(TrialFunctionLimitationScreen.Feature1Property,
          parameter.Feature1Key);
      }
      if (!string.IsNullOrEmpty(parameter?.Feature2Key))
      {
        TrialFunctionLimitationScreen.SetResourceReference(TrialFunctionLimitationScreen.Feature2Property,
          parameter.Feature2Key);
      }
      if (!string.IsNullOrEmpty(parameter?.Feature3Key))
      {
        TrialFunctionLimitationScreen.SetResourceReference(TrialFunctionLimitationScreen.Feature3Property,
          parameter.Feature3Key);
      }
      if (!string.IsNullOrEmpty(parameter?.Feature4Key))
      {
        TrialFunctionLimitationScreen.SetResourceReference(TrialFunctionLimitationScreen.Feature4Property,
          parameter.Feature4Key);
      }
      if (!string.IsNullOrEmpty(parameter?.Feature5Key))
      {
        TrialFunctionLimitationScreen.SetResourceReference(TrialFunctionLimitationScreen.Feature5Property,
          parameter.Feature5Key);
      }
      TrialFunctionLimitationScreen.Language = parameter?.Language;
    }

    private void TrialFunctionLimitationScreen_OnLoaded(object sender, RoutedEventArgs e)
    {
      // Sizing waits for Loaded, after layout has measured the screen inside the oversized window.
      WindowHelper.ResizeToContent(this, TrialFunctionLimitationScreen, false);
    }

    private void TrialFunctionLimitationScreen_OnClosed(object sender, EventArgs e)
    {
      // Both buttons of the screen end here and close the window.
      Close();
    }
  }
}

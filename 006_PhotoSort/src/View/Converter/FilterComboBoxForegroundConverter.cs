/*
 * Picks a foreground Color for a filter combo box entry from its Category. Non-Category values get
 * white. A category whose icon is exactly the favourites icon type gets the main accent colour.
 * Categories with no icon or any other icon get dark gray. All colours are read from application
 * resources by key and returned as Color structs, not brushes.
 */
using PhotoSort.Model;
using PhotoSort.Resources.Images;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PhotoSort.View.Converter
{
    /// <summary>
    /// FilterComboBoxForegroundConverter
    /// </summary>
    public class FilterComboBoxForegroundConverter : IValueConverter
    {
        #region IValueConverter Member


        /// <summary>
        /// Converter
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Category))
            {
                // The indexer returns null for a missing key, and unboxing null to Color throws,
                // so each of these keys must exist.
                return (Color)Application.Current.Resources["WhiteColor"];
            }
            if (((Category)value).Icon == null)
            {
                return (Color)Application.Current.Resources["DarkGrayColor"];
            }
            // This is an exact type comparison, so a subclass of the favourites icon falls through
            // to dark gray.
            if (((Category)value).Icon.GetType() == typeof(filter_fav_icon))
            {
                return (Color)Application.Current.Resources["NormalMainColor"];
            }
            return (Color)Application.Current.Resources["DarkGrayColor"];
        }
        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}

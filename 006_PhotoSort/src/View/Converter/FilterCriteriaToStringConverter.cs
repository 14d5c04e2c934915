/*
 * Produces the display name of a Category for a filter combo box. For the three special icons (no
 * category, no filter, favourites), the name is replaced with localized text from application
 * resources. For every other category, including those without an icon, the stored name is
 * returned unchanged. The localized text is written back into the category's Name, so the model
 * keeps it after the conversion.
 */
using PhotoSort.Model;
using PhotoSort.Resources.Images;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PhotoSort.View.Converter
{
    /// <summary>
    /// FilterCriteriaToStringConverter
    /// </summary>
    public class FilterCriteriaToStringConverter : IValueConverter
    {
        #region IValueConverter Member

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The type must match Category exactly, so subclasses and non-category values give an
            // empty string, as does null.
            if (value != null && value.GetType() != typeof(Category))
            {
                return string.Empty;
            }
            Category category = value as Category;
            if (category == null)
            {
                return string.Empty;
            }
            if (category.Icon != null)
            {
                // These checks use "is", unlike the exact type test on the value, so icon
                // subclasses also match. The first matching branch wins.
                if (category.Icon is no_category_icon)
                {
                    // The cast yields null if the key is missing, and the null is stored as the
                    // category's name.
                    category.Name = (string)Application.Current.Resources["PhotoSort.SortViewContainer.Combobox.NoCategory"];
                }
                else if (category.Icon is no_filter_icon)
                {
                    category.Name = (string)Application.Current.Resources["PhotoSort.SortViewContainer.Combobox.Filterby"];
                }
                else if (category.Icon is filter_fav_icon)
                {
                    category.Name = (string)Application.Current.Resources["PhotoSort.SortViewContainer.Combobox.Favorites"];
                }
            }
            return category.Name;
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

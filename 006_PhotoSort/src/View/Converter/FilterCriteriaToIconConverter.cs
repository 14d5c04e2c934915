/*
 * Returns the icon of a Category for display in a filter combo box, tinting it first. The
 * favourites icon gets the combo box background brush; any other icon gets the default icon brush.
 * The brush is written onto the category's own icon object, so the change persists on the model
 * and is shared by every place that shows that icon. A null value or a value that is not exactly a
 * Category yields an empty string.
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
    /// FilterCriteriaToIconConverter
    /// </summary>
    public class FilterCriteriaToIconConverter : IValueConverter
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
            // GetType is compared exactly, so a subclass of Category also returns an empty string.
            // A null value passes this check and is caught by the null test below.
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
                if (category.Icon.GetType() == typeof(filter_fav_icon))
                {
                    // These assignments mutate the shared icon instance on every conversion rather
                    // than making a copy.
                    category.Icon.Foreground = (Brush)Application.Current.Resources["ComboBox.Static.Background"];
                }
                else
                {
                    category.Icon.Foreground = (Brush)Application.Current.Resources["ComboBox.Icon.Default"];
                }
            }
            // A category without an icon returns null here, not an empty string.
            return category.Icon;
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

/*
 * Computes a boolean state for an album expander from two bound values: an album and an
 * import-active flag, accepted in either order. It returns true when either input is missing, when
 * no album is active, or when the bound album is the active one. For every other album, it returns
 * the inverse of the flag. The active album is read from the shared main view model singleton
 * rather than from the bindings, so changing it alone does not re-evaluate the binding.
 */
using PhotoSort.Model;
using PhotoSort.ViewModel.ViewModels;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PhotoSort.View.Converter
{
    /// <summary>
    /// DisabledAlbumExpanderConverter
    /// </summary>
    public class DisabledAlbumExpanderConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Member
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Album album = null;
            bool? isImportActive = null;

            // Each slot is tested by type, so the binding may supply the album and flag in either
            // position. Two albums or two flags leave the other value null.
            if (values[0] is Album)
            {
                album = values[0] as Album;
            }
            else if (values[1] is Album)
            {
                album = values[1] as Album;
            }

            if (values[1] is bool)
            {
                isImportActive = (bool)values[1];
            }
            else if (values[0] is bool)
            {
                isImportActive = (bool)values[0];
            }

            if (album == null || isImportActive == null)
            {
                return true;
            }

            if (MainViewModel.Instance.ActiveAlbum == null)
            {
                return true;
            }

            // Albums are matched by Id, not by reference. For example, with the flag true, an
            // album with Id 5 and an active album with Id 7 give false, while the active album
            // itself stays true.
            if (MainViewModel.Instance.ActiveAlbum.Id == album.Id)
            {
                return true;
            }

            // Otherwise the result is the inverse of the flag: a running import disables
            // this expander.
            if (isImportActive == true)
            {
                return false;
            }
            else if (isImportActive == false)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}

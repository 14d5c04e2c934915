/*
 * Formats a numeric byte count as a size in bytes, kilobytes, megabytes or gigabytes for display.
 * The unit names come from application resources, so the text follows the loaded language. A
 * boolean false parameter suppresses the unit and returns only the number. It is one-way, and
 * binding back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PhotoSort.View.Converter
{
    /// <summary>
    /// ByteConverter
    /// </summary>
    public class ByteConverter : IValueConverter
    {
        #region IValueConverter Member

        /// <summary>
        /// FindResource throws if any of the four unit keys is missing, so every call needs all of
        /// them to be defined.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string[] SizeSuffix = { (string)Application.Current.FindResource("PhotoSort.Units.Bytes")
                                  , (string)Application.Current.FindResource("PhotoSort.Units.KiloByte")
                                  , (string)Application.Current.FindResource("PhotoSort.Units.MegaByte")
                                  , (string)Application.Current.FindResource("PhotoSort.Units.GigaByte") };
            uint SuffixIndex = 0;

            double v = System.Convert.ToDouble(value);
            // Divides by 1024 until the next step would drop below 1. For example, 1536 becomes
            // 1.5 with index 1; the next division gives about 0.0015, which is undone, so the
            // result is "1.5" plus the kilobyte suffix. The loop runs at most three times, so
            // larger values stay in gigabytes: 2 TiB gives 2048 GB.
            for (int i = 0; i < SizeSuffix.Length - 1; i++)
            {
                v /= 1024;
                if (v < 1)
                {
                    v *= 1024;
                    break;
                }
                SuffixIndex++;
            }
            // An input of 0 gives index 0 and a bytes suffix. With the false parameter, the double
            // itself is returned, not a string.
            if (v == 0)
            {
                if (parameter != null && parameter.GetType() == typeof(Boolean) && (bool)parameter == false)
                {
                    return (v);
                }
                else
                {
                    return ("0" + " " + SizeSuffix[SuffixIndex].ToString());
                }
            }
            else
            {
                // The value is rounded to two decimals and then formatted with the current thread
                // culture, not the culture argument.
                v = Math.Round(v, 2);
                if (parameter != null && parameter.GetType() == typeof(Boolean) && (bool)parameter == false)
                {
                    return (v.ToString());
                }
                else
                {
                    return (v.ToString() + " " + SizeSuffix[SuffixIndex].ToString());
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}

/*
 * Formats a bound DateTime as a short date string for a grid column; converting back returns the
 * value unchanged.
 */
namespace Valmetix.Avalonia.PatientBrowser
{
    using global::Avalonia.Data.Converters;
    using System;
    using System.Globalization;

    public class DoBConverter : IValueConverter
    {
        /// <summary>
        /// The pattern comes from the current culture once, when the converter is created, not from
        /// the culture argument passed to Convert.
        /// </summary>
        private string dateformat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-DateTime value makes this cast throw.
            return ((DateTime)value).ToString(this.dateformat);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}

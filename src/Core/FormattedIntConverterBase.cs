namespace Valmetix
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Shows an int through a format such as "{0} Hz" and reads it back out of such text.
    /// </summary>
    public abstract class FormattedIntConverterBase
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Format(culture, (string)parameter, value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The format's text before and after {0} is cut off, leaving the number.
            string[] around = ((string)parameter).Split("{0}");
            string text = (string)value;
            return int.Parse(text.Substring(around[0].Length, text.Length - around[0].Length - around[1].Length), culture);
        }
    }
}

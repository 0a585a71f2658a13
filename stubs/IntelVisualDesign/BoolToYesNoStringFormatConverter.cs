// Stand-in for IntelVisualDesign.BoolToYesNoStringFormatConverter (outside UI assembly): turns a bool into
// "Yes" or "No" and, when the parameter is a format string, puts that word into it.
// Kept free of WPF's IValueConverter so the class loads under Mono; the library only calls Convert.
using System;
using System.Globalization;

namespace IntelVisualDesign
{
    public class BoolToYesNoStringFormatConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool))
            {
                return null;
            }
            string word = (bool)value ? "Yes" : "No";
            string format = parameter as string;
            return string.IsNullOrEmpty(format) ? word : string.Format(culture ?? CultureInfo.CurrentCulture, format, word);
        }
    }
}

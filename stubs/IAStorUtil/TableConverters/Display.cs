// Shared helper of the IAStorUtil.TableConverters stand-ins: display text made only from the values given
// (an enum value's name, a number with its unit, Yes/No, Enabled/Disabled).
using System;
using System.Globalization;
using PSI;

namespace IAStorUtil.TableConverters
{
    internal static class Display
    {
        internal const string NotAvailable = "N/A";

        /// <summary>
        /// Bytes shown in units of 1024^power, with two decimals: e.g. 500107862016 bytes, power 3 gives "465.76 GB".
        /// </summary>
        internal static string Size(ulong bytes, int power, string unit, CultureInfo culture)
        {
            return (bytes / Math.Pow(1024, power)).ToString("N2", culture ?? CultureInfo.CurrentCulture) + " " + unit;
        }

        internal static string YesNo(bool? value)
        {
            return value.HasValue ? (value.Value ? "Yes" : "No") : NotAvailable;
        }

        internal static string EnabledDisabled(bool value)
        {
            return value ? "Enabled" : "Disabled";
        }

        /// <summary>
        /// An enum value's name with a space before each inner capital that starts a word
        /// ("SolidState" gives "Solid State", "NVMe" stays "NVMe").
        /// </summary>
        internal static string Words(Enum value)
        {
            string name = value.ToString();
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]) && char.IsLower(name[i - 1]) && i + 1 < name.Length && char.IsLower(name[i + 1]))
                {
                    text.Append(' ');
                }
                text.Append(name[i] == '_' ? ' ' : name[i]);
            }
            return text.ToString();
        }

        /// <summary>
        /// The text of a column of the model row behind a data object (Yes/No for a true/false value);
        /// empty when there is no row or the row has no such column.
        /// </summary>
        internal static string Column(PsiTableData data, string column)
        {
            object value = data?.Read(column);
            if (value == null || value == DBNull.Value)
            {
                return string.Empty;
            }
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            bool flag;
            return bool.TryParse(text, out flag) ? YesNo(flag) : text;
        }
    }
}

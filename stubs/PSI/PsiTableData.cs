// Stand-in for the storage client's table-row base class (PSI.PsiTableData). The stand-in keeps
// the storage system in a DataSet (see PSIClient.PsiClient); each *Data class is a typed view of
// one row of the table named like the class without "Data" (DiskData -> table "Disk"). Every
// property reads and writes the column of its own name. An object made with () holds its values
// itself until an action puts them in the model; one made from a row holds the row's values from
// when it is made, as the client hands them out, and only the actions' views (ViewOfRow) read and
// write the row itself.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace PSI
{
    public abstract class PsiTableData
    {
        private readonly DataRow mRow;
        private Dictionary<string, object> mValues;

        protected PsiTableData()
        {
            mValues = new Dictionary<string, object>();
        }

        protected PsiTableData(DataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException(nameof(row));
            }
            mRow = row;
            mValues = new Dictionary<string, object>();
            // A deleted row has only its original values left.
            DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Default;
            foreach (DataColumn column in row.Table.Columns)
            {
                mValues[column.ColumnName] = row[column, version];
            }
        }

        /// <summary>The name of the column that identifies a row of this table.</summary>
        public abstract string Key { get; }

        /// <summary>The model row behind this object, or null for an object made with ().</summary>
        internal DataRow Row => mRow;

        /// <summary>Makes this object read and write its model row itself, as the actions do.</summary>
        internal PsiTableData ViewOfRow()
        {
            mValues = null;
            return this;
        }

        /// <summary>The value of the key column.</summary>
        internal object KeyValue => Read(Key);

        /// <summary>Sets the key column (used for rows that have left the model).</summary>
        public void SetID(object id)
        {
            Write(Key, id);
        }

        /// <summary>The table of a row type: its class name without "Data".</summary>
        internal static string TableNameOf(Type type)
        {
            string name = type.Name;
            return name.EndsWith("Data", StringComparison.Ordinal) ? name.Substring(0, name.Length - 4) : name;
        }

        protected T Get<T>([CallerMemberName] string column = null)
        {
            return Convert<T>(Read(column));
        }

        protected void Set<T>(T value, [CallerMemberName] string column = null)
        {
            Write(column, value);
        }

        internal object Read(string column)
        {
            if (mValues != null)
            {
                return mValues.TryGetValue(column, out object value) ? value : null;
            }
            if (!mRow.Table.Columns.Contains(column))
            {
                return null;
            }
            // A deleted row has only its original values left.
            return mRow.RowState == DataRowState.Deleted ? mRow[column, DataRowVersion.Original] : mRow[column];
        }

        private void Write(string column, object value)
        {
            string text = ToText(value);
            if (mValues != null)
            {
                mValues[column] = text;
                return;
            }
            lock (SyncRootOf(mRow))
            {
                if (!mRow.Table.Columns.Contains(column))
                {
                    mRow.Table.Columns.Add(column, typeof(string));
                }
                object old = mRow[column];
                string oldText = old == DBNull.Value ? null : System.Convert.ToString(old, CultureInfo.InvariantCulture);
                // Writing the value a column already has leaves the row unchanged, so no change is reported.
                if (oldText != text)
                {
                    mRow[column] = (object)text ?? DBNull.Value;
                }
            }
        }

        /// <summary>The lock that guards the model a row belongs to.</summary>
        internal static object SyncRootOf(DataRow row)
        {
            return (object)row.Table.DataSet ?? row.Table;
        }

        /// <summary>How the model stores a value: invariant text, enum members by name.</summary>
        internal static string ToText(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            if (value is IFormattable formattable && !(value is Enum))
            {
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            return value.ToString();
        }

        internal static T Convert<T>(object raw)
        {
            if (raw == null || raw == DBNull.Value)
            {
                return default(T);
            }
            if (raw is T typed)
            {
                return typed;
            }
            string text = System.Convert.ToString(raw, CultureInfo.InvariantCulture).Trim();
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (text.Length == 0)
            {
                return target == typeof(string) ? (T)(object)null : default(T);
            }
            if (target == typeof(string))
            {
                return (T)(object)text;
            }
            if (target.IsEnum)
            {
                return (T)Enum.Parse(target, text, true);
            }
            if (target == typeof(bool))
            {
                return (T)(object)(text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase));
            }
            if (target == typeof(char))
            {
                return (T)(object)text[0];
            }
            return (T)System.Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The state of a part of the storage system (GetSystemStatus, GaugeDiskStatus).</summary>
    public class StatusResult
    {
        public StatusResult(StorageCommon.StorageStatusDomain status)
        {
            Status = status;
        }

        public StorageCommon.StorageStatusDomain Status { get; }
    }
}

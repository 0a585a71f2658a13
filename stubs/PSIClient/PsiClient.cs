// Stand-in for the storage service client (PSIClient.PsiClient). The real client talks to the
// storage service and driver; this one keeps the storage system as a DataSet read from an XML
// system description (the file given to Connect, else the file named by the environment variable
// IASTOR_SYSTEM_DESCRIPTION, else the sample SampleSystem.xml embedded in this assembly). Actions
// (PSI.PsiAction) change its rows; GetChanges hands the pending changes on in the form
// SystemDataViewModel reads, and AcceptChanges accepts those that were handed on.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using Microsoft.Win32;
using PSI;

namespace PSIClient
{
    public class PsiClient : INotifyPropertyChanged
    {
        public const string DescriptionVariable = "IASTOR_SYSTEM_DESCRIPTION";

        /// <summary>The driver's device key, where link power management is kept (SystemDataViewModel.IsLpmEnabled).</summary>
        public const string DriverDeviceKey = @"SYSTEM\CurrentControlSet\Services\iaStorAC\Parameters\Device";
        private const string SampleResource = "Stubs.SampleSystem.xml";

        private static readonly object sConnectLock = new object();
        private static PsiClient sInstance;

        private readonly DataSet mDataSet;
        private readonly List<KeyValuePair<DataRow, object[]>> mHandedOn = new List<KeyValuePair<DataRow, object[]>>();
        private int mRunningActions;

        private PsiClient(DataSet dataSet)
        {
            mDataSet = dataSet;
            SystemDataModel = new PsiSystemDataModel(dataSet);
            ActionModel = new PsiSystemDataModel(dataSet, true);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The connected client; connects to the default description on first use.</summary>
        public static PsiClient Instance
        {
            get
            {
                lock (sConnectLock)
                {
                    if (sInstance == null)
                    {
                        Connect();
                    }
                    return sInstance;
                }
            }
        }

        public PsiSystemDataModel SystemDataModel { get; }

        /// <summary>The same model for the actions (PSI.PsiAction): its objects read and write the rows.</summary>
        internal PsiSystemDataModel ActionModel { get; }

        /// <summary>True while an action changes the storage system.</summary>
        public bool IsDriverBusy => mRunningActions > 0;

        /// <summary>(Re)loads the storage system and makes a fresh Instance.</summary>
        public static void Connect(string descriptionPath = null)
        {
            string path = !string.IsNullOrEmpty(descriptionPath) ? descriptionPath : Environment.GetEnvironmentVariable(DescriptionVariable);
            var dataSet = new DataSet("SystemDescription");
            if (!string.IsNullOrEmpty(path))
            {
                dataSet.ReadXml(path);
            }
            else
            {
                using (Stream sample = Assembly.GetExecutingAssembly().GetManifestResourceStream(SampleResource))
                {
                    if (sample == null)
                    {
                        throw new InvalidOperationException("The sample system description is not embedded in " + Assembly.GetExecutingAssembly().FullName);
                    }
                    dataSet.ReadXml(sample);
                }
            }
            CompleteSchema(dataSet);
            dataSet.AcceptChanges();
            // The client stands in for the driver too, which has its device key once installed.
            try
            {
                Registry.LocalMachine.CreateSubKey(DriverDeviceKey)?.Close();
            }
            catch (Exception e) when (e is UnauthorizedAccessException || e is SecurityException)
            {
                // Without the right to create it, the key stays missing, as without a driver.
            }
            lock (sConnectLock)
            {
                sInstance = new PsiClient(dataSet);
            }
        }

        /// <summary>A copy of the model that can be changed without touching the storage system.</summary>
        public static PsiSystemDataModel SDMSnapshot()
        {
            PsiClient client = Instance;
            DataSet copy;
            lock (client.mDataSet)
            {
                copy = client.mDataSet.Copy();
            }
            copy.AcceptChanges();
            return new PsiSystemDataModel(copy);
        }

        /// <summary>
        /// The pending changes, one row each with TableName, RowState, ColumnName and DataRow (the
        /// model row): an added or deleted row once (ColumnName empty; a deleted row keeps its
        /// original values), a modified row once per changed column.
        /// </summary>
        public DataTable GetChanges()
        {
            var changes = new DataTable("Changes");
            changes.Columns.Add("TableName", typeof(string));
            changes.Columns.Add("RowState", typeof(DataRowState));
            changes.Columns.Add("ColumnName", typeof(string));
            changes.Columns.Add("DataRow", typeof(DataRow));
            lock (mDataSet)
            {
                mHandedOn.Clear();
                foreach (DataTable table in mDataSet.Tables)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        switch (row.RowState)
                        {
                            case DataRowState.Added:
                            case DataRowState.Deleted:
                                changes.Rows.Add(table.TableName, row.RowState, null, row);
                                break;
                            case DataRowState.Modified:
                                foreach (DataColumn column in table.Columns)
                                {
                                    if (!Equals(row[column, DataRowVersion.Original], row[column, DataRowVersion.Current]))
                                    {
                                        changes.Rows.Add(table.TableName, row.RowState, column.ColumnName, row);
                                    }
                                }
                                break;
                            default:
                                continue;
                        }
                        mHandedOn.Add(new KeyValuePair<DataRow, object[]>(row, row.RowState == DataRowState.Deleted ? null : row.ItemArray));
                    }
                }
            }
            changes.AcceptChanges();
            return changes;
        }

        /// <summary>
        /// Accepts the changes handed on by the last GetChanges. A row changed again since then
        /// stays pending, so its new change is handed on next time.
        /// </summary>
        public void AcceptChanges()
        {
            lock (mDataSet)
            {
                foreach (KeyValuePair<DataRow, object[]> handed in mHandedOn)
                {
                    DataRow row = handed.Key;
                    if (row.RowState == DataRowState.Detached || row.RowState == DataRowState.Unchanged)
                    {
                        continue;
                    }
                    if (row.RowState == DataRowState.Deleted ? handed.Value == null : handed.Value != null && row.ItemArray.SequenceEqual(handed.Value))
                    {
                        row.AcceptChanges();
                    }
                }
                mHandedOn.Clear();
            }
        }

        #region For the stand-in actions (see PSI.PsiAction)

        internal void ActionStarted()
        {
            if (System.Threading.Interlocked.Increment(ref mRunningActions) == 1)
            {
                OnPropertyChanged("IsDriverBusy");
            }
        }

        internal void ActionFinished()
        {
            if (System.Threading.Interlocked.Decrement(ref mRunningActions) == 0)
            {
                OnPropertyChanged("IsDriverBusy");
            }
        }

        /// <summary>Tells the listeners that the storage system has changed.</summary>
        internal void RaiseSystemDataUpdate()
        {
            OnPropertyChanged("UpdateSystemData");
        }

        #endregion

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Gives every row type's table, and the feature and strip size tables, all their columns
        /// (text columns), also when the description leaves them out.
        /// </summary>
        private static void CompleteSchema(DataSet dataSet)
        {
            foreach (Type type in typeof(PsiTableData).Assembly.GetTypes().Where(t => t.BaseType == typeof(PsiTableData)))
            {
                var columns = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Where(p => p.CanWrite).Select(p => p.Name);
                AddColumns(dataSet, PsiTableData.TableNameOf(type), columns);
            }
            AddColumns(dataSet, "Feature", new[] { "Feature", "Controller" });
            AddColumns(dataSet, "DefaultStripSizeMix", new[] { "Controller", "RaidLevel", "StripSize" });
            AddColumns(dataSet, "DefaultStripSizeAllSSD", new[] { "Controller", "RaidLevel", "StripSize" });
        }

        private static void AddColumns(DataSet dataSet, string tableName, IEnumerable<string> columns)
        {
            DataTable table = dataSet.Tables[tableName] ?? dataSet.Tables.Add(tableName);
            foreach (string column in columns)
            {
                if (!table.Columns.Contains(column))
                {
                    table.Columns.Add(column, typeof(string));
                }
            }
        }
    }
}

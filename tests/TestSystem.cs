using System;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using IAStorViewModel.DataViewModels;
using PSI;
using PSIClient;

namespace IAStorViewModel.Tests
{
    /// <summary>
    /// Connects the stand-in client to the tests' own system description (TestSystem.xml, changed by
    /// the test where it needs to) and builds the view models as SystemDataViewModel.InitializeSystemData
    /// does. SystemDataViewModel's constructor creates WPF collections, which don't load under Mono,
    /// so the system view model is made without it and given the collections the data view models use.
    /// </summary>
    internal static class TestSystem
    {
        private static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static XDocument Description()
        {
            return XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestSystem.xml"));
        }

        public static PsiSystemDataModel Connect(Action<XDocument> change = null)
        {
            XDocument description = Description();
            change?.Invoke(description);
            string path = Path.Combine(Path.GetTempPath(), "iastor-test-" + Guid.NewGuid().ToString("N") + ".xml");
            description.Save(path);
            PsiClient.Connect(path);
            File.Delete(path);
            return PsiClient.Instance.SystemDataModel;
        }

        public static SystemDataViewModel Start(Action<XDocument> change = null)
        {
            if (Environment.GetEnvironmentVariable("IASTOR_PREFERENCES_DIR") == null)
            {
                Environment.SetEnvironmentVariable("IASTOR_PREFERENCES_DIR", Path.Combine(Path.GetTempPath(), "iastor-test-prefs"));
            }
            Connect(change);
            var system = (SystemDataViewModel)FormatterServices.GetUninitializedObject(typeof(SystemDataViewModel));
            typeof(SystemDataViewModel).GetField("mSystemDataVMInstance", Any).SetValue(null, system);
            Set(system, "Helper", UIHelper.TheHelper);
            Set(system, "SystemData", PsiClient.Instance.SystemDataModel);
            foreach (string list in new[] { "Arrays", "NonSrtArrays", "ArraysWithStatus" })
            {
                Set(system, list, new ObservableCollection<ArrayViewModel>());
            }
            Set(system, "Controllers", new ObservableCollection<ControllerViewModel>());
            Set(system, "DisksWithStatus", new ObservableCollection<DiskViewModel>());
            foreach (ControllerData controller in system.SystemData.ControllerCollection)
            {
                var c = new ControllerViewModel(controller, system.Controllers);
                // UpdateDeviceRelationships up to its SRT step (SrtPageViewModel is WPF-bound, so its
                // body can't run here).
                foreach (AtapiDeviceViewModel d in c.AtapiDevices) d.UpdateRelationships();
                foreach (DiskViewModel d in c.NonArrayDisks) d.UpdateRelationships();
                foreach (ArrayDiskViewModel d in c.ArrayDisks) d.UpdateRelationships();
                foreach (VolumeViewModel v in c.Volumes) v.UpdateRelationships();
                foreach (ArrayViewModel a in c.Arrays) a.UpdateRelationships();
                c.UpdatePhysicalDeviceList();
                c.InitializeVerifyRepairSchedulerViewModel();
            }
            if (system.SystemData.GetLakeTiny() != null) system.LakeTiny = new LakeTinyViewModel();
            typeof(SystemDataViewModel).GetMethod("UpdateArrays", Any).Invoke(system, null);
            StorageActionHelper.Init();
            return system;
        }

        /// <summary>
        /// What SystemDataViewModel.ModelUpdate does with the client's change set when the client raises
        /// "UpdateSystemData", up to the completion pass (which refreshes the WPF-bound SRT graphic):
        /// each change row goes to the controllers through SystemDataViewModel.UpdateControllers, then to
        /// UpdateLakeTinyData.
        /// </summary>
        public static void ProcessChanges(SystemDataViewModel system)
        {
            system.SDMChangeSet = PsiClient.Instance.GetChanges();
            MethodInfo update = typeof(SystemDataViewModel).GetMethod("UpdateControllers", Any);
            MethodInfo lakeTiny = typeof(SystemDataViewModel).GetMethod("UpdateLakeTinyData", Any);
            foreach (System.Data.DataRow row in system.SDMChangeSet.Rows)
            {
                // A disk moving into or out of an array makes ControllerViewModel.UpdateDiskProperty
                // redraw the SRT graphic (WPF-bound), so that change is left out.
                if (row["TableName"].ToString() != "Error" && !(row["TableName"].ToString() == "Disk" && row["ColumnName"] as string == "Array"))
                {
                    update.Invoke(system, new object[] { row });
                    lakeTiny.Invoke(system, new object[] { row });
                }
            }
            PsiClient.Instance.AcceptChanges();
        }

        /// <summary>The model row behind a data object, to change it as the storage service does.</summary>
        public static System.Data.DataRow RowOf(PsiTableData data)
        {
            return (System.Data.DataRow)typeof(PsiTableData).GetProperty("Row", Any).GetValue(data);
        }

        public static void Set(object target, string property, object value)
        {
            Type type = target.GetType();
            PropertyInfo info = null;
            while (info == null && type != null)
            {
                info = type.GetProperty(property, Any | BindingFlags.DeclaredOnly);
                type = type.BaseType;
            }
            info.SetValue(target, value);
        }

        public static ControllerViewModel Controller(SystemDataViewModel system)
        {
            return system.Controllers.Single();
        }
    }
}

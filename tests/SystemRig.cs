/*
 * Builds and edits the XML description a test system starts from, and finds the view models tests
 * check. Each description helper returns an Action<XDocument> that edits one row found by its key
 * attribute, so a test can pass several to Start. Apply runs a storage action and then refreshes
 * the view models before the test asserts.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using IAStorViewModel.DataViewModels;
using PSI;

namespace IAStorViewModel.Tests
{
    /// <summary>
    /// Small additions to TestSystem for the command tests: description changes, and an action run
    /// through StorageActionHelper's synchronous path followed by the view models' update.
    /// </summary>
    internal static class Rig
    {
        public static SystemDataViewModel Start(params Action<XDocument>[] changes)
        {
            // Changes run in the given order on one document, so a later change to the same
            // attribute wins; with no changes the description is left as it is.
            return TestSystem.Start(d => { foreach (var change in changes) change(d); });
        }

        /// <summary>The description's element of the kind whose key attribute has the value.</summary>
        public static XElement Row(XDocument d, string element, string key, string value)
        {
            // Single throws unless exactly one row matches; a row without the key attribute casts
            // to null and never matches.
            return d.Root.Elements(element).Single(e => (string)e.Attribute(key) == value);
        }

        public static Action<XDocument> Set(string element, string key, string value, string attribute, string newValue)
        {
            // SetAttributeValue adds the attribute when the row lacks it.
            return d => Row(d, element, key, value).SetAttributeValue(attribute, newValue);
        }

        /// <summary>
        /// For example, Disk(4, "Usage", "Accelerated") edits the Disk row whose DeviceID is "4".
        /// </summary>
        public static Action<XDocument> Disk(int id, string attribute, string value) => Set("Disk", "DeviceID", id.ToString(), attribute, value);

        public static Action<XDocument> Volume(string attribute, string value) => Set("Volume", "Volume", "Volume_0000", attribute, value);

        public static Action<XDocument> Controller(string attribute, string value) => Set("Controller", "Controller", "SATA_0", attribute, value);

        public static Action<XDocument> Without(string feature)
        {
            return d => Row(d, "Feature", "Feature", feature).Remove();
        }

        public static Action<XDocument> With(string feature)
        {
            // Adds a row without checking for an existing one, so a second With of the same
            // feature makes a later Without throw in Single.
            return d => d.Root.Add(new XElement("Feature", new XAttribute("Feature", feature), new XAttribute("Controller", "SATA_0")));
        }

        /// <summary>The controller's cache (Nvc) and Optane (NGSA) rows, acceleration off.</summary>
        public static void CacheAndNgsa(XDocument d)
        {
            d.Root.Add(new XElement("Nvc", new XAttribute("ControllerID", "10")));
            d.Root.Add(new XElement("NGSA", new XAttribute("ControllerID", "10"), new XAttribute("IsSupported", "True"),
                new XAttribute("OperationStatus", "None"), new XAttribute("InitialDataLocation", "None"), new XAttribute("VolumeConcatState", "Normal")));
        }

        /// <summary>The RAID 1 volume made a recovery volume: disk 1 the master, disk 2 the recovery disk.</summary>
        public static readonly Action<XDocument> Recovery = d => { Volume("RaidType", "Recovery")(d); Disk(1, "IsMasterDisk", "True")(d); };

        public static ControllerViewModel Controller(SystemDataViewModel system) => TestSystem.Controller(system);

        public static DiskViewModel Disk(SystemDataViewModel system, uint id)
        {
            ControllerViewModel controller = Controller(system);
            // Single throws if the id appears in neither list or in both.
            return controller.NonArrayDisks.Concat(controller.ArrayDisks).Single(d => d.DiskModel.DeviceID == id);
        }

        public static VolumeViewModel Volume(SystemDataViewModel system) => Controller(system).Volumes.Single();

        public static bool Apply(SystemDataViewModel system, PsiAction action)
        {
            bool done = StorageActionHelper.ActionHelper.ApplySynchronousAction(action);
            // Runs even when the action fails, so assertions see the view models' state either
            // way.
            TestSystem.ProcessChanges(system);
            return done;
        }
    }
}

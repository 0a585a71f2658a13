/*
 * The tests check volume-name validation, both directly and through ValidatedTextView bound to a
 * source member, and the choice of the next free volume name. They also check how
 * CreateVolumeResultExtensions.Parse maps an action's error list, and the naming, equality,
 * conversions and sorting of the write-hole and RAID-type choices. Tests that compare names with
 * existing volumes first connect TestSystem, whose description holds a volume named Volume_0000.
 * Passing null for the system data checks names against the connected model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using IAStorViewModel.ChangeVolumeType;
using IAStorViewModel.ControlViewModels;
using IAStorViewModel.CreateVolume;
using IAStorViewModel.DataViewModels;
using PSI;
using PSIClient;
using StorageCommon;
using Xunit;
using Hints = IAStorViewModel.L10N.IAStorViewModel;

namespace IAStorViewModel.Tests
{
    /// <summary>
    /// The rules behind J13/J15/J17: volume names (ValidatedTextView with
    /// VolumeViewModel.ValidateVolumeName, ViewModelUtilities), CreateVolumeResult's parsing, the
    /// write-hole and RAID-type choices.
    /// </summary>
    [Collection("System")]
    public class ValidationTests
    {
        /// <summary>
        /// Name raises a change notification; Field is a plain field and raises none.
        /// </summary>
        private class Source : INotifyPropertyChanged
        {
            private string mName = "Volume_0001";
            public string Name
            {
                get { return mName; }
                set { mName = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name")); }
            }
            public string Field = "start";
            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// Adapts ValidateVolumeName, where a null or empty string means valid, to the
        /// ValidateResult callback form. The null argument checks against the connected model.
        /// </summary>
        private static void VolumeName(string value, ValidateResult result)
        {
            string error = VolumeViewModel.ValidateVolumeName(value, null);
            if (!string.IsNullOrEmpty(error))
                result.SetError(error);
        }

        /// <summary>
        /// Changes the Volume attribute of the description's volume.
        /// </summary>
        private static void Rename(XDocument d, string name) => Rig.Volume("Volume", name)(d);

        #region Volume names

        [Fact]
        public void ValidNameReachesSourceAndInvalidOneStaysInView()
        {
            TestSystem.Connect();
            var source = new Source();
            var view = new ValidatedTextView(source, "Name", VolumeName);
            Assert.Equal("Volume_0001", view.Text);
            Assert.True(view.IsValid);

            // A valid name is written to the source and the border stays transparent.
            view.Text = "Data";
            Assert.Equal("Data", source.Name);
            Assert.Equal("TransparentBrush", view.BorderBrush);

            // A duplicate name gets the UH_1_0_191 error, and the source keeps "Data".
            view.Text = "Volume_0000";                      // used by the system's volume
            Assert.Equal("Data", source.Name);
            Assert.True(view.IsInvalid);
            Assert.Equal("RedBrush", view.BorderBrush);
            Assert.Equal(Hints.UH_1_0_191, view.ErrorText);

            // A change in the source replaces the rejected text and clears the error.
            source.Name = "Backup";
            Assert.Equal("Backup", view.Text);
            Assert.True(view.IsValid);

            // With SetTextOnError the empty text reaches the source even though it fails; Validate
            // reports false while the error stands.
            view.SetTextOnError = true;
            view.Text = "";
            Assert.Equal("", source.Name);
            Assert.Equal(Hints.UH_1_0_190, view.ErrorText);
            Assert.False(view.Validate());
        }

        [Fact]
        public void TextViewBindsToFieldAndRefusesMissingMemberOrHandler()
        {
            var source = new Source();
            // Field binds too: "ab", shorter than 3, stays in the view, while "abc" is written.
            var view = new ValidatedTextView(source, "Field", (v, r) => { if (v.Length < 3) r.SetError("short"); });
            view.Text = "ab";
            Assert.Equal("start", source.Field);
            Assert.Equal("short", view.ErrorText);
            view.Text = "abc";
            Assert.Equal("abc", source.Field);

            // An unknown member or a null handler is refused at construction.
            Assert.Throws<ArgumentException>(() => new ValidatedTextView(source, "Nothing", (v, r) => { }));
            Assert.Throws<ArgumentException>(() => new ValidatedTextView(source, "Name", null));
        }

        /// <summary>
        /// Up to 16 characters pass ("Sixteen_chars_ok" is 16) and 17 fail. Spaces and symbols pass
        /// inside a name, but all blanks, null, a tab or a non-ASCII letter fail.
        /// </summary>
        [Theory]
        [InlineData("A", null)]
        [InlineData("Sixteen_chars_ok", null)]
        [InlineData("~ !", null)]
        [InlineData("volume_0000", null)]                   // names compare case-sensitively
        [InlineData("Seventeen_chars__", "UH_1_0_190")]
        [InlineData("   ", "UH_1_0_190")]
        [InlineData(null, "UH_1_0_190")]
        [InlineData("Tab\there", "UH_1_0_190")]
        [InlineData("Volumé", "UH_1_0_190")]
        [InlineData("Volume_0000", "UH_1_0_191")]
        public void VolumeNameRules(string name, string error)
        {
            TestSystem.Connect();
            // The key is resolved through the ResourceManager so the expected value is the same
            // localized text; null expected means the name is valid.
            Assert.Equal(error == null ? null : Hints.ResourceManager.GetString(error), VolumeViewModel.ValidateVolumeName(name, null));
        }

        [Fact]
        public void VolumeNameIsCheckedAgainstTheGivenSystemData()
        {
            // The other model renames its volume to "Other". Connecting the default description
            // afterwards shows that the check uses the data it is given, not the connected model.
            PsiSystemDataModel other = TestSystem.Connect(d => Rename(d, "Other"));
            TestSystem.Connect();
            Assert.Null(VolumeViewModel.ValidateVolumeName("Volume_0000", other));
            Assert.Equal(Hints.UH_1_0_191, VolumeViewModel.ValidateVolumeName("Other", other));
        }

        [Fact]
        public void NextVolumeNameTakesTheFirstFreeNumber()
        {
            // Volume_0000 exists, so 0001 is next. Once it is renamed to Volume_0001, 0000 is
            // free. "VOLUME_0000" differs only in case and leaves Volume_0000 free. A null model
            // gives null.
            Assert.Equal("Volume_0001", ViewModelUtilities.NextAvailableVolumeName(TestSystem.Connect()));
            Assert.Equal("Volume_0000", ViewModelUtilities.NextAvailableVolumeName(TestSystem.Connect(d => Rename(d, "Volume_0001"))));
            Assert.Equal("Volume_0000", ViewModelUtilities.NextAvailableVolumeName(TestSystem.Connect(d => Rename(d, "VOLUME_0000"))));
            Assert.Null(ViewModelUtilities.NextAvailableVolumeName(null));
        }

        #endregion

        #region CreateVolumeResult

        /// <summary>
        /// The known text is placed under "Other" as well; Failed() with no errors still gives
        /// ErrorGeneral, so Parse goes by the error list and not by that entry.
        /// </summary>
        private static PsiAction Failed(params string[] errors)
        {
            PsiAction action = VolumeCreateFromArrayAction.Create();
            action.systemState["Other"] = "SSI Status: Invalid Size";
            action.systemState["Errors"] = errors.Select(e => new PsiError(e)).ToList();
            return action;
        }

        [Fact]
        public void ParseMapsKnownErrorTextsAndTheFirstOneWins()
        {
            // A true success flag gives Success whatever the errors say.
            Assert.Equal(CreateVolumeResult.Success, CreateVolumeResultExtensions.Parse(true, Failed("SSI Status: Invalid Size")));
            // The unknown "x" is skipped, and the first known text in list order decides.
            Assert.Equal(CreateVolumeResult.ErrorMetadataSize, CreateVolumeResultExtensions.Parse(false, Failed("x", "SSI Status: Invalid Size")));
            Assert.Equal(CreateVolumeResult.ErrorTrialLimitation,
                CreateVolumeResultExtensions.Parse(false, Failed("SSI Status: Operation limited in trial mode", "SSI Status: Invalid Size")));
            // Matching is case-sensitive: the lowercase text is not recognized.
            Assert.Equal(CreateVolumeResult.ErrorGeneral, CreateVolumeResultExtensions.Parse(false, Failed("ssi status: invalid size")));
            Assert.Equal(CreateVolumeResult.ErrorGeneral, CreateVolumeResultExtensions.Parse(false, Failed()));
        }

        [Fact]
        public void ParseOfARefusedActionIsGeneralError()
        {
            TestSystem.Connect();
            VolumeCreateFromArrayAction action = VolumeCreateFromArrayAction.Create();
            action.Array = PsiClient.Instance.SystemDataModel.ArrayCollection.Single();
            action.NewVolume = new VolumeData { Volume = "Volume_0000" };
            action.RaidLevel = RaidLevelDomain.Raid0;
            // The action is refused when run against the connected system, and its errors still
            // parse to ErrorGeneral.
            Assert.False(action.ExecuteSynchronously());
            Assert.Equal(CreateVolumeResult.ErrorGeneral, CreateVolumeResultExtensions.Parse(false, action));
        }

        #endregion

        #region Write-hole and RAID-type choices

        [Fact]
        public void WriteHoleChoicesCompareByModeAndNullMeansJournaling()
        {
            var off = new RaidWriteHoleViewModel(RaidWriteHoleDomain.Off);
            var auto = new RaidWriteHoleViewModel(RaidWriteHoleDomain.Auto);
            // ToString returns the same localized name as Name.
            Assert.Equal(Hints.UH_5_0_4, off.ToString());
            Assert.Equal(Hints.UH_5_0_3, auto.Name);
            Assert.Equal(Hints.UH_5_0_2, new RaidWriteHoleViewModel(RaidWriteHoleDomain.Journaling).Name);
            Assert.Equal("Auto", auto.AutomationName);

            // Equality and hash code follow the mode alone, so Contains finds a new instance with
            // the same mode.
            Assert.Equal(new RaidWriteHoleViewModel(RaidWriteHoleDomain.Auto), auto);
            Assert.NotEqual(off, auto);
            Assert.Equal(auto.GetHashCode(), new RaidWriteHoleViewModel(RaidWriteHoleDomain.Auto).GetHashCode());
            Assert.Contains(new RaidWriteHoleViewModel(RaidWriteHoleDomain.Off), new List<RaidWriteHoleViewModel> { auto, off });

            // A null choice converts to Journaling.
            Assert.Equal(RaidWriteHoleDomain.Journaling, (RaidWriteHoleDomain)(RaidWriteHoleViewModel)null);
            Assert.Equal(RaidWriteHoleDomain.Auto, (RaidWriteHoleDomain)auto);

            // Distance is symmetric, 2 between Off and Auto, and 0 to null.
            Assert.Equal(2, off.Distance(auto));
            Assert.Equal(2, auto.Distance(off));
            Assert.Equal(0, off.Distance(null));
        }

        /// <summary>
        /// Serves as the parent whose Level property UIRaidType writes on check.
        /// </summary>
        private class Holder
        {
            public RaidTypeData Level { get; set; }
        }

        [Fact]
        public void RaidTypeOptionsSortByLevelAndWriteTheirTypeToTheParent()
        {
            SystemDataViewModel system = TestSystem.Start();
            var holder = new Holder();
            // The options are reversed and an empty option is inserted at index 1, so Sort has to
            // reorder every entry.
            List<UIRaidType> options = TestSystem.Controller(system).RaidLevels
                .Select(l => new UIRaidType(holder, "Level", l)).Reverse().ToList();
            options.Insert(1, new UIRaidType(holder, "Level", null));
            options.Sort(ChangeVolumeTypeData.SortRaidLevels);

            // By numeric level; Raid1 and the recovery type (both 1) by their RAID level; none last.
            Assert.Equal(new RaidLevelDomain?[] { RaidLevelDomain.Raid0, RaidLevelDomain.Raid1, RaidLevelDomain.OneE, RaidLevelDomain.Raid5, null },
                options.Select(o => o.RaidLevel?.RaidTypeData.RaidLevel).ToArray());
            // The automation name is built from the level, and all options share one group.
            Assert.Equal("RadioButton_Raid5", options[3].AutomationName);
            Assert.Equal("RaidLevelGroup", options[3].GroupName);

            // Checking an option writes its RaidTypeData to the parent. Checking another one
            // unchecks the first, as radio buttons do.
            options[3].IsChecked = true;
            Assert.Same(options[3].RaidLevel.RaidTypeData, holder.Level);
            options[0].IsChecked = true;
            Assert.Equal(RaidLevelDomain.Raid0, holder.Level.RaidLevel);
            Assert.False(options[3].IsChecked);
        }

        #endregion
    }
}

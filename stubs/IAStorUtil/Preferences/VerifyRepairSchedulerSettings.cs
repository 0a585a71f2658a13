// Stand-in for IAStorUtil.Preferences.VerifyRepairSchedulerSettings (outside helper assembly): the verify and
// repair schedule, kept in VerifyRepairSchedulerSettings.xml in SystemPreferencesBuilder.PathToUserFile.
using System;

namespace IAStorUtil.Preferences
{
    public enum VerifyRepairFrequency
    {
        Daily,
        Weekly,
        Monthly
    }

    public class VerifyRepairSchedulerSettings
    {
        public const string FileName = "VerifyRepairSchedulerSettings.xml";

        public bool IsEnabled { get; set; }

        public VerifyRepairFrequency Frequency { get; set; } = VerifyRepairFrequency.Weekly;

        /// <summary>
        /// Date and time of the first run; later runs follow at the chosen frequency.
        /// </summary>
        public DateTime StartTime { get; set; } = DateTime.Today;

        /// <summary>
        /// The next run worked out when the schedule was applied; null while the schedule is off.
        /// </summary>
        public DateTime? NextScheduledRun { get; set; }

        /// <summary>
        /// A new settings object holding what is persisted (the defaults when nothing is).
        /// </summary>
        public VerifyRepairSchedulerSettings Create()
        {
            return SystemPreferencesBuilder.Read<VerifyRepairSchedulerSettings>(FileName) ?? new VerifyRepairSchedulerSettings();
        }

        public void Write()
        {
            SystemPreferencesBuilder.Write(FileName, this);
        }

        /// <summary>
        /// The first run of the schedule after the given time, or null when the schedule is off.
        /// </summary>
        public DateTime? GetNextRun(DateTime after)
        {
            if (!IsEnabled)
            {
                return null;
            }
            DateTime run = StartTime;
            for (int step = 1; run <= after; step++)
            {
                switch (Frequency)
                {
                    case VerifyRepairFrequency.Daily:
                        run = StartTime.AddDays(step);
                        break;
                    case VerifyRepairFrequency.Weekly:
                        run = StartTime.AddDays(7.0 * step);
                        break;
                    default:
                        run = StartTime.AddMonths(step);
                        break;
                }
            }
            return run;
        }
    }
}

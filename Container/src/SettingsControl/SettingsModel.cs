using System;

namespace Container.SettingsControl
{
    public class SettingsModel
    {
        public string BackupDestination { get; set; }

        public TimeSpan BackupPeriod { get; set; }
    }
}

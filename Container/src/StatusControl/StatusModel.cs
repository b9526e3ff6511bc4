using System;

namespace Container.StatusControl
{
    public class StatusModel
    {
        public DateTime NextBackupAt { get; set; }

        public DateTime LastBackupAt { get; set; }
    }
}

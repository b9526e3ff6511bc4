/*
 * Carries the byte count of one completed backup run, set once in the constructor and read-only
 * afterwards.
 */
using System;

namespace Container
{
    class BackupCompletedSuccessfullyEventArgs : EventArgs
    {
        /// <summary>
        /// Size growth of the backup directory across MakeBackup, so it is negative if the
        /// directory shrank during the run.
        /// </summary>
        public long BackedBytesOnTheLastRun { get; private set; }

        public BackupCompletedSuccessfullyEventArgs(long backedBytesOnTheLastRun)
        {
            this.BackedBytesOnTheLastRun = backedBytesOnTheLastRun;
        }
    }
}

using System;
using System.IO;
using Container;

namespace Tests
{
    class InvalidDataDetector : BackupExceptionDetector
    {
        public override bool IsMyException(Exception ex)
        {
            // Only this exception type is claimed. Others, like IOException, keep their own
            // message.
            return ex is InvalidDataException;
        }

        public override string GetFriendlyMessage(Exception ex)
        {
            return "The backup data is damaged.";
        }
    }
}

/*
 * Abstract hook through which a subclass recognizes certain exceptions and supplies friendly
 * messages for them.
 */
using System;

namespace Container
{
    public abstract class BackupExceptionDetector
    {
        protected BackupExceptionDetector()
        {
        }

        public abstract bool IsMyException(Exception ex);

        public abstract string GetFriendlyMessage(Exception ex);
    }
}

using System;

namespace Utils
{
    public static class DefaultDateTime
    {
        /// <summary>
        /// Stands for a date that is not set.
        /// </summary>
        public static readonly DateTime Value = DateTime.MinValue;
    }
}

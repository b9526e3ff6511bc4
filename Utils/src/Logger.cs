using System;

namespace Utils
{
    /// <summary>
    /// Writes one line a message, with the time and the level, to standard error.
    /// </summary>
    public static class Logger
    {
        public static void Trace(string format, params object[] args)
        {
            Write("TRACE", format, args);
        }

        public static void Warn(string format, params object[] args)
        {
            Write("WARN", format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write("ERROR", format, args);
        }

        /// <summary>
        /// A message with no arguments is written as it is, so braces in it need no escaping.
        /// </summary>
        private static void Write(string level, string format, object[] args)
        {
            string message = (args == null || args.Length == 0) ? format : string.Format(format, args);

            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}", DateTime.Now, level, message);
        }
    }
}

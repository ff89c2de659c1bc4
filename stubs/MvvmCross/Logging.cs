// Replacement for MvvmCross's logging (not served here): a log that writes to the console.
using System;

namespace MvvmCross.Logging
{
    public interface IMvxLog
    {
        void Trace(string message);

        void Error(string format, params object[] args);
    }

    public class MvxLog : IMvxLog
    {
        public void Trace(string message)
        {
            Console.WriteLine($"mvx:Trace: {message}");
        }

        /// <summary>
        /// Writes the format filled with the arguments; a format that does not fit them is
        /// written as it is, followed by the arguments.
        /// </summary>
        public void Error(string format, params object[] args)
        {
            string message;
            try
            {
                message = args == null || args.Length == 0 ? format : string.Format(format, args);
            }
            catch (FormatException)
            {
                message = format + " " + string.Join(" ", args);
            }

            Console.WriteLine($"mvx:Error: {message}");
        }
    }
}

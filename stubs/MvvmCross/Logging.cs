// Replacement for MvvmCross's logging (not served here): a log that writes to the console.
using System;

namespace MvvmCross.Logging
{
    public interface IMvxLog
    {
        void Trace(string message);
    }

    public class MvxLog : IMvxLog
    {
        public void Trace(string message)
        {
            Console.WriteLine($"mvx:Trace: {message}");
        }
    }
}

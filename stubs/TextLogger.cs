// Stand-in for the back end's ITextLogger: writes each message with its level to the console.
using System;
using Common.Internal;

namespace Stubs
{
    /// <summary>
    /// Writes each log message with its level to the console.
    /// </summary>
    public class TextLogger : ITextLogger
    {
        public void Error(string message)
        {
            Console.WriteLine(string.Format("Error: {0}", message));
        }

        public void Warn(string message)
        {
            Console.WriteLine(string.Format("Warn: {0}", message));
        }

        public void Info(string message)
        {
            Console.WriteLine(string.Format("Info: {0}", message));
        }
    }
}

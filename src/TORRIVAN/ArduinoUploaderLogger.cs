using System;
using ArduinoUploader;

namespace TORRIVAN
{
    /// <summary>
    /// Writes the uploader's messages to the console.
    /// </summary>
    internal class ArduinoUploaderLogger : IArduinoUploaderLogger
    {
        public void Info(string message)
        {
            Console.WriteLine(message);
        }

        public void Warn(string message)
        {
            Console.WriteLine(message);
        }
    }
}

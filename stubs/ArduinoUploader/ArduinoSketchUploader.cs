// Stand-in: replaces the ArduinoUploader package, which no registry here serves. It holds only the
// members the project calls and speaks STK500v1 to an Arduino bootloader over a serial port.
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using ArduinoUploader.Hardware;

namespace ArduinoUploader.Hardware
{
    /// <summary>
    /// This stub defines only two models, unlike the ArduinoUploader library, whose ArduinoModel
    /// also includes boards such as Leonardo, Mega2560 and Micro.
    /// </summary>
    public enum ArduinoModel { NanoR3, UnoR3PB }
}

namespace ArduinoUploader
{
    public class ArduinoSketchUploaderOptions
    {
        public string FileName { get; set; }
        public string PortName { get; set; }
        public ArduinoModel ArduinoModel { get; set; }
    }

    public interface IArduinoUploaderLogger
    {
        void Info(string message);
        void Warn(string message);
    }

    public class ArduinoUploaderException : Exception
    {
        public ArduinoUploaderException(string message) : base(message) { }
    }

    public class ArduinoSketchUploader
    {
        private const int PageSize = 128;
        private const int FlashSize = 32768;
        private const int SyncAttempts = 10;
        private const byte InSync = 0x14, Ok = 0x10, CrcEop = 0x20;

        private readonly ArduinoSketchUploaderOptions options;
        private readonly IArduinoUploaderLogger logger;

        public ArduinoSketchUploader(ArduinoSketchUploaderOptions options) : this(options, null) { }

        public ArduinoSketchUploader(ArduinoSketchUploaderOptions options, IArduinoUploaderLogger logger)
        {
            this.options = options;
            this.logger = logger;
        }

        /// <summary>Reads the chip signature, e.g. "1E-95-0F".</summary>
        public string GetDeviceSignature()
        {
            using (var port = OpenBootloader())
            {
                return BitConverter.ToString(Command(port, 3, 0x75));
            }
        }

        /// <summary>Writes the Intel HEX file page by page, then reads every page back.</summary>
        public void UploadSketch()
        {
            byte[] image = ReadHex(File.ReadAllLines(options.FileName));
            using (var port = OpenBootloader())
            {
                Command(port, 0, 0x50);
                for (int address = 0; address < image.Length; address += PageSize)
                {
                    LoadAddress(port, address);
                    Command(port, 0, new byte[] { 0x64, PageSize >> 8, PageSize & 0xFF, (byte)'F' }.Concat(Page(image, address)).ToArray());
                }
                logger?.Info("Verifying " + image.Length + " bytes.");
                for (int address = 0; address < image.Length; address += PageSize)
                {
                    LoadAddress(port, address);
                    if (!Command(port, PageSize, 0x74, PageSize >> 8, PageSize & 0xFF, (byte)'F').SequenceEqual(Page(image, address)))
                        throw new ArduinoUploaderException("Verification failed at address " + address + ".");
                }
                Command(port, 0, 0x51);
                logger?.Info("Upload done.");
            }
        }

        private SerialPort OpenBootloader()
        {
            int baudRate = options.ArduinoModel == ArduinoModel.UnoR3PB ? 115200 : 57600;
            var port = new SerialPort(options.PortName, baudRate) { ReadTimeout = 250, WriteTimeout = 1000 };
            port.Open();
            try
            {
                // Dropping DTR resets the board, which then starts its bootloader.
                port.DtrEnable = false;
                Thread.Sleep(50);
                port.DtrEnable = true;
                for (int attempt = 1; attempt <= SyncAttempts; attempt++)
                {
                    // The running firmware may still have sent text, so each try starts empty.
                    port.DiscardInBuffer();
                    port.Write(new byte[] { 0x30, CrcEop }, 0, 2);
                    try
                    {
                        if (port.ReadByte() == InSync && port.ReadByte() == Ok)
                        {
                            logger?.Info("In sync with the bootloader on " + options.PortName + ".");
                            return port;
                        }
                    }
                    catch (TimeoutException) { }
                    logger?.Warn("No sync on attempt " + attempt + ".");
                }
                throw new ArduinoUploaderException("The bootloader on " + options.PortName + " does not answer.");
            }
            catch
            {
                port.Close();
                throw;
            }
        }

        private void LoadAddress(SerialPort port, int byteAddress)
        {
            int word = byteAddress / 2;
            Command(port, 0, 0x55, (byte)(word & 0xFF), (byte)(word >> 8));
        }

        /// <summary>Sends one command with CRC_EOP and returns the answer between INSYNC and OK.</summary>
        private static byte[] Command(SerialPort port, int answerLength, params byte[] command)
        {
            port.Write(command.Concat(new[] { CrcEop }).ToArray(), 0, command.Length + 1);
            try
            {
                byte[] answer = new byte[answerLength + 2];
                for (int read = 0; read < answer.Length;)
                    read += port.Read(answer, read, answer.Length - read);
                if (answer[0] == InSync && answer[answer.Length - 1] == Ok)
                    return answer.Skip(1).Take(answerLength).ToArray();
            }
            catch (TimeoutException) { }
            throw new ArduinoUploaderException("No valid answer to command 0x" + command[0].ToString("X2") + ".");
        }

        private static byte[] Page(byte[] image, int address)
        {
            var page = Enumerable.Repeat((byte)0xFF, PageSize).ToArray();
            Array.Copy(image, address, page, 0, Math.Min(PageSize, image.Length - address));
            return page;
        }

        /// <summary>Data records (type 00) up to the end record (01); other types are skipped.</summary>
        private static byte[] ReadHex(string[] lines)
        {
            var flash = Enumerable.Repeat((byte)0xFF, FlashSize).ToArray();
            int end = 0;
            foreach (string line in lines.Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                byte[] record;
                try
                {
                    if (line[0] != ':' || line.Length % 2 == 0)
                        throw new FormatException();
                    record = Enumerable.Range(0, line.Length / 2).Select(i => Convert.ToByte(line.Substring(1 + 2 * i, 2), 16)).ToArray();
                }
                catch (FormatException)
                {
                    throw new IOException("Malformed Intel HEX record: " + line);
                }
                int address = record.Length > 2 ? record[1] << 8 | record[2] : 0;
                if (record.Length < 5 || record.Length != record[0] + 5 || record.Sum(b => b) % 256 != 0 || address + record[0] > FlashSize)
                    throw new IOException("Malformed Intel HEX record: " + line);
                if (record[3] == 1)
                    break;
                if (record[3] == 0)
                {
                    Array.Copy(record, 4, flash, address, record[0]);
                    end = Math.Max(end, address + record[0]);
                }
            }
            return flash.Take(end).ToArray();
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using TORRIVAN;
using Xunit;

// The board stand-in serves one connection at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs against the stand-ins that stubs/run-with-standins.sh starts; each manager is given its
/// own SerialPort, as MainForm does.
/// </summary>
public class BoardTests
{
    /// <summary>
    /// BaseDirectory is tests/TORRIVAN.Tests/bin/&lt;configuration&gt;/&lt;framework&gt;/. Four
    /// steps up reach tests, and the fifth reaches the repository root that holds stubs/firmware.
    /// </summary>
    internal static readonly string Firmware = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/firmware"));

    private static string BoardPort
    {
        // Without EUCC_PORT, every test that reads this property throws.
        // ConnectToAMissingPortFails does not read it.
        get { return Environment.GetEnvironmentVariable("EUCC_PORT") ?? throw new InvalidOperationException("Run the tests through stubs/run-with-standins.sh."); }
    }

    private static ComConnectionManager Manager(SerialPort port, string portName)
    {
        var manager = new ComConnectionManager();
        manager.subscribeToPort(port);
        manager.SetPortName(portName);
        return manager;
    }

    private static (int successes, bool failed, List<int> progress) Connect(ComConnectionManager manager)
    {
        // The lambdas capture this local, so their writes to its fields appear in the tuple that
        // is returned. Successes is a count because success may be raised more than once.
        var result = (successes: 0, failed: false, progress: new List<int>());
        manager.AddProgressBarHandler((sender, e) => result.progress.Add(manager.Progress));
        manager.AddConnectSuccessfullHandler((sender, e) => result.successes++);
        manager.AddConnectFailedHandler((sender, e) => result.failed = true);
        manager.ConnectPort();
        return result;
    }

    [Fact]
    public void ConnectInRecoveryModeReadsTheSignature()
    {
        var manager = Manager(new SerialPort(), BoardPort);
        manager.recoveryMode = true;

        var result = Connect(manager);

        Assert.True(result.successes > 0);
        Assert.False(result.failed);
        Assert.Equal("1E-95-0F", manager.GetDeviceSignature());
        Assert.Equal("RecoveryMode", manager.GetDeviceVersion());
        // In recovery mode a connect reports exactly two progress steps, 33 and then 66.
        Assert.Equal(new[] { 33, 66 }, result.progress);
    }

    [Fact]
    public void ConnectToAMissingPortFails()
    {
        var manager = Manager(new SerialPort(), "/dev/ttyUSB_missing");

        var result = Connect(manager);

        Assert.True(result.failed);
        Assert.Equal(0, result.successes);
        Assert.Equal("", manager.GetDeviceSignature());
    }

    [Fact]
    public void OpenAfterWriteKeepsThePortOpen()
    {
        var port = new SerialPort();
        var manager = Manager(port, BoardPort);

        manager.Write("\n");
        manager.Open();

        Assert.True(port.IsOpen);
        manager.Close();
    }

    private static (bool success, Exception failure) Upload(ComConnectionManager manager, string file)
    {
        var result = (success: false, failure: (Exception)null);
        ComUpdater updater = manager.GetUpdater();
        updater.AddProgressBarHandler((sender, e) => { });
        updater.AddUpdateSuccessfullHandler((sender, e) => result.success = true);
        updater.AddUpdateFailedHandler((sender, e) => result.failure = e);
        updater.uploadFile(file);
        return result;
    }

    [Fact]
    public void FlashedFirmwareReportsItsVersion()
    {
        // This port belongs to the test, so it is used to read the firmware's output after the
        // upload. Each ReadLine waits up to 3 seconds, and the loop ends only on a $DATA line or
        // on a timeout exception.
        var port = new SerialPort { ReadTimeout = 3000 };
        var manager = Manager(port, BoardPort);

        var result = Upload(manager, Path.Combine(Firmware, "eucc_328p_2.1.hex"));

        Assert.Null(result.failure);
        Assert.True(result.success);
        // Drops bytes left over from the upload so that only the new firmware's lines are parsed.
        // Field 8 of the $DATA line carries the version.
        port.DiscardInBuffer();
        string line;
        do
            line = port.ReadLine();
        while (!line.StartsWith("$DATA"));
        Assert.Equal("2.1", line.Split(',')[8]);
        manager.Close();
    }

    [Fact]
    public void UploadWithoutFileFailsWithArgumentException()
    {
        // An empty file name must be reported through the failed handler as an ArgumentException,
        // not thrown from uploadFile.
        var result = Upload(Manager(new SerialPort(), BoardPort), "");

        Assert.False(result.success);
        Assert.IsType<ArgumentException>(result.failure);
    }
}

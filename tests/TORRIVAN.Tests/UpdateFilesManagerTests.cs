using System;
using System.IO;
using System.Net;
using TORRIVAN;
using TORRIVAN.Properties;
using Xunit;

/// <summary>
/// Downloads from the firmware server stand-in that stubs/run-with-standins.sh starts.
/// </summary>
public class UpdateFilesManagerTests
{
    [Fact]
    public void DownloadGivesTheListsFirmwareAndAManualPathTakesPrecedence()
    {
        var manager = new UpdateFilesManager();
        DateTime before = DateTime.Now;

        manager.downloadFiles();

        // The list is written after all the files, so its write time falls between the start of
        // the test and now. The one-second slack covers timestamps stored more coarsely than
        // DateTime.Now.
        Assert.InRange(manager.lastUpdate(), before.AddSeconds(-1), DateTime.Now);
        Assert.Equal("2.1", manager.getUpdateVersion("1E-95-0F"));
        Assert.True(manager.fileForSignatureExists("1E-95-0F"));
        Assert.Equal(File.ReadAllBytes(Path.Combine(BoardTests.Firmware, "eucc_328p_2.1.hex")), File.ReadAllBytes(manager.getUpdateFilePath("1E-95-0F")));
        // The path does not have to exist; getUpdateFilePath returns a manual path without
        // checking it.
        manager.setManualSelectedFilePath("/tmp/chosen.hex");
        Assert.Equal("/tmp/chosen.hex", manager.getUpdateFilePath("1E-95-0F"));
    }

    [Fact]
    public void DownloadFromAnUnreachableServerThrows()
    {
        string url = Settings.Default.FirmwareServerUrl;
        // Nothing listens on loopback port 1, so the connection is refused. The setting changes
        // only in memory, and the finally block restores it for the other tests.
        Settings.Default["FirmwareServerUrl"] = "http://127.0.0.1:1/";
        try
        {
            // The folder is created before the list is requested, so it exists even when this
            // throws.
            Assert.Throws<WebException>(() => new UpdateFilesManager().downloadFiles());
        }
        finally
        {
            Settings.Default["FirmwareServerUrl"] = url;
        }
    }
}

/*
 * Checks how ListPorts picks an FTDI adapter's COM number out of the PnP entity list. Each test
 * writes a header and entity lines to a temporary file, points PNP_ENTITIES at it, and compares
 * the returned text. A matching entity yields the digits inside its caption's brackets; no match,
 * or no entities at all, gives empty text.
 */
using System;
using System.IO;
using FTDIPortUtils;
using Xunit;

// ListPorts reads the PnP entities through the WMI stand-in, which takes them from the
// tab-separated file named by PNP_ENTITIES.
public class ListPortsTests
{
    const string Header = "Description\tDeviceID\tCaption";
    /// <summary>
    /// This is the one entity that matches; its caption ends in (COM12), so every test expecting a
    /// port expects "12".
    /// </summary>
    const string FtdiOnCom12 = "USB Serial Port\tFTDIBUS\\VID_0403+PID_6001+A1\\0000\tUSB Serial Port (COM12)";

    static string PortNumberFor(params string[] lines)
    {
        // GetTempFileName creates an empty file, so the finally block always has a file to delete.
        string file = Path.GetTempFileName();
        string saved = Environment.GetEnvironmentVariable("PNP_ENTITIES");
        try
        {
            File.WriteAllLines(file, lines);
            Environment.SetEnvironmentVariable("PNP_ENTITIES", file);
            return new ListPorts().GetPortNumber();
        }
        finally
        {
            // Restoring the old value, even null, stops later tests from reading this test's
            // entity list.
            Environment.SetEnvironmentVariable("PNP_ENTITIES", saved);
            File.Delete(file);
        }
    }

    [Fact]
    public void FindsTheFtdiAdapterAmongOtherEntities()
    {
        Assert.Equal("12", PortNumberFor(Header,
            "Communications Port\tACPI\\PNP0501\\1\tCommunications Port (COM1)",
            FtdiOnCom12,
            "USB Input Device\tUSB\\VID_046D&PID_C52B\\5&1\tUSB Input Device"));
    }

    [Fact]
    public void SkipsEntitiesThatAreNotFtdiPortsLackAPropertyOrHaveNoBrackets()
    {
        // Each row before FtdiOnCom12 fails on its own count. The first has another PID and no
        // brackets, the second lacks a caption, the third lacks a description, and the fourth is
        // not on FTDIBUS; only the last row can give 12.
        Assert.Equal("12", PortNumberFor(Header,
            "USB Serial Port\tFTDIBUS\\VID_0403+PID_6015+B2\\0000\tUSB Serial Port",
            "USB Serial Port\tFTDIBUS\\VID_0403+PID_6001+C3\\0000\t",
            "\tFTDIBUS\\VID_0403+PID_6001+D4\\0000\tUSB Serial Port (COM5)",
            "USB Serial Port\tUSB\\VID_067B&PID_2303\\6&1\tUSB Serial Port (COM4)",
            FtdiOnCom12));
    }

    [Fact]
    public void GivesEmptyTextWhenThereIsNoAdapter()
    {
        Assert.Equal("", PortNumberFor(Header,
            "Communications Port\tACPI\\PNP0501\\1\tCommunications Port (COM1)",
            "USB Serial Port\tUSB\\VID_067B&PID_2303\\6&1\tUSB Serial Port (COM4)"));
        // A file holding only the header line has no entities.
        Assert.Equal("", PortNumberFor(Header));
    }
}

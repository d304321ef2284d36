/*
 * Runs each library once with sample data and writes three PDF reports into the folder given as
 * the first argument. It prints the directory paths, the test string and the port number first. It
 * then builds a thickness survey through PDFReport, a flooded-member survey through SurveyReport
 * and a system test certificate through SystemTestCertificate. Each report call except GetVersion
 * goes through Show, which prints its int result. The tests show that the graph, logo and A-scan
 * calls return -1 unless the graph section or render call has come first. Main returns 1 only when
 * no folder is given.
 */
using System;
using System.IO;
using System.Linq;
using FTDIPortUtils;
using ReportGen;
using WindowsDirectoryUtils;

// Plays the host program: calls each library once, the way the gauge PC does.
// Usage: Example <output folder> [logo image]
static class Program
{
    /// <summary>
    /// Per the tests, report calls return 0 on success and -1 when made out of order or given a
    /// missing file.
    /// </summary>
    static void Show(string call, int result) => Console.WriteLine(call + ": " + result);

    static int Main(string[] args)
    {
        // Without a folder there is nowhere to save the three PDFs, so Main prints the usage and
        // exits with 1.
        if (args.Length < 1)
        {
            Console.WriteLine("Usage: Example <output folder> [logo image]");
            return 1;
        }
        string folder = args[0];
        // The logo is optional; when it is null, both AddReportLogoJPG calls are skipped.
        string logo = args.Length > 1 ? args[1] : null;
        // Directory.CreateDirectory also creates missing parent folders and does nothing if the
        // folder exists, so each GenerateFile below has a folder to write into.
        Directory.CreateDirectory(folder);

        var dirs = new WinDirUtils();
        Console.WriteLine("LocalAppData: " + dirs.GetLocalAppDataPath());
        Console.WriteLine("MyDocuments: " + dirs.GetMyDocumentsPath());
        // Per WinDirUtilsTests, Test writes each value on its own line and returns them joined in
        // brackets.
        Console.WriteLine("Test: " + dirs.Test("a", 5, 1.5));

        // Per ListPortsTests, this is the digits of the adapter's COM caption, or empty text when
        // none is found.
        Console.WriteLine("FTDI port: " + new ListPorts().GetPortNumber());

        // Sine samples of 127 ± 120: for example i = 0 gives 127, and every value stays between 7
        // and 247, with about 50 samples per cycle (2π × 8).
        int[] ascan = Enumerable.Range(0, 330).Select(i => (int)(127 + 120 * Math.Sin(i / 8.0))).ToArray();

        var report = new PDFReport();
        Console.WriteLine("PDFReport version: " + report.GetVersion());
        Show("PDFReport.CreateDocument", report.CreateDocument("Hull survey", "R-001"));
        // The final 1 is the record count shown in the survey details; it matches the single
        // AddGroupDetails call below.
        Show("PDFReport.AddSurveyDetails", report.AddSurveyDetails("Hull survey", "Client", "Dock 3", "Asset 7",
            "Survey Co", "01/12/2026", "02/12/2026", "R-001", "J. Smith", "Routine survey", 1));
        // The record type is passed as the enum's int value; per the tests, a grid record gets its
        // Grid Type rows and a linear one does not.
        Show("PDFReport.AddGroupDetails", report.AddGroupDetails("Grid 1", "Deck plate", "Bow", "J. Smith", "Clean steel",
            "01/12/2026", "Gauge", "SN123", "G1", 0, "2D Grid", (int)PDFReport.RECORD_TYPE_ENUM.RECORD_TYPE_GRID_2D,
            "Rows x Columns", "2 x 2", "10.0", "8.0", "12.0", "7.5", 3, 1, "Frame 12"));
        // The first argument matches the length of both arrays: one field name and one value.
        Show("PDFReport.AddUserFields", report.AddUserFields(1, 1, new[] { "Frame" }, new[] { "12" }));
        string[] thickness = { "9.80", "7.20", "11.00" };
        // The points attach to the record added just before them. The time text is "10:0" + i,
        // giving 10:00, 10:01 and 10:02.
        for (int i = 0; i < thickness.Length; i++)
            Show("PDFReport.AddMeasurementPoint", report.AddMeasurementPoint("A" + (i + 1), "", "Gauge", 0,
                (int)PDFReport.VALUE_TYPE_ENUM.VALUE_TYPE_VALID, 0, 0, i, 0, i, 0, 0, 1, 0, "P1", "SE", "High",
                "5920", thickness[i], "10.0", "8.0", "", "10:0" + i));
        // This must come before the A-scan and B-scan group calls, which return -1 without it; a
        // second CreateGraphSection also returns -1.
        Show("PDFReport.CreateGraphSection", report.CreateGraphSection());
        Show("PDFReport.CreateNewAScanGroup", report.CreateNewAScanGroup("Grid 1"));
        Show("PDFReport.AddAScanGraph", report.AddAScanGraph("A1", 10.0, 0, ascan, new[] { 2.5, 6.0 }));
        Show("PDFReport.CreateNewBScanGroup", report.CreateNewBScanGroup("Grid 1"));
        // Generates 1000 B-scan samples swinging between 8 and 12 (10 ± 2).
        Show("PDFReport.AddBScanGraph", report.AddBScanGraph("B-scan 1", 20.0, 1.5, 20.0, 0,
            Enumerable.Range(0, 1000).Select(i => 10.0 + 2 * Math.Sin(i / 50.0)).ToArray()));
        Show("PDFReport.GenerateFile", report.GenerateFile(Path.Combine(folder, "ThicknessSurvey.pdf"), 0));

        var survey = new SurveyReport();
        Show("SurveyReport.CreateDocument", survey.CreateDocument("Jacket survey", "FMD-001", "Version 1.0"));
        Show("SurveyReport.AddSurveyDetails", survey.AddSurveyDetails("Jacket survey", "Client", "Field A", "Jacket 2",
            "Survey Co", "01/12/2026", "02/12/2026", "FMD-001", "J. Smith", "Routine survey", 2));
        Show("SurveyReport.AddTestResultSummary", survey.AddTestResultSummary("", "01/12/2026", "BraneTec", "SN9", 0,
            2, 1, 0, 0, 1));
        // Member types are the enum's int values; per the tests, a value outside the enum is
        // printed as horizontal.
        Show("SurveyReport.AddTestResults", survey.AddTestResults("01/12/2026 10:00", "Leg A1", "P1", "500", "Dry",
            (int)SurveyReport.MemberType.HORIZONTAL, "Top", "12", "Clean", "Brushed", "", "", "30/11/2026", 1, 0, 1, 0, 0));
        Show("SurveyReport.AddTestResults", survey.AddTestResults("01/12/2026 10:10", "Leg A1", "P2", "500", "Flooded",
            (int)SurveyReport.MemberType.VERTICAL, "Side", "3", "Clean", "Brushed", "", "", "30/11/2026", 2, 0, 1, 1, 0));
        // Rendering must come before the logo and A-scan calls, which return -1 otherwise; a
        // second render returns -1.
        Show("SurveyReport.RenderMigraDocument", survey.RenderMigraDocument());
        if (logo != null)
            Show("SurveyReport.AddReportLogoJPG", survey.AddReportLogoJPG(logo));
        // The trailing 2 here is repeated as the first argument of AddAScanGraph on the next line,
        // so the graph joins this group.
        Show("SurveyReport.CreateNewAScanGroup", survey.CreateNewAScanGroup("Leg A1", "P2", 2));
        Show("SurveyReport.AddAScanGraph", survey.AddAScanGraph(2, "P2", 130.0, 40.0, 0, ascan));
        Show("SurveyReport.GenerateFile", survey.GenerateFile(Path.Combine(folder, "FMDSurvey.pdf"), 0));

        var certificate = new SystemTestCertificate();
        // All of the certificate's fields go in this one call; there is no separate details call.
        Show("SystemTestCertificate.CreateDocument", certificate.CreateDocument("System test", "Version 1.0", "SS-42",
            "2.1", "01/12/2026", "500 mm", "Pass", "", "80 %", "5 %", "12 us"));
        // Rendering has to precede the logo and A-scan calls; without any render, GenerateFile
        // renders the certificate itself.
        Show("SystemTestCertificate.RenderMigraDocument", certificate.RenderMigraDocument());
        if (logo != null)
            Show("SystemTestCertificate.AddReportLogoJPG", certificate.AddReportLogoJPG(logo));
        Show("SystemTestCertificate.CreateNewAScanGroup", certificate.CreateNewAScanGroup());
        Show("SystemTestCertificate.AddAScanGraph", certificate.AddAScanGraph("System test", 130.0, 40.0, 0, ascan));
        Show("SystemTestCertificate.GenerateFile", certificate.GenerateFile(Path.Combine(folder, "SystemTest.pdf"), 0));
        return 0;
    }
}

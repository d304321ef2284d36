/*
 * Builds a thickness report through PDFReport and reads the saved PDF back with PdfFile to check
 * pages, text and fill colours. BuildReport makes the fixed call order: document, survey details,
 * then for each record its group details, any user fields and its points. The first test checks
 * that all of these calls return 0. The second test shows that A-scan and B-scan calls return -1
 * until CreateGraphSection has run once, and that the graph pages follow the four portrait report
 * pages in landscape.
 */
using System.Linq;
using ReportGen;
using Xunit;

public class PDFReportTests
{
    /// <summary>
    /// The API takes plain ints, so the enum values are cast once here.
    /// </summary>
    const int Grid = (int)PDFReport.RECORD_TYPE_ENUM.RECORD_TYPE_GRID_2D;
    const int Linear = (int)PDFReport.RECORD_TYPE_ENUM.RECORD_TYPE_LINEAR;
    const int Valid = (int)PDFReport.VALUE_TYPE_ENUM.VALUE_TYPE_VALID;

    /// <summary>
    /// Records differ only in name and type; the record-type text follows the type.
    /// </summary>
    static int AddRecord(PDFReport report, string name, int recordType)
    {
        return report.AddGroupDetails(name, "Deck plate", "Bow", "J. Smith", "Clean steel", "01/12/2026", "Gauge",
            "SN123", "G1", 0, recordType == Grid ? "2D Grid" : "Linear", recordType, "Rows x Columns", "2 x 2",
            "10.0", "8.0", "12.0", "7.5", 3, 1, "Frame 12");
    }

    /// <summary>
    /// Only the name, value type, radial number and thickness vary; the note is "note " + name.
    /// </summary>
    static int AddPoint(PDFReport report, string name, int valueType, int radialNum, string thickness)
    {
        return report.AddMeasurementPoint(name, "note " + name, "Gauge", 0, valueType, 0, 0, 1, 0, 1, radialNum,
            0, 0, 0, "P1", "SE", "High", "5920", thickness, "10.0", "8.0", "", "10:00");
    }

    /// <summary>
    /// Cover, survey details, a grid record with user fields and three points, and a linear record
    /// with one point; every call's result is returned in order.
    /// </summary>
    static int[] BuildReport(PDFReport report)
    {
        return new[]
        {
            report.CreateDocument("Hull survey", "R-001"),
            report.AddSurveyDetails("Hull survey", "Client", "Dock 3", "Asset 7", "Survey Co", "01/12/2026",
                "02/12/2026", "R-001", "J. Smith", "Routine survey", 2),
            AddRecord(report, "Grid 1", Grid),
            report.AddUserFields(2, 1, new[] { "Frame", "Strake" }, new[] { "12", "B" }),
            AddPoint(report, "A1", Valid, 0, "7.20"),
            AddPoint(report, "A2", (int)PDFReport.VALUE_TYPE_ENUM.VALUE_TYPE_OBS, 0, "20.0"),
            AddPoint(report, "A3", (int)PDFReport.VALUE_TYPE_ENUM.VALUE_TYPE_NOR, 2, "0"),
            AddRecord(report, "Line 1", Linear),
            AddPoint(report, "L1", Valid, 0, "9.50"),
        };
    }

    [Fact]
    public void WritesCoverDetailsRecordsAndMeasurementsWithoutGraphs()
    {
        var report = new PDFReport();
        string file = PdfFile.NewPath();

        Assert.Equal("5.1.0", report.GetVersion());
        Assert.All(BuildReport(report), result => Assert.Equal(0, result));
        Assert.Equal(0, report.GenerateFile(file, 0));

        var pdf = PdfFile.Open(file);
        Assert.Equal("Hull survey", pdf.Info.Title);
        // There are four pages: the cover, the survey details, and one page for each of the two
        // records.
        Assert.Equal(4, pdf.PageCount);
        Assert.All(pdf.Pages.Cast<PdfSharp.Pdf.PdfPage>(), page => Assert.True(page.Height > page.Width));
        // Every section keeps the first one's margins: 30 pt at the left, 50 pt at the top.
        double[] topLeft = PdfFile.FirstWordPosition(file, 4);
        // The third argument rounds both values to one decimal place; page 4 is the linear
        // record's page, the last section.
        Assert.Equal(30.0, topLeft[0], 1);
        Assert.Equal(50.0, topLeft[1], 1);
        string[] pages = PdfFile.PageTexts(file);
        Assert.Contains("Thickness Measurement Survey", pages[0]);
        Assert.Contains("Title : Hull survey", pages[0]);
        Assert.Contains("Report No. : R-001", pages[0]);
        Assert.Contains("Report Engine Version 5.1.0", pages[0]);
        Assert.Contains("Survey Details", pages[1]);
        Assert.Matches(@"Number of Records in Survey\s+2", pages[1]);

        // Grid records get their grid rows, linear ones do not; user fields go in the record.
        Assert.Contains("Record Name : Grid 1", pages[2]);
        Assert.Matches(@"Grid Type\s+Rows x Columns", pages[2]);
        Assert.Matches(@"Strake\s+B", pages[2]);
        Assert.Matches(@"A1\s+7\.20", pages[2]);
        Assert.Matches(@"A2\s+Obs", pages[2]);
        // Radial number 2 puts "r:" before A3's name, and the NoR value type prints "NoR" instead
        // of the thickness "0".
        Assert.Matches(@"r:A3\s+NoR", pages[2]);
        Assert.Contains("Record Name : Line 1", pages[3]);
        Assert.DoesNotContain("Grid Type", pages[3]);
        Assert.Matches(@"L1\s+9\.50", pages[3]);

        // A1 is below the minimum (red) and A2 above the reference (blue); L1 is neither.
        Assert.Contains("1 0 0 rg", PdfFile.Content(pdf.Pages[2]));
        // Page 4 holds only L1, whose 9.50 is within limits, so no red fill appears.
        Assert.DoesNotContain("1 0 0 rg", PdfFile.Content(pdf.Pages[3]));
    }

    [Fact]
    public void DrawsAScanAndBScanPagesAfterTheGraphSection()
    {
        var report = new PDFReport();
        string file = PdfFile.NewPath();
        BuildReport(report);
        // The sample values climb 0 to 255 and then wrap (i % 256), giving 330 samples.
        int[] ascan = Enumerable.Range(0, 330).Select(i => i % 256).ToArray();

        // Both A-scan calls fail until the graph section exists.
        Assert.Equal(-1, report.AddAScanGraph("A1", 10.0, 0, ascan, new[] { 2.5 }));
        Assert.Equal(-1, report.CreateNewAScanGroup("Grid 1"));
        Assert.Equal(0, report.CreateGraphSection());
        Assert.Equal(-1, report.CreateGraphSection());
        Assert.Equal(0, report.CreateNewAScanGroup("Grid 1"));
        // Thirteen graphs are added: twelve fit on page 5 and A13 spills onto page 6. The marker
        // array may contain a 0.
        for (int i = 1; i <= 13; i++)
            Assert.Equal(0, report.AddAScanGraph("A" + i, 10.0, 0, ascan, new[] { 2.5, 0, 6.0 }));
        Assert.Equal(0, report.CreateNewBScanGroup("Grid 1"));
        // Three B-scan graphs: Many and Few share page 7, and Third starts page 8.
        Assert.Equal(0, report.AddBScanGraph("Many", 20.0, 1.5, 20.0, 0, Enumerable.Repeat(12.0, 2000).ToArray()));
        Assert.Equal(0, report.AddBScanGraph("Few", 20.0, 0, 20.0, 0, new[] { 4.0, 8.0, 12.0, 16.0 }));
        Assert.Equal(0, report.AddBScanGraph("Third", 20.0, 0, 20.0, 0, Enumerable.Repeat(4.0, 700).ToArray()));
        Assert.Equal(0, report.GenerateFile(file, 0));

        var pdf = PdfFile.Open(file);
        // The eight pages are the four report pages plus two A-scan and two B-scan pages; only the
        // last four are landscape.
        Assert.Equal(8, pdf.PageCount);
        for (int i = 4; i < 8; i++)
            Assert.True(pdf.Pages[i].Width > pdf.Pages[i].Height);
        string[] pages = PdfFile.PageTexts(file);
        Assert.Contains("A-Scan Graphs for Record 'Grid 1'", pages[4]);
        Assert.Contains("A12", pages[4]);
        // The first A-scan page carries axis labels from 0 to 10 in steps of 2.
        Assert.Matches(@"0\s+2\s+4\s+6\s+8\s+10", pages[4]);
        Assert.DoesNotContain("A13", pages[4]);
        Assert.Contains("A13", pages[5]);
        Assert.Contains("B-Scan Graphs", pages[6]);
        Assert.Contains("Many", pages[6]);
        Assert.Contains("Distance", pages[6]);
        Assert.Contains("Few", pages[6]);
        // Each of the few samples fills the columns nearest to it, and together they fill the
        // 732 pt plot width.
        Assert.Matches(@"\n0 (-?[\d.]+) 92 40 re\nB\n92 \1 183 80 re\nB\n275 \1 183 120 re\nB\n458 \1 183 160 re\nB\n641 \1 91 160 re\n",
            PdfFile.Content(pdf.Pages[6]));
        // The B-scan rectangles checked above share one y value (the \1 back-reference), and their
        // widths 92 + 183 + 183 + 183 + 91 sum to the 732 pt plot width.
        Assert.Contains("Third", pages[7]);
        Assert.Contains("Time (s)", pages[7]);
    }
}

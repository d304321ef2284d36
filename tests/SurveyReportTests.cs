/*
 * Builds a flooded-member survey with three result rows and reads the saved PDF back. The first
 * test never calls RenderMigraDocument, yet GenerateFile still yields both pages with footers. The
 * second test shows that the A-scan and logo calls return -1 until RenderMigraDocument has run,
 * and that a second render returns -1. A-scan pages come after it in landscape, three graphs to a
 * page, and the logo sits at the top right of the cover.
 */
using System.Linq;
using ReportGen;
using Xunit;

public class SurveyReportTests
{
    /// <summary>
    /// 1000 samples repeating 0 to 255.
    /// </summary>
    static readonly int[] AScan = Enumerable.Range(0, 1000).Select(i => i % 256).ToArray();

    /// <summary>
    /// Only the point id, the result text, the member type and the last two flags (flooded,
    /// overridden) vary between rows.
    /// </summary>
    static int AddResult(SurveyReport report, string pointId, string result, int memberType, int flooded, int overridden)
    {
        return report.AddTestResults("01/12/2026 10:00", "Leg A1", pointId, "500", result, memberType, "Top", "12",
            "Clean", "Brushed", "", "note " + pointId, "30/11/2026", 1, 0, 1, flooded, overridden);
    }

    /// <summary>
    /// The survey details give 3, matching the three AddResult rows.
    /// </summary>
    static int[] BuildReport(SurveyReport report)
    {
        return new[]
        {
            report.CreateDocument("Jacket survey", "FMD-001", "Version 1.0"),
            report.AddSurveyDetails("Jacket survey", "Client", "Field A", "Jacket 2", "Survey Co", "01/12/2026",
                "02/12/2026", "FMD-001", "J. Smith", "Routine survey", 3),
            report.AddTestResultSummary("", "01/12/2026", "BraneTec", "SN9", 0, 3, 1, 1, 0, 1),
            AddResult(report, "P1", "Flooded", (int)SurveyReport.MemberType.VERTICAL, 1, 0),
            AddResult(report, "P2", "Dry", 9, 0, 0),
            AddResult(report, "P3", "Forced", (int)SurveyReport.MemberType.HDIAONAL, 1, 1),
        };
    }

    [Fact]
    public void SavesEveryResultRowWithFootersWithoutARenderCall()
    {
        var report = new SurveyReport();
        string file = PdfFile.NewPath();

        Assert.All(BuildReport(report), result => Assert.Equal(0, result));
        Assert.Equal(0, report.GenerateFile(file, 0));

        var pdf = PdfFile.Open(file);
        Assert.Equal("Jacket survey", pdf.Info.Title);
        // There are two pages: the cover and the results page.
        Assert.Equal(2, pdf.PageCount);
        string[] pages = PdfFile.PageTexts(file);
        Assert.Contains("Ultrasonic Flooded Member Detection Survey", pages[0]);
        Assert.Contains("Report No. : FMD-001", pages[0]);
        Assert.Matches(@"Number Forced Flooded\s+1", pages[1]);
        // A member type out of range is shown as horizontal.
        Assert.Matches(@"P1\s+500\s+Vertical\s+Top", pages[1]);
        // P2 passes member type 9, outside the enum, and is printed as Horizontal.
        Assert.Matches(@"P2\s+500\s+Horizontal\s+Top", pages[1]);
        Assert.Matches(@"P3\s+500\s+H-Diagonal\s+Top", pages[1]);
        // P1 is flooded (red); P3 is flooded too but overridden, and shows blue instead.
        Assert.Equal(1, PdfFile.Content(pdf.Pages[1]).Split(new[] { "1 0 0 rg" }, System.StringSplitOptions.None).Length - 1);
        // Each footer carries the saved file's full path and "Page n of 2".
        for (int i = 0; i < 2; i++)
        {
            Assert.Contains("Filename " + file, pages[i]);
            Assert.Contains("Page " + (i + 1) + " of 2", pages[i]);
        }
    }

    [Fact]
    public void DrawsAScanPagesAndTheLogoOnlyAfterTheRender()
    {
        var report = new SurveyReport();
        string file = PdfFile.NewPath();
        BuildReport(report);

        // Before the render, the group call fails.
        Assert.Equal(-1, report.CreateNewAScanGroup("Leg A1", "P1", 1));
        Assert.Equal(-1, report.AddAScanGraph(1, "Scan 1", 130.0, 40.0, 0, AScan));
        Assert.Equal(0, report.RenderMigraDocument());
        Assert.Equal(-1, report.RenderMigraDocument());
        // A missing logo file returns -1 rather than failing the whole report.
        Assert.Equal(-1, report.AddReportLogoJPG(PdfFile.Logo + ".missing"));
        Assert.Equal(0, report.AddReportLogoJPG(PdfFile.Logo));
        Assert.Equal(0, report.CreateNewAScanGroup("Leg A1", "P1", 1));
        // Four graphs are added: Scan 1 to 3 fill page 3 and Scan 4 starts page 4, which repeats
        // the group heading.
        for (int i = 1; i <= 4; i++)
            Assert.Equal(0, report.AddAScanGraph(1, "Scan " + i, 130.0, 40.0, 0, AScan));
        Assert.Equal(0, report.GenerateFile(file, 0));

        var pdf = PdfFile.Open(file);
        // There are four pages: the cover, the results, and two A-scan pages.
        Assert.Equal(4, pdf.PageCount);
        Assert.All(pdf.Pages.Cast<PdfSharp.Pdf.PdfPage>(), page => Assert.True(page.Width > page.Height));
        // The 400 x 200 logo is drawn 100 x 50 pt at the top right, inside the margins.
        Assert.Matches(@"q 100 0 0 50 713\.54\d* 502\.75\d* cm /I\d+ Do Q", PdfFile.Content(pdf.Pages[0]));
        // The detect point is marked by a red line.
        Assert.Contains("1 0 0 RG", PdfFile.Content(pdf.Pages[2]));
        string[] pages = PdfFile.PageTexts(file);
        Assert.Contains("A-Scans for FMD Test. Location = Leg A1, ID = P1", pages[2]);
        Assert.Contains("Scan 3", pages[2]);
        Assert.DoesNotContain("Scan 4", pages[2]);
        Assert.Contains("A-Scans for FMD Test. Location = Leg A1, ID = P1", pages[3]);
        Assert.Contains("Scan 4", pages[3]);
        // The footer's total counts the A-scan pages too.
        Assert.Contains("Page 4 of 4", pages[3]);
    }
}

/*
 * Checks the certificate. The first test renders the certificate, adds a logo and one A-scan, and
 * expects two pages with a footer on each; it also expects -1 from an early A-scan group and from
 * a missing logo. The second test calls only CreateDocument and GenerateFile and still gets a
 * one-page certificate, so GenerateFile renders it when nothing else has.
 */
using ReportGen;
using Xunit;

public class SystemTestCertificateTests
{
    static int CreateCertificate(SystemTestCertificate certificate)
    {
        return certificate.CreateDocument("System test", "Version 1.0", "SS-42", "2.1", "01/12/2026", "500 mm",
            "Pass", "", "80 %", "5 %", "12 us");
    }

    /// <summary>
    /// Each page must show the file path, its own number out of pages.Length, and a creation line.
    /// </summary>
    static void AssertFooters(string file, string[] pages)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            Assert.Contains("Filename " + file, pages[i]);
            Assert.Contains("Page " + (i + 1) + " of " + pages.Length, pages[i]);
            Assert.Contains("Created ", pages[i]);
        }
    }

    [Fact]
    public void WritesTheTestAScanAndLogoWithFootersOnEveryPage()
    {
        var certificate = new SystemTestCertificate();
        string file = PdfFile.NewPath();

        Assert.Equal(0, CreateCertificate(certificate));
        // The group call fails before the render.
        Assert.Equal(-1, certificate.CreateNewAScanGroup());
        Assert.Equal(0, certificate.RenderMigraDocument());
        Assert.Equal(-1, certificate.AddReportLogoJPG(PdfFile.Logo + ".missing"));
        Assert.Equal(0, certificate.AddReportLogoJPG(PdfFile.Logo));
        Assert.Equal(0, certificate.CreateNewAScanGroup());
        // A flat trace of 600 zero samples is enough to check the graph page and its detect-point
        // line.
        Assert.Equal(0, certificate.AddAScanGraph("System test scan", 130.0, 40.0, 0, new int[600]));
        Assert.Equal(0, certificate.GenerateFile(file, 0));

        var pdf = PdfFile.Open(file);
        Assert.Equal(2, pdf.PageCount);
        // The A-scan page stays portrait, unlike SurveyReport's landscape A-scan pages.
        Assert.True(pdf.Pages[1].Height > pdf.Pages[1].Width);
        // The detect point is marked by a blue line.
        Assert.Contains("0 0 1 RG", PdfFile.Content(pdf.Pages[1]));
        // The 400 x 200 logo is drawn 100 x 50 pt at the top right, inside the margins.
        Assert.Matches(@"q 100 0 0 50 438\.58\d* 749\.37\d* cm /I\d+ Do Q", PdfFile.Content(pdf.Pages[0]));
        string[] pages = PdfFile.PageTexts(file);
        Assert.Matches(@"System Test Result\s+Pass", pages[0]);
        Assert.Matches(@"Signature\s+Stamp", pages[0]);
        Assert.Contains("System test scan", pages[1]);
        AssertFooters(file, pages);
    }

    [Fact]
    public void GenerateFileRendersTheCertificateWhenNothingElseDid()
    {
        var certificate = new SystemTestCertificate();
        string file = PdfFile.NewPath();

        Assert.Equal(0, CreateCertificate(certificate));
        Assert.Equal(0, certificate.GenerateFile(file, 0));

        string[] pages = PdfFile.PageTexts(file);
        // With no render, logo or A-scan calls, the certificate fits on one page.
        Assert.Single(pages);
        Assert.Matches(@"Subsea Unit Serial Number\s+SS-42", pages[0]);
        AssertFooters(file, pages);
    }
}

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

// Reads back a saved report: its pages through PDFsharp, its text through pdftotext.
static class PdfFile
{
    /// <summary>
    /// A 400 x 200 pixel JPEG logo.
    /// </summary>
    public static readonly string Logo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "logo.jpg");

    public static string NewPath()
    {
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
    }

    public static PdfDocument Open(string file)
    {
        return PdfReader.Open(file, PdfDocumentOpenMode.Import);
    }

    /// <summary>
    /// The text of each page, in page order.
    /// </summary>
    public static string[] PageTexts(string file)
    {
        return PdfToText("-layout \"" + file + "\" -").Split('\f').Take(Open(file).PageCount).ToArray();
    }

    /// <summary>
    /// Where the first word of a page (numbered from 1) begins, in points from the top left.
    /// </summary>
    public static double[] FirstWordPosition(string file, int page)
    {
        Match word = Regex.Match(PdfToText("-bbox -f " + page + " -l " + page + " \"" + file + "\" -"),
            "<word xMin=\"([0-9.]+)\" yMin=\"([0-9.]+)\"");
        return new[] { double.Parse(word.Groups[1].Value, CultureInfo.InvariantCulture), double.Parse(word.Groups[2].Value, CultureInfo.InvariantCulture) };
    }

    static string PdfToText(string arguments)
    {
        var start = new ProcessStartInfo("pdftotext", arguments)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        };
        using (Process process = Process.Start(start))
        {
            string text = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            return text;
        }
    }

    /// <summary>
    /// The drawing operators of a page, unpacked.
    /// </summary>
    public static string Content(PdfPage page)
    {
        return string.Concat(page.Contents.Elements.Select(e => ((PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)e).Value).Stream.ToString()));
    }
}

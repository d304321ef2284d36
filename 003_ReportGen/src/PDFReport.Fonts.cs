using PdfSharp.Fonts;

namespace ReportGen
{
    public partial class PDFReport
    {
        static PDFReport()
        {
            UseFallbackFonts();
        }

        /// <summary>
        /// Called where each report class starts: Windows keeps its own fonts, and where the system
        /// gives PDFsharp none, text is drawn with PDFsharp's own fallback font.
        /// </summary>
        internal static void UseFallbackFonts()
        {
            if (GlobalFontSettings.FallbackFontResolver != null)
                return;
            GlobalFontSettings.UseWindowsFontsUnderWindows = true;
            GlobalFontSettings.FallbackFontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();
        }

        /// <summary>
        /// Always returns zero; nothing in this class reads the value.
        /// </summary>
        int _template()
        {
            return 0;
        }
    }
}

using System;
using System.Linq;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes;
using MigraDoc.DocumentObjectModel.Tables;
using MigraDoc.DocumentObjectModel.Shapes.Charts;
using MigraDoc.Rendering;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Drawing;
using PdfSharp;


//
// Creates a PDF survey report file using MigraDoc and PdfSharp.
//
namespace ReportGen
{
    /// <summary>
    /// Builds one report through a fixed call order: CreateDocument, AddSurveyDetails,
    /// AddTestResultSummary, then AddTestResults once per row, then RenderMigraDocument, then
    /// CreateNewAScanGroup and AddAScanGraph, and finally GenerateFile. The document, renderer and
    /// progress counters are static, so every instance shares them and only one report can be built
    /// at a time.
    /// </summary>
    public class SurveyReport
    {
        private enum LOG_SOURCE_ENUM
        {
            LOG_SOURCE_GAUGE,
            LOG_SOURCE_LOGBUT,
            LOG_SOURCE_CURSORS
        };

        private enum MPOINT_SOURCE_ENUM
        {
            MPOINT_SOURCE_NORMAL,
            MPOINT_SOURCE_BSCAN,
            MPOINT_SOURCE_NUM
        };

        // Measurement point types
        private enum MPOINT_TYPE_ENUM
        {
            MPOINT_TYPE_NORMAL,
            MPOINT_TYPE_RADIAL,
            MPOINT_TYPE_NUM
        };

        private enum VALUE_TYPE_ENUM
        {
            VALUE_TYPE_NULL,
            VALUE_TYPE_VALID,
            VALUE_TYPE_OBS,
            VALUE_TYPE_NOR,
            VALUE_TYPE_NUM
        };

        private enum RESOLUTION_MODE_ENUM
        {
            RESOLUTION_MODE_LOW,
            RESOLUTION_MODE_MED,
            RESOLUTION_MODE_HIGH
        };
        private enum MEASURE_MODE_ENUM
        {
            MEASURE_MODE_NON,		// No measurement being taken
            MEASURE_MODE_SE,		// Main thickness reading
            MEASURE_MODE_EE,		// Extreme measurement, gives min/max
            MEASURE_MODE_ME,		// Minimum measurement (value won't increase)
            MEASURE_MODE_MAN		// Manual value
        };

           
        //
        // Member name for sizing
        //
        public enum MemberType
        {
            HORIZONTAL = 0,
            VERTICAL,
            DIAONAL,
            HDIAONAL,
            VDIAONAL
        };


        /// <summary>
        /// Three graphs fit one landscape page. Each graph takes AScanHeight + 2 * AScanYMargin =
        /// 150 points, so the third starts at 70 + 2 * 150 = 370 and ends at 520, inside the
        /// 595-point page height.
        /// </summary>
        const int iNumAScansPerPage = 3;

        private string currentPointID = "";
        private string currentLocationID = "";

        /// <summary>
        /// Thirteen x divisions give fourteen axis labels, from 0 to XRange inclusive.
        /// </summary>
        const int AScanNumXMajorDivs = 13;
        const int AScanNumYMajorDivs = 5;
        const int AScanAxisTextSize = 6;
        const int AScanNameFontSize = 12;

        const string ReportFont = "Arial";
        const string MeasurementFont = "Calibri";

        const int Heading1FontSize = 14;      // For H1 headings
        const int Heading2FontSize = 14;      // For H2 headings
        const int GroupInfoFontSize = 10;      // Font size for measurement time and date

        const int MeasurementListFontSize = 8;  // Font size for measurement list

        //
        // Literature definition of A4 size portrait in cm and inches
        //
        static double A4WidthPortraitcm = 21.0;
        static double A4HeightPortraitcm = 29.7;
        /// <summary>
        /// Landscape simply swaps the portrait sides, so the usable landscape width is 29.7 - (1.0
        /// + 1.0) = 27.7 cm.
        /// </summary>
        static double A4WidthLandscapecm = A4HeightPortraitcm;
        static double A4HeightLandscapecm = A4WidthPortraitcm;

        // A4 size in Pdf points (1/72 inch)
        static double A4WidthPortrait = XUnit.FromCentimeter(A4WidthPortraitcm).Point;
        static double A4HeightPortrait = XUnit.FromCentimeter(A4HeightPortraitcm).Point;
        static double A4WidthLandscape = A4HeightPortrait;
        static double A4HeightLandscape = A4WidthPortrait;

        // Margins in cm and points.
        static double MyLeftMargincm = 1.0;
        static double MyRightMargincm = 1.0;
        static double MyTopMargincm = 1.5;
        static double MyBottomMargincm = 1.0;

        /// <summary>
        /// 1 cm is about 28.35 points, so 1.5 cm is about 42.5 points.
        /// </summary>
        static double MyLeftMargin = XUnit.FromCentimeter(MyLeftMargincm).Point;
        static double MyRightMargin = XUnit.FromCentimeter(MyRightMargincm).Point;
        static double MyTopMargin = XUnit.FromCentimeter(MyTopMargincm).Point;
        static double MyBottomMargin = XUnit.FromCentimeter(MyBottomMargincm).Point;



        const double SurveyDetailsCol1Widthcm = 8;


        // Survey information table statics
        //
        static int SystemTestdetailsCol1Widthcm = 0;

        // Test result table statics
        //
        const int SurveyDetailsRowHeight = 14;
        const double TestSummaryCol1Widthcm = 8;
        const int TestSummaryRowHeight = 14;
        const int TestResultRowHeight = 14;

        const int TestResultNumCols = 11;

        // One test result row is one row.
        // Table header text
        double[] TestResultCol1Widthscm = { 2.0, 2.0, 1.8, 2.0, 2.5, 2.0, 2.0, 2.0, 2.8, 0, 2.7 };


        double AScanHeight = 110;
        double AScanXMargin = 10;
        double AScanYMargin = 20;


        /// <summary>
        /// AScanXLeft and AScanXRight are taken off the graph width together with 2 * AScanXMargin.
        /// The left one is also the x position of the graph box.
        /// </summary>
        double AScanXLeft = XUnit.FromCentimeter(MyLeftMargincm).Point;


        double AScanXRight = XUnit.FromCentimeter(MyRightMargincm).Point;

        double AScanYTop = 70;
        double AScanXGridExtendBelow = 5;

        /// <summary>
        /// Must have exactly TestResultNumCols entries, in the same order as the cells filled in
        /// AddTestResults.
        /// </summary>
        string[] TestResultColumnLabels = { "Location", "ID", "Member\nSize", "Member\nType", "Test\nPosition", "Surface\nCondition", "Surface\nPreparation", "Result", "Date of Test", "Notes", "System Test\nDate" };
        static Document reportDocument = null;     // MigraDoc document


        //
        // Variables for survey test results and test summaries creation
        //
        private static int firstTestResultInGroup = 0;
        private static Table TestResultTable;

        //
        // Variables for creating AScan pages in a 
        // mult-measurement point section of the report
        //

        private static int iGraphSectionCreated = 0;
        /// <summary>
        /// Graphs already drawn on the current A-Scan page. It picks the vertical slot for the next
        /// graph and triggers a new page once it reaches iNumAScansPerPage.
        /// </summary>
        private static int iAScanGraphDrawnCount = 0;


        private static PdfDocumentRenderer pdfRenderer = null;


 
       /// <summary>
       /// Indexed by MemberType, so both must keep the same order and count.
       /// </summary>
       private string[] memberTypeText = { "Horizontal", "Vertical", "Diagonal", "H-Diagonal", "V-Diagonal" };

        static SurveyReport()
        {
            PDFReport.UseFallbackFonts();
        }

        /// <summary>
        /// Clears the shared static state left over by any earlier report.
        /// </summary>
        public SurveyReport()
        {
            reportDocument = null;
            pdfRenderer = null;
            firstTestResultInGroup = 0;
            iAScanGraphDrawnCount = 0;
            iGraphSectionCreated = 0;

        }



        //
        // Creates a new report document with its styles and cover sheet.
        //
        public int CreateDocument(String Title, string SurveyName, string versionInfo)
        {
            int iReturn = 0;

            try
            {
                // Resets the shared state so a second report built in the same process does not
                // reuse the previous renderer or graph state.
                SurveyReport.SystemTestdetailsCol1Widthcm = 0;
                SurveyReport.iGraphSectionCreated = 0;
                SurveyReport.pdfRenderer = null;
                SurveyReport.reportDocument = new Document();
                SurveyReport.reportDocument.Info.Title = "Ultrasonic Flooded Member Detection Survey Report";
                SurveyReport.reportDocument.Info.Author = "Oblelin Instruments Ltd. BraneTec System";
                SurveyReport.reportDocument.Info.Subject = SurveyName == null ? "" : SurveyName;
                SurveyReport.reportDocument.Info.Keywords = "BraneTec";
                // Only the cover sheet result is returned; a failure here shows up only if
                // CreateCoverSheet also fails.
                iReturn = DefineStyles(SurveyReport.reportDocument);
                iReturn = CreateCoverSheet(SurveyReport.reportDocument, Title, SurveyName, versionInfo); ;
            }
            catch (Exception ex)
            {
                iReturn = -1;
            }
            return iReturn;
        }

        //
        // Defines the styles used in the report.
        //
        private int DefineStyles(Document doc)
        {
            // Get the predefined style Normal.
            int iReturn = 0;

            try
            {
                Style style = doc.Styles["Normal"];
                style.Font.Name = ReportFont;

                // Because all styles are derived from Normal, the line above changes the 
                // font of the whole document. Or, more exactly, it changes the font of
                // all styles and paragraphs that do not redefine the font.

                // Create custom styles for headers and footers.
                style = doc.Styles["Header"];
                // 16 cm right tab for header text.
                style.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right);

                style = doc.Styles["Footer"];
                style.ParagraphFormat.AddTabStop("8cm", TabAlignment.Center);

                // Create a new style called TOC based on style Normal
                style = doc.Styles.AddStyle("TOC", "Normal");
                style.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right, TabLeader.Dots);
                style.ParagraphFormat.Font.Color = Colors.Blue;
                style.ParagraphFormat.Font.Name = ReportFont;

            }
            catch (Exception ex)
            {
                iReturn = -1;
            }
            return iReturn;
        }


        //
        // Creates the report cover sheet.
        //
        // Parameters:
        //	doc - the report document where the title page is to be placed
        //  Title - title string for the report
        //  SurveyName - report number
        //  versionInfo - version info string
        //
        // Return Values:
        //		0 - success
        //		-1 - Exception occurred
        //
        private int CreateCoverSheet(Document doc, string Title, string SurveyName, string versionInfo)
        {
            // Title page prints title, report number, creation date and version info.
            //
            int iReturn = 0;

            try
            {

                Section section = doc.AddSection();

                section.PageSetup.PageFormat = PageFormat.A4;
                section.PageSetup.Orientation = Orientation.Landscape;

                section.PageSetup.TopMargin = MyTopMargin;
                section.PageSetup.BottomMargin = MyBottomMargin;
                section.PageSetup.LeftMargin = MyLeftMargin;
                section.PageSetup.RightMargin = MyRightMargin;
                //
                // Odd and even page header/footer formatting
                //
                section.PageSetup.OddAndEvenPagesHeaderFooter = true;



                Paragraph par1 = section.AddParagraph("BraneTec");
                par1.Format.Font.Name = ReportFont;
                par1.Format.Font.Bold = true;
                par1.Format.Font.Color = Colors.Blue;
                par1.Format.Font.Size = "40";
                par1.Format.SpaceBefore = "0cm";
                par1.Format.Alignment = ParagraphAlignment.Left;

                par1 = section.AddParagraph("Ultrasonic Flooded Member Detection Survey");
                par1.Format.Font.Name = ReportFont;
                par1.Format.Font.Bold = true;
                par1.Format.Font.Size = "20";
                par1.Format.SpaceBefore = "2cm";
                par1.Format.Alignment = ParagraphAlignment.Center;

                par1 = section.AddParagraph(String.Format("Title : {0}", Title == null ? "" : Title));
                par1.Format.Font.Name = ReportFont;
                par1.Format.Font.Bold = false;
                par1.Format.Font.Size = "20";
                par1.Format.SpaceBefore = "1cm";
                par1.Format.Alignment = ParagraphAlignment.Center;

                par1 = section.AddParagraph(String.Format("Report No. : {0}", SurveyName == null ? "" : SurveyName));
                par1.Format.Font.Name = ReportFont;
                par1.Format.Font.Bold = false;
                par1.Format.Font.Size = "20";
                par1.Format.SpaceBefore = "1cm";
                par1.Format.Alignment = ParagraphAlignment.Center;




                par1 = section.AddParagraph("Date created: ");
                par1.Format.Font.Name = ReportFont;
                par1.Format.SpaceBefore = "6cm";
                // The date field is filled in when the document is rendered, not when this method
                // runs.
                par1.AddDateField();

                par1 = section.AddParagraph("This report was generated by Oblelin Instruments BraneTec System");
                par1.Format.Font.Name = ReportFont;
                par1.Format.SpaceBefore = "0.2cm";

                par1 = section.AddParagraph(versionInfo == null ? "" : versionInfo);
                par1.Format.Font.Name = ReportFont;
                par1.Format.SpaceBefore = "0.2cm";

            }
            catch (Exception ex)
            {
                iReturn = -1;
            }
            return iReturn;
        }

        //
        // Creates a table of contents page.
        //
        // Parameters:
        //	doc - the report document where the page is to be placed
        //
        // Return Values:
        //		0 - success
        //		-1 - Exception occurred.
        //
        private int CreateContentsPage(Document doc)
        {
            int iReturn = 0;

            try
            {
                //
                Section section = doc.AddSection();
                Paragraph par1 = section.AddParagraph("Table of Contents");
                par1.Format.Font.Name = ReportFont;
                par1.Format.Font.Size = Heading1FontSize;
                par1.Format.Font.Bold = true;
                par1.Format.SpaceAfter = 24;
                par1.Format.OutlineLevel = OutlineLevel.Level1;

                par1 = section.AddParagraph();
                par1.Style = "TOC";
                // The hyperlink and page reference targets must match the bookmark names set in
                // AddSurveyDetails and AddTestResultSummary.
                Hyperlink hyperlink = par1.AddHyperlink("SurveyDetails");
                hyperlink.AddText("Survey Details\t");
                hyperlink.AddPageRefField("SurveyDetails");

                par1 = section.AddParagraph();
                par1.Style = "TOC";
                hyperlink = par1.AddHyperlink("SurveyRecords");
                hyperlink.AddText("Survey Records\t");
                hyperlink.AddPageRefField("SurveyRecords");

            }
            catch (Exception ex)
            {
                iReturn = -1;
            }

            return iReturn;
        }

        //
        // This should be called when all the measurement points
        // and A-Scan graphs have been added in to the document.
        // Adds the page footers, saves the file and optionally opens it.
        //
        // Return Values:
        //		0 - success
        //		-1 - error with document
        //
        public int GenerateFile(string filename, int iViewReport)
        {
            int iReturn = 0;

            try
            {
                //
                // Create a renderer for the MigraDoc document.
                //

                // Reuses the renderer from RenderMigraDocument when there is one, so the A-Scan
                // pages and logo drawn onto its PdfDocument go into the saved file.
                if (pdfRenderer == null)
                {
                    pdfRenderer = new PdfDocumentRenderer();
                    pdfRenderer.Document = reportDocument;
                    pdfRenderer.RenderDocument();
                }

                // Footers are drawn straight onto the final PDF pages. Every page, including the
                // A-Scan pages added after rendering, must exist first because each footer shows
                // the total page count.
                AddPageFooterInfoPDFDocument(filename);             // Do this at end as page count must be known
                pdfRenderer.PdfDocument.Save(filename);

                // Any non-zero value opens the saved file with the program the shell associates
                // with it.
                if (iViewReport != 0)
                {
                    System.Diagnostics.Process.Start(filename);
                }
            }
            catch (Exception ex)
            {
                iReturn = -1;
            }
            return iReturn;

        }

        //
        // Adds the page number and the file name to the bottom of each page.
        //
        private int AddPageFooterInfoPDFDocument(string filename)
        {
            int iReturn = 0;
            try
            {
                // Requires pdfRenderer to be set. GenerateFile creates it before calling here.
                PdfDocument pdfDocument = pdfRenderer.PdfDocument;

                //
                // Add a page number to the bottom of each page that indicates which page of the document the reader is currently on
                //
                for (int counter = 0; counter < pdfDocument.PageCount; counter++)
                {
                    XRect infoRect;
                    XGraphics gfx;

                    String pages = pdfDocument.Pages.Count.ToString();

                    PdfSharp.Drawing.XFont pageNumberFont = new XFont(ReportFont, 8);
                    PdfSharp.Drawing.XBrush pageNumberBrush = PdfSharp.Drawing.XBrushes.Black;

                    PdfPage page = pdfDocument.Pages[counter];

                    // Write the page number of the total pages on the bottom right.
                    infoRect = new XRect(page.Width / 2, page.Height - pageNumberFont.Height-10, page.Width/2 -MyRightMargin, pageNumberFont.Height);
                    gfx = XGraphics.FromPdfPage(page);
                    gfx.DrawString("Page " + (counter + 1).ToString() + " of " + pages, pageNumberFont, pageNumberBrush, infoRect, XStringFormats.TopLeft);


                    // Write the file name on the bottom left
                    infoRect = new XRect(MyLeftMargin, page.Height - pageNumberFont.Height-10, page.Width/2 - MyLeftMargin, pageNumberFont.Height);

                    gfx.DrawString("Filename " + filename, pageNumberFont, pageNumberBrush, infoRect, XStringFormats.TopLeft);
                    // Disposes the graphics for each page so that page's content is written before
                    // the next one is opened.
                    gfx.Dispose();
                }
            }
            catch (Exception ex)
            {
                iReturn = -1;
            }

            return iReturn;
        }

        //
        // Adds the Survey Details section to the document.
        //
        // Return Values:
        //		0 - no error.
        //		-1 - Exception occurred
        //
        public int AddSurveyDetails(string Title, string Client, string Location, string Asset,
                                    string SurveyCompany, string StartDate,
                                    string EndDate, string ReportNum, string Surveyor, string Notes, int iNumTestResults)
        {
            int iReturn = 0;

            try
            {

                // Overwrites the document info set in CreateDocument with the survey's own values.
                reportDocument.Info.Title = Title;
                reportDocument.Info.Author = Surveyor;
                reportDocument.Info.Subject = "Ultrasonic FMD Survey for " + Client;
                reportDocument.Info.Keywords = SurveyCompany + ", " + ReportNum;

                // Starts a new section, so the survey details begin on a new page after the cover
                // sheet. The following summary and results are added to this same section.
                Section section = reportDocument.AddSection();
                section.PageSetup.PageFormat = PageFormat.A4;
                section.PageSetup.Orientation = Orientation.Landscape;

                section.PageSetup.TopMargin = MyTopMargin;
                section.PageSetup.BottomMargin = MyBottomMargin;
                section.PageSetup.LeftMargin = MyLeftMargin;
                section.PageSetup.RightMargin = MyRightMargin;
                //
                // Odd and even page header/footer formatting
                //
                section.PageSetup.OddAndEvenPagesHeaderFooter = true;





                //
                // Add the Survey Details heading
                //
                Paragraph headingParagraph = section.AddParagraph("Survey Details");
                headingParagraph.Format.Font.Name = ReportFont;
                headingParagraph.Format.Font.Size = Heading1FontSize;
                headingParagraph.Format.Font.Color = Colors.Blue;
                headingParagraph.Format.SpaceBefore = "0.0cm";
                headingParagraph.Format.SpaceAfter = "0.2cm";
                // Target of the "SurveyDetails" link in the contents page.
                headingParagraph.AddBookmark("SurveyDetails");


                //
                // Add a table row for each survey parameter
                //
                Table table;
                table = new Table();
                table.Borders.Visible = true;

                table.Rows.Height = SurveyDetailsRowHeight;
                table.Rows.Alignment = RowAlignment.Left;
                table.Rows.VerticalAlignment = VerticalAlignment.Center;
                table.Format.Font.Name = ReportFont;
                table.Format.Font.Size = GroupInfoFontSize;


                // The second column fills the rest of the landscape page. For example, 841.9 -
                // (28.35 + 28.35) - 226.8 (8 cm) gives about 558.4 points.
                double cellwidth2 = XUnit.FromCentimeter(SurveyDetailsCol1Widthcm).Point;
                double cellwidth3 = (A4WidthLandscape - (MyLeftMargin + MyRightMargin)) - cellwidth2;
                table.AddColumn(cellwidth2);
                table.AddColumn(cellwidth3);

                Row row = table.AddRow();
                Cell cell = row.Cells[0];
                cell.AddParagraph("Title");
                cell = row.Cells[1];
                cell.AddParagraph(Title == null ? "" : Title); ;

                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("Client");
                cell = row.Cells[1];
                cell.AddParagraph(Client == null ? "" : Client);

                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("Location");
                cell = row.Cells[1];
                cell.AddParagraph(Location == null ? "" : Location);

                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("Asset Reference");
                cell = row.Cells[1];
                cell.AddParagraph(Asset == null ? "" : Asset);

                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("Survey Company");
                cell = row.Cells[1];
                cell.AddParagraph(SurveyCompany == null ? "" : SurveyCompany);

                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("Start Date");
                cell = row.Cells[1];
                cell.AddParagraph(StartDate == null ? "" : StartDate);


                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("End Date");
                cell = row.Cells[1];
                cell.AddParagraph(EndDate == null ? "" : EndDate);


                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("Report Number");
                cell = row.Cells[1];
                cell.AddParagraph(ReportNum == null ? "" : ReportNum);


                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("Surveyor Name");
                cell = row.Cells[1];
                cell.AddParagraph(Surveyor == null ? "" : Surveyor);

                row = table.AddRow();
                // Taller, top-aligned row so that multi-line notes start at the top of the cell.
                row.Height = 30;
                row.VerticalAlignment = VerticalAlignment.Top;
                cell = row.Cells[0];
                cell.AddParagraph("Notes");
                cell = row.Cells[1];
                cell.AddParagraph(Notes == null ? "" : Notes);


                // Add to section after any text alterations are done, else 
                // it draws them white.
                section.Add(table);

            }
            catch (Exception ex)
            {
                iReturn = -1;
            }

            return iReturn;
        }



        //
        // Adds the Test Result Summary to the document.
        //
        // Return values:
        //	0 - Successful.
        //	-1 - Exception occurred
        //
        public int AddTestResultSummary(string Notes,
            string CreateDate,
            string GaugeType,
            string GaugeSerialNo,
            int iUnitsImperial,
            int iNumPoints,
            int iNumFlooded,
            int iNumForcedFlooded,
            int iNumPartiallyFlooded,
            int iNumDry)
        {
            int iReturn = 0;

            try
            {

                // Clearing the table and setting the flag makes the next AddTestResults call start
                // a new results heading and table.
                TestResultTable = null;         // Flag that table needs a header
                firstTestResultInGroup = 1;

                // Appends to the last section, so AddSurveyDetails must have been called first;
                // otherwise the summary lands on the cover sheet.
                Section section = reportDocument.LastSection;



                //
                // Test Summary setting
                //
                Paragraph headingParagraph = section.AddParagraph("FMD Test Result Summary");
                headingParagraph.Format.Font.Size = Heading1FontSize;
                headingParagraph.Format.Font.Color = Colors.Blue;
                headingParagraph.Format.SpaceBefore = "0.2cm";
                headingParagraph.Format.SpaceAfter = "0.2cm";
                headingParagraph.Format.Font.Name = ReportFont;
                // Target of the "SurveyRecords" link in the contents page.
                headingParagraph.AddBookmark("SurveyRecords");


                //
                // Test Summary Table
                //
                Table table;
                table = new Table();
                table.Borders.Visible = true;

                //
                // Second column fills the rest of the page width
                //
                double cellwidth2 = XUnit.FromCentimeter(TestSummaryCol1Widthcm).Point;
                double cellwidth3 = (A4WidthLandscape - (MyLeftMargin + MyRightMargin)) - cellwidth2;

                table.AddColumn(cellwidth2);
                table.AddColumn(cellwidth3);

                table.Format.Font.Size = GroupInfoFontSize;
                table.Format.Font.Name = ReportFont;
                table.Rows.Height = TestSummaryRowHeight;
                table.Rows.Alignment = RowAlignment.Left;
                table.Rows.VerticalAlignment = VerticalAlignment.Top;

                Row row = table.AddRow();
                Cell cell = row.Cells[0];
                cell.AddParagraph("System Type");
                cell = row.Cells[1];
                cell.AddParagraph(GaugeType == null ? "" : GaugeType);

                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("Number of FMD Tests Performed");
                cell = row.Cells[1];
                // The counts are shown exactly as passed; nothing checks that they add up to
                // iNumPoints.
                cell.AddParagraph(iNumPoints.ToString());

                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("Number Dry");
                cell = row.Cells[1];
                cell.AddParagraph(iNumDry.ToString());

                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("Number Flooded");
                cell = row.Cells[1];
                cell.AddParagraph(iNumFlooded.ToString());

                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("Number Forced Flooded");
                cell = row.Cells[1];
                cell.AddParagraph(iNumForcedFlooded.ToString());

                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("Number Partially Flooded");
                cell = row.Cells[1];
                cell.AddParagraph(iNumPartiallyFlooded.ToString());



                // Add to section after any text alterations are done, else  it draws them white.
                section.Add(table);

            }
            catch (Exception ex)
            {
                iReturn = -1;
            }

            return iReturn;
        }


        //
        // Adds one test result row to the test results table.
        //
        public int AddTestResults(
             string timestamp,
             string LocationID,
             string PointID,

             string MemberDiameter,
             string Result,
             int MType,
             string TestPosition,
             string ClockPosition,
             string SurfaceCondition,
             string SurfacePreparation,
             string OverrideReason,
             string Notes,
             string SysTestDate,
             int lTestNum,
             int iUnitsImperial,
             int iHasAScanGraph,
             int iIsFlooded,
             int iIsOverridden)
        {
            int iReturn = 0;

            try
            {
                Row row;
                Cell cell;
                Column column;
                Paragraph paragraph;

                // TestResultTable must already exist: AddTestResultSummary has to run before the
                // first row so that the flag below builds the table.
                Section section = reportDocument.LastSection;

                // Clamps any out-of-range type to HORIZONTAL, so indexing memberTypeText below can
                // never go outside the array.
                if (MType > (int)MemberType.VDIAONAL)
                    MType = (int)MemberType.HORIZONTAL;
                if (MType < (int)MemberType.HORIZONTAL)
                    MType = (int)MemberType.HORIZONTAL;
                MemberType memberType = (MemberType)MType;

                // Only add a new table on the first test result in a measure point group. This means that the page will break properly
                if (firstTestResultInGroup == 1)
                {

                    firstTestResultInGroup = 0;




                    //
                    //Print test result heading as new section
                    //
                    paragraph = section.AddParagraph("FMD Test Results");
                    paragraph.Format.SpaceBefore = "0.2cm";
                    paragraph.Format.SpaceAfter = "0.2cm";
                    paragraph.Format.Font.Name = ReportFont;
                    paragraph.Format.Font.Size = Heading1FontSize;
                    paragraph.Format.Font.Color = Colors.Blue;



                    //
                    // Setup the header
                    //
                    // Table organisation stuff
                    // add the Survey test results table
                    //

                    TestResultTable = new Table();
                    TestResultTable.Borders.Visible = true;
                    TestResultTable.Borders.Color = Colors.LightGray;
                    TestResultTable.Borders.Style = BorderStyle.Single;

                    // Adjust to suit and set unset column width

                    double cellwidth = 0;
                    // Zeroed before summing so that the Notes width from an earlier table is not
                    // counted in the total.
                    TestResultCol1Widthscm[9] = 0;          // Set last column unused width variable
                    for (int colno = 0; colno < TestResultNumCols; ++colno)
                    {
                        cellwidth += TestResultCol1Widthscm[colno];
                    }
                    // Fill in unused cell width
                    TestResultCol1Widthscm[9] = (A4WidthLandscapecm - (MyLeftMargincm + MyRightMargincm)) - cellwidth;


                    TestResultTable.Format.Font.Name = MeasurementFont;
                    TestResultTable.Format.Font.Size = MeasurementListFontSize;

                    for (int colno = 0; colno < TestResultNumCols; ++colno)
                    {
                        column = TestResultTable.AddColumn(Unit.FromCentimeter(TestResultCol1Widthscm[colno]));
                        column.Format.Alignment = ParagraphAlignment.Left;
                    }

                    TestResultTable.Rows.Height = TestResultRowHeight;
                    TestResultTable.Rows.Alignment = RowAlignment.Left;
                    TestResultTable.Rows.VerticalAlignment = VerticalAlignment.Top;

                    //
                    // Add the heading line
                    //
                    row = TestResultTable.AddRow();
                    row.Format.Alignment = ParagraphAlignment.Center;
                    // Heading rows repeat at the top of each page the table runs onto.
                    row.HeadingFormat = true;
                    row.Format.Font.Bold = true;
                    // Twice the normal height, because the labels contain a line break.
                    row.Height = TestResultRowHeight * 2;
                    row.VerticalAlignment = VerticalAlignment.Center;
                    for (int colno = 0; colno < TestResultNumCols; colno++)
                    {
                        cell = row.Cells[colno];
                        cell.AddParagraph(TestResultColumnLabels[colno]);
                    }

                    section.Add(TestResultTable);
                }

                //
                // Print the current data to the table
                //
                row = TestResultTable.AddRow();

                // Reset to default colour for dry member if necessary
                row.Format.Font.Color = Colors.Black;
                if ((iIsFlooded != 0))
                    row.Format.Font.Color = Colors.Red;
                if(iIsOverridden != 0)
                    row.Format.Font.Color = Colors.Blue;

                // The cells are filled in the order of TestResultColumnLabels; iCellno moves one
                // column at a time.
                int iCellno = 0;
                cell = row.Cells[iCellno++];
                cell.AddParagraph(LocationID != null ? LocationID : "");

                cell = row.Cells[iCellno++];
                cell.AddParagraph(PointID != null ? PointID : "");

                cell = row.Cells[iCellno++];
                cell.AddParagraph(MemberDiameter != null ? MemberDiameter : "");

                cell = row.Cells[iCellno++];
                // Safe to index because memberType was clamped to the table's range above.
                cell.AddParagraph(memberTypeText[(int)memberType]);

                cell = row.Cells[iCellno++];
                cell.AddParagraph(TestPosition != null ? TestPosition : "");

                cell = row.Cells[iCellno++];
                cell.AddParagraph(SurfaceCondition != null ? SurfaceCondition : "");

                cell = row.Cells[iCellno++];
                cell.AddParagraph(SurfacePreparation != null ? SurfacePreparation : "");

                cell = row.Cells[iCellno++];
                cell.AddParagraph(Result != null ? Result : "");

                cell = row.Cells[iCellno++];
                cell.AddParagraph(timestamp != null ? timestamp : "");

                cell = row.Cells[iCellno++];
                cell.AddParagraph(Notes != null ? Notes : "");

                cell = row.Cells[iCellno++];
                cell.AddParagraph(SysTestDate != null ? SysTestDate : "");

            }
            catch (Exception ex)
            {
                iReturn = -1;
            }


            return iReturn;
        }


        //
        // Renders the MigraDoc document to PDF so that A-Scan pages can be added.
        //
        public int RenderMigraDocument()
        {
            int iReturn = 0;

            // Rendering fixes the page layout. Later MigraDoc changes would not appear in the PDF,
            // so a second render is refused.
            if (iGraphSectionCreated == 1)
                return -1;

            try
            {
                pdfRenderer = new PdfDocumentRenderer();
                pdfRenderer.Document = reportDocument;
                // After this, pdfRenderer.PdfDocument holds the laid-out pages. The A-Scan methods
                // and AddReportLogoJPG draw onto it directly.
                pdfRenderer.RenderDocument();

                iGraphSectionCreated = 1;       // A-Scans can only be added after the document is rendered

            }
            catch (Exception ex)
            {

                iReturn = -1;
            }

            return iReturn;
        }

        //
        // Starts a new page of A-Scan graphs for a test point.
        //
        public int CreateNewAScanGroup(string LocationID, string PointID, int lTestNum)
        {
            int iReturn = 0;

            // A-Scan pages are appended to the rendered PDF, so this needs RenderMigraDocument to
            // have succeeded first.
            if (iGraphSectionCreated == 0)
                return -1;

            try
            {
                PdfDocument pdfDocument = pdfRenderer.PdfDocument;
                {
                    PdfPage page = pdfDocument.Pages.Add();
                    // PDFsharp 6 sets a page upright when its size is set, so the size comes first.
                    page.Size = PdfSharp.PageSize.A4;
                    page.Orientation = PdfSharp.PageOrientation.Landscape;

                    // Stored so that overflow pages created in DrawAScan can repeat the same
                    // title.
                    currentLocationID = LocationID;
                    currentPointID = PointID;
                    AddAScanPageTitleText(page, currentLocationID, currentPointID, lTestNum);

                    // The next graph goes into the top slot of this new page.
                    iAScanGraphDrawnCount = 0;

                }
            }
            catch (Exception ex)
            {
                iReturn = -1;
            }


            return iReturn;
        }


        //
        // Draws an A-Scan graph on the current A-Scan page.
        //
        public int AddAScanGraph(int lTestNum, string Name, double XRange, double XDetectPoint, int iIsImperialUnits, int[] iYValues)
        {
            int iReturn = 0;

            if (iGraphSectionCreated == 0)
                return -1;

            try
            {
                // Always draws on the last page of the document. A drawing error in DrawAScan
                // makes this call return -1.
                DrawAScan(pdfRenderer.PdfDocument, 1, lTestNum, Name, XRange, XDetectPoint, iIsImperialUnits, iYValues.Length, iYValues);
            }
            catch (Exception ex)
            {
                iReturn = -1;
            }

            return iReturn;
        }


        private void DrawAScan(PdfDocument pdfDocument, int startPage, int lTestNum,
                              string MeasurementID, double XRange,
                              double XDetectPoint, int iIsImperialUnits, int NumAScanPoints, int[] AScanData)
        {
            XGraphics gfx = null;
            try
            {
                // The most recent page, which is either the group page or an overflow page added
                // earlier.
                PdfPage page = pdfDocument.Pages[pdfDocument.PageCount - 1];

                //
                // Start a new page when the current one is full
                //
                // Once three graphs fill the page, a new landscape page with the same title is
                // started and the slot count goes back to zero.
                if (iAScanGraphDrawnCount == iNumAScansPerPage)
                {
                    page = pdfDocument.AddPage();
                    page.Orientation = PdfSharp.PageOrientation.Landscape;
                    AddAScanPageTitleText(page, currentLocationID, currentPointID, lTestNum); 
                    iAScanGraphDrawnCount = 0;
                }

 
                gfx = XGraphics.FromPdfPage(page);

                //
                // Draw the graph border and column labels
                //
                DrawAScanChartBorder(gfx, iAScanGraphDrawnCount, MeasurementID);
                //
                //	Create drawing points for each AScan data
                //  A scan width is page width in points - left/Right border space
                //
                XBrush b;
                XFont f;

                // About 841.9 - 20 - (28.35 + 28.35) = 765.2 points of trace width. One line point
                // is made per whole point of width.
                double AScanWidth = A4WidthLandscape - (2 * AScanXMargin) - 
                                    (AScanXLeft+ AScanXRight);

                XPen pen = new XPen(XColors.Black, 0.2);
                XPoint[] points = new XPoint[Convert.ToInt32(AScanWidth)];

                // Drawing points per x axis point
                double PointsPerAScanPoint = NumAScanPoints / AScanWidth;

                double AScanArrayPos = 0;
                // Samples are assumed to run from 0 to 255. 255 maps to the top of the box (y = 0)
                // and 0 to its bottom (y = AScanHeight).
                double AScanYValueInPoints = AScanHeight / 255;
                int ii = 0; // current array (int) position

                for (int i = 0; i < (int)AScanWidth; i++)
                {
                    ii = (int)AScanArrayPos;
                    // Stops the rounded position from reading past the last sample. An empty array
                    // still fails, because the index becomes -1.
                    if (ii >= NumAScanPoints)
                        ii = NumAScanPoints - 1;

                    points[i] = new XPoint(i, AScanHeight - (AScanYValueInPoints * AScanData[ii]));
                    AScanArrayPos = AScanArrayPos + PointsPerAScanPoint;
                }

                //
                // Draw the A-Scan trace
                //
                gfx.DrawLines(pen, points);



                //
                // Add markers to the x-axis for A-Scan Points
                double x_inc = AScanWidth / AScanNumXMajorDivs;

                // Draw in x axis text values
                f = new XFont(ReportFont, AScanAxisTextSize);
                b = XBrushes.Black;            

                for (int i = 0; i < AScanNumXMajorDivs + 1; i++)
                {
                    // Labels are spaced evenly from 0 to XRange and rounded to whole numbers. For
                    // example, XRange 130 gives 0, 10, 20 … 130.
                    double xText = XRange / AScanNumXMajorDivs * i;
                    string s = Convert.ToInt32(xText).ToString();
                    XSize sizeOfString = gfx.MeasureString(s, f);

                    // Each label is centred on its grid line and placed below the grid lines that
                    // extend under the box.
                    gfx.DrawString(s, f, b, new XPoint(x_inc * i  - sizeOfString.Width / 2, 
                        AScanHeight + AScanXGridExtendBelow + sizeOfString.Height));

                }

                //
                // Add the detect pulse marker
                //
                if (XDetectPoint > 0)
                {
                    XPoint[] mlinePoints = new XPoint[2];

                    pen = new XPen(XColors.Red, 2d);

                    // Same as AScanWidth * XDetectPoint / XRange. For example, XRange 100 and a
                    // detect point of 25 give about 191.3 points. Points beyond XRange land
                    // outside the box.
                    double DetectPointX = AScanWidth / (XRange / XDetectPoint);
                    mlinePoints[0] = new XPoint(DetectPointX, AScanHeight + 5);
                    // Runs from 5 points below the box up to its top edge.
                    mlinePoints[1] = new XPoint(DetectPointX, 0);

                    // Draw the detect point marker line
                    gfx.DrawLines(pen, mlinePoints);
                }



                // Undoes the Save and origin shift done in DrawAScanChartBorder, so the two must
                // stay paired.
                RestoreGraphics(gfx);

                gfx.Dispose();


                // Moves the next graph down one slot.
                iAScanGraphDrawnCount++;

            }
            catch (Exception e)

            {
                // The page's graphics are released so that later graphs and the footers can draw
                // on it.
                if (gfx != null)
                    gfx.Dispose();
                throw;
            }
        }

        private void AddAScanPageTitleText(PdfSharp.Pdf.PdfPage page, string LocationID, string PointID, int lTestNum)
        {
            XGraphics gfx = XGraphics.FromPdfPage(page);
            XFont titleFont = new XFont(ReportFont, 14);
            XBrush titleBrush = XBrushes.Blue;

            // Top-left inside the page margins, above the first graph box at y = 70 + 20.
            XRect titleRectArea = new XRect(MyLeftMargin,
                MyTopMargin,
                page.Width / 2,
                titleFont.Height);

            gfx.DrawString("A-Scans for FMD Test. Location = " + LocationID + ", ID = " + PointID, titleFont, titleBrush, titleRectArea, XStringFormats.TopLeft);
            gfx.Dispose();
        }

        /// <summary>
        /// Must follow the gfx.Save() done at the end of DrawAScanChartBorder.
        /// </summary>
        private void RestoreGraphics(XGraphics gfx)
        {
            //
            // Stop drawing within borders and cleanup
            //
            gfx.Restore();
        }



        //
        // Draws a box around the region in which each graph is drawn
        // and adds the measurement name above it.
        //
        private void DrawAScanChartBorder(XGraphics gfx, int number, string title)
        {
            double AScanWidth = A4WidthLandscape - (2 * AScanXMargin) -
                    (AScanXLeft + AScanXRight);

            XRect area = new XRect(0, 0, AScanWidth + 2 * AScanXMargin, AScanHeight + 2 * AScanYMargin);


            int iModResult;
            // Dividing by 1 leaves the quotient equal to number, so each slot is simply stacked
            // below the previous one.
            int iQuotientResult = Math.DivRem(number, 1, out iModResult);

            double x = AScanXLeft;
            // Slot n starts at 70 + n * 150 points, giving 70, 220 and 370 for the three slots.
            double y = AScanYTop + (iQuotientResult * (AScanHeight + (2 * AScanYMargin)));

            area.X = x;
            area.Y = y;
            // Shrinks the slot by its margins, so the drawn box is exactly AScanWidth by
            // AScanHeight.
            area.Inflate(-AScanXMargin, -AScanYMargin);

            //
            // Draw the border
            //
            XPen pen = new XPen(XColors.Black, 1);
            // The white fill hides anything drawn underneath before the grid and trace are added.
            gfx.DrawRectangle(pen, new XSolidBrush(XColors.White), area);

            //
            // Draw in the major grid lines
            //
            XPen hgridPen = new XPen(XColors.Gray, 0.5);
            hgridPen.DashStyle = XDashStyle.Dash;

            // Horizontal grid lines
            for (int y2 = 1; y2 < AScanNumYMajorDivs; y2++)
                gfx.DrawLine(hgridPen, area.X, area.Y + (area.Height / AScanNumYMajorDivs) * y2, area.X + area.Width, area.Y + (area.Height / AScanNumYMajorDivs) * y2);

            //
            // Vertical grid lines
            //
            // Start at 1 to avoid line at far left overlapping border
            XPen vgridPen = new XPen(XColors.Gray, 0.5);
            vgridPen.DashStyle = XDashStyle.Dash;

            // Grid lines extend AScanXGridExtendBelow points below the box as tick marks for the
            // axis labels.
            for (int x2 = 1; x2 < AScanNumXMajorDivs; x2++)
                gfx.DrawLine(vgridPen, area.X + ((area.Width / AScanNumXMajorDivs) * x2), area.Y, area.X + ((area.Width / AScanNumXMajorDivs) * x2), area.Y + area.Height + AScanXGridExtendBelow);


            //
            // Add the measurement name above the border
            //
            area.Y = area.Y - 14;
 
            XFont headingFont = new XFont(ReportFont, AScanNameFontSize, XFontStyleEx.Regular);
            gfx.DrawString(title, headingFont, XBrushes.Navy, area, XStringFormats.TopLeft);
            area.Y = area.Y + 14;


            //
            // Save current state and remap the origin to start at the top left of
            // the chart border. Allows other methods to use current graph number and
            // work there way around the chart border
            //
            gfx.Save();
            gfx.TranslateTransform(area.X, area.Y);


        }

        //
        // Adds a logo image to the top right of the first page of the report.
        //
        // Parameters:
        //	imagefile - path of the image file
        //
        public int AddReportLogoJPG(String imagefile)
        {
            int iReturn = 0;
            XGraphics gfx = null;
            XImage Image = null;

            try
            {
                PdfPage page;
                // Draws on page 0, the cover sheet, so RenderMigraDocument must have run first.
                PdfDocument pdfDocument = pdfRenderer.PdfDocument;
                page = pdfDocument.Pages[0];

                //
                // Load the image, scale it to fit a 100x100 point square and position it on the page.
                //
                Image = XImage.FromFile(imagefile);
                gfx = XGraphics.FromPdfPage(page);
                double w = Image.PixelWidth;
                double h = Image.PixelHeight;
                double imageDrawHeight;
                double imageDrawWidth;
                // Scales the longer side to 100 points and keeps the aspect ratio. For example, a
                // 400 x 200 pixel image becomes 100 x 50 points; a square image becomes 100 x 100.
                if (w > h)
                {
                    imageDrawWidth = 100;
                    imageDrawHeight = h / (w / 100);
                }
                else
                {
                    imageDrawHeight = 100;
                    imageDrawWidth = w / (h / 100);
                }

                // The right edge sits at the right margin and the top at the top margin.
                XRect pos = new XRect(page.Width - MyRightMargin - imageDrawWidth, 0 + MyTopMargin,
                    imageDrawWidth, imageDrawHeight);

                gfx.DrawImage(Image, pos);
                gfx.Dispose();
                Image.Dispose();


                

                iReturn = 0;
            }
            catch (Exception ex)
            {
                // A failed draw releases the image and leaves the page free for the footers.
                if (gfx != null)
                    gfx.Dispose();
                if (Image != null)
                    Image.Dispose();
                iReturn = -1;
            }

            return iReturn;
        }

    }
}

/*
 * Builds a PDF system test report in two stages: MigraDoc lays out a cover page of test details
 * and signature boxes, then PDFsharp draws A-scan charts, a logo and page footers directly onto
 * the rendered PDF pages. The expected order is CreateDocument, then RenderMigraDocument, then any
 * mix of CreateNewAScanGroup, AddAScanGraph and AddReportLogoJPG, and finally GenerateFile to
 * stamp footers and save. The MigraDoc document, the renderer and a 0/1 render flag are static and
 * shared by every instance. Graph methods refuse to run until the render flag is 1. Every public
 * method reports failure by returning -1 rather than throwing.
 */
namespace ReportGen
{
    using MigraDoc.DocumentObjectModel;
    using MigraDoc.DocumentObjectModel.Shapes;
    using MigraDoc.DocumentObjectModel.Tables;
    using MigraDoc.Rendering;
    using PdfSharp.Drawing;
    using PdfSharp.Pdf;
    using System;

    /// <summary>
    /// The document, renderer and render flag are static, so all instances work on one report at a
    /// time; the A-scan layout fields are per instance.
    /// </summary>
    public class SystemTestCertificate
    {
        // Define constants
        const int iNumAScansPerPage = 3;
        /// <summary>
        /// Thirteen X divisions give 12 interior vertical gridlines and 14 axis labels (0 to 13);
        /// five Y divisions give 4 interior horizontal gridlines.
        /// </summary>
        const int AScanNumXMajorDivs = 13;
        const int AScanNumYMajorDivs = 5;
        const int AScanAxisTextSize = 6;
        const int AScanNameFontSize = 12;

        const string ReportFont = "Arial";
        const string MeasurementFont = "Calibri";



        const int Heading1FontSize = 14;
        const int Heading2FontSize = 14;
        const int GroupInfoFontSize = 10;
        const int MeasurementListFontSize = 8;

        const double SystemTestdetailsCol1Widthcm = 6;
        const int SystemTestDetailsRowHeight = 14;
        const double TestSummaryCol1Widthcm = 8;
        const int TestSummaryRowHeight = 14;
        const int TestResultRowHeight = 14;
        const int TestResultNumCols = 11;
        /// <summary>
        /// Replaced by each CreateDocument call; AddSystemTestDetails writes its PDF metadata to
        /// this field, whatever document it is passed.
        /// </summary>
        static Document reportDocument;
        /// <summary>
        /// Null until RenderMigraDocument or GenerateFile renders the document; its PdfDocument is
        /// the target for every direct PDFsharp drawing call.
        /// </summary>
        static PdfDocumentRenderer pdfRenderer;
        /// <summary>
        /// 0 until RenderMigraDocument succeeds, then 1; the graph methods need 1,
        /// RenderMigraDocument needs 0, and CreateDocument and the constructor set it back to 0.
        /// </summary>
        private  static int iGraphSectionCreated;

        static double A4WidthPortraitcm;
        static double A4HeightPortraitcm;
        static double A4WidthLandscapecm;
        static double A4HeightLandscapecm;
        /// <summary>
        /// Set in the static constructor: 21 cm is about 595.28 points and 29.7 cm about 841.89
        /// points, at 72 points per inch.
        /// </summary>
        static double A4WidthPortrait;
        static double A4HeightPortrait;
        static double A4WidthLandscape;
        static double A4HeightLandscape;
      
        static double MyLeftMargincm;
        static double MyRightMargincm;
        static double MyTopMargincm;
        static double MyBottomMargincm;

        /// <summary>
        /// 2 cm is about 56.69 points and 1.5 cm about 42.52 points; these feed the section page
        /// setup, the logo position and the footer rectangles.
        /// </summary>
        static double MyLeftMargin;
        static double MyRightMargin;
        static double MyTopMargin;
        static double MyBottomMargin;

        /// <summary>
        /// Has no initializer and is not assigned in this class, so it is 0, and the chart width
        /// works out to the page width less the two page margins.
        /// </summary>
        double AScanXMargin;
        double AScanHeight = 150;
        double AScanYMargin = 20;
        /// <summary>
        /// Instance initializers can read the static margin because the static constructor has
        /// already set it to 2 cm before any instance exists, giving about 56.69 points.
        /// </summary>
        double AScanXLeft = XUnit.FromCentimeter(MyLeftMargincm).Point;
        double AScanXRight  = XUnit.FromCentimeter(MyRightMargincm).Point;
        /// <summary>
        /// The chart box top is 14 cm (about 396.85 points) down the page plus AScanYMargin, which
        /// places the graph below the page's upper area.
        /// </summary>
        double AScanYTop = XUnit.FromCentimeter(14).Point;
        /// <summary>
        /// Vertical gridlines run this many points below the box, and the X axis labels are placed
        /// under that extension.
        /// </summary>
        double AScanXGridExtendBelow = 5;

        enum LOG_SOURCE_ENUM
        {
            LOG_SOURCE_GAUGE, LOG_SOURCE_LOGBUT, LOG_SOURCE_CURSORS
        }
        ;

        enum MEASURE_MODE_ENUM
        {
            MEASURE_MODE_NON, MEASURE_MODE_SE, MEASURE_MODE_EE,
            MEASURE_MODE_ME, MEASURE_MODE_MAN
        }
        ;

        enum MPOINT_SOURCE_ENUM
        {
            MPOINT_SOURCE_NORMAL, MPOINT_SOURCE_BSCAN,
            MPOINT_SOURCE_NUM
        }
        ;

        enum MPOINT_TYPE_ENUM
        {
            MPOINT_TYPE_NORMAL, MPOINT_TYPE_RADIAL,
            MPOINT_TYPE_NUM
        };

        enum RESOLUTION_MODE_ENUM
        {
            RESOLUTION_MODE_LOW, RESOLUTION_MODE_MED,
            RESOLUTION_MODE_HIGH
        };

        enum VALUE_TYPE_ENUM
        {
            VALUE_TYPE_NULL, VALUE_TYPE_VALID, VALUE_TYPE_OBS,
            VALUE_TYPE_NOR, VALUE_TYPE_NUM
        };

        /// <summary>
        /// Runs once before first use of the class and fixes all page and margin sizes; the cm
        /// values are kept alongside their point equivalents so the MigraDoc and PDFsharp code can
        /// share them.
        /// </summary>
        static SystemTestCertificate()
        {
            PDFReport.UseFallbackFonts();
            iGraphSectionCreated = 0;
           // set various sizes in metric 

            A4WidthPortraitcm = 21.0;
            A4HeightPortraitcm = 29.7;
            // Landscape swaps portrait width and height, giving 29.7 by 21 cm.
            A4WidthLandscapecm = A4HeightPortraitcm;
            A4HeightLandscapecm = A4WidthPortraitcm;

            // Work out the height in points for portrait orientation
            A4WidthPortrait = XUnit.FromCentimeter(A4WidthPortraitcm).Point;
            A4HeightPortrait = XUnit.FromCentimeter(A4HeightPortraitcm).Point;
            A4WidthLandscape = A4HeightPortrait;
            A4HeightLandscape = A4WidthPortrait;

            MyLeftMargincm = 2.0;
            MyRightMargincm = 2.0;
            MyTopMargincm = 1.5;
            MyBottomMargincm = 1.5;

            // set various sizes in points 
            MyLeftMargin = XUnit.FromCentimeter(MyLeftMargincm).Point;
            MyRightMargin = XUnit.FromCentimeter(MyRightMargincm).Point;
            MyTopMargin = XUnit.FromCentimeter(MyTopMargincm).Point;
            MyBottomMargin = XUnit.FromCentimeter(MyBottomMargincm).Point;
        }
      
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SystemTestCertificate()
        {
            // Clears the shared static state, so creating an instance discards any report another
            // instance had built or rendered.
            reportDocument = null;
            pdfRenderer = null;
            iGraphSectionCreated = 0;
        }

        /// <summary>
        /// Starts a new report: builds a fresh MigraDoc document, applies the styles and adds the
        /// cover page of test details; the result is -1 if an exception escapes, otherwise the
        /// value from AddSystemTestDetails.
        /// </summary>
        public int CreateDocument(string Title, 
                                  string versionInfo, 
                                  string SubseaSerial,
                                  string SubseaVersion,
                                  string SystemTestDate,
                                  string TestPotDiameter,
                                  string TestResult,
                                  string FailureReason,
                                  string SignalLevel,
                                  string NoiseLevel,
                                  string RingdownValue)
        {
            int Result = 0;
            try
            {
          
                // Clearing the renderer makes GenerateFile render this new document, and the 0
                // flag blocks graph calls until RenderMigraDocument runs again.
                pdfRenderer = null;
                iGraphSectionCreated = 0;

                reportDocument = new Document();

                // These metadata values are overwritten by AddSystemTestDetails, so its values are
                // the ones that end up in the PDF.
                reportDocument.Info.Title = "Ultrasonic Flooded Member Detection System Test Report";
                reportDocument.Info.Author = "Oblelin Instruments Ltd. BraneTec System";
                reportDocument.Info.Subject = "";
                reportDocument.Info.Keywords = "BraneTec";
                Result = DefineStyles(reportDocument);
                Result = AddSystemTestDetails(reportDocument, 
                                              versionInfo,
                                              SubseaSerial,
                                              SubseaVersion,
                                              SystemTestDate,
                                              TestPotDiameter,
                                              TestResult,
                                              FailureReason,
                                              SignalLevel,
                                              NoiseLevel,
                                              RingdownValue);
            }
            catch (Exception)
            {
                Result = -1;
            }
            return Result;
        }


        /// <summary>
        /// Defines the styles used throughout the document.
        /// </summary>
        int DefineStyles(Document doc)
        {
            int Result = 0;
            try
            {
                // Get the predefined style Normal.
                Style style = doc.Styles["Normal"];
                // Because all styles are derived from Normal, the next line changes the 
                // font of the whole document. Or, more exactly, it changes the font of
                // all styles and paragraphs that do not redefine the font.
                style.Font.Name = ReportFont;

                // The right tab at 16 cm sits inside the 17 cm text width (21 cm page less two 2
                // cm margins); the footer tab at 8 cm centres text near the middle.
                style = doc.Styles[StyleNames.Header];
                style.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right);

                style = doc.Styles[StyleNames.Footer];
                style.ParagraphFormat.AddTabStop("8cm", TabAlignment.Center);

                // Create a new style called TOC based on style Normal
                style = doc.Styles.AddStyle("TOC", "Normal");
                style.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right, TabLeader.Dots);
                style.ParagraphFormat.Font.Color = Colors.Blue;
                style.ParagraphFormat.Font.Name = ReportFont;

                Result = 0;
            }
            catch (Exception)
            {
                Result = -1;
            }
            return Result;
        }
      

        /// <summary>
        /// Adds a page to the report
        /// </summary>
        public int AddSystemTestDetails(Document doc, string versionInfo,
                                                string SubseaSerial,
                                                string SubseaVersion,
                                                string SystemTestDate,
                                                string TestPotDiameter,
                                                string TestResult,
                                                string FailureReason,
                                                string SignalLevel,
                                                string NoiseLevel,
                                                string RingdownValue)
        {
            int Result = 0;
            try
            {
                // Each MigraDoc document needs at least one section.
                Section section = doc.AddSection();
                // Page size, orientation and margins must match the constants, because the direct
                // PDFsharp drawing later computes positions from the same values.
                section.PageSetup.PageFormat = PageFormat.A4;
                section.PageSetup.Orientation = MigraDoc.DocumentObjectModel.Orientation.Portrait;

                section.PageSetup.TopMargin = MyTopMargin;
                section.PageSetup.BottomMargin = MyBottomMargin;
                section.PageSetup.LeftMargin = MyLeftMargin;
                section.PageSetup.RightMargin = MyRightMargin;
                section.PageSetup.OddAndEvenPagesHeaderFooter = true;

                // set up meta data for PDF
                reportDocument.Info.Title = "Ultrasonic Flooded Member Detection System";
                // Overwrites the metadata set in CreateDocument.
                reportDocument.Info.Author = "Oblelin";
                reportDocument.Info.Subject = "System Test Report";
                reportDocument.Info.Keywords = "System Test";

                // An empty paragraph used only for its spacing; later empty paragraphs serve as
                // vertical spacers in the same way.
                Paragraph paragraph = section.AddParagraph("");
                paragraph.Format.Font.Name = ReportFont;
                paragraph.Format.Font.Size = Heading1FontSize;
                paragraph.Format.Font.Color = Colors.Blue;
                paragraph.Format.SpaceBefore = "0.0cm";
                paragraph.Format.SpaceAfter = "0cm";

                double TotalWidthPoints;
                double fixedwidth;
                double variablewidth;
                double col2_Width;
                double col1_Width;
                double col1_Width2;

                // Create the table that holds the product name
                Table table1 = new Table();
                table1.Borders.Visible = false;
                table1.Rows.Height = 40;
                table1.Rows.Alignment = RowAlignment.Center;
                table1.Rows.VerticalAlignment = VerticalAlignment.Center;
                table1.Format.Font.Name = ReportFont;
                table1.Format.Font.Size = GroupInfoFontSize;
                table1.Format.Font.Bold = true;
                table1.Format.Font.Color = Colors.Blue;

                // Text width in points: about 595.28 - 56.69 - 56.69 = 481.89.
                TotalWidthPoints = XUnit.FromCentimeter(A4WidthPortraitcm).Point;
                TotalWidthPoints -= XUnit.FromCentimeter(MyLeftMargincm).Point;
                TotalWidthPoints -= XUnit.FromCentimeter(MyRightMargincm).Point;

                // A single column half the text width, about 240.94 points, holds the large title
                // text.
                col2_Width = TotalWidthPoints / 2;

                table1.AddColumn(col2_Width);

                Row row;
                Cell cell;
                // Add the system test title
                row = table1.AddRow();
                cell = row.Cells[0];
                // The cell font size overrides the table's size of 10 for this title only.
                cell.Format.Font.Size = 40;
                cell.AddParagraph("BraneTec");

                section.Add(table1);

                paragraph = section.AddParagraph("Ultrasonic Flooded Member Detection System");
                paragraph.Format.Font.Name = ReportFont;
                paragraph.Format.Font.Bold = true;
                paragraph.Format.Font.Size = "20";
                paragraph.Format.SpaceBefore = "1.2cm";
                paragraph.Format.Alignment = ParagraphAlignment.Center;

                paragraph = section.AddParagraph("System Test Report");
                paragraph.Format.Font.Name = ReportFont;
                paragraph.Format.Font.Bold = false;
                paragraph.Format.Font.Size = "20";
                paragraph.Format.SpaceBefore = "0.5cm";
                paragraph.Format.Alignment = ParagraphAlignment.Center;

                paragraph = section.AddParagraph("");
                paragraph.Format.Font.Name = ReportFont;
                paragraph.Format.Font.Size = Heading1FontSize;
                paragraph.Format.Font.Color = Colors.Blue;
                paragraph.Format.SpaceBefore = "0.25cm";
                paragraph.Format.SpaceAfter = "0.25cm";

                // Create a table that holds the report details
                Table table = new Table();
                // A bordered two-column table with one row per detail; the left column holds
                // bold-free labels except the first row, where both cells are bold.
                table.Borders.Visible = true;
                table.Rows.Height = SystemTestDetailsRowHeight;
                table.Rows.Alignment = RowAlignment.Center;
                table.Rows.VerticalAlignment = VerticalAlignment.Center;
                table.Format.Font.Name = ReportFont;
                table.Format.Font.Size = GroupInfoFontSize;

                TotalWidthPoints = XUnit.FromCentimeter(A4WidthPortraitcm).Point;
                TotalWidthPoints -= XUnit.FromCentimeter(MyLeftMargincm).Point;
                TotalWidthPoints -= XUnit.FromCentimeter(MyRightMargincm).Point;

                // work out the width of the colums
                fixedwidth = Unit.FromCentimeter(SystemTestdetailsCol1Widthcm).Point;
                // With a 6 cm (about 170.08 point) label column, the value column takes the rest:
                // about 481.89 - 170.08 = 311.81 points.
                variablewidth = TotalWidthPoints - fixedwidth;

                table.AddColumn(fixedwidth);
                table.AddColumn(variablewidth);
  
                row = table.AddRow();
                cell = row.Cells[0];
                cell.Format.Font.Bold = true;
                cell.AddParagraph("System Test Date");
  
                cell = row.Cells[1];
                cell.Format.Font.Bold = true;
        
                // A null value gives an empty cell so the row keeps its border; the rows below
                // reach the same result with an explicit null check.
                cell.AddParagraph(SystemTestDate ?? string.Empty);

          
                row = table.AddRow();
                cell = row.Cells[0];
       
                cell.AddParagraph("Subsea Unit Serial Number");
      
                cell = row.Cells[1];
 
                if (SubseaSerial == null)
                {
                    cell.AddParagraph("");
                }
                else
                {     
                    cell.AddParagraph(SubseaSerial);
                }
            
                row = table.AddRow();
                cell = row.Cells[0];
              
                cell.AddParagraph("Subsea Unit Version");
       
                cell = row.Cells[1];
                if (SubseaVersion == null)
                {
                    cell.AddParagraph("");
                }
                else
                {
           
                    cell.AddParagraph(SubseaVersion);
                }
   
                row = table.AddRow();
                cell = row.Cells[0];
           
                cell.AddParagraph("BraneTec Software");
            
                cell = row.Cells[1];
          
                if (versionInfo == null)
                {
                    cell.AddParagraph("");
                }
                else
                {
               
                    cell.AddParagraph(versionInfo);
                }

                
                row = table.AddRow();
                cell = row.Cells[0];
              
                cell.AddParagraph("Test Pot Diameter");
          
                cell = row.Cells[1];
               
                if (TestPotDiameter == null)
                {
                    cell.AddParagraph("");
                }
                else
                {
     
                    cell.AddParagraph(TestPotDiameter);
                }

          
                row = table.AddRow();
                cell = row.Cells[0];
              
                cell.AddParagraph("System Test Result");
          
                cell = row.Cells[1];
               
                if (TestResult == null)
                {
                    cell.AddParagraph("");
                }
                else
                {
  
                    cell.AddParagraph(TestResult);
                }
       
                row = table.AddRow();
                cell = row.Cells[0];
            
                cell.AddParagraph("Signal Level");

                cell = row.Cells[1];
      
                if (SignalLevel == null)
                {
                    cell.AddParagraph("");
                }
                else
                {
                
                    cell.AddParagraph(SignalLevel);
                }

                row = table.AddRow();
                cell = row.Cells[0];
               
                cell.AddParagraph("Noise Level");
           
                cell = row.Cells[1];
             
                if (NoiseLevel == null)
                {
                    cell.AddParagraph("");
                }
                else
                {
      
                    cell.AddParagraph(NoiseLevel);
                }
  
                row = table.AddRow();
                cell = row.Cells[0];
           
                cell.AddParagraph("Ringdown Time");
    
                cell = row.Cells[1];
          
                if (RingdownValue == null)
                {         
                    cell.AddParagraph("");
                }
                else
                {
            
                    cell.AddParagraph(RingdownValue);
                }

                section.Add(table);

                paragraph = section.AddParagraph("");
                paragraph.Format.Font.Name = ReportFont;
                paragraph.Format.Font.Size = Heading1FontSize;
                paragraph.Format.Font.Color = Colors.Blue;
                // A 9 cm spacer pushes the signature and stamp table down the page, under the
                // details table.
                paragraph.Format.SpaceBefore = "9.0cm";
                paragraph.Format.SpaceAfter = "0cm";


                // Create a table that holds the signature and stamp boxes
                table = new Table();
                table.Borders.Visible = true;
                // Each row is 130 points tall, leaving room for a handwritten signature and a
                // stamp.
                table.Rows.Height = 130;
                table.Rows.Alignment = RowAlignment.Center;
                table.Rows.VerticalAlignment = VerticalAlignment.Center;
                table.Format.Font.Name = ReportFont;
                table.Format.Font.Size = GroupInfoFontSize;
                table.Format.Font.Bold = true;

                TotalWidthPoints = XUnit.FromCentimeter(A4WidthPortraitcm).Point;
                TotalWidthPoints -= XUnit.FromCentimeter(MyLeftMargincm).Point;
                TotalWidthPoints -= XUnit.FromCentimeter(MyRightMargincm).Point;

                // work out the width of the colums

                col1_Width = TotalWidthPoints / 2;
                // Two equal columns of about 240.94 points each fill the text width.
                col1_Width2 = TotalWidthPoints / 2;

                table.AddColumn(col1_Width);
                table.AddColumn(col1_Width2);

  
                row = table.AddRow();
                cell = row.Cells[0];
                cell.AddParagraph("Signature");
                cell = row.Cells[1];
                cell.AddParagraph("Stamp");
                section.Add(table);

            }
            catch (Exception)
            {
                Result = -1;
            }
            return Result;
        }


        /// <summary>
        /// Appends a blank portrait A4 page to the rendered PDF, and the next AddAScanGraph draws
        /// on that page because graphs always go onto the last page. Returns -1 if the document has
        /// not been rendered through RenderMigraDocument.
        /// </summary>
        public int CreateNewAScanGroup()
        {
            int Result = 0;

            // check to see if the MigraDoc renderer has been created
            if (iGraphSectionCreated == 0) { return -1; }

            try
            {
                PdfDocument pdfDocument = pdfRenderer.PdfDocument;
                PdfPage pdfPage = pdfDocument.AddPage();
                pdfPage.Orientation = PdfSharp.PageOrientation.Portrait;
                pdfPage.Size = PdfSharp.PageSize.A4;
            }
            catch (Exception)
            {
                Result = -1;
            }
            return Result;
        }

        /// <summary>
        /// Draws one A-scan chart onto the last page of the rendered PDF; returns -1 if rendering
        /// has not happened or drawing throws.
        /// </summary>
        public int AddAScanGraph(string Name, double XRange, double XDetectPoint, int iIsImperialUnits,  int[] iYValues)
        {
            int Result = 0;

            // check to see if the MigraDoc renderer has been created
            if (iGraphSectionCreated == 0) { return -1; }

            try
            {
                // The sample count is taken from the array. An empty array makes DrawAScan fail,
                // and this method returns -1.
                DrawAScan(pdfRenderer.PdfDocument, Name, XRange, XDetectPoint, iIsImperialUnits, iYValues.Length, iYValues);
            }
            catch (Exception)
            {
                Result = -1;
            }
            return Result;
        }

        /// <summary>
        /// Draws the chart frame, the trace, the X axis labels and an optional detect marker onto
        /// the last page. Positions are relative to the chart box origin, set up by
        /// DrawAScanChartBorder through a translate transform. Every call uses the same fixed
        /// position, so two calls without CreateNewAScanGroup between them draw over each other.
        /// </summary>
        void DrawAScan(PdfDocument pdfDocument, string MeasurementID, double XRange, double XDetectPoint, int iIsImperialUnits, int NumAScanPoints,  int[] AScanData)
        {
            XGraphics gfx = null;

            try
            {
                PdfPage page;
                // Always the last page, which is the page CreateNewAScanGroup added most recently.
                page = pdfDocument.Pages[pdfDocument.PageCount - 1];
                gfx = XGraphics.FromPdfPage(page);
                // Leaves the graphics state saved and translated to the box corner;
                // RestoreGraphics below undoes this.
                DrawAScanChartBorder(gfx, MeasurementID);

                // With AScanXMargin 0, this is about 595.28 - 113.39 = 481.89 points, the same
                // width as the box.
                double DrawWidth = A4WidthPortrait - 2 * AScanXMargin - (AScanXLeft + AScanXRight);
                XPen MyPen1 = new XPen(XColors.Black, 0.2);
                int iDrawWidth = Convert.ToInt32(DrawWidth);
                // One trace point per whole point of width: 482 points for a width of 481.89, so x
                // runs from 0 to 481.
                XPoint[] p = new XPoint[iDrawWidth];
                // Samples advanced per drawn point: 1000 samples over 481.89 points gives about
                // 2.075, so the trace picks every second or third sample.
                double XMove = NumAScanPoints / DrawWidth;
                double XMovep = 0;
                // Sample values 0 to 255 map onto the 150-point box height, about 0.588 points per
                // step.
                double YMove = AScanHeight / 255.0;
                int index = 0;
                for (int i = 0; i < iDrawWidth; i++)
                {
                    index = (int)XMovep;
                    // Rounding can drive the sample index past the end near the right edge, so it
                    // is clamped to the last sample.
                    if (index >= NumAScanPoints) { index = NumAScanPoints - 1; }
                    // PDF Y grows downward, so the value is subtracted from the height: 255 plots
                    // at the box top (y = 0) and 0 at the bottom (y = 150).
                    p[i] = new XPoint(i, AScanHeight - YMove * AScanData[index]);
                    XMovep = XMovep + XMove;
                }
                gfx.DrawLines(MyPen1, p);
                // Draw the x axis values
                XFont MyAxisFont = new XFont(ReportFont, AScanAxisTextSize);
                XBrush MyBlackBrush = XBrushes.Black;
                for (int i = 0; i <= AScanNumXMajorDivs; i++)
                {
                    // With XRange 130, the labels read 0, 10, 20 up to 130, at steps of about
                    // 481.89 / 13 = 37.07 points.
                    double dXVal = (XRange / AScanNumXMajorDivs) * i;
                    // Convert.ToInt32 rounds to the nearest whole number, so fractional steps
                    // appear rounded.
                    String XValstr = Convert.ToInt32(dXVal).ToString();
                    XSize XStringSize = gfx.MeasureString(XValstr, MyAxisFont);
                    // Each label is centred on its division and placed below the gridline
                    // extension.
                    gfx.DrawString(XValstr, MyAxisFont, MyBlackBrush, new XPoint(((DrawWidth / AScanNumXMajorDivs) * i) - (XStringSize.Width / 2), AScanHeight + AScanXGridExtendBelow + XStringSize.Height));
                }
                // A detect point of 0 or less draws no marker.
                if (XDetectPoint > 0)
                {
                    XPoint[] detectPoints = new XPoint[2];
                    MyPen1 = new XPen(XColors.Blue, 2);
                    // Scales the detect point into the chart: XRange 130 and detect point 65 give
                    // about 240.94 points, the middle.
                    double dXPos = DrawWidth / XRange * XDetectPoint;
                    // The blue marker runs from 5 points below the box bottom up to its top edge.
                    detectPoints[0] = new XPoint(dXPos, AScanHeight + 5);
                    detectPoints[1] = new XPoint(dXPos, 0);
                    gfx.DrawLines(MyPen1, detectPoints);
                }
                // Must pair with the Save in DrawAScanChartBorder, and must run before Dispose so
                // the translate does not carry over.
                RestoreGraphics(gfx);              
                gfx.Dispose();

            }
            catch (Exception)
            {
                // The page's graphics are released so that the footers can draw on it, and
                // AddAScanGraph returns -1.
                if (gfx != null)
                    gfx.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Draws the white chart box, dashed gridlines and the title, then saves the graphics state
        /// and moves the origin to the box corner, so the caller must later restore it.
        /// </summary>
        void DrawAScanChartBorder(XGraphics gfx, string title)
        {

            double DrawWidth = A4WidthPortrait - 2 * AScanXMargin - (AScanXLeft + AScanXRight);
            // The outer rectangle includes the margins: about 481.89 wide by 150 + 40 = 190 tall
            // before it is shrunk back.
            XRect rect = new XRect(0.0, 0.0, DrawWidth + (2 * AScanXMargin), AScanHeight + (2 * AScanYMargin));
            int iIndex = 0;

            double dXOffset;
            double dYOffset;
            // work out where the graph should be drawn
            dXOffset = AScanXLeft;
            // iIndex is 0, so the outer rectangle starts at AScanYTop.
            dYOffset = AScanYTop + (iIndex * (AScanHeight + (2 * AScanYMargin)));
            // Position in top left corner
            rect.X = dXOffset;
            rect.Y = dYOffset;
            // Shrinking by the margins gives the box itself: about 481.89 by 150 points, its top
            // at about 396.85 + 20 = 416.85.
            rect.Inflate(-AScanXMargin, -AScanYMargin);
            XPen RectPen = new XPen(XColors.Black, 1);
            gfx.DrawRectangle(RectPen, new XSolidBrush(XColors.White), rect);


            // Draw the horizontal gridlines
            XPen HorzDivPen = new XPen(XColors.Gray, 0.5);
            HorzDivPen.DashStyle = XDashStyle.Dash;
            for (int i = 1; i < AScanNumYMajorDivs; i++)
            { 
                 // Four dashed lines split the 150-point height into fifths, every 30 points.
                 gfx.DrawLine(HorzDivPen, rect.X, rect.Y + ((rect.Height / AScanNumYMajorDivs) * i), rect.X + rect.Width, rect.Y + ((rect.Height / AScanNumYMajorDivs) * i));
            }
       
            // Draw the Vertical gridlines
            XPen VertDivPen = new XPen(XColors.Gray, 0.5);
            VertDivPen.DashStyle = XDashStyle.Dash;
            for (int i = 1; i < AScanNumXMajorDivs; i++)
            {
                // Twelve dashed lines split the width into thirteenths and run
                // AScanXGridExtendBelow points past the bottom to meet the labels.
                gfx.DrawLine(VertDivPen, rect.X + ((rect.Width / AScanNumXMajorDivs) * i), rect.Y, rect.X + ((rect.Width / AScanNumXMajorDivs) * i), rect.Y + rect.Height + AScanXGridExtendBelow);
            }
                     

            // The title is drawn 14 points above the box top, then the rectangle is moved back so
            // the translate below uses the box corner.
            rect.Y -= 14;
            XFont MyFont = new XFont(ReportFont, AScanNameFontSize, XFontStyleEx.Regular);
            gfx.DrawString(title, MyFont, XBrushes.Navy, rect, XStringFormats.TopLeft);
            rect.Y += 14;


            // Save must come before the translate so that the later Restore removes it.
            gfx.Save();
            gfx.TranslateTransform(rect.X, rect.Y);
        }



        /// <summary>
        /// Adds logo to the PDF report
        /// </summary>
        public int AddReportLogoJPG(string imagefile)
        {
            int Result = 0;
            XGraphics gfx = null;
            XImage image = null;

            try
            {
                
                PdfPage pdfPage;
                PdfDocument pdfDocument = pdfRenderer.PdfDocument;
                // The logo always goes on the first page; without a rendered document the renderer
                // is null, the exception is caught and -1 is returned.
                pdfPage = pdfDocument.Pages[0];
                image = XImage.FromFile(imagefile);
                gfx = XGraphics.FromPdfPage(pdfPage);
                double imageWidth = image.PixelWidth;
                double imageHeight = image.PixelHeight;
                double imageDrawWidth;
                double imageDrawHeight;

                // Scales so the longer side is 100 points: a 400 by 200 pixel image draws at 100
                // by 50, and a 200 by 400 image at 50 by 100.
                if (imageWidth > imageHeight)
                {
                    imageDrawWidth = 100;
                    imageDrawHeight = imageHeight / (imageWidth / 100.0);
                }
                else
                {
                    imageDrawHeight = 100;
                    imageDrawWidth = imageWidth / (imageHeight / 100.0);
     
                }

                // Right-aligned to the right margin and placed at the top margin: about 595.28 -
                // 56.69 - 100 = 438.59 from the left and 42.52 from the top for a wide image.
                XRect ImageRect = new XRect(
               (double)pdfPage.Width - MyRightMargin - imageDrawWidth,
               0.0 + MyTopMargin,
               imageDrawWidth,
               imageDrawHeight);

                gfx.DrawImage(image, ImageRect);
                // The page's XGraphics must be released before the footers open their own graphics
                // on the same page.
                gfx.Dispose();
                image.Dispose();
                Result = 0;
            }
            catch (Exception)
            {
                // A failed draw releases the image and leaves the page free for the footers.
                if (gfx != null)
                    gfx.Dispose();
                if (image != null)
                    image.Dispose();
                Result = -1;
            }
            return Result;
        }


        /// <summary>
        /// Renders the document if needed, stamps footers on every page, saves to the given path
        /// and opens it if iViewReport is nonzero; -1 if any step throws.
        /// </summary>
        public int GenerateFile(string filename, int iViewReport)
        {
            int Result = 0;
            try
            {
            

                // A renderer is only made here if RenderMigraDocument never ran; it then renders
                // the document before the footers are drawn.
                if (pdfRenderer == null)
                {
                    pdfRenderer = new PdfDocumentRenderer();
                    pdfRenderer.Document = reportDocument;
                    pdfRenderer.RenderDocument();
                }

                // Footers come after all graphs and the logo, so the page total counts every page
                // added through CreateNewAScanGroup.
                AddPageFooterInfoPDFDocument(filename);

                pdfRenderer.PdfDocument.Save(filename);
                if(iViewReport != 0)
                    System.Diagnostics.Process.Start(filename);
                Result = 0;
            }
            catch (Exception)
            {
                Result = -1;
            }
            return Result;
        }
    
        /// <summary>
        /// Draws a footer line on every page of the rendered PDF: the file name on the left, then
        /// the page number, and the creation time near the right.
        /// </summary>
        int AddPageFooterInfoPDFDocument(string filename)
        {
            int Result = 0;
            try
            {
                PdfDocument document = pdfRenderer.PdfDocument;
                // The total is taken once before the loop, so every page shows the same total.
                string pages = document.Pages.Count.ToString();
                // Iterate pages
                XFont MyNormalFont = new XFont(ReportFont, 8);
                XBrush MyBlackBrush = XBrushes.Black;
                PdfPage Cpage;
                for (int idx = 0; idx < document.PageCount; idx++)
                {
                    Cpage = document.Pages[idx];

                    // The page number rect starts at mid page and ends at the right margin, 10
                    // points above the bottom edge minus one line of text.
                    XRect MyRect = new XRect(((double)Cpage.Width / 2), (Cpage.Height - MyNormalFont.Height - 10), ((double)Cpage.Width / 2) - MyRightMargin, MyNormalFont.Height);

                    // Get an XGraphics object for drawing
                    using (XGraphics gfx = XGraphics.FromPdfPage(Cpage))
                    {
                        gfx.DrawString("Page " + (idx + 1).ToString() + " of " + pages, MyNormalFont, MyBlackBrush, MyRect, XStringFormats.TopLeft);
                    }

                    // The file name fills the left half, from the left margin to mid page, on the
                    // same baseline.
                    MyRect = new XRect(MyLeftMargin, (Cpage.Height - MyNormalFont.Height - 10), ((double)Cpage.Width / 2) - MyLeftMargin, MyNormalFont.Height);
                    // Get an XGraphics object for drawing
                    using (XGraphics gfx = XGraphics.FromPdfPage(Cpage))
                    {
                        gfx.DrawString("Filename " + filename, MyNormalFont, MyBlackBrush, MyRect, XStringFormats.TopLeft);
                    }

                    // The creation time sits centred in the last quarter of the page width.
                    MyRect = new XRect(((double)Cpage.Width / 4) * 3, (Cpage.Height - MyNormalFont.Height - 10), ((double)Cpage.Width / 4) , MyNormalFont.Height);
                    // Get an XGraphics object for drawing
                    using (XGraphics gfx = XGraphics.FromPdfPage(Cpage))
                    {
                        // DateTime.Now is turned into a string with the current culture's format,
                        // so the text depends on the machine's settings.
                        gfx.DrawString("Created " + System.DateTime.Now, MyNormalFont, MyBlackBrush, MyRect, XStringFormats.TopCenter);
                    }
                }
                Result = 0;
            }
            catch (Exception)
            {
                Result = -1;
            }
            return Result;
        }
        /// <summary>
        /// Renders the MigraDoc document into a PDF once, so direct drawing can add pages and
        /// graphs; returns -1 if already rendered or if rendering throws. Changes to the MigraDoc
        /// document after this do not reach the PDF.
        /// </summary>
        public int RenderMigraDocument()
        {
            int Result = 0;

            if (iGraphSectionCreated == 1) { return -1; }

            try
            {
                pdfRenderer = new PdfDocumentRenderer();

                // Set the MigraDoc document
                pdfRenderer.Document = reportDocument;

                // Create the PDF
                pdfRenderer.RenderDocument();
                // The flag is set only after a successful render, so a failed render can be
                // retried.
                iGraphSectionCreated = 1;
            }
            catch (Exception)
            {
                Result = -1;
            }
            return Result;
        }
       

        /// <summary>
        /// Pops the state pushed by the Save in DrawAScanChartBorder, undoing its translate.
        /// </summary>
        private void RestoreGraphics(XGraphics gfx)
        {
            // Restore graphics.
            gfx.Restore();
        }
    }
}

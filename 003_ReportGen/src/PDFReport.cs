using System;
using System.Linq;
using MigraDoc.Rendering;
using System.Diagnostics;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using PdfSharp;
using PdfSharp.Pdf;

using PdfSharp.Drawing;



namespace ReportGen
{
    /// <summary>
    /// Creates MigraDoc document.
    /// </summary>
    public partial class PDFReport
    {
        // Document instances
        static Document reportDocument = null;
        /// <summary>
        /// Set to 1 by CreateDocument and cleared by the first AddGroupDetails call; both branches
        /// there add a section anyway.
        /// </summary>
        static int firstGroup = 0;

        // First measurement point in a group (used to create the first table)
        static int firstMeasurementPointInGroup = 0;
        /// <summary>
        /// Shared by every AddMeasurementPoint call in the current record; it is reset to null per
        /// record.
        /// </summary>
        static Table MPointTable = null;

        // PDF renderer
        static PdfDocumentRenderer pdfRenderer = null;

        /// <summary>
        /// Enumerations
        /// </summary>
        public enum RECORD_TYPE_ENUM : int
        {
            RECORD_TYPE_NOTSET = 0,   //!< Record type notset
            RECORD_TYPE_LINEAR = 1,   //!< Linear Record
            RECORD_TYPE_GRID_2D = 2,   //!< 2D Grid
            RECORD_TYPE_TEMPLATE = 3,   //!< Template
            RECORD_TYPE_MULTIPOINT = 4    //!< N-Point measurements
        };

        public enum VALUE_TYPE_ENUM : int
        {
            VALUE_TYPE_NULL = 0, // No measurement has been taken.
            VALUE_TYPE_VALID = 1, // A normal valid measurement.
            VALUE_TYPE_OBS = 2, // An over thickness measurement.
            VALUE_TYPE_NOR = 3, // No reflection received for a measurement point
            VALUE_TYPE_NUM = 4
        };

        public enum LOG_SOURCE_ENUM : int
        {
            LOG_SOURCE_GAUGE = 0,   //!< Logged from the gauge's log button
            LOG_SOURCE_LOGBUT = 1,  //!< Logged from the controlling PC's log button
            LOG_SOURCE_CURSORS = 2  //!< Logged using the 2nd cursor data.
        };
        public enum RESOLUTION_MODE_ENUM : int
        {
            RESOLUTION_MODE_LOW = 0,    //!< Low resolution
            RESOLUTION_MODE_MED = 1,    //!< Medium resolution
            RESOLUTION_MODE_HIGH = 2    //!< High resolution
        };
        public enum MEASURE_MODE_ENUM : int
        {
            MEASURE_MODE_NON = 0,   //!< no measure mode
            MEASURE_MODE_SE = 1,    //!< Single Echo
            MEASURE_MODE_EE = 2,    //!< Echo-Echo
            MEASURE_MODE_ME = 3,    //!< Multi Echo
            MEASURE_MODE_MAN = 4     //!< Manual echo measurement mode
        };

        public enum MPOINT_SOURCE_ENUM : int
        {
            MPOINT_SOURCE_NORMAL = 0,
            MPOINT_SOURCE_BSCAN = 1,
            MPOINT_SOURCE_NUM = 2

        };
        public enum MPOINT_TYPE_ENUM : int
        {
            MPOINT_TYPE_NORMAL = 0,
            MPOINT_TYPE_RADIAL = 1,
            MPOINT_TYPE_NUM = 2
        };

        const int iNumAScansPerPage = 12;
        const int AScanWidth = 165;
        const int AScanHeight = 110;
        const int AScanXMargin = 10;
        const int AScanYMargin = 20;
        const int AScanXLeft = 37;
        const int AScanYTop = 70;
        const int AScanYGridExtendBelow = 5;
        const int AScanNumXMajorDivs = 5;
        const int AScanNumYMajorDivs = 5;
        const int AScanEchoMarkerHeight = 5;
        const int AScanEchoMarkerWidth = 5;
        const int AScanAxisTextSize = 6;
        const int AScanNameFontSize = 12;
        /// <summary>
        /// Slot position of the next A-scan on the current page, 0 to 11.
        /// </summary>
        static int iAScanGraphDrawnCount = 0;

        const int iNumBScansPerPage = 2;
        const int BScanXMargin = 10;
        const int BScanYMargin = 30;
        const int BScanHeight = 200;
        /// <summary>
        /// The landscape A4 width less 110 points of margin, rounded to a whole number of points.
        /// </summary>
        readonly int BScanWidth = Convert.ToInt32(A4WidthLandscape) - 20 - 90;
        const int BScanXLeft = 50;
        const int BScanXRight = 40;
        const int BScanYTop = 40;
        const int BScanYGridExtendBelow = 5;
        const int BScanNumXMajorDivs = 10;
        const int BScanNumYMajorDivs = 5;
        const int BScanAxisTextSize = 6;
        const int BScanNameFontSize = 12;
        static int iBScanGraphDrawnCount = 0;

        const string ReportFont = "Arial";
        const string MeasurementFont = "Calibri";

        const int Heading1FontSize = 16;
        const int Heading2FontSize = 14;
        const int GroupInfoFontSize = 10;
        const int UserFieldListFontSize = 10;
        const int MeasurementListFontSize = 8;

        const string versionNumber = "5.1.0";

        static double A4WidthPortrait = XUnit.FromCentimeter(21).Point;
        static double A4HeightPortrait = XUnit.FromCentimeter(29.7).Point;
        static double A4WidthLandscape = A4HeightPortrait;
        static double A4HeightLandscape = A4WidthPortrait;
        /// <summary>
        /// Set to 1 after the report is rendered by CreateGraphSection; graph calls return -1 until
        /// then.
        /// </summary>
        static int iGraphSectionCreated = 0;


        public PDFReport()
        {
            // The state is static, so building a new object resets the shared report. Two
            // instances share one document.
            reportDocument = null;
            pdfRenderer = null;
            firstGroup = 0;
            firstMeasurementPointInGroup = 0;
            iAScanGraphDrawnCount = 0;
            iGraphSectionCreated = 0;
        }

        public String GetVersion()
        {
            return versionNumber;
        }

        //! @brief Creates the document structure into which the plot images are placed
        //!
        //! @param[in] string Title of document
        //! @param[in] string Name of survey
        //! @returns  0 if successful, -1 if there is an error
        //!
        public int CreateDocument(String Title, String SurveyName)
        {
            int iRetVal = 0;

            try
            {
                // Resets all static state so that a second report does not carry counts or a
                // renderer over from the first.
                firstGroup = 1; // For the next function to add the first section
                iAScanGraphDrawnCount = 0;
                iBScanGraphDrawnCount = 0;
                iGraphSectionCreated = 0;

                // Clears any renderer from an earlier report so GenerateFile builds a new one.
                pdfRenderer = null;

                // Create a MigraDoc document
                reportDocument = new Document();
                reportDocument.Info.Title = "DalnoBex Thickness Survey Report";
                reportDocument.Info.Author = "Oblelin Instruments Ltd.";
                reportDocument.Info.Subject = "Ultrasonic Thickness Gauge Survey";
                reportDocument.Info.Keywords = "Oblelin Instruments";

                // Define some styles
                iRetVal = DefineStyles(reportDocument);

                // Create title page
                iRetVal = CreateCoverSheet(reportDocument, Title, SurveyName);

                // Setup A4 Portrait sizing on the cover sheet's section; the later sections take
                // each value that they leave unset from the section before.
                reportDocument.LastSection.PageSetup.PageHeight = A4HeightPortrait;
                reportDocument.LastSection.PageSetup.PageWidth = A4WidthPortrait;
                reportDocument.LastSection.PageSetup.PageFormat = PageFormat.A4;
                reportDocument.LastSection.PageSetup.Orientation = Orientation.Portrait;

                // Page margins reuse graph layout values: 50 points at the top and bottom and 30
                // at the sides.
                reportDocument.LastSection.PageSetup.TopMargin = BScanXLeft;
                reportDocument.LastSection.PageSetup.BottomMargin = BScanXLeft;
                reportDocument.LastSection.PageSetup.LeftMargin = BScanYMargin;
                reportDocument.LastSection.PageSetup.RightMargin = BScanYMargin;


            }
            catch (Exception e)
            {
                iRetVal = -1;
            }


            return iRetVal;

        }

        //! @brief Adds survey details to the report.
        //! 
        //! @param[in] string title Sets the Title of the document
        //! @param[in] string Client Client the report is made for
        //! @param[in] string Location Survey location
        //! @param[in] string Asset Asset by which this survey is determined
        //! @param[in] string SurveyCompany Company doing the survey
        //! @param[in] string StartDate Start date of the survey
        //! @param[in] string EndDate End date of the survey
        //! @param[in] string ReportNum 
        //! @param[in] string Surveyor
        //! @param[in] string Notes Notes made about the survey
        //! @param[in] int iNumGroups Number of measurement records in the file
        //!
        //! @returns 0 with success, -1 on error
        public int AddSurveyDetails(String Title, string Client, string Location, string Asset, string SurveyCompany, string StartDate,
            string EndDate, string ReportNum, string Surveyor, String Notes, int iNumGroups)
        {
            int iRetVal = 0;
            try
            {
                reportDocument.Info.Title = Title;
                reportDocument.Info.Author = Surveyor;
                reportDocument.Info.Subject = "Ultrasonic Thickness Gauge Survey for " + Client;
                reportDocument.Info.Keywords = SurveyCompany + ", " + ReportNum;
                // Create  section for survey details
                Section _section = reportDocument.AddSection();
                Paragraph Report_Heading3 = _section.AddParagraph("Survey Details");
                Report_Heading3.Format.Font.Name = ReportFont;
                Report_Heading3.Format.Font.Size = Heading1FontSize;
                Report_Heading3.Format.Font.Color = Colors.Blue;
                Report_Heading3.Format.SpaceAfter = "1cm";
                Report_Heading3.AddBookmark("SurveyDetails");

                // Table tabulating survey data
                Table SurveyDetails = new Table();
                SurveyDetails.Borders.Visible = true;
                SurveyDetails.Rows.Height = AScanYMargin;
                SurveyDetails.Rows.Alignment = RowAlignment.Left;
                SurveyDetails.Rows.VerticalAlignment = VerticalAlignment.Center;

                SurveyDetails.Format.Font.Name = ReportFont;
                SurveyDetails.Format.Font.Size = GroupInfoFontSize;

                SurveyDetails.AddColumn(Unit.FromCentimeter(6));
                SurveyDetails.AddColumn(Unit.FromCentimeter(13));



                // Add row for each data element
                Row row = SurveyDetails.AddRow();
                row.Cells[0].AddParagraph("Title");
                // Null text is replaced by an empty string for each cell here.
                row.Cells[1].AddParagraph((Title != null) ? Title : string.Empty);
                row = SurveyDetails.AddRow();
                row.Cells[0].AddParagraph("Client");
                row.Cells[1].AddParagraph((Client != null) ? Client : string.Empty);
                row = SurveyDetails.AddRow();
                row.Cells[0].AddParagraph("Location");
                row.Cells[1].AddParagraph((Location != null) ? Location : string.Empty);
                row = SurveyDetails.AddRow();
                row.Cells[0].AddParagraph("Asset Reference");
                row.Cells[1].AddParagraph((Asset != null) ? Asset : string.Empty);
                row = SurveyDetails.AddRow();
                row.Cells[0].AddParagraph("Survey Company");
                row.Cells[1].AddParagraph((SurveyCompany != null) ? SurveyCompany : string.Empty);
                row = SurveyDetails.AddRow();
                row.Cells[0].AddParagraph("Report Number");
                row.Cells[1].AddParagraph((ReportNum != null) ? ReportNum : string.Empty);
                row = SurveyDetails.AddRow();
                row.Cells[0].AddParagraph("Start Date");
                row.Cells[1].AddParagraph((StartDate != null) ? StartDate : string.Empty);
                row = SurveyDetails.AddRow();
                row.Cells[0].AddParagraph("End Date");
                row.Cells[1].AddParagraph((EndDate != null) ? EndDate : string.Empty);
                row = SurveyDetails.AddRow();
                row.Cells[0].AddParagraph("Number of Records in Survey");
                row.Cells[1].AddParagraph(iNumGroups.ToString());

                row = SurveyDetails.AddRow();
                row.Height = 60;
                row.VerticalAlignment = VerticalAlignment.Top;

                row.Cells[0].AddParagraph("Notes");
                row.Cells[1].AddParagraph((Notes != null) ? Notes : string.Empty);

                _section.Add(SurveyDetails);
            }

            catch (Exception e)
            {
                iRetVal = -1;
            }

            return iRetVal;
        }

        //! @brief Adds Record information to the section for the measurement group
        //! 
        //! @param[in] string Name Record name
        //! @param[in] string Title Measurements title
        //! @param[in] string Location of the measurement record
        //! @param[in] string Surveyor's name
        //! @param[in] string Notes made by surveyor for this record
        //! @param[in] string CreateDate Record creation date
        //! @param[in] string GaugeType type of gauge used
        //! @param[in] string GaugeSerialNo Serial number of gauge
        //! @param[in] string GaugeID ID given to gauge by surveyor
        //! @param[in] int    iUnitsImperial Metric or Imperial values recorded here? 0 = Metric, 1 = Imperial
        //! @param[in] string RecordType Linear or 2D grid record
        //! @param[in] int iRecordType Type of record, Enum described above
        //! @param[in] string GridType Grid type if 2d grid 
        //! @param[in] string Dimensions if 2d grid rows and columns
        //! @param[in] string RefThickness Reference thickness
        //! @param[in] string MinThickness Minimum thickness
        //! @param[in] string MaxMeasurement Maximum valid measurment
        //! @param[in] string MinMeasurement Minimum measurement
        //! @param[in] int iNumMPoints Number of measurement points in the record
        //! @param[in] int iNumUserFields Number of user fields
        //! @param[in] string UserFieldEntry Value entered in the user field
        //!  
        //! @return 0 if successful, else -1
        public int AddGroupDetails(
             String Name,
             String Title,
             string Location,
             String Surveyor,
             String Notes,
             String CreateDate,
             string GaugeType,
             string GaugeSerialNo,
             string GaugeID,
             int    iUnitsImperial,
             string RecordType,
             int    iRecordType,
             string GridType,
             string Dimensions,
             string RefThickness,
             string MinThickness,
             string MaxMeasurement,
             string MinMeasurement,
         int iNumMPoints,
         int iNumUserFields,
            string UserFieldEntry
            )
        {
            int iRetVal = 0;

            try
            {

                // Makes the next measurement point start a new heading and table for this record.
                firstMeasurementPointInGroup = 1;
                MPointTable = null;
                // Start new section for group report
                Section NewSection;

                if (firstGroup == 1)
                {
                    firstGroup = 0; // For the next function to add the first section
                    NewSection = reportDocument.AddSection();
                }
                else
                {
                    NewSection = reportDocument.AddSection();
                }

                // Add group name title
                Paragraph Report_Heading4 = NewSection.AddParagraph("Record Name : " + Name);
                Report_Heading4.Format.Font.Size = Heading1FontSize;
                Report_Heading4.Format.Font.Color = Colors.Blue;
                Report_Heading4.Format.SpaceAfter = "0.2cm";
                Report_Heading4.Format.Font.Name = ReportFont;
                Report_Heading4.AddBookmark("SurveyRecords");

                //Create group info table
                Table Measurement_Item_Table = new MigraDoc.DocumentObjectModel.Tables.Table();

                Measurement_Item_Table.Borders.Visible = true;

                // Define columns in the table, there will be 2.
                // One for the field name, the other for the field data or value
                Measurement_Item_Table.AddColumn(Unit.FromCentimeter(6));
                Measurement_Item_Table.AddColumn(Unit.FromCentimeter(13));

                Measurement_Item_Table.Format.Font.Size = GroupInfoFontSize;
                Measurement_Item_Table.Format.Font.Name = ReportFont;

                Measurement_Item_Table.Rows.Height = 14;
                Measurement_Item_Table.Rows.Alignment = RowAlignment.Left;
                Measurement_Item_Table.Rows.VerticalAlignment = VerticalAlignment.Top;


                // Add row for each data element
                Row row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Title");
                row.Cells[1].AddParagraph((Title != null) ? Title : string.Empty);
                row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Location");
                row.Cells[1].AddParagraph((Location != null) ? Location : string.Empty);
                row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Surveyor");
                row.Cells[1].AddParagraph((Surveyor != null) ? Surveyor : string.Empty);
                row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Created");
                row.Cells[1].AddParagraph((CreateDate != null) ? CreateDate : string.Empty);
                row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Gauge Type");
                row.Cells[1].AddParagraph((GaugeType != null) ? GaugeType : string.Empty);
                row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Serial No.");
                row.Cells[1].AddParagraph((GaugeSerialNo != null) ? GaugeSerialNo : string.Empty);
                row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Gauge ID");
                row.Cells[1].AddParagraph((GaugeID != null) ? GaugeID : string.Empty);
                row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Record Type");
                row.Cells[1].AddParagraph((RecordType != null) ? RecordType : string.Empty);

                // Only grid and multipoint records get the extra rows; other types show the common
                // rows only.
                switch ((RECORD_TYPE_ENUM)iRecordType)
                {
                    case RECORD_TYPE_ENUM.RECORD_TYPE_GRID_2D:
                        row = Measurement_Item_Table.AddRow();
                        row.Cells[0].AddParagraph("Grid Type");
                        row.Cells[1].AddParagraph((GridType != null) ? GridType : string.Empty);
                        row = Measurement_Item_Table.AddRow();
                        row.Cells[0].AddParagraph("Dimensions");
                        row.Cells[1].AddParagraph((Dimensions != null) ? Dimensions : string.Empty);
                        break;
                    case RECORD_TYPE_ENUM.RECORD_TYPE_MULTIPOINT:
                        row = Measurement_Item_Table.AddRow();
                        row.Cells[0].AddParagraph("Dimensions");
                        row.Cells[1].AddParagraph((Dimensions != null) ? Dimensions : string.Empty);
                        break;
                }

                row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Number of Measurements");
                row.Cells[1].AddParagraph(iNumMPoints.ToString());
                row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Units");
                // Any non-zero value is shown as inches.
                row.Cells[1].AddParagraph((iUnitsImperial == 0) ? "mm" : "inches");
                row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Ref. Thickness");
                row.Cells[1].AddParagraph((RefThickness != null) ? RefThickness : string.Empty);
                row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Min. Thickness");
                row.Cells[1].AddParagraph((MinThickness != null) ? MinThickness : string.Empty);
                row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Max. Measurement");
                row.Cells[1].AddParagraph((MaxMeasurement != null) ? MaxMeasurement : string.Empty);
                row = Measurement_Item_Table.AddRow();
                row.Cells[0].AddParagraph("Min. Measurement");
                row.Cells[1].AddParagraph((MinMeasurement != null) ? MinMeasurement : string.Empty);

                if (iNumUserFields > 0)
                {
                    row = Measurement_Item_Table.AddRow();
                    row.Cells[0].AddParagraph("Number of User Fields");
                    row.Cells[1].AddParagraph(iNumUserFields.ToString());
                }


                row = Measurement_Item_Table.AddRow();
                row.Height = 60;
                row.VerticalAlignment = VerticalAlignment.Top;

                row.Cells[0].AddParagraph("Comments");
                row.Cells[1].AddParagraph((Notes != null) ? Notes : string.Empty);

                if (iNumUserFields > 0)
                {
                    row = Measurement_Item_Table.AddRow();
                    row.Cells[0].AddParagraph("User Field Entry");
                    row.Cells[1].AddParagraph((UserFieldEntry != null) ? UserFieldEntry : string.Empty);
                }

          
                NewSection.Add(Measurement_Item_Table);
                
            }
            catch (Exception e)
            {
                iRetVal = -1;
            }



            return iRetVal;

        }



        //! @brief Adds user field information to section for measurement group
        //! @param[in] int iNumUserFields The numbe of user fields for this measurement group
        //! @param[in] int iShowNames 0 = No user field names, 1 = show user field name next to UF value
        //! @param[in] String[] Names Array of names of the names of the user fields
        //! @param[in] String[] Values Array of user field Values
        //! @return 0 if successful, otherwise -1
        public int AddUserFields(int iNumUserFields, int iShowNames, 
	        String[] Names, 
	        String[] Values)
        {
            int iRetVal = 0;

            // Zero fields adds nothing, not even the heading. A negative count also adds no rows;
            // the heading and empty table are still built.
            if (iNumUserFields == 0)
                return iRetVal;

            try
            {



                // User fields go into the section of the most recent record, so AddGroupDetails
                // must be called first.
                Section section = reportDocument.LastSection;

                Paragraph paragraph = section.AddParagraph("User Fields");

                paragraph.Format.SpaceBefore = "0.2cm";
                paragraph.Format.SpaceAfter = "0.2cm";
                paragraph.Format.Font.Name = "Arial";
                paragraph.Format.Font.Size = Heading2FontSize;
                paragraph.Format.Font.Color = Colors.Blue;

                // Create a table
                Table table = new Table();
                table.Borders.Visible = true;
                table.Borders.Color = Colors.LightGray;
                table.Borders.Style = MigraDoc.DocumentObjectModel.BorderStyle.DashLargeGap;
                table.Format.Font.Name = ReportFont;

                // Define all columns in the table
                int iColumn2Size = Heading2FontSize;
                if (iShowNames == 1)
                {
                    Column column = table.AddColumn(Unit.FromCentimeter(4));
                    column.Format.Alignment = ParagraphAlignment.Left;
                    column.Format.Font.Bold = true;
                    iColumn2Size = 10;
                }

                Column columnlast = table.AddColumn(Unit.FromCentimeter(iColumn2Size));
                columnlast.Format.Alignment = ParagraphAlignment.Left;

                table.Format.Font.Size = UserFieldListFontSize;

                // Add fixed set of rows
                table.Rows.Height = Heading2FontSize;
                table.Rows.Alignment = RowAlignment.Left;
                table.Rows.VerticalAlignment = VerticalAlignment.Top;

                // Add row for headings
                Row row = table.AddRow();
                row.Format.Alignment = ParagraphAlignment.Left;
                row.HeadingFormat = true;
                row.Format.Font.Bold = true;

                int iColumn = 0;
                // Next Data element
                if (iShowNames == 1)
                {
                    row.Cells[iColumn++].AddParagraph("Name");
                }
                row.Cells[iColumn++].AddParagraph("Value");

                // Add data rows
                for (iColumn = 0; iColumn < iNumUserFields; iColumn++)
                {
                    row = table.AddRow();
                    row.Format.Font.Color = Colors.Black;

                    int iCol = 0;

                    if (iShowNames == 1)
                    {
                        // Both arrays must hold at least iNumUserFields entries. A short array
                        // throws, and the method returns -1.
                        row.Cells[iCol++].AddParagraph(Names[iColumn]);
                    }

                    row.Cells[iCol++].AddParagraph(Values[iColumn]);
                }

                //Add table to section
                section.Add(table);

            }
            catch (Exception e)
            {
                iRetVal = -1;

            }

            return iRetVal;
        }

        //! @brief Adds a dimensional measurement to a measurement table in the report.
        //! @param[in] Name string Measurement point name
        //! @param[in] Comments string Measurement point comments
        //! @param[in] Source string Measurement point source description
        //! @param[in] eLogSource int Origin of the log - @see  
	        //!  LOG_SOURCE_GAUGE : Logged from the gauge's log button;
	        //!	LOG_SOURCE_LOGBUT : Logged from the controlling PC's log button;
	        //!	LOG_SOURCE_CURSORS : Logged using the 2nd cursor data;
        //!  
        //! @param[in] eValueType int Thickness measurement type - @see
	        //! VALUE_TYPE_NULL : No measurement has been taken.
	        //!	VALUE_TYPE_VALID : A normal valid measurement.
	        //!	VALUE_TYPE_OBS : An over thickness measurement.
	        //! VALUE_TYPE_NOR : No reflection received for a measurement point
        //! 
        //! @param[in] eMPointType int MPOINT_TYPE_NORMAL : Normal measurement
	        //! MPOINT_TYPE_RADIAL : Radial measurement

        //! @param[in] eMPointSource int The origin of the magnitude of the measurement - @see
	        //! MPOINT_SOURCE_NORMAL : Normal source
	        //! MPOINT_SOURCE_BSCAN : B-Scan source
        //! 
        //! @param[in] iPointNum int The i'th Measurement point index
        //! @param[in] iRowNum int The row position of measurement within the 2D grid
        //! @param[in] iColumnNum int The column position of the measurement within the 2D grid
        //! @param[in] iRadialNum int The Radial number of the measurement
        //! @param[in] iUnitsImperial int UNITS_METRIC = 0, UNITS_IMPERIAL = 1 
        //! @param[in] iHasAScanGraph int 0 = No, 1 = Yes
        //! @param[in] iDeepCoatMode int Is radial measurement a deep coating mode
        //! @param[in] ProbeName string Measurement probe name
        //! @param[in] MeasureMode string Measurement mode description
	        //! MEASURE_MODE_NON : no measure mode 
	        //!	MEASURE_MODE_SE : Single Echo 
	        //!	MEASURE_MODE_EE : Echo-Echo 
	        //!	MEASURE_MODE_ME : Multi Echo 
	        //!	MEASURE_MODE_MAN : Manual echo measurement mode 
        //! 
        //! @param[in] ResolutionMode string Measurement point resolution description
        //! @param[in] Velocity  string Material velocity description
        //! @param[in] Thickness string Measurement point thickness description         
        //! @param[in] Ref string Reference thickness description         
        //! @param[in] Min string  Minimum thickness threshold
        //! @param[in] TempComp
        //! @param[in] timestamp Time stamp of measurement DateTime
        //! 
        //! @return 0 with success, -1 on error
        public int AddMeasurementPoint(
            String Name,
            String Comments,
            string Source,
            int eLogSource,
            int eValueType,
            int eMPointType,
            int eMPointSource,
            int iPointNum,
            int iRowNum,
            int iColumnNum,
            int iRadialNum,
            int iUnitsImperial,
            int iHasAScanGraph,
            int iDeepCoatMode,
            string ProbeName,
            string MeasureMode,
            string ResolutionMode,
            string Velocity,
            string Thickness,
            string Ref,
            string Min,
            string TempComp,
            string timestamp)
        {
            int iRetVal = 0;

            try
            {
                // Add table of measurements

                // Start measurement point name with r: for a radial point
                Row row;
                Cell cell;

                Section section = reportDocument.LastSection;


                // The heading and table are built only for the first point in a record; later
                // points add rows to the same table.
                if (firstMeasurementPointInGroup == 1)
                {
                    firstMeasurementPointInGroup = 0;

                    Paragraph paragraphMPoint = section.AddParagraph("Measurements");

                    paragraphMPoint.Format.SpaceBefore = "0.2cm";
                    paragraphMPoint.Format.SpaceAfter = "0.2cm";
                    paragraphMPoint.Format.Font.Name = "Arial";
                    paragraphMPoint.Format.Font.Size = Heading2FontSize;
                    paragraphMPoint.Format.Font.Color = Colors.Blue;

                    // Create a table for measurement point
                    MPointTable = new Table();
                    MPointTable.Borders.Visible = true;
                    MPointTable.Borders.Color = Colors.LightGray;
                    MPointTable.Borders.Style = MigraDoc.DocumentObjectModel.BorderStyle.DashLargeGap;
                    MPointTable.Format.Font.Name = MeasurementFont;

                    MPointTable.Format.Font.Size = MeasurementListFontSize;

                    // Define measurement point columns
                    // Row name
                    Column column = MPointTable.AddColumn(Unit.FromCentimeter(4));
                    column.Format.Alignment = ParagraphAlignment.Left;

                    // Thickness
                    column = MPointTable.AddColumn(Unit.FromCentimeter(1.4));
                    column.Format.Alignment = ParagraphAlignment.Right;
                    column.Format.Font.Bold = true;

                    // Time
                    column = MPointTable.AddColumn(Unit.FromCentimeter(1));
                    column.Format.Alignment = ParagraphAlignment.Center;

                    // Mode
                    column = MPointTable.AddColumn(Unit.FromCentimeter(1));
                    column.Format.Alignment = ParagraphAlignment.Center;

                    // Velocity
                    column = MPointTable.AddColumn(Unit.FromCentimeter(1.4));
                    column.Format.Alignment = ParagraphAlignment.Right;

                    // Ref
                    column = MPointTable.AddColumn(Unit.FromCentimeter(1.4));
                    column.Format.Alignment = ParagraphAlignment.Right;

                    // Min
                    column = MPointTable.AddColumn(Unit.FromCentimeter(1.4));
                    column.Format.Alignment = ParagraphAlignment.Right;

                    // Probe
                    column = MPointTable.AddColumn(Unit.FromCentimeter(1.4));
                    column.Format.Alignment = ParagraphAlignment.Center;

                    // Comments
                    column = MPointTable.AddColumn(Unit.FromCentimeter(6));
                    column.Format.Alignment = ParagraphAlignment.Left;

                    MPointTable.Rows.Height = Heading2FontSize;
                    MPointTable.Rows.Alignment = RowAlignment.Left;
                    MPointTable.Rows.VerticalAlignment = VerticalAlignment.Top;

                    // Add row for headings
                    row = MPointTable.AddRow();
                    row.Format.Alignment = ParagraphAlignment.Center;
                    row.HeadingFormat = true;
                    row.Format.Font.Bold = true;

                    cell = row.Cells[0];
                    cell.AddParagraph("Name");
                    cell = row.Cells[1];
                    cell.AddParagraph("Thickness");
                    cell = row.Cells[2];
                    cell.AddParagraph("Time");
                    cell = row.Cells[3];
                    cell.AddParagraph("Mode");
                    cell = row.Cells[4];
                    cell.AddParagraph("Velocity");
                    cell = row.Cells[5];
                    cell.AddParagraph("Ref.");
                    cell = row.Cells[6];
                    cell.AddParagraph("Min.");
                    cell = row.Cells[7];
                    cell.AddParagraph("Probe");
                    cell = row.Cells[8];
                    cell.AddParagraph("Comments");

                    section.Add(MPointTable);
                }

                // Set output color depending on Ref and min values
                double dRef, dMin, dThickness;
                // If any of the three strings fails to parse, all three become zero, and the row
                // keeps the black text.
                try
                {
                    dRef = Convert.ToDouble(Ref);
                    dMin = Convert.ToDouble(Min);
                    dThickness = Convert.ToDouble(Thickness);
                }
                catch (Exception e)
                {
                    dRef = 0.0;
                    dMin = 0.0;
                    dThickness = 0.0;
                }

                row = MPointTable.AddRow();
                row.Format.Font.Color = Colors.Black;

                // Below the minimum shows red, above the reference shows blue. A zero or negative
                // limit switches its own check off.
                if ((dMin > 0.0) && (dThickness < dMin))
                {
                    row.Format.Font.Color = Colors.Red;
                }

                // This is checked after the red test, so when both hold the row is blue.
                if ((dRef > 0.00) && (dThickness > dRef))
                {
                    row.Format.Font.Color = Colors.Blue;
                }


                // Next row data element
                cell = row.Cells[0];
                // Radial points are prefixed and indented to set them apart from normal points.
                if (iRadialNum > 0)
                {
                    cell.AddParagraph("r:" + Name);
                    cell.Format.LeftIndent = 5;
                }
                else
                {
                    cell.AddParagraph((Name != null) ? Name : string.Empty);
                }
                // Next Data element
                cell = row.Cells[1];

                // Over-thickness and no-reflection readings show a code instead of the thickness
                // value.
                switch (eValueType)
				{
					case (int) PDFReport.VALUE_TYPE_ENUM.VALUE_TYPE_OBS:
						cell.AddParagraph("Obs");
						break;
					case (int) PDFReport.VALUE_TYPE_ENUM.VALUE_TYPE_NOR:
						cell.AddParagraph("NoR");
						break;
					default:							
						cell.AddParagraph((Thickness != null) ? Thickness : string.Empty);
						break;
				}
                // Next Data element
                cell = row.Cells[2];
                cell.AddParagraph((timestamp != null) ? timestamp : string.Empty);

                // Next Data element
                cell = row.Cells[3];
                cell.AddParagraph((MeasureMode != null) ? MeasureMode : string.Empty);
                // Next Data element
                cell = row.Cells[4];
                cell.AddParagraph((Velocity != null) ? Velocity : string.Empty);
                // Next Data element
                cell = row.Cells[5];
                cell.AddParagraph((Ref != null) ? Ref : string.Empty);
                // Next Data element
                cell = row.Cells[6];
                cell.AddParagraph((Min != null) ? Min : string.Empty);
                // Next Data element
                cell = row.Cells[7];
                cell.AddParagraph((ProbeName != null) ? ProbeName : string.Empty);
                // Next Data element
                cell = row.Cells[8];
                cell.AddParagraph((Comments != null) ? Comments : string.Empty);
            }
            catch (Exception e)
            {
                iRetVal = -1;

            }

            return iRetVal;
        }


        //! @brief Creates new AScan group
        //!
        //!  @param[in] string Name Name of new A-Scan Group
        //!  @return 0 with success, -1 on error
        public int CreateNewAScanGroup(String Name)
        {
            int iRetVal = 0;
            // Graph pages are drawn straight onto the rendered PDF, so CreateGraphSection must run
            // first.
            if (iGraphSectionCreated == 0)
                return -1;

            try
            {
                PdfPage newpage;
                // A new landscape page opens each group; the next graph is drawn onto it.
                newpage = pdfRenderer.PdfDocument.Pages.Add();
                newpage.Orientation = PageOrientation.Landscape;
                XGraphics gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(newpage);

                // Add a header
                XFont xfont = new XFont(ReportFont, Heading1FontSize, XFontStyleEx.Regular);
                gfx.DrawString("A-Scan Graphs for Record '" + Name + "'", xfont, XBrushes.Blue,
                    new XRect(20, 30, newpage.Width - 200, 0), XStringFormats.Default);

                // Dispose of page graphics after adding text or other elements

                gfx.Dispose();

                // reset the count for a new group of AScan images.
                iAScanGraphDrawnCount = 0;
                
            }
            catch (Exception e)
            {
                iRetVal = -1;
            }

            return iRetVal;
        }

        //! @brief Creates a new BScan group
        //! @param[in] string Name of group
        //!
        //!  @return 0 with success, -1 on error
        public int CreateNewBScanGroup(String Name)
        {
            int iRetVal = 0;

            if (iGraphSectionCreated == 0)
                return -1;

            try
            {
                PdfPage newpage;
                newpage = pdfRenderer.PdfDocument.Pages.Add();
                newpage.Orientation = PageOrientation.Landscape;
                XGraphics gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(newpage);

                // Add a header
                XFont xfont = new XFont(ReportFont, Heading1FontSize, XFontStyleEx.Regular);
                gfx.DrawString("B-Scan Graphs", xfont, XBrushes.Blue,
                    new XRect(20, 30, newpage.Width - 200, 0), XStringFormats.Default);

                // Dispose of page graphics after adding text or other elements

                gfx.Dispose();

                // reset the count for a new group of BScan images.
                iBScanGraphDrawnCount = 0;
                
            }
            catch (Exception e)
            {

                iRetVal = -1;
            }

            return iRetVal;

        }

        // Call when adding an A-scan graph or B-Scan graph, the first time
        //! @brief Creates Graph section
        //!    
        //! @return 0 where successful, -1 on error
        public int CreateGraphSection()
        {
            int iRetVal = 0;

            // A second call returns -1, so the document is rendered only once. Content added after
            // this is not in the PDF.
            if (iGraphSectionCreated == 1)
                return -1;


            try
            {
                // Render the document so that graph pages can be appended

                pdfRenderer = new PdfDocumentRenderer();
                pdfRenderer.Document = reportDocument;
                // Rendering turns the MigraDoc content into PDF pages so that graphs can be drawn
                // after them.
                pdfRenderer.RenderDocument();

                iGraphSectionCreated = 1; // flag created
            }

            catch (Exception e)
            {
                iRetVal = -1;
            }


            return iRetVal;

        }

        /// <summary>
        /// Adds an A-Scan graph; the graph section must have been created
        /// </summary>
        /// <param name="Name">Measurement point name</param>
        /// <param name="XRange"> Time range in seconds</param>
        /// <param name="iIsImperialUnits">Imperial units flag</param>
        /// <param name="iYValues">Array of graph points</param>
        /// <param name="echoPointsX">Echo points</param>
        /// <returns>0 with success, otherwise -1</returns>
        public int AddAScanGraph(String Name, double XRange, int iIsImperialUnits, 
        	int[] iYValues,
	        double[] echoPointsX)
        {
            int iRetVal = 0;
            if (iGraphSectionCreated == 0)
                return -1;

            try
            {
                // The sample count is taken from the array, so a null array throws here and the
                // method returns -1.
                DrawAScan(pdfRenderer.PdfDocument, 1, Name, XRange, iIsImperialUnits, iYValues.Length, iYValues, echoPointsX);

            }
            catch (Exception e)
            {
                iRetVal = -1;
            }

            return iRetVal;
        }

        //! @brief Adds B-Scan graph
        //! 
        //!  The graph section must have been created
        //! @param[in] Name string Measuremeht group name
        //! @param[in] XRangeTime double Graphs X-Axis range in seconds
        //! @param[in] XRangeDistance double Graphs X-Axis distance range, 0 for none
        //! @param[in] YRange double Graphs Y axis range, thickness
        //! @param[in]  int iIsImperialUnits
        //! @param[in] iYValues double[] Array of graph points
        //! 
        //! @return 0 with success, -1 on error

        public int AddBScanGraph(string Name, double XRangeTime, double XRangeDistance, double YRange,
        int iIsImperialUnits, double[] iYValues)
        {
            int iRetVal = 0;
            if (iGraphSectionCreated == 0)
                return -1;

            try
            {
                DrawBScan(pdfRenderer.PdfDocument, 1, Name, XRangeTime, XRangeDistance, YRange,iIsImperialUnits, iYValues.Length, iYValues);

            }
            catch (Exception e)
            {
                iRetVal = -1;
            }

            return iRetVal;

        }

        //! @brief Writes file containing MigraDoc document
        //! 
        //! Writes to filename, recommended extension is ".pdf"
        //! 
        //! @param[in] filename
        //! @param[in] iViewReport Non-zero to open the file in a viewer
        //!
        //! @return 0 with success, -1 on error
        public int GenerateFile(string filename, int iViewReport)
        {

            int iRetVal = 0;

            // Format on data
            try
            {

                // Create the renderer if no graph section has created it
                if (pdfRenderer == null)
                {
                    pdfRenderer = new PdfDocumentRenderer();
                    pdfRenderer.Document = reportDocument;
                    pdfRenderer.RenderDocument();
                }

                // Save the document...
                pdfRenderer.PdfDocument.Save(filename);
                // ...and start a viewer
                if (iViewReport != 0)
                    Process.Start(filename);

                iRetVal = 0;
            }
            catch (Exception e)
            {
                iRetVal = -1;
            }



            return iRetVal;
        }

        //! @brief Adds the Page of page number to header/footer
        //!
        //!  @param[in] Document object
        //!  @param[in] The document page number at which it should start
        //!
        //!  @return 0 with success, -1 on error
        int AddPageNumbers(Document doc, int startPage)
        {
            int iRetVal = 0;
            try
            {
                // Add a section
                Section section = doc.AddSection();

                // Add a page number on even and odd pages
                section.PageSetup.OddAndEvenPagesHeaderFooter = true;

                // Maybe start numbering on some non-zero value
                section.PageSetup.StartingNumber = startPage;

                // Create a paragraph for the page number and center it
                Paragraph paragraph = new Paragraph();
                paragraph.Format.Alignment = ParagraphAlignment.Center;
                // The page field is set when the page is drawn, so the copy for even pages shows
                // its own number.
                paragraph.AddPageField();

                // Add paragraph to footer for odd and even pages
                section.Footers.Primary.Add(paragraph);
                section.Footers.EvenPage.Add(paragraph.Clone());

                iRetVal = 0;
            }
            catch (Exception e)
            {
                iRetVal = -1;
            }

            return iRetVal;
        }

        //! @brief Defines the document default style for fonts etc.
        //!
        //!  @return 0 with success, else -1
        int DefineStyles(Document doc)
        {
            int iRetVal = 0;
            try
            {
                // Create a new style called TOC based on style Normal
                Style style = doc.Styles.AddStyle("TOC", "Normal");
                style.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right, TabLeader.Dots);
                style.ParagraphFormat.Font.Color = Colors.Blue;
                style.ParagraphFormat.Font.Name = ReportFont;
                iRetVal = 0;
            }
            catch (Exception e)
            {
                iRetVal = -1;
            }

            return iRetVal;
        }

        
        /// <summary>
        /// Adds the cover page with title, report number and the date the document is rendered.
        /// </summary>
        int CreateCoverSheet(Document doc, String Title, String SurveyName)
        {
            int iRetVal = 0;
            
            try
            {

                // Add a section to the document
                Section section = doc.AddSection();

                // Main Title
                Paragraph paragraph = section.AddParagraph("Thickness Measurement Survey");
                paragraph.Format.Font.Name = ReportFont;
                paragraph.Format.Font.Bold = true;
                paragraph.Format.Font.Size = "20";
                paragraph.Format.SpaceBefore = "2cm";
                paragraph.Format.Alignment = ParagraphAlignment.Center;

                // Sub Title
                Paragraph paragraph2 = section.AddParagraph(string.Format("Title : {0}", Title != null ? Title : string.Empty));
                paragraph2.Format.Font.Name = ReportFont;
                paragraph2.Format.Font.Bold = false;
                paragraph2.Format.Font.Size = "20";
                paragraph2.Format.SpaceBefore = "1cm";
                paragraph2.Format.Alignment = ParagraphAlignment.Center;

                // Survey Name
                Paragraph paragraph3 = section.AddParagraph(string.Format("Report No. : {0}", SurveyName != null ? SurveyName : string.Empty));
                paragraph3.Format.Font.Name = ReportFont;
                paragraph3.Format.Font.Bold = false;
                paragraph3.Format.Font.Size = "20";
                paragraph3.Format.SpaceBefore = "1cm";
                paragraph3.Format.Alignment = ParagraphAlignment.Center;

                // Date 
                Paragraph paragraph4 = section.AddParagraph("Date created: ");
                paragraph4.Format.Font.Name = ReportFont;
                paragraph4.Format.Font.Size = "10";
                // Pushes the footer text towards the bottom of the portrait page.
                paragraph4.Format.SpaceBefore = "16.5cm";
                paragraph4.AddDateField();

                // Information
                Paragraph paragraph5 = section.AddParagraph("This report was generated by Oblelin Instruments DalnoBex v5");
                paragraph5.Format.Font.Name = ReportFont;
                paragraph5.Format.Font.Size = "10";
                paragraph5.Format.SpaceBefore = "0.5cm";

                // Report Engine Version
                Paragraph paragraph6 = section.AddParagraph(string.Format("Report Engine Version {0}", versionNumber));
                paragraph6.Format.Font.Name = ReportFont;
                paragraph6.Format.Font.Size = "8";
                paragraph6.Format.SpaceBefore = "0.25cm";

                iRetVal = 0;
            }
            catch (Exception e)
            {
                iRetVal = -1;
            }

            return iRetVal;
        }

        /// <summary>
        /// Links point at the bookmarks that AddSurveyDetails and AddGroupDetails set.
        /// </summary>
        int CreateContentsPage(Document doc)
        {
            int iRetVal = 0;
            try
            {
                Section section = doc.AddSection();

                Paragraph paragraph = section.AddParagraph("Table of Contents");
                paragraph.Format.Font.Name = ReportFont;
                paragraph.Format.Font.Size = Heading2FontSize;
                paragraph.Format.Font.Bold = true;
                paragraph.Format.SpaceAfter = 24;
                paragraph.Format.OutlineLevel = OutlineLevel.Level1;

                paragraph = section.AddParagraph();
                paragraph.Style = "TOC";
                Hyperlink hyperlink = paragraph.AddHyperlink("SurveyDetails");
                hyperlink.AddText("Survey Details\t");
                hyperlink.AddPageRefField("SurveyDetails");

                paragraph = section.AddParagraph();
                paragraph.Style = "TOC";
                hyperlink = paragraph.AddHyperlink("SurveyRecords");
                hyperlink.AddText("Survey Records\t");
                hyperlink.AddPageRefField("SurveyRecords");
                iRetVal = 0;

            }
            catch (Exception e)
            {
                iRetVal = -1;
            }

            return iRetVal;
        }

        /// <summary>
        /// Draws A-Scan onto PDF doument
        /// </summary>
        /// <param name="pdfDocument">PDF document</param>
        /// <param name="startPage">Page on which to start</param>
        /// <param name="MPointName">Measurement point name</param>
        /// <param name="XRange">X axis range in seconds</param>
        /// <param name="iIsImperialUnits">Imperial units flag</param>
        /// <param name="NumAScanPoints">Number of graph points</param>
        /// <param name="AScanData">Array of points for graph</param>
        /// <param name="EchoPoints">Array of echo point for graph</param>
        void DrawAScan(PdfDocument pdfDocument, int startPage, string MPointName, double XRange,
        	int iIsImperialUnits, 
        	int NumAScanPoints, 
        	int[] AScanData, 
	        double[] EchoPoints)
        {
            XGraphics gfx = null;
            try
            {
                int i;
                // Graphs always go on the last page, which is the page opened by the group call or
                // by overflow.
                gfx = XGraphics.FromPdfPage(pdfDocument.Pages[pdfDocument.PageCount - 1]);

                // Once a page holds 12 graphs, the next graph starts a fresh landscape page and
                // the slot count goes back to zero.
                if (iAScanGraphDrawnCount == iNumAScansPerPage)
                {
                    PdfPage newpage;
                    newpage = pdfDocument.AddPage();
                    newpage.Orientation = PageOrientation.Landscape;
                    gfx.Dispose();
                    gfx = XGraphics.FromPdfPage(newpage);
                    iAScanGraphDrawnCount = 0;
                }

                // start new graphics in new block

                DrawAScanChartBorder(gfx, iAScanGraphDrawnCount, MPointName);

                XBrush brush;

                XPen pen = new XPen(XColors.Black, 0.2);
                XPoint[] AScanPoints = new XPoint[AScanWidth];

                // Ratio of input samples to drawn columns; 330 samples over the 165 point width
                // gives 2.0, so every second sample is plotted. Fewer samples than the width gives
                // a ratio below one and repeats samples.
                double xSampleSkip = NumAScanPoints / (double)AScanWidth;

                double dSamplePos = 0.0;
                // Maps a sample value of 0..255 onto the 110 point graph height, so 255 draws at
                // the top edge and 0 on the baseline.
                double yPointScaleFactor = AScanHeight / 255.0;

                int iPointIndex = 0;

                for (i = 0; i < AScanWidth; i++)
                {
                    // Rounds the running sample position to the nearest index. With 330 samples
                    // the last column reads index 328, so the index stays inside the array
                    // whenever there are at least as many samples as columns.
                    iPointIndex = (int)(dSamplePos + 0.5);
                    // Y is measured down from the top of the plot area after the translate in
                    // DrawAScanChartBorder, so a larger value is subtracted from the height to
                    // draw higher.
                    AScanPoints[i] = new XPoint(i, AScanHeight - yPointScaleFactor*AScanData[iPointIndex]);
                    dSamplePos = dSamplePos + xSampleSkip;
                }

                gfx.DrawLines(pen, AScanPoints);
                // draw echo markers.
                double xscale = AScanWidth / XRange;
                brush = XBrushes.Black;

                XPoint[] EchoMarkerPoints = new XPoint[3];
                EchoMarkerPoints[0] = new XPoint();
                EchoMarkerPoints[1] = new XPoint();
                EchoMarkerPoints[2] = new XPoint();

                foreach (double echoPoint in EchoPoints)
                {
                    // Zero and negative echo times are treated as unused slots and get no marker.
                    if (echoPoint > 0)
                    {
                        // Each marker is a small triangle with its tip on the baseline and its
                        // base 5 points below it, 4 points wide.
                        EchoMarkerPoints[0].X = (int)(xscale * echoPoint);
                        EchoMarkerPoints[0].Y = AScanHeight;
                        EchoMarkerPoints[1].X = EchoMarkerPoints[0].X - 2;
                        EchoMarkerPoints[1].Y = EchoMarkerPoints[0].Y + AScanEchoMarkerHeight;
                        EchoMarkerPoints[2].X = EchoMarkerPoints[0].X + 2;
                        EchoMarkerPoints[2].Y = EchoMarkerPoints[0].Y + AScanEchoMarkerHeight;


                        gfx.DrawPolygon(brush, EchoMarkerPoints, XFillMode.Alternate );

                    }
                }

                // Draw time axis text
                XFont AxisTextfont = new XFont(ReportFont, AScanAxisTextSize, XFontStyleEx.Regular);
                brush = XBrushes.Black;

                // Six labels mark the five major divisions, stepping 33 points apart, which is 165
                // / 5.
                for (i = 0; i <= AScanNumXMajorDivs; i++)
                {
                    string strAxisText = ((XRange / AScanNumXMajorDivs * i)).ToString();
                    XSize textSize = gfx.MeasureString(strAxisText, AxisTextfont);
                    gfx.DrawString(strAxisText, AxisTextfont, brush,
            new XPoint(AScanWidth / AScanNumXMajorDivs * i - textSize.Width / 2, AScanHeight + AScanYGridExtendBelow + textSize.Height), XStringFormats.Default);

                }


                // Undoes the Save and translate made in DrawAScanChartBorder before the graphics
                // object is disposed.
                RestoreGraphics(gfx);
                // Dispose of page graphics after adding text or other elements
                gfx.Dispose();
                // The count moves on only after a graph is drawn in full, so a graph that throws
                // does not use up a slot.
                iAScanGraphDrawnCount++;
            }

            catch (Exception e)
            {
                // The page's graphics are released so that later graphs can draw on it, and the
                // caller returns -1.
                if (gfx != null)
                    gfx.Dispose();
                throw;
            }
        }

        void DrawBScan(PdfDocument pdfDocument, int startPage, string BScanName, double XRangeTime, double XRangeDistance, double YRange,
        int iIsImperialUnits, int NumBScanPoints, double[] BScanData)
        {
            XGraphics gfx = null;
            try
            {
                int i;

                gfx = XGraphics.FromPdfPage(pdfDocument.Pages[pdfDocument.PageCount - 1]);

                if (iBScanGraphDrawnCount == iNumBScansPerPage)
                {
                    PdfPage newpage;
                    newpage = pdfDocument.AddPage();
                    newpage.Orientation = PageOrientation.Landscape;
                    gfx.Dispose();
                    gfx = XGraphics.FromPdfPage(newpage);
                    iBScanGraphDrawnCount = 0;

                }

                DrawBScanChartBorder(gfx, iBScanGraphDrawnCount);

                XPen pen = new XPen(XColors.Black, 0.1);
                XBrush brush;

                brush = new XSolidBrush(XColors.Black);

                // Points per thickness unit on the Y axis; YRange 20 gives 10 points per unit. A
                // zero YRange gives an infinite scale, and the pixel value is then clamped.
                double yPointScaleFactor = BScanHeight / YRange;
                double YPixelPos;
                XSize size;
                XPoint point;

                // With more samples than points of width, each one-point column shows the largest
                // sample among those that fall on it.
                if (NumBScanPoints > BScanWidth)
                {

                    int DataCounter = 1;

                    double dDrawXPos, dDataSkip;
                    dDrawXPos = 0.0;
                    // Columns per sample, below one on this branch; 2000 samples over a 700 point
                    // width gives 0.35.
                    dDataSkip = (double)BScanWidth / NumBScanPoints;

                    double dMinData, dMaxData;

                    dMinData = 1000000;
                    dMaxData = 0.0;


                    for (i = 0; i < NumBScanPoints; i++)
                    {
                        // Find min and max values between graph x
                        if (BScanData[i] < dMinData)
                            dMinData = BScanData[i];
                        if (BScanData[i] > dMaxData)
                            dMaxData = BScanData[i];

                        // A column is drawn once the running position reaches the next whole
                        // column. Samples left after the last column is drawn are not shown.
                        if ((int)(dDrawXPos + 0.5) >= (DataCounter))
                        {

                            // Draw graph data at current Graph x position
                            YPixelPos = BScanHeight - yPointScaleFactor * dMaxData;

                            // Clamps the bar so values above YRange or below zero stay inside the
                            // plot area.
                            if (YPixelPos < 0)
                                YPixelPos = 0;
                            if (YPixelPos > BScanHeight)
                                YPixelPos = BScanHeight;

                            // Draw rectangle
                            gfx.DrawRectangle(pen, 
		                        brush,
		                        DataCounter-1, 
		                        YPixelPos, 
		                        1, 
		                        BScanHeight - YPixelPos);
                            
                                
                            // Reset the min/max values
                            dMinData = 1000000;
                            dMaxData = 0.0;
                                
                            // Move to next x graph position
                            DataCounter++;

                        }

                        dDrawXPos = dDrawXPos + dDataSkip;


                    }
                }
                else
                {
                    // Graph points to be draw is less than the graph width

                    int iDrawXposold, iDataCounter;

                    double dDrawXpos, dDataSkip;

                    iDrawXposold = 0;
                    dDrawXpos = 0.0;
                    iDataCounter = 0;

                    // Samples per column on this branch, at most one, so each sample is stretched
                    // over one or more columns.
                    dDataSkip = (double)NumBScanPoints / BScanWidth;

                    for (i = 0; i < BScanWidth; i++)
                    {
                        // A sample's bar is drawn at its last column, where the next column rounds
                        // to a later sample, or where the plot ends.
                        if ((int)(dDrawXpos + dDataSkip + 0.5) > iDataCounter || i == BScanWidth - 1)
                        {
                            // dont go outside of array
                            iDataCounter = (iDataCounter >= NumBScanPoints) ? NumBScanPoints - 1 : iDataCounter;

                            YPixelPos = BScanHeight - yPointScaleFactor * BScanData[iDataCounter] ;

                            if (YPixelPos < 0)
                                YPixelPos = 0;
                            if (YPixelPos > BScanHeight)
                                YPixelPos = BScanHeight;

                            // The bar runs from the sample's first column to the current one.
                            gfx.DrawRectangle(pen, 
                                brush, 
                                iDrawXposold, 
                                YPixelPos, 
                                i - iDrawXposold + 1, 
                                BScanHeight - YPixelPos);

                           
                            iDrawXposold = i + 1;
                            iDataCounter++;
                        
                        }
                        dDrawXpos = dDrawXpos + dDataSkip;
                    }



                }

                XFont AxisTextfont = new XFont(ReportFont, BScanAxisTextSize, XFontStyleEx.Regular);
                brush = XBrushes.Black;

                for (i = 0; i <= BScanNumXMajorDivs; i++)
                {
                    string strAxisText = (XRangeTime / BScanNumXMajorDivs * i).ToString();
                    size = gfx.MeasureString(strAxisText, AxisTextfont);
                    // Integer division. A 700 point width gives 140 point steps for the six
                    // labels.
                    point = new XPoint(BScanWidth / BScanNumXMajorDivs * i - size.Width / 2, BScanHeight + size.Height);
                    gfx.DrawString(strAxisText, AxisTextfont, brush, point, XStringFormats.Default);

                }

                // Draw distance axis
                if (XRangeDistance > 0)
                {
                    for (i = 0; i <= BScanNumXMajorDivs; i++)
                    {
                        string strAxisText = (XRangeDistance / BScanNumXMajorDivs * i).ToString();
                        size = gfx.MeasureString(strAxisText, AxisTextfont);
                        point = new XPoint(BScanWidth / BScanNumXMajorDivs * i - size.Width / 2, -2);
                        gfx.DrawString(strAxisText, AxisTextfont, brush, point, XStringFormats.Default);

                    }
                }

                brush = XBrushes.Black;

                for (i = 0; i <= BScanNumYMajorDivs; i++)
                {
                    string strAxisText = (YRange - YRange / BScanNumYMajorDivs * i).ToString();
                    size = gfx.MeasureString(strAxisText, AxisTextfont);
                    // Labels are spaced 40 points apart, which is 200 / 5, and run from YRange at
                    // the top down to zero at the bottom.
                    point = new XPoint(-25, BScanHeight / BScanNumYMajorDivs * i + size.Height/2);
                    gfx.DrawString(strAxisText, AxisTextfont, brush, point, XStringFormats.Default);

                }


                // Draw time axis title
                string strTextValue = "Time (s)";
                AxisTextfont = new XFont(ReportFont, BScanAxisTextSize, XFontStyleEx.Regular);
                size = gfx.MeasureString(strTextValue, AxisTextfont);
                point = new XPoint(BScanWidth / BScanNumXMajorDivs / 2 - size.Width / 2, BScanHeight + size.Height);
                gfx.DrawString(strTextValue, AxisTextfont, XBrushes.Navy, point, XStringFormats.TopLeft);

                // Draw distance axis title
                if (XRangeDistance > 0)
                {
                    strTextValue = "Distance";
                    AxisTextfont = new XFont(ReportFont, BScanAxisTextSize, XFontStyleEx.Regular);
                    size = gfx.MeasureString(strTextValue, AxisTextfont);
                    point = new XPoint(BScanWidth / BScanNumXMajorDivs / 2 - size.Width / 2, 0 - 2*size.Height);
                    gfx.DrawString(strTextValue, AxisTextfont, XBrushes.Navy, point, XStringFormats.TopLeft);

                }


                // Draw BScan Name
                XFont NameAxisTextfont = new XFont(ReportFont, BScanNameFontSize, XFontStyleEx.Regular);
                // Places the name above the plot, clear of the distance labels and title.
                point = new XPoint(0, 0-(NameAxisTextfont.Height + 2*AxisTextfont.Height));
                gfx.DrawString(BScanName, NameAxisTextfont, XBrushes.Navy, point, XStringFormats.TopLeft);


                RestoreGraphics(gfx);
                // Dispose of page graphics after adding text or other elements
                gfx.Dispose();
                iBScanGraphDrawnCount++;
            }

            catch (Exception e)
            {
                // The page's graphics are released so that later graphs can draw on it, and the
                // caller returns -1.
                if (gfx != null)
                    gfx.Dispose();
                throw;
            }

        }

        void RestoreGraphics(XGraphics gfx)
        {
            gfx.Restore();
        }

        void DrawAScanChartBorder(XGraphics gfx, int number, String title)
        {
            XRect rct_outerBorder = new XRect(0, 0, AScanWidth + AScanXMargin * 2, AScanHeight + AScanYMargin * 2);

            int row = 0, col = 0;
            // Slot number to grid position, four graphs per row; slot 5 gives row 1, column 1,
            // placed at x 222 and y 220. Twelve slots fill three rows.
            row = Math.DivRem(number, 4, out col);

            int x_offset = AScanXLeft + col*185;
            int y_offset = AScanYTop + row*150;

            rct_outerBorder.X = x_offset;
            rct_outerBorder.Y = y_offset;

            // Shrinking the rectangle by the margins on every side leaves a plot area of exactly
            // 165 by 110, the same size as the sample grid.
            rct_outerBorder.Inflate(-AScanXMargin, -AScanYMargin);
            XPen pen = new XPen(XColors.Black, 0.5);
            gfx.DrawRectangle(pen, new XSolidBrush(XColors.White), rct_outerBorder);

            /* Draws the internal grid */
            var grid_pen = new XPen(XColors.LightGray, 0.2)
            {
                DashStyle = XDashStyle.Dash
            };

            int i;

            for (i = 1; i < AScanNumYMajorDivs; i++)
                gfx.DrawLine(grid_pen,
                    rct_outerBorder.X,
                    rct_outerBorder.Y + rct_outerBorder.Height / AScanNumYMajorDivs * i,
                    rct_outerBorder.X + rct_outerBorder.Width,
                    rct_outerBorder.Y + rct_outerBorder.Height / AScanNumYMajorDivs * i
                    );

            for (i = 1; i < AScanNumXMajorDivs; i++)
                gfx.DrawLine(grid_pen,
                    rct_outerBorder.X + rct_outerBorder.Width / AScanNumXMajorDivs * i,
                    rct_outerBorder.Y,
                    rct_outerBorder.X + rct_outerBorder.Width / AScanNumXMajorDivs * i,
                    rct_outerBorder.Y + rct_outerBorder.Height + AScanYGridExtendBelow
                );

            XFont xfont = new XFont(ReportFont, AScanNameFontSize, XFontStyleEx.Regular);
            gfx.DrawString(title, xfont, XBrushes.Navy, rct_outerBorder, XStringFormats.TopLeft);

            // The saved state is restored by RestoreGraphics; after the translate, the origin is
            // the top-left corner of the plot area.
            gfx.Save();
            gfx.TranslateTransform(rct_outerBorder.X, rct_outerBorder.Y);
        }

        void DrawBScanChartBorder(XGraphics gfx, int number)
        {

            // With the 30 point inset the plot area is BScanWidth wide and BScanHeight tall.
            XRect rct_outerBorder = new XRect(0, 0, BScanWidth + AScanYMargin, BScanHeight + BScanYMargin*2);
            int col = 0, rem = 0;
            // Only the remainder is used, and column stays zero, so the two B-scans on a page
            // stack vertically 260 points apart.
            Math.DivRem(number, 2, out rem);

            int x_offset = BScanXLeft + col*(BScanWidth + AScanYMargin);
            int y_offset = BScanYTop + rem * 260;

            rct_outerBorder.X = x_offset;
            rct_outerBorder.Y = y_offset;


            rct_outerBorder.Inflate(-AScanXMargin, -BScanYMargin);
            var pen = new XPen(XColors.Black, 0.5);
            gfx.DrawRectangle(pen, new XSolidBrush(XColors.White), rct_outerBorder);

            /* Draw grid */
            var grid_pen = new XPen(XColors.LightGray, 0.2)
            {
                DashStyle = XDashStyle.Dash
            };

            int i;

            for (i = 1; i < BScanNumYMajorDivs; i++)
                gfx.DrawLine(grid_pen,
                    rct_outerBorder.X,
                    rct_outerBorder.Y + rct_outerBorder.Height / BScanNumYMajorDivs * i,
                    rct_outerBorder.X + rct_outerBorder.Width,
                    rct_outerBorder.Y + rct_outerBorder.Height / BScanNumYMajorDivs * i
                    );

            for (i = 1; i < BScanNumXMajorDivs; i++)
                gfx.DrawLine(grid_pen,
                    rct_outerBorder.X + rct_outerBorder.Width / BScanNumXMajorDivs * i,
                    rct_outerBorder.Y,
                    rct_outerBorder.X + rct_outerBorder.Width / BScanNumXMajorDivs * i,
                    rct_outerBorder.Y + rct_outerBorder.Height + AScanYGridExtendBelow
                );

            gfx.Save();
            gfx.TranslateTransform(rct_outerBorder.X, rct_outerBorder.Y);



        }



    }


}

namespace ReportGen
{
    public partial class PDFReport
    {
        /// <summary>
        /// Always returns zero; nothing in this class reads the value.
        /// </summary>
        int _template()
        {
            return 0;
        }
    }
}

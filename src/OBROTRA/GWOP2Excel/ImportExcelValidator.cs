/*
 * Collects the outcome of an Excel import: the number of imported rows, cancel and
 * unexpected-error flags with a message, and errors and warnings tagged with row and column.
 */
using System.Collections.Generic;

namespace GWOP2Excel
{
    public class ImportExcelMessage
    {
        public int Row { get; set; }
        public int Column { get; set; }
        public string Text { get; set; }
    }

    public class ImportExcelValidator
    {
        public int ZaimportowanePozycje { get; set; }
        public bool Cancelled { get; set; }
        public bool UnexpectedError { get; set; }
        public string ErrorMessage { get; set; }
        public List<ImportExcelMessage> errorList = new List<ImportExcelMessage>();
        public List<ImportExcelMessage> warningList = new List<ImportExcelMessage>();

        /// <summary>
        /// Appends without checking for duplicates, so the list keeps every call in call order.
        /// </summary>
        public void AddError(int row, int column, string text)
        {
            errorList.Add(new ImportExcelMessage { Row = row, Column = column, Text = text });
        }

        public void AddWarning(int row, int column, string text)
        {
            warningList.Add(new ImportExcelMessage { Row = row, Column = column, Text = text });
        }
    }
}

/*
 * Moves the data of a CWniosek application between its object model and Excel workbooks. Each
 * export method starts its own Excel instance through COM interop and switches the thread culture
 * to en-US, restoring it on every exit path. It then either creates a workbook or opens a template
 * found by NazwaSzablonu in the Template folder beside the assembly, and fills cells through
 * per-item helpers that share a row cursor passed by ref before saving to the target file and
 * quitting Excel. Import methods read one sheet of an .xls file through the Jet OLE DB provider,
 * prefixing a constant column so the same 1-based column constants address both sheet columns and
 * DataTable columns. They then rebuild the document list on the CWniosek, reporting problems
 * through an ImportExcelValidator or message boxes.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using GWOPObj;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using GWOPConversion;
using OMDictionaries;
using OMUtils;
using System.Data.OleDb;
using System.Data;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace GWOP2Excel
{
    /// <summary>
    /// Holds no state apart from the static column layouts. LoadFileAsync is the only instance
    /// member, so an instance is needed only to wire that method up as a BackgroundWorker DoWork
    /// handler.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Column numbers on the generated TAB 1A sheet are 1-based, as Excel cells are, so 1 is
        /// column A. After the period column come K, M and Ogółem triples for started, finished,
        /// interrupted and continuing counts.
        /// </summary>
        static int ZAL_1A_KOLUMNA_OKRES = 1;
        static int ZAL_1A_KOLUMNA_ROZP_K = 2;
        static int ZAL_1A_KOLUMNA_ROZP_M = 3;
        static int ZAL_1A_KOLUMNA_ROZP_O = 4;
        static int ZAL_1A_KOLUMNA_ZAK_K = 5;
        static int ZAL_1A_KOLUMNA_ZAK_M = 6;
        static int ZAL_1A_KOLUMNA_ZAK_O = 7;
        static int ZAL_1A_KOLUMNA_PRZER_K = 8;
        static int ZAL_1A_KOLUMNA_PRZER_M = 9;
        static int ZAL_1A_KOLUMNA_PRZER_O = 10;
        static int ZAL_1A_KOLUMNA_KONT_K = 11;
        static int ZAL_1A_KOLUMNA_KONT_M = 12;
        static int ZAL_1A_KOLUMNA_KONT_O = 13;

        /// <summary>
        /// TAB 1B uses the same scheme, with two extra triples (POW1, POW2) inserted after the
        /// started triple. This pushes the finished triple to columns 11–13 and the continuing
        /// triple to 17–19.
        /// </summary>
        static int ZAL_1B_KOLUMNA_OKRES = 1;
        static int ZAL_1B_KOLUMNA_ROZP_K = 2;
        static int ZAL_1B_KOLUMNA_ROZP_M = 3;
        static int ZAL_1B_KOLUMNA_ROZP_O = 4;
        static int ZAL_1B_KOLUMNA_POW1_K = 5;
        static int ZAL_1B_KOLUMNA_POW1_M = 6;
        static int ZAL_1B_KOLUMNA_POW1_O = 7;
        static int ZAL_1B_KOLUMNA_POW2_K = 8;
        static int ZAL_1B_KOLUMNA_POW2_M = 9;
        static int ZAL_1B_KOLUMNA_POW2_O = 10;
        static int ZAL_1B_KOLUMNA_ZAK_K = 11;
        static int ZAL_1B_KOLUMNA_ZAK_M = 12;
        static int ZAL_1B_KOLUMNA_ZAK_O = 13;
        static int ZAL_1B_KOLUMNA_PRZER_K = 14;
        static int ZAL_1B_KOLUMNA_PRZER_M = 15;
        static int ZAL_1B_KOLUMNA_PRZER_O = 16;
        static int ZAL_1B_KOLUMNA_KONT_K = 17;
        static int ZAL_1B_KOLUMNA_KONT_M = 18;
        static int ZAL_1B_KOLUMNA_KONT_O = 19;

        /// <summary>
        /// Layout of the document list, used both as Excel column numbers when exporting and as
        /// DataTable indexes when importing. The import query prepends a constant column, so
        /// DataTable index n holds sheet column n.
        /// </summary>
        static int KOLUMNA_ZADANIE = 1;
        static int KOLUMNA_NUMER_DOKUMENTU = 2;
        static int KOLUMNA_NUMER_INNY = 3;
        static int KOLUMNA_DATA_WYSTAWIENIA = 4;
        /// <summary>
        /// From here each column is the previous one plus one, so inserting a column renumbers all
        /// later ones. The values come to DATA_ZAPLATY 5, NAZWA_TOWARU 6, CROSS 7, ZADANIA_ZLECONE
        /// 8, BRUTTO 9, NETTO 10, WYD_KWAL 11, VAT 12 and ZRODLA 13.
        /// </summary>
        static int KOLUMNA_DATA_ZAPLATY = KOLUMNA_DATA_WYSTAWIENIA + 1;
        static int KOLUMNA_NAZWA_TOWARU = KOLUMNA_DATA_ZAPLATY + 1;
        static int KOLUMNA_CROSS = KOLUMNA_NAZWA_TOWARU + 1;
        static int KOLUMNA_ZADANIA_ZLECONE = KOLUMNA_CROSS + 1;
        static int KOLUMNA_BRUTTO = KOLUMNA_ZADANIA_ZLECONE + 1;
        static int KOLUMNA_NETTO = KOLUMNA_BRUTTO + 1;
        static int KOLUMNA_WYD_KWAL = KOLUMNA_NETTO + 1;
        static int KOLUMNA_VAT = KOLUMNA_WYD_KWAL + 1;
        static int KOLUMNA_ZRODLA = KOLUMNA_VAT + 1;

        /// <summary>
        /// The IG layout has no CROSS or ZADANIA_ZLECONE columns, so the amounts sit two places
        /// further left than in the main layout. For example, BRUTTO_IG is 7 where BRUTTO is 9, and
        /// ZRODLA_IG is 11. Export and import of the IG list both use these values.
        /// </summary>
        static int KOLUMNA_ZADANIE_IG = 1;
        static int KOLUMNA_NUMER_DOKUMENTU_IG = 2;
        static int KOLUMNA_NUMER_INNY_IG = 3;
        static int KOLUMNA_DATA_WYSTAWIENIA_IG = 4;
        static int KOLUMNA_DATA_ZAPLATY_IG = KOLUMNA_DATA_WYSTAWIENIA_IG + 1;
        static int KOLUMNA_NAZWA_TOWARU_IG = KOLUMNA_DATA_ZAPLATY_IG + 1;
        static int KOLUMNA_BRUTTO_IG = KOLUMNA_NAZWA_TOWARU_IG + 1;
        static int KOLUMNA_NETTO_IG = KOLUMNA_BRUTTO_IG + 1;
        static int KOLUMNA_WYD_KWAL_IG = KOLUMNA_NETTO_IG + 1;
        static int KOLUMNA_VAT_IG = KOLUMNA_WYD_KWAL_IG + 1;
        static int KOLUMNA_ZRODLA_IG = KOLUMNA_VAT_IG + 1;

        /// <summary>
        /// Callers pass the entire first row, so the fill and fonts reach every column, including
        /// those past the last header. The height of 150 points together with WrapText lets the
        /// long header texts break over several lines.
        /// </summary>
        private static void ApplyHeaderStyle(Range range)
        {
            // ColorTranslator.ToOle turns the managed color into the OLE color value Excel
            // expects; FromArgb(0, 0, 255) gives a solid blue fill, under which the font is set to
            // white.
            range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(0, 0, 255));            
            range.Interior.Pattern = XlPattern.xlPatternSolid;
            range.HorizontalAlignment=XlHAlign.xlHAlignLeft;
            range.RowHeight = 150;
            range.WrapText = true;

            range.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.White);
            range.Font.Italic = true;
            range.Font.Size = 10;
            range.Font.Bold = true;            
        }
  
        public static void EksportZalacznik2(string fileName, CWniosek cWniosek)
        {
            // The caller's culture is saved before anything changes, and both the catch block and
            // the normal exit restore it.
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Every call starts a separate Excel process, which is ended by Quit at the end of
                // the try block.
                Application excelApp = new Microsoft.Office.Interop.Excel.Application();            
                // From this point, both the Excel calls and the ToString conversions of the counts
                // run under en-US.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

                // Workbooks.Add with Missing creates a workbook with Excel's default sheets. The
                // two named sheets below are added alongside them.
                Workbook excelWorkBook = excelApp.Workbooks.Add(System.Type.Missing);
                // Worksheets.Add without Before or After inserts the new sheet before the active
                // one and makes it active. As a result, TAB 1A, which is added second, ends up in
                // front of TAB 1B.
                Worksheet excelWorkSheet = (Worksheet)excelWorkBook.Worksheets.Add(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);            
                excelWorkSheet.Name = "TAB 1B";
                // wiersz is the shared row cursor. The first call passes null because row 1 takes
                // the header branch, which never reads the item; that call leaves the cursor at 2,
                // so items fill rows 2, 3 and onward.
                int wiersz = 1;
                ExportPozycjaZal2Tab1BExcel(ref wiersz, null, ref excelWorkSheet, ref excelApp);

                foreach (CZal2_1bPozycja pozycja in cWniosek.Pozycje_Zal2_1b)
                {
                    ExportPozycjaZal2Tab1BExcel(ref wiersz, pozycja, ref excelWorkSheet, ref excelApp);
                }

                // A second sheet is created and the cursor goes back to 1, so this sheet also gets
                // its own header row before its items.
                excelWorkSheet = (Worksheet)excelWorkBook.Worksheets.Add(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);            
                excelWorkSheet.Name = "TAB 1A";
                wiersz = 1;
	            ExportPozycjaZal2Tab1AExcel(ref wiersz, null, ref excelWorkSheet, ref excelApp);
                foreach (CZal2_1aPozycja pozycja in cWniosek.Pozycje_Zal2_1a)
                {
                    ExportPozycjaZal2Tab1AExcel(ref wiersz, pozycja, ref excelWorkSheet, ref excelApp);
                }
               
                // Close(true, fileName) saves the workbook under fileName while closing it, and
                // Quit then ends the Excel process.
                excelWorkBook.Close(true, fileName, System.Type.Missing);
                excelApp.Quit();
            }                   
            catch (Exception ex)
            {
                Thread.CurrentThread.CurrentCulture = oldCulture;
                // Callers receive a plain Exception that carries only the message; the original
                // exception type and stack trace are not kept.
                throw new Exception(ex.Message);
            }
            Thread.CurrentThread.CurrentCulture = oldCulture;
        }


        private static void ExportPozycjaZal2Tab1AExcel(ref int wiersz, CZal2_1aPozycja pozycja, ref Worksheet excelWorkSheet, ref Application excelApp)
        {           
            // The header is chosen by row number alone, so the first call for a sheet must start
            // the cursor at 1, and pozycja may be null only on that call.
            if (wiersz == 1)
            {
                Range rng = (Range)excelWorkSheet.Rows[wiersz, System.Type.Missing];
                Helper.ApplyHeaderStyle(rng);
                                      
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_OKRES] = "Okres";
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_ROZP_K] = "Liczba osób które rozpoczęły udział w projekcie - K";
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_ROZP_M] = "Liczba osób które rozpoczęły udział w projekcie - M";
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_ROZP_O] = "Liczba osób które rozpoczęły udział w projekcie - Ogółem";
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_ZAK_K] = "Liczba osób które zakończyły udział w projekcie - K";
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_ZAK_M] = "Liczba osób które zakończyły udział w projekcie - M";
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_ZAK_O] = "Liczba osób które zakończyły udział w projekcie - Ogółem";
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_PRZER_K] = "Liczba osób które przerwały udział w projekcie - K";
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_PRZER_M] = "Liczba osób które przerwały udział w projekcie - M";
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_PRZER_O] = "Liczba osób które przerwały udział w projekcie - Ogółem";
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_KONT_K] = "Liczba osób które kontynuują udział w projekcie na koniec okresu rozliczeniowego - K";
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_KONT_M] = "Liczba osób które kontynuują udział w projekcie na koniec okresu rozliczeniowego - M";
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_KONT_O] = "Liczba osób które kontynuują udział w projekcie na koniec okresu rozliczeniowego - Ogółem";
            }
            else
            {
                // Each data row writes the period and nine counts as strings produced under the
                // en-US culture set by the caller.
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_OKRES] = pozycja.Okres.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_ROZP_K] = pozycja.Rozpoczely_K.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_ROZP_M] = pozycja.Rozpoczely_M.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_ROZP_O] = pozycja.Rozpoczely_O.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_ZAK_K] = pozycja.Zakonczyly_K.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_ZAK_M] = pozycja.Zakonczyly_M.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_ZAK_O] = pozycja.Zakonczyly_O.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_PRZER_K] = pozycja.Przerwaly_K.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_PRZER_M] = pozycja.Przerwaly_M.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_PRZER_O] = pozycja.Przerwaly_O.ToString();
                // The continuing totals come from the parent object rather than from the item, so
                // they are written only once, on row 3, which holds the second item when the
                // cursor started at 1.
                if (wiersz == 3)
                {
                    excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_KONT_K] = pozycja.PARENT.Zal2_1a_Kontynuuja_K.ToString();
                    excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_KONT_M] = pozycja.PARENT.Zal2_1a_Kontynuuja_M.ToString();
                    excelWorkSheet.Cells[wiersz, ZAL_1A_KOLUMNA_KONT_O] = pozycja.PARENT.Zal2_1a_Kontynuuja_O.ToString();

                    // Naming the row-3 cell first and the row-2 cell second still covers rows 2–3
                    // of that column. Merge(false) joins them into one cell, where Across would
                    // merge row by row instead.
                    Range rng = excelWorkSheet.get_Range(excelWorkSheet.Cells[3, ZAL_1A_KOLUMNA_KONT_K], excelWorkSheet.Cells[2, ZAL_1A_KOLUMNA_KONT_K]);
                    rng.Merge(false);
                    rng = excelWorkSheet.get_Range(excelWorkSheet.Cells[3, ZAL_1A_KOLUMNA_KONT_M], excelWorkSheet.Cells[2, ZAL_1A_KOLUMNA_KONT_M]);
                    rng.Merge(false);
                    rng = excelWorkSheet.get_Range(excelWorkSheet.Cells[3, ZAL_1A_KOLUMNA_KONT_O], excelWorkSheet.Cells[2, ZAL_1A_KOLUMNA_KONT_O]);
                    rng.Merge(false);
                }
            }
            // The cursor moves on after both the header and the data rows, so each call uses
            // exactly one row.
            wiersz += 1;
        }
        private static void ExportPozycjaZal2Tab1BExcel(ref int wiersz, CZal2_1bPozycja pozycja, ref Worksheet excelWorkSheet, ref Application excelApp)
        {
            // This follows the same header-or-data pattern as the 1A writer, with the header
            // branch taken only when the cursor is 1.
            if (wiersz == 1)
            {
                Range rng = (Range)excelWorkSheet.Rows[wiersz, System.Type.Missing];
                Helper.ApplyHeaderStyle(rng);
                                      
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_OKRES] = "Okres";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_ROZP_K] = "Liczba osób które rozpoczęły udział w projekcie - K";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_ROZP_M] = "Liczba osób które rozpoczęły udział w projekcie - M";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_ROZP_O] = "Liczba osób które rozpoczęły udział w projekcie - Ogółem";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_POW1_K] = "Liczba osób które powróciły do projektu po zakończonym udziale w projekcie - K";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_POW1_M] = "Liczba osób które powróciły do projektu po zakończonym udziale w projekcie - M";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_POW1_O] = "Liczba osób które powróciły do projektu po zakończonym udziale w projekcie - Ogółem";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_POW2_K] = "Liczba osób które powróciły do projektu po przerwanym udziale w projekcie - K";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_POW2_M] = "Liczba osób które powróciły do projektu po przerwanym udziale w projekcie - M";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_POW2_O] = "Liczba osób które powróciły do projektu po przerwanym udziale w projekcie - Ogółem";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_ZAK_K] = "Liczba osób które zakończyły udział w projekcie - K";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_ZAK_M] = "Liczba osób które zakończyły udział w projekcie - M";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_ZAK_O] = "Liczba osób które zakończyły udział w projekcie - Ogółem";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_PRZER_K] = "Liczba osób które przerwały udział w projekcie - K";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_PRZER_M] = "Liczba osób które przerwały udział w projekcie - M";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_PRZER_O] = "Liczba osób które przerwały udział w projekcie - Ogółem";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_KONT_K] = "Liczba osób które kontynuują udział w projekcie na koniec okresu rozliczeniowego - K";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_KONT_M] = "Liczba osób które kontynuują udział w projekcie na koniec okresu rozliczeniowego - M";
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_KONT_O] = "Liczba osób które kontynuują udział w projekcie na koniec okresu rozliczeniowego - Ogółem";
            }
            else
            {
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_OKRES] = pozycja.Okres.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_ROZP_K] = pozycja.Rozpoczely_K.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_ROZP_M] = pozycja.Rozpoczely_M.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_ROZP_O] = pozycja.Rozpoczely_O.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_POW1_K] = pozycja.Powrocily_PoZakonczeniu_K.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_POW1_M] = pozycja.Powrocily_PoZakonczeniu_M.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_POW1_O] = pozycja.Powrocily_PoZakonczeniu_O.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_POW2_K] = pozycja.Powrocily_PoPrzerwaniu_K.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_POW2_M] = pozycja.Powrocily_PoPrzerwaniu_M.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_POW2_O] = pozycja.Powrocily_PoPrzerwaniu_O.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_ZAK_K] = pozycja.Zakonczyly_K.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_ZAK_M] = pozycja.Zakonczyly_M.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_ZAK_O] = pozycja.Zakonczyly_O.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_PRZER_K] = pozycja.Przerwaly_K.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_PRZER_M] = pozycja.Przerwaly_M.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_PRZER_O] = pozycja.Przerwaly_O.ToString();
                // Unlike tab 1A, tab 1B repeats the parent's continuing totals on every data row,
                // and no cells are merged.
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_KONT_K] = pozycja.PARENT.Zal2_1b_Kontynuuja_K.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_KONT_M] = pozycja.PARENT.Zal2_1b_Kontynuuja_M.ToString();
                excelWorkSheet.Cells[wiersz, ZAL_1B_KOLUMNA_KONT_O] = pozycja.PARENT.Zal2_1b_Kontynuuja_O.ToString();
            }
            wiersz += 1;
        }

        /// <summary>
        /// This shortcut always requests right alignment, which suits numeric counts; labels and
        /// parent totals call the five-argument form with false instead.
        /// </summary>
        private static void FillCellData(ref Worksheet excelWorkSheet, int rowIndex, int colIndex, string value)
        {
            FillCellData(ref excelWorkSheet, rowIndex, colIndex, value, true);
        }
        private static void FillCellData(ref Worksheet excelWorkSheet, int rowIndex, int colIndex, string value, bool withRightAlignment)
        {
            // Alignment changes only when asked for. When it is false, the cell keeps whatever
            // alignment the template gave it.
            if (withRightAlignment)
            {
                ((Range)excelWorkSheet.Cells[rowIndex, colIndex]).HorizontalAlignment = XlHAlign.xlHAlignRight;
            }
            excelWorkSheet.Cells[rowIndex, colIndex] = value;
        }
        /// <summary>
        /// Writes a free-text comment into one cell and grows the row to fit it. value must not be
        /// null, because Replace is called on it without a check.
        /// </summary>
        private static void FillCellData_MultilineWithAutoHeight(Worksheet excelWorkSheet, int rowIndex, int colIndex, string value)
        {
            // Excel stores line breaks inside a cell as LF, so every CRLF pair is reduced to LF
            // before writing.
            excelWorkSheet.Cells[rowIndex, colIndex] = value.Replace("\r\n", "\n");

            // Lines are counted only by CRLF in the original text, so a bare LF does not add to
            // the count. For example, "a\r\nb\r\nc" gives 3.
            int numLines = value.Split(new string[] { "\r\n" }, StringSplitOptions.None).Length;

            // A single line leaves the row height as the template set it.
            if (numLines > 1)
            {
                // Each line adds 12.75 points: 3 lines give 38.25, while 40 lines give 510, which
                // is cut to 409, Excel's largest allowed row height.
                float height = 12.75f * numLines;
                if (height > 409)
                {
                    ((Range)excelWorkSheet.Cells[rowIndex, colIndex]).RowHeight = 409;
                }
                else
                {
                    ((Range)excelWorkSheet.Cells[rowIndex, colIndex]).RowHeight = height;
                }
            }
        }

        /// <summary>
        /// Fills the report template sheet by sheet at fixed cell positions. Each sheet's start row
        /// and comment cell match the template's layout, so changing the template means changing
        /// these numbers.
        /// </summary>
        public static void EksportZalacznik2ToTemplate(string fileName, CWniosek cWniosek)
        {
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Application excelApp = new Microsoft.Office.Interop.Excel.Application();

                // The culture is switched only after the Excel process has started; from here on
                // it is en-US until one of the three restore points runs.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

                // tab 1A

                Workbook excelWorkBook = excelApp.Workbooks.Open(
                    NazwaSzablonu("Zalcznik2Template.xlt"), Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, System.Reflection.Missing.Value, System.Reflection.Missing.Value
                );
                // Sheet indexes are 1-based and follow the template's order. Sheets 1–6 hold tabs
                // 1A through 5, sheet 8 holds tabs 6 and 6A, and sheet 7 holds tab 7.
                Worksheet excelWorkSheet = (Worksheet)excelWorkBook.Worksheets[1];
                // Tab 1A items go to rows 11 and 12, and its comment goes to row 13, column B.
                int wiersz = 11;

                foreach (CZal2_1aPozycja pozycja in cWniosek.Pozycje_Zal2_1a)
                {
                    ExportPozycjaZal2TemplateTab1AExcel(ref wiersz, pozycja, ref excelWorkSheet, ref excelApp);
                }
                // Each comment cell sits at a fixed position beneath the item rows of its sheet.
                FillCellData_MultilineWithAutoHeight(excelWorkSheet, 13, 2, cWniosek.Zal2_1a_Komentarz);
            

                // tab 1B

                excelWorkSheet = (Worksheet)excelWorkBook.Worksheets[2];
                // Tab 1B items start at row 21, and its comment goes to row 23, column B.
                wiersz = 21;

                foreach (CZal2_1bPozycja pozycja in cWniosek.Pozycje_Zal2_1b)
                {
                    ExportPozycjaZal2TemplateTab1BExcel(ref wiersz, pozycja, ref excelWorkSheet, ref excelApp);
                }
                FillCellData_MultilineWithAutoHeight(excelWorkSheet, 23, 2, cWniosek.Zal2_1b_Komentarz);

                // tab 2
                excelWorkSheet = (Worksheet)excelWorkBook.Worksheets[3];
                // Tab 2 items start at row 15, and its comment goes to row 33, column C.
                wiersz = 15;

                foreach (CZal2_2Pozycja pozycja in cWniosek.Pozycje_Zal2_2)
                {
                    ExportPozycjaZal2TemplateTab2Excel(ref wiersz, pozycja, ref excelWorkSheet, ref excelApp);
                }
                FillCellData_MultilineWithAutoHeight(excelWorkSheet, 33, 3, cWniosek.Zal2_2_Komentarz);

                // tab 3
                excelWorkSheet = (Worksheet)excelWorkBook.Worksheets[4];
                // Tab 3 items start at row 14, and its comment goes to row 17, column C.
                wiersz = 14;

                foreach (CZal2_3Pozycja pozycja in cWniosek.Pozycje_Zal2_3)
                {
                    ExportPozycjaZal2TemplateTab3Excel(ref wiersz, pozycja, ref excelWorkSheet, ref excelApp);
                }
                FillCellData_MultilineWithAutoHeight(excelWorkSheet, 17, 3, cWniosek.Zal2_3_Komentarz);

                // tab 4
                excelWorkSheet = (Worksheet)excelWorkBook.Worksheets[5];
                // Tab 4 items start at row 14, and its comment goes to row 18, column C.
                wiersz = 14;

                foreach (CZal2_4Pozycja pozycja in cWniosek.Pozycje_Zal2_4)
                {
                    ExportPozycjaZal2TemplateTab4Excel(ref wiersz, pozycja, ref excelWorkSheet, ref excelApp);
                }
                FillCellData_MultilineWithAutoHeight(excelWorkSheet, 18, 3, cWniosek.Zal2_4_Komentarz);

                // tab 5
                excelWorkSheet = (Worksheet)excelWorkBook.Worksheets[6];
                // Tab 5 items start at row 12, and its comment goes to row 17, column C.
                wiersz = 12;

                foreach (CZal2_5Pozycja pozycja in cWniosek.Pozycje_Zal2_5)
                {
                    ExportPozycjaZal2TemplateTab5Excel(ref wiersz, pozycja, ref excelWorkSheet, ref excelApp);
                }
                FillCellData_MultilineWithAutoHeight(excelWorkSheet, 17, 3, cWniosek.Zal2_5_Komentarz);

                // tab 6 i 6A
                excelWorkSheet = (Worksheet)excelWorkBook.Worksheets[8];
                // The cursor starts just above the first heading; the loop below increments it
                // before every write.
                wiersz = 18;
                // The first visible item fixes the only priority and action whose items are
                // written. If there are no visible items, both stay at -1, and an item is written
                // only if it carries those values.
                int priorytet = -1;
                int dzialanie = -1;

                if (cWniosek.Pozycje_Zal2_6_TylkoWidoczne.Count > 0)
                {
                    priorytet = cWniosek.Pozycje_Zal2_6_TylkoWidoczne[0].Priorytet;
                    dzialanie = cWniosek.Pozycje_Zal2_6_TylkoWidoczne[0].Dzialanie;
                }

                // These track the priority and action of the previous item, which is how the loop
                // detects the start of a new group.
                int priorytetPom = -1;
                int dzialaniePom = -1;
                bool flaga = false;

                // tab 6

                foreach (CZal2_6Pozycja pozycja in cWniosek.Pozycje_Zal2_6)
                {
                    // flaga marks that this item opened a new priority, which forces an action
                    // heading row as well.
                    flaga = false;
                    // A priority heading row is counted only when both the priority and the action
                    // differ from the previous item. As a trace from 18, with items (1,1), (1,1),
                    // (1,2) and (2,3): the first takes 19 and 20 as headings and sits at 21, the
                    // second at 22, the third gets an action heading at 23 and sits at 24, and the
                    // fourth takes 25 and 26 and sits at 27.
                    if (priorytetPom != pozycja.Priorytet && dzialaniePom != pozycja.Dzialanie)
                    {
                        dzialaniePom = pozycja.Dzialanie;
                        priorytetPom = pozycja.Priorytet;
                        flaga = true;
                        wiersz++;
                    }
                    if (dzialaniePom != pozycja.Dzialanie || flaga)
                    {
                        dzialaniePom = pozycja.Dzialanie;
                        wiersz++;
                    }
                    // Every item takes a row whether or not it is written, so the positions line
                    // up with the template's fixed rows even though only one action is filled.
                    wiersz++;

                    // Items whose Wiersz is -1 keep their row in the count but are never written.
                    if (pozycja.Priorytet == priorytet && pozycja.Dzialanie == dzialanie && pozycja.Wiersz != -1)
                    {
                        // The tab 6 writer does not move the cursor itself; only this loop does.
                        ExportPozycjaZal2TemplateTab6Excel(ref wiersz, pozycja, ref excelWorkSheet, ref excelApp);
                    }
                }

                // tab 6A

                foreach (CZal2_6Pozycja pozycja in cWniosek.Pozycje_Zal2_6_Dodatkowe)
                {
                    // One row is inserted at 225 for each additional item. By default, inserted
                    // rows copy the formatting of the row above, which here is row 224.
                    excelWorkSheet.get_Range("A225", "J225").EntireRow.Insert(XlInsertShiftDirection.xlShiftDown, System.Reflection.Missing.Value);
                }
                // Removing the original row 224 leaves exactly n formatted rows starting at 224
                // for n additional items. With no items, the row is simply removed.
                excelWorkSheet.get_Range("A224", "J224").EntireRow.Delete(XlInsertShiftDirection.xlShiftDown);
                // Additional items fill rows 224 onward, and the cursor is advanced here after
                // each one because the helper leaves it unchanged.
                wiersz = 224;
                foreach (CZal2_6Pozycja pozycja in cWniosek.Pozycje_Zal2_6_Dodatkowe)
                {
                    ExportPozycjaZal2TemplateTab6AddExcel(ref wiersz, pozycja, ref excelWorkSheet, ref excelApp);
                    wiersz++;
                }
                // The comment lands on the row just after the last additional item, for example
                // row 227 for three items, or row 224 when there are none.
                FillCellData_MultilineWithAutoHeight(excelWorkSheet, wiersz, 3, cWniosek.Zal2_6_Komentarz);

                // tab 7
                excelWorkSheet = (Worksheet)excelWorkBook.Worksheets[7];
                // Tab 7 lives on sheet 7 even though tab 6 is on sheet 8. Its single row is row
                // 14, and its comment goes to row 18, column B.
                wiersz = 14;

                // Only the first element is exported, so the collection must have an element at
                // index 0.
                ExportPozycjaZal2TemplateTab7Excel(ref wiersz, cWniosek.Pozycje_Zal2_7[0], ref excelWorkSheet, ref excelApp);
                FillCellData_MultilineWithAutoHeight(excelWorkSheet, 18, 2, cWniosek.Zal2_7_Komentarz);

                // The workbook is saved as an ordinary workbook under fileName instead of as the
                // .xlt template it was opened from. Close(true, fileName) below then saves it
                // again under the same name.
                excelWorkBook.SaveAs(
                    fileName, XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing,
                    false, false, XlSaveAsAccessMode.xlNoChange,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, System.Reflection.Missing.Value
                );
                excelWorkBook.Close(true, fileName, Type.Missing);
                excelApp.Quit();
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                Thread.CurrentThread.CurrentCulture = oldCulture;
                // Only the message is carried into the new COMException; the original error code
                // and stack trace are not kept.
                throw new System.Runtime.InteropServices.COMException(comEx.Message);
            }
            catch (Exception)
            {
                Thread.CurrentThread.CurrentCulture = oldCulture;
                // A bare throw here rethrows the original exception unchanged, after the culture
                // has been restored.
                throw;
            }
            Thread.CurrentThread.CurrentCulture = oldCulture;
        }

        /// <summary>
        /// Counts go to columns B–J. After those nine writes komorka is 11, so the parent totals
        /// that follow land in K, L and M, left with the template's alignment.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab1AExcel(ref int wiersz, CZal2_1aPozycja pozycja, ref Worksheet excelWorkSheet, ref Application excelApp)
        {
            int komorka = 2;
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Rozpoczely_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Rozpoczely_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Rozpoczely_O.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Zakonczyly_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Zakonczyly_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Zakonczyly_O.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Przerwaly_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Przerwaly_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Przerwaly_O.ToString());

            // Row 12 is the second item only because tab 1A starts at row 11. If that start row
            // moves, this literal must move with it.
            if (wiersz == 12)
            {
                FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.PARENT.Zal2_1a_Kontynuuja_K.ToString(),false);
                FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.PARENT.Zal2_1a_Kontynuuja_M.ToString(),false);
                FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.PARENT.Zal2_1a_Kontynuuja_O.ToString(),false);            
            }
            wiersz += 1;
        }
        /// <summary>
        /// Writes fifteen counts to columns B–P and then the parent's continuing totals to Q–S, on
        /// every row of tab 1B.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab1BExcel(ref int wiersz, CZal2_1bPozycja pozycja, ref Worksheet excelWorkSheet, ref Application excelApp)
        {
            int komorka = 2;
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Rozpoczely_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Rozpoczely_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Rozpoczely_O.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Powrocily_PoZakonczeniu_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Powrocily_PoZakonczeniu_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Powrocily_PoZakonczeniu_O.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Powrocily_PoPrzerwaniu_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Powrocily_PoPrzerwaniu_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Powrocily_PoPrzerwaniu_O.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Zakonczyly_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Zakonczyly_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Zakonczyly_O.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Przerwaly_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Przerwaly_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Przerwaly_O.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.PARENT.Zal2_1b_Kontynuuja_K.ToString(),false);
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.PARENT.Zal2_1b_Kontynuuja_M.ToString(),false);
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.PARENT.Zal2_1b_Kontynuuja_O.ToString(),false);
            wiersz += 1;
        }

        /// <summary>
        /// Tabs 2–4 share a layout: a status, age or education label goes in column B without
        /// forced alignment, and the six counts go in C–H.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab2Excel(ref int wiersz, CZal2_2Pozycja pozycja, ref Worksheet excelWorkSheet, ref Application excelApp)
        {
            int komorka = 2;

            FillCellData(ref excelWorkSheet, wiersz, komorka++, pozycja.Status_Tekst, false);

            FillCellData(ref excelWorkSheet, wiersz, komorka++, pozycja.Mr_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz, komorka++, pozycja.Mr_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz, komorka++, pozycja.Mr_O.ToString());
            FillCellData(ref excelWorkSheet, wiersz, komorka++, pozycja.Mp_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz, komorka++, pozycja.Mp_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz, komorka++, pozycja.Mp_O.ToString());
            wiersz += 1;
        }
        private static void ExportPozycjaZal2TemplateTab3Excel(ref int wiersz, CZal2_3Pozycja pozycja, ref Worksheet excelWorkSheet, ref Application excelApp)
        {
            int komorka = 2;

            FillCellData(ref excelWorkSheet, wiersz, komorka++, pozycja.Wiek_Tekst, false);

            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mr_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mr_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mr_O.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mp_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mp_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mp_O.ToString());
            wiersz += 1;
        }
        private static void ExportPozycjaZal2TemplateTab4Excel(ref int wiersz, CZal2_4Pozycja pozycja, ref Worksheet excelWorkSheet, ref Application excelApp)
        {
            int komorka = 2;

            FillCellData(ref excelWorkSheet, wiersz, komorka++, pozycja.Wyksztalcenie_Tekst, false);

            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mr_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mr_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mr_O.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mp_K.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mp_M.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mp_O.ToString());
            wiersz += 1;
        }
        /// <summary>
        /// Tab 5 puts its label in column B and only two counts, in C and D.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab5Excel(ref int wiersz, CZal2_5Pozycja pozycja, ref Worksheet excelWorkSheet, ref Application excelApp)
        {
            int komorka = 2;

            FillCellData(ref excelWorkSheet, wiersz, komorka++, pozycja.Przedsiebiorstwo_Tekst, false);

            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mr.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mp.ToString());
            wiersz += 1;
        }

        /// <summary>
        /// Writes one tab 6 row in columns C–J, with WDW in C and SRW in J; it leaves the cursor
        /// for the caller to advance.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab6Excel(ref int wiersz, CZal2_6Pozycja pozycja, ref Worksheet excelWorkSheet, ref Application excelApp)
        {
            int komorka = 3;
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.WDW);
            // When TylkoO is set, only the Ogółem values are written, and the K and M cells stay
            // as the template has them.
            if (!pozycja.TylkoO)
            {
                FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mr_K);
                FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mr_M);
            }
            else
            {
                // Skipping two cells keeps the column grid fixed: Mr_O always lands in F and Mp_O
                // in I, whether or not K and M are written.
                komorka += 2;
            }
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mr_O);

            if (!pozycja.TylkoO)
            {
                FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mp_K);
                FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mp_M);
            }
            else
            {
                komorka += 2;
            }
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mp_O);

            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.SRW);
        }

        /// <summary>
        /// Writes the four totals across columns A–D of a single row and does not advance the
        /// cursor.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab7Excel(ref int wiersz, CZal2_7Pozycja pozycja, ref Worksheet excelWorkSheet, ref Application excelApp)
        {
            int komorka = 1;
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Ogolem_MSP.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Mikro.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Male.ToString());
            FillCellData(ref excelWorkSheet, wiersz,komorka++, pozycja.Srednie.ToString());
        }

        /// <summary>
        /// Writes the same C–J cells as the tab 6 writer, then fills the name into column B and Lp
        /// into column A. This completes the A–J row that was inserted for the item.
        /// </summary>
        private static void ExportPozycjaZal2TemplateTab6AddExcel(ref int wiersz, CZal2_6Pozycja pozycja, ref Worksheet excelWorkSheet, ref Application excelApp)
        {
            ExportPozycjaZal2TemplateTab6Excel(ref wiersz, pozycja, ref excelWorkSheet, ref excelApp);
            FillCellData(ref excelWorkSheet, wiersz,2, pozycja.Nazwa);
            FillCellData(ref excelWorkSheet, wiersz,1, pozycja.Lp.ToString());
        }

        /// <summary>
        /// Looks for fileName, which may contain wildcards, in the Template subfolder of the
        /// directory holding the executing assembly. The IG export relies on this by passing
        /// "*.dat".
        /// </summary>
        public static string NazwaSzablonu(string fileName)
        {
            string saveLocation = Assembly.GetExecutingAssembly().Location;
            saveLocation = Path.GetDirectoryName(saveLocation);
            DirectoryInfo di = new DirectoryInfo(Path.Combine(saveLocation, "Template"));
            // GetFiles throws if the Template folder does not exist, so a missing folder surfaces
            // as an exception, not as an empty result.
            FileInfo[] oFileInfo = di.GetFiles(fileName);

            foreach (FileInfo fi in oFileInfo)
            {
                // The method returns the first entry that GetFiles yields. For a wildcard that
                // matches several files, the order of GetFiles is not guaranteed.
                return fi.FullName;
            }

            // When nothing matches, the method returns an empty string, which callers pass
            // straight to Workbooks.Open.
            return "";
        }

        /// <summary>
        /// Opens fileName in a new Excel window and leaves that window running for the user;
        /// failures never propagate to the caller.
        /// </summary>
        public static void OtworzDokument(string fileName)
        {
            try
            {

                // A fresh Excel process is started, and it is made visible only after the workbook
                // has loaded.
                Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
                excelApp.Workbooks.Open(fileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing);

                excelApp.Visible = true;
            }
            catch (Exception)
            {
                // The second attempt repeats the same steps inside an ExcelUILanguageHelper scope,
                // which is disposed after Excel is shown; Excel itself stays open.
                try
                {
                    using (new ExcelUILanguageHelper())
                    {
                        Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
                        excelApp.Workbooks.Open(fileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing);
                        excelApp.Visible = true;
                    }
                }
                catch (Exception)
                {
                    // If both attempts fail, the user sees only this warning, and the error is
                    // swallowed.
                    MessageBox.Show("Nie udało się otworzyć dokumentu.", "Informacja", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Exports the document list into the szablonPOKL.dat template, one row per exported item.
        /// </summary>
        public static void EksportZestawieniaDokumentow(string fileName, CWniosek cWniosek)
        {
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Application excelApp = new Microsoft.Office.Interop.Excel.Application();

                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

                Workbook excelWorkBook = excelApp.Workbooks.Open(
                    NazwaSzablonu("szablonPOKL.dat"), Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, System.Reflection.Missing.Value, System.Reflection.Missing.Value
                );
                Worksheet excelWorkSheet = (Worksheet)excelWorkBook.Worksheets[1];
                // Row 1 is left to the template, so items start at row 2.
                int wiersz = 2;
                foreach (CZestawienieDokumentowPozycja pozycja in cWniosek.ZestawienieDokumentow)
                {
                    ExportPozycja2Excel(ref wiersz, pozycja, ref excelWorkSheet, ref excelApp);

                    // After each task or indirect-cost header, one more row is used for that
                    // item's NUMER_DOKUMENTU in column B, so every header is followed by this
                    // extra line.
                    if (pozycja.FLAGA_KOSZTY_POSREDNIE_NAGLOWEK || pozycja.FLAGA_ZADANIE)
                    {
                        excelWorkSheet.Cells[wiersz, KOLUMNA_NUMER_DOKUMENTU] = pozycja.NUMER_DOKUMENTU;
                        wiersz++;
                    }


                }
                // The split and freeze settings act on the active window's sheet, so this sheet
                // has to be activated first.
                excelWorkSheet.Activate();

                // Splitting after row 1 and column 2 and then freezing keeps row 1 and columns A–B
                // in view while scrolling.
                excelWorkSheet.Application.ActiveWindow.SplitRow = 1;
                excelWorkSheet.Application.ActiveWindow.SplitColumn = 2;
                excelWorkSheet.Application.ActiveWindow.FreezePanes = true;
                excelWorkBook.Close(true, fileName, Type.Missing);
                excelApp.Quit();
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                Thread.CurrentThread.CurrentCulture = oldCulture;
                throw new System.Runtime.InteropServices.COMException(comEx.Message);
            }
            catch (Exception ex)
            {
                Thread.CurrentThread.CurrentCulture = oldCulture;
                // Non-COM errors are rethrown as a plain Exception that carries only the message.
                throw new Exception(ex.Message);
            }
            Thread.CurrentThread.CurrentCulture = oldCulture;
        }

        /// <summary>
        /// Fills the ZestawienieDokumentowInstytucje.xls template with the document rows only,
        /// numbering them and ending with a totals footer.
        /// </summary>
        public static void EksportZestawieniaDokumentowInstytucje(string fileName, CWniosek cWniosek)
        {
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Application excelApp = new Microsoft.Office.Interop.Excel.Application();

                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

                Workbook excelWorkBook = excelApp.Workbooks.Open(
                    NazwaSzablonu("ZestawienieDokumentowInstytucje.xls"), Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, System.Reflection.Missing.Value, System.Reflection.Missing.Value
                );
                Worksheet excelWorkSheet = (Worksheet)excelWorkBook.Worksheets[1];
                // Rows 1–6 belong to the template. lp numbers the printed documents starting from
                // 1.
                int wiersz = 7;
                int lp = 1;
                // These are running totals for the footer; a null amount adds nothing to them.
                decimal brutto, netto, kwal, vat;
                brutto = netto = kwal = vat = 0;

                foreach (CZestawienieDokumentowPozycja pozycja in cWniosek.ZestawienieDokumentow)
                {
                    #region INSTYTUCJE

                    // Only document rows are printed here; task and header items are skipped and
                    // use no row.
                    if (pozycja.FLAGA_ZADANIE_DOKUMENT || pozycja.FLAGA_KOSZTY_POSREDNIE_DOKUMENT)
                    {
                        excelWorkSheet.Cells[wiersz, 1] = lp;
                        // Setting column B to text format ("@") before writing keeps the document
                        // number exactly as entered, for example with leading zeros, instead of
                        // letting Excel read it as a number.
                        excelWorkSheet.get_Range(string.Format("B{0}", wiersz)).NumberFormat = "@";
                        excelWorkSheet.Cells[wiersz, 2] = pozycja.NUMER_DOKUMENTU;
                        excelWorkSheet.Cells[wiersz, 3] = pozycja.NUMER_INNY;
                        // Dates are written as yyyy-MM-dd using invariant formatting, so the
                        // output does not depend on the thread culture; a missing date becomes an
                        // empty string.
                        excelWorkSheet.Cells[wiersz, 4] = pozycja.DOKUMENT_DATA_WYSTAWIENIA.HasValue ? pozycja.DOKUMENT_DATA_WYSTAWIENIA.Value.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo) : string.Empty;
                        excelWorkSheet.Cells[wiersz, 8] = pozycja.NAZWA_TOWARU;
                        excelWorkSheet.Cells[wiersz, 9] = pozycja.KWOTA_BRUTTO;
                        excelWorkSheet.Cells[wiersz, 10] = pozycja.KWOTA_NETTO;
                        excelWorkSheet.Cells[wiersz, 11] = pozycja.KWOTA_KWAL;
                        excelWorkSheet.Cells[wiersz, 12] = pozycja.KWOTA_VAT;
                        if (pozycja.KWOTA_NETTO.HasValue) netto += pozycja.KWOTA_NETTO.Value;
                        if (pozycja.KWOTA_BRUTTO.HasValue) brutto += pozycja.KWOTA_BRUTTO.Value;
                        if (pozycja.KWOTA_KWAL.HasValue) kwal += pozycja.KWOTA_KWAL.Value;
                        if (pozycja.KWOTA_VAT.HasValue) vat += pozycja.KWOTA_VAT.Value;

                        // Each payment date gets its own row, with the date, the from date and the
                        // to date in columns E–G. Only the first of these rows carries the item's
                        // other fields, since those were written before the loop, and each row is
                        // bordered across A–L.
                        foreach (CDataPozycja dataPozycja in pozycja.DataZaplaty)
                        {
                            excelWorkSheet.Cells[wiersz, 5] = dataPozycja.DATA.HasValue ? dataPozycja.DATA.Value.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo) : string.Empty;
                            excelWorkSheet.Cells[wiersz, 6] = dataPozycja.DATA_OD.HasValue ? dataPozycja.DATA_OD.Value.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo) : string.Empty;
                            excelWorkSheet.Cells[wiersz, 7] = dataPozycja.DATA_DO.HasValue ? dataPozycja.DATA_DO.Value.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo) : string.Empty;
                            FormatujWierszInstytucje(excelWorkSheet, wiersz, "A", "L");
                            wiersz++;
                        }

                        lp++;
                        // When the list is empty, the loop above never advances, so this step
                        // formats the item's own row and moves past it.
                        if (pozycja.DataZaplaty.Count <= 1)
                        {
                            FormatujWierszInstytucje(excelWorkSheet, wiersz, "A", "L");
                            wiersz++;
                        }
                    }

                    #endregion
                }

                // The footer goes on the first row after the last document, with the label in
                // column H and the four totals in I–L.
                excelWorkSheet.Cells[wiersz, 8] = "suma ogółem w PLN";
                excelWorkSheet.Cells[wiersz, 9] = brutto;
                excelWorkSheet.Cells[wiersz, 10] = netto;
                excelWorkSheet.Cells[wiersz, 11] = kwal;
                excelWorkSheet.Cells[wiersz, 12] = vat;
                FormatujStopkeInstytucje(excelWorkSheet, wiersz);
                excelWorkSheet.get_Range(excelWorkSheet.Cells[wiersz, 1], excelWorkSheet.Cells[wiersz, 8]).Merge(System.Reflection.Missing.Value);
                excelWorkBook.Close(true, fileName, Type.Missing);
                excelApp.Quit();
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                Thread.CurrentThread.CurrentCulture = oldCulture;
                throw new System.Runtime.InteropServices.COMException(comEx.Message);
            }
            catch (Exception ex)
            {
                Thread.CurrentThread.CurrentCulture = oldCulture;
                throw new Exception(ex.Message);
            }
            Thread.CurrentThread.CurrentCulture = oldCulture;
        }

        #region FUNKCJE POMOCNICZE ZESTAWIENIA DOKUMENTOW INSTYTUCJE

        /// <summary>
        /// Draws medium borders around and inside the given span of the row, then narrows the inner
        /// lines of E–G to thin and centres E–G.
        /// </summary>
        public static void FormatujWierszInstytucje(Worksheet workSheet, int wiersz, string odKolumny, string doKolumny)
        {
            // The addresses are resolved through the Application, and Application.get_Range with
            // plain addresses refers to the active sheet, so the target sheet must be the active
            // one.
            Range r = workSheet.Application.get_Range(string.Format("{0}{1}", odKolumny, wiersz), string.Format("{0}{1}", doKolumny, wiersz));
            DodajObramowanieKomorek(r);
            r = workSheet.Application.get_Range(string.Format("E{0}", wiersz), string.Format("G{0}", wiersz));
            try
            {
                r.Borders[XlBordersIndex.xlInsideHorizontal].Color = System.Drawing.Color.Black.ToArgb();
                r.Borders[XlBordersIndex.xlInsideVertical].Color = System.Drawing.Color.Black.ToArgb();
            }
            catch { };
            r.Borders[XlBordersIndex.xlInsideHorizontal].Weight = XlBorderWeight.xlThin;
            r.Borders[XlBordersIndex.xlInsideVertical].Weight = XlBorderWeight.xlThin;
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
        }

        /// <summary>
        /// Styles the footer row: a medium bottom edge across A–H, a right-aligned label in H, and
        /// a grey, fully bordered block over the totals in I–L.
        /// </summary>
        public static void FormatujStopkeInstytucje(Worksheet workSheet, int wiersz)
        {
            Range r = workSheet.Application.get_Range(string.Format("A{0}", wiersz), string.Format("H{0}", wiersz));
            try
            {
                r.Borders[XlBordersIndex.xlEdgeBottom].Color = System.Drawing.Color.Black.ToArgb();
                r.Borders[XlBordersIndex.xlInsideHorizontal].Color = System.Drawing.Color.Black.ToArgb();
            }
            catch { };
            r.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
            r.Borders[XlBordersIndex.xlInsideHorizontal].Weight = XlBorderWeight.xlMedium;

            r = workSheet.Application.get_Range(string.Format("H{0}", wiersz), string.Format("H{0}", wiersz));
            r.HorizontalAlignment = XlHAlign.xlHAlignRight;

            r = workSheet.Application.get_Range(string.Format("I{0}", wiersz), string.Format("L{0}", wiersz));
            try
            {
                // FromArgb(192, 192, 192) is a light grey, converted to Excel's OLE color value; a
                // failure here is ignored, and the solid pattern is still set.
                r.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(192, 192, 192));
            }
            catch { };

            r.Interior.Pattern = XlPattern.xlPatternSolid;
            DodajObramowanieKomorek(r);
        }

        /// <summary>
        /// Dodana grubszą ramkę. Kwoty w PLN pozostawiam po staremu
        /// </summary>
        public static void DodajObramowanieKomorek(Range range)
        {
            // All six border colors are set inside one try, so a failure stops the remaining color
            // settings. The weights that follow are set outside it and still run.
            try
            {
                range.Borders[XlBordersIndex.xlEdgeBottom].Color = System.Drawing.Color.Black.ToArgb();
                range.Borders[XlBordersIndex.xlEdgeLeft].Color = System.Drawing.Color.Black.ToArgb();
                range.Borders[XlBordersIndex.xlEdgeRight].Color = System.Drawing.Color.Black.ToArgb();
                range.Borders[XlBordersIndex.xlEdgeTop].Color = System.Drawing.Color.Black.ToArgb();
                range.Borders[XlBordersIndex.xlInsideHorizontal].Color = System.Drawing.Color.Black.ToArgb();
                range.Borders[XlBordersIndex.xlInsideVertical].Color = System.Drawing.Color.Black.ToArgb();
            }
            catch { };

            // Medium weight is applied to all four edges and to both inner grids, so multi-cell
            // ranges get medium lines between cells too.
            range.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
            range.Borders[XlBordersIndex.xlEdgeLeft].Weight = XlBorderWeight.xlMedium;
            range.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlMedium;
            range.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlMedium;
            range.Borders[XlBordersIndex.xlInsideHorizontal].Weight = XlBorderWeight.xlMedium;
            range.Borders[XlBordersIndex.xlInsideVertical].Weight = XlBorderWeight.xlMedium;

        }

        #endregion

        #region FUNKCJE POMOCNICZE ZESTAWIENIA DOKUMENTOW

        /// <summary>
        /// Writes one item of the document list at the cursor. Task and indirect-cost headers fill
        /// only column A with shading, while documents fill columns B–M.
        /// </summary>
        private static void ExportPozycja2Excel(ref int wiersz, CZestawienieDokumentowPozycja pozycja, ref Worksheet excelWorkSheet, ref Application excelApp)
        {
            // Items that fail EksportujDoExcela return before the increment, so they use no row.
            if (!pozycja.EksportujDoExcela())
            {
                return;
            }
            if (pozycja.FLAGA_ZADANIE || pozycja.FLAGA_KOSZTY_POSREDNIE_NAGLOWEK)
            {
                Range rng = (Range)excelWorkSheet.Rows[wiersz, System.Type.Missing];
                // Summary rows of delegated tasks get palette index 20 and other headers get 15.
                // Failing to set the palette color is ignored.
                if (pozycja.FLAGA_ZADANIA_ZLECONE_PODSUMOWANIE)
                {
                    try
                    {
                        rng.Interior.ColorIndex = 20;
                    }
                    catch { };

                }
                else
                {
                    try
                    {
                        rng.Interior.ColorIndex = 15;
                    }
                    catch { };
                }
                rng.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                rng.Interior.Pattern = XlPattern.xlPatternSolid;
                excelWorkSheet.Cells[wiersz, KOLUMNA_ZADANIE] = pozycja.ZADANIE_TEKST;
            }
            else
            {
                // The cross-financing and delegated-task flags go to columns G and H, in the form
                // their _2_XLS properties provide.
                excelWorkSheet.Cells[wiersz, KOLUMNA_CROSS] = pozycja.CROSS_FINANCING_2_XLS;
                excelWorkSheet.Cells[wiersz, KOLUMNA_ZADANIA_ZLECONE] = pozycja.ZADANIA_ZLECONE_2_XLS;
                // Column B is set to text format before the number is written, as in the
                // institutions export, so the document number is kept exactly as typed.
                excelWorkSheet.get_Range(string.Format("B{0}", wiersz)).NumberFormat = "@";
                excelWorkSheet.Cells[wiersz, KOLUMNA_NUMER_DOKUMENTU] = pozycja.NUMER_DOKUMENTU;
                excelWorkSheet.Cells[wiersz, KOLUMNA_NUMER_INNY] = pozycja.NUMER_INNY;

                // The issue date is written only when present; otherwise the cell keeps what the
                // template held.
                if (pozycja.DOKUMENT_DATA_WYSTAWIENIA.HasValue)
                {
                    excelWorkSheet.Cells[wiersz, KOLUMNA_DATA_WYSTAWIENIA] = pozycja.DOKUMENT_DATA_WYSTAWIENIA_2_XML;
                }

                excelWorkSheet.Cells[wiersz, KOLUMNA_DATA_ZAPLATY] = pozycja.DATA_ZAPLATY_TEKST_2_XLS;

                excelWorkSheet.Cells[wiersz, KOLUMNA_NAZWA_TOWARU] = pozycja.NAZWA_TOWARU;
                excelWorkSheet.Cells[wiersz, KOLUMNA_BRUTTO] = pozycja.KWOTA_BRUTTO;
                excelWorkSheet.Cells[wiersz, KOLUMNA_NETTO] = pozycja.KWOTA_NETTO;
                excelWorkSheet.Cells[wiersz, KOLUMNA_WYD_KWAL] = pozycja.KWOTA_KWAL;
                excelWorkSheet.Cells[wiersz, KOLUMNA_VAT] = pozycja.KWOTA_VAT;
                excelWorkSheet.Cells[wiersz, KOLUMNA_ZRODLA] = pozycja.ZRODLA_FINANSOWANIA;
            }
            wiersz += 1;
        }

        #endregion

        /// <summary>
        /// This is a BackgroundWorker DoWork handler. e.Argument must be an object[] holding the
        /// file name, CWniosek and CSlownik in that order, and sender must be the worker itself,
        /// whose progress reports and cancellation the import uses. The import result becomes
        /// e.Result.
        /// </summary>
        public void LoadFileAsync(object sender, DoWorkEventArgs e)
        {
            object[] argumenty = (object[])e.Argument;
            e.Result = ImportZestawieniaDokumentow((string)argumenty[0], (CWniosek)argumenty[1], (CSlownik)argumenty[2], (BackgroundWorker)sender);
        }

        public static Boolean CheckDecimal(string str) // W CELU KONWERSJI KOMORKI Z EXCELA TYPU TEKST NA TYP DECIMAL (DZIEJE SIE TAK GDY KWOTA NIE POSIADA SEPARATORA TYSIECY)
        {
            int comma = str.LastIndexOf(",");

            if (comma == -1 && comma + 3 > str.Length)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces the documents in the application's list with those read from FileName. Every
        /// problem is recorded per sheet row and column in the returned validator. If any error is
        /// found or the worker is cancelled, the imported documents are removed again.
        /// </summary>
        public static ImportExcelValidator ImportZestawieniaDokumentow(string FileName, CWniosek cWniosek, CSlownik globalOMDictionariesCSlownik, BackgroundWorker worker)
        {
            ImportExcelValidator processStatistics = new ImportExcelValidator();
            // The count is incremented for each row that has a document number, before that row's
            // fields are checked.
            processStatistics.ZaimportowanePozycje = 0;

            try
            {
                // Tworzenie kopii Zestawienia Dokumentów  
                cWniosek.UtworzKopieZestawieniaDokumentow();

                cWniosek.UsunDokumentyZZestawienia();

                OleDbConnection oleCon = null;
                DataTable sheet = null;
                // The Jet 4.0 provider with Excel 8.0 reads .xls files and is available only to
                // 32-bit processes. By default it treats the first sheet row as column names.
                string connStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FileName + ";Extended Properties=Excel 8.0;";
                oleCon = new OleDbConnection(connStr);
                oleCon.Open();
                // The schema table lists the workbook's sheets, and the first listed entry is the
                // one imported.
                sheet = oleCon.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (sheet != null)
                {
                    string sheetName = sheet.Rows[0]["TABLE_NAME"].ToString();
                    // "select 0, *" puts a constant in DataTable column 0, which moves every sheet
                    // column up by one. Column A therefore sits at index 1 = KOLUMNA_ZADANIE,
                    // matching the export layout.
                    OleDbCommand oleCmd = new OleDbCommand(string.Format("select 0, * from [{0}]", sheetName), oleCon);
                    OleDbDataAdapter daImport = new OleDbDataAdapter(oleCmd);
                    sheet = new DataTable();
                    daImport.Fill(sheet);

                    // The first DataTable row comes from sheet row 2, because row 1 became the
                    // column names. lineNumber therefore gives sheet row numbers in the error
                    // reports.
                    int lineNumber = 2;
                    int lineNumberFirstTaskRow = -1;
                    CZestawienieDokumentowPozycja parent = null;

                    // zlecone is an offset added to the amount and source column indexes. It is 0
                    // for files that have the delegated-tasks column and -1 for files without it.
                    int zlecone = 0;
                    // nowa wersja zestawienie dokumentów takiej kolumny nie posiada
                    if (sheet.Columns[8].ColumnName.IndexOf("brutto") != -1)
                    {
                        zlecone--;
                    }

                    int fileRow = 0;
                    foreach (DataRow row in sheet.Rows)
                    {
                        if (worker.CancellationPending)
                        {
                            processStatistics.Cancelled = true;
                            break;
                        }
                        fileRow++;
                        // Progress is the percentage of rows handled; for example, row 50 of 200
                        // reports 25.
                        worker.ReportProgress(fileRow * 100 / sheet.Rows.Count);

                        string zadanie_tekst = Convert.ToString(row[KOLUMNA_ZADANIE]);

                        // Any text in column A starts a new group, and the matching task or header
                        // row becomes the parent for the following documents.
                        if (zadanie_tekst != "")
                        {
                            parent = cWniosek.DajWierszZadanieZestawienieDokumentow(zadanie_tekst);
                            lineNumberFirstTaskRow = lineNumber;

                        }
                        else
                        {
                            if (parent == null)
                            {
                                // A data row that comes before any task row is an error reported
                                // against column A.
                                processStatistics.AddError(lineNumber, KOLUMNA_ZADANIE, "");
                            }
                            else
                            {
                                string numer_dokumentu = "";
                                if (row[KOLUMNA_NUMER_DOKUMENTU] != DBNull.Value)
                                {
                                    // A number longer than 200 characters is recorded as an error
                                    // but is still stored; the errors found make the import remove
                                    // all imported documents at the end.
                                    if (row[KOLUMNA_NUMER_DOKUMENTU].ToString().Length > 200)
                                    {
                                        processStatistics.AddError(lineNumber, KOLUMNA_NUMER_DOKUMENTU, "Zbyt długi numer dokumentu. Maksymalna liczba znaków to 200.");
                                    }
                                    numer_dokumentu = Convert.ToString(row[KOLUMNA_NUMER_DOKUMENTU]);
                                }
                                if (numer_dokumentu != "")
                                {

                                    CZestawienieDokumentowPozycja zfp = null;
                                    processStatistics.ZaimportowanePozycje++;
                                    // The new document is attached under a task or under indirect
                                    // costs, depending on the parent's flags. If the parent has
                                    // neither flag, zfp stays null and the assignment below
                                    // throws, which the outer catch reports as an unexpected
                                    // error.
                                    if (parent.FLAGA_ZADANIE)
                                    {
                                        zfp = cWniosek.DodajDokumentDoZestawienia(parent);
                                    }
                                    if (parent.FLAGA_KOSZTY_POSREDNIE_NAGLOWEK)
                                    {
                                        zfp = cWniosek.DodajDokumentDoKosztowPosrednich(parent);
                                    }

                                    zfp.NUMER_DOKUMENTU = numer_dokumentu;

                                    if (row[KOLUMNA_NUMER_INNY] != DBNull.Value)
                                    {
                                        zfp.NUMER_INNY = Convert.ToString(row[KOLUMNA_NUMER_INNY]);
                                    }
                                    else
                                    {
                                        processStatistics.AddError(lineNumber, KOLUMNA_NUMER_INNY, "Brak wartości.");
                                    }

                                    // A missing name and an over-long name are both errors, but
                                    // only a name of 500 characters or fewer is stored.
                                    if (row[KOLUMNA_NAZWA_TOWARU] != DBNull.Value)
                                    {
                                        string nazwa = Convert.ToString(row[KOLUMNA_NAZWA_TOWARU]);
                                        if (nazwa.Length > 500)
                                        {
                                            processStatistics.AddError(lineNumber, KOLUMNA_NAZWA_TOWARU, "Zbyt długa nazwa towaru. Maksymalna liczba znaków wynosi 500.");
                                        }
                                        else
                                        {
                                            zfp.NAZWA_TOWARU = nazwa;
                                        }
                                    }
                                    else
                                    {
                                        processStatistics.AddError(lineNumber, KOLUMNA_NAZWA_TOWARU, "Brak wartości. ");
                                    }

                                    try
                                    {
                                        // The amount fields share one pattern: an empty cell only
                                        // produces a warning, a value that fails
                                        // CzyDwaZnakiPoPrzecinku is an error, and a conversion
                                        // exception is an error carrying its message.
                                        // Convert.ToDecimal(string) parses with the current thread
                                        // culture, which the import does not change.
                                        if (row[KOLUMNA_BRUTTO + zlecone] != DBNull.Value)
                                        {
                                            String brutto = row[KOLUMNA_BRUTTO + zlecone].ToString();
                                            if (Utils.CzyDwaZnakiPoPrzecinku(brutto))
                                            {
                                                zfp.KWOTA_BRUTTO = Convert.ToDecimal(brutto);
                                            }
                                            else
                                            {
                                                processStatistics.AddError(lineNumber, KOLUMNA_BRUTTO, "Liczba w komórce posiada więcej niż 2 znaki po przecinku.");
                                            }
                                        }
                                        else
                                        {
                                            processStatistics.AddWarning(lineNumber, KOLUMNA_BRUTTO, "");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        processStatistics.AddError(lineNumber, KOLUMNA_BRUTTO, ex.Message);
                                    }

                                    try
                                    {
                                        if (row[KOLUMNA_NETTO + zlecone] != DBNull.Value)
                                        {
                                            String netto = row[KOLUMNA_NETTO + zlecone].ToString();
                                            if (Utils.CzyDwaZnakiPoPrzecinku(netto))
                                            {
                                                zfp.KWOTA_NETTO = Convert.ToDecimal(netto);
                                            }
                                            else
                                            {
                                                processStatistics.AddError(lineNumber, KOLUMNA_NETTO, "Liczba w komórce posiada więcej niż 2 znaki po przecinku.");
                                            }
                                        }
                                        else
                                        {
                                            processStatistics.AddWarning(lineNumber, KOLUMNA_NETTO, "");
                                        }
                                    }
                                    catch (Exception ex) { processStatistics.AddError(lineNumber, KOLUMNA_NETTO, ex.Message); }

                                    try
                                    {
                                        if (row[KOLUMNA_WYD_KWAL + zlecone] != DBNull.Value)
                                        {
                                            String kwal = row[KOLUMNA_WYD_KWAL + zlecone].ToString();
                                            if (Utils.CzyDwaZnakiPoPrzecinku(kwal))
                                            {
                                                zfp.KWOTA_KWAL = Convert.ToDecimal(kwal);
                                            }
                                            else
                                            {
                                                processStatistics.AddError(lineNumber, KOLUMNA_WYD_KWAL, "Liczba w komórce posiada więcej niż 2 znaki po przecinku.");
                                            }
                                        }
                                        else
                                        {
                                            processStatistics.AddWarning(lineNumber, KOLUMNA_WYD_KWAL, "");
                                        }

                                    }
                                    catch (Exception ex) { processStatistics.AddError(lineNumber, KOLUMNA_WYD_KWAL, ex.Message); }
                                    try
                                    {
                                        if (row[KOLUMNA_VAT + zlecone] != DBNull.Value)
                                        {
                                            string vat = row[KOLUMNA_VAT + zlecone].ToString();
                                            if (Utils.CzyDwaZnakiPoPrzecinku(vat))
                                            {
                                                zfp.KWOTA_VAT = Convert.ToDecimal(vat);
                                            }
                                            else
                                            {
                                                processStatistics.AddError(lineNumber, KOLUMNA_VAT, "Liczba w komórce posiada więcej niż 2 znaki po przecinku.");
                                            }
                                        }
                                        else
                                        {
                                            processStatistics.AddWarning(lineNumber, KOLUMNA_VAT, "");
                                        }
                                    }
                                    catch (Exception ex) { processStatistics.AddError(lineNumber, KOLUMNA_VAT, ex.Message); }

                                    if (row[KOLUMNA_ZRODLA + zlecone] != DBNull.Value)
                                    {
                                        String zrodla = Convert.ToString(row[KOLUMNA_ZRODLA + zlecone]);
                                        // The funding source is kept only if the dictionary knows
                                        // it; ELEM returning null is an error. An empty source
                                        // cell is simply skipped.
                                        if (globalOMDictionariesCSlownik.ELEM(zrodla, false) == null)
                                        {
                                            processStatistics.AddError(lineNumber, KOLUMNA_ZRODLA, "");
                                        }
                                        else
                                        {
                                            zfp.ZRODLA_FINANSOWANIA = zrodla;
                                        }
                                    }

                                    try
                                    {
                                        if (row[KOLUMNA_DATA_WYSTAWIENIA] != DBNull.Value)
                                        {
                                            // The issue date goes through CConvert.StringToDate,
                                            // and any exception it throws becomes an error on
                                            // column D.
                                            zfp.DOKUMENT_DATA_WYSTAWIENIA = CConvert.StringToDate(Convert.ToString(row[KOLUMNA_DATA_WYSTAWIENIA]));
                                        }
                                    }
                                    catch (Exception ex) { processStatistics.AddError(lineNumber, KOLUMNA_DATA_WYSTAWIENIA, ex.Message); }

                                    try
                                    {
                                        if (row[KOLUMNA_DATA_ZAPLATY] != DBNull.Value)
                                        {
                                            zfp.DATA_ZAPLATY_TEKST_2_XLS = Convert.ToString(row[KOLUMNA_DATA_ZAPLATY]);
                                        }
                                    }
                                    catch (Exception ex) { processStatistics.AddError(lineNumber, KOLUMNA_DATA_ZAPLATY, ex.Message); }

                                    // DBNull.ToString() is the empty string, so an empty cell
                                    // fails the N/T test and is an error; the inner DBNull check
                                    // therefore always passes. The value is stored as read,
                                    // without the trimming or upper-casing used in the test.
                                    if (row[KOLUMNA_CROSS].ToString().ToUpperInvariant().Trim() == "N" || row[KOLUMNA_CROSS].ToString().ToUpperInvariant().Trim() == "T")
                                    {
                                        if (row[KOLUMNA_CROSS] != DBNull.Value)
                                        {
                                            zfp.CROSS_FINANCING_2_XLS = Convert.ToString(row[KOLUMNA_CROSS]);
                                        }
                                    }
                                    else
                                    {
                                        processStatistics.AddError(lineNumber, KOLUMNA_CROSS, "Nieprawidłowa wartość");
                                    }
                                    // The delegated-tasks flag is checked only in the layout that
                                    // has that column.
                                    if (zlecone == 0)
                                    {
                                        if (row[KOLUMNA_ZADANIA_ZLECONE].ToString().ToUpperInvariant().Trim() == "N" || row[KOLUMNA_ZADANIA_ZLECONE].ToString().ToUpperInvariant().Trim() == "T")
                                        {
                                            if (row[KOLUMNA_ZADANIA_ZLECONE] != DBNull.Value)
                                            {
                                                zfp.ZADANIA_ZLECONE_2_XLS = Convert.ToString(row[KOLUMNA_ZADANIA_ZLECONE]);

                                            }
                                        }
                                        else
                                        {
                                            processStatistics.AddError(lineNumber, KOLUMNA_ZADANIA_ZLECONE, "Nieprawidłowa wartość");
                                        }
                                    }
                                }
                                else
                                {
                                    bool isLineNotEmpty = false;
                                    foreach (Object obj in row.ItemArray)
                                    {
                                        // The value "0" counts as empty, which is how the constant
                                        // column added by the query is kept from making every row
                                        // look filled.
                                        if (!(obj.ToString() == "" || obj.ToString() == "0"))
                                        {
                                            isLineNotEmpty = true;
                                            break;
                                        }
                                    }

                                    if (lineNumberFirstTaskRow != lineNumber)
                                    {
                                        // A row with any content but no document number is an
                                        // error, while fully blank rows are skipped silently.
                                        if (isLineNotEmpty)
                                        {
                                            processStatistics.AddError(lineNumber, KOLUMNA_NUMER_DOKUMENTU, "Brak wartości");
                                        }
                                    }

                                }
                            }
                        }

                        lineNumber++;
                    }
                }

                // On any error or a pending cancellation, the documents added so far are removed
                // again, and the copy made at the start is left in place.
                if (processStatistics.errorList.Count > 0 || worker.CancellationPending)
                {
                    cWniosek.UsunDokumentyZZestawienia();
                }

                return processStatistics;
            }
            catch (Exception ex)
            {
                // Any exception not caught per field ends the import at that point. The caller
                // gets the validator with UnexpectedError set and the message and exception source
                // combined into ErrorMessage.
                processStatistics.UnexpectedError = true;
                processStatistics.ErrorMessage = "mess:" + ex.Message + " source:" + ex.Source.ToString();
                return processStatistics;
            }
        }
        /// <summary>
        /// This paged version processes one window of sheet rows per call and asks for confirmation
        /// first when documents already exist. The ref arguments carry paging state between calls:
        /// pageSize grows for rows that are not documents, RowsCount receives the sheet's total row
        /// count, and nazwaZadania carries the last task across page boundaries.
        /// </summary>
        public static void ImportZestawieniaDokumentowStronicowanie(Int32 StartIndex, ref int pageSize, string FileName, ref int RowsCount, ref string nazwaZadania, CWniosek cWniosek, CSlownik globalOMDictionariesCSlownik)
        {
            bool FirstRow = true;
            if (cWniosek.SprawdzCzyIsniejaPozycjeZestawieniaDokumentow())
            {
                DialogResult result = MessageBox.Show("Na zestawieniu dokumentów znajdują się już pozycje. Zostaną one nadpisane. Kontynuować?", "Import z Excela", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.No)
                    return;
            }

            ImportExcelValidator processStatistics = new ImportExcelValidator();

            OleDbConnection oleCon = null;
            DataTable sheet = null;
            string connStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FileName + ";Extended Properties=Excel 8.0;";
            oleCon = new OleDbConnection(connStr);
            // The whole sheet is read again on every call; only the loop below is limited to the
            // page.
            oleCon.Open();
            sheet = oleCon.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
            if (sheet != null)
            {
                string sheetName = sheet.Rows[0]["TABLE_NAME"].ToString();
                OleDbCommand oleCmd = new OleDbCommand(string.Format("select 0, * from [{0}]", sheetName), oleCon);
                OleDbDataAdapter daImport = new OleDbDataAdapter(oleCmd);
                sheet = new DataTable();
                daImport.Fill(sheet);

                int lineNumber = StartIndex;
                int lineNumberFirstTaskRow = -1;
                CZestawienieDokumentowPozycja parent = null;
                // The total is reported back so the caller can tell how many pages the sheet
                // needs.
                RowsCount = sheet.Rows.Count;

                // The bound is read again on every pass, so each increment of pageSize below
                // extends the window by one row. For example, StartIndex 1 and pageSize 20 cover
                // indexes 0–20, and one task row in that window stretches it to 21.
                for (int f = StartIndex - 1; f < pageSize + StartIndex; f++)
                {
                    // The method returns at the end of the sheet even when the window reaches past
                    // it.
                    if (f >= sheet.Rows.Count)
                    {
                        return;
                    }
                    DataRow row = sheet.Rows[f];

                    Boolean addRow = true;
                    string zadanie_tekst = Convert.ToString(row[KOLUMNA_ZADANIE]);

                    // When the page begins on a row with no task text, the task remembered from
                    // the previous page is used to find the parent. addRow is false there, so this
                    // row does not extend the page.
                    if (FirstRow && zadanie_tekst == "")
                    {
                        zadanie_tekst = nazwaZadania;
                        FirstRow = false;
                        addRow = false;
                    }

                    if (zadanie_tekst != "")
                    {
                        parent = cWniosek.DajWierszZadanieZestawienieDokumentow(zadanie_tekst);
                        nazwaZadania = zadanie_tekst;
                        lineNumberFirstTaskRow = lineNumber;
                        if (addRow)
                        {
                            // Task rows that actually appear in the file do not count toward the
                            // page, so the window grows by one for each of them.
                            pageSize++;
                            addRow = true;
                        }
                    }
                    else
                    {
                        if (parent == null)
                        {
                            processStatistics.AddError(lineNumber, KOLUMNA_ZADANIE, "");
                            // A row with no parent is also excluded from the page count.
                            pageSize++;
                        }
                        else
                        {
                            string numer_dokumentu = "";
                            if (row[KOLUMNA_NUMER_DOKUMENTU] != DBNull.Value)
                            {
                                numer_dokumentu = Convert.ToString(row[KOLUMNA_NUMER_DOKUMENTU]);
                            }
                            if (numer_dokumentu != "")
                            {

                                CZestawienieDokumentowPozycja zfp = null;
                                if (parent.FLAGA_ZADANIE)
                                {
                                    zfp = cWniosek.DodajDokumentDoZestawienia(parent);
                                }
                                if (parent.FLAGA_KOSZTY_POSREDNIE_NAGLOWEK)
                                {
                                    zfp = cWniosek.DodajDokumentDoKosztowPosrednich(parent);
                                }

                                zfp.NUMER_DOKUMENTU = numer_dokumentu;

                                if (row[KOLUMNA_NUMER_INNY] != DBNull.Value)
                                {
                                    zfp.NUMER_INNY = Convert.ToString(row[KOLUMNA_NUMER_INNY]);
                                }

                                if (row[KOLUMNA_NAZWA_TOWARU] != DBNull.Value)
                                {
                                    zfp.NAZWA_TOWARU = Convert.ToString(row[KOLUMNA_NAZWA_TOWARU]);
                                }

                                try
                                {
                                    if (row[KOLUMNA_BRUTTO] != DBNull.Value)
                                    {
                                        // Here the raw cell value goes straight to
                                        // Convert.ToDecimal, without the check on decimal places
                                        // that the main import applies.
                                        zfp.KWOTA_BRUTTO = Convert.ToDecimal(row[KOLUMNA_BRUTTO]);
                                    }
                                    else
                                    {
                                        processStatistics.AddWarning(lineNumber, KOLUMNA_BRUTTO, "");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    processStatistics.AddError(lineNumber, KOLUMNA_BRUTTO, ex.Message);
                                }

                                try
                                {
                                    if (row[KOLUMNA_NETTO] != DBNull.Value)
                                    {
                                        zfp.KWOTA_NETTO = Convert.ToDecimal(row[KOLUMNA_NETTO]);
                                    }
                                    else
                                    {
                                        processStatistics.AddWarning(lineNumber, KOLUMNA_NETTO, "");
                                    }
                                }
                                catch (Exception ex) { processStatistics.AddError(lineNumber, KOLUMNA_NETTO, ex.Message); }
                                try
                                {
                                    if (row[KOLUMNA_WYD_KWAL] != DBNull.Value)
                                    {
                                        zfp.KWOTA_KWAL = Convert.ToDecimal(row[KOLUMNA_WYD_KWAL]);
                                    }
                                    else
                                    {
                                        processStatistics.AddWarning(lineNumber, KOLUMNA_WYD_KWAL, "");
                                    }
                                }
                                catch (Exception ex) { processStatistics.AddError(lineNumber, KOLUMNA_WYD_KWAL, ex.Message); }
                                try
                                {
                                    if (row[KOLUMNA_VAT] != DBNull.Value)
                                    {
                                        zfp.KWOTA_VAT = Convert.ToDecimal(row[KOLUMNA_VAT]);
                                    }
                                    else
                                    {
                                        processStatistics.AddWarning(lineNumber, KOLUMNA_VAT, "");
                                    }
                                }
                                catch (Exception ex) { processStatistics.AddError(lineNumber, KOLUMNA_VAT, ex.Message); }
                                if (row[KOLUMNA_ZRODLA] != DBNull.Value)
                                {
                                    string zrodla = Convert.ToString(row[KOLUMNA_ZRODLA]);
                                    if (globalOMDictionariesCSlownik.ELEM(zrodla, false) == null)
                                    {
                                        processStatistics.AddError(lineNumber, KOLUMNA_ZRODLA, "");
                                    }
                                    else
                                    {
                                        zfp.ZRODLA_FINANSOWANIA = zrodla;
                                    }
                                }

                                try
                                {
                                    if (row[KOLUMNA_DATA_WYSTAWIENIA] != DBNull.Value)
                                    {
                                        zfp.DOKUMENT_DATA_WYSTAWIENIA = CConvert.StringToDate(Convert.ToString(row[KOLUMNA_DATA_WYSTAWIENIA]));
                                    }
                                }
                                catch (Exception ex) { processStatistics.AddError(lineNumber, KOLUMNA_DATA_WYSTAWIENIA, ex.Message); }

                                try
                                {
                                    if (row[KOLUMNA_DATA_ZAPLATY] != DBNull.Value)
                                    {
                                        zfp.DATA_ZAPLATY_TEKST_2_XLS = Convert.ToString(row[KOLUMNA_DATA_ZAPLATY]);
                                    }
                                }
                                catch (Exception ex) { processStatistics.AddError(lineNumber, KOLUMNA_DATA_ZAPLATY, ex.Message); }

                                // This test compares exactly, case-sensitively and without
                                // trimming, unlike the main import, so "t" or " T" is an error
                                // here.
                                if (row[KOLUMNA_CROSS].ToString() == "N" || row[KOLUMNA_CROSS].ToString() == "T")
                                {
                                    if (row[KOLUMNA_CROSS] != DBNull.Value)
                                    {
                                        zfp.CROSS_FINANCING_2_XLS = Convert.ToString(row[KOLUMNA_CROSS]);
                                    }
                                }
                                else
                                {
                                    processStatistics.AddError(lineNumber, KOLUMNA_CROSS, "Nieprawidłowa wartość");
                                }

                            }
                            else
                            {
                                // Rows without a document number do not count toward the page,
                                // whether they are blank or faulty.
                                pageSize++;
                                {
                                    bool isLineNotEmpty = false;
                                    foreach (Object obj in row.ItemArray)
                                    {
                                        if (!(obj.ToString() == "" || obj.ToString() == "0"))
                                        {
                                            isLineNotEmpty = true;
                                            break;
                                        }
                                    }

                                    if (lineNumberFirstTaskRow != lineNumber)
                                    {
                                        if (isLineNotEmpty)
                                        {
                                            processStatistics.AddError(lineNumber, KOLUMNA_NUMER_DOKUMENTU, "Brak wartości");
                                        }
                                    }

                                }
                            }
                        }
                    }
                    lineNumber++;
                }
            }
        }
        /// <summary>
        /// Exports the progress list of a GWPIGObj application using the IG column layout, into the
        /// first *.dat template found.
        /// </summary>
        public static void EksportZestawieniaDokumentowIG(string FileName, GWPIGObj.CWniosek cWniosek)
        {
            CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Application excelApp = new Microsoft.Office.Interop.Excel.Application();

                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

                // The wildcard means whichever .dat file NazwaSzablonu finds first in the Template
                // folder is used as the template.
                Workbook excelWorkBook = excelApp.Workbooks.Open(
                    NazwaSzablonu("*.dat"), Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, System.Reflection.Missing.Value, System.Reflection.Missing.Value
                );
                Worksheet excelWorkSheet = (Worksheet)excelWorkBook.Worksheets[1];
                // Items start at row 2, below the template's row 1.
                int wiersz = 2;

                foreach (GWPIGObj.CPozycjaPostepFinansowy pozycja in cWniosek.PostepFinansowyPoPriorytecie)
                {
                    ExportPozycja2ExcelIG(ref wiersz, pozycja, ref excelWorkSheet, ref excelApp);

                    // Each task row is followed by a blank row; the empty string is written only
                    // to occupy the cell.
                    if (pozycja.FLAGA_ZADANIE)
                    {
                        excelWorkSheet.Cells[wiersz, KOLUMNA_NUMER_DOKUMENTU_IG] = "";
                        wiersz++;
                    }
                }

                excelWorkBook.Close(true, FileName, Type.Missing);
                excelApp.Quit();
            }

            catch (Exception ex)
            {
                Thread.CurrentThread.CurrentCulture = oldCulture;
                throw new Exception(ex.Message);
            }
            Thread.CurrentThread.CurrentCulture = oldCulture;
        }

        #region FUNKCJE POMOCNICZE ZESTAWIENIA DOKUMENTOW

        /// <summary>
        /// Writes one IG item at the cursor. Task rows get shading and their NUMER_DOKUMENTU in
        /// column A, which the IG import reads back as the task name, while document rows fill B–J.
        /// </summary>
        private static void ExportPozycja2ExcelIG(ref int wiersz, GWPIGObj.CPozycjaPostepFinansowy pozycja, ref Worksheet excelWorkSheet, ref Application excelApp)
        {
            // As in the main export, skipped items use no row.
            if (!pozycja.EksportujDoExcela())
            {
                return;
            }
            if (pozycja.FLAGA_ZADANIE)
            {
                Range rng = (Range)excelWorkSheet.Rows[wiersz, System.Type.Missing];
                rng.Interior.ColorIndex = 15;
                rng.Interior.Pattern = XlPattern.xlPatternSolid;
                rng.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                excelWorkSheet.Cells[wiersz, KOLUMNA_ZADANIE_IG] = pozycja.NUMER_DOKUMENTU;
            }
            else
            {
                excelWorkSheet.Cells[wiersz, KOLUMNA_NUMER_DOKUMENTU_IG] = pozycja.NUMER_DOKUMENTU;
                excelWorkSheet.Cells[wiersz, KOLUMNA_NUMER_INNY_IG] = pozycja.NUMER_INNY;
                if (pozycja.DOKUMENT_DATA_WYSTAWIENIA.HasValue)
                {
                    excelWorkSheet.Cells[wiersz, KOLUMNA_DATA_WYSTAWIENIA_IG] = pozycja.DOKUMENT_DATA_WYSTAWIENIA_2_XML;
                }
                // The payment date is written only when it is non-empty, so the template's cell is
                // otherwise left unchanged.
                if (pozycja.DATA_ZAPLATY_TEKST_2_XLS != "")
                {
                    excelWorkSheet.Cells[wiersz, KOLUMNA_DATA_ZAPLATY_IG] = pozycja.DATA_ZAPLATY_TEKST_2_XLS;
                }
                excelWorkSheet.Cells[wiersz, KOLUMNA_NAZWA_TOWARU_IG] = pozycja.NAZWA_TOWARU;
                excelWorkSheet.Cells[wiersz, KOLUMNA_BRUTTO_IG] = pozycja.KWOTA_BRUTTO;
                excelWorkSheet.Cells[wiersz, KOLUMNA_NETTO_IG] = pozycja.KWOTA_NETTO;
                excelWorkSheet.Cells[wiersz, KOLUMNA_WYD_KWAL_IG] = pozycja.KWOTA_KWAL;
                excelWorkSheet.Cells[wiersz, KOLUMNA_VAT_IG] = pozycja.KWOTA_VAT;
            }
            wiersz += 1;
        }


        #endregion

        /// <summary>
        /// Rebuilds the IG progress list from the file, after asking for confirmation if documents
        /// already exist. Conversion problems are reported one message box at a time, and the
        /// import continues with that field left unset.
        /// </summary>
        public static void ImportZestawieniaDokumentowIG(string FileName, GWPIGObj.CWniosek cWniosek)
        {
            if (cWniosek.SprawdzCzyIsniejaPozycjeZestawieniaDokumentow())
            {
                DialogResult result = MessageBox.Show("Na zestawieniu dokumentów znajdują się już pozycje. Zostaną one nadpisane. Kontynuować?", "Import z Excela", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.No)
                    return;
            }

            // Existing documents are removed before the file is opened, so the confirmation above
            // is the only chance to keep them.
            cWniosek.UsunDokumentyZZestawienia();
            OleDbConnection oleCon = null;
            DataTable sheet = null;
            string connStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FileName + ";Extended Properties=Excel 8.0;";
            oleCon = new OleDbConnection(connStr);
            oleCon.Open();
            sheet = oleCon.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
            if (sheet != null)
            {
                string sheetName = sheet.Rows[0]["TABLE_NAME"].ToString();
                OleDbCommand oleCmd = new OleDbCommand(string.Format("select 0, * from [{0}]", sheetName), oleCon);
                OleDbDataAdapter daImport = new OleDbDataAdapter(oleCmd);
                sheet = new DataTable();
                daImport.Fill(sheet);

                #region zestawienie dokumentow

                GWPIGObj.CPozycjaPostepFinansowy parent = null;

                foreach (DataRow row in sheet.Rows)
                {
                    string zadanie_tekst = Convert.ToString(row[KOLUMNA_ZADANIE_IG]);

                    // Text in column A selects the task, and the following documents are inserted
                    // right after it.
                    if (zadanie_tekst != "")
                    {
                        parent = cWniosek.DajWierszZadanieZestawienieDokumentow(zadanie_tekst);
                    }
                    else
                    {
                        string numer_dokumentu = "";
                        if (row[KOLUMNA_NUMER_DOKUMENTU_IG] != DBNull.Value)
                        {
                            numer_dokumentu = Convert.ToString(row[KOLUMNA_NUMER_DOKUMENTU_IG]);
                        }
                        if (numer_dokumentu != "")
                        {

                            // The new row is created first and only then positioned in the list,
                            // before any of its fields are filled.
                            GWPIGObj.CPozycjaPostepFinansowy zfp = cWniosek.PostepFinansowyUtworzNowyWiersz();
                            if (parent != null)
                            {
                                cWniosek.PostepFinansowyPoPriorytecie.Insert(cWniosek.PostepFinansowyPoPriorytecie.IndexOf(parent) + 1, zfp);
                                parent = zfp; // następny dokument zadania za tym, w kolejności z pliku
                            }
                            else
                            {
                                // Without a parent, the document is inserted before the list's
                                // last element.
                                cWniosek.PostepFinansowyPoPriorytecie.Insert(cWniosek.PostepFinansowyPoPriorytecie.Count - 1, zfp);
                            }

                            zfp.NUMER_DOKUMENTU = numer_dokumentu;

                            if (row[KOLUMNA_NUMER_INNY_IG] != DBNull.Value)
                            {
                                zfp.NUMER_INNY = Convert.ToString(row[KOLUMNA_NUMER_INNY_IG]);
                            }

                            if (row[KOLUMNA_NAZWA_TOWARU_IG] != DBNull.Value)
                            {
                                zfp.NAZWA_TOWARU = Convert.ToString(row[KOLUMNA_NAZWA_TOWARU_IG]);
                            }

                            // Each amount is converted on its own, so one bad cell shows a message
                            // box and only that amount stays unset.
                            try
                            {
                                if (row[KOLUMNA_BRUTTO_IG] != DBNull.Value)
                                {
                                    zfp.KWOTA_BRUTTO = Convert.ToDecimal(row[KOLUMNA_BRUTTO_IG]);
                                }
                            }
                            catch { MessageBox.Show("Nie udało się wstawić wartości brutto - sprawdź, czy wprowadzono ją prawidłowo"); }

                            try
                            {
                                if (row[KOLUMNA_NETTO_IG] != DBNull.Value)
                                {
                                    zfp.KWOTA_NETTO = Convert.ToDecimal(row[KOLUMNA_NETTO_IG]);
                                }
                            }
                            catch { MessageBox.Show("Nie udało się wstawić wartości netto - sprawdź, czy wprowadzono ją prawidłowo"); }

                            try
                            {
                                if (row[KOLUMNA_WYD_KWAL_IG] != DBNull.Value)
                                {
                                    zfp.KWOTA_KWAL = Convert.ToDecimal(row[KOLUMNA_WYD_KWAL_IG]);
                                }
                            }
                            catch { MessageBox.Show("Nie udało się wstawić kwoty wydatków kwalifikolwanych - sprawdź, czy wprowadzono ją prawidłowo"); }

                            try
                            {
                                if (row[KOLUMNA_VAT_IG] != DBNull.Value)
                                {
                                    zfp.KWOTA_VAT = Convert.ToDecimal(row[KOLUMNA_VAT_IG]);
                                }
                            }
                            catch { MessageBox.Show("Nie udało się wstawić wartości VAT - sprawdź, czy wprowadzono ją prawidłowo"); }

                            if (row[KOLUMNA_DATA_WYSTAWIENIA_IG] != DBNull.Value)
                            {
                                try
                                {
                                    zfp.DOKUMENT_DATA_WYSTAWIENIA = CConvert.StringToDate(Convert.ToString(row[KOLUMNA_DATA_WYSTAWIENIA_IG]));
                                }
                                catch { MessageBox.Show("Nie udało się wstawić daty wystawienia dokumentu - sprawdź, czy wprowadzono ją w formacie 'RRRR.MM.DD'"); }
                            }

                            // Besides empty cells, the literal text "NULL" is also treated as
                            // having no payment date.
                            if (row[KOLUMNA_DATA_ZAPLATY_IG] != DBNull.Value && row[KOLUMNA_DATA_ZAPLATY_IG].ToString() != "NULL")
                            {
                                try
                                {
                                    zfp.DATA_ZAPLATY_TEKST_2_XLS = Convert.ToString(row[KOLUMNA_DATA_ZAPLATY_IG]);
                                }
                                catch { MessageBox.Show("Nie udało się wstawić daty zapłaty - sprawdź, czy wprowadzono ją w formacie 'RRRR.MM.DD'"); }
                            }
                        }
                    }
                }

                #endregion
            }

            // PrzenumerujDokumenty runs once, after every row has been inserted, so it sees the
            // final order of the list.
            cWniosek.PrzenumerujDokumenty();
        }
    }
}

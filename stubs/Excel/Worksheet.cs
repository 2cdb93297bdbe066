// Stand-in for Microsoft Excel (Microsoft.Office.Interop.Excel): a worksheet and its ranges over an NPOI sheet.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Microsoft.Office.Interop.Excel
{
    public class Worksheet
    {
        private readonly Workbook workbook;
        private readonly ISheet arkusz;

        internal Worksheet(Workbook workbook, ISheet arkusz)
        {
            this.workbook = workbook;
            this.arkusz = arkusz;
        }

        public string Name
        {
            get { return arkusz.SheetName; }
            set { workbook.Skoroszyt.SetSheetName(workbook.Skoroszyt.GetSheetIndex(arkusz), value); }
        }

        public Range Cells
        {
            get { return new Range(arkusz, 1, 1, Range.MAX_WIERSZ, Range.MAX_KOLUMNA); }
        }

        public Range Rows
        {
            get { return Cells; }
        }

        public Application Application
        {
            get { return workbook.Application; }
        }

        public void Activate()
        {
            workbook.Skoroszyt.SetActiveSheet(workbook.Skoroszyt.GetSheetIndex(arkusz));
            workbook.Application.ActiveWorkbook = workbook;
        }

        /// <summary>
        /// Prostokąt między dwiema komórkami (adres "A1" albo Range), w dowolnej kolejności
        /// </summary>
        public Range get_Range(object Cell1, object Cell2 = null)
        {
            Range a = Komorka(Cell1);
            Range b = Cell2 is string || Cell2 is Range ? Komorka(Cell2) : a;
            return new Range(arkusz, Math.Min(a.Wiersz1, b.Wiersz1), Math.Min(a.Kolumna1, b.Kolumna1),
                Math.Max(a.Wiersz2, b.Wiersz2), Math.Max(a.Kolumna2, b.Kolumna2));
        }

        private Range Komorka(object adres)
        {
            if (adres is Range)
            {
                return (Range)adres;
            }
            Match czesci = Regex.Match(((string)adres).ToUpperInvariant(), "^([A-Z]+)([0-9]+)$");
            int kolumna = 0;
            foreach (char litera in czesci.Groups[1].Value)
            {
                kolumna = kolumna * 26 + litera - 'A' + 1;
            }
            int wiersz = int.Parse(czesci.Groups[2].Value);
            return new Range(arkusz, wiersz, kolumna, wiersz, kolumna);
        }
    }

    public class Range
    {
        internal const int MAX_WIERSZ = 65536;
        internal const int MAX_KOLUMNA = 256;

        private readonly ISheet arkusz;
        internal readonly int Wiersz1, Kolumna1, Wiersz2, Kolumna2;

        internal Range(ISheet arkusz, int wiersz1, int kolumna1, int wiersz2, int kolumna2)
        {
            this.arkusz = arkusz;
            Wiersz1 = wiersz1;
            Kolumna1 = kolumna1;
            Wiersz2 = wiersz2;
            Kolumna2 = kolumna2;
        }

        /// <summary>
        /// In this stub, Interior, Font and Borders only keep what is set on them and never touch
        /// the NPOI sheet, and each Range gets fresh ones. Excel applies such formatting to the
        /// cells.
        /// </summary>
        public Interior Interior { get; } = new Interior();
        public Font Font { get; } = new Font();
        public Borders Borders { get; } = new Borders();
        /// <summary>
        /// These four are only stored, so alignment, row height, wrapping and number formats are
        /// not applied, unlike in Excel.
        /// </summary>
        public object HorizontalAlignment { get; set; }
        public object RowHeight { get; set; }
        public object WrapText { get; set; }
        public object NumberFormat { get; set; }

        /// <summary>
        /// Komórka [wiersz, kolumna] względem początku zakresu; [wiersz, Missing] to cały wiersz
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int wiersz = Wiersz1 + Convert.ToInt32(RowIndex) - 1;
                if (ColumnIndex is Missing)
                {
                    return new Range(arkusz, wiersz, 1, wiersz, MAX_KOLUMNA);
                }
                int kolumna = Kolumna1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(arkusz, wiersz, kolumna, wiersz, kolumna);
            }
            set
            {
                ((Range)this[RowIndex, ColumnIndex]).UstawWartosc(value);
            }
        }

        public Range EntireRow
        {
            get { return new Range(arkusz, Wiersz1, 1, Wiersz2, MAX_KOLUMNA); }
        }

        /// <summary>
        /// Shift and CopyOrigin are ignored here: whole rows always move down by the range height,
        /// even for a range narrower than a row. Excel honours the shift direction and CopyOrigin.
        /// </summary>
        public void Insert(object Shift, object CopyOrigin)
        {
            if (Wiersz1 - 1 <= arkusz.LastRowNum)
            {
                arkusz.ShiftRows(Wiersz1 - 1, arkusz.LastRowNum, Wiersz2 - Wiersz1 + 1);
            }
        }

        /// <summary>
        /// Shift is ignored here: whole rows are removed and the rows below move up, even for a
        /// partial range, unlike in Excel.
        /// </summary>
        public void Delete(object Shift)
        {
            for (int wiersz = Wiersz1 - 1; wiersz < Wiersz2; wiersz++)
            {
                IRow usuwany = arkusz.GetRow(wiersz);
                if (usuwany != null)
                {
                    arkusz.RemoveRow(usuwany);
                }
            }
            if (Wiersz2 <= arkusz.LastRowNum)
            {
                arkusz.ShiftRows(Wiersz2, arkusz.LastRowNum, Wiersz1 - Wiersz2 - 1);
            }
        }

        /// <summary>
        /// Jak w Excelu: pierwsza niepusta wartość zakresu (wierszami, od lewej) trafia do lewej górnej komórki, pozostałe są czyszczone
        /// </summary>
        public void Merge(object Across)
        {
            // Across is ignored here, so even when it is true the range is merged as one area.
            // Excel then merges each row separately.
            object wartosc = null;
            ICellStyle styl = null;
            for (int wiersz = Wiersz1 - 1; wiersz < Wiersz2; wiersz++)
            {
                IRow rzad = arkusz.GetRow(wiersz);
                for (int kolumna = Kolumna1 - 1; rzad != null && kolumna < Kolumna2; kolumna++)
                {
                    ICell komorka = rzad.GetCell(kolumna);
                    if (komorka == null || komorka.CellType == CellType.Blank)
                    {
                        continue;
                    }
                    if (wartosc == null)
                    {
                        wartosc = komorka.CellType == CellType.Numeric ? (object)komorka.NumericCellValue : komorka.StringCellValue;
                        styl = komorka.CellStyle;
                    }
                    komorka.SetBlank();
                }
            }
            if (wartosc != null)
            {
                UstawWartosc(wartosc);
                arkusz.GetRow(Wiersz1 - 1).GetCell(Kolumna1 - 1).CellStyle = styl;
            }
            arkusz.AddMergedRegion(new CellRangeAddress(Wiersz1 - 1, Wiersz2 - 1, Kolumna1 - 1, Kolumna2 - 1));
        }

        private void UstawWartosc(object wartosc)
        {
            IRow wiersz = arkusz.GetRow(Wiersz1 - 1) ?? arkusz.CreateRow(Wiersz1 - 1);
            ICell komorka = wiersz.GetCell(Kolumna1 - 1) ?? wiersz.CreateCell(Kolumna1 - 1);
            if (wartosc == null)
            {
                komorka.SetBlank();
            }
            else if (wartosc is string)
            {
                komorka.SetCellValue((string)wartosc);
            }
            else if (wartosc is DateTime)
            {
                komorka.SetCellValue((DateTime)wartosc);
                komorka.CellStyle = arkusz.Workbook.CreateCellStyle();
                komorka.CellStyle.DataFormat = 14;
            }
            else
            {
                komorka.SetCellValue(Convert.ToDouble(wartosc));
            }
        }
    }

    public class Interior
    {
        public object Color { get; set; }
        public object ColorIndex { get; set; }
        public object Pattern { get; set; }
    }

    public class Font
    {
        public object Color { get; set; }
        public object Italic { get; set; }
        public object Size { get; set; }
        public object Bold { get; set; }
    }

    public class Borders
    {
        private readonly Dictionary<XlBordersIndex, Border> krawedzie = new Dictionary<XlBordersIndex, Border>();

        public Border this[XlBordersIndex Index]
        {
            get
            {
                if (!krawedzie.ContainsKey(Index))
                {
                    krawedzie[Index] = new Border();
                }
                return krawedzie[Index];
            }
        }
    }

    public class Border
    {
        public object Color { get; set; }
        public object Weight { get; set; }
    }
}

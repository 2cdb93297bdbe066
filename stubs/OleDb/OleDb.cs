// Stand-in for the Jet OLE DB provider (Microsoft.Jet.OLEDB.4.0, Extended Properties=Excel 8.0), which can't be had
// here (Mono's System.Data.OleDb is not implemented): only the members GWOP2Excel's Helper calls, compiled into
// GWOP2Excel, reading the .xls through NPOI as Jet reads an Excel sheet. Not Jet's own code.
using System.Data.Common;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace System.Data.OleDb
{
    /// <summary>
    /// Reads an .xls file through NPOI and serves its sheets in the shape of the Jet Excel
    /// provider's results: first as a list of "Sheet$" table names, then as data tables for a
    /// "select 0, * from [Sheet$]" query.
    /// </summary>
    internal static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("815fa56c-e1f0-40a5-bc6d-1990541929fd");
    }

    internal class OleDbConnection
    {
        private readonly string plik;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder ustawienia = new DbConnectionStringBuilder { ConnectionString = connectionString };
            plik = (string)ustawienia["Data Source"];
        }

        internal HSSFWorkbook Skoroszyt { get; private set; }

        public void Open()
        {
            using (FileStream strumien = File.OpenRead(plik))
            {
                Skoroszyt = new HSSFWorkbook(strumien);
            }
        }

        /// <summary>
        /// Arkusze skoroszytu jako tabele "Nazwa$"
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            // The schema guid and the restrictions are ignored, and only a TABLE_NAME column is
            // filled, whereas the real OleDbConnection filters by them and also returns catalog,
            // schema and table type columns.
            DataTable tabele = new DataTable();
            tabele.Columns.Add("TABLE_NAME");
            for (int i = 0; i < Skoroszyt.NumberOfSheets; i++)
            {
                tabele.Rows.Add(Skoroszyt.GetSheetName(i) + "$");
            }
            return tabele;
        }
    }

    internal class OleDbCommand
    {
        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public string CommandText { get; private set; }
        public OleDbConnection Connection { get; private set; }
    }

    internal class OleDbDataAdapter
    {
        private readonly OleDbCommand polecenie;

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            polecenie = selectCommand;
        }

        /// <summary>
        /// "select 0, * from [Arkusz$]": kolumna stałej, potem kolumny arkusza nazwane wierszem nagłówka (F1, F2... gdy pusty),
        /// wiersz tabeli na każdy wiersz arkusza za nagłówkiem
        /// </summary>
        public int Fill(DataTable dataTable)
        {
            // Only the sheet name between "[" and "$]" is taken from the command text, and the
            // rest is not run as SQL, unlike the real provider.
            string tekst = polecenie.CommandText;
            int poczatek = tekst.IndexOf('[') + 1;
            ISheet arkusz = polecenie.Connection.Skoroszyt.GetSheet(tekst.Substring(poczatek, tekst.IndexOf("$]") - poczatek));

            int kolumny = 0;
            for (int w = 0; w <= arkusz.LastRowNum; w++)
            {
                kolumny = Math.Max(kolumny, arkusz.GetRow(w)?.LastCellNum ?? 0);
            }
            dataTable.Columns.Add("Expr1000", typeof(object));
            for (int k = 0; k < kolumny; k++)
            {
                string naglowek = Convert.ToString(Wartosc(arkusz.GetRow(0)?.GetCell(k)));
                dataTable.Columns.Add(naglowek == "" || dataTable.Columns.Contains(naglowek) ? "F" + (k + 1) : naglowek, typeof(object));
            }
            for (int w = 1; w <= arkusz.LastRowNum; w++)
            {
                object[] wartosci = new object[kolumny + 1];
                wartosci[0] = 0;
                for (int k = 0; k < kolumny; k++)
                {
                    wartosci[k + 1] = Wartosc(arkusz.GetRow(w)?.GetCell(k));
                }
                dataTable.Rows.Add(wartosci);
            }
            return dataTable.Rows.Count;
        }

        private static object Wartosc(ICell komorka)
        {
            if (komorka != null && komorka.CellType == CellType.String && komorka.StringCellValue != "")
            {
                return komorka.StringCellValue;
            }
            if (komorka != null && komorka.CellType == CellType.Numeric)
            {
                return DateUtil.IsCellDateFormatted(komorka) ? (object)komorka.DateCellValue : komorka.NumericCellValue;
            }
            return DBNull.Value;
        }
    }
}

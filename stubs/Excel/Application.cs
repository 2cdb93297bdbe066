// Stand-in for Microsoft Excel (Microsoft.Office.Interop.Excel), which can't be had here: only the members
// GWOP2Excel's Helper calls, doing the workbook work through NPOI (HSSF, .xls). Not Excel's own code.
using System;
using System.IO;
using NPOI.HSSF.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; private set; }
        public Window ActiveWindow { get; } = new Window();
        public bool Visible { get; set; }
        internal Workbook ActiveWorkbook { get; set; }

        public Range get_Range(object Cell1, object Cell2 = null)
        {
            return ActiveWorkbook.Arkusz(ActiveWorkbook.Skoroszyt.ActiveSheetIndex).get_Range(Cell1, Cell2);
        }

        // Excel kończy pracę; tu nie ma procesu, zwalniany jest tylko aktywny skoroszyt
        public void Quit()
        {
            ActiveWorkbook = null;
        }
    }

    public class Window
    {
        public int SplitRow { get; set; }
        public int SplitColumn { get; set; }
        public bool FreezePanes { get; set; }
    }

    public class Workbooks
    {
        private readonly Application application;

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        /// <summary>
        /// Every argument except Filename is ignored, unlike Excel, which honours ReadOnly,
        /// Password and the others.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            using (FileStream plik = File.OpenRead(Filename))
            {
                return Aktywuj(new Workbook(application, new HSSFWorkbook(plik), Filename));
            }
        }

        public Workbook Add(object Template)
        {
            HSSFWorkbook skoroszyt = new HSSFWorkbook();
            skoroszyt.CreateSheet("Arkusz1");
            return Aktywuj(new Workbook(application, skoroszyt, null));
        }

        private Workbook Aktywuj(Workbook workbook)
        {
            application.ActiveWorkbook = workbook;
            return workbook;
        }
    }

    public class Workbook
    {
        internal readonly HSSFWorkbook Skoroszyt;
        private string plik;

        internal Workbook(Application application, HSSFWorkbook skoroszyt, string plik)
        {
            Application = application;
            Skoroszyt = skoroszyt;
            this.plik = plik;
            Worksheets = new Sheets(this);
        }

        public Application Application { get; private set; }
        public Sheets Worksheets { get; private set; }

        /// <summary>
        /// FileFormat and every other argument are ignored: NPOI always writes an .xls workbook,
        /// while Excel saves in the FileFormat it is given.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            Zapisz((string)Filename);
        }

        /// <summary>
        /// Unlike Excel, the workbook is not closed and stays ActiveWorkbook. Nothing is written
        /// unless SaveChanges is true.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            if (true.Equals(SaveChanges))
            {
                Zapisz(Filename as string ?? plik);
            }
        }

        private void Zapisz(string nazwa)
        {
            plik = nazwa;
            using (FileStream strumien = File.Create(nazwa))
            {
                Skoroszyt.Write(strumien);
            }
        }

        internal Worksheet Arkusz(int indeks)
        {
            return new Worksheet(this, Skoroszyt.GetSheetAt(indeks));
        }
    }

    public class Sheets
    {
        private readonly Workbook workbook;

        internal Sheets(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public object this[object Index]
        {
            get { return workbook.Arkusz(Convert.ToInt32(Index) - 1); }
        }

        /// <summary>
        /// Nowy arkusz przed aktywnym; staje się aktywny
        /// </summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            int aktywny = workbook.Skoroszyt.ActiveSheetIndex;
            string nazwa = workbook.Skoroszyt.CreateSheet().SheetName;
            workbook.Skoroszyt.SetSheetOrder(nazwa, aktywny);
            workbook.Skoroszyt.SetActiveSheet(aktywny);
            return workbook.Arkusz(aktywny);
        }
    }
}

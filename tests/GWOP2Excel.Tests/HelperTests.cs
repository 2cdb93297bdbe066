/*
 * xUnit tests that drive Helper's public operations end to end. Each test writes an .xls file to a
 * unique temporary path, then either reads it back through NPOI with Dane's helpers or imports it
 * into a fresh request and checks the rows. Export tests check fixed cell addresses, so a layout
 * change in Helper breaks them. Import tests first export Dane.Wniosek and then import it into
 * WniosekZNaglowkami, so the source request is itself the expected result.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using GWOPObj;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace GWOP2Excel.Tests
{
    /// <summary>
    /// Po jednym teście na każde publiczne zadanie Helpera
    /// </summary>
    public class HelperTests
    {
        [Fact]
        public void EksportZestawieniaDokumentow_ZapisujeNaglowkiIDokumentyPodNimi()
        {
            string plik = Dane.Plik("zestawienie.xls");
            Helper.EksportZestawieniaDokumentow(plik, Dane.Wniosek());

            ISheet arkusz = Dane.Czytaj(plik).GetSheetAt(0);
            // Column A holds the title and task names; document fields start in column B.
            Assert.Equal("Zadanie", Dane.Komorka(arkusz, "A1"));
            Assert.Equal(Dane.ZADANIE_1, Dane.Komorka(arkusz, "A2"));
            Assert.Null(Dane.Komorka(arkusz, "B3"));
            // Amounts come back as doubles and the issue date as text. B3 under the first task
            // stays empty.
            Assert.Equal(new object[] { "FV/2", "K-FV/2", "2024-03-04", "2024-01-01 - 2024-03-31; 2024-04-05", "Usługa FV/2", "T", "N", 4500.5, 4500.5, 4000.25, 0.0, "BP" },
                Dane.Komorki(arkusz, "B5", "C5", "D5", "E5", "F5", "G5", "H5", "I5", "J5", "K5", "L5", "M5"));
            Assert.Equal(Dane.ZADANIE_2, Dane.Komorka(arkusz, "A6"));
            Assert.Equal(Dane.KOSZTY_POSREDNIE, Dane.Komorka(arkusz, "A8"));
            // FV/3 lands under the indirect-cost header, after the second task.
            Assert.Equal("FV/3", Dane.Komorka(arkusz, "B10"));
        }

        [Fact]
        public void ImportZestawieniaDokumentow_PrzezBackgroundWorker_OdtwarzaDokumentyPodNaglowkami()
        {
            CWniosek zrodlo = Dane.Wniosek();
            string plik = Dane.Plik("zestawienie.xls");
            Helper.EksportZestawieniaDokumentow(plik, zrodlo);

            CWniosek wniosek = Dane.WniosekZNaglowkami();
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            // LoadFileAsync is attached as DoWork, so it runs on a worker thread the way the
            // program runs it.
            worker.DoWork += new Helper().LoadFileAsync;
            ManualResetEvent calosc = new ManualResetEvent(false);
            // Progress 100 is recorded separately and awaited only after the result, because
            // ProgressChanged and RunWorkerCompleted are posted separately and the test does not
            // rely on their order.
            worker.ProgressChanged += (s, e) =>
            {
                if (e.ProgressPercentage == 100)
                {
                    calosc.Set();
                }
            };
            ImportExcelValidator wynik = null;
            ManualResetEvent koniec = new ManualResetEvent(false);
            worker.RunWorkerCompleted += (s, e) =>
            {
                wynik = (ImportExcelValidator)e.Result;
                koniec.Set();
            };
            worker.RunWorkerAsync(new object[] { plik, wniosek, Dane.Slownik() });
            // Waits at most 30 seconds, so a stuck import fails the test instead of hanging it.
            Assert.True(koniec.WaitOne(30000));

            Assert.False(wynik.UnexpectedError, wynik.ErrorMessage);
            Assert.Empty(wynik.errorList);
            Assert.Equal(3, wynik.ZaimportowanePozycje);
            Assert.True(calosc.WaitOne(30000));
            // Rows are compared position by position, headers included, so every document must
            // come back under the same header and in the same order.
            Assert.Equal(zrodlo.ZestawienieDokumentow.Count, wniosek.ZestawienieDokumentow.Count);
            for (int i = 0; i < zrodlo.ZestawienieDokumentow.Count; i++)
            {
                CZestawienieDokumentowPozycja oczekiwana = zrodlo.ZestawienieDokumentow[i], p = wniosek.ZestawienieDokumentow[i];
                Assert.Equal(
                    new object[] { oczekiwana.ZADANIE_TEKST, oczekiwana.FLAGA_ZADANIE_DOKUMENT, oczekiwana.FLAGA_KOSZTY_POSREDNIE_DOKUMENT, oczekiwana.NUMER_DOKUMENTU,
                        oczekiwana.NUMER_INNY, oczekiwana.NAZWA_TOWARU, oczekiwana.DOKUMENT_DATA_WYSTAWIENIA, oczekiwana.DATA_ZAPLATY_TEKST_2_XLS, oczekiwana.CROSS_FINANCING,
                        oczekiwana.ZADANIA_ZLECONE, oczekiwana.KWOTA_BRUTTO, oczekiwana.KWOTA_NETTO, oczekiwana.KWOTA_KWAL, oczekiwana.KWOTA_VAT, oczekiwana.ZRODLA_FINANSOWANIA },
                    new object[] { p.ZADANIE_TEKST, p.FLAGA_ZADANIE_DOKUMENT, p.FLAGA_KOSZTY_POSREDNIE_DOKUMENT, p.NUMER_DOKUMENTU,
                        p.NUMER_INNY, p.NAZWA_TOWARU, p.DOKUMENT_DATA_WYSTAWIENIA, p.DATA_ZAPLATY_TEKST_2_XLS, p.CROSS_FINANCING,
                        p.ZADANIA_ZLECONE, p.KWOTA_BRUTTO, p.KWOTA_NETTO, p.KWOTA_KWAL, p.KWOTA_VAT, p.ZRODLA_FINANSOWANIA });
            }
        }

        [Fact]
        public void ImportZestawieniaDokumentowStronicowanie_DwieStronyObejmujaPlik()
        {
            string plik = Dane.Plik("zestawienie.xls");
            Helper.EksportZestawieniaDokumentow(plik, Dane.Wniosek());

            CWniosek strona1 = Dane.WniosekZNaglowkami();
            int rozmiar = 1, wierszy = 0;
            string zadanie = "";
            // The first page starts at row 1 with size 1. For this file wierszy comes back as 9,
            // and zadanie carries the current task text into the next call.
            Helper.ImportZestawieniaDokumentowStronicowanie(1, ref rozmiar, plik, ref wierszy, ref zadanie, strona1, Dane.Slownik());
            Assert.Equal(9, wierszy);
            // All headers are present, and page 1 brings in only FV/1. ZADANIE_TEKST ??
            // NUMER_DOKUMENTU gives one label per row, falling back to the number where there is
            // no task text.
            Assert.Equal(new[] { Dane.ZADANIE_1, "FV/1", Dane.ZADANIE_2, Dane.KOSZTY_POSREDNIE }, strona1.ZestawienieDokumentow.Select(p => p.ZADANIE_TEKST ?? p.NUMER_DOKUMENTU));

            // druga strona zaczyna się od ostatniego wiersza pierwszej: niesie nazwę zadania
            CWniosek strona2 = Dane.WniosekZNaglowkami();
            // Uses rozmiar as the first call left it, since the call receives it by ref.
            int start = 1 + rozmiar;
            rozmiar = 10;
            // A size of 10 is more than the rows left, so this page takes the rest of the file.
            Helper.ImportZestawieniaDokumentowStronicowanie(start, ref rozmiar, plik, ref wierszy, ref zadanie, strona2, Dane.Slownik());
            Assert.Equal(new[] { Dane.ZADANIE_1, "FV/2", Dane.ZADANIE_2, Dane.KOSZTY_POSREDNIE, "FV/3" }, strona2.ZestawienieDokumentow.Select(p => p.ZADANIE_TEKST ?? p.NUMER_DOKUMENTU));
            // FV/3 comes in as an indirect-cost document because it follows the indirect-cost
            // header.
            Assert.True(strona2.ZestawienieDokumentow[4].FLAGA_KOSZTY_POSREDNIE_DOKUMENT);
            // The multi-part payment text, the decimal amount and the T flag survive the round
            // trip.
            Assert.Equal(new object[] { "2024-01-01 - 2024-03-31; 2024-04-05", 4500.5m, "T" },
                new object[] { strona2.ZestawienieDokumentow[1].DATA_ZAPLATY_TEKST_2_XLS, strona2.ZestawienieDokumentow[1].KWOTA_BRUTTO, strona2.ZestawienieDokumentow[1].CROSS_FINANCING_2_XLS });
        }

        [Fact]
        public void EksportZestawieniaDokumentowInstytucje_WierszNaDateZaplatyISumy()
        {
            string plik = Dane.Plik("instytucje.xls");
            Helper.EksportZestawieniaDokumentowInstytucje(plik, Dane.Wniosek());

            ISheet arkusz = Dane.Czytaj(plik).GetSheetAt(0);
            Assert.Equal("Lp.", Dane.Komorka(arkusz, "A6"));
            // Lp numbers the documents and the gross amount comes back as a double.
            Assert.Equal(new object[] { 1.0, "FV/1", "2024-03-04", "2024-03-11", 1230.0 }, Dane.Komorki(arkusz, "A7", "B7", "D7", "E7", "I7"));
            // FV/2's period is split into two cells on its numbered row.
            Assert.Equal(new object[] { 2.0, "2024-01-01", "2024-03-31", "Usługa FV/2" }, Dane.Komorki(arkusz, "A9", "F9", "G9", "H9"));
            // FV/2's separate payment date gets a row of its own with no Lp.
            Assert.Equal(new object[] { null, "2024-04-05" }, Dane.Komorki(arkusz, "A10", "E10"));
            Assert.Equal(new object[] { 3.0, "FV/3" }, Dane.Komorki(arkusz, "A11", "B11"));
            // Totals: 1230 + 4500.5 + 615 = 6345.5 gross, 1000 + 4500.5 + 500 = 6000.5 net, 1230 +
            // 4000.25 + 615 = 5845.25 eligible, 230 + 0 + 115 = 345 VAT.
            Assert.Equal(new object[] { "suma ogółem w PLN", null, 6345.5, 6000.5, 5845.25, 345.0 }, Dane.Komorki(arkusz, "A12", "H12", "I12", "J12", "K12", "L12"));
        }

        [Fact]
        public void EksportZalacznik2_Tabele1A1BWNowymSkoroszycie()
        {
            CWniosek wniosek = Dane.WniosekZalacznik2();
            string plik = Dane.Plik("zalacznik2.xls");
            Helper.EksportZalacznik2(plik, wniosek);

            HSSFWorkbook skoroszyt = Dane.Czytaj(plik);
            Assert.Equal("TAB 1A", skoroszyt.GetSheetName(0));
            Assert.Equal("TAB 1B", skoroszyt.GetSheetName(1));
            ISheet tab1a = skoroszyt.GetSheet("TAB 1A");
            // Counts are written as text, and D2 is 12 + 8 = 20. The continuing totals 14, 9 and
            // 23 appear only on the first period row, so K3:M3 stay empty.
            Assert.Equal(new object[] { "Okres", "okres 1", "12", "20", "okres 2", "14", "9", "23", null, null, null }, Dane.Komorki(tab1a, "A1", "A2", "B2", "D2", "A3", "K2", "L2", "M2", "K3", "L3", "M3"));
            ISheet tab1b = skoroszyt.GetSheet("TAB 1B");
            // Q2:S2 hold the 1B continuing totals 3, 3 and 6 as CWniosek computes them.
            Assert.Equal(new object[] { "Okres", "okres 1", "4", "2", "1", "3", "3", "6" }, Dane.Komorki(tab1b, "A1", "A2", "B2", "E2", "H2", "Q2", "R2", "S2"));
        }

        [Fact]
        public void EksportZalacznik2ToTemplate_WypelniaKazdyArkuszSzablonu()
        {
            string plik = Dane.Plik("zalacznik2_szablon.xls");
            Helper.EksportZalacznik2ToTemplate(plik, Dane.WniosekZalacznik2());

            HSSFWorkbook skoroszyt = Dane.Czytaj(plik);
            // In the template the 1A continuing totals sit on the last period row (12), not the
            // first, and the comment follows on row 13.
            Assert.Equal(new object[] { "12", "20", null, "14", "9", "23", "Komentarz 1A" }, Dane.Komorki(skoroszyt.GetSheetAt(0), "B11", "B12", "K11", "K12", "L12", "M12", "B13"));
            Assert.Equal(new object[] { "4", "6" }, Dane.Komorki(skoroszyt.GetSheetAt(1), "B21", "S21"));
            // E15 is 7 + 4.
            Assert.Equal(new object[] { "Bezrobotni", "7", "11" }, Dane.Komorki(skoroszyt.GetSheetAt(2), "B15", "C15", "E15"));
            // E14 is 3 + 2.
            Assert.Equal(new object[] { "15-24", "5" }, Dane.Komorki(skoroszyt.GetSheetAt(3), "B14", "E14"));
            // H14 is 14 + 10.
            Assert.Equal(new object[] { "Wyższe", "24" }, Dane.Komorki(skoroszyt.GetSheetAt(4), "B14", "H14"));
            Assert.Equal(new object[] { "MŚP", "2", "5" }, Dane.Komorki(skoroszyt.GetSheetAt(5), "B12", "C12", "D12"));
            // A14 equals 3 + 2 + 1 from the table 7 row.
            Assert.Equal(new object[] { "6", "3", "Komentarz 7" }, Dane.Komorki(skoroszyt.GetSheetAt(6), "A14", "B14", "B18"));

            ISheet tab6 = skoroszyt.GetSheetAt(7);
            // Table 6 is the eighth sheet (index 7), and the Wiersz 1 row lands on row 21.
            Assert.Equal(new object[] { "40", "12", "35", "87,5%" }, Dane.Komorki(tab6, "C21", "D21", "I21", "J21"));
            // Row 22 stays empty because the Wiersz -1 row is hidden. The TylkoO row 23 leaves its
            // K column empty and puts the total in F.
            Assert.Equal(new object[] { null, "4", null, "1" }, Dane.Komorki(tab6, "C22", "C23", "D23", "F23"));
            Assert.Null(Dane.Komorka(tab6, "C25"));
            // The additional indicators follow their title at A222, with Lp in A, name in B and
            // target value in C, and the table 6 comment goes in C226.
            Assert.Equal(new object[] { "Tabela 6A. Wskaźniki dodatkowe", "1", "Certyfikaty", "30", "2", "Godziny", "Komentarz", "Komentarz 6" },
                Dane.Komorki(tab6, "A222", "A224", "B224", "C224", "A225", "B225", "A226", "C226"));
        }

        [Fact]
        public void EksportIImportZestawieniaDokumentowIG_DokumentyWracajaPodZadaniaIPonumerowane()
        {
            string plik = Dane.Plik("zestawienie_ig.xls");
            // Exports the request with documents, then imports it into the same shape without
            // them.
            Helper.EksportZestawieniaDokumentowIG(plik, Dane.WniosekIG(true));
            ISheet arkusz = Dane.Czytaj(plik).GetSheetAt(0);
            Assert.Equal(new object[] { "Zadanie A", "FV/10", "2024-05-06", "2024-05-20", 246000.0, "Zadanie B", "FV/12", null },
                Dane.Komorki(arkusz, "A2", "B4", "D4", "E4", "G4", "A5", "B8", "E8"));

            GWPIGObj.CWniosek wniosek = Dane.WniosekIG(false);
            Helper.ImportZestawieniaDokumentowIG(plik, wniosek);

            var lista = wniosek.PostepFinansowyPoPriorytecie;
            // Six rows: the three from WniosekIG(false) plus the three imported documents.
            Assert.Equal(new[] { "Zadanie A", "FV/10", "Zadanie B", "FV/11", "FV/12", "Razem" }.Length, lista.Count);
            Assert.Equal("Zadanie A", lista[0].NUMER_DOKUMENTU);
            // The imported LP numbering starts at 1 and continues across tasks, so FV/11 and FV/12
            // get 2 and 3.
            Assert.Equal(new object[] { 1, "FV/10", "K/10", new DateTime(2024, 5, 6), "2024-05-20", "Maszyna", 246000m, 200000m, 200000m, 46000m },
                new object[] { lista[1].LP, lista[1].NUMER_DOKUMENTU, lista[1].NUMER_INNY, lista[1].DOKUMENT_DATA_WYSTAWIENIA, lista[1].DATA_ZAPLATY_TEKST_2_XLS,
                    lista[1].NAZWA_TOWARU, lista[1].KWOTA_BRUTTO, lista[1].KWOTA_NETTO, lista[1].KWOTA_KWAL, lista[1].KWOTA_VAT });
            Assert.Equal("Zadanie B", lista[2].NUMER_DOKUMENTU);
            Assert.Equal(new[] { "FV/11", "FV/12" }, new[] { lista[3].NUMER_DOKUMENTU, lista[4].NUMER_DOKUMENTU });
            Assert.Equal(new[] { 2, 3 }, new[] { lista[3].LP, lista[4].LP });
            Assert.Equal("Razem", lista[5].NUMER_DOKUMENTU);
        }

        [Fact]
        public void OtworzDokument_OtwieraZapisanyPlik()
        {
            string plik = Dane.Plik("zestawienie.xls");
            Helper.EksportZestawieniaDokumentow(plik, Dane.Wniosek());
            // Only checks that opening the saved file throws nothing.
            Helper.OtworzDokument(plik);
        }

        [Fact]
        public void NazwaSzablonu_ZnajdujeSzablonWFolderzeTemplate()
        {
            string szablon = Helper.NazwaSzablonu("szablonPOKL.dat");
            Assert.Equal(Path.Combine(Path.GetDirectoryName(typeof(Helper).Assembly.Location), "Template", "szablonPOKL.dat"), szablon);
            // A pattern that matches no file gives an empty string, not null.
            Assert.Equal("", Helper.NazwaSzablonu("brak*.xyz"));
        }
    }
}

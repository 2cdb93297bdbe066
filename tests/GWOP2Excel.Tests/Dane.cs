/*
 * Builds the test inputs: applications of two kinds with headers, documents and attachment-2 rows,
 * a two-entry dictionary, unique temporary file paths and an .xls sheet written directly by NPOI.
 * It also reads results back. Czytaj loads a workbook, and Komorka and Komorki turn A1-style
 * addresses into values that Assert.Equal can compare: double for numbers, string otherwise, null
 * for empty. Importuj calls Helper.LoadFileAsync synchronously with the same argument array that a
 * BackgroundWorker's DoWork would receive.
 */
using System;
using System.ComponentModel;
using System.IO;
using GWOP2Excel;
using GWOPObj;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using OMDictionaries;

namespace GWOP2Excel.Tests
{
    /// <summary>
    /// Wniosek, słownik i pliki do testów
    /// </summary>
    static class Dane
    {
        public const string ZADANIE_1 = "Zadanie 1: Szkolenia";
        public const string ZADANIE_2 = "Zadanie 2: Doradztwo";
        public const string KOSZTY_POSREDNIE = "Koszty pośrednie";

        public static string Plik(string nazwa)
        {
            // A fresh GUID prefix on each call keeps tests that use the same name from sharing one
            // file. Nothing here deletes the files afterwards.
            string folder = Path.Combine(Path.GetTempPath(), "GWOP2Excel.Tests");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, Guid.NewGuid().ToString("N") + "_" + nazwa);
        }

        public static CWniosek WniosekZNaglowkami()
        {
            // Has the same three headers, in the same order, as Wniosek before its documents are
            // added, so a request imported into this shape can be compared with Wniosek row by
            // row.
            CWniosek wniosek = new CWniosek();
            wniosek.ZestawienieDokumentow.Add(new CZestawienieDokumentowPozycja { FLAGA_ZADANIE = true, ZADANIE_TEKST = ZADANIE_1 });
            wniosek.ZestawienieDokumentow.Add(new CZestawienieDokumentowPozycja { FLAGA_ZADANIE = true, ZADANIE_TEKST = ZADANIE_2 });
            wniosek.ZestawienieDokumentow.Add(new CZestawienieDokumentowPozycja { FLAGA_KOSZTY_POSREDNIE_NAGLOWEK = true, ZADANIE_TEKST = KOSZTY_POSREDNIE });
            return wniosek;
        }

        /// <summary>
        /// Zadanie 1: dwa dokumenty (jedna data zapłaty; okres i data), zadanie 2 bez dokumentów, koszty pośrednie: jeden bez daty zapłaty
        /// </summary>
        public static CWniosek Wniosek()
        {
            CWniosek wniosek = WniosekZNaglowkami();
            // Both documents go under the first task. The second insert lands after FV/1, which
            // leaves the indirect-cost header at index 4 for the third call.
            Dokument(wniosek.DodajDokumentDoZestawienia(wniosek.ZestawienieDokumentow[0]), "FV/1", "2024-03-11", "N", "T", 1230m, 1000m, 1230m, 230m, "EFS");
            Dokument(wniosek.DodajDokumentDoZestawienia(wniosek.ZestawienieDokumentow[0]), "FV/2", "2024-01-01 - 2024-03-31; 2024-04-05", "T", "N", 4500.5m, 4500.5m, 4000.25m, 0m, "BP");
            // An empty payment text gives a document with no payment date.
            Dokument(wniosek.DodajDokumentDoKosztowPosrednich(wniosek.ZestawienieDokumentow[4]), "FV/3", "", "N", "N", 615m, 500m, 615m, 115m, "EFS");
            return wniosek;
        }

        /// <summary>
        /// The other number and the name are built from the document number, so the documents stay
        /// distinct, and all three share one issue date. Cross-financing and commissioned tasks are
        /// given in their T/N text form.
        /// </summary>
        private static void Dokument(CZestawienieDokumentowPozycja d, string numer, string zaplata, string cross, string zlecone,
            decimal brutto, decimal netto, decimal kwal, decimal vat, string zrodla)
        {
            d.NUMER_DOKUMENTU = numer;
            d.NUMER_INNY = "K-" + numer;
            d.NAZWA_TOWARU = "Usługa " + numer;
            d.DOKUMENT_DATA_WYSTAWIENIA = new DateTime(2024, 3, 4);
            d.DATA_ZAPLATY_TEKST_2_XLS = zaplata;
            d.CROSS_FINANCING_2_XLS = cross;
            d.ZADANIA_ZLECONE_2_XLS = zlecone;
            d.KWOTA_BRUTTO = brutto;
            d.KWOTA_NETTO = netto;
            d.KWOTA_KWAL = kwal;
            d.KWOTA_VAT = vat;
            d.ZRODLA_FINANSOWANIA = zrodla;
        }

        public static CWniosek WniosekZalacznik2()
        {
            // Only tables 1A, 6 and 7 get comments; the others keep "".
            CWniosek wniosek = new CWniosek { Zal2_1a_Komentarz = "Komentarz 1A", Zal2_6_Komentarz = "Komentarz 6", Zal2_7_Komentarz = "Komentarz 7" };
            // The continuing totals come from the last 1A row only. Okres 2 gives 14 for K, 9 for
            // M and 23 in all, and okres 1 adds nothing to them.
            wniosek.Pozycje_Zal2_1a.Add(new CZal2_1aPozycja { PARENT = wniosek, Okres = "okres 1", Rozpoczely_K = 12, Rozpoczely_M = 8, Zakonczyly_K = 5, Zakonczyly_M = 3, Przerwaly_K = 1 });
            wniosek.Pozycje_Zal2_1a.Add(new CZal2_1aPozycja { PARENT = wniosek, Okres = "okres 2", Rozpoczely_K = 20, Rozpoczely_M = 15, Zakonczyly_K = 6, Zakonczyly_M = 6 });
            // 1B continuing totals: K = 4 + 2 + 1 - 3 - 1 = 3, M = 3, so 6 in all.
            wniosek.Pozycje_Zal2_1b.Add(new CZal2_1bPozycja { PARENT = wniosek, Okres = "okres 1", Rozpoczely_K = 4, Rozpoczely_M = 3, Powrocily_PoZakonczeniu_K = 2,
                Powrocily_PoPrzerwaniu_K = 1, Zakonczyly_K = 3, Przerwaly_K = 1 });
            wniosek.Pozycje_Zal2_2.Add(new CZal2_2Pozycja { Status_Tekst = "Bezrobotni", Mr_K = 7, Mr_M = 4 });
            wniosek.Pozycje_Zal2_3.Add(new CZal2_3Pozycja { Wiek_Tekst = "15-24", Mr_K = 3, Mr_M = 2 });
            wniosek.Pozycje_Zal2_4.Add(new CZal2_4Pozycja { Wyksztalcenie_Tekst = "Wyższe", Mp_K = 14, Mp_M = 10 });
            wniosek.Pozycje_Zal2_5.Add(new CZal2_5Pozycja { Przedsiebiorstwo_Tekst = "MŚP", Mr = 2, Mp = 5 });
            wniosek.Pozycje_Zal2_6.Add(new CZal2_6Pozycja { Priorytet = 6, Dzialanie = 1, Wiersz = 1, WDW = "40", Mr_K = "12", Mr_M = "8", Mr_O = "20", Mp_K = "20", Mp_M = "15", Mp_O = "35", SRW = "87,5%" });
            // A Wiersz of -1 drops this row from Pozycje_Zal2_6_TylkoWidoczne.
            wniosek.Pozycje_Zal2_6.Add(new CZal2_6Pozycja { Priorytet = 6, Dzialanie = 1, Wiersz = -1, WDW = "10" });
            // A TylkoO row: only the _O values are filled.
            wniosek.Pozycje_Zal2_6.Add(new CZal2_6Pozycja { Priorytet = 6, Dzialanie = 1, Wiersz = 3, TylkoO = true, WDW = "4", Mr_O = "1", Mp_O = "3", SRW = "75%" });
            wniosek.Pozycje_Zal2_6.Add(new CZal2_6Pozycja { Priorytet = 6, Dzialanie = 2, Wiersz = 1, WDW = "30" });
            wniosek.Pozycje_Zal2_6_Dodatkowe.Add(new CZal2_6Pozycja { Lp = 1, Nazwa = "Certyfikaty", WDW = "30", Mr_K = "10", Mr_M = "5", Mr_O = "15", Mp_K = "14", Mp_M = "9", Mp_O = "23", SRW = "76,7%" });
            wniosek.Pozycje_Zal2_6_Dodatkowe.Add(new CZal2_6Pozycja { Lp = 2, Nazwa = "Godziny", WDW = "200", TylkoO = true, Mr_O = "60", Mp_O = "120", SRW = "60%" });
            wniosek.Pozycje_Zal2_7.Add(new CZal2_7Pozycja { Mikro = 3, Male = 2, Srednie = 1 });
            return wniosek;
        }

        /// <summary>
        /// Zadanie A z dokumentem FV/10, zadanie B z FV/11 i FV/12, wiersz podsumowania
        /// </summary>
        public static GWPIGObj.CWniosek WniosekIG(bool zDokumentami)
        {
            // Without documents the list is Zadanie A, Zadanie B, Razem.
            GWPIGObj.CWniosek wniosek = new GWPIGObj.CWniosek();
            var lista = wniosek.PostepFinansowyPoPriorytecie;
            lista.Add(new GWPIGObj.CPozycjaPostepFinansowy { FLAGA_ZADANIE = true, NUMER_DOKUMENTU = "Zadanie A" });
            lista.Add(new GWPIGObj.CPozycjaPostepFinansowy { FLAGA_ZADANIE = true, NUMER_DOKUMENTU = "Zadanie B" });
            lista.Add(new GWPIGObj.CPozycjaPostepFinansowy { NUMER_DOKUMENTU = "Razem" });
            if (zDokumentami)
            {
                // Each insert index counts the rows added before it. FV/10 at 1 pushes Zadanie B
                // to 2, then FV/11 at 3 and FV/12 at 4 sit under Zadanie B ahead of Razem, which
                // gives six rows.
                lista.Insert(1, new GWPIGObj.CPozycjaPostepFinansowy { FLAGA_DOKUMENT = true, NUMER_DOKUMENTU = "FV/10", NUMER_INNY = "K/10", DOKUMENT_DATA_WYSTAWIENIA = new DateTime(2024, 5, 6),
                    DATA_ZAPLATY_TEKST_2_XLS = "2024-05-20", NAZWA_TOWARU = "Maszyna", KWOTA_BRUTTO = 246000m, KWOTA_NETTO = 200000m, KWOTA_KWAL = 200000m, KWOTA_VAT = 46000m });
                lista.Insert(3, new GWPIGObj.CPozycjaPostepFinansowy { FLAGA_DOKUMENT = true, NUMER_DOKUMENTU = "FV/11", NAZWA_TOWARU = "Ulotki", KWOTA_BRUTTO = 123m });
                lista.Insert(4, new GWPIGObj.CPozycjaPostepFinansowy { FLAGA_DOKUMENT = true, NUMER_DOKUMENTU = "FV/12", NAZWA_TOWARU = "Strona", KWOTA_BRUTTO = 3075.5m });
            }
            return wniosek;
        }

        public static CSlownik Slownik()
        {
            // The keys are the funding-source codes used by Wniosek's documents.
            CSlownik slownik = new CSlownik();
            slownik.Add("EFS", "Europejski Fundusz Społeczny");
            slownik.Add("BP", "Budżet państwa");
            return slownik;
        }

        /// <summary>
        /// Import tak, jak go uruchamia BackgroundWorker programu: LoadFileAsync jako DoWork
        /// </summary>
        public static ImportExcelValidator Importuj(string plik, CWniosek wniosek, bool anulowany = false)
        {
            // WorkerReportsProgress lets LoadFileAsync call ReportProgress without an
            // InvalidOperationException, and WorkerSupportsCancellation is required for the
            // CancelAsync call below.
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            if (anulowany)
            {
                // The worker is never started. CancelAsync only sets CancellationPending, so
                // LoadFileAsync finds cancellation already requested.
                worker.CancelAsync();
            }
            // The argument order is file, request, dictionary, the same as in the test that runs a
            // real worker.
            DoWorkEventArgs e = new DoWorkEventArgs(new object[] { plik, wniosek, Slownik() });
            // Runs on the calling thread and returns when the import ends, so e.Result is already
            // set when it is read.
            new Helper().LoadFileAsync(worker, e);
            return (ImportExcelValidator)e.Result;
        }

        public static HSSFWorkbook Czytaj(string plik)
        {
            // The workbook is loaded whole, so the stream can be closed before the caller reads
            // it.
            using (FileStream strumien = File.OpenRead(plik))
            {
                return new HSSFWorkbook(strumien);
            }
        }

        public static object Komorka(ISheet arkusz, string adres)
        {
            CellReference odwolanie = new CellReference(adres);
            ICell komorka = arkusz.GetRow(odwolanie.Row)?.GetCell(odwolanie.Col);
            // A missing row, a missing cell and a blank cell all give null.
            if (komorka == null || komorka.CellType == CellType.Blank)
            {
                return null;
            }
            // Numbers come back as double, so tests expect 1230.0 and not a decimal; any other
            // type is read as its string value.
            return komorka.CellType == CellType.Numeric ? (object)komorka.NumericCellValue : komorka.StringCellValue;
        }

        public static object[] Komorki(ISheet arkusz, params string[] adresy)
        {
            // The results keep the order of the addresses, so tests can compare them with an array
            // literal.
            return Array.ConvertAll(adresy, adres => Komorka(arkusz, adres));
        }

        /// <summary>
        /// Arkusz zapisany wprost przez NPOI: pierwszy wiersz to nagłówek
        /// </summary>
        public static string Arkusz(params object[][] wiersze)
        {
            HSSFWorkbook skoroszyt = new HSSFWorkbook();
            ISheet arkusz = skoroszyt.CreateSheet("Zestawienie");
            for (int w = 0; w < wiersze.Length; w++)
            {
                IRow wiersz = arkusz.CreateRow(w);
                for (int k = 0; k < wiersze[w].Length; k++)
                {
                    if (wiersze[w][k] is string)
                    {
                        wiersz.CreateCell(k).SetCellValue((string)wiersze[w][k]);
                    }
                    else if (wiersze[w][k] != null)
                    {
                        wiersz.CreateCell(k).SetCellValue(Convert.ToDouble(wiersze[w][k]));
                    }
                }
            }
            string plik = Plik("arkusz.xls");
            using (FileStream strumien = File.Create(plik))
            {
                skoroszyt.Write(strumien);
            }
            return plik;
        }
    }
}

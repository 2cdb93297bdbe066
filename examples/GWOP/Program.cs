/*
 * Builds a sample application with two tasks, an indirect-cost section, three documents and filled
 * Załącznik 2 tables, then writes it to four Excel files in the output folder. It then imports a
 * documents list into a fresh application that holds only the same three header rows. By default
 * that list is the file just written. It prints the import counts, each error and warning, and
 * every resulting row. The import runs on a BackgroundWorker while Main blocks on an event until
 * the worker completes, and at the end the exported list is opened through Helper.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using GWOP2Excel;
using GWOPObj;
using OMDictionaries;

namespace GWOP
{
    /// <summary>
    /// Część programu GWOP (POKL): wniosek z zestawieniem dokumentów i Załącznikiem 2, cztery eksporty, import zestawienia
    /// </summary>
    class Program
    {
        /// <summary>
        /// Returns 1 with a usage line when no output folder is given. Otherwise it returns 0, even
        /// when the import reported errors.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Użycie: mono GWOP.exe <folder wyjściowy> [zestawienie dokumentów .xls do importu]");
                return 1;
            }
            // Creates the folder and any missing parent folders; a folder that already exists is
            // left as it is.
            Directory.CreateDirectory(args[0]);
            string zestawienie = Path.Combine(args[0], "zestawienie.xls");
            CWniosek wniosek = UtworzWniosek();
            Helper.EksportZestawieniaDokumentow(zestawienie, wniosek);
            Helper.EksportZestawieniaDokumentowInstytucje(Path.Combine(args[0], "instytucje.xls"), wniosek);
            Helper.EksportZalacznik2(Path.Combine(args[0], "zalacznik2.xls"), wniosek);
            Helper.EksportZalacznik2ToTemplate(Path.Combine(args[0], "zalacznik2_szablon.xls"), wniosek);
            Console.WriteLine("Zapisano zestawienie.xls, instytucje.xls, zalacznik2.xls, zalacznik2_szablon.xls w " + args[0]);

            // With no second argument the import reads back zestawienie.xls, so the same data
            // makes an export-import round trip.
            string plik = args.Length > 1 ? args[1] : zestawienie;
            CWniosek nowy = new CWniosek();
            // The target gets the same header rows as the exported application but no documents,
            // so every document row printed below was added by the import.
            DodajNaglowki(nowy);
            ImportExcelValidator wynik = Importuj(plik, nowy, UtworzSlownik());
            Console.WriteLine("Import {0}: pozycji {1}, błędów {2}, ostrzeżeń {3}, przerwany {4}, nieoczekiwany błąd {5} {6}",
                plik, wynik.ZaimportowanePozycje, wynik.errorList.Count, wynik.warningList.Count, wynik.Cancelled, wynik.UnexpectedError, wynik.ErrorMessage);
            // Messages are printed in the order the importer added them, with Row and Column
            // exactly as passed to AddError or AddWarning.
            foreach (ImportExcelMessage blad in wynik.errorList)
            {
                Console.WriteLine("Błąd: wiersz {0}, kolumna {1}: {2}", blad.Row, blad.Column, blad.Text);
            }
            foreach (ImportExcelMessage ostrzezenie in wynik.warningList)
            {
                Console.WriteLine("Ostrzeżenie: wiersz {0}, kolumna {1}: {2}", ostrzezenie.Row, ostrzezenie.Column, ostrzezenie.Text);
            }
            // Document rows show their columns; header rows, for which CzyDokument is false, show
            // only ZADANIE_TEKST.
            foreach (CZestawienieDokumentowPozycja p in nowy.ZestawienieDokumentow)
            {
                Console.WriteLine(p.CzyDokument()
                    ? string.Format("  {0} | {1} | {2} | {3} | {4} | {5} | {6} | {7} | {8} | {9} | {10} | {11}", p.NUMER_DOKUMENTU, p.NUMER_INNY,
                        p.DOKUMENT_DATA_WYSTAWIENIA_2_XML, p.DATA_ZAPLATY_TEKST_2_XLS, p.NAZWA_TOWARU, p.CROSS_FINANCING_2_XLS, p.ZADANIA_ZLECONE_2_XLS,
                        p.KWOTA_BRUTTO, p.KWOTA_NETTO, p.KWOTA_KWAL, p.KWOTA_VAT, p.ZRODLA_FINANSOWANIA)
                    : p.ZADANIE_TEKST);
            }
            Helper.OtworzDokument(zestawienie);
            return 0;
        }

        /// <summary>
        /// Turns the asynchronous Helper.LoadFileAsync into a blocking call: the completion handler
        /// stores the result and signals the event the calling thread waits on. A console program
        /// has no synchronization context, so the progress and completion handlers run on pool
        /// threads, and the waiting thread does not hold them up.
        /// </summary>
        static ImportExcelValidator Importuj(string plik, CWniosek wniosek, CSlownik slownik)
        {
            // Progress reporting must be enabled, because ReportProgress throws
            // InvalidOperationException on a worker that does not support it; cancellation support
            // is what lets CancelAsync be used.
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            ImportExcelValidator wynik = null;
            // Created unsignaled, so WaitOne below blocks until the completion handler calls Set.
            ManualResetEvent koniec = new ManualResetEvent(false);
            worker.DoWork += new Helper().LoadFileAsync;
            worker.ProgressChanged += (s, e) => Console.WriteLine("Postęp importu: {0}%", e.ProgressPercentage);
            worker.RunWorkerCompleted += (s, e) =>
            {
                // The result is stored before Set, so the waiting thread sees it once WaitOne
                // returns.
                wynik = (ImportExcelValidator)e.Result;
                koniec.Set();
            };
            // The three values reach LoadFileAsync as e.Argument: an object array holding the file
            // path, the target application and the dictionary, in that order.
            worker.RunWorkerAsync(new object[] { plik, wniosek, slownik });
            koniec.WaitOne();
            return wynik;
        }

        /// <summary>
        /// Maps the funding-source codes used in ZRODLA_FINANSOWANIA of the sample documents (EFS,
        /// BP, JST) to their full names.
        /// </summary>
        static CSlownik UtworzSlownik()
        {
            CSlownik slownik = new CSlownik();
            slownik.Add("EFS", "Europejski Fundusz Społeczny");
            slownik.Add("BP", "Budżet państwa");
            slownik.Add("JST", "Budżet jednostki samorządu terytorialnego");
            return slownik;
        }

        /// <summary>
        /// Appends two task headers and one indirect-cost header at indices 0, 1 and 2 of an empty
        /// list; UtworzWniosek addresses the headers by index.
        /// </summary>
        static void DodajNaglowki(CWniosek wniosek)
        {
            wniosek.ZestawienieDokumentow.Add(new CZestawienieDokumentowPozycja { FLAGA_ZADANIE = true, ZADANIE_TEKST = "Zadanie 1: Szkolenia zawodowe" });
            wniosek.ZestawienieDokumentow.Add(new CZestawienieDokumentowPozycja { FLAGA_ZADANIE = true, ZADANIE_TEKST = "Zadanie 2: Doradztwo" });
            wniosek.ZestawienieDokumentow.Add(new CZestawienieDokumentowPozycja { FLAGA_KOSZTY_POSREDNIE_NAGLOWEK = true, ZADANIE_TEKST = "Koszty pośrednie" });
        }

        /// <summary>
        /// Fills a row that already exists. The payment text goes through the parsing setter of
        /// DATA_ZAPLATY_TEKST_2_XLS, and cross and zlecone are "T" or "N" texts read by their
        /// _2_XLS setters.
        /// </summary>
        static void Dokument(CZestawienieDokumentowPozycja d, string numer, string numerInny, DateTime wystawiony, string zaplata, string nazwa,
            string cross, string zlecone, decimal brutto, decimal netto, decimal kwal, decimal vat, string zrodla)
        {
            d.NUMER_DOKUMENTU = numer;
            d.NUMER_INNY = numerInny;
            d.DOKUMENT_DATA_WYSTAWIENIA = wystawiony;
            d.DATA_ZAPLATY_TEKST_2_XLS = zaplata;
            d.NAZWA_TOWARU = nazwa;
            d.CROSS_FINANCING_2_XLS = cross;
            d.ZADANIA_ZLECONE_2_XLS = zlecone;
            d.KWOTA_BRUTTO = brutto;
            d.KWOTA_NETTO = netto;
            d.KWOTA_KWAL = kwal;
            d.KWOTA_VAT = vat;
            d.ZRODLA_FINANSOWANIA = zrodla;
        }

        static CWniosek UtworzWniosek()
        {
            CWniosek wniosek = new CWniosek();
            DodajNaglowki(wniosek);
            // Each index is read after the earlier insertions, so adding or reordering documents
            // moves the later headers. If a new row lands right below its header, the list becomes
            // Zadanie 1, document, Zadanie 2, Koszty pośrednie, and [2] is then the second task.
            Dokument(wniosek.DodajDokumentDoZestawienia(wniosek.ZestawienieDokumentow[0]), "FV/12/2024", "K/001", new DateTime(2024, 3, 4), "2024-03-11",
                "Szkolenie spawacza", "N", "T", 1230m, 1000m, 1230m, 230m, "EFS");
            // The payment text holds a period and a single date, so it is parsed into two
            // CDataPozycja entries: the first with DATA_OD and DATA_DO, the second with DATA.
            Dokument(wniosek.DodajDokumentDoZestawienia(wniosek.ZestawienieDokumentow[2]), "LP/2024/03", "K/002", new DateTime(2024, 3, 31), "2024-01-01 - 2024-03-31; 2024-04-05",
                "Wynagrodzenie doradcy", "T", "N", 4500.5m, 4500.5m, 4000.25m, 0m, "BP");
            // An empty payment text leaves DataZaplaty empty, so DATA_ZAPLATY_TEKST_2_XLS reads
            // back as an empty string.
            Dokument(wniosek.DodajDokumentDoKosztowPosrednich(wniosek.ZestawienieDokumentow[4]), "FV/7/2024", "K/003", new DateTime(2024, 2, 15), "",
                "Czynsz biura projektu", "N", "N", 615m, 500m, 615m, 115m, "JST");

            // Only the _K and _M counts are set; totals such as Rozpoczely_O are computed, here 12
            // + 8 = 20.
            wniosek.Pozycje_Zal2_1a.Add(new CZal2_1aPozycja { PARENT = wniosek, Okres = "w okresie rozliczeniowym", Rozpoczely_K = 12, Rozpoczely_M = 8, Zakonczyly_K = 5, Zakonczyly_M = 3, Przerwaly_K = 1 });
            wniosek.Pozycje_Zal2_1a.Add(new CZal2_1aPozycja { PARENT = wniosek, Okres = "od początku realizacji projektu", Rozpoczely_K = 20, Rozpoczely_M = 15, Zakonczyly_K = 9, Zakonczyly_M = 6, Przerwaly_M = 2 });
            wniosek.Pozycje_Zal2_1b.Add(new CZal2_1bPozycja { PARENT = wniosek, Okres = "w okresie rozliczeniowym", Rozpoczely_K = 4, Rozpoczely_M = 3, Powrocily_PoZakonczeniu_K = 1, Powrocily_PoPrzerwaniu_M = 1, Zakonczyly_K = 2, Przerwaly_M = 1 });
            wniosek.Pozycje_Zal2_2.Add(new CZal2_2Pozycja { Status_Tekst = "Bezrobotni", Mr_K = 7, Mr_M = 4, Mp_K = 11, Mp_M = 9 });
            wniosek.Pozycje_Zal2_2.Add(new CZal2_2Pozycja { Status_Tekst = "Zatrudnieni", Mr_K = 5, Mr_M = 4, Mp_K = 9, Mp_M = 6 });
            wniosek.Pozycje_Zal2_3.Add(new CZal2_3Pozycja { Wiek_Tekst = "Osoby w wieku 15-24 lat", Mr_K = 3, Mr_M = 2, Mp_K = 6, Mp_M = 4 });
            wniosek.Pozycje_Zal2_4.Add(new CZal2_4Pozycja { Wyksztalcenie_Tekst = "Ponadgimnazjalne", Mr_K = 8, Mr_M = 5, Mp_K = 14, Mp_M = 10 });
            wniosek.Pozycje_Zal2_5.Add(new CZal2_5Pozycja { Przedsiebiorstwo_Tekst = "Liczba przedsiębiorstw", Mr = 2, Mp = 5 });
            // Table 6 values are text and are never recalculated. SRW is entered by hand as Mp_O
            // against WDW: here 35 of 40 gives "87,5%", and the other rows follow the same ratio
            // (3 of 4 is 75%).
            wniosek.Pozycje_Zal2_6.Add(new CZal2_6Pozycja { Lp = 1, Priorytet = 6, Dzialanie = 1, Wiersz = 1, Nazwa = "Liczba osób, które rozpoczęły udział", WDW = "40", Mr_K = "12", Mr_M = "8", Mr_O = "20", Mp_K = "20", Mp_M = "15", Mp_O = "35", SRW = "87,5%" });
            wniosek.Pozycje_Zal2_6.Add(new CZal2_6Pozycja { Lp = 2, Priorytet = 6, Dzialanie = 1, Wiersz = -1, Nazwa = "Wskaźnik niewidoczny", WDW = "10" });
            // TylkoO rows carry only the _O values and leave the _K and _M texts null.
            wniosek.Pozycje_Zal2_6.Add(new CZal2_6Pozycja { Lp = 3, Priorytet = 6, Dzialanie = 1, Wiersz = 3, TylkoO = true, Nazwa = "Liczba instytucji", WDW = "4", Mr_O = "1", Mp_O = "3", SRW = "75%" });
            wniosek.Pozycje_Zal2_6.Add(new CZal2_6Pozycja { Lp = 1, Priorytet = 6, Dzialanie = 2, Wiersz = 1, Nazwa = "Liczba osób w działaniu 6.2", WDW = "30", Mr_K = "3", Mr_M = "2", Mr_O = "5", Mp_K = "3", Mp_M = "2", Mp_O = "5", SRW = "16,7%" });
            wniosek.Pozycje_Zal2_6_Dodatkowe.Add(new CZal2_6Pozycja { Lp = 1, Nazwa = "Liczba wydanych certyfikatów", WDW = "30", Mr_K = "10", Mr_M = "5", Mr_O = "15", Mp_K = "14", Mp_M = "9", Mp_O = "23", SRW = "76,7%" });
            wniosek.Pozycje_Zal2_6_Dodatkowe.Add(new CZal2_6Pozycja { Lp = 2, Nazwa = "Liczba godzin doradztwa", WDW = "200", Mr_O = "60", Mp_O = "120", SRW = "60%", TylkoO = true });
            wniosek.Pozycje_Zal2_7.Add(new CZal2_7Pozycja { Mikro = 3, Male = 2, Srednie = 1 });
            wniosek.Zal2_1a_Komentarz = "Rekrutacja zgodnie z harmonogramem.";
            // The comment text contains a CR LF line break.
            wniosek.Zal2_6_Komentarz = "Wskaźniki dodatkowe\r\nustalone z instytucją.";
            return wniosek;
        }
    }
}

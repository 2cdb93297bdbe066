/*
 * Exports an IG documents list built from two tasks, two documents and a closing "Razem" row. It
 * then imports either the given file or the one just written into an application that has the same
 * task and "Razem" rows but no documents, and prints every resulting row. The import call returns
 * only when it is done, unlike the worker-based import in the GWOP example.
 */
using System;
using System.IO;
using GWOP2Excel;
using GWPIGObj;

namespace GWPIG
{
    /// <summary>
    /// Część programu GWPIG (IG): postęp finansowy z dokumentami, eksport i import zestawienia dokumentów
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Użycie: mono GWPIG.exe <folder wyjściowy> [zestawienie dokumentów .xls do importu]");
                return 1;
            }
            Directory.CreateDirectory(args[0]);
            string zestawienie = Path.Combine(args[0], "zestawienie_ig.xls");
            Helper.EksportZestawieniaDokumentowIG(zestawienie, UtworzWniosek(true));
            Console.WriteLine("Zapisano " + zestawienie);

            // Without a second argument the exported file is read back, so the same data makes a
            // round trip.
            string plik = args.Length > 1 ? args[1] : zestawienie;
            CWniosek nowy = UtworzWniosek(false);
            Helper.ImportZestawieniaDokumentowIG(plik, nowy);
            Console.WriteLine("Import " + plik + ":");
            foreach (CPozycjaPostepFinansowy p in nowy.PostepFinansowyPoPriorytecie)
            {
                // Document rows print their LP and columns; task and "Razem" rows keep their text
                // in NUMER_DOKUMENTU, so only that is printed.
                Console.WriteLine(p.FLAGA_DOKUMENT
                    ? string.Format("  {0}. {1} | {2} | {3} | {4} | {5} | {6} | {7} | {8} | {9}", p.LP, p.NUMER_DOKUMENTU, p.NUMER_INNY,
                        p.DOKUMENT_DATA_WYSTAWIENIA_2_XML, p.DATA_ZAPLATY_TEKST_2_XLS, p.NAZWA_TOWARU, p.KWOTA_BRUTTO, p.KWOTA_NETTO, p.KWOTA_KWAL, p.KWOTA_VAT)
                    : p.NUMER_DOKUMENTU);
            }
            return 0;
        }

        /// <summary>
        /// Rows keep the order task 1, document, task 2, document, "Razem"; with zDokumentami false
        /// only the three non-document rows remain. The "Razem" row has neither flag, so its
        /// EksportujDoExcela returns false.
        /// </summary>
        static CWniosek UtworzWniosek(bool zDokumentami)
        {
            CWniosek wniosek = new CWniosek();
            wniosek.PostepFinansowyPoPriorytecie.Add(new CPozycjaPostepFinansowy { FLAGA_ZADANIE = true, NUMER_DOKUMENTU = "Zadanie 1: Zakup maszyn" });
            if (zDokumentami)
            {
                // LP stays 0 here. The amounts agree: 200000 net plus 46000 VAT gives 246000
                // gross.
                wniosek.PostepFinansowyPoPriorytecie.Add(new CPozycjaPostepFinansowy { FLAGA_DOKUMENT = true, NUMER_DOKUMENTU = "FV/101/2024", NUMER_INNY = "K/11",
                    DOKUMENT_DATA_WYSTAWIENIA = new DateTime(2024, 5, 6), DATA_ZAPLATY_TEKST_2_XLS = "2024-05-20", NAZWA_TOWARU = "Frezarka CNC",
                    KWOTA_BRUTTO = 246000m, KWOTA_NETTO = 200000m, KWOTA_KWAL = 200000m, KWOTA_VAT = 46000m });
            }
            wniosek.PostepFinansowyPoPriorytecie.Add(new CPozycjaPostepFinansowy { FLAGA_ZADANIE = true, NUMER_DOKUMENTU = "Zadanie 2: Promocja" });
            if (zDokumentami)
            {
                // No payment text is set, so DATA_ZAPLATY_TEKST_2_XLS keeps its default empty
                // string; 2500.41 + 575.09 = 3075.50.
                wniosek.PostepFinansowyPoPriorytecie.Add(new CPozycjaPostepFinansowy { FLAGA_DOKUMENT = true, NUMER_DOKUMENTU = "FV/7/2024", NUMER_INNY = "K/12",
                    DOKUMENT_DATA_WYSTAWIENIA = new DateTime(2024, 6, 1), NAZWA_TOWARU = "Strona internetowa",
                    KWOTA_BRUTTO = 3075.5m, KWOTA_NETTO = 2500.41m, KWOTA_KWAL = 2500.41m, KWOTA_VAT = 575.09m });
            }
            wniosek.PostepFinansowyPoPriorytecie.Add(new CPozycjaPostepFinansowy { NUMER_DOKUMENTU = "Razem" });
            return wniosek;
        }
    }
}

/*
 * Holds one application's data: a document list of header rows with document rows placed under
 * them, plus row lists and comment texts for tables 1A to 7. The document list is edited in place.
 * DodajDokumentDoZestawienia and DodajDokumentDoKosztowPosrednich insert a new row after the rows
 * that follow a given header, and DajWierszZadanieZestawienieDokumentow finds such a header by its
 * text. UsunDokumentyZZestawienia removes every row for which CzyDokument() is true and keeps the
 * headers. The continuing totals for 1A and 1B are worked out again on each read, from the last
 * row only.
 */
using System.Collections.Generic;
using System.Linq;

namespace GWOPObj
{
    public class CWniosek
    {
        public List<CZestawienieDokumentowPozycja> ZestawienieDokumentow { get; set; } = new List<CZestawienieDokumentowPozycja>();
        /// <summary>
        /// Stays null until UtworzKopieZestawieniaDokumentow runs, and only that method sets it.
        /// </summary>
        public List<CZestawienieDokumentowPozycja> ZestawienieDokumentowKopia { get; private set; }

        public List<CZal2_1aPozycja> Pozycje_Zal2_1a { get; set; } = new List<CZal2_1aPozycja>();
        public List<CZal2_1bPozycja> Pozycje_Zal2_1b { get; set; } = new List<CZal2_1bPozycja>();
        public List<CZal2_2Pozycja> Pozycje_Zal2_2 { get; set; } = new List<CZal2_2Pozycja>();
        public List<CZal2_3Pozycja> Pozycje_Zal2_3 { get; set; } = new List<CZal2_3Pozycja>();
        public List<CZal2_4Pozycja> Pozycje_Zal2_4 { get; set; } = new List<CZal2_4Pozycja>();
        public List<CZal2_5Pozycja> Pozycje_Zal2_5 { get; set; } = new List<CZal2_5Pozycja>();
        public List<CZal2_6Pozycja> Pozycje_Zal2_6 { get; set; } = new List<CZal2_6Pozycja>();
        public List<CZal2_6Pozycja> Pozycje_Zal2_6_Dodatkowe { get; set; } = new List<CZal2_6Pozycja>();
        public List<CZal2_7Pozycja> Pozycje_Zal2_7 { get; set; } = new List<CZal2_7Pozycja>();

        public string Zal2_1a_Komentarz { get; set; } = "";
        public string Zal2_1b_Komentarz { get; set; } = "";
        public string Zal2_2_Komentarz { get; set; } = "";
        public string Zal2_3_Komentarz { get; set; } = "";
        public string Zal2_4_Komentarz { get; set; } = "";
        public string Zal2_5_Komentarz { get; set; } = "";
        public string Zal2_6_Komentarz { get; set; } = "";
        public string Zal2_7_Komentarz { get; set; } = "";

        /// <summary>
        /// Builds a new list on each read and drops rows whose Wiersz is -1, so adding to or
        /// removing from the result does not change Pozycje_Zal2_6.
        /// </summary>
        public List<CZal2_6Pozycja> Pozycje_Zal2_6_TylkoWidoczne
        {
            get { return Pozycje_Zal2_6.FindAll(p => p.Wiersz != -1); }
        }

        // kontynuujący na koniec okresu: z ostatniego wiersza (od początku realizacji projektu), nie suma okresów
        public int Zal2_1a_Kontynuuja_K { get { return Pozycje_Zal2_1a.Skip(Pozycje_Zal2_1a.Count - 1).Sum(p => p.Rozpoczely_K - p.Zakonczyly_K - p.Przerwaly_K); } }
        /// <summary>
        /// Skip(Count - 1) keeps only the last row. An empty list gives Skip(-1), which yields no
        /// rows, so the sum is 0. With Dane's rows, the last one gives 20 - 6 - 0 = 14 for K and 15
        /// - 6 - 0 = 9 for M.
        /// </summary>
        public int Zal2_1a_Kontynuuja_M { get { return Pozycje_Zal2_1a.Skip(Pozycje_Zal2_1a.Count - 1).Sum(p => p.Rozpoczely_M - p.Zakonczyly_M - p.Przerwaly_M); } }
        public int Zal2_1a_Kontynuuja_O { get { return Zal2_1a_Kontynuuja_K + Zal2_1a_Kontynuuja_M; } }

        public int Zal2_1b_Kontynuuja_K
        {
            // Uses the same last-row rule and also adds both kinds of return. Dane's single row
            // gives 4 + 2 + 1 - 3 - 1 = 3.
            get { return Pozycje_Zal2_1b.Skip(Pozycje_Zal2_1b.Count - 1).Sum(p => p.Rozpoczely_K + p.Powrocily_PoZakonczeniu_K + p.Powrocily_PoPrzerwaniu_K - p.Zakonczyly_K - p.Przerwaly_K); }
        }

        public int Zal2_1b_Kontynuuja_M
        {
            get { return Pozycje_Zal2_1b.Skip(Pozycje_Zal2_1b.Count - 1).Sum(p => p.Rozpoczely_M + p.Powrocily_PoZakonczeniu_M + p.Powrocily_PoPrzerwaniu_M - p.Zakonczyly_M - p.Przerwaly_M); }
        }

        public int Zal2_1b_Kontynuuja_O { get { return Zal2_1b_Kontynuuja_K + Zal2_1b_Kontynuuja_M; } }

        public void UtworzKopieZestawieniaDokumentow()
        {
            // The new list holds the same item objects. Later inserts or removals in
            // ZestawienieDokumentow do not show in the copy, but changes to the items themselves
            // do.
            ZestawienieDokumentowKopia = new List<CZestawienieDokumentowPozycja>(ZestawienieDokumentow);
        }

        public void UsunDokumentyZZestawienia()
        {
            ZestawienieDokumentow.RemoveAll(p => p.CzyDokument());
        }

        public bool SprawdzCzyIsniejaPozycjeZestawieniaDokumentow()
        {
            return ZestawienieDokumentow.Exists(p => p.CzyDokument());
        }

        public CZestawienieDokumentowPozycja DajWierszZadanieZestawienieDokumentow(string tekst)
        {
            // Returns the first header, task or indirect costs, whose text matches exactly
            // (ordinal ==), or null when none matches. Document rows are never returned, even when
            // their text is the same.
            return ZestawienieDokumentow.Find(p => (p.FLAGA_ZADANIE || p.FLAGA_KOSZTY_POSREDNIE_NAGLOWEK) && p.ZADANIE_TEKST == tekst);
        }

        public CZestawienieDokumentowPozycja DodajDokumentDoZestawienia(CZestawienieDokumentowPozycja naglowek)
        {
            return DodajDokument(naglowek, new CZestawienieDokumentowPozycja { FLAGA_ZADANIE_DOKUMENT = true });
        }

        public CZestawienieDokumentowPozycja DodajDokumentDoKosztowPosrednich(CZestawienieDokumentowPozycja naglowek)
        {
            return DodajDokument(naglowek, new CZestawienieDokumentowPozycja { FLAGA_KOSZTY_POSREDNIE_DOKUMENT = true });
        }

        /// <summary>
        /// Nowy dokument za ostatnim dokumentem nagłówka, przed następnym nagłówkiem
        /// </summary>
        private CZestawienieDokumentowPozycja DodajDokument(CZestawienieDokumentowPozycja naglowek, CZestawienieDokumentowPozycja dokument)
        {
            // IndexOf gives -1 for a header that is not in the list, so the scan then starts at
            // index 0. In Dane.Wniosek the list Z1, Z2, KP gets FV/1 at index 1. The next insert
            // steps past FV/1 and puts FV/2 at index 2, which moves the indirect-cost header to
            // index 4.
            int indeks = ZestawienieDokumentow.IndexOf(naglowek) + 1;
            while (indeks < ZestawienieDokumentow.Count && ZestawienieDokumentow[indeks].CzyDokument())
            {
                indeks++;
            }
            ZestawienieDokumentow.Insert(indeks, dokument);
            // The row is returned already in the list, so the caller fills in its fields
            // afterwards.
            return dokument;
        }
    }
}

/*
 * Checks model and conversion rules that exports and imports rely on. These cover date parsing,
 * the payment-date text property, counting decimal places, the Zal2_1a and Zal2_1b carry-over
 * totals, and where new documents land in the document list.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using GWOPConversion;
using GWOPObj;
using OMUtils;
using Xunit;

namespace GWOP2Excel.Tests
{
    /// <summary>
    /// Reguły klas, na których opierają się eksporty i importy
    /// </summary>
    public class ModelTests
    {
        [Fact]
        public void StringToDate_CzytaFormatyDatITekstKomorkiDatyAOdrzucaInne()
        {
            DateTime data = new DateTime(2024, 3, 4);
            Assert.Equal(data, CConvert.StringToDate("2024-03-04"));
            Assert.Equal(data, CConvert.StringToDate("2024.03.04"));
            Assert.Null(CConvert.StringToDate(""));
            // Convert.ToString of a DateTime follows the current culture, so under pl-PL it gives
            // day.month.year text with a time part. The previous culture is restored in finally so
            // that later code on the thread is unaffected.
            CultureInfo kultura = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
                Assert.Equal(data, CConvert.StringToDate(Convert.ToString(data)));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = kultura;
            }
            // A well-formed but impossible month and day throws, unlike empty text, which gives
            // null.
            Assert.Throws<FormatException>(() => CConvert.StringToDate("2024-13-45"));
        }

        [Fact]
        public void DataZaplatyTekst_DatyIOkresyWObieStronyIBlednyTekst()
        {
            // The input mixes a range that has surrounding spaces with a dotted single date,
            // joined by a semicolon with no space after it.
            CZestawienieDokumentowPozycja pozycja = new CZestawienieDokumentowPozycja { DATA_ZAPLATY_TEKST_2_XLS = " 2024-01-01 - 2024-03-31 ;2024.04.05" };

            // Each entry yields DATA, DATA_OD and DATA_DO. The range fills only the two bounds and
            // the single date fills only DATA, so two entries flatten to six values.
            Assert.Equal(new DateTime?[] { null, new DateTime(2024, 1, 1), new DateTime(2024, 3, 31), new DateTime(2024, 4, 5), null, null },
                pozycja.DataZaplaty.SelectMany(d => new[] { d.DATA, d.DATA_OD, d.DATA_DO }));
            // Reading the text back gives dashed dates with "; " between entries.
            Assert.Equal("2024-01-01 - 2024-03-31; 2024-04-05", pozycja.DATA_ZAPLATY_TEKST_2_XLS);
            // February 30 makes the assignment throw, and the count check that follows shows the
            // two earlier entries survive the failed set.
            Assert.Throws<FormatException>(() => pozycja.DATA_ZAPLATY_TEKST_2_XLS = "2024-01-01 - 2024-02-30");
            Assert.Equal(2, pozycja.DataZaplaty.Count);
        }

        [Fact]
        public void CzyDwaZnakiPoPrzecinku_LiczyCyfryZaOstatnimSeparatorem()
        {
            // Only the digits after the last separator count, whether it is a dot or a comma. 1230
            // has none, 1.234,56 has two and 4000.5 has one, so all three pass. 12.345 has three
            // and 12,3456 has four, so both fail.
            Assert.True(Utils.CzyDwaZnakiPoPrzecinku("1230"));
            Assert.True(Utils.CzyDwaZnakiPoPrzecinku("1.234,56"));
            Assert.True(Utils.CzyDwaZnakiPoPrzecinku("4000.5"));
            Assert.False(Utils.CzyDwaZnakiPoPrzecinku("12.345"));
            Assert.False(Utils.CzyDwaZnakiPoPrzecinku("12,3456"));
        }

        [Fact]
        public void Kontynuuja_1A1B_ZWierszaOdPoczatkuRealizacjiNieSumaOkresow()
        {
            CWniosek wniosek = new CWniosek();
            wniosek.Pozycje_Zal2_1a.Add(new CZal2_1aPozycja { Rozpoczely_K = 10, Rozpoczely_M = 20, Zakonczyly_K = 1, Zakonczyly_M = 2, Przerwaly_K = 3, Przerwaly_M = 4 });
            wniosek.Pozycje_Zal2_1a.Add(new CZal2_1aPozycja { Rozpoczely_K = 5, Rozpoczely_M = 6, Zakonczyly_K = 1, Zakonczyly_M = 1, Przerwaly_K = 1, Przerwaly_M = 1 });
            wniosek.Pozycje_Zal2_1b.Add(new CZal2_1bPozycja { Rozpoczely_K = 1, Rozpoczely_M = 2 });
            wniosek.Pozycje_Zal2_1b.Add(new CZal2_1bPozycja { Rozpoczely_K = 10, Rozpoczely_M = 20, Powrocily_PoZakonczeniu_K = 2, Powrocily_PoZakonczeniu_M = 3,
                Powrocily_PoPrzerwaniu_K = 4, Powrocily_PoPrzerwaniu_M = 5, Zakonczyly_K = 1, Zakonczyly_M = 2, Przerwaly_K = 3, Przerwaly_M = 4 });

            // The totals come from the second row alone, not from a sum over rows. For 1a, 5-1-1=3
            // and 6-1-1=4, total 7; summing both rows would give 9 for K. For 1b, 10+2+4-1-3=12
            // and 20+3+5-2-4=22, total 34.
            Assert.Equal(new[] { 3, 4, 7 }, new[] { wniosek.Zal2_1a_Kontynuuja_K, wniosek.Zal2_1a_Kontynuuja_M, wniosek.Zal2_1a_Kontynuuja_O });
            Assert.Equal(new[] { 12, 22, 34 }, new[] { wniosek.Zal2_1b_Kontynuuja_K, wniosek.Zal2_1b_Kontynuuja_M, wniosek.Zal2_1b_Kontynuuja_O });
        }

        [Fact]
        public void DodajDokument_ZaOstatnimDokumentemNaglowkaPrzedNastepnym()
        {
            // WniosekZNaglowkami supplies three header rows in order: task 1, task 2 and indirect
            // costs.
            CWniosek wniosek = Dane.WniosekZNaglowkami();
            CZestawienieDokumentowPozycja zadanie1 = wniosek.ZestawienieDokumentow[0], zadanie2 = wniosek.ZestawienieDokumentow[1], koszty = wniosek.ZestawienieDokumentow[2];

            wniosek.DodajDokumentDoZestawienia(zadanie1).NUMER_DOKUMENTU = "a";
            wniosek.DodajDokumentDoKosztowPosrednich(koszty).NUMER_DOKUMENTU = "k";
            wniosek.DodajDokumentDoZestawienia(zadanie2).NUMER_DOKUMENTU = "c";
            // Added last, b must still land after a and before the task 2 header, not at the end
            // of the list.
            wniosek.DodajDokumentDoZestawienia(zadanie1).NUMER_DOKUMENTU = "b";

            // Header rows carry ZADANIE_TEKST and document rows do not, so the ?? lists header
            // names and document numbers in a single sequence.
            Assert.Equal(new[] { Dane.ZADANIE_1, "a", "b", Dane.ZADANIE_2, "c", Dane.KOSZTY_POSREDNIE, "k" },
                wniosek.ZestawienieDokumentow.Select(p => p.ZADANIE_TEKST ?? p.NUMER_DOKUMENTU));
            // Each add method sets, on the new document, the flag that matches the kind of header
            // it was added under.
            Assert.True(wniosek.ZestawienieDokumentow[6].FLAGA_KOSZTY_POSREDNIE_DOKUMENT);
            Assert.True(wniosek.ZestawienieDokumentow[2].FLAGA_ZADANIE_DOKUMENT);
        }
    }
}

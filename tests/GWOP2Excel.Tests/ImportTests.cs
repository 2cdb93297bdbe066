/*
 * Tests importing the document list from a generated sheet. Each test builds a sheet with
 * Dane.Arkusz from a header row and data rows, runs Dane.Importuj against a CWniosek, and then
 * checks two things: the errors reported as row:column pairs and what the import left in the list.
 * The header is sheet row 1, so data rows start at row 2, and task rows stand above the document
 * rows that belong to them.
 */
using System;
using System.Linq;
using GWOPObj;
using Xunit;

namespace GWOP2Excel.Tests
{
    /// <summary>
    /// Reguły importu zestawienia dokumentów: błędy, wycofanie, przerwanie, starszy układ kolumn
    /// </summary>
    public class ImportTests
    {
        /// <summary>
        /// Full thirteen-column header. Its order fixes the 1-based column numbers that Dokument
        /// and the expected errors use. The third test drops one entry from it to get the older
        /// twelve-column layout.
        /// </summary>
        private static readonly object[] NAGLOWEK = { "Zadanie", "Numer dokumentu", "Numer księgowy lub ewidencyjny", "Data wystawienia", "Data zapłaty",
            "Nazwa towaru lub usługi", "Cross-financing (T/N)", "Zadania zlecone (T/N)", "Kwota dokumentu brutto", "Kwota dokumentu netto",
            "Kwota wydatków kwalifikowalnych", "w tym VAT", "Źródła finansowania" };

        /// <summary>
        /// Builds a valid document row with an empty task column. kolumna and kolumna2 are 1-based
        /// and 0 means no change, so a column can be blanked by passing null with a non-zero index,
        /// as in Dokument(3, null, 6, null).
        /// </summary>
        private static object[] Dokument(int kolumna = 0, object wartosc = null, int kolumna2 = 0, object wartosc2 = null)
        {
            object[] wiersz = { null, "FV/1", "K/1", "2024-03-04", "2024-03-11", "Usługa", "N", "T", 100.0, 100.0, 100.0, 0.0, "EFS" };
            if (kolumna > 0)
            {
                wiersz[kolumna - 1] = wartosc;
            }
            if (kolumna2 > 0)
            {
                wiersz[kolumna2 - 1] = wartosc2;
            }
            return wiersz;
        }

        [Fact]
        public void Import_ZglaszaBledyWierszyIKolumnIWycofujeZestawienie()
        {
            // Sheet row 2 names an unknown task, so the document on row 3 is flagged in column 1.
            // Rows 5 to 10 each break one or two fields of an otherwise valid document; for
            // example, 12.345 puts three decimal places in the gross amount column 9.
            string plik = Dane.Arkusz(NAGLOWEK,
                new object[] { "Zadanie nieznane" },
                Dokument(),
                new object[] { Dane.ZADANIE_1 },
                Dokument(9, 12.345),
                Dokument(3, null, 6, null),
                Dokument(7, "X", 8, "tak"),
                Dokument(13, "XYZ"),
                Dokument(4, "2024-13-45", 5, "wczoraj"),
                new object[] { null, null, "K/9", null, null, "Bez numeru" });
            CWniosek wniosek = Dane.Wniosek();

            ImportExcelValidator wynik = Dane.Importuj(plik, wniosek);

            Assert.False(wynik.UnexpectedError, wynik.ErrorMessage);
            // Every faulty cell is expected, in sheet order, so the import must keep going after
            // the first error instead of stopping.
            Assert.Equal(new[] { "3:1", "5:9", "6:3", "6:6", "7:7", "7:8", "8:13", "9:4", "9:5", "10:2" }, wynik.errorList.Select(b => b.Row + ":" + b.Column));
            // Although some rows are valid, the errors leave no document positions in the list,
            // which ends with three entries, while the copy lists documents FV/1 to FV/3.
            Assert.False(wniosek.SprawdzCzyIsniejaPozycjeZestawieniaDokumentow());
            Assert.Equal(3, wniosek.ZestawienieDokumentow.Count);
            Assert.Equal(new[] { "FV/1", "FV/2", "FV/3" }, wniosek.ZestawienieDokumentowKopia.Where(p => p.CzyDokument()).Select(p => p.NUMER_DOKUMENTU));
        }

        [Fact]
        public void Import_PrzerwanyNieZostawiaDokumentow()
        {
            string plik = Dane.Arkusz(NAGLOWEK, new object[] { Dane.ZADANIE_1 }, Dokument());
            CWniosek wniosek = Dane.Wniosek();

            // Passing true as the third argument gives a cancelled run, which must report zero
            // imported positions and leave no documents in the list.
            ImportExcelValidator wynik = Dane.Importuj(plik, wniosek, true);

            Assert.True(wynik.Cancelled);
            Assert.Equal(0, wynik.ZaimportowanePozycje);
            Assert.False(wniosek.SprawdzCzyIsniejaPozycjeZestawieniaDokumentow());
        }

        [Fact]
        public void Import_PlikBezKolumnyZadaniaZlecone_CzytaKwotyIZrodlaOKolumneWczesniej()
        {
            // Removing the delegated-tasks header gives a twelve-column sheet, so gross, net,
            // eligible, VAT and funding sources each sit one column to the left of the full
            // layout.
            object[] naglowek = NAGLOWEK.Where(n => (string)n != "Zadania zlecone (T/N)").ToArray();
            string plik = Dane.Arkusz(naglowek,
                new object[] { Dane.KOSZTY_POSREDNIE },
                new object[] { null, "FV/5", "K/5", "2024-03-04", "2024-03-11", "Czynsz", "T", 123.45, 100.0, 123.45, 23.45, "BP" });
            CWniosek wniosek = Dane.WniosekZNaglowkami();

            ImportExcelValidator wynik = Dane.Importuj(plik, wniosek);

            Assert.Empty(wynik.errorList);
            // Index 3 is the first slot after the three header rows of WniosekZNaglowkami,
            // directly under the indirect costs header that row 2 names.
            CZestawienieDokumentowPozycja dokument = wniosek.ZestawienieDokumentow[3];
            Assert.True(dokument.FLAGA_KOSZTY_POSREDNIE_DOKUMENT);
            // Amounts come back as decimals, "T" sets cross-financing, and the missing column
            // leaves delegated tasks false.
            Assert.Equal(new object[] { 123.45m, 100m, 123.45m, 23.45m, "BP", true, false },
                new object[] { dokument.KWOTA_BRUTTO, dokument.KWOTA_NETTO, dokument.KWOTA_KWAL, dokument.KWOTA_VAT, dokument.ZRODLA_FINANSOWANIA, dokument.CROSS_FINANCING, dokument.ZADANIA_ZLECONE });
        }
    }
}

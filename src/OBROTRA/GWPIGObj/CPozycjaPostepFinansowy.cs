/*
 * One row of the IG financial-progress list: a task header, a document, or, with neither flag,
 * another row such as a summary. Unlike the GWOP row, the payment date stays plain text, and only
 * the issue date is formatted, as yyyy-MM-dd in the invariant culture.
 */
using System;
using System.Globalization;

namespace GWPIGObj
{
    public class CPozycjaPostepFinansowy
    {
        public bool FLAGA_ZADANIE { get; set; }
        public bool FLAGA_DOKUMENT { get; set; }
        public int LP { get; set; }
        public string NUMER_DOKUMENTU { get; set; }
        public string NUMER_INNY { get; set; }
        public string NAZWA_TOWARU { get; set; }
        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        public string DATA_ZAPLATY_TEKST_2_XLS { get; set; } = "";
        public DateTime? DOKUMENT_DATA_WYSTAWIENIA { get; set; }
        public decimal? KWOTA_BRUTTO { get; set; }
        public decimal? KWOTA_NETTO { get; set; }
        public decimal? KWOTA_KWAL { get; set; }
        public decimal? KWOTA_VAT { get; set; }

        public string DOKUMENT_DATA_WYSTAWIENIA_2_XML
        {
            get { return DOKUMENT_DATA_WYSTAWIENIA.HasValue ? DOKUMENT_DATA_WYSTAWIENIA.Value.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo) : ""; }
        }

        /// <summary>
        /// Rows with neither flag, such as a summary row, are left out of the export.
        /// </summary>
        public bool EksportujDoExcela()
        {
            return FLAGA_ZADANIE || FLAGA_DOKUMENT;
        }
    }
}

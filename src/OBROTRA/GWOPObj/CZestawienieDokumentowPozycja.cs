/*
 * One row of the documents list, whose flags mark it as a task header, a document under a task, an
 * indirect-cost header or document, or a contracted-tasks summary. The _2_XLS and _2_XML string
 * properties convert the typed fields to and from cell text. Dates become yyyy-MM-dd and yes/no
 * becomes "T" or "N". Payment dates become a "; "-joined list of single dates and "from - to"
 * periods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GWOPConversion;

namespace GWOPObj
{
    public class CZestawienieDokumentowPozycja
    {
        public bool FLAGA_ZADANIE { get; set; }
        public bool FLAGA_ZADANIE_DOKUMENT { get; set; }
        public bool FLAGA_KOSZTY_POSREDNIE_NAGLOWEK { get; set; }
        public bool FLAGA_KOSZTY_POSREDNIE_DOKUMENT { get; set; }
        public bool FLAGA_ZADANIA_ZLECONE_PODSUMOWANIE { get; set; }

        public string ZADANIE_TEKST { get; set; }
        public string NUMER_DOKUMENTU { get; set; }
        public string NUMER_INNY { get; set; }
        public string NAZWA_TOWARU { get; set; }
        public string ZRODLA_FINANSOWANIA { get; set; }
        public DateTime? DOKUMENT_DATA_WYSTAWIENIA { get; set; }
        public decimal? KWOTA_BRUTTO { get; set; }
        public decimal? KWOTA_NETTO { get; set; }
        public decimal? KWOTA_KWAL { get; set; }
        public decimal? KWOTA_VAT { get; set; }
        public bool CROSS_FINANCING { get; set; }
        public bool ZADANIA_ZLECONE { get; set; }
        /// <summary>
        /// Starts empty; the text setter replaces the whole list.
        /// </summary>
        public List<CDataPozycja> DataZaplaty { get; set; } = new List<CDataPozycja>();

        public string DOKUMENT_DATA_WYSTAWIENIA_2_XML
        {
            get { return DataTekst(DOKUMENT_DATA_WYSTAWIENIA); }
        }

        public string CROSS_FINANCING_2_XLS
        {
            get { return CROSS_FINANCING ? "T" : "N"; }
            // Any text other than "T" after trimming and upper-casing gives false: " t " is true
            // and "Y" is false. A null text throws NullReferenceException.
            set { CROSS_FINANCING = value.Trim().ToUpperInvariant() == "T"; }
        }

        public string ZADANIA_ZLECONE_2_XLS
        {
            get { return ZADANIA_ZLECONE ? "T" : "N"; }
            set { ZADANIA_ZLECONE = value.Trim().ToUpperInvariant() == "T"; }
        }

        /// <summary>
        /// Daty zapłaty rozdzielone "; ", okres jako "od - do"
        /// </summary>
        public string DATA_ZAPLATY_TEKST_2_XLS
        {
            get
            {
                List<string> teksty = new List<string>();
                foreach (CDataPozycja data in DataZaplaty)
                {
                    // An entry with DATA gives one date; any other entry gives a period, where a
                    // missing end shows as "2024-01-01 - ".
                    teksty.Add(data.DATA.HasValue ? DataTekst(data.DATA) : DataTekst(data.DATA_OD) + " - " + DataTekst(data.DATA_DO));
                }
                return string.Join("; ", teksty);
            }
            set
            {
                List<CDataPozycja> daty = new List<CDataPozycja>();
                // Each part between semicolons is trimmed and empty parts are skipped, so "" and
                // ";" both give an empty list.
                foreach (string czesc in value.Split(';'))
                {
                    string tekst = czesc.Trim();
                    if (tekst == "")
                    {
                        continue;
                    }
                    // Only " - " with spaces on both sides marks a period. "2024-01-01-2024-03-31"
                    // goes whole to StringToDate, which throws FormatException. A text with two "
                    // - " also takes the single-date path.
                    string[] okres = tekst.Split(new string[] { " - " }, StringSplitOptions.None);
                    if (okres.Length == 2)
                    {
                        daty.Add(new CDataPozycja { DATA_OD = CConvert.StringToDate(okres[0]), DATA_DO = CConvert.StringToDate(okres[1]) });
                    }
                    else
                    {
                        daty.Add(new CDataPozycja { DATA = CConvert.StringToDate(tekst) });
                    }
                }
                // The list is replaced only after every part has parsed, so a parse failure leaves
                // the previous dates in place.
                DataZaplaty = daty;
            }
        }

        /// <summary>
        /// Header and document rows are exported; a row that is only a contracted-tasks summary, or
        /// has no flag at all, is not.
        /// </summary>
        public bool EksportujDoExcela()
        {
            return FLAGA_ZADANIE || FLAGA_KOSZTY_POSREDNIE_NAGLOWEK || CzyDokument();
        }

        public bool CzyDokument()
        {
            return FLAGA_ZADANIE_DOKUMENT || FLAGA_KOSZTY_POSREDNIE_DOKUMENT;
        }

        private static string DataTekst(DateTime? data)
        {
            return data.HasValue ? data.Value.ToString("yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo) : "";
        }
    }
}

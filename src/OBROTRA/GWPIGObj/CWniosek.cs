/*
 * Holds the IG row list with operations on it. It can find a task row by its text, create a
 * detached document row, remove or detect document rows, and renumber the documents.
 */
using System.Collections.Generic;

namespace GWPIGObj
{
    public class CWniosek
    {
        /// <summary>
        /// Wiersze zadań (nazwa w NUMER_DOKUMENTU), dokumenty i wiersze podsumowania
        /// </summary>
        public List<CPozycjaPostepFinansowy> PostepFinansowyPoPriorytecie { get; set; } = new List<CPozycjaPostepFinansowy>();

        public CPozycjaPostepFinansowy DajWierszZadanieZestawienieDokumentow(string tekst)
        {
            // Looks only at task rows, with an exact, case-sensitive match; returns the first
            // match or null.
            return PostepFinansowyPoPriorytecie.Find(p => p.FLAGA_ZADANIE && p.NUMER_DOKUMENTU == tekst);
        }

        public CPozycjaPostepFinansowy PostepFinansowyUtworzNowyWiersz()
        {
            // The row is not added to the list; the caller inserts it where it belongs.
            return new CPozycjaPostepFinansowy { FLAGA_DOKUMENT = true };
        }

        public void UsunDokumentyZZestawienia()
        {
            // Task rows and other non-document rows stay.
            PostepFinansowyPoPriorytecie.RemoveAll(p => p.FLAGA_DOKUMENT);
        }

        public bool SprawdzCzyIsniejaPozycjeZestawieniaDokumentow()
        {
            return PostepFinansowyPoPriorytecie.Exists(p => p.FLAGA_DOKUMENT);
        }

        public void PrzenumerujDokumenty()
        {
            int lp = 1;
            // Documents get LP 1, 2, 3 and so on in list order across all tasks, so two documents
            // under different tasks become 1 and 2; other rows keep their LP.
            foreach (CPozycjaPostepFinansowy pozycja in PostepFinansowyPoPriorytecie.FindAll(p => p.FLAGA_DOKUMENT))
            {
                pozycja.LP = lp++;
            }
        }
    }
}

/*
 * Dictionary from codes to names. ELEM returns the name of a known code; for an unknown code it
 * throws KeyNotFoundException when wyjatek is true and returns null otherwise.
 */
using System.Collections.Generic;

namespace OMDictionaries
{
    /// <summary>
    /// Słownik kodów i ich nazw, wypełniany przez właściciela
    /// </summary>
    public class CSlownik : Dictionary<string, string>
    {
        public string ELEM(string kod, bool wyjatek)
        {
            string nazwa;
            // A null code throws ArgumentNullException from TryGetValue whatever wyjatek is.
            if (TryGetValue(kod, out nazwa))
            {
                return nazwa;
            }
            if (wyjatek)
            {
                throw new KeyNotFoundException("Brak elementu słownika: " + kod);
            }
            return null;
        }
    }
}

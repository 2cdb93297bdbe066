/*
 * Row types of the Załącznik 2 tables. Counts are stored in _K and _M parts, and each _O total is
 * computed from them on every read, so it cannot be set and always matches its parts.
 * CZal2_1bPozycja extends the 1a row with returning participants, and tables 2 to 4 share one
 * Mr/Mp base. Table 6 rows hold every figure as text, and table 7 sums three enterprise sizes.
 */
namespace GWOPObj
{
    public class CZal2_1aPozycja
    {
        /// <summary>
        /// Link to the owning application, set by whoever creates the row; rows of tables 2 to 7
        /// have no such link.
        /// </summary>
        public CWniosek PARENT { get; set; }
        public string Okres { get; set; }
        public int Rozpoczely_K { get; set; }
        public int Rozpoczely_M { get; set; }
        /// <summary>
        /// Rozpoczely_K 12 and Rozpoczely_M 8 give 20.
        /// </summary>
        public int Rozpoczely_O { get { return Rozpoczely_K + Rozpoczely_M; } }
        public int Zakonczyly_K { get; set; }
        public int Zakonczyly_M { get; set; }
        public int Zakonczyly_O { get { return Zakonczyly_K + Zakonczyly_M; } }
        public int Przerwaly_K { get; set; }
        public int Przerwaly_M { get; set; }
        public int Przerwaly_O { get { return Przerwaly_K + Przerwaly_M; } }
    }

    /// <summary>
    /// Inherits Okres and the started, finished and interrupted counts. A row with
    /// Powrocily_PoPrzerwaniu_M 1 and _K 0 gives Powrocily_PoPrzerwaniu_O 1.
    /// </summary>
    public class CZal2_1bPozycja : CZal2_1aPozycja
    {
        public int Powrocily_PoZakonczeniu_K { get; set; }
        public int Powrocily_PoZakonczeniu_M { get; set; }
        public int Powrocily_PoZakonczeniu_O { get { return Powrocily_PoZakonczeniu_K + Powrocily_PoZakonczeniu_M; } }
        public int Powrocily_PoPrzerwaniu_K { get; set; }
        public int Powrocily_PoPrzerwaniu_M { get; set; }
        public int Powrocily_PoPrzerwaniu_O { get { return Powrocily_PoPrzerwaniu_K + Powrocily_PoPrzerwaniu_M; } }
    }

    /// <summary>
    /// Wiersz tabel 2, 3, 4: liczba osób w okresie rozliczeniowym (Mr) i od początku realizacji projektu (Mp)
    /// </summary>
    public class CZal2_MrMpPozycja
    {
        public int Mr_K { get; set; }
        public int Mr_M { get; set; }
        public int Mr_O { get { return Mr_K + Mr_M; } }
        public int Mp_K { get; set; }
        public int Mp_M { get; set; }
        public int Mp_O { get { return Mp_K + Mp_M; } }
    }

    public class CZal2_2Pozycja : CZal2_MrMpPozycja
    {
        public string Status_Tekst { get; set; }
    }

    public class CZal2_3Pozycja : CZal2_MrMpPozycja
    {
        public string Wiek_Tekst { get; set; }
    }

    public class CZal2_4Pozycja : CZal2_MrMpPozycja
    {
        public string Wyksztalcenie_Tekst { get; set; }
    }

    public class CZal2_5Pozycja
    {
        public string Przedsiebiorstwo_Tekst { get; set; }
        /// <summary>
        /// Mr and Mp are single numbers here, with no _K/_M split and no total.
        /// </summary>
        public int Mr { get; set; }
        public int Mp { get; set; }
    }

    /// <summary>
    /// Every figure is text and nothing is derived, so whoever fills the row must keep Mr_O, Mp_O
    /// and SRW consistent.
    /// </summary>
    public class CZal2_6Pozycja
    {
        public int Lp { get; set; }
        public int Priorytet { get; set; }
        public int Dzialanie { get; set; }
        public int Wiersz { get; set; }
        public string Nazwa { get; set; }
        public bool TylkoO { get; set; }
        public string WDW { get; set; }
        public string Mr_K { get; set; }
        public string Mr_M { get; set; }
        public string Mr_O { get; set; }
        public string Mp_K { get; set; }
        public string Mp_M { get; set; }
        public string Mp_O { get; set; }
        public string SRW { get; set; }
    }

    public class CZal2_7Pozycja
    {
        public int Mikro { get; set; }
        public int Male { get; set; }
        public int Srednie { get; set; }
        /// <summary>
        /// 3 + 2 + 1 gives 6.
        /// </summary>
        public int Ogolem_MSP { get { return Mikro + Male + Srednie; } }
    }
}

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Struktúra informácií k načítavaniu zodpovedajúcich položiek v rôznych evidenciách
    /// </summary>
    public struct CALLAZA_s_FHIV
    {
        /// <summary>
        /// Vlastné číslo účtu (napr. IČO alebo mandantské číslo)
        /// </summary>
        public string OdberCC;
        /// <summary>
        /// Základný typ dokladu, z ktorého sa PE vytvára (napr FPR, ODL, ODB atď.)
        /// </summary>
        public string BaseType;
        /// <summary>
        /// Typ pokladničného dokladu (prijem resp. vydaj)
        /// </summary>
        public string Typ;
        /// <summary>
        /// Číslo dokladu
        /// </summary>
        public string BaseRef;
        /// <summary>
        /// Interné číslo dokladu
        /// </summary>
        public string BaseEntr;
        /// <summary>
        /// Celková suma dokladu
        /// </summary>
        public decimal Celkom;
        /// <summary>
        /// Mena dokladu
        /// </summary>
        public string Mena;
        /// <summary>
        /// Transakčné číslo vytvoreného dokladu
        /// </summary>
        public string TransId;
        /// <summary>
        /// Dátum dokladu
        /// </summary>
        public string Date;
    }

    #region EnumPokladna

    /// <summary>
    /// Explicit numbers keep stored or compared values stable if members are reordered.
    /// </summary>
    public enum PokladnaPohyb
    {
        P = 0,
        V = 1
    }
    #endregion EnumPokladna

    #region EnumZaokruhlenie

    /// <summary>
    /// Explicit numbers keep stored settings stable if members are reordered.
    /// </summary>
    public enum ZaokruhlitAko
    {
        Normal = 0,
        Hore = 1,
        Dole = 2
    }

    public enum ZaokruhlitNa
    {
        Standard = 0,
        Desiatniky = 1,
        Patdesiatniky = 2,
        Cele = 3
    }
    #endregion EnumZaokruhlenie

    #region EnumMenuStruct
    /// <summary>
    /// Enumerátor pozície polí v štruktúre menu
    /// </summary>
    internal enum CALLAZA_e_MenuStruct
    {
        /// <summary>
        /// Null based level úrovní devenátora čísla menu v SAP
        /// </summary>
        level = 0,
        /// <summary>
        /// Typ položky menu
        /// 'f' - forma
        /// 'm' - položka menu
        /// </summary>
        type = 1,
        /// <summary>
        /// Unikátny identifikátor položky menu
        /// </summary>
        item = 2,
        /// <summary>
        /// Text položky menu
        /// </summary>
        txt = 3,
        info = 4,
        img = 5,
        beforeitem = 6,
        modul = 7,
        submodul = 8,
        demo = 9,
        /// <summary>
        /// Count of fields rather than a field: it is one past the last index (demo = 9), so a menu
        /// record holds 10 slots. A new field must take index 10 and move this up.
        /// </summary>
        length = 10
    }
    #endregion EnumMenuStruct

    #region EnumMenuInfo
    internal enum CALLAZA_e_MenuInfo
    {
        /// <summary>
        /// Each value is a character code, so a flag character read from menu data casts straight
        /// to a member. For example, 'L' is 76 and maps to Licence. A character not listed casts to
        /// an unnamed value.
        /// </summary>
        Normal = (int)'N',
        Licence = (int)'L',
        Extended = (int)'E',
        LicenceExtended = (int)'X',
        Upgrade = (int)'U'
    }
    #endregion EnumMenuInfo
}

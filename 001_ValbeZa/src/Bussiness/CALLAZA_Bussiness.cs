using System;
using SAPbouiCOM;
using SAPbobsCOM;
using System.Globalization;
using System.Data;
using CALLAZA.Base.AddOn;
using System.Collections;

namespace CALLAZA.Base.Bussiness
{
    /// <summary>
    /// Trieda s vlastnosťami a metódami pre obchodnú vrstvu
    /// </summary>
    public partial class CALLAZA_Bussiness
    {

        #region M_methods




        /// <summary>
        /// Funkcia vráti aktuální čas z posledných úkonov používateľa na SAP
        /// </summary>
        /// <returns>HHmm</returns>
        public string CALLAZA_m_GetCurrentTimeForSQL()
        {

            System.DateTime saptime = System.DateTime.Now;


            // ToShortTimeString follows the current thread culture, so the culture decides whether
            // the 12-hour branch below runs at all.
            string temp = saptime.ToShortTimeString().Trim();

            string hh24 = "";
            string mins = "";

            try
            {
                if (temp != "")
                {
                    //Odstráň dvojbodku
                    temp = temp.Replace(":", "");
                    // The check is case-sensitive. Only an uppercase A or P routes the text
                    // through the 12-hour conversion.
                    if ((temp.IndexOf("A") > -1) || (temp.IndexOf("P") > -1))
                    {
                        //Reťazec obsahuje A alebo P, takže sa jedná o 12H formát, ktorí musíme premapovať na 24 hodinový formát
                        int pos = 0;
                        int hours = 0;

                        //Je to Dopoludnia
                        pos = temp.IndexOf("A");
                        if (pos > -1)
                        {
                            //Odstráň AM
                            temp = temp.Substring(0, pos).Trim();
                            //Doplň 0 na začiatok ak je potrebné
                            temp = temp.PadLeft(4, '0');

                            //Vezmi hodniny a minty
                            hours = int.Parse(temp.Substring(0, 2));
                            mins = temp.Substring(2, 2);
                            // 12 AM is midnight, so "1230" AM becomes hours 0.
                            if (hours == 12)
                            {
                                //Ak je jedno dopoludnia, máme 00
                                hours = 0;
                            }

                        }


                        //Je to Popoludnia
                        pos = temp.IndexOf("P");
                        // The AM branch has already cut its suffix, so no P remains and at most
                        // one of the two branches takes effect.
                        if (pos > -1)
                        {
                            //Odstráň PM
                            temp = temp.Substring(0, pos).Trim();
                            //Doplň 0 na začiatok ak je potrebné
                            temp = temp.PadLeft(4, '0');

                            //Vezmi hodniny a minty
                            hours = int.Parse(temp.Substring(0, 2));
                            mins = temp.Substring(2, 2);
                            // 12 PM stays 12, and 1 to 11 PM gain 12. Example: "3:05 PM" becomes
                            // "305", then "0305", hours 15, result "1505".
                            if (hours < 12)
                            {
                                //Ak je popoludnie tak pridaj 12 hodín
                                hours += 12;
                            }

                        }

                        //Skonkatenuj odpoveď
                        hh24 = hours.ToString();
                        // hours.ToString() has no leading zero, so midnight gives "0" + "30" =
                        // "030". The padding below turns it into "0030".
                        temp = hh24 + mins;
                    }

                    //Zaleskni formát na HHmm doplnením 0 na začiatok ak je potrebné
                    temp = temp.PadLeft(4, '0');
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return temp;

        }



        /// <summary>
        /// The month names in the language of the SAP client (Czech, English, else Slovak)
        /// </summary>
        private string[] CALLAZA_m_GetMonthNames()
        {
            string neutralName;
            // The language is read from the running client on every call. Spanish (Panama), Slovak
            // and any unlisted language all get Slovak names.
            switch (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Language)
            {
                case SAPbouiCOM.BoLanguages.ln_Czech_Cz:
                    neutralName = "cs-CZ";
                    break;
                case SAPbouiCOM.BoLanguages.ln_English:
                case SAPbouiCOM.BoLanguages.ln_English_Sg:
                case SAPbouiCOM.BoLanguages.ln_English_Gb:
                case SAPbouiCOM.BoLanguages.ln_English_Cy:
                    neutralName = "en-US";
                    break;
                case SAPbouiCOM.BoLanguages.ln_Spanish_Pa:
                case SAPbouiCOM.BoLanguages.ln_Slovak_Sk:
                default:
                    neutralName = "sk-SK";
                    break;
            }
            // With useUserOverride set to false, the names come from the culture's defaults and
            // ignore Windows regional overrides.
            return new CultureInfo(neutralName, false).DateTimeFormat.MonthNames;
        }

        /// <summary>
        /// Funkcia pre konverziu SAP dátumu (formát dd.MM.yyyy) na SQL formát (yyyyMMdd)
        /// </summary>
        /// <param name="callaza_a_sDate">SAP dátum na konverziu</param>
        /// <param name="callaza_a_bOutputDateSeparator">ak je true, výstupný dátum bude obsahovať oddeľovače medzi časťami dátumu</param>
        /// <param name="callaza_a_sboCompany">SBO - SAP Business One Company objekt</param>
        /// <returns>Konvertovaný SQL dátum</returns>
        /// Business One: -
        public string CALLAZA_m_ConvertDateSapToSql(string callaza_a_sDate, bool callaza_a_bOutputDateSeparator, SAPbobsCOM.Company callaza_a_sboCompany)
        {
            string returnValue = "";

            // Example with dt_DDMMCCYY: "05.03.2024" gives "2024-03-05" when true and "20240305"
            // when false.
            if (callaza_a_bOutputDateSeparator)
            {
                returnValue = CALLAZA_m_ConvertDateSapToSql(callaza_a_sDate, "-", callaza_a_sboCompany);
            }
            else
            {
                returnValue = CALLAZA_m_ConvertDateSapToSql(callaza_a_sDate, "", callaza_a_sboCompany);
            }

            return returnValue;
        }


        /// <summary>
        /// Funkcia pre konverziu SAP dátumu (formát dd.MM.yyyy) na SQL formát (yyyyMMdd)
        /// </summary>
        /// <param name="callaza_a_sDate">SAP dátum na konverziu</param>
        /// <param name="callaza_a_sOutputDateSeparator">Oddeľovač ktorý bude vložený do výstupného reťazca na oddelenie častí dátumu. Musí to byť jeden znak.</param>
        /// <param name="callaza_a_sboCompany">SBO - SAP Business One Company objekt</param>
        /// <returns>Konvertovaný SQL dátum</returns>
        public string CALLAZA_m_ConvertDateSapToSql(string callaza_a_sDate, string callaza_a_sOutputDateSeparator, SAPbobsCOM.Company callaza_a_sboCompany)
        {
            string returnValue = "";

            string dateFormat = "";
            char[] splitt;
            string year = "";
            string month = "";
            string day = "";

            try
            {
                //Kontrola či sme dostali dátum
                if (callaza_a_sDate != "")
                {


                    //Vyber ktorý z SAP formátov dátumu sa používa
                    dateFormat = CALLAZA_p_AddOn.CALLAZA_p_DateFormat;

                    //Rozdeler dátum na jeho časti pre rozpoznanie formátu dátumu
                    splitt = new char[1];
                    // Char.Parse needs the configured separator to be exactly one character,
                    // otherwise it throws FormatException. The input date is split on that
                    // character.
                    splitt[0] = System.Char.Parse(CALLAZA_p_AddOn.CALLAZA_p_DateSeparator);
                    string[] dateParts;
                    // Fewer parts than the layout needs makes the indexer throw
                    // IndexOutOfRangeException, which is rethrown.
                    dateParts = callaza_a_sDate.Split(splitt);

                    // Each layout is accepted either by its enum name or by its numeric text.
                    switch (dateFormat)
                    {
                        case "dt_DDMMYY":
                        case "0":
                            // Parts are copied as typed, without padding. With dt_DDMMCCYY and an
                            // empty output separator, "5.3.2024" gives "202435", so the input must
                            // already carry two-digit day and month.
                            day = dateParts[0];
                            month = dateParts[1];
                            // Two-digit years always get the "20" prefix, so "24" becomes "2024"
                            // and only 2000 to 2099 can result.
                            year = "20" + dateParts[2];
                            break;
                        case "dt_DDMMCCYY":
                        case "1":
                            day = dateParts[0];
                            month = dateParts[1];
                            year = dateParts[2];
                            break;
                        case "dt_MMDDYY":
                        case "2":
                            day = dateParts[1];
                            month = dateParts[0];
                            year = "20" + dateParts[2];
                            break;
                        case "dt_MMDDCCYY":
                        case "3":
                            day = dateParts[1];
                            month = dateParts[0];
                            year = dateParts[2];
                            break;
                        case "dt_CCYYMMDD":
                        case "4":
                            day = dateParts[2];
                            month = dateParts[1];
                            year = dateParts[0];
                            break;
                        case "dt_DDMonthYYYY":
                        case "5":
                            day = dateParts[0];


                            #region "getLocTimeFormat"
                            string[] monthName = CALLAZA_m_GetMonthNames();
                            // IndexOf returns -1 when the text is missing, so adding 1 yields
                            // month 1 to 12, or 0 when not found.
                            int indx = Array.IndexOf(monthName, dateParts[1]) + 1;

                            // The retry compares uppercased text, so "MARCH" or "march" still
                            // matches "March" for an English client.
                            if (indx < 1)
                            {
                                //Názov mesiaca, skonvertuj na upperCase
                                for (int i = 0; i < monthName.Length; i++)
                                {
                                    monthName.SetValue(monthName.GetValue(i).ToString().ToUpper(), i);
                                }
                                //Vyhľadaj teraz znova    
                                indx = Array.IndexOf(monthName, dateParts[1].ToUpper()) + 1;
                            }
                            #endregion

                            // A name found in neither pass gives month "00".
                            month = indx.ToString();

                            if (month.Length == 1)
                            {
                                month = "0" + month;
                            }

                            year = dateParts[2];
                            break;

                    }

                    // For an unknown format code all parts stay empty, so the result is only the
                    // two separators.
                    returnValue = year + callaza_a_sOutputDateSeparator + month + callaza_a_sOutputDateSeparator + day;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;

        }





        /// <summary>
        /// Funkcia pre konverziu SQL dátumu (formát YYYYMMDD, bez oddelovača) na SAP dátum (formát dd.MM.yyyy podľa SAP nastavenia).
        /// </summary>
        /// <param name="callaza_a_sDateYYYYMMDD">SQL dátum na konverziu</param>
        /// <returns>Konvertovaný SAP dátum</returns>
        public string CALLAZA_m_ConvertDateSqlToSap(string callaza_a_sDateYYYYMMDD)
        {
            string returnValue = "";

            string dateFormat = "";

            string dateSeparator = "";
            string year = "";
            string month = "";
            string day = "";

            try
            {
                //Kontrola či sme dostali dátum
                if (callaza_a_sDateYYYYMMDD != "")
                {

                    //Vyber ktorý zo SAP formátov dátumu používame
                    dateFormat = CALLAZA_p_AddOn.CALLAZA_p_DateFormat;
                    dateSeparator = CALLAZA_p_AddOn.CALLAZA_p_DateSeparator;

                    //Extrahuj jednotlivé časti z dátumu
                    year = callaza_a_sDateYYYYMMDD.Substring(0, 4);
                    month = callaza_a_sDateYYYYMMDD.Substring(4, 2);
                    day = callaza_a_sDateYYYYMMDD.Substring(6, 2);

                    //Poskladaj dátum zo správnych častí v správnom poradí podľa daného formátu SAP-u
                    switch (dateFormat)
                    {
                        case "dt_DDMMYY":
                        case "0":
                            //dd-mm-yy
                            day = day;
                            month = month;
                            year = year.Substring(2, 2);
                            break;
                        case "dt_DDMMCCYY":
                        case "1":
                            //dd-mm-cc-yy
                            day = day;
                            month = month;
                            year = year;
                            break;
                        case "dt_MMDDYY":
                        case "2":
                            //mm-dd-yy
                            day = month;
                            month = callaza_a_sDateYYYYMMDD.Substring(6, 2);
                            year = year.Substring(2, 2);
                            break;
                        case "dt_MMDDCCYY":
                        case "3":
                            //mm-dd-cc-yy
                            day = month;
                            month = callaza_a_sDateYYYYMMDD.Substring(6, 2);
                            year = year;
                            break;
                        case "dt_CCYYMMDD":
                        case "4":
                            //cc-yy-mm-dd
                            day = year;
                            month = month;
                            year = callaza_a_sDateYYYYMMDD.Substring(6, 2);
                            break;
                        case "dt_DDMonthYYYY":
                        case "5":
                            //dd-mon-yyyy
                            day = day;
                            // The month number is used as a 1-based index into the names. "00"
                            // gives index -1 and throws.
                            month = CALLAZA_m_GetMonthNames()[int.Parse(month) - 1];
                            year = year;
                            break;


                    }

                    // An unknown format code leaves the parts as extracted, so the result falls
                    // back to day, month, year order with four-digit year.
                    returnValue = day + dateSeparator + month + dateSeparator + year;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;

        }





        /// <summary>
        /// Metóda konvertuje SQL dátum (yyyyMMdd) na SQL dátum treba na slach MM/dd/yyyy
        /// </summary>
        /// <param name="callaza_a_sDateYYYYMMDD">SQL dátum yyyyMMdd</param>
        /// <returns>Vstupný dátum v tvare MM/dd/yyyy</returns>
        /// Business One: -
        /// Produkt: CALLAZA_Bussiness;
        public string CALLAZA_m_ConvertDateSqlToDateTime_orig(string callaza_a_sDateYYYYMMDD)
        {

            string returnValue = "";
            string separator = "";

            string year = "";
            string month = "";
            string day = "";


            try
            {
                //Kontrola či sme dostali dátum
                if (callaza_a_sDateYYYYMMDD != "")
                {

                    //nastavenie SQL oddelovaca
                    separator = "/";

                    //Extrahuj jednotlivé časti z dátumu
                    year = callaza_a_sDateYYYYMMDD.Substring(0, 4);
                    month = callaza_a_sDateYYYYMMDD.Substring(4, 2);
                    day = callaza_a_sDateYYYYMMDD.Substring(6, 2);

                    //Poskladaj dátum so správnych častí v správnom poradí s oddelovačmi podľa SQL 
                    day = day;
                    month = month;
                    year = year;
                }

                // Example: "20240305" gives "03/05/2024". Empty input leaves the parts and the
                // separator empty, so the result is "".
                returnValue = month + separator + day + separator + year;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;

        }






        /// <summary>
        /// Metóda konvertuje SQL dátum na SQL dátum oddelený pomlčkami yyyy-MM-dd
        /// </summary>
        /// <param name="callaza_a_sDateYYYYMMDD">SQL dátum yyyyMMdd</param>
        /// <returns>Vstupný dátum v tvare yyyy-MM-dd</returns>
        /// Business One: -
        /// Produkt: CALLAZA_Bussiness;
        public string CALLAZA_m_ConvertDateSqlToSqlSeparated(string callaza_a_sDateYYYYMMDD)
        {

            string returnValue = "";
            string separator = "-";

            // This method has no try block. Non-empty input shorter than 8 characters throws
            // ArgumentOutOfRangeException. Example: "20240305" gives "2024-03-05".
            if (callaza_a_sDateYYYYMMDD != "")
            {

                //Poskladaj dátum so správnych častí v správnom poradí s oddelovačmi podľa SQL 
                returnValue = callaza_a_sDateYYYYMMDD.Substring(0, 4) + separator + callaza_a_sDateYYYYMMDD.Substring(4, 2) + separator + callaza_a_sDateYYYYMMDD.Substring(6, 2);
            }

            return returnValue;
        }



        /// <summary>
        /// Metóda konvertuje DateTime dátum na SQL dátum yyyyMMdd
        /// </summary>
        /// <param name="callaza_a_sDateTime">DateTime dátum</param>
        /// <returns>Dátum v tvare yyyyMMdd</returns>
        /// Business One: -
        /// Produkt: CALLAZA_Bussiness;
        public string CALLAZA_m_ConvertDateTimeToSql(System.DateTime callaza_a_sDateTime)
        {

            string returnValue = "";

            try
            {
                // Invariant info keeps Gregorian digits whatever the thread culture is. Example: 5
                // March 2024 gives "20240305".
                returnValue = callaza_a_sDateTime.ToString("yyyyMMdd", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;
        }


        /// <summary>
        /// Metóda konvertuje DateTimeFormat dátum (yyyyMMdd) na SAP dátum treba na bodky dd.MM.yyyy
        /// </summary>
        /// <param name="callaza_a_sDateTime">DateTime dátum</param>
        /// <returns>DateTime dátum v tvare dd.MM.yyyy</returns>
        /// Business One: -
        /// Produkt: CALLAZA_Bussiness;
        public string CALLAZA_m_ConvertDateTimeToSap(System.DateTime callaza_a_sDateTime)
        {
            string returnValue = "";

            try
            {
                // Routing through yyyyMMdd keeps the SAP layout rules in ConvertDateSqlToSap
                // alone.
                returnValue = CALLAZA_m_ConvertDateSqlToSap(CALLAZA_m_ConvertDateTimeToSql(callaza_a_sDateTime));
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;

        }


        /// <summary>
        /// Metóda konvertuje DateTimeFormat dátum na vstupný String dátumu v požadovanom formáte dát. e. dd/mm/yyyy
        /// </summary>
        /// <param name="callaza_a_sDateTime">DateTime dátum</param>
        /// <returns>String dátum v tvare podľa požadovaného String formátu</returns>
        /// Business One: -
        /// Produkt: CALLAZA_Bussiness;
        public string CALLAZA_m_ConvertDateTimeToFormat(System.DateTime callaza_a_sDateTime, string callaza_a_sFormat)
        {
            string returnValue = "";

            try
            {
                // Invariant info makes names English and maps "/" and ":" to "/" and ":". Example:
                // "dd/MM/yyyy" gives "05/03/2024" under any culture. An invalid format string
                // throws FormatException.
                returnValue = callaza_a_sDateTime.ToString(callaza_a_sFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;

        }


        /// <summary>
        /// Funkcia pre konverziu SQL dátumu (YYYYMMDD) na DateTime dátum treba na bodky dd.MM.yyyy
        /// </summary>
        /// <param name="callaza_a_sYYYYMMDD">YYYYMMDD</param>
        /// <returns>callaza_a_sDate:DateTime</returns>
        public DateTime CALLAZA_m_ConvertDateSqlToDateTime(string callaza_a_sYYYYMMDD)
        {

            DateTime returnValue;
            DateTime sbo_date;

            try
            {
                Calendar cal = CultureInfo.InvariantCulture.Calendar;
                // The invariant Gregorian calendar validates the parts. "20240230" throws
                // ArgumentOutOfRangeException, and "20240305" gives 5 March 2024 at 00:00:00.
                sbo_date = cal.ToDateTime(int.Parse(callaza_a_sYYYYMMDD.Substring(0, 4)), int.Parse(callaza_a_sYYYYMMDD.Substring(4, 2)), int.Parse(callaza_a_sYYYYMMDD.Substring(6, 2)), 0, 0, 0, 0);
                returnValue = sbo_date;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;

        }


        /// <summary>
        /// Funkcia pre konverziu SAP dátumu (formát dd.MM.yyyy) na DateTime formát (yyyyMMdd)
        /// </summary>
        /// <param name="callaza_a_sDate">SAP dátum na konverziu</param>
        /// <returns>Konvertovaný dátum v typu DateTime</returns>
        public DateTime CALLAZA_m_ConvertDateSapToDateTime(string callaza_a_sDate)
        {
            DateTime returnValue;

            try
            {
                // An empty SAP date becomes an empty SQL date, which cannot be parsed, so this
                // throws instead of returning a default.
                returnValue = CALLAZA_m_ConvertDateSqlToDateTime(CALLAZA_m_ConvertDateSapToSql(callaza_a_sDate, false, CALLAZA_p_SboCompany));
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;

        }



        /// <summary>
        /// Funkcia pre konverziu SAP času (formát HH:mm) na SQL čas (HHmm)
        /// </summary>
        /// <param name="callaza_a_sTime">SAP čas na konverziu</param>
        /// <returns>Konvertovaný SQL čas</returns>
        public string CALLAZA_m_ConvertTimeSapToSql(string callaza_a_sTime)
        {
            string returnValue = "";

            string timeFormat = "";

            string mins = "";
            string hh24 = "";

            try
            {
                //Kontrola či sme dostali čas
                if (callaza_a_sTime != "")
                {


                    //Vyber ktorý z SAP formátov času sa používa
                    timeFormat = CALLAZA_p_AddOn.CALLAZA_p_TimeFormat;

                    //Premapuj :
                    returnValue = callaza_a_sTime.Replace(":", "");



                    // An unknown time format code returns the input with colons removed and no
                    // padding.
                    switch (timeFormat)
                    {
                        case "tt_24H":
                        case "0":
                            //Zaleskni formát na HHmm doplnením 0 na začiatok ak je potrebné
                            returnValue = returnValue.PadLeft(4, '0');

                            break;
                        case "tt_12H":
                        case "1":
                            int hours = 0;
                            int pos = 0;

                            //Je to Dopoludnia
                            pos = returnValue.IndexOf("A");
                            if (pos > -1)
                            {
                                //Odstráň AM
                                returnValue = returnValue.Substring(0, pos).Trim();
                                //Doplň 0 na začiatok ak je potrebné
                                returnValue = returnValue.PadLeft(4, '0');

                                //Vezmi hodniny a minty
                                hours = int.Parse(returnValue.Substring(0, 2));
                                mins = returnValue.Substring(2, 2);
                                if (hours == 12)
                                {
                                    //Ak je jedno dopoludnia, máme 00
                                    hours = 0;
                                }

                            }

                            //Je to Popoludnia
                            pos = returnValue.IndexOf("P");
                            // After the AM branch has cut its suffix, no P remains, so only one
                            // branch takes effect.
                            if (pos > -1)
                            {
                                //Odstráň PM
                                returnValue = returnValue.Substring(0, pos).Trim();
                                //Doplň 0 na začiatok ak je potrebné
                                returnValue = returnValue.PadLeft(4, '0');

                                //Vezmi hodniny a minty
                                hours = int.Parse(returnValue.Substring(0, 2));
                                mins = returnValue.Substring(2, 2);
                                // Example: "3:05PM" becomes "305", then "0305", hours 15, result
                                // "1505". 12 PM stays 12.
                                if (hours < 12)
                                {
                                    //Ak je popoludnie tak pridaj 12 hodín
                                    hours += 12;
                                }

                            }

                            //Skonkatenuj odpoveď
                            hh24 = hours.ToString();
                            // Input with neither A nor P leaves hours 0 and minutes empty, so "0"
                            // is padded to "0000".
                            returnValue = hh24 + mins;

                            //Zaleskni formát na HHmm doplnením 0 na začiatok ak je potrebné
                            returnValue = returnValue.PadLeft(4, '0');

                            break;



                    }



                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;

        }




        /// <summary>
        /// Funkcia pre konverziu SQL času (HHmm) na SAP čas (formát HH:mm)
        /// </summary>
        /// <param name="callaza_a_sTimeHHMM">SQL čas na konverziu</param>
        /// <returns>Konvertovaný SAP čas</returns>
        public string CALLAZA_m_ConvertTimeSqlToSap(string callaza_a_sTimeHHMM)
        {
            string returnValue = "";

            string timeFormat = "";

            string houers = "";
            string mins = "";
            string colon = ":";
            string amPm = "";

            try
            {
                //Kontrola či sme dostali čas
                if (callaza_a_sTimeHHMM != "")
                {


                    timeFormat = CALLAZA_p_AddOn.CALLAZA_p_TimeFormat;

                    //Vezmi našu časť z DateTime
                    //Vezmi hodniny a minty
                    houers = callaza_a_sTimeHHMM.Substring(0, 2);
                    // Input needs at least 4 characters in HHmm form, or Substring throws.
                    mins = callaza_a_sTimeHHMM.Substring(2, 2);


                    // An unknown time format code returns "".
                    switch (timeFormat)
                    {
                        case "tt_24H":
                        case "0":

                            // The digits are kept as given: "0905" becomes "09:05".
                            returnValue = houers + colon + mins;

                            break;
                        case "tt_12H":
                        case "1":

                            int intHoures = int.Parse(houers);
                            // Mapping: 13 to 23 become 1 to 11 PM, 12 stays 12 PM, and 0 or 24
                            // become 12 AM.
                            if ((intHoures >= 12) && (intHoures != 24))
                            {
                                if (intHoures > 12)
                                {
                                    intHoures = intHoures - 12;
                                }
                                amPm = "PM";
                            }
                            else
                            {
                                if ((intHoures == 0) || (intHoures == 24))
                                {
                                    //Ak je jedno dopoludnia, máme 00
                                    intHoures = 12;
                                }
                                amPm = "AM";
                            }

                            houers = intHoures.ToString();

                            // The hour is not zero-padded and no space precedes the suffix. "0905"
                            // gives "9:05AM" and "1315" gives "1:15PM".
                            returnValue = houers + colon + mins + amPm;


                            break;



                    }



                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;

        }



        /// <summary>
        /// Konverzia čísla zo SQL formátu na SAP formát
        /// </summary>
        /// <param name="callaza_a_sValue">Číslo v SQL formáte</param>
        /// <returns>Číslo v SAP formáte</returns>
        public string CALLAZA_m_ConvertNumberSqlToSap(string callaza_a_sValue)
        {
            // The input is expected to hold "." only as a decimal point. No grouping is added.
            // Example: "1234.5" with separator "," gives "1234,5".
            return callaza_a_sValue.Replace(".", callaza_i_clsAddOn.CALLAZA_p_DecimalSeparator);
        }

        /// <summary>
        /// Konverzia formatu na cislo na SQL format
        /// </summary>
        /// <param name="callaza_a_sValue">Formátované číslo</param>
        /// <returns>Číslo v SQL formáte</returns>
        public string CALLAZA_m_ConvertNumberSapToSql(string callaza_a_sValue)
        {
            //fce poresi bodky v cislach v matici / formularoch
            string returnValue = "";

            // Thousands separators must be removed before the decimal separator is rewritten. With
            // thousands "." and decimal ",", "1.234,50" becomes "1234,50" and then "1234.50". In
            // the opposite order it would become "1.234.50" and then "123450".
            if (callaza_i_clsAddOn.CALLAZA_p_ThousandSeparator != "")
            {
                returnValue = callaza_a_sValue.Replace(callaza_i_clsAddOn.CALLAZA_p_ThousandSeparator, "");
            }
            else
            {
                returnValue = callaza_a_sValue;
            }

            returnValue = returnValue.Replace(callaza_i_clsAddOn.CALLAZA_p_DecimalSeparator, ".");

            // Empty input, or input made only of thousands separators, becomes "0", so a blank
            // field is sent to SQL as zero.
            if (returnValue == "")
            {
                returnValue = "0";
            }

            return returnValue;
        }




        /// <summary>
        /// Zaokruhli číslo matematicky na zadaný počet desatných miest
        /// </summary>
        /// <param name="callaza_a_dValue">Decimal</param>
        /// <param name="callaza_a_iDecimals">Integer</param>
        /// <returns>Decimalové Číslo v tvare zadaných decimálnych miest a so zadanými oddelovačmi</returns>
        public string CALLAZA_m_TransformNumberToString(decimal callaza_a_dValue, int callaza_a_iDecimals)
        {
            return CALLAZA_m_TransformNumberToString(callaza_a_dValue, callaza_a_iDecimals, false);

        }

        /// <summary>
        /// Zaokruhli číslo matematicky na zadaný počet decimálnych miest a dopleni nulami podľa zadaného formatu
        /// </summary>
        /// <param name="callaza_a_dValue">Decimalové čislo</param>
        /// <param name="callaza_a_iDecimals">Integer</param>
        /// <param name="callaza_a_bSAP">Boolean</param>
        /// <returns>Decimalové Číslo v tvare zadaných decimálnych miest a so zadanými oddelovačmi</returns>
        public string CALLAZA_m_TransformNumberToString(decimal callaza_a_dValue, int callaza_a_iDecimals, bool callaza_a_bSAP)
        {
            string returnValue = CALLAZA_m_ZaokruhliMatematicky(callaza_a_dValue, callaza_a_iDecimals).ToString();

            // With zero decimals the rounded text is returned unchanged, without a point or
            // padding.
            if (callaza_a_iDecimals != 0)
            {

                //Dopln o bodku ak nie je
                if (returnValue.IndexOf(".") == -1)
                {
                    returnValue = returnValue + ".";
                }

                //Zisti pocty miest pred a za bodkou
                int lenDec = returnValue.Length;
                int lenFront = returnValue.IndexOf(".") + 1;


                // Zeros are added only when digits are missing. "12.5" with 2 decimals has lenDec
                // 4 and lenFront 3, so it pads to "12.50". "12" first becomes "12." and then
                // "12.00". Extra digits are never cut.
                if ((lenDec - lenFront) < callaza_a_iDecimals)
                {
                    //Za bodkou je menej ako pozadovane dopln na dany pocet 0
                    returnValue = returnValue.PadRight(callaza_a_iDecimals + lenFront, '0');
                }

                if (callaza_a_bSAP)
                {
                    // Only the decimal point is replaced. No thousands grouping is inserted.
                    returnValue = returnValue.Replace(".", CALLAZA_p_AddOn.CALLAZA_p_DecimalSeparator);
                }

            }

            return returnValue;
        }





        /// <summary>
        /// Funkcia na získanie SAP indexov vyhovujúcich riadkov matice na základe zadanej hodnoty stĺpca (vyhľadávacia funkcia)
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej funkcia robí úkony</param>
        /// <param name="callaza_a_sMatrix">Názov matice v ktorej chceme vyhľadávať</param>
        /// <param name="callaza_a_oColumnIndex">Index stĺpca matice v ktorej chceme vyhľadávať (poradie od 1) - Object (podporuje String a Int32)</param>
        /// <param name="callaza_a_sValue">Reťazec ktorý hľadáme</param>
        /// <returns>Pole indexov vyhovujúcich riadkov zvyšujúcich sa od 1</returns>
        public ArrayList CALLAZA_m_GetMatrixRowsIndexes(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, object callaza_a_oColumnIndex, string callaza_a_sValue)
        {
            ArrayList returnValue;


            try
            {
                // Nájdi matici
                SAPbouiCOM.Matrix lv_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;



                returnValue = CALLAZA_m_GetMatrixRowsIndexes(callaza_a_sboForm, lv_sboMatrix, callaza_a_oColumnIndex, callaza_a_sValue);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;
        }



        /// <summary>
        /// Funkcia na získanie SAP indexov vyhovujúcich riadkov matice na základe zadanej hodnoty stĺpca (vyhľadávacia funkcia)
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej funkcia robí úkony</param>
        /// <param name="callaza_a_sboMatrix">Objekt typu matica v ktorej chceme vyhľadávať</param>
        /// <param name="callaza_a_oColumnIndex">Index stĺpca matice v ktorej chceme vyhľadávať (poradie od 1) - Object (podporuje String a Int32)</param>
        /// <param name="callaza_a_sValue">Reťazec ktorý hľadáme</param>
        /// <returns>Pole indexov vyhovujúcich riadkov zvyšujúcich sa od 1</returns>
        public ArrayList CALLAZA_m_GetMatrixRowsIndexes(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, object callaza_a_oColumnIndex, string callaza_a_sValue)
        {
            ArrayList returnValue = new ArrayList();




            try
            {
                //SAN UserDataSources objekt pripojeny k formaru
                SAPbouiCOM.UserDataSources lv_sboFormUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;

                SAPbouiCOM.Columns lv_sboFormColumns = callaza_a_sboMatrix.Columns;

                // Rows are 1-based up to RowCount. An empty matrix returns an empty list.
                int pomPocetRiadkov = callaza_a_sboMatrix.RowCount;
                int i;

                for (i = 1; i <= pomPocetRiadkov; i++)
                {
                    // GetLineData copies row i into the form's bound data sources. The column
                    // value is read from UserDataSources only after this call, so removing or
                    // reordering it would read a stale row.
                    callaza_a_sboMatrix.GetLineData(i);

                    //Nájdi BindAlias daného stĺpca
                    string lv_sColumnDataSrcBindAlias = lv_sboFormColumns.Item(callaza_a_oColumnIndex).DataBind.Alias;

                    //Získaj aktulnú hodnotu daného stĺpca
                    string lv_sColumnValue = lv_sboFormUserDataSources.Item(lv_sColumnDataSrcBindAlias).ValueEx;

                    // The comparison is an exact, case-sensitive string match against ValueEx.
                    if (callaza_a_sValue == lv_sColumnValue)
                    {
                        //Ak sa našla zhoda sprístup index našieho riadku
                        returnValue.Add(i);
                    }
                }



            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;

        }




        /// <summary>
        /// Procedúra na označenie riadkov matice na základe zadanej hodnoty stĺpca (vyhľadávacia procedura)
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej procedura robí úkony</param>
        /// <param name="callaza_a_sMatrix">Názov matice v ktorej chceme vyhľadávať</param>
        /// <param name="callaza_a_oColumnIndex">Index stĺpca matice v ktorej chceme vyhľadávať (poradie od 1) - Object (podporuje String a Int32)</param>
        /// <param name="callaza_a_sValue">Reťazec ktorý hľadáme</param>
        public void CALLAZA_m_SelectMatrixRows(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, object callaza_a_oColumnIndex, string callaza_a_sValue)
        {


            try
            {
                // Nájdi matici
                SAPbouiCOM.Matrix lv_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;

                //Najdi indexy vyhovujuce riadkov
                ArrayList pomRowsToSelect = CALLAZA_m_GetMatrixRowsIndexes(callaza_a_sboForm, lv_sboMatrix, callaza_a_oColumnIndex, callaza_a_sValue);

                //Označ nájdené riadky
                CALLAZA_m_SelectMatrixRows(lv_sboMatrix, pomRowsToSelect);



            }
            catch (Exception ex)
            {
                throw ex;
            }

        }


        /// <summary>
        /// Procedúra na vyselektovanie riadkov matice zadaných v poli CALLAZA_ArrayListRowsToSelect
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej procedura robí úkony</param>
        /// <param name="callaza_a_sMatrix">Názov matice v ktorej chcete označiť riadky</param>
        /// <param name="callaza_a_alRowsToSelect">ArrayList obsahujúci indexy riadkov SAP matice, ktoré chceme vyselektovať</param>
        public void CALLAZA_m_SelectMatrixRows(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, ArrayList callaza_a_alRowsToSelect)
        {


            try
            {
                // Nájdi matici
                SAPbouiCOM.Matrix lv_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;

                //Označ nájdené riadky
                CALLAZA_m_SelectMatrixRows(lv_sboMatrix, callaza_a_alRowsToSelect);

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }




        /// <summary>
        /// Procedúra na vyselektovanie riadkov matice zadaných v poli CALLAZA_ArrayListRowsToSelect
        /// </summary>
        /// <param name="callaza_a_sboMatrix">Objekt matice v ktorej chceme označiť riadky</param>
        /// <param name="callaza_a_alRowsToSelect">ArrayList obsahujúci indexy riadkov SAP matice, ktoré chceme vyselektovať</param>
        public void CALLAZA_m_SelectMatrixRows(SAPbouiCOM.Matrix callaza_a_sboMatrix, ArrayList callaza_a_alRowsToSelect)
        {


            try
            {


                //Označ nájdené riadky
                foreach (int indx in callaza_a_alRowsToSelect)
                {
                    // The third argument keeps existing selections, so rows already selected stay
                    // selected and the found rows are added to them.
                    callaza_a_sboMatrix.SelectRow(indx, true, true);
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }

        }



        /// <summary>
        /// Procedúra na vyselektovanie všetkých riadkov matice
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej procedura robí úkony</param>
        /// <param name="callaza_a_sMatrix">Názov matice v ktorej chcete označiť riadky</param>
        public void CALLAZA_m_SelectMatrixRowsAll(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix)
        {
            SAPbouiCOM.Matrix lv_sboMatrix;
            ArrayList RowsToSelect = new ArrayList();

            try
            {
                // Nájdi matici
                lv_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;

                //Pridaj všetky indexy riadkov
                int pocetRiadkov = lv_sboMatrix.RowCount;
                // Indexes run 1 to RowCount, matching the 1-based rows that SelectRow expects.
                for (int i = 1; i <= pocetRiadkov; i++)
                {

                    RowsToSelect.Add(i);
                }

                //Označ nájdené riadky
                foreach (int indx in RowsToSelect)
                {
                    lv_sboMatrix.SelectRow(indx, true, true);
                }



            }
            catch (Exception ex)
            {
                throw ex;
            }

        }


        /// <summary>
        /// Funkcia na získanie označených riadkov matice
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej funkcia robí úkony</param>
        /// <param name="callaza_a_sMatrix">Názov matice ktorú chceme získať</param>
        /// <returns>ArrayList indexov označených riadkov</returns>
        public ArrayList CALLAZA_m_GetMatrixSelectedRows(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix)
        {
            try
            {
                // Nájdi matici
                SAPbouiCOM.Matrix lv_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;

                return CALLAZA_m_GetMatrixSelectedRows(callaza_a_sboForm, lv_sboMatrix);



            }
            catch (Exception ex)
            {
                throw ex;
            }


        }



        /// <summary>
        /// Funkcia na získanie označených riadkov matice
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej funkcia robí úkony</param>
        /// <param name="callaza_a_sboMatrix">Objekt matice ktorú chceme získať</param>
        /// <returns>ArrayList indexov označených riadkov</returns>
        public ArrayList CALLAZA_m_GetMatrixSelectedRows(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix)
        {

            ArrayList returnValue = new ArrayList();

            try
            {


                int rowsCount = callaza_a_sboMatrix.RowCount;
                int idx = 0;
                // The guard ends the loop once the last row itself has been returned, since no row
                // can follow it. The result is 1-based and ascending.
                while (idx < rowsCount)
                {

                    // Starting from 0 returns the first selected row. Each later call passes the
                    // last row found and gets the next selected row after it, or -1 when there is
                    // none.
                    int tmp = callaza_a_sboMatrix.GetNextSelectedRow(idx, SAPbouiCOM.BoOrderType.ot_RowOrder);

                    if (tmp == -1) { break; }

                    idx = tmp;

                    returnValue.Add(tmp);
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return returnValue;



        }



        /// <summary>
        /// Funkcia na získanie všetkých riadkov matice do zberného dátatabuľkového objektu (odporúčam iba pre matice s menším počtom riadkov)
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej funkcia robí úkony</param>
        /// <param name="callaza_a_sMatrix">Názov matice ktorú chceme získať</param>
        /// <returns>DataTable so všetkými záznamami v matici</returns>
        public System.Data.DataTable CALLAZA_m_GetMatrixRecords(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix)
        {
            try
            {
                // Nájdi matici
                SAPbouiCOM.Matrix lv_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;

                return CALLAZA_m_GetMatrixRecords(callaza_a_sboForm, lv_sboMatrix);



            }
            catch (Exception ex)
            {
                throw ex;
            }


        }

        /// <summary>
        /// Funkcia na získanie všetkých riadkov matice do zberného dátatabuľkového objektu (odporúčam iba pre matice s menším počtom riadkov)
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej funkcia robí úkony</param>
        /// <param name="callaza_a_sboMatrix">Objekt matice ktorú chceme získať</param>
        /// <returns>DataTable so všetkými záznamami v matici</returns>
        public System.Data.DataTable CALLAZA_m_GetMatrixRecords(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix)
        {
            SAPbouiCOM.Columns lv_sboMatrixCols;
            SAPbouiCOM.UserDataSources lv_sboFormUserDataSources;

            //Tu si to vytvoríme
            System.Data.DataTable dtResult = new System.Data.DataTable();


            try
            {
                //Získaj všetky stĺpce matice
                lv_sboMatrixCols = callaza_a_sboMatrix.Columns;

                //Získaj všetky DataSource objekty formaru
                lv_sboFormUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;

                // Zapíš stĺpce pre všetky stĺpce matice v cykle
                foreach (SAPbouiCOM.Column oneColumn in lv_sboMatrixCols)
                {
                    //Vytvor Stĺpec v objekte odkladu dát
                    System.Data.DataColumn aColumn = dtResult.Columns.Add(oneColumn.UniqueID);

                    //Nastav mu Caption na Hodnotu BindAlias daného stĺpca
                    aColumn.Caption = lv_sboMatrixCols.Item(oneColumn.UniqueID).DataBind.Alias;
                }


                //Zbernicový riadok
                System.Data.DataRow dRow;
                // Every row is copied through GetLineData, so cost grows with rows times columns.
                int rowsCount = callaza_a_sboMatrix.RowCount;
                for (int i = 1; i <= rowsCount; i++)
                {
                    //Natiahni dáta z SAP matice
                    callaza_a_sboMatrix.GetLineData(i);

                    //Vytvor nový riadok v objekte odkladu dát so zhodnými stĺpcami
                    dRow = dtResult.NewRow();

                    //Pridaj ho do kolekcie výstupného objektu
                    dtResult.Rows.Add(dRow);



                    //Pokryj ho všetkými dátami zo stĺpcov 
                    foreach (SAPbouiCOM.Column oneColumn in lv_sboMatrixCols)
                    {
                        //Poskladaj data riadka z aktualneho zdroja
                        string value = "";
                        // The code treats a null TableName as having no database bind. Those
                        // columns are read from the user data source that GetLineData has just
                        // filled.
                        if (lv_sboMatrixCols.Item(oneColumn.UniqueID).DataBind.TableName != null)
                        {
                            //Bind na DB má, poslž si matricu
                            value = CALLAZA_m_GetMatrixCellValue(callaza_a_sboForm, callaza_a_sboMatrix, oneColumn.UniqueID, i);
                        }
                        else
                        {
                            //Bind na DB nemá vytiahnem reťazec z UserDataSource ktorý je viazaný na daný column
                            //DataSource objektu formaru na základe Alias v objekte stĺpca matice*** 
                            string lv_sColumnDataSrcBindAlias = lv_sboMatrixCols.Item(oneColumn.UniqueID).DataBind.Alias;

                            //Vytiahni Value z DataSource objektu
                            value = lv_sboFormUserDataSources.Item(lv_sColumnDataSrcBindAlias).ValueEx;
                        }



                        //Odlož daný stlpec na dany index
                        dRow[oneColumn.UniqueID] = value;

                    }



                }



            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtResult;
        }


        /// <summary>
        /// Funkcia na získanie vybraných riadkov matice do zberného dátatabuľkového objektu (odporúčam iba pre matice s menším počtom riadkov)
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej funkcia robí úkony</param>
        /// <param name="callaza_a_sMatrix">Názov matice ktorú chceme získať</param>
        /// <param name="callaza_a_alSelectedRecords">ArrayList obsahujúci indexy požadovaných riadkov SAP matice, ktoré chceme získať</param>
        /// <returns>DataTable vybraných riadkov v matici</returns>
        public System.Data.DataTable CALLAZA_m_GetMatrixRecords(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, ArrayList callaza_a_alSelectedRecords)
        {
            try
            {
                // Nájdi matici
                SAPbouiCOM.Matrix lv_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;

                return CALLAZA_m_GetMatrixRecords(callaza_a_sboForm, lv_sboMatrix, callaza_a_alSelectedRecords);



            }
            catch (Exception ex)
            {
                throw ex;
            }


        }



        /// <summary>
        /// Funkcia na získanie vyúabraných riadkov matice do zberného dátatabuľkového objektu (odporúčam iba pre matice s menším počtom riadkov)
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej funkcia robí úkony</param>
        /// <param name="callaza_a_sboMatrix">Objekt matice ktorú chceme získať</param>
        /// <param name="callaza_a_alSelectedRecords">ArrayList obsahujúci indexy požadovaných riadkov SAP matice, ktoré chceme získať</param>
        /// <returns>DataTable vybraných riadkov v matici</returns>
        public System.Data.DataTable CALLAZA_m_GetMatrixRecords(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, ArrayList callaza_a_alSelectedRecords)
        {
            SAPbouiCOM.Columns lv_sboMatrixCols;
            SAPbouiCOM.UserDataSources lv_sboFormUserDataSources;

            //Tu si to vytvoríme
            System.Data.DataTable dtResult = new System.Data.DataTable();


            try
            {
                //Získaj všetky stĺpce matice
                lv_sboMatrixCols = callaza_a_sboMatrix.Columns;

                //Získaj všetky DataSource objekty formaru
                lv_sboFormUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;

                // Zapíš stĺpce pre všetky stĺpce matice v cykle
                foreach (SAPbouiCOM.Column oneColumn in lv_sboMatrixCols)
                {
                    //Vytvor Stĺpec v objekte odkladu dát
                    System.Data.DataColumn aColumn = dtResult.Columns.Add(oneColumn.UniqueID);

                    //Nastav mu Caption na Hodnotu BindAlias daného stĺpca
                    aColumn.Caption = lv_sboMatrixCols.Item(oneColumn.UniqueID).DataBind.Alias;
                }


                //Zbernicový riadok
                System.Data.DataRow dRow;

                //Vycykli sa indexami riadkov matice aaž vykoná požiadavku zadanú v param. (odposluchnutie označených riadkov matice)
                foreach (int pomIdx in callaza_a_alSelectedRecords)
                {
                    //Natiahni dáta z SAP matice
                    callaza_a_sboMatrix.GetLineData(pomIdx);

                    //Vytvor nový riadok v objekte odkladu dát so zhodnými stĺpcami
                    dRow = dtResult.NewRow();

                    //Pridaj ho do kolekcie výstupného objektu
                    dtResult.Rows.Add(dRow);



                    //Pokryj ho všetkými dátami zo stĺpcov 
                    foreach (SAPbouiCOM.Column oneColumn in lv_sboMatrixCols)
                    {
                        //Poskladaj data riadka z aktualneho zdroja
                        string lv_sRowData = "";
                        if (lv_sboMatrixCols.Item(oneColumn.UniqueID).DataBind.TableName != null)
                        {
                            //Bind na DB má, poslž si matricu
                            lv_sRowData = CALLAZA_m_GetMatrixCellValue(callaza_a_sboForm, callaza_a_sboMatrix, oneColumn.UniqueID, pomIdx);
                        }
                        else
                        {
                            //Bind na DB nemá vytiahnem reťazec z UserDataSource ktorý je viazaný na daný column
                            //DataSource objektu formaru na základe Alias v objekte stĺpca matice*** 
                            string lv_sColumnDataSrcBindAlias = lv_sboMatrixCols.Item(oneColumn.UniqueID).DataBind.Alias;

                            //Vytiahni Value z DataSource objektu
                            lv_sRowData = lv_sboFormUserDataSources.Item(lv_sColumnDataSrcBindAlias).ValueEx;
                        }



                        //Odlož daný stlpec na dany index
                        dRow[oneColumn.UniqueID] = lv_sRowData;

                    } //Koniec  foreach (SAPbouiCOM.Column oneColumn in lv_sboMatrixCols)



                }



            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtResult;
        }



        /// <summary>
        /// Funkcia na získanie jedného záznamu matice vybraného môže byť aj z nevykreslených častí matice do zberného dátatabuľkového objektu (odporúčam iba pre matice s menším počtom riadkov)
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej funkcia robí úkony</param>
        /// <param name="callaza_a_sMatrix">Názov matice ktorú chceme získať</param>
        /// <param name="callaza_a_iRow">Hľadaný index záznamu v matici</param>
        /// <returns>DataTable vybraného  riadka v matici</returns>
        public System.Data.DataTable CALLAZA_m_GetMatrixRecord(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, int callaza_a_iRow)
        {
            try
            {
                // Nájdi matici
                SAPbouiCOM.Matrix lv_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;

                return CALLAZA_m_GetMatrixRecord(callaza_a_sboForm, lv_sboMatrix, callaza_a_iRow);



            }
            catch (Exception ex)
            {
                throw ex;
            }


        }



        /// <summary>
        /// Funkcia na získanie vybraného záznamu matice do zberného dátatabuľkového objektu (odporúčam iba pre matice s menším počtom riadkov)
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej funkcia robí úkony</param>
        /// <param name="callaza_a_sboMatrix">Objekt matice ktorú chceme získať</param>
        /// <param name="callaza_a_iRow">Hľadaný index záznamu v matici</param>
        /// <returns>DataTable so zadaným záznamom v matici</returns>
        public System.Data.DataTable CALLAZA_m_GetMatrixRecord(SAPbouiCOM.Form callaza_a_sboForm, SAPbouiCOM.Matrix callaza_a_sboMatrix, int callaza_a_iRow)
        {
            SAPbouiCOM.Columns lv_sboMatrixCols;
            SAPbouiCOM.UserDataSources lv_sboFormUserDataSources;

            //Tu si to vytvoríme
            System.Data.DataTable dtResult = new System.Data.DataTable();


            try
            {
                //Získaj všetky stĺpce matice
                lv_sboMatrixCols = callaza_a_sboMatrix.Columns;

                //Získaj všetky DataSource objekty formaru
                lv_sboFormUserDataSources = callaza_a_sboForm.DataSources.UserDataSources;

                // Zapíš stĺpce pre všetky stĺpce matice v cykle
                foreach (SAPbouiCOM.Column oneColumn in lv_sboMatrixCols)
                {
                    //Vytvor Stĺpec v objekte odkladu dát
                    System.Data.DataColumn aColumn = dtResult.Columns.Add(oneColumn.UniqueID);

                    //Nastav mu Caption na Hodnotu BindAlias daného stĺpca
                    aColumn.Caption = lv_sboMatrixCols.Item(oneColumn.UniqueID).DataBind.Alias;
                }


                //Zbernicový riadok
                System.Data.DataRow dRow;

                //Natiahni dáta z SAP matice
                callaza_a_sboMatrix.GetLineData(callaza_a_iRow);

                //Vytvor nový riadok v objekte odkladu dát so zhodnými stĺpcami
                dRow = dtResult.NewRow();

                //Pridaj ho do kolekcie výstupného objektu
                dtResult.Rows.Add(dRow);



                //Pokryj ho všetkými dátami zo stĺpcov 
                foreach (SAPbouiCOM.Column oneColumn in lv_sboMatrixCols)
                {
                    //DataSource objektu formaru na základe Alias v objekte stĺpca matice*** 
                    string lv_sColumnDataSrcBindAlias = lv_sboMatrixCols.Item(oneColumn.UniqueID).DataBind.Alias;

                    //Vytiahni Value z DataSource objektu, pri Bind na DB si poslž matricu
                    string lv_sRowData;
                    // Same rule as the other readers: a non-null TableName goes through the cell
                    // reader, anything else through the user data source alias.
                    if (lv_sboMatrixCols.Item(oneColumn.UniqueID).DataBind.TableName != null)
                    {
                        lv_sRowData = CALLAZA_m_GetMatrixCellValue(callaza_a_sboForm, callaza_a_sboMatrix, oneColumn.UniqueID, callaza_a_iRow);
                    }
                    else
                    {
                        lv_sRowData = lv_sboFormUserDataSources.Item(lv_sColumnDataSrcBindAlias).ValueEx;
                    }


                    //Odlož daný stlpec na danný index
                    dRow[oneColumn.UniqueID] = lv_sRowData;

                }



            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtResult;
        }


        /// <summary>
        /// Funkcia na získanie jedného záznamu matice aj z nevykreslených častí matice do ArrayListu
        /// </summary>
        /// <param name="callaza_a_sboForm">Parameter SAP objekt Form, v ktorej funkcia robí úkony</param>
        /// <param name="callaza_a_sMatrix">Názov matice ktorú chceme získať</param>
        /// <param name="callaza_a_iRow">Hľadaný index záznamu v matici</param>
        /// <returns>ArrayList obsahújúci vsetky zaznamy na zadanom indexe matice</returns>
        public ArrayList CALLAZA_m_GetMatrixRecordValues(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, int callaza_a_iRow)

        {
            try
            {
                // Nájdi matici
                SAPbouiCOM.Matrix lv_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;

                return CALLAZA_m_GetMatrixRecordValues(callaza_a_sboForm, lv_sboMatrix, callaza_a_iRow);



            }
            catch (Exception ex)
            {
                throw ex;
            }


        } //Koniec funkcie CALLAZA_m_GetMatrixRecordValues(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, int callaza_a_iRow)




        #endregion M_methods

    }
}

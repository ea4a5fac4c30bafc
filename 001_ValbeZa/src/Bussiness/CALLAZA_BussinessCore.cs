/*
 * Helpers that an SAP Business One add-on uses on top of the DI and UI APIs. The constructor keeps
 * the add-on, builds the crypting helper and the matrix-to-table mapping, and reads 33 SQL
 * templates from the resource named in callaza_i_sBaseSqlResource. Query helpers first call the
 * add-on's CALLAZA_m_SetCultureInfoUS, then run SQL through a DI Recordset that is released in a
 * finally block, and return a first value, a DataTable or a data-supply object. Form helpers read
 * and write an item's value according to its item type. Matrix rows are turned into user-table
 * records, and the module helpers fill placeholders in the loaded templates, so those templates
 * must have been loaded by the constructor first.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using SAPbobsCOM;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.GlobalCrypting;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.Base.Bussiness
{
    /// <summary>
    /// Jadro pomocnej triedy "Bussiness": prístup k add-onu, databáze a SQL šablónam Base
    /// </summary>
    public partial class CALLAZA_Bussiness
    {
        #region Premenné

        /// <summary>
        /// Resource read once, in the constructor; the uid of each SQL template in it decides which
        /// field below receives that template.
        /// </summary>
        private const string callaza_i_sBaseSqlResource = "CALLAZA.Base.CALLAZA_Bussiness.xml";

        /// <summary>
        /// Protected, so derived classes can reach the add-on directly; everyone else goes through
        /// CALLAZA_p_AddOn.
        /// </summary>
        protected CALLAZA_AddOn callaza_i_clsAddOn;
        private CALLAZA_GlobalCrypting callaza_i_clsGlobalCrypting;
        private CALLAZA_MatrixCompanyMapping callaza_i_clsMatrixCompanyMapping;
        private string callaza_i_sBaseFormName = "CALLAZA_Bussiness";
        private string[] _sSelectDelim = new string[] { "callaza_delimiter" };

        /// <summary>
        /// The template fields from here down to callaza_i_sSelectSetModul are filled in the
        /// constructor with uids 1 to 33, in the order they are declared; renumbering the resource
        /// shifts every field after the change.
        /// </summary>
        private string callaza_i_sSelectNastavenia;
        private string callaza_i_sSelectNastaveniaMain;
        private string callaza_i_sSelectNastaveniaDF;
        private string callaza_i_sSelectExistLic;
        private string callaza_i_sSelectUpdateLic;
        private string callaza_i_sSelect88_1;
        private string callaza_i_sSelect88_2;
        private string callaza_i_sSelect88_3;
        private string callaza_i_sSelect2007_1;
        private string callaza_i_sSelect2007_2;
        private string callaza_i_sSelect2007_3;
        private string callaza_i_sSelectHistoriaLic;
        private string callaza_i_sSelectHistLic;
        private string callaza_i_sSelectVCLS;
        private string callaza_i_sSelectUpdateVCLS;
        private string callaza_i_sSelectVER_2007;
        private string callaza_i_sSelectVER_2004;
        private string callaza_i_sSelectExistAddonSP;
        private string callaza_i_sSelectUserRef;
        private string callaza_i_sSelectVVItem;
        private string callaza_i_sSelectVVColumn;
        private string callaza_i_sSelectExistBranches;
        private string callaza_i_sSortTableExistName;
        private string callaza_i_sSortTableInsert;
        private string callaza_i_sSortTableUpdate;
        private string callaza_i_sSortTableSetDflt;
        private string callaza_i_sSortTableDelete;
        private string callaza_i_sSortTableBrowse;
        private string callaza_i_sSortTableGetDflt;
        private string callaza_i_sSortTableVV;
        private string callaza_i_sSortTableExistColsC;
        private string callaza_i_sSelectActiveModul;
        private string callaza_i_sSelectSetModul;

        #endregion

        #region Konštruktor

        public CALLAZA_Bussiness(CALLAZA_AddOn callaza_a_clsAddOn)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The crypting helper is keyed by the add-on's name and code, both read once here.
            callaza_i_clsGlobalCrypting = new CALLAZA_GlobalCrypting(callaza_a_clsAddOn.CALLAZA_p_AddOnName, callaza_a_clsAddOn.CALLAZA_p_AddOnCode);
            // The mapping receives this object before any template field is assigned, so every SQL
            // template is still null while the mapping's constructor runs.
            callaza_i_clsMatrixCompanyMapping = new CALLAZA_MatrixCompanyMapping(this);

            // One dataset serves all 33 lookups; the finally block disposes it even when a lookup
            // throws part way through.
            DataSet callaza_l_dsSql = CALLAZA_m_GetBaseResourceDataset(callaza_i_sBaseSqlResource);
            try
            {
                // Uid 1 goes to the first field; each following line takes the next uid, ending
                // with 33 for callaza_i_sSelectSetModul.
                callaza_i_sSelectNastavenia = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 1);
                callaza_i_sSelectNastaveniaMain = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 2);
                callaza_i_sSelectNastaveniaDF = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 3);
                callaza_i_sSelectExistLic = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 4);
                callaza_i_sSelectUpdateLic = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 5);
                callaza_i_sSelect88_1 = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 6);
                callaza_i_sSelect88_2 = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 7);
                callaza_i_sSelect88_3 = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 8);
                callaza_i_sSelect2007_1 = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 9);
                callaza_i_sSelect2007_2 = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 10);
                callaza_i_sSelect2007_3 = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 11);
                callaza_i_sSelectHistoriaLic = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 12);
                callaza_i_sSelectHistLic = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 13);
                callaza_i_sSelectVCLS = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 14);
                callaza_i_sSelectUpdateVCLS = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 15);
                callaza_i_sSelectVER_2007 = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 16);
                callaza_i_sSelectVER_2004 = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 17);
                callaza_i_sSelectExistAddonSP = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 18);
                callaza_i_sSelectUserRef = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 19);
                callaza_i_sSelectVVItem = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 20);
                callaza_i_sSelectVVColumn = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 21);
                callaza_i_sSelectExistBranches = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 22);
                callaza_i_sSortTableExistName = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 23);
                callaza_i_sSortTableInsert = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 24);
                callaza_i_sSortTableUpdate = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 25);
                callaza_i_sSortTableSetDflt = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 26);
                callaza_i_sSortTableDelete = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 27);
                callaza_i_sSortTableBrowse = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 28);
                callaza_i_sSortTableGetDflt = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 29);
                callaza_i_sSortTableVV = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 30);
                callaza_i_sSortTableExistColsC = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 31);
                callaza_i_sSelectActiveModul = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 32);
                callaza_i_sSelectSetModul = CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, 33);
            }
            finally
            {
                // Skips Dispose when the resource lookup returned no dataset.
                if (callaza_l_dsSql != null)
                {
                    callaza_l_dsSql.Dispose();
                }
            }
        }

        #endregion

        #region Vlastnosti

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Read through the add-on on every access, so callers always get the company object the
        /// add-on currently holds.
        /// </summary>
        public SAPbobsCOM.Company CALLAZA_p_SboCompany
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_SboCompany; }
        }

        public SAPbouiCOM.Application CALLAZA_p_SboApplication
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_SboApplication; }
        }

        public CALLAZA_GlobalCrypting CALLAZA_p_GlobalCrypting
        {
            get { return callaza_i_clsGlobalCrypting; }
        }

        public CALLAZA_MatrixCompanyMapping CALLAZA_p_MatrixCompanyMapping
        {
            get { return callaza_i_clsMatrixCompanyMapping; }
        }

        #endregion

        #region SQL

        /// <summary>
        /// SQL príkaz so zadaným uid zo súboru SqlSource (tabuľka select: uid, content)
        /// </summary>
        public string CALLAZA_m_GetSelectFromXml(string callaza_a_sXmlFilePath, int callaza_a_iUid)
        {
            // This overload reads the whole XML file on every call, so repeated lookups from one
            // file are cheaper through the DataSet overload.
            DataSet callaza_l_dsSql = new DataSet();
            try
            {
                callaza_l_dsSql.ReadXml(callaza_a_sXmlFilePath);
                // The string is returned before the finally runs, so disposing the dataset does
                // not affect it.
                return CALLAZA_m_GetSelectFromXml(callaza_l_dsSql, callaza_a_iUid);
            }
            finally
            {
                callaza_l_dsSql.Dispose();
            }
        }

        /// <summary>
        /// Prvá hodnota prvého riadku výsledku ("" ak výsledok nemá riadky)
        /// </summary>
        public string CALLAZA_m_GetFirstValueFromRecord(string callaza_a_sSQLCommand)
        {
            // Stays empty when the query returns no rows or no columns; callers such as
            // CALLAZA_m_GetFieldUID treat "" as "not found".
            string callaza_l_sResult = "";
            Recordset callaza_l_rs = null;
            try
            {
                // Called before the query, as in the other query helpers of this class, so the
                // value is turned into text under the culture this call sets.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_l_rs = (Recordset)CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                callaza_l_rs.DoQuery(callaza_a_sSQLCommand);
                // Both counts are checked: a query with rows but no fields, or fields but no rows,
                // gives "" instead of an exception from Fields.Item(0).
                if (callaza_l_rs.RecordCount > 0 && callaza_l_rs.Fields.Count > 0)
                {
                    callaza_l_sResult = callaza_l_rs.Fields.Item(0).Value.ToString();
                }
            }
            finally
            {
                if (callaza_l_rs != null)
                {
                    // Released in finally so the COM Recordset is freed even when DoQuery throws;
                    // the result has already been copied into a string.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_rs);
                    callaza_l_rs = null;
                }
            }
            return callaza_l_sResult;
        }

        public DataTable CALLAZA_m_GetDataTable(string callaza_a_sSQLCommand)
        {
            return CALLAZA_m_GetDataTable(callaza_a_sSQLCommand, false);
        }

        /// <summary>
        /// Výsledok dotazu ako DataTable; s callaza_a_bAsText sú všetky stĺpce textové (a dajú sa prepisovať textom)
        /// </summary>
        public DataTable CALLAZA_m_GetDataTable(string callaza_a_sSQLCommand, bool callaza_a_bAsText)
        {
            // An empty result still returns a table with one column per field of the query.
            DataTable callaza_l_dtResult = new DataTable();
            Recordset callaza_l_rs = null;
            try
            {
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_l_rs = (Recordset)CALLAZA_p_SboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                callaza_l_rs.DoQuery(callaza_a_sSQLCommand);

                foreach (Field callaza_l_sboField in callaza_l_rs.Fields)
                {
                    // String is the default type; when callaza_a_bAsText is true, every column
                    // stays string.
                    Type callaza_l_type = typeof(string);
                    if (!callaza_a_bAsText)
                    {
                        // Numeric maps to int, Float to double and Date to DateTime; any other
                        // field type, such as alphanumeric, keeps string.
                        switch (callaza_l_sboField.Type)
                        {
                            case BoFieldTypes.db_Numeric: callaza_l_type = typeof(int); break;
                            case BoFieldTypes.db_Float: callaza_l_type = typeof(double); break;
                            case BoFieldTypes.db_Date: callaza_l_type = typeof(DateTime); break;
                        }
                    }
                    // Column names come from the field names, so a query returning two fields with
                    // the same name makes Columns.Add throw.
                    callaza_l_dtResult.Columns.Add(callaza_l_sboField.Name, callaza_l_type);
                }

                // The loop depends on MoveNext at its end; without it EoF never becomes true.
                while (!callaza_l_rs.EoF)
                {
                    DataRow callaza_l_drRow = callaza_l_dtResult.NewRow();
                    for (int callaza_l_i = 0; callaza_l_i < callaza_l_rs.Fields.Count; callaza_l_i++)
                    {
                        object callaza_l_oValue = callaza_l_rs.Fields.Item(callaza_l_i).Value;
                        // As text, each value is stored through ToString; otherwise the raw value
                        // goes into the typed column, and a value that does not fit that type
                        // throws.
                        callaza_l_drRow[callaza_l_i] = callaza_a_bAsText ? callaza_l_oValue.ToString() : callaza_l_oValue;
                    }
                    callaza_l_dtResult.Rows.Add(callaza_l_drRow);
                    callaza_l_rs.MoveNext();
                }
            }
            finally
            {
                if (callaza_l_rs != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_rs);
                    callaza_l_rs = null;
                }
            }
            // The Recordset is released before the table is returned; the table holds copies of
            // the values and no COM reference.
            return callaza_l_dtResult;
        }

        public CALLAZA_DataSupply CALLAZA_m_GetDataSupply(string callaza_a_sSQLCommand)
        {
            CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
            // The caller owns the returned object; the use in CALLAZA_m_GetUserFields disposes it
            // with using.
            return new CALLAZA_DataSupply(CALLAZA_p_SboCompany, callaza_a_sSQLCommand);
        }

        public CALLAZA_ResultSP CALLAZA_m_RunStoredProcedure(string callaza_a_sNameSP, ArrayList callaza_a_alParams)
        {
            // A new CALLAZA_StoredProc is built for each call; no state carries over between
            // calls.
            return new CALLAZA_StoredProc(callaza_i_clsAddOn, CALLAZA_p_SboCompany).CALLAZA_m_RunSP(callaza_a_sNameSP, callaza_a_alParams);
        }

        public CALLAZA_ResultSP CALLAZA_m_RunStoredProcedure(string callaza_a_sNameSP, ArrayList callaza_a_alParams, bool callaza_a_bInTransaction)
        {
            return new CALLAZA_StoredProc(callaza_i_clsAddOn, CALLAZA_p_SboCompany).CALLAZA_m_RunSP(callaza_a_sNameSP, callaza_a_alParams, callaza_a_bInTransaction);
        }

        public string CALLAZA_m_CompanyGetLastErrorMessage()
        {
            return callaza_i_clsAddOn.CALLAZA_m_CompanyGetLastErrorMessage();
        }

        /// <summary>
        /// Číslo používateľského poľa (CUFD.FieldID) alebo -1
        /// </summary>
        public int CALLAZA_m_GetFieldUID(string callaza_a_sTableName, string callaza_a_sFieldName)
        {
            // CUFD stores the alias without the "U_" prefix, so "U_Amount" is looked up as
            // "Amount", while "Amount" is passed through as it is.
            string callaza_l_sField = callaza_a_sFieldName.StartsWith("U_") ? callaza_a_sFieldName.Substring(2) : callaza_a_sFieldName;
            // Both values go through CALLAZA_m_SqlLiteral before they are placed inside the N'...'
            // literals.
            string callaza_l_sResult = CALLAZA_m_GetFirstValueFromRecord("SELECT \"FieldID\" FROM \"CUFD\" WHERE \"TableID\"=N'" + CALLAZA_m_SqlLiteral(callaza_a_sTableName) +
                "' AND \"AliasID\"=N'" + CALLAZA_m_SqlLiteral(callaza_l_sField) + "'");
            // An empty result (no such field) gives -1; otherwise the FieldID text is parsed with
            // the add-on's integer parser.
            return callaza_l_sResult == "" ? -1 : CALLAZA_m_ParseInt(callaza_l_sResult);
        }

        /// <summary>
        /// Mená ("U_…") používateľských polí tabuľky; tabuľky add-onu sa hľadajú ako "@názov"
        /// </summary>
        public ArrayList CALLAZA_m_GetUserFields(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTableName, string callaza_a_sPrefixNamespace, string callaza_a_sPrefixNamespace2)
        {
            ArrayList callaza_l_alFields = new ArrayList();
            string callaza_l_sTableID = callaza_a_sTableName;
            // IndexOf matches the namespace anywhere in the name, not only at its start; with
            // prefix "CALLAZA", table "CALLAZA_SET" becomes "@CALLAZA_SET". An empty first prefix
            // gives IndexOf 0, so every table then gets "@", while an empty second prefix is
            // skipped.
            if (callaza_a_sTableName.IndexOf(callaza_a_sPrefixNamespace) != -1 || (callaza_a_sPrefixNamespace2 != "" && callaza_a_sTableName.IndexOf(callaza_a_sPrefixNamespace2) != -1))
            {
                callaza_l_sTableID = "@" + callaza_a_sTableName;
            }

            // Queries the company passed in, not CALLAZA_p_SboCompany; the data supply is disposed
            // when the block ends.
            using (CALLAZA_DataSupply callaza_l_clsDataSupply = new CALLAZA_DataSupply(callaza_a_sboCompany,
                "SELECT \"AliasID\" FROM \"CUFD\" WHERE \"TableID\"=N'" + CALLAZA_m_SqlLiteral(callaza_l_sTableID) + "'"))
            {
                foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsDataSupply.CALLAZA_p_Rows)
                {
                    // Adds back the "U_" prefix that CUFD leaves off, so the list holds names as
                    // they are used in queries, e.g. "U_Amount".
                    callaza_l_alFields.Add("U_" + callaza_l_clsRow.CALLAZA_p_Columns[0].CALLAZA_p_Value);
                }
            }
            return callaza_l_alFields;
        }

        /// <summary>
        /// Empty in this class; a derived class can override it to load its messages.
        /// </summary>
        public virtual void CALLAZA_m_ReadStandardMessages()
        {
        }

        #endregion

        #region Konverzie a nastavenia

        public int CALLAZA_m_ParseInt(string callaza_a_sValue)
        {
            return callaza_i_clsAddOn.CALLAZA_m_ParseInt(callaza_a_sValue);
        }

        public decimal CALLAZA_m_ParseDecimal(string callaza_a_sValue)
        {
            return callaza_i_clsAddOn.CALLAZA_m_ParseDecimal(callaza_a_sValue);
        }

        public string CALLAZA_m_GetCurrentDateForSQL()
        {
            return CALLAZA_m_GetCurrentDateForSQL(false);
        }

        /// <summary>
        /// Dnešný dátum ako yyyyMMdd, so separátorom ako yyyy-MM-dd
        /// </summary>
        public string CALLAZA_m_GetCurrentDateForSQL(bool callaza_a_bWithSeparator)
        {
            return CALLAZA_m_GetCurrentDateForSQL(callaza_a_bWithSeparator ? "-" : "");
        }

        public string CALLAZA_m_GetCurrentDateForSQL(string callaza_a_sSeparator)
        {
            // With "-" the format becomes yyyy'-'MM'-'dd; with "" it is yyyy''MM''dd, and the
            // empty quoted literals make the digits run together as yyyyMMdd.
            return CALLAZA_m_ConvertDateTimeToFormat(DateTime.Now, "yyyy'" + callaza_a_sSeparator + "'MM'" + callaza_a_sSeparator + "'dd");
        }

        public string CALLAZA_m_GetCurrentDateForSAP()
        {
            // Uses DateTime.Now, the local time of the machine running the add-on.
            return CALLAZA_m_ConvertDateTimeToSap(DateTime.Now);
        }

        public void CALLAZA_m_GetDateFormat(ref string callaza_a_sDateFormat, ref string callaza_a_sDateSeparator)
        {
            // Each value is read from the admin settings into the caller's ref variable under its
            // key.
            CALLAZA_m_GetAdminInfo("DateTemplate", ref callaza_a_sDateFormat);
            CALLAZA_m_GetAdminInfo("DateSeparator", ref callaza_a_sDateSeparator);
        }

        public string CALLAZA_m_GetTimeFormat()
        {
            // Starts empty and is passed by ref to CALLAZA_m_GetAdminInfo, which supplies the
            // value for "TimeTemplate"; the two methods below work the same way with their own
            // keys.
            string callaza_l_sValue = "";
            CALLAZA_m_GetAdminInfo("TimeTemplate", ref callaza_l_sValue);
            return callaza_l_sValue;
        }

        public string CALLAZA_m_GetThousandSeparator()
        {
            string callaza_l_sValue = "";
            CALLAZA_m_GetAdminInfo("ThousandsSeparator", ref callaza_l_sValue);
            return callaza_l_sValue;
        }

        public string CALLAZA_m_GetDecimalSeparator()
        {
            string callaza_l_sValue = "";
            CALLAZA_m_GetAdminInfo("DecimalSeparator", ref callaza_l_sValue);
            return callaza_l_sValue;
        }

        /// <summary>
        /// Matematické zaokrúhlenie (polovica smerom od nuly)
        /// </summary>
        public decimal CALLAZA_m_ZaokruhliMatematicky(decimal callaza_a_dValue, int callaza_a_iDecimals)
        {
            // AwayFromZero rounds 2.345 to 2 decimals as 2.35 and -2.345 as -2.35; the default
            // Math.Round (to even) would give 2.34.
            return Math.Round(callaza_a_dValue, callaza_a_iDecimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Používateľský zdroj dát stĺpca matice ("S_CALLAZA_X") na pole tabuľky ("U_CALLAZA_X")
        /// </summary>
        public string CALLAZA_m_ConvertMatrixColumnUDS_ToFieldName(string callaza_a_sMatrixUDSUID, string callaza_a_sCompanyUserTable)
        {
            // Only the first underscore counts: "S_CALLAZA_X" keeps "_CALLAZA_X" and becomes
            // "U_CALLAZA_X"; a UID with no underscore is returned unchanged.
            int callaza_l_iPos = callaza_a_sMatrixUDSUID.IndexOf("_");
            return callaza_l_iPos == -1 ? callaza_a_sMatrixUDSUID : "U" + callaza_a_sMatrixUDSUID.Substring(callaza_l_iPos);
        }

        #endregion

        #region Položky formulára

        public object CALLAZA_m_GetItemValue(string callaza_a_sFormUID, string callaza_a_sItemUID)
        {
            // Looks the form up by its UID in the application's open forms, then defers to the
            // form overload.
            return CALLAZA_m_GetItemValue(CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID), callaza_a_sItemUID);
        }

        /// <summary>
        /// Hodnota položky podľa jej typu: text (EditText, ComboBox, StaticText) alebo bool (CheckBox, OptionBtn)
        /// </summary>
        public object CALLAZA_m_GetItemValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID)
        {
            SAPbouiCOM.Item callaza_l_sboItem = callaza_a_sboForm.Items.Item(callaza_a_sItemUID);
            switch (callaza_l_sboItem.Type)
            {
                case SAPbouiCOM.BoFormItemTypes.it_EDIT:
                case SAPbouiCOM.BoFormItemTypes.it_EXTEDIT:
                    // Returns the String property, the text as the edit box shows it.
                    return ((SAPbouiCOM.EditText)callaza_l_sboItem.Specific).String;
                case SAPbouiCOM.BoFormItemTypes.it_COMBO_BOX:
                    SAPbouiCOM.ValidValue callaza_l_sboSelected = ((SAPbouiCOM.ComboBox)callaza_l_sboItem.Specific).Selected;
                    // A combo box with nothing selected gives "" instead of failing on a null
                    // Selected.
                    return callaza_l_sboSelected == null ? "" : callaza_l_sboSelected.Value;
                case SAPbouiCOM.BoFormItemTypes.it_CHECK_BOX:
                    // Check boxes and option buttons return bool, not string, so callers must test
                    // the returned type before using it.
                    return ((SAPbouiCOM.CheckBox)callaza_l_sboItem.Specific).Checked;
                case SAPbouiCOM.BoFormItemTypes.it_OPTION_BUTTON:
                    return ((SAPbouiCOM.OptionBtn)callaza_l_sboItem.Specific).Selected;
                case SAPbouiCOM.BoFormItemTypes.it_STATIC:
                    return ((SAPbouiCOM.StaticText)callaza_l_sboItem.Specific).Caption;
                default:
                    // Any other item type reads as "".
                    return "";
            }
        }

        public void CALLAZA_m_SetItemValue(string callaza_a_sFormUID, string callaza_a_sItemUID, object callaza_a_oValue)
        {
            CALLAZA_m_SetItemValue(CALLAZA_p_SboApplication.Forms.Item(callaza_a_sFormUID), callaza_a_sItemUID, callaza_a_oValue);
        }

        public void CALLAZA_m_SetItemValue(int callaza_a_iFormType, int callaza_a_iFormCount, string callaza_a_sItemUID, string callaza_a_sValue)
        {
            // Finds the form by its type and instance count, then defers to the form overload.
            CALLAZA_m_SetItemValue(CALLAZA_p_SboApplication.Forms.GetFormByTypeAndCount(callaza_a_iFormType, callaza_a_iFormCount), callaza_a_sItemUID, callaza_a_sValue);
        }

        public void CALLAZA_m_SetItemValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, object callaza_a_oValue)
        {
            SAPbouiCOM.Item callaza_l_sboItem = callaza_a_sboForm.Items.Item(callaza_a_sItemUID);
            switch (callaza_l_sboItem.Type)
            {
                case SAPbouiCOM.BoFormItemTypes.it_EDIT:
                case SAPbouiCOM.BoFormItemTypes.it_EXTEDIT:
                    ((SAPbouiCOM.EditText)callaza_l_sboItem.Specific).String = callaza_a_oValue.ToString();
                    break;
                case SAPbouiCOM.BoFormItemTypes.it_COMBO_BOX:
                    ((SAPbouiCOM.ComboBox)callaza_l_sboItem.Specific).Select(callaza_a_oValue, SAPbouiCOM.BoSearchKey.psk_ByValue);
                    break;
                case SAPbouiCOM.BoFormItemTypes.it_CHECK_BOX:
                    ((SAPbouiCOM.CheckBox)callaza_l_sboItem.Specific).Checked = callaza_a_oValue is bool ? (bool)callaza_a_oValue : callaza_a_oValue.ToString() == "Y";
                    break;
                case SAPbouiCOM.BoFormItemTypes.it_OPTION_BUTTON:
                    ((SAPbouiCOM.OptionBtn)callaza_l_sboItem.Specific).Selected = callaza_a_oValue is bool ? (bool)callaza_a_oValue : callaza_a_oValue.ToString() == ((SAPbouiCOM.OptionBtn)callaza_l_sboItem.Specific).ValOn;
                    break;
                case SAPbouiCOM.BoFormItemTypes.it_STATIC:
                    ((SAPbouiCOM.StaticText)callaza_l_sboItem.Specific).Caption = callaza_a_oValue.ToString();
                    break;
            }
        }

        #endregion

        #region Matica do tabuľky

        /// <summary>
        /// Zapíše zmenené riadky matice (čísla riadkov) do používateľskej tabuľky podľa mapovania stĺpcov na polia
        /// </summary>
        public void CALLAZA_m_FillMatrixToCompany(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrix, string callaza_a_sCompanyUserTable, ArrayList callaza_a_alMatrixChangedRecords, CALLAZA_MatrixCompanyMapping callaza_a_clsMapping, callaza_enum_MatrixOperation callaza_a_Enum)
        {
            SAPbouiCOM.Matrix callaza_l_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrix).Specific;

            foreach (object callaza_l_oRow in callaza_a_alMatrixChangedRecords)
            {
                // Each entry is a row number of the matrix; Convert.ToInt32 accepts an int or a
                // numeric string such as "3".
                int callaza_l_iRow = Convert.ToInt32(callaza_l_oRow);
                // A fresh record for each row, bound to the user table given by the caller.
                CALLAZA.Base.Record.CALLAZA_Record callaza_l_clsRecord = new CALLAZA.Base.Record.CALLAZA_Record(CALLAZA_p_SboCompany, callaza_a_sCompanyUserTable);
                // The record's Code is read from the primary-key column of the mapping, and Name
                // is set to the same value.
                callaza_l_clsRecord.CALLAZA_p_Code = CALLAZA_m_GetMatrixCellValue(callaza_l_sboMatrix, callaza_a_clsMapping.CALLAZA_p_PrimaryKey, callaza_l_iRow);
                callaza_l_clsRecord.CALLAZA_p_Name = callaza_l_clsRecord.CALLAZA_p_Code;

                // MatrixColumnNames, AdditiveValues and CompanyFieldsNames are read with the same
                // index, so the three lists must have matching lengths and order.
                for (int callaza_l_i = 0; callaza_l_i < callaza_a_clsMapping.CALLAZA_p_MatrixColumnNames.Count; callaza_l_i++)
                {
                    string callaza_l_sColumn = callaza_a_clsMapping.CALLAZA_p_MatrixColumnNames[callaza_l_i].ToString();
                    string callaza_l_sValue = callaza_a_clsMapping.CALLAZA_p_AdditiveValues[callaza_l_i].ToString();
                    // A non-empty additive value replaces the cell: with "Y" as additive, the
                    // field gets "Y" whatever the row shows; "" means the matrix cell is read
                    // instead.
                    if (callaza_l_sValue == "")
                    {
                        callaza_l_sValue = CALLAZA_m_GetMatrixCellValue(callaza_l_sboMatrix, callaza_l_sColumn, callaza_l_iRow);
                    }
                    callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue(callaza_a_clsMapping.CALLAZA_p_CompanyFieldsNames[callaza_l_i].ToString(), callaza_l_sValue);
                }

                CALLAZA.Base.Record.CALLAZA_RecordResult callaza_l_clsResult;
                // Add and Update are chosen explicitly; every other value of the enum removes the
                // record.
                switch (callaza_a_Enum)
                {
                    case callaza_enum_MatrixOperation.Add: callaza_l_clsResult = callaza_l_clsRecord.CALLAZA_m_Add(); break;
                    case callaza_enum_MatrixOperation.Update: callaza_l_clsResult = callaza_l_clsRecord.CALLAZA_m_Update(); break;
                    default: callaza_l_clsResult = callaza_l_clsRecord.CALLAZA_m_Remove(); break;
                }
                // The first failing row throws with the record's error text; rows already written
                // before it stay written.
                if (callaza_l_clsResult.CALLAZA_p_IsError)
                {
                    throw new Exception(callaza_l_clsResult.CALLAZA_p_ErrorDescription);
                }
            }
        }

        #endregion

        #region Moduly a reporty segmentu

        /// <summary>
        /// Zapne/vypne modul segmentu (kód, podkód, Y/N) v tabuľke modulov
        /// </summary>
        public void CALLAZA_m_ActiveModuls(ArrayList callaza_a_alParams)
        {
            // Three parameters from the list fill callaza_parameter2 to callaza_parameter4 of the
            // activation template.
            CALLAZA_m_ExecModulSQL(callaza_i_sSelectActiveModul, callaza_a_alParams, 3);
        }

        /// <summary>
        /// Zapíše modul segmentu (obrazovka, tabuľka, menu, názov), ak v tabuľke modulov ešte nie je
        /// </summary>
        public void CALLAZA_m_SetModuls(ArrayList callaza_a_alParams)
        {
            // Four parameters fill callaza_parameter2 to callaza_parameter5 of the insert
            // template.
            CALLAZA_m_ExecModulSQL(callaza_i_sSelectSetModul, callaza_a_alParams, 4);
        }

        // callaza_parameter1 = tabuľka modulov segmentu, callaza_parameter2… = prvé parametre v poradí
        private void CALLAZA_m_ExecModulSQL(string callaza_a_sSQL, ArrayList callaza_a_alParams, int callaza_a_iParams)
        {
            // The module table name from the add-on is inserted as it is, without
            // CALLAZA_m_SqlLiteral.
            string callaza_l_sSQL = callaza_a_sSQL.Replace("callaza_parameter1", callaza_i_clsAddOn.CALLAZA_p_TableMODUL);
            for (int callaza_l_i = 0; callaza_l_i < callaza_a_iParams; callaza_l_i++)
            {
                // Entry i goes to placeholder i + 2: with i = 0, "callaza_parameter2" receives
                // callaza_a_alParams[0]. The list must hold at least callaza_a_iParams entries, or
                // the indexer throws.
                callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter" + (callaza_l_i + 2), CALLAZA_m_SqlLiteral(callaza_a_alParams[callaza_l_i].ToString()));
            }
            // The finished command is run by CALLAZA_m_ExecSQLCommand.
            CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
        }

        public bool CALLAZA_m_SetRpts(ArrayList callaza_a_alParams, out ArrayList callaza_a_alMessages)
        {
            // CALLAZA_m_SetRpts and CALLAZA_m_SetRptSAPMenus both run the same file test.
            return CALLAZA_m_TestRptFile(callaza_a_alParams, out callaza_a_alMessages);
        }

        public bool CALLAZA_m_SetRptSAPMenus(ArrayList callaza_a_alParams, out ArrayList callaza_a_alMessages)
        {
            return CALLAZA_m_TestRptFile(callaza_a_alParams, out callaza_a_alMessages);
        }

        // Report (objekt; súbor; …) musí byť v adresári Rpt segmentu; správa končí "...T" (v poriadku) alebo "...F".
        private bool CALLAZA_m_TestRptFile(ArrayList callaza_a_alParams, out ArrayList callaza_a_alMessages)
        {
            // Entry 1 is the file name and entry 0 the object name used in the message.
            string callaza_l_sFile = callaza_a_alParams[1].ToString();
            // The path is plain concatenation: directory D, file F and extension E give D+F+E, so
            // D must end with a separator and E must carry its own dot.
            bool callaza_l_bResult = File.Exists(callaza_i_clsAddOn.CALLAZA_p_RptDirectoryPath + callaza_l_sFile + callaza_i_clsAddOn.CALLAZA_p_RptExtension);
            callaza_a_alMessages = new ArrayList();
            // One message per call, e.g. object "A" and file "B" give "A B...T" when the file
            // exists and "A B...F" when it does not.
            callaza_a_alMessages.Add(callaza_a_alParams[0] + " " + callaza_l_sFile + (callaza_l_bResult ? "...T" : "...F"));
            return callaza_l_bResult;
        }

        #endregion
    }
}

/*
 * Applies a code list, read from an XSD schema and an XML data file into a DataSet, to the company
 * database by running SQL through SAP Business One Recordset objects. The delete entry point
 * compares each application table's Version in the SubCodeList table with the versions passed
 * under "CL_VCLSDT". It stores the names of the tables to process under "CL_VCLSAL" in the
 * caller's hashtable, and the insert entry point reads its table list from that same key. Both
 * paths move a shared counter passed by reference and raise the Deleting or Inserting event per
 * table or per inserted row. Both check the Storno flag between steps and stop when it is set. SQL
 * text is built by concatenating trimmed table names, column names and formatted values.
 */
using System;
using System.Collections;
using System.Data;
using System.Timers;
using System.IO;

using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.UpgradeLog;

using SAPbobsCOM;

namespace CALLAZA.Base.CodeListSql
{
    public class CALLAZA_CodeListSQL
    {
        #region Private variables
        /// <summary>
        /// Chooses how GetProgressMaxValue counts work: Insert adds every row of a table, Delete
        /// adds one per table.
        /// </summary>
        private enum callaza_EnumSqlOperation
        {
            Insert, Delete
        }

        private CALLAZA_AddOn callaza_i_clsAddOn;
        private Company callaza_i_sboCompany;
        /// <summary>
        /// A table belongs to this application when its name contains this prefix or the second
        /// prefix; the same prefixes drive table-name trimming and key-column naming.
        /// </summary>
        private string callaza_i_sPrefixNamespace = "";
        /// <summary>
        /// Optional second prefix; when empty it is skipped by the table filters, so only the first
        /// prefix decides.
        /// </summary>
        private string callaza_i_sPrefixNamespace2 = "";
        /// <summary>
        /// Checked before each table and before each row, and again after each run; once true, both
        /// public methods return false and show the GenStorno text. Nothing in this class clears
        /// it, so it stays set for later calls until the property is set to false.
        /// </summary>
        private bool callaza_i_bStorno;
        /// <summary>
        /// Width handed to AlignMessage when building each table's status line.
        /// </summary>
        private int callaza_i_iProcessMessageWidth;
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Holds the writer reference copied from the constructor's ref argument; reassigning the
        /// caller's variable afterwards does not change this field.
        /// </summary>
        private StreamWriter callaza_i_swLog;
        /// <summary>
        /// Placed between the table name and the status text in each aligned message, and also
        /// passed separately to AlignMessage.
        /// </summary>
        private string callaza_i_sDistance = "\t..... ";
        /// <summary>
        /// Status texts appended after a table name; they start empty, so messages carry only the
        /// table name until the properties are set.
        /// </summary>
        private string callaza_i_sGenOK = "";
        private string callaza_i_sGenChyba = "";
        private string callaza_i_sGenStorno = "";

        #endregion

        #region Public events
        /// <summary>
        /// Raised once for every row actually inserted, after its INSERT has run, with the overall
        /// and per-table counts.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;
        /// <summary>
        /// Raised once for every table the delete loop handles, whether its DELETE succeeded or
        /// failed.
        /// </summary>
        public event callaza_DeletingEventHandler callaza_Deleting;
        #endregion

        #region Constructors & Destructor
        /// <summary>
        /// Both prefixes are copied from the add-on once here, so later changes on the add-on do
        /// not reach this instance.
        /// </summary>
        public CALLAZA_CodeListSQL(CALLAZA_AddOn callaza_a_clsAddOn, Company callaza_a_sboCompany, ref StreamWriter callaza_a_swLog)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.callaza_i_sboCompany = callaza_a_sboCompany;
            this.callaza_i_swLog = callaza_a_swLog;
            this.callaza_i_sPrefixNamespace = callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace;
            this.callaza_i_sPrefixNamespace2 = callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Property Storno
        /// </summary>
        public bool CALLAZA_p_Storno
        {
            // Write-only; because event handlers run on the processing thread, a handler can set
            // this to stop the loops at their next check.
            set { this.callaza_i_bStorno = value; }
        }

        public int CALLAZA_p_ProcessMessageWidth
        {
            set { this.callaza_i_iProcessMessageWidth = value; }
        }

        public string CALLAZA_p_GenOK
        {
            set { this.callaza_i_sGenOK = value; }
        }

        public string CALLAZA_p_GenChyba
        {
            set { this.callaza_i_sGenChyba = value; }
        }

        public string CALLAZA_p_GenStorno
        {
            set { this.callaza_i_sGenStorno = value; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Metoda slouží pro odebrání záznamů UDT a UDO tabulek z databáze v závislosti na konkrétní CodeList.xml
        /// Metoda nepoužívá transakci, tabulky se mažou postupně jedna po druhé.
        /// </summary>
        /// <param name="callaza_a_htTemp"></param>
        /// <param name="callaza_a_sUserFieldName">Jede se o mazání i jen určitých řádků podle této UF</param>
        /// <param name="callaza_a_sOnlyWithFlag">Hodnota UF, podle které se mažou řádky</param>
        /// <param name="callaza_a_iMaxCounter">Celkový počet řádků, které je požadavek promazat</param>
        /// <param name="callaza_a_iIncrementCount">Aktualni pocet řádků, které jsou aktualne dany Controlem mazany</param>
        /// <returns>True-Proces byl uspěšný, False-Chyba v procesu</returns>
        public bool CALLAZA_m_DeleteCodeListFromSQL(Hashtable callaza_a_htTemp, String callaza_a_sUserFieldName, String callaza_a_sOnlyWithFlag, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            // Starts false so any exception below leaves the method returning false.
            bool callaza_l_bResult = false;
            DataSet callaza_l_dsCodeList = null;

            try
            {
                CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_htTemp, "CODE LIST - DELETE");

                // Both values must be present in the hashtable; a missing key gives a null
                // reference, which the catch below logs and shows. The string overloads of
                // ReadXmlSchema and ReadXml treat these values as file names.
                string callaza_l_sCodeListSchema = callaza_a_htTemp["CL_XSD"].ToString();
                string callaza_l_sCodeListXml = callaza_a_htTemp["CL_XML"].ToString();

                callaza_l_dsCodeList = new DataSet();

                // The schema is loaded before the data so that columns get the types from the XSD;
                // those types later decide how each value is written into SQL.
                callaza_l_dsCodeList.ReadXmlSchema(callaza_l_sCodeListSchema);
                callaza_l_dsCodeList.ReadXml(callaza_l_sCodeListXml);

                #region 1.Máme vytvořeni dataset který obsahuje všechny tabulky v Code Listu, máme v databázi verze jednotlivých tabulek, tak teď musíme zjistit které tabulky vzhledem k verzim budeme muset smazat
                // Names of tables that must be cleared; this list is also handed to the insert
                // step through the hashtable.
                ArrayList callaza_l_alTablesToDelete = new ArrayList();

                DataTable callaza_l_dtTableVersion = null;

                // When "MAIN" is true no version table is used, so every application table is
                // marked for deletion. The cast throws if the key is missing.
                if (!(bool)callaza_a_htTemp["MAIN"])
                {
                    callaza_l_dtTableVersion = (DataTable)callaza_a_htTemp["CL_VCLSDT"];
                }



                DataRow[] foundVCLSRows = null;
                // Per-table rows with SboTable, Version and Records columns; it is also one of the
                // DataSet's tables and passes through the same prefix filter.
                DataTable callaza_l_dtSubCodeList = callaza_l_dsCodeList.Tables["SubCodeList"];//Obsahuje informace o jednotlivých tabulkách + počet Záznamů na vkládání
                DataRow[] foundSubCLRows = null;
                bool callaza_l_bNeedToDeleteTable = false;

                // Walks every table in the code list, in DataSet order, including SubCodeList
                // itself.
                foreach (DataTable callaza_l_dtTable in callaza_l_dsCodeList.Tables)
                {
                    //Tabulky pro jinou aplikaci nepočítaji
                    if (callaza_l_dtTable.TableName.IndexOf(callaza_i_sPrefixNamespace) == -1 && !(callaza_i_sPrefixNamespace2 != "" ? !(callaza_l_dtTable.TableName.IndexOf(callaza_i_sPrefixNamespace2) == -1) : false))
                        continue;

                    // Every application table is deleted unless a matching version proves it
                    // current.
                    callaza_l_bNeedToDeleteTable = true;

                    if (callaza_l_dtTableVersion != null && callaza_l_dtTableVersion.Rows.Count > 0)
                    {

                        // Finds this table's stored version row and its SubCodeList row by exact
                        // name.
                        foundVCLSRows = callaza_l_dtTableVersion.Select("U_CALLAZA_TABCL='" + callaza_l_dtTable.TableName + "'");
                        foundSubCLRows = callaza_l_dtSubCodeList.Select("SboTable='" + callaza_l_dtTable.TableName + "'");

                        // A table is kept only when both rows exist and the versions are equal as
                        // text; for example "3" against "3" keeps the table, but "3" against "03"
                        // deletes it.
                        if (foundSubCLRows != null && foundSubCLRows.Length > 0 && foundVCLSRows.Length > 0)
                            if (foundVCLSRows[0]["U_CALLAZA_VCL"].ToString() == foundSubCLRows[0]["Version"].ToString())
                            {
                                callaza_l_bNeedToDeleteTable = false;

                                //Pokud je tabulka ve správné verzi, nemažem jí, tím pádem se některým progressbarům odectou i počty záznamů
                                callaza_a_iIncrementCount = callaza_a_iIncrementCount + (callaza_i_clsAddOn.CALLAZA_m_ParseInt(foundSubCLRows[0]["Records"].ToString()) + 1);
                            }
                    }

                    if (callaza_l_bNeedToDeleteTable == true)
                        callaza_l_alTablesToDelete.Add(callaza_l_dtTable.TableName);

                }

                // Writes into the caller's hashtable; the insert entry point later reads its table
                // list from this key.
                callaza_a_htTemp["CL_VCLSAL"] = callaza_l_alTablesToDelete;


                #endregion

                #region 2.Mazání
                // Exceptions from the private overload are rethrown and end in the catch below.
                callaza_l_bResult = CALLAZA_m_DeleteCodeListFromSQL(callaza_l_dsCodeList, callaza_l_alTablesToDelete, callaza_a_sUserFieldName, callaza_a_sOnlyWithFlag, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);
                #endregion

                #region 3.Stornovací procesy
                // Checked after deletion, so even a finished run returns false and shows the
                // GenStorno text when the flag was set during it.
                if (this.callaza_i_bStorno)
                {
                    callaza_l_bResult = false;

                    CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, this.callaza_i_sGenStorno);
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sGenStorno, 1, "", "", "");
                }
                #endregion

            }
            catch (Exception ex)
            {
                // Any failure is written to the log and shown in a message box instead of
                // propagating to the caller.
                callaza_l_bResult = false;
                CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, ex.Message);
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // Runs on every path, so the DataSet is released after success, cancellation or an
                // exception.
                if (callaza_l_dsCodeList != null)
                {
                    callaza_l_dsCodeList.Dispose();
                    callaza_l_dsCodeList = null;
                }

                GC.Collect();
            }
            return callaza_l_bResult;
        }



        /// <summary>
        /// Metoda importuje UDT a UDO záznamy a tabulky uz do databáze
        /// </summary>
        /// <param name="callaza_a_htTemp"></param>
        /// <returns></returns>
        public Boolean CALLAZA_m_InsertCodeListToSQL(Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            bool callaza_l_bResult = false;
            DataSet callaza_l_dsCodeList = null;

            try
            {
                CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_htTemp, "CODE LIST - IMPORT");

                // Only the schema is read here; the private overload reads the XML data from
                // "CL_XML" into this same DataSet.
                string callaza_l_sCodeListSchema = callaza_a_htTemp["CL_XSD"].ToString();

                callaza_l_dsCodeList = new DataSet();
                //Načtení schema
                callaza_l_dsCodeList.ReadXmlSchema(callaza_l_sCodeListSchema);

                ArrayList callaza_l_alTablesToInsert = new ArrayList();

                // The list left by the delete step. If the key is absent the cast gives null, the
                // first Contains call below throws, and this method returns false through its
                // catch.
                callaza_l_alTablesToInsert = (ArrayList)callaza_a_htTemp["CL_VCLSAL"];// Obsahuje názvy tabulek na vložení


                #region Inserting
                // The hashtable is passed on because the inner method needs "CL_XML" and "MAIN".
                callaza_l_bResult = CALLAZA_m_InsertCodeListToSQL(callaza_l_dsCodeList, callaza_a_htTemp, callaza_l_alTablesToInsert, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);

                #endregion

                #region 3.Stornovací procesy
                // As in the delete path, a Storno set at any point during the run turns the result
                // into false and shows the GenStorno text.
                if (this.callaza_i_bStorno)
                {
                    callaza_l_bResult = false;


                    CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, this.callaza_i_sGenStorno);
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sGenStorno, 1, "", "", "");
                }
                #endregion

            }
            catch (Exception ex)
            {
                callaza_l_bResult = false;

                CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, ex.Message);
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                if (callaza_l_dsCodeList != null)
                {
                    callaza_l_dsCodeList.Dispose();
                    callaza_l_dsCodeList = null;
                }

                GC.Collect();
            }
            return callaza_l_bResult;
        }
        #endregion

        #region Private method
        /// <summary>
        /// Runs one DELETE per listed table, in DataSet table order, with no transaction, so tables
        /// already cleared stay cleared if a later step fails or is cancelled.
        /// </summary>
        private Boolean CALLAZA_m_DeleteCodeListFromSQL(DataSet callaza_a_dsCodeList, ArrayList callaza_a_alTablesToDelete, String callaza_a_sUserFieldName, String callaza_a_sOnlyWithFlag, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            Boolean callaza_l_bResult = false;

            // The maximum is fixed for the run; the value follows the shared counter and is
            // widened to long for the event arguments.
            long callaza_l_lProgressMax = callaza_a_iMaxCounter;
            long callaza_l_lProgressValue = callaza_a_iIncrementCount;
            string callaza_l_sTableName = "";
            string callaza_l_sMessage = "";

            try
            {
                string callaza_l_sSqlCommand = "";

                // One Recordset is reused for every DELETE statement.
                Recordset callaza_l_recTemp = (Recordset)callaza_i_sboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                foreach (DataTable callaza_l_dtTable in callaza_a_dsCodeList.Tables)
                {
                    //Vyloučí se z mazání tabulky co tam nepatří
                    if (!callaza_a_alTablesToDelete.Contains(callaza_l_dtTable.TableName))
                        continue;
                    // Checked before each table; breaking here leaves the result false, and the
                    // check after the loop keeps it false.
                    if (this.callaza_i_bStorno)
                    {
                        callaza_l_bResult = false;
                        break;
                    }

                    callaza_l_sTableName = callaza_l_dtTable.TableName;

                    // A failed DELETE is logged and marked with GenChyba, but the loop continues
                    // and the method can still return true.
                    try
                    {
                        callaza_l_sSqlCommand = CALLAZA_m_GetSqlDeleteCommand(callaza_l_dtTable, callaza_a_sUserFieldName, callaza_a_sOnlyWithFlag);
                        callaza_l_recTemp.DoQuery(callaza_l_sSqlCommand);
                        callaza_l_sMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_l_sTableName + this.callaza_i_sDistance + this.callaza_i_sGenOK, callaza_i_sDistance);
                    }
                    catch
                    {
                        callaza_l_sMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_l_sTableName + this.callaza_i_sDistance + this.callaza_i_sGenChyba, callaza_i_sDistance);
                        CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, "DeleteCodeListFromSQL");
                    }
                    //Zvednu hodnotu progressBaru
                    callaza_a_iIncrementCount++;
                    callaza_l_lProgressValue = callaza_a_iIncrementCount;

                    #region Spuštění eventu
                    // Carries the run maximum, the new counter value, the table name and its
                    // status message.
                    CALLAZA_DeletingEventArgs callaza_l_CallazaArgs = new CALLAZA_DeletingEventArgs(callaza_l_lProgressMax, callaza_l_lProgressValue, callaza_l_sTableName, callaza_l_sMessage);
                    this.CALLAZA_m_OnDeleting(callaza_l_CallazaArgs);
                    #endregion

                }//Konec foreach

                // True whenever the run was not cancelled, even if some tables failed.
                if (this.callaza_i_bStorno == false)
                {
                    callaza_l_bResult = true;
                }
            }
            catch (Exception ex)
            {
                // Passes the exception up to the public method, which logs it and reports it.
                throw ex;
            }

            return callaza_l_bResult;
        }

        /// <summary>
        /// Metoda provádí import dat z Code listu do databáze, pomocí vytvořeného dataseru. Nepoužívá se transakce, protože je zde nevýhoda pokud je prováděno vložení do tabulek mající větší rozsah než několik stovek MB. Vhodnější způsob je provádění insertingu do tabulek postupně po ukončeni jedné tabulky to samé následující...
        /// To samé je u mazání.
        /// </summary>
        /// <param name="callaza_a_dsCodeList"></param>
        /// <param name="callaza_a_alTablesToInsert">Názvy tabulek na insertingu</param>
        /// <returns>True-inserting proběhne bez jakékoliv chyby, False-možná chyba v inserotovnai</returns>
        private Boolean CALLAZA_m_InsertCodeListToSQL(DataSet callaza_a_dsCodeList, Hashtable callaza_a_htTemp, ArrayList callaza_a_alTablesToInsert, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            // Inserts each listed table's rows one statement at a time with no transaction, so
            // rows inserted before a failure or cancellation remain in the database.
            Boolean callaza_l_bResult = false;
            long callaza_l_lProgressMax = callaza_a_iMaxCounter;
            long callaza_l_lProgressValue = callaza_a_iIncrementCount;
            string callaza_l_sTableName = "";
            string callaza_l_sMessage = "";
            // Number of rows in the code-list table, sent with every Inserting event.
            long callaza_l_lSumaTableRecord = 0;
            // Rows actually inserted in the current table; skipped existing rows are not counted.
            long callaza_l_lIncrementRec = 0;
            string callaza_l_sInsertStatement = "";
            string callaza_l_sSelectStatement = "";
            DataSupply.CALLAZA_DataSupply callaza_l_clsDataSupply = null;
            bool callaza_l_bCheckExisting = false;
            string callaza_l_sHeaderInsert = "";
            string callaza_l_sValues = "";

            try
            {
                string callaza_l_sCodeListXml = callaza_a_htTemp["CL_XML"].ToString();
                // Fills the schema-only DataSet from the XML file so the data takes the types the
                // schema declares.
                callaza_a_dsCodeList.ReadXml(callaza_l_sCodeListXml);

                Recordset callaza_l_recTemp = (Recordset)callaza_i_sboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);

                DataTable callaza_l_dtSubCodeList = callaza_a_dsCodeList.Tables["SubCodeList"];
                DataRow[] foundSubCLRows = null;

                foreach (DataTable callaza_l_dtTable in callaza_a_dsCodeList.Tables)
                {
                    //Pokud je hodnota nepřítomna preskakuj tabulku
                    if (!callaza_a_alTablesToInsert.Contains(callaza_l_dtTable.TableName))
                        continue;

                    if (this.callaza_i_bStorno)
                    {
                        callaza_l_bResult = false;
                        break;
                    }

                    // Built once per table and reused for every row, so the column order of each
                    // VALUES part must match it; both follow the DataTable's column order.
                    callaza_l_sHeaderInsert = this.CALLAZA_m_GetSqlInsertHeader(callaza_l_dtTable);

                    callaza_l_sTableName = callaza_l_dtTable.TableName;
                    callaza_l_lSumaTableRecord = callaza_l_dtTable.Rows.Count;
                    callaza_l_lIncrementRec = 0;
                    try
                    {
                        // If the table has the column "U_" + prefix + "CALLAZA", the database rows
                        // where that column equals "DFD" are loaded once, and each code-list row
                        // is compared against them by key column. The first prefix wins when both
                        // columns exist.
                        if (callaza_l_dtTable.Columns.Contains("U_" + callaza_i_sPrefixNamespace + "CALLAZA"))
                        {
                            callaza_l_bCheckExisting = true;
                            callaza_l_sSelectStatement = CALLAZA_m_GetSqlSelectCommand(callaza_l_dtTable, "U_" + callaza_i_sPrefixNamespace + "CALLAZA", "DFD");
                            callaza_l_clsDataSupply = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSelectStatement);
                        }
                        else if (callaza_i_sPrefixNamespace2 != "" && callaza_l_dtTable.Columns.Contains("U_" + callaza_i_sPrefixNamespace2 + "CALLAZA"))
                        {
                            callaza_l_bCheckExisting = true;
                            callaza_l_sSelectStatement = CALLAZA_m_GetSqlSelectCommand(callaza_l_dtTable, "U_" + callaza_i_sPrefixNamespace2 + "CALLAZA", "DFD");
                            callaza_l_clsDataSupply = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSelectStatement);
                        }
                        else
                        {
                            // With no such column no comparison is possible, so every row of the
                            // table is inserted.
                            callaza_l_bCheckExisting = false;
                            callaza_l_sSelectStatement = "";
                            callaza_l_clsDataSupply = null;
                            // callaza list nelze vubec otestovat, nebo je jedno jestli se v DB nachazi
                        }

                        foreach (DataRow callaza_l_drCodeListTable in callaza_l_dtTable.Rows)
                        {
                            // Breaks only out of the row loop; the summary then takes the GenChyba
                            // branch, and the outer loop stops at its next table.
                            if (this.callaza_i_bStorno)
                            {
                                callaza_l_bResult = false;
                                break;
                            }

                            //ošetřeno rekod opakování code listu bez storno tabulek - pokud callaza_l_bCheckExisting a je přítomný, nevkládáme
                            if (!callaza_l_bCheckExisting || (callaza_l_bCheckExisting && !this.CALLAZA_m_ExistRecord(ref callaza_l_clsDataSupply, callaza_l_dtTable, callaza_l_drCodeListTable)))
                            {

                                // For example, Code "A1" and Name "O'Neil" produce the header
                                // followed by " VALUES ( N'A1', N'O''Neil')".
                                callaza_l_sInsertStatement = callaza_l_sHeaderInsert + CALLAZA_m_GetSqlInsertValues(callaza_l_drCodeListTable);

                                callaza_l_recTemp.DoQuery(callaza_l_sInsertStatement);

                                // The counter and the event move only for inserted rows, so when
                                // rows are skipped the progress value ends below the maximum.
                                callaza_l_lIncrementRec++;

                                #region Zprávy na "Livelog"
                                //Zvednu hodnotu progressBaru
                                callaza_a_iIncrementCount++;
                                callaza_l_lProgressValue = callaza_a_iIncrementCount;

                                #region Spuštění eventu
                                // The message argument still holds the summary built for the
                                // previous table, or an empty string for the first table.
                                CALLAZA_InsertingEventArgs callaza_l_CallazaArgs = new CALLAZA_InsertingEventArgs(callaza_l_lProgressMax, callaza_l_lProgressValue, callaza_l_sTableName, callaza_l_sMessage, callaza_l_lSumaTableRecord, callaza_l_lIncrementRec);
                                this.CALLAZA_m_OnInserting(callaza_l_CallazaArgs);
                                #endregion

                                #endregion
                            }
                        }
                        #region Zprávy do logu
                        if (this.callaza_i_bStorno == false)
                        {
                            // Summary line with the number of rows inserted and the GenOK text.
                            callaza_l_sMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_l_sTableName + " : " + callaza_l_lIncrementRec.ToString() + this.callaza_i_sDistance + this.callaza_i_sGenOK, callaza_i_sDistance);

                            // When the run is not "MAIN", the table's Version from SubCodeList is
                            // passed to UpdateVCLS together with the add-on code, and only after
                            // the table finished without cancellation.
                            if ((bool)callaza_a_htTemp["MAIN"] == false)
                            {

                                foundSubCLRows = callaza_l_dtSubCodeList.Select("SboTable='" + callaza_l_dtTable.TableName + "'");

                                if (foundSubCLRows != null && foundSubCLRows.Length > 0)
                                {
                                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_UpdateVCLS(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_l_dtTable.TableName, foundSubCLRows[0]["Version"].ToString());
                                }

                            }
                        }
                        else
                        {
                            // A cancelled table gets the GenChyba text with the count reached so
                            // far, and no version is recorded for it.
                            callaza_l_sMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_l_sTableName + " : " + callaza_l_lIncrementRec.ToString() + this.callaza_i_sDistance + this.callaza_i_sGenChyba, callaza_i_sDistance);
                        }

                        #endregion

                    }
                    catch
                    {
                        callaza_l_sMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth, callaza_l_sTableName + " : " + callaza_l_lIncrementRec.ToString() + this.callaza_i_sDistance + this.callaza_i_sGenChyba, callaza_i_sDistance);
                    }
                }//Konec foreach
                if (this.callaza_i_bStorno == false)
                {
                    callaza_l_bResult = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Releases the DataSupply left over from the last table that used an existence
                // check.
                if (callaza_l_clsDataSupply != null)
                {
                    callaza_l_clsDataSupply.Dispose();
                }

            }
            return callaza_l_bResult;

        }

        /// <summary>
        /// Raises the event only when a handler is subscribed; handlers run synchronously before
        /// the next row is processed.
        /// </summary>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            if (this.callaza_Inserting != null)
            {
                this.callaza_Inserting(this, callaza_EventArgs);
            }
        }

        /// <summary>
        /// Same pattern for deletion; handlers run before the next table's DELETE.
        /// </summary>
        private void CALLAZA_m_OnDeleting(CALLAZA_DeletingEventArgs callaza_EventArgs)
        {
            if (this.callaza_Deleting != null)
            {
                this.callaza_Deleting(this, callaza_EventArgs);
            }
        }

        /// <summary>
        /// Produces a SQL Server CONVERT expression with style 120, which reads the 'yyyy-MM-dd
        /// HH:mm:ss' text, so the time of day is kept.
        /// </summary>
        private String CALLAZA_m_ConvertToSqlDateTime(DateTime callaza_a_dtDateTime)
        {
            String callaza_l_sResult = callaza_a_dtDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            callaza_l_sResult = "CONVERT(DATETIME,'" + callaza_l_sResult + "',120)";

            return callaza_l_sResult;
        }

        /// <summary>
        /// Style 112 reads the compact 'yyyyMMdd' text; the time part is dropped, and this is the
        /// converter that inserted DateTime values use.
        /// </summary>
        private String CALLAZA_m_ConvertToSqlDate(DateTime callaza_a_dtDateTime)
        {
            String callaza_l_sResult = callaza_a_dtDateTime.ToString("yyyyMMdd");
            callaza_l_sResult = "CONVERT(DATETIME,'" + callaza_l_sResult + "',112)";

            return callaza_l_sResult;
        }

        private String CALLAZA_m_GetSqlInsertHeader(DataTable callaza_a_dtCodeList)
        {
            String callaza_l_sResult = "";
            try
            {
                #region Hlavičkový zápis
                string tablename = callaza_a_dtCodeList.TableName;
                CALLAZA_m_GetValidTableName(ref tablename);

                callaza_l_sResult = "INSERT INTO \"@" + tablename + "\" (";

                foreach (DataColumn callaza_l_dcCodeList in callaza_a_dtCodeList.Columns)
                {
                    // The last column, found by comparing its index with Count - 1, closes the
                    // list with a parenthesis instead of a comma.
                    if (callaza_a_dtCodeList.Columns.IndexOf(callaza_l_dcCodeList.ColumnName) < callaza_a_dtCodeList.Columns.Count - 1)
                    {
                        callaza_l_sResult = callaza_l_sResult + " \"" + callaza_l_dcCodeList.ColumnName + "\"" + ",";
                    }
                    else
                    {
                        callaza_l_sResult = callaza_l_sResult + " \"" + callaza_l_dcCodeList.ColumnName + "\"" + ")";
                    }
                }


                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return callaza_l_sResult;
        }

        /// <summary>
        /// Appends each column's formatted value, separator included, after " VALUES (" so the last
        /// value closes the statement.
        /// </summary>
        private String CALLAZA_m_GetSqlInsertValues(DataRow callaza_a_drCodeList)
        {
            String callaza_l_sResult = " VALUES (";

            try
            {
                #region Vkládání dat do hlavičky
                foreach (DataColumn callaza_l_dcCodeList in callaza_a_drCodeList.Table.Columns)
                {
                    callaza_l_sResult += this.CALLAZA_m_GetValueFromColumn(callaza_a_drCodeList, callaza_l_dcCodeList);
                }
                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return callaza_l_sResult;
        }

        /// <summary>
        /// Returns one value of the VALUES list with its leading space and trailing comma or
        /// closing parenthesis; null becomes the SQL keyword null.
        /// </summary>
        private String CALLAZA_m_GetValueFromColumn(DataRow callaza_a_drCodeList, DataColumn callaza_a_dcCodeList)
        {
            String callaza_l_sResult = "";

            try
            {

                // Decimal.ToString follows the current culture, so this call runs before any
                // number is formatted.
                callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

                if (callaza_a_drCodeList[callaza_a_dcCodeList.ColumnName] != System.DBNull.Value)
                {
                    // Only String, Int32, Decimal and DateTime columns produce text; a non-null
                    // value of another type gives an empty result.
                    if (callaza_a_dcCodeList.DataType == Type.GetType("System.String"))
                    {
                        callaza_l_sResult = callaza_a_drCodeList[callaza_a_dcCodeList.ColumnName].ToString();

                        if (callaza_l_sResult.IndexOf("'") != -1)
                        {
                            // Doubling each apostrophe keeps the value inside its N'...' literal,
                            // so O'Neil is written as O''Neil.
                            callaza_l_sResult = callaza_l_sResult.Replace("'", "''");
                        }
                    }

                    if (callaza_a_dcCodeList.DataType == Type.GetType("System.Int32") || callaza_a_dcCodeList.DataType == Type.GetType("System.Decimal"))
                    {
                        callaza_l_sResult = callaza_a_drCodeList[callaza_a_dcCodeList.ColumnName].ToString();
                    }

                    if (callaza_a_dcCodeList.DataType == Type.GetType("System.DateTime"))
                    {
                        DateTime callaza_l_dtDatum = (DateTime)callaza_a_drCodeList[callaza_a_dcCodeList.ColumnName];
                        // Dates go through the style 112 form, so any time of day in the value is
                        // lost.
                        callaza_l_sResult = this.CALLAZA_m_ConvertToSqlDate(callaza_l_dtDatum);
                    }



                    // Column position decides the suffix: a comma for every column but the last
                    // and a closing parenthesis for the last; a Decimal 12.5 in the last column
                    // becomes " 12.5)".
                    if (callaza_a_drCodeList.Table.Columns.IndexOf(callaza_a_dcCodeList.ColumnName) < callaza_a_drCodeList.Table.Columns.Count - 1)
                    {
                        if (callaza_a_dcCodeList.DataType == Type.GetType("System.String"))
                        {
                            callaza_l_sResult = " N'" + callaza_l_sResult + "',";
                        }

                        if (callaza_a_dcCodeList.DataType == Type.GetType("System.Int32") || callaza_a_dcCodeList.DataType == Type.GetType("System.Decimal"))
                        {
                            callaza_l_sResult = " " + callaza_l_sResult + ",";
                        }

                        if (callaza_a_dcCodeList.DataType == Type.GetType("System.DateTime"))
                        {
                            callaza_l_sResult = " " + callaza_l_sResult + ",";
                        }
                    }
                    else
                    {
                        if (callaza_a_dcCodeList.DataType == Type.GetType("System.String"))
                        {
                            callaza_l_sResult = " N'" + callaza_l_sResult + "')";
                        }


                        if (callaza_a_dcCodeList.DataType == Type.GetType("System.Int32") || callaza_a_dcCodeList.DataType == Type.GetType("System.Decimal"))
                        {
                            callaza_l_sResult = " " + callaza_l_sResult + ")";
                        }

                        if (callaza_a_dcCodeList.DataType == Type.GetType("System.DateTime"))
                        {
                            callaza_l_sResult = " " + callaza_l_sResult + ")";
                        }
                    }
                }
                else
                {
                    if (callaza_a_drCodeList.Table.Columns.IndexOf(callaza_a_dcCodeList.ColumnName) < callaza_a_drCodeList.Table.Columns.Count - 1)
                    {
                        callaza_l_sResult = " null" + ",";
                    }
                    else
                    {
                        callaza_l_sResult = " null" + ")";
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return callaza_l_sResult;
        }

        /// <summary>
        /// Deletes every row of the trimmed table, with no filter.
        /// </summary>
        private String CALLAZA_m_GetSqlDeleteCommand(DataTable callaza_a_dtCodeList)
        {
            String callaza_l_sResult = "";

            try
            {
                string callaza_l_sTableName = callaza_a_dtCodeList.TableName;
                CALLAZA_m_GetValidTableName(ref callaza_l_sTableName);

                callaza_l_sResult = "DELETE FROM \"@" + callaza_l_sTableName + "\" ";
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return callaza_l_sResult;
        }

        /// <summary>
        /// Zjistí, zdali je ve sloupcích callaza_a_sUserFieldName, a podle toho vygeneruje DELETE buď jen pro řádky s danou hodnotou, nebo pro celou tabulku
        /// </summary>
        /// <param name="callaza_a_dtCodeList"></param>
        /// <param name="callaza_a_sUserFieldName"></param>
        /// <param name="callaza_a_sOnlyWithFlag"></param>
        /// <returns></returns>
        private String CALLAZA_m_GetSqlDeleteCommand(DataTable callaza_a_dtCodeList, String callaza_a_sUserFieldName, String callaza_a_sOnlyWithFlag)
        {
            String callaza_l_sResult = "";

            try
            {
                string callaza_l_sTableName = callaza_a_dtCodeList.TableName;
                CALLAZA_m_GetValidTableName(ref callaza_l_sTableName);

                // Filters by the user field only when the code-list table has that column;
                // otherwise the whole table is cleared. For example, field "U_X" and flag "A" give
                // DELETE FROM "@T" WHERE "U_X" = N'A', and a null flag matches an empty string.
                if (callaza_a_dtCodeList.Columns.Contains(callaza_a_sUserFieldName))
                {
                    callaza_l_sResult = "DELETE FROM \"@" + callaza_l_sTableName + "\"" + " WHERE " + " \"" + callaza_a_sUserFieldName + "\"" + " = N'" + (callaza_a_sOnlyWithFlag ?? "").Replace("'", "''") + "'";
                }
                else
                {
                    callaza_l_sResult = "DELETE FROM \"@" + callaza_l_sTableName + "\"";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return callaza_l_sResult;
        }

        private string CALLAZA_m_GetSqlSelectCommand(DataTable callaza_a_dtCodeList, String callaza_a_sUserFieldName, String callaza_a_sOnlyWithFlag)
        {
            String callaza_l_sResult = "";

            try
            {
                string callaza_l_sTableName = callaza_a_dtCodeList.TableName;
                CALLAZA_m_GetValidTableName(ref callaza_l_sTableName);
                string callaza_l_sColumnName = CALLAZA_m_GetValidColumnName(callaza_l_sTableName);

                callaza_l_sResult = "SELECT \"" + callaza_l_sColumnName + "\" FROM \"@" + callaza_l_sTableName + "\" WHERE \"" + callaza_a_sUserFieldName + "\"='" + (callaza_a_sOnlyWithFlag ?? "").Replace("'", "''") + "'";

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return callaza_l_sResult;
        }

        /// <summary>
        /// Vrátí maximální hodnotu pro Progress bar podle počtu záznamů nebo tabulek na zpracování
        /// </summary>
        /// <param name="callaza_a_dsCodeList"></param>
        /// <param name="callaza_a_alTablesToProcessing">Hodnoty tabulek na zpracování totiž nemusejí odpovídat hodnotám v callaza_a_dsCodeList</param>
        /// <param name="callaza_a_SqlOperation"></param>
        /// <returns></returns>
        private long CALLAZA_m_GetProgressMaxValue(DataSet callaza_a_dsCodeList, ArrayList callaza_a_alTablesToProcessing, callaza_EnumSqlOperation callaza_a_SqlOperation)
        {
            // Sums the progress maximum over application tables that are also in the list: rows
            // for Insert, tables for Delete. Two listed tables with 100 and 40 rows give 140 for
            // Insert and 2 for Delete.
            long vratit = 0;

            foreach (DataTable callaza_l_dtTable in callaza_a_dsCodeList.Tables)
            {
                //Tabulky, které nepatři do vkládání nepočítát
                if (callaza_l_dtTable.TableName.IndexOf(callaza_i_sPrefixNamespace) == -1 && !(callaza_i_sPrefixNamespace2 != "" ? !(callaza_l_dtTable.TableName.IndexOf(callaza_i_sPrefixNamespace2) == -1) : false))
                    continue;

                if (callaza_a_alTablesToProcessing.Contains(callaza_l_dtTable.TableName))
                {
                    if (callaza_a_SqlOperation == callaza_EnumSqlOperation.Insert)
                    {
                        vratit += callaza_l_dtTable.Rows.Count;
                    }
                    else if (callaza_a_SqlOperation == callaza_EnumSqlOperation.Delete)
                    {
                        vratit++;
                    }

                }
            }



            return vratit;
        }

        /// <summary>
        /// Compares the code-list row's key value, as text, with that key column in every loaded
        /// database row and stops at the first match. With no loaded rows it returns false.
        /// </summary>
        private bool CALLAZA_m_ExistRecord(ref CALLAZA_DataSupply callaza_a_clsDataSupply, DataTable callaza_a_dtCodeList, DataRow callaza_a_drCodeList)
        {
            bool callaza_l_odpoved = false;

            if (callaza_a_clsDataSupply.CALLAZA_p_Rows.Count > 0)
            {
                string callaza_l_sValidTableName = callaza_a_dtCodeList.TableName;
                CALLAZA_m_GetValidTableName(ref callaza_l_sValidTableName);
                String callaza_l_sKeyCode = CALLAZA_m_GetValidColumnName(callaza_l_sValidTableName);

                foreach (CALLAZA_Row callaza_l_row in callaza_a_clsDataSupply.CALLAZA_p_Rows)
                {
                    string callaza_l_svalue1 = callaza_l_row.CALLAZA_p_Columns[callaza_l_sKeyCode].CALLAZA_p_Value;

                    // If the code-list table has no such key column this is null; the exception
                    // that follows ends that table's inserts in the caller's per-table catch.
                    DataColumn callaza_l_dcColumn = callaza_a_drCodeList.Table.Columns[callaza_l_sKeyCode];
                    string callaza_l_svalue2 = callaza_a_drCodeList[callaza_l_dcColumn.ColumnName].ToString();

                    if (callaza_l_svalue1 == callaza_l_svalue2)
                    {
                        callaza_l_odpoved = true;
                        return callaza_l_odpoved;
                    }
                }
            }
            return callaza_l_odpoved;
        }

        /// <summary>
        /// Ořízne z názvu tabulky příponu za posledním podtržítkem, pokud název obsahuje prefix aplikace
        /// </summary>
        /// <param name="callaza_a_sTableName"></param>
        private void CALLAZA_m_GetValidTableName(ref string callaza_a_sTableName)
        {
            try
            {
                // The name is cut at its last underscore when that underscore lies past the start
                // of a contained prefix; with prefix "AB", "AB_CITY_2" becomes "AB_CITY", and
                // "ABCITY" has no underscore and stays unchanged.
                int indexof = callaza_a_sTableName.LastIndexOf("_");

                if (callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace) != -1)
                {
                    if (indexof > callaza_i_sPrefixNamespace.Length - 1)
                        callaza_a_sTableName = callaza_a_sTableName.Substring(0, indexof);
                }
                else if (callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace2) != -1)
                {
                    if (indexof > callaza_i_sPrefixNamespace2.Length - 1)
                        callaza_a_sTableName = callaza_a_sTableName.Substring(0, indexof);
                }
            }
            catch (Exception ex)
            {
                throw ex; ;
            }
        }

        /// <summary>
        /// Builds "U_" + prefix + the text after the prefix and one more character; this assumes
        /// the name starts with the prefix followed by one separator, so "AB_CITY" gives
        /// "U_ABCITY". A name containing neither prefix gives an empty string.
        /// </summary>
        private string CALLAZA_m_GetValidColumnName(string callaza_a_sTableName)
        {
            string odpoved = "";
            try
            {
                if (callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace) != -1)
                {
                    odpoved = "U_" + callaza_i_sPrefixNamespace + callaza_a_sTableName.Substring(callaza_i_sPrefixNamespace.Length + 1);
                }
                else if (callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace2) != -1)
                {
                    odpoved = "U_" + callaza_i_sPrefixNamespace2 + callaza_a_sTableName.Substring(callaza_i_sPrefixNamespace2.Length + 1);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return odpoved;
        }
        #endregion
    }
}

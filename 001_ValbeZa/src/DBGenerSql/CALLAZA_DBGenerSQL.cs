/*
 * Creates or updates a company's database structure through SAPbobsCOM: user tables and their
 * fields, SQL procedures, scalar functions, indexes and views, and user-defined objects. Each kind
 * comes from a DataSet that the caller puts in a Hashtable under COMPANY_DS, SP_DS or OB_DS. Each
 * public DBGener method opens a log section, forces a garbage collection and calls the private
 * creators in a fixed order. It turns a thrown exception into a logged message box and a false
 * result. Every creator walks its rows, stops when the Storno flag is set, and raises the
 * Inserting event with a counter shared through a ref parameter. Message texts, width and the
 * Storno flag are set through write-only properties before or between calls.
 */
using SAPbobsCOM;
using System;
using System.Collections;
using System.Data;
using System.IO;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.UpgradeLog;
using CALLAZA.Base.DataSupply;

namespace CALLAZA.Base.DBGenerSql
{
    /// <summary>
    /// Třída se nachází v rámci DBGenerSql.DLL, na kterou se odkazují další projekty
    /// DBGenerSql.DLL je aktualizovaný základním SW pro zakládání nových tabulek, polí, objektů, uložených procedur apod.
    /// Z aktuálního systému se volá metoda CALLAZA_m_Create_Structure, v jejímž závěru se vyvolá tato "DBGenerSQL.DLL"
    /// </summary>
    public class CALLAZA_DBGenerSQL
    {
        /// <summary>
        /// Add-on context used throughout. It supplies the two prefix namespaces, the language and
        /// CLCreate suffixes that pick column names, the CALLAZA_p_Bussiness helper that runs every
        /// direct SQL command, and CALLAZA_p_SboApplication for message boxes.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Company connection. Every UserTablesMD, UserFieldsMD and UserObjectsMD instance and the
        /// UserTables collection come from it. Objects taken through GetBusinessObject are released
        /// with Marshal.ReleaseComObject, either in a finally block or just before they are
        /// replaced.
        /// </summary>
        private Company callaza_i_sboCompany;
        /// <summary>
        /// Written only through CALLAZA_p_Storno. Every row loop reads it before each row and
        /// breaks with a false result. Each public entry point reads it once more at its end to
        /// report the stop.
        /// </summary>
        private bool callaza_i_bStorno;
        /// <summary>
        /// Width passed to CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage for every status line. It
        /// stays 0 until CALLAZA_p_ProcessMessageWidth is set.
        /// </summary>
        private int callaza_i_iProcessMessageWidth;
        /// <summary>
        /// Log writer shared with the caller. Start entries, status lines and error entries of
        /// every step are passed to it.
        /// </summary>
        private StreamWriter callaza_i_swLog;

        /// <summary>
        /// Raised once for each processed table row, field, SQL object or user object. It carries
        /// the fixed maximum, the running counter, the object name and the formatted status, which
        /// is enough for a caller to drive a progress display.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;

        /// <summary>
        /// Names are matched against this prefix with IndexOf, so the prefix may stand anywhere in
        /// a name, not only at its start. An empty value matches every name, because IndexOf of an
        /// empty string returns 0.
        /// </summary>
        private string callaza_i_sPrefixNamespace = "";
        /// <summary>
        /// Optional second prefix. Every test first checks that it is not empty; without that check
        /// an unset value would match every name through IndexOf.
        /// </summary>
        private string callaza_i_sPrefixNamespace2 = "";
        /// <summary>
        /// Separator placed between an object name and its status text in every progress line, e.g.
        /// table name, then this separator, then the GenOK text.
        /// </summary>
        private string callaza_i_sDistance = "\t..... ";
        /// <summary>
        /// Exist text. It is used when a table or field already matches the request, when a name
        /// has neither prefix and is left alone, and after a user object was updated or its SRF
        /// written. Until CALLAZA_p_Exist is set it is empty, so such lines end in the separator.
        /// </summary>
        private string callaza_i_sExist = "";
        /// <summary>
        /// GenOK text. It is used for a newly added table or field, for any procedure, function,
        /// index or view whose script ran without an exception, and for a newly added user object
        /// without a form SRF.
        /// </summary>
        private string callaza_i_sGenOK = "";
        /// <summary>
        /// ModOK text. It is used for a table whose description was updated and for a field whose
        /// Update returned 0.
        /// </summary>
        private string callaza_i_sModOK = "";
        /// <summary>
        /// NotModOK text. It is used only for a field whose requested size is smaller than its
        /// stored EditSize; in that case nothing on the field is written.
        /// </summary>
        private string callaza_i_sNotModOK = "";
        /// <summary>
        /// GenChyba text. It is used for a failed Add or Update, for a SQL object whose creation
        /// threw, and for a failed form SRF write.
        /// </summary>
        private string callaza_i_sGenChyba = "";
        /// <summary>
        /// GenStorno text. The public entry points log it and show it in a message box when the
        /// Storno flag is set at their end.
        /// </summary>
        private string callaza_i_sGenStorno = "";

        #region === PŘÍSTUPOVÉ METODY ===

        /// <summary>
        /// Konstruktor třídy
        /// </summary>
        /// <param name="callaza_a_clsAddOn">odkaz na aktuální addon</param>
        /// <param name="callaza_a_sboCompany">odkaz na aktuální system</param>
        /// <param name="callaza_a_swLog">odkaz na soubor s logem aktuálního addonu</param>
        public CALLAZA_DBGenerSQL(CALLAZA_AddOn callaza_a_clsAddOn, Company callaza_a_sboCompany, ref StreamWriter callaza_a_swLog)
        {
            //Inicializace
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The company reference is stored as passed; all metadata objects of later calls are
            // requested from it.
            callaza_i_sboCompany = callaza_a_sboCompany;
            // The ref parameter is read once: the field keeps the StreamWriter that the caller's
            // variable held at construction. A later reassignment of that variable is not seen
            // here.
            callaza_i_swLog = callaza_a_swLog;
            // Both prefixes are copied once here. A later change on the add-on does not reach this
            // instance, so a new prefix needs a new instance.
            callaza_i_sPrefixNamespace = callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace;
            callaza_i_sPrefixNamespace2 = callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2;
        }

        /// <summary>
        /// Přístupová metoda pro nastavení storna
        /// </summary>
        public bool CALLAZA_p_Storno
        {
            // The row loops read the flag synchronously between rows. A handler of
            // callaza_Inserting can therefore set it to true, and processing stops before the next
            // row, with the entry point returning false.
            set { callaza_i_bStorno = value; }
        }

        /// <summary>
        /// Přístupová metoda pro nastavení šířky zpracovávané zprávy
        /// </summary>
        public int CALLAZA_p_ProcessMessageWidth
        {
            // Passed unchanged to every AlignMessage call; set it before the first DBGener call
            // for aligned output.
            set { callaza_i_iProcessMessageWidth = value; }
        }

        /// <summary>
        /// Přístupová metoda pro nastavení zprávy existuje
        /// </summary>
        public string CALLAZA_p_Exist
        {
            set { callaza_i_sExist = value; }
        }

        /// <summary>
        /// Přístupová metoda pro nastavení zprávy OK
        /// </summary>
        public string CALLAZA_p_GenOK
        {
            set { callaza_i_sGenOK = value; }
        }

        /// <summary>
        /// Přístupová metoda pro nastavení zprávy modifikace OK
        /// </summary>
        public string CALLAZA_p_ModOK
        {
            set { callaza_i_sModOK = value; }
        }

        /// <summary>
        /// Přístupová metoda pro nastavení zprávy mazání OK
        /// </summary>
        public string CALLAZA_p_NotModOK
        {
            set { callaza_i_sNotModOK = value; }
        }

        /// <summary>
        /// Přístupová metoda pro nastavení zprávy chyby
        /// </summary>
        public string CALLAZA_p_GenChyba
        {
            set { callaza_i_sGenChyba = value; }
        }

        /// <summary>
        /// Přístupová metoda pro nastavení zprávy storna
        /// </summary>
        public string CALLAZA_p_GenStorno
        {
            set { callaza_i_sGenStorno = value; }
        }

        #endregion

        #region === PŘÍSTUPOVÉ METODY ===

        #region Datasety

        /// <summary>
        /// Vytvoření/aktualizace datové struktury firmy (uživatelské tabulky a pole)
        /// </summary>
        /// <param name="callaza_a_htTemp">sada parametrů pro danou aktualizační akci - přeposílá se z class Structure</param>
        /// <param name="callaza_a_iMaxCounter">celkový počet zakládaných objektů</param>
        /// <param name="callaza_a_iIncrementCount">jednotlivé zakládané objekty</param>
        /// <returns>TRUE - v případě úspěšného ukončení; FALSE - v případě neúspěšného ukončení</returns>
        public bool CALLAZA_m_DBGenerCompany(Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            // Starts true. A failed table step, a failed field step, the Storno flag or any
            // exception switches it to false, and nothing sets it back to true.
            bool callaza_l_bReturn = true;
            try
            {
                // The DataSet for tables and fields is taken from the COMPANY_DS key. A missing
                // key yields null. Its first use inside CALLAZA_m_CreateUserTables then throws,
                // and the exception reaches the catch below wrapped with that method's name.
                DataSet callaza_l_dsClassDataset = (DataSet)callaza_a_htTemp["COMPANY_DS"];

                // Opens a log section labelled DATABASE and passes the whole parameter set to
                // CALLAZA_m_StartLog.
                CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_htTemp, "DATABASE");

                // Forces a full collection and waits for pending finalizers. Wrappers of COM
                // objects that are no longer referenced are thus finalized before new metadata
                // objects are requested from the company.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                // Tables come first, and fields run only when the table step returned true. The
                // field step walks the same Table rows and reads each prefixed table through
                // UserTables.Item, which needs that table to exist. One failed table row therefore
                // skips every field of every table.
                if (CALLAZA_m_CreateUserTables(callaza_l_dsClassDataset, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount))
                {
                    if (!CALLAZA_m_CreateUserFields(callaza_l_dsClassDataset, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount))
                    {
                        callaza_l_bReturn = false;
                    }
                }
                else
                {
                    callaza_l_bReturn = false;
                }

                // Checked after the steps. Even when both loops ran to their end, a Storno set by
                // the last progress handler turns the result false and is logged and shown here
                // once. The loops themselves break without a message.
                if (callaza_i_bStorno)
                {
                    callaza_l_bReturn = false;
                    CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_sGenStorno);
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sGenStorno, 1, "", "", "");
                }
            }
            catch (Exception callaza_a_exError)
            {
                callaza_l_bReturn = false;
                CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_exError.Message);
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_exError.Message, 1, "", "", "");
            }
            return callaza_l_bReturn;
        }

        /// <summary>
        /// Vytvoření/aktualizace datové struktury firmy (uložené procedury, funkce, indexy, pohledy)
        /// </summary>
        /// <param name="callaza_a_htTemp">sada parametrů pro danou aktualizační akci - přeposílá se z class Structure</param>
        /// <param name="callaza_a_iMaxCounter">celkový počet zakládaných objektů</param>
        /// <param name="callaza_a_iIncrementCount">jednotlivé zakládané objekty</param>
        /// <param name="callaza_a_sErrorMessage">chybová zpráva v případě neúspěšného ukončení aktualizace</param>
        /// <returns>TRUE - v případě úspěšného ukončení; FALSE - v případě neúspěšného ukončení</returns>
        public bool CALLAZA_m_DBGenerStoredProcedures(Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount,
        out string callaza_a_sErrorMessage)
        {
            // Cleared first, so an exception outside the creators, such as a missing SP_DS entry,
            // ends with an empty message. Each creator called below overwrites it through its own
            // out parameter.
            callaza_a_sErrorMessage = "";

            bool callaza_l_bReturn = true;
            try
            {
                // The DataSet for SQL objects is taken from the SP_DS key. Each of its four
                // tables, function, procedure, index and view, is optional; a missing table skips
                // that kind without any event.
                DataSet callaza_l_dsClassDataset = (DataSet)callaza_a_htTemp["SP_DS"];

                // One log section, labelled STORED PROCEDURES, covers all four kinds of SQL
                // objects.
                CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_htTemp, "STORED PROCEDURES");

                GC.Collect();
                GC.WaitForPendingFinalizers();

                // Order is functions, procedures, indexes, views. Every kind is attempted even
                // after an earlier kind failed, because these four creators catch their own
                // exceptions and only return false.
                if (callaza_l_dsClassDataset.Tables.Contains("function"))
                {
                    if (!CALLAZA_m_CreateFunctions(callaza_l_dsClassDataset, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount, out callaza_a_sErrorMessage))
                    {
                        callaza_l_bReturn = false;
                    }
                }

                if (callaza_l_dsClassDataset.Tables.Contains("procedure"))
                {
                    if (!CALLAZA_m_CreateStoredProcedures(callaza_l_dsClassDataset, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount,
                    out callaza_a_sErrorMessage))
                    {
                        callaza_l_bReturn = false;
                    }
                }

                if (callaza_l_dsClassDataset.Tables.Contains("index"))
                {
                    if (!CALLAZA_m_CreateIndexes(callaza_l_dsClassDataset, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount,
                    out callaza_a_sErrorMessage))
                    {
                        callaza_l_bReturn = false;
                    }
                }

                if (callaza_l_dsClassDataset.Tables.Contains("view"))
                {
                    if (!CALLAZA_m_CreateViews(callaza_l_dsClassDataset, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount,
                    out callaza_a_sErrorMessage))
                    {
                        callaza_l_bReturn = false;
                    }
                }

                // Storno is reported here once, after all kinds ran or broke off; the result is
                // false even if every object succeeded.
                if (callaza_i_bStorno)
                {
                    callaza_l_bReturn = false;
                    CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_sGenStorno);
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sGenStorno, 1, "", "", "");
                }
            }
            catch (Exception callaza_a_exError)
            {
                // Only failures outside the four creators reach this catch, since each creator
                // handles its own. The out message is not changed here.
                callaza_l_bReturn = false;
                CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_exError.Message);
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_exError.Message, 1, "", "", "");
            }
            return callaza_l_bReturn;
        }

        /// <summary>
        /// Vytvoření/aktualizace datové struktury firmy (uživatelské objekty)
        /// </summary>
        /// <param name="callaza_a_htTemp">sada parametrů pro danou aktualizační akci - přeposílá se z class Structure</param>
        /// <param name="callaza_a_iMaxCounter">celkový počet zakládaných objektů</param>
        /// <param name="callaza_a_iIncrementCount">jednotlivé zakládané objekty</param>
        /// <returns>TRUE - v případě úspěšného ukončení; FALSE - v případě neúspěšného ukončení</returns>
        public bool CALLAZA_m_DBGenerObjects(Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            bool callaza_l_bReturn = true;
            try
            {
                // The DataSet for user objects is taken from the OB_DS key. The creator reads its
                // Object table and the child relations named there.
                DataSet callaza_l_dsClassDataset = (DataSet)callaza_a_htTemp["OB_DS"];

                // Log section labelled USER-DEFINED OBJECTS.
                CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_htTemp, "USER-DEFINED OBJECTS");

                // Same forced collection as in the other entry points, before UserObjectsMD
                // instances are requested.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                // Any exception from CALLAZA_m_CreateUserObjects ends the whole object run and is
                // reported by the catch below. A failed int.Parse of a menu or column number is
                // one such exception.
                if (!CALLAZA_m_CreateUserObjects(callaza_l_dsClassDataset, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount))
                {
                    callaza_l_bReturn = false;
                }
                // A Storno set during the last object's progress event is still reported here and
                // makes the result false.
                if (callaza_i_bStorno)
                {
                    callaza_l_bReturn = false;
                    CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_sGenStorno);
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sGenStorno, 1, "", "", "");
                }
            }
            catch (Exception callaza_a_exError)
            {
                callaza_l_bReturn = false;
                CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_exError.Message);
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_exError.Message, 1, "", "", "");
            }
            return callaza_l_bReturn;
        }

        #endregion

        #region Tabulky a pole

        /// <summary>
        /// Metoda, která zakládá/aktualizuje uživatelské tabulky
        /// </summary>
        /// <param name="callaza_a_dsClassDataset">datová struktura s nově založenými nebo aktualizovanými položkami aktualizované aplikace</param>        
        /// <param name="callaza_a_iMaxCounter">celkový počet zakládaných objektů</param>
        /// <param name="callaza_a_iIncrementCount">jednotlivé zakládané objekty</param>
        /// <returns>TRUE - v případě úspěšného založení/aktualizace uživatelských tabulek; FALSE - v případě neúspěšného založení/aktualizace uživatelských tabulek</returns>
        private bool CALLAZA_m_CreateUserTables(DataSet callaza_a_dsClassDataset, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            // Turns false on a failed Add or Update or on a Storno stop. Rows that only get an
            // Exist message leave it true.
            bool callaza_l_bReturn = true;
            DataRowCollection callaza_l_drcCollection = null;
            string callaza_l_sName = string.Empty;
            string callaza_l_sDescription = string.Empty;
            // Column name for the localized description, e.g. a suffix EN gives DescriptionEN.
            // When the Table rows have no such column, the plain Description column is used.
            string callaza_l_sLng = "Description" + callaza_i_clsAddOn.CALLAZA_p_MessagesLng;
            // Column name for the per-row create switch. Only an existing column whose value is
            // NO, in any letter case, skips the row. A missing column, an empty value or any other
            // text lets the row be processed.
            string callaza_l_sCLCReq = "CLCreate" + callaza_i_clsAddOn.CALLAZA_p_CLCReq;
            bool callaza_l_bCreate = true;
            // Table type used when the row has no BoUTBTableType column.
            string callaza_l_sBoUTBTableType = "bott_NoObject";
            string callaza_l_sBoUTBTableTypeIn = string.Empty;
            UserTablesMD callaza_l_sboUserTablesMD = null;

            // Return code of Add or Update; 0 means success and any other value means failure.
            int callaza_1_iAddTable = 0;
            // Copies kept as long for CALLAZA_InsertingEventArgs. The maximum stays fixed for the
            // whole call, while the value follows the shared counter.
            long callaza_1_iMaximum = callaza_a_iMaxCounter;
            long callaza_1_iValue = callaza_a_iIncrementCount;

            string callaza_l_sInsertingCurrentPrompt = "";
            string callaza_l_sInsertingCurrentMessage = "";

            try
            {
                // One UserTablesMD instance serves every row. GetByKey loads an existing table
                // into it; otherwise its properties are filled for Add. It is released in the
                // finally block.
                callaza_l_sboUserTablesMD = (UserTablesMD)callaza_i_sboCompany.GetBusinessObject(BoObjectTypes.oUserTables);
                // Reads the rows of the table named Table. A DataSet without it fails here, and
                // the exception is rethrown with this method's name.
                callaza_l_drcCollection = callaza_a_dsClassDataset.Tables["Table"].Rows;

                foreach (DataRow callaza_l_drcRow in callaza_l_drcCollection)
                {
                    // Checked before each row, so a Storno set by the previous row's progress
                    // handler stops the loop here.
                    if (callaza_i_bStorno)
                    {
                        callaza_l_bReturn = false;
                        break;
                    }
                    // Reset for every row, because the variable lives outside the loop and still
                    // holds the previous row's decision.
                    callaza_l_bCreate = true;
                    if (callaza_l_drcRow.Table.Columns.Contains(callaza_l_sCLCReq))
                    {
                        if (callaza_l_drcRow[callaza_l_sCLCReq].ToString().ToUpper() == "NO")
                        {
                            callaza_l_bCreate = false;
                        }
                    }
                    // Skipped rows neither touch the company nor raise an event, so they do not
                    // advance the counter. A progress maximum that counted them is then not
                    // reached.
                    if (callaza_l_bCreate)
                    {
                        // The name serves both as the GetByKey key and as the new TableName. It is
                        // used without trimming.
                        callaza_l_sName = callaza_l_drcRow["Name"].ToString();
                        if (callaza_l_drcRow.Table.Columns.Contains(callaza_l_sLng))
                        {
                            callaza_l_sDescription = callaza_l_drcRow[callaza_l_sLng].ToString();
                        }
                        else
                        {
                            callaza_l_sDescription = callaza_l_drcRow["Description"].ToString();
                        }

                        // Reset to bott_NoObject for each row, so one row's BoUTBTableType does
                        // not carry over to the next row.
                        callaza_l_sBoUTBTableTypeIn = callaza_l_sBoUTBTableType;
                        if (callaza_l_drcRow.Table.Columns.Contains("BoUTBTableType"))
                        {
                            callaza_l_sBoUTBTableTypeIn = callaza_l_drcRow["BoUTBTableType"].ToString();
                        }

                        callaza_l_sInsertingCurrentPrompt = callaza_l_sName;

                        // Only tables whose name contains one of the prefixes are created or
                        // updated. Any other name is reported with the Exist text and left alone.
                        if ((callaza_l_sName.IndexOf(callaza_i_sPrefixNamespace) != -1) || ((callaza_i_sPrefixNamespace2 != "") && (callaza_l_sName.IndexOf(callaza_i_sPrefixNamespace2) != -1)))
                        {
                            // A false GetByKey means no user table of that name exists yet, so the
                            // table is added with the row's name, description and type.
                            if (!(callaza_l_sboUserTablesMD.GetByKey(callaza_l_sName)))
                            {
                                callaza_l_sboUserTablesMD.TableName = callaza_l_sName;
                                callaza_l_sboUserTablesMD.TableDescription = callaza_l_sDescription;
                                // The type is applied only when the table is created. For an
                                // existing table only the description is compared and, if it
                                // differs, updated.
                                CALLAZA_m_SetBoUTBTableType(callaza_l_sboUserTablesMD, callaza_l_sBoUTBTableTypeIn);

                                callaza_1_iAddTable = callaza_l_sboUserTablesMD.Add();
                                if (callaza_1_iAddTable == 0)
                                {
                                    // Success line: name, separator and GenOK text, formatted
                                    // through AlignMessage with the configured width and the
                                    // separator as second argument.
                                    callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn,
                                    callaza_i_iProcessMessageWidth, callaza_l_sName
                                    + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
                                }
                                else
                                {
                                    // A failed Add marks the whole step as failed, but the loop
                                    // goes on with the next row. The label CreateUserTables is
                                    // passed to CALLAZA_m_ErrorWriteLog.
                                    callaza_l_bReturn = false;
                                    callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog,
                                    callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                                    callaza_l_sName + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
                                    CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, "CreateUserTables");
                                }
                            }
                            else if (callaza_l_sDescription != callaza_l_sboUserTablesMD.TableDescription)
                            {
                                callaza_l_sboUserTablesMD.TableDescription = callaza_l_sDescription;

                                callaza_1_iAddTable = callaza_l_sboUserTablesMD.Update();
                                if (callaza_1_iAddTable == 0)
                                {
                                    callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog,
                                    callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                                    callaza_l_sName + callaza_i_sDistance + callaza_i_sModOK, callaza_i_sDistance);
                                }
                                else
                                {
                                    // A failed Update is handled like a failed Add, but with the
                                    // label ModifyUserTables.
                                    callaza_l_bReturn = false;
                                    callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog,
                                    callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                                    callaza_l_sName + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
                                    CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, "ModifyUserTables");
                                }
                            }
                            else
                            {
                                // Existing table with the same description: nothing is written and
                                // the Exist text is reported.
                                callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                                callaza_l_sName + callaza_i_sDistance + callaza_i_sExist, callaza_i_sDistance);
                            }
                        }
                        else
                        {
                            // Name without either prefix: reported as existing without any call to
                            // the company.
                            callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                            callaza_l_sName + callaza_i_sDistance + callaza_i_sExist, callaza_i_sDistance);
                        }

                        // The shared counter advances once per processed row, whatever the
                        // outcome, and the event carries the status built above. The caller's
                        // variable changes too, because it is passed by ref.
                        callaza_a_iIncrementCount++;
                        callaza_1_iValue = callaza_a_iIncrementCount;
                        CALLAZA_InsertingEventArgs callaza_l_InsertingEventArgs = new CALLAZA_InsertingEventArgs(callaza_1_iMaximum, callaza_1_iValue,
                        callaza_l_sInsertingCurrentPrompt, callaza_l_sInsertingCurrentMessage);
                        CALLAZA_m_OnInserting(callaza_l_InsertingEventArgs);
                    }
                }
            }
            catch (Exception callaza_l_exError)
            {
                // An unexpected exception ends the loop, and the remaining rows are not processed.
                // The rethrown message starts with CreateUserTables ::, so the entry point's
                // message box shows where it came from.
                callaza_l_bReturn = false;
                CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, "CreateUserTables");
                throw new Exception("CreateUserTables :: " + callaza_l_exError.Message);
            }
            finally
            {
                // Runs on success, failure and exception alike. It releases the COM object at once
                // instead of leaving it to the garbage collector.
                if (callaza_l_sboUserTablesMD != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserTablesMD);
                    callaza_l_sboUserTablesMD = null;
                }
            }
            return callaza_l_bReturn;
        }

        /// <summary>
        /// Nastavuje typ uživatelské tabulky podle zadaného parametru
        /// </summary>
        /// <param name="callaza_a_sboUserTablesMD">instance uživatelské tabulky</param>
        /// <param name="callaza_a_sBoUTBTableType">zadaný typ uživatelské tabulky</param>
        private void CALLAZA_m_SetBoUTBTableType(UserTablesMD callaza_a_sboUserTablesMD, string callaza_a_sBoUTBTableType)
        {
            // Matching ignores case and surrounding spaces, e.g. ' bott_Document ' becomes
            // BOTT_DOCUMENT and selects bott_Document. An unknown value matches no case and leaves
            // TableType as it already is on the object.
            switch (callaza_a_sBoUTBTableType.ToUpper().Trim())
            {
                case "BOTT_NOOBJECT":
                    callaza_a_sboUserTablesMD.TableType = BoUTBTableType.bott_NoObject;
                    break;
                case "BOTT_DOCUMENT":
                    callaza_a_sboUserTablesMD.TableType = BoUTBTableType.bott_Document;
                    break;
                case "BOTT_DOCUMENTLINES":
                    callaza_a_sboUserTablesMD.TableType = BoUTBTableType.bott_DocumentLines;
                    break;
                case "BOTT_MASTERDATA":
                    callaza_a_sboUserTablesMD.TableType = BoUTBTableType.bott_MasterData;
                    break;
                case "BOTT_MASTERDATALINES":
                    callaza_a_sboUserTablesMD.TableType = BoUTBTableType.bott_MasterDataLines;
                    break;
            }
        }

        /// <summary>
        /// Metoda, která zakládá/aktualizuje uživatelská pole
        /// </summary>
        /// <param name="callaza_a_dsClassDataset">datová struktura s nově založenými nebo aktualizovanými položkami aktualizované aplikace</param>        
        /// <param name="callaza_a_iMaxCounter">celkový počet zakládaných objektů</param>
        /// <param name="callaza_a_iIncrementCount">jednotlivé zakládané objekty</param>
        /// <returns>TRUE - v případě úspěšného založení/aktualizace uživatelského pole; FALSE - v případě neúspěšného založení/aktualizace uživatelského pole</returns>
        private bool CALLAZA_m_CreateUserFields(DataSet callaza_a_dsClassDataset, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            // Turns false when any field fails to be created or updated, or on a Storno stop. The
            // loops go on after a failed field.
            bool callaza_l_bReturn = true;
            // Names of the fields already on the current table. The list is rebuilt for each table
            // row.
            ArrayList callaza_l_alExistingUserFields = null;
            DataRowCollection callaza_l_drcCollection = null;
            DataRow[] callaza_l_drcUDFChildRows = null;
            UserFieldsMD callaza_l_UserFieldsMD = null;
            // True until the first field of a table is reported. That field's line gets a leading
            // line break, which sets each table's fields apart in the output.
            bool callaza_l_bMessage;
            // Name of the DataRelation from Table rows to their field rows. GetChildRows throws
            // ArgumentException when the DataSet has no relation of that name.
            string callaza_l_sUDOTables = "Table_Column";
            string callaza_l_sTableName = string.Empty;
            string callaza_l_sUserFieldName = string.Empty;
            string callaza_l_sFieldName = string.Empty;
            string callaza_l_sDescription = string.Empty;
            string callaza_l_sLng = "Description" + callaza_i_clsAddOn.CALLAZA_p_MessagesLng;
            string callaza_l_sCLCReq = "CLCreate" + callaza_i_clsAddOn.CALLAZA_p_CLCReq;
            bool callaza_l_bCreate = true;

            long callaza_1_iMaximum = callaza_a_iMaxCounter;
            long callaza_1_iValue = callaza_a_iIncrementCount;

            string callaza_l_sInsertingCurrentPrompt = "";
            string callaza_l_sInsertingCurrentMessage = "";

            try
            {
                // Walks the same Table rows as CreateUserTables. A table row flagged NO there is
                // therefore also skipped here, together with all of its fields.
                callaza_l_drcCollection = callaza_a_dsClassDataset.Tables["Table"].Rows;
                foreach (DataRow callaza_l_drcRow in callaza_l_drcCollection)
                {
                    callaza_l_bMessage = true;
                    // Outer Storno check. It also completes a stop that was raised inside the
                    // field loop, because the break there leaves only the inner loop.
                    if (callaza_i_bStorno)
                    {
                        callaza_l_bReturn = false;
                        break;
                    }
                    // Same create switch as for tables, applied to the table row before any of its
                    // fields is read.
                    callaza_l_bCreate = true;
                    if (callaza_l_drcRow.Table.Columns.Contains(callaza_l_sCLCReq))
                    {
                        if (callaza_l_drcRow[callaza_l_sCLCReq].ToString().ToUpper() == "NO")
                        {
                            callaza_l_bCreate = false;
                        }
                    }
                    if (callaza_l_bCreate)
                    {
                        callaza_l_sTableName = callaza_l_drcRow["Name"].ToString();
                        // Existing field names are read once per table, before its fields are
                        // processed. A field added earlier in this same pass is not in the list.
                        callaza_l_alExistingUserFields = CALLAZA_m_GetUserFields(callaza_l_sTableName);

                        // Field rows of this table through the Table_Column relation. A table
                        // without field rows yields an empty array and raises no events.
                        callaza_l_drcUDFChildRows = callaza_l_drcRow.GetChildRows(callaza_l_sUDOTables);
                        foreach (DataRow callaza_l_drcChildRow in callaza_l_drcUDFChildRows)
                        {
                            // Storno inside the field loop breaks only this loop; the outer check
                            // above then ends the table loop on its next iteration.
                            if (callaza_i_bStorno)
                            {
                                callaza_l_bReturn = false;
                                break;
                            }
                            // The create switch is applied again, this time per field row. The
                            // variable is reused because the table row's value has already been
                            // used.
                            callaza_l_bCreate = true;
                            if (callaza_l_drcChildRow.Table.Columns.Contains(callaza_l_sCLCReq))
                            {
                                if (callaza_l_drcChildRow[callaza_l_sCLCReq].ToString().ToUpper() == "NO")
                                {
                                    callaza_l_bCreate = false;
                                }
                            }
                            if (callaza_l_bCreate)
                            {
                                // A fresh UserFieldsMD is taken for every field, and the previous
                                // one is released first. No property set for one field therefore
                                // remains on the next.
                                if (callaza_l_UserFieldsMD != null)
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_UserFieldsMD);
                                    callaza_l_UserFieldsMD = null;
                                }
                                callaza_l_UserFieldsMD = (UserFieldsMD)callaza_i_sboCompany.GetBusinessObject(BoObjectTypes.oUserFields);
                                callaza_l_sFieldName = callaza_l_drcChildRow["Name"].ToString();
                                // Key for the existing-field check: U_ plus the trimmed name, e.g.
                                // ' Amount' gives U_Amount. ArrayList.Contains compares strings
                                // case-sensitively, so U_amount would not match U_Amount.
                                callaza_l_sUserFieldName = "U_" + callaza_l_sFieldName.Trim();
                                callaza_l_sInsertingCurrentPrompt = callaza_l_sFieldName;

                                // Description column per language, with the plain Description
                                // column as fallback, as for tables.
                                if (callaza_l_drcChildRow.Table.Columns.Contains(callaza_l_sLng))
                                {
                                    callaza_l_sDescription = callaza_l_drcChildRow[callaza_l_sLng].ToString();
                                }
                                else
                                {
                                    callaza_l_sDescription = callaza_l_drcChildRow["Description"].ToString();
                                }
                                // The BoFieldType and BoFldSubType columns must exist on the field
                                // rows; the DataRow indexer throws if either is missing.
                                string callaza_l_sBoFieldType = callaza_l_drcChildRow["BoFieldType"].ToString();
                                string callaza_l_sBoFldSubTypes = callaza_l_drcChildRow["BoFldSubType"].ToString();
                                // Size defaults to 0 when the column is absent or holds DBNull. An
                                // empty string in the column is passed on as it is, and
                                // CALLAZA_m_SetSize rejects it with an exception when the field is
                                // created.
                                string callaza_l_sSize = "0";
                                if (callaza_l_drcChildRow.Table.Columns.Contains("Size"))
                                {
                                    if (callaza_l_drcChildRow["Size"] != DBNull.Value)
                                    {
                                        callaza_l_sSize = callaza_l_drcChildRow["Size"].ToString();
                                    }
                                }
                                // DefaultValue is optional. Without the column a new field gets an
                                // empty default. On update an empty value replaces a stored
                                // default that differs from it.
                                string callaza_l_sDefaultValue = string.Empty;
                                if (callaza_l_drcChildRow.Table.Columns.Contains("DefaultValue"))
                                {
                                    callaza_l_sDefaultValue = callaza_l_drcChildRow["DefaultValue"].ToString();
                                }
                                string callaza_l_sLinkedSystemObject = string.Empty; // toto je zpracováno mimo class SBO_DBGenerStructure

                                // Fields absent from the list are created. All others go to the
                                // modify path, which may also find nothing to change and report
                                // Exist.
                                if (!(callaza_l_alExistingUserFields.Contains(callaza_l_sUserFieldName)))
                                {
                                    if (!(CALLAZA_m_CreateUserField(callaza_l_UserFieldsMD, callaza_l_sTableName, callaza_l_sFieldName, callaza_l_sDescription,
                                    callaza_l_sBoFieldType, callaza_l_sBoFldSubTypes, callaza_l_sSize, callaza_l_sDefaultValue, callaza_l_sLinkedSystemObject,
                                    ref callaza_l_sInsertingCurrentMessage)))
                                    {
                                        callaza_l_bReturn = false;
                                    }
                                }
                                else
                                {
                                    if (!(CALLAZA_m_ModifyUserField(callaza_l_UserFieldsMD, callaza_l_sTableName, callaza_l_sFieldName, callaza_l_sDescription,
                                    callaza_l_sBoFieldType, callaza_l_sBoFldSubTypes, callaza_l_sSize, callaza_l_sDefaultValue,
                                    callaza_l_sLinkedSystemObject, ref callaza_l_sInsertingCurrentMessage)))
                                    {
                                        callaza_l_bReturn = false;
                                    }
                                }

                                // The first field of each table gets a leading carriage return and
                                // line feed before formatting; later fields of the same table are
                                // formatted without it.
                                if (callaza_l_bMessage)
                                {
                                    callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn,
                                    callaza_i_iProcessMessageWidth, "\r\n" + callaza_l_sInsertingCurrentMessage, callaza_i_sDistance);
                                    callaza_l_bMessage = false;
                                }
                                else
                                {
                                    callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn,
                                    callaza_i_iProcessMessageWidth, callaza_l_sInsertingCurrentMessage, callaza_i_sDistance);
                                }

                                // Counter step and event once per processed field, including
                                // failed fields. Table rows themselves do not advance the counter
                                // in this step.
                                callaza_a_iIncrementCount++;
                                callaza_1_iValue = callaza_a_iIncrementCount;
                                CALLAZA_InsertingEventArgs callaza_l_InsertingEventArgs = new CALLAZA_InsertingEventArgs(callaza_1_iMaximum,
                                callaza_1_iValue, callaza_l_sInsertingCurrentPrompt, callaza_l_sInsertingCurrentMessage);
                                CALLAZA_m_OnInserting(callaza_l_InsertingEventArgs);
                            }
                        }
                    }
                }
            }
            catch (Exception callaza_l_exError)
            {
                // Like the table step, an exception ends all remaining tables and fields and is
                // rethrown with the name CreateUserFields in front.
                callaza_l_bReturn = false;
                CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, "CreateUserFields");
                throw new Exception("CreateUserFields :: " + callaza_l_exError.Message);
            }
            finally
            {
                // Releases only the last UserFieldsMD; the earlier ones were released when they
                // were replaced inside the loop.
                if (callaza_l_UserFieldsMD != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_UserFieldsMD);
                    callaza_l_UserFieldsMD = null;
                }
            }
            return callaza_l_bReturn;
        }

        /// <summary>
        /// Metoda, která zakládá uživatelská pole (ekvivalent ADODB v SBO_DBGenerStructBase)
        /// </summary>
        /// <param name="callaza_a_sboUserFieldsMD">instance uživatelského pole</param>
        /// <param name="callaza_a_sTableName">název uživatelské tabulky, do kterěl toto pole patří</param>
        /// <param name="callaza_a_sUserFieldName">název zakládaného uživatelského pole</param>
        /// <param name="callaza_a_sDescription">popisek zakládaného uživatelského pole</param>
        /// <param name="callaza_a_sBoFieldTypes">typ objektu v uživatelském poli</param>
        /// <param name="callaza_a_sBoFldSubTypes">podtyp objektu v uživatelském poli</param>
        /// <param name="callaza_a_sSize">velikost uživatelského pole</param>
        /// <param name="callaza_a_sDefaultValue">výchozí hodnota uživatelského pole</param>
        /// <param name="a_sLinkedSystemObject">systémový objekt, který je spojen s aktualizovaným polem</param>
        /// <param name="callaza_a_sInsertingCurrentMessage">zpráva vypisovaná do progress baru</param>
        /// <returns>TRUE - v případě úspěšného založení uživatelského pole; FALSE - v případě neúspěšného založení uživatelského pole</returns>
        private bool CALLAZA_m_CreateUserField(UserFieldsMD callaza_a_sboUserFieldsMD, string callaza_a_sTableName, string callaza_a_sUserFieldName,
        string callaza_a_sDescription, string callaza_a_sBoFieldTypes, string callaza_a_sBoFldSubTypes, string callaza_a_sSize, string callaza_a_sDefaultValue,
        string a_sLinkedSystemObject, ref string callaza_a_sInsertingCurrentMessage)
        {
            // True unless Add returns a nonzero code. Exceptions are rethrown rather than turned
            // into false.
            bool callaza_l_bReturn = true;
            string callaza_l_sLinkedTable = string.Empty;
            try
            {
                string callaza_l_sTableName;
                // Prefixed names are user tables and get an @ in front, e.g. with prefix ABC the
                // table ABC_ITEMS becomes @ABC_ITEMS. Other names are used unchanged.
                if ((callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace) != -1) || ((callaza_i_sPrefixNamespace2 != "") && (callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace2) != -1)))
                {
                    callaza_l_sTableName = "@" + callaza_a_sTableName;
                    callaza_a_sboUserFieldsMD.TableName = callaza_l_sTableName;
                }
                else
                {
                    callaza_a_sboUserFieldsMD.TableName = callaza_a_sTableName;
                }
                // Name is the field name without U_; the existing-field list and the status lines
                // add U_ themselves.
                callaza_a_sboUserFieldsMD.Name = callaza_a_sUserFieldName;
                callaza_a_sboUserFieldsMD.Description = callaza_a_sDescription;
                callaza_a_sboUserFieldsMD.DefaultValue = callaza_a_sDefaultValue;

                // Type and subtype are set before the size, because CALLAZA_m_SetSize reads the
                // Type and SubType already on the object to decide whether EditSize is set at all.
                CALLAZA_m_SetBoFieldTypes(callaza_a_sboUserFieldsMD, callaza_a_sBoFieldTypes);
                CALLAZA_m_SetBoFldSubTypes(callaza_a_sboUserFieldsMD, callaza_a_sBoFldSubTypes);
                CALLAZA_m_SetSize(callaza_a_sboUserFieldsMD, callaza_a_sSize); // velikost by měla být nastavena až po nastavení typu a subtype
                // Add returns 0 on success. Any other value is a failure code, which is not kept
                // here beyond the error-log call.
                int callaza_l_iAddField = callaza_a_sboUserFieldsMD.Add();
                if (callaza_l_iAddField == 0)
                {
                    // The line uses the table name as given, without @, e.g. ABC_ITEMS.U_Amount
                    // followed by the separator and the GenOK text.
                    callaza_a_sInsertingCurrentMessage = callaza_a_sTableName + ".U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sGenOK;
                }
                else
                {
                    callaza_l_bReturn = false;
                    callaza_a_sInsertingCurrentMessage = callaza_a_sTableName + ".U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sGenChyba;
                    CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, "CreateUserField");
                }
            }
            catch (Exception callaza_l_exError)
            {
                // The rethrown message names the field in braces, e.g. {ABC_ITEMS.U_Amount}, so
                // the entry point's message box shows which field failed.
                callaza_l_bReturn = false;
                CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, "CreateUserField");
                throw new Exception("CreateUserField :: {" + callaza_a_sTableName + ".U_" + callaza_a_sUserFieldName + "} " + callaza_l_exError.Message);
            }
            return callaza_l_bReturn;
        }

        /// <summary>
        /// Metoda, která aktualizuje uživatelská pole (ekvivalent ADODB v SBO_DBGenerStructBase)
        /// </summary>
        /// <param name="callaza_a_sboUserFieldsMD">instance uživatelského pole</param>
        /// <param name="callaza_a_sTableName">název uživatelské tabulky, do kterěl toto pole patří</param>
        /// <param name="callaza_a_sUserFieldName">název zakládaného uživatelského pole</param>
        /// <param name="callaza_a_sDescription">popisek zakládaného uživatelského pole</param>
        /// <param name="callaza_a_sBoFieldTypes">typ objektu v uživatelském poli</param>
        /// <param name="callaza_a_sBoFldSubTypes">podtyp objektu v uživatelském poli</param>
        /// <param name="callaza_a_sSize">velikost uživatelského pole</param>
        /// <param name="callaza_a_sDefaultValue">výchozí hodnota uživatelského pole</param>
        /// <param name="a_sLinkedSystemObject">systémový objekt, který je spojen s aktualizovaným polem</param>
        /// <param name="callaza_a_sInsertingCurrentMessage">zpráva vypisovaná do progress baru</param>
        /// <returns>TRUE - v případě úspěšné aktualizace uživatelského pole; FALSE - v případě neúspěšného aktualizace uživatelského pole</returns>
        private bool CALLAZA_m_ModifyUserField(UserFieldsMD callaza_a_sboUserFieldsMD, string callaza_a_sTableName, string callaza_a_sUserFieldName,
        string callaza_a_sDescription, string callaza_a_sBoFieldTypes, string callaza_a_sBoFldSubTypes, string callaza_a_sSize, string callaza_a_sDefaultValue,
        string a_sLinkedSystemObject, ref string callaza_a_sInsertingCurrentMessage)
        {
            // True except after a failed Update. Fields that cannot be found or need no change
            // keep it true.
            bool callaza_l_bReturn = true;
            string callaza_l_sLinkedTable = string.Empty;
            // Looks up the FieldID in CUFD by table id and alias. The alias has its quotes doubled
            // now; the table placeholder is filled below, once the table name is known.
            string callaza_l_sQuery = "SELECT \"FieldID\" FROM \"CUFD\" WHERE \"TableID\"=N'callaza_parameter' AND \"AliasID\"=N'" + callaza_a_sUserFieldName.Replace("'", "''") + "'";
            string callaza_l_sTable = "";
            string callaza_l_sId = "";
            // Set when any property differs, so Update is called only for a real change.
            bool callaza_l_bModifyField = false;
            // Set when the requested size is smaller than the stored EditSize; it blocks the whole
            // Update.
            bool callaza_l_bSizeRED = false;

            try
            {
                // Same naming rule as on creation: prefixed tables are looked up as @ plus the
                // name.
                if ((callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace) != -1) || ((callaza_i_sPrefixNamespace2 != "") && (callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace2) != -1)))
                {
                    callaza_l_sTable = "@" + callaza_a_sTableName;
                }
                else
                {
                    callaza_l_sTable = callaza_a_sTableName;
                }
                // The placeholder is replaced after the alias was escaped, and the table name gets
                // its own quotes doubled. Both values stay inside their N'...' literals.
                callaza_l_sQuery = callaza_l_sQuery.Replace("callaza_parameter", callaza_l_sTable.Replace("'", "''"));
                // The first column of the first row comes back as text. An empty string is treated
                // as "no such field".
                callaza_l_sId = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sQuery);

                if (callaza_l_sId != "")
                {
                    // The field is loaded by table name and by the FieldID parsed from the query
                    // result.
                    if (callaza_a_sboUserFieldsMD.GetByKey(callaza_l_sTable, callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(callaza_l_sId)))
                    {
                        // Exact string comparisons. Any difference in description or default marks
                        // the field for Update.
                        if (callaza_a_sDescription != callaza_a_sboUserFieldsMD.Description)
                        {
                            callaza_a_sboUserFieldsMD.Description = callaza_a_sDescription;
                            callaza_l_bModifyField = true;
                        }

                        if (callaza_a_sDefaultValue != callaza_a_sboUserFieldsMD.DefaultValue)
                        {
                            callaza_a_sboUserFieldsMD.DefaultValue = callaza_a_sDefaultValue;
                            callaza_l_bModifyField = true;
                        }

                        // Size is considered only for alphanumeric and numeric fields without a
                        // subtype. For all other fields the Size column is ignored on update.
                        if ((callaza_a_sboUserFieldsMD.Type == BoFieldTypes.db_Alpha) || (callaza_a_sboUserFieldsMD.Type == BoFieldTypes.db_Numeric))
                        {
                            if (callaza_a_sboUserFieldsMD.SubType == BoFldSubTypes.st_None)
                            {
                                int callaza_l_iSize = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(callaza_a_sSize);
                                // Worked case: with a stored EditSize of 50, Size 30 sets the
                                // shrink flag and nothing is written. Size 100 sets EditSize to
                                // 100 and marks the field for Update. Size 50 changes nothing.
                                if (callaza_l_iSize != callaza_a_sboUserFieldsMD.EditSize)
                                {
                                    if (callaza_l_iSize < callaza_a_sboUserFieldsMD.EditSize)
                                    {
                                        callaza_l_bSizeRED = true;
                                    }
                                    else
                                    {
                                        CALLAZA_m_SetSize(callaza_a_sboUserFieldsMD, callaza_a_sSize);
                                        callaza_l_bModifyField = true;
                                    }
                                }
                            }
                        }

                        // A shrink request wins over every other change. The line gets the
                        // NotModOK text, and neither description nor default is saved, even when
                        // they differ.
                        if (callaza_l_bSizeRED)
                        {
                            callaza_a_sInsertingCurrentMessage = callaza_a_sTableName + ".U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sNotModOK;
                        }
                        else if (callaza_l_bModifyField)
                        {
                            // One Update writes every change collected above; 0 means success.
                            int callaza_l_iAddField = callaza_a_sboUserFieldsMD.Update();
                            if (callaza_l_iAddField == 0)
                            {
                                callaza_a_sInsertingCurrentMessage = callaza_a_sTableName + ".U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sModOK;
                            }
                            else
                            {
                                callaza_l_bReturn = false;
                                callaza_a_sInsertingCurrentMessage = callaza_a_sTableName + ".U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sGenChyba;
                                CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, "ModifyUserField");
                            }
                        }
                        else
                        {
                            // Nothing differs: Exist text and no call to Update.
                            callaza_a_sInsertingCurrentMessage = callaza_a_sTableName + ".U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sExist;
                        }
                    }
                    else
                    {
                        // Exist is also reported when GetByKey cannot load the field, and below
                        // when CUFD returns no FieldID. In both cases the result stays true.
                        callaza_a_sInsertingCurrentMessage = callaza_a_sTableName + ".U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sExist;
                    }
                }
                else
                {
                    callaza_a_sInsertingCurrentMessage = callaza_a_sTableName + ".U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sExist;
                }
            }
            catch (Exception callaza_l_exError)
            {
                // The rethrown message carries the field in braces, as on creation, but with the
                // name ModifyUserField in front.
                callaza_l_bReturn = false;
                CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, "ModifyUserField");
                throw new Exception("ModifyUserField :: {" + callaza_a_sTableName + ".U_" + callaza_a_sUserFieldName + "} " + callaza_l_exError.Message);
            }
            return callaza_l_bReturn;
        }

        /// <summary>
        /// Metoda, která získává existující pole(ekvivalent ADODB v SBO_DBGenerStructBase)
        /// </summary>
        /// <param name="callaza_a_sTableName">název tabulky, ve které se hledají pole</param>
        /// <returns>pole nalezená v tabulce</returns>
        private ArrayList CALLAZA_m_GetUserFields(string callaza_a_sTableName)
        {
            // Returns an empty list, not null, when nothing is found. Exceptions propagate to the
            // caller after the finally block has released everything.
            ArrayList callaza_l_alExistingUserFields = null;
            Fields callaza_l_sboFields = null;

            CALLAZA_DataSupply callaza_l_dsF = null;
            UserFields callaza_l_sboUserFields = null;
            UserTable callaza_l_sboUserTable = null;
            UserTables callaza_l_sboUserTables = null;

            try
            {
                callaza_l_alExistingUserFields = new ArrayList();
                // Prefixed tables are read through the company's UserTables collection, keyed by
                // the name without @. The Name of each Field in its Fields collection goes into
                // the list as reported.
                if ((callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace) != -1) || ((callaza_i_sPrefixNamespace2 != "") && (callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace2) != -1)))
                {
                    callaza_l_sboUserTables = callaza_i_sboCompany.UserTables;
                    callaza_l_sboUserTable = callaza_l_sboUserTables.Item(callaza_a_sTableName);
                    callaza_l_sboUserFields = callaza_l_sboUserTable.UserFields;
                    callaza_l_sboFields = callaza_l_sboUserFields.Fields;
                    foreach (Field callaza_l_sboField in callaza_l_sboFields)
                    {
                        callaza_l_alExistingUserFields.Add(callaza_l_sboField.Name);
                    }
                }
                else
                {
                    // Other tables are looked up in CUFD by TableID exactly as given, with quotes
                    // doubled.
                    string callaza_l_sSql = "SELECT \"TableID\",\"FieldID\",\"AliasID\" FROM \"CUFD\" WHERE \"TableID\"=N'" + callaza_a_sTableName.Replace("'", "''") + "'";
                    callaza_l_dsF = new CALLAZA_DataSupply(callaza_i_sboCompany, callaza_l_sSql);
                    if (callaza_l_dsF.CALLAZA_p_Rows.Count > 0)
                    {
                        foreach (CALLAZA_Row callaza_l_drRow in callaza_l_dsF.CALLAZA_p_Rows)
                        {
                            // U_ is added to each AliasID, so both branches yield names that
                            // compare with the U_ key built in CALLAZA_m_CreateUserFields, e.g.
                            // AliasID Amount gives U_Amount.
                            callaza_l_alExistingUserFields.Add("U_" + callaza_l_drRow.CALLAZA_p_Columns["AliasID"].CALLAZA_p_Value);
                        }
                    }
                }
            }
            catch (Exception callaza_l_exError)
            {
                throw callaza_l_exError;
            }
            finally
            {
                // COM wrappers are released from the innermost, Fields, to the outermost,
                // UserTables, and the DataSupply is disposed. This also runs when the lookup
                // throws.
                if (callaza_l_sboFields != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboFields);
                    callaza_l_sboFields = null;
                }
                if (callaza_l_sboUserFields != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserFields);
                    callaza_l_sboUserFields = null;
                }
                if (callaza_l_sboUserTable != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserTable);
                    callaza_l_sboUserTable = null;
                }
                if (callaza_l_sboUserTables != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserTables);
                    callaza_l_sboUserTables = null;
                }
                if (callaza_l_dsF != null)
                {
                    callaza_l_dsF.Dispose();
                    callaza_l_dsF = null;
                }
            }
            return callaza_l_alExistingUserFields;
        }

        /// <summary>
        /// Nastavuje typ uživatelského pole podle zadaného parametru
        /// </summary>
        /// <param name="callaza_a_sboUserFieldsMD">instance uživatelského pole</param>
        /// <param name="callaza_a_sBoFieldTypes">zadaný typ uživatelského pole</param>
        private void CALLAZA_m_SetBoFieldTypes(UserFieldsMD callaza_a_sboUserFieldsMD, string callaza_a_sBoFieldTypes)
        {
            // Same matching as for table types: case and surrounding spaces are ignored, and
            // unknown text leaves Type unchanged, e.g. 'db_float' selects db_Float.
            switch (callaza_a_sBoFieldTypes.ToUpper().Trim())
            {
                case "DB_ALPHA":
                    callaza_a_sboUserFieldsMD.Type = BoFieldTypes.db_Alpha;
                    break;
                case "DB_MEMO":
                    callaza_a_sboUserFieldsMD.Type = BoFieldTypes.db_Memo;
                    break;
                case "DB_NUMERIC":
                    callaza_a_sboUserFieldsMD.Type = BoFieldTypes.db_Numeric;
                    break;
                case "DB_DATE":
                    callaza_a_sboUserFieldsMD.Type = BoFieldTypes.db_Date;
                    break;
                case "DB_FLOAT":
                    callaza_a_sboUserFieldsMD.Type = BoFieldTypes.db_Float;
                    break;
            }
        }

        /// <summary>
        /// Nastavuje typ uživatelského podtypu objektu podle zadaného parametru
        /// </summary>
        /// <param name="callaza_a_sboUserFieldsMD">instance uživatelského pole</param>
        /// <param name="callaza_a_sBoFldSubTypes">zadaný typ podtypu uživatelského pole</param>
        private void CALLAZA_m_SetBoFldSubTypes(UserFieldsMD callaza_a_sboUserFieldsMD, string callaza_a_sBoFldSubTypes)
        {
            // Case-insensitive and trimmed like the type. An unknown value or an empty column
            // leaves SubType as it is on the object.
            switch (callaza_a_sBoFldSubTypes.ToUpper().Trim())
            {
                case "ST_NONE":
                    callaza_a_sboUserFieldsMD.SubType = BoFldSubTypes.st_None;
                    break;
                case "ST_ADDRESS":
                    callaza_a_sboUserFieldsMD.SubType = BoFldSubTypes.st_Address;
                    break;
                case "ST_PHONE":
                    callaza_a_sboUserFieldsMD.SubType = BoFldSubTypes.st_Phone;
                    break;
                case "ST_TIME":
                    callaza_a_sboUserFieldsMD.SubType = BoFldSubTypes.st_Time;
                    break;
                case "ST_RATE":
                    callaza_a_sboUserFieldsMD.SubType = BoFldSubTypes.st_Rate;
                    break;
                case "ST_SUM":
                    callaza_a_sboUserFieldsMD.SubType = BoFldSubTypes.st_Sum;
                    break;
                case "ST_PRICE":
                    callaza_a_sboUserFieldsMD.SubType = BoFldSubTypes.st_Price;
                    break;
                case "ST_QUANTITY":
                    callaza_a_sboUserFieldsMD.SubType = BoFldSubTypes.st_Quantity;
                    break;
                case "ST_PERCENTAGE":
                    callaza_a_sboUserFieldsMD.SubType = BoFldSubTypes.st_Percentage;
                    break;
                case "ST_MEASUREMENT":
                    callaza_a_sboUserFieldsMD.SubType = BoFldSubTypes.st_Measurement;
                    break;
                case "ST_LINK":
                    callaza_a_sboUserFieldsMD.SubType = BoFldSubTypes.st_Link;
                    break;
                case "ST_IMAGE":
                    callaza_a_sboUserFieldsMD.SubType = BoFldSubTypes.st_Image;
                    break;
            }
        }

        /// <summary>
        /// Nastavuje velikost uživatelského pole podle zadaného parametru
        /// </summary>
        /// <param name="callaza_a_sboUserFieldsMD">instance uživatelského pole</param>
        /// <param name="callaza_a_sSize">zadaný typ podtypu uživatelského pole</param>
        private void CALLAZA_m_SetSize(UserFieldsMD callaza_a_sboUserFieldsMD, string callaza_a_sSize)
        {
            int callaza_l_iSize = 0;
            try
            {
                // The text must parse as an Int32 before the type is looked at. An invalid Size
                // therefore fails even for a date or memo field, where no size is applied.
                callaza_l_iSize = int.Parse(callaza_a_sSize);
            }
            catch (Exception)
            {
                // The parse error is replaced by one naming the raw text in braces, e.g. Size abc
                // gives {abc}.
                throw new Exception("CALLAZA_DBStructureGenerator :: CreateColumn :: SetSize :: Invalid UserField size: {" + callaza_a_sSize + "}");
            }

            // Only two cases take a size: alphanumeric without a subtype, and numeric with any
            // subtype. For all other types EditSize is left alone, e.g. db_Alpha with st_Address
            // and Size 100 keeps its EditSize.
            switch (callaza_a_sboUserFieldsMD.Type)
            {
                case BoFieldTypes.db_Alpha:
                    if (callaza_a_sboUserFieldsMD.SubType == BoFldSubTypes.st_None)
                    {
                        callaza_a_sboUserFieldsMD.EditSize = callaza_l_iSize;
                    }
                    break;
                case BoFieldTypes.db_Numeric:
                    callaza_a_sboUserFieldsMD.EditSize = callaza_l_iSize;
                    break;
            }
        }

        #endregion

        #region Stored procedures, functions, indexes, views

        /// <summary>
        /// Metoda, která zakládá/aktualizuje uživatelské uložené procedury
        /// </summary>
        /// <param name="callaza_a_dsClassDataset">datová struktura s nově založenými nebo aktualizovanými položkami aktualizované aplikace</param>        
        /// <param name="callaza_a_iMaxCounter">celkový počet zakládaných objektů</param>
        /// <param name="callaza_a_iIncrementCount">jednotlivé zakládané objekty</param>
        /// <param name="callaza_a_sErrorMessage">chybová zpráva v případě neúspěšného ukončení aktualizace</param>
        /// <returns>TRUE - v případě úspěšného založení/aktualizace uživatelských uložených procedur; FALSE - v případě neúspěšného založení/aktualizace uživatelských uložených procedur</returns>
        private bool CALLAZA_m_CreateStoredProcedures(DataSet callaza_a_dsClassDataset, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount,
        out string callaza_a_sErrorMessage)
        {
            // Turns false on Storno or when an exception ends the loop. The exception is not
            // rethrown, so the entry point goes on with the next kind of object.
            bool callaza_l_bReturn = true;
            // Stays empty unless the catch below fills it with the shortened database message.
            callaza_a_sErrorMessage = string.Empty;

            string callaza_l_sSearchValue = string.Empty;
            string callaza_l_sSearchObjectName = string.Empty;
            string callaza_l_sSearchObjectContent = string.Empty;
            // Same create switch column as for tables, checked here on the procedure table.
            string callaza_l_sCLCReq = "CLCreate" + callaza_i_clsAddOn.CALLAZA_p_CLCReq;
            bool callaza_l_bCreate = true;

            long callaza_1_iMaximum = callaza_a_iMaxCounter;
            long callaza_1_iValue = callaza_a_iIncrementCount;

            string callaza_l_sInsertingCurrentPrompt = "";
            string callaza_l_sInsertingCurrentMessage = "";

            try
            {
                // Number of procedure rows, used only as the upper bound of the uid search below.
                int callaza_l_iCountSPs = callaza_a_dsClassDataset.Tables["procedure"].Rows.Count;

                // Rows are taken by their uid value, not by position. The loop asks for uid 1, 2
                // and so on up to the row count, so processing follows uid order and each uid from
                // 1 to N must be present.
                for (int callaza_l_iCounter = 1; callaza_l_iCounter <= callaza_l_iCountSPs; callaza_l_iCounter++)
                {
                    if (callaza_i_bStorno)
                    {
                        callaza_l_bReturn = false;
                        break;
                    }
                    // Filter text for DataTable.Select, e.g. counter 3 gives uid='3'. When several
                    // rows share a uid, only the first one returned is used.
                    callaza_l_sSearchValue = "uid='" + callaza_l_iCounter + "'";
                    DataRow[] callaza_l_drSPs = callaza_a_dsClassDataset.Tables["procedure"].Select(callaza_l_sSearchValue);
                    // The name is stored before anything else, so an exception later in this
                    // iteration is reported by the catch under this object's name.
                    callaza_l_sSearchObjectName = callaza_l_drSPs[0]["name"].ToString();
                    callaza_l_sSearchObjectContent = callaza_l_drSPs[0]["content"].ToString();
                    callaza_l_sInsertingCurrentPrompt = callaza_l_sSearchObjectName;
                    callaza_l_bCreate = true;
                    // NO in any letter case skips the row, with no event and no counter step.
                    if (callaza_a_dsClassDataset.Tables["procedure"].Columns.Contains(callaza_l_sCLCReq))
                    {
                        if (callaza_l_drSPs[0][callaza_l_sCLCReq].ToString().ToUpper() == "NO")
                        {
                            callaza_l_bCreate = false;
                        }
                    }
                    if (callaza_l_bCreate)
                    {
                        // P selects the procedure check and drop in the two helpers. An existing
                        // procedure of that name is dropped, and then the content is executed.
                        if (callaza_l_drSPs.Length > 0)
                        {
                            // založení uživatelské určité procedury
                            CALLAZA_m_CreateDBObject("P", callaza_l_sSearchObjectName, callaza_l_sSearchObjectContent, "");
                            // The OK line is built only after CALLAZA_m_CreateDBObject returned; a
                            // failure there jumps straight to the catch.
                            callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn,
                            callaza_i_iProcessMessageWidth, callaza_l_sSearchObjectName + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
                        }
                        // One counter step and one event per processed procedure.
                        callaza_a_iIncrementCount++;
                        callaza_1_iValue = callaza_a_iIncrementCount;
                        CALLAZA_InsertingEventArgs callaza_l_InsertingEventArgs = new CALLAZA_InsertingEventArgs(callaza_1_iMaximum, callaza_1_iValue,
                        callaza_l_sInsertingCurrentPrompt, callaza_l_sInsertingCurrentMessage);
                        CALLAZA_m_OnInserting(callaza_l_InsertingEventArgs);
                    }
                }
            }
            catch (Exception callaza_l_exError)
            {
                // One failed object ends the rest of this table; no later procedure is attempted
                // in this call.
                callaza_l_bReturn = false;
                // An event is still raised for the failed object, with the GenChyba text and one
                // counter step. It is left out only when no name has been read yet.
                if (callaza_l_sSearchObjectName != string.Empty)
                {
                    callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn,
                    callaza_i_iProcessMessageWidth, callaza_l_sSearchObjectName + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
                    callaza_a_iIncrementCount++;
                    callaza_1_iValue = callaza_a_iIncrementCount;
                    CALLAZA_InsertingEventArgs callaza_l_InsertingEventArgs = new CALLAZA_InsertingEventArgs(callaza_1_iMaximum, callaza_1_iValue,
                    callaza_l_sInsertingCurrentPrompt, callaza_l_sInsertingCurrentMessage);
                    CALLAZA_m_OnInserting(callaza_l_InsertingEventArgs);
                }
                // Keeps only the text after the last ']', e.g. '[A][B] Invalid column' becomes '
                // Invalid column'. A message without ']' gives -1 + 1 = 0 and stays whole.
                callaza_a_sErrorMessage = callaza_l_exError.Message;
                int callaza_l_iLoc = callaza_a_sErrorMessage.LastIndexOf("]");
                callaza_a_sErrorMessage = callaza_a_sErrorMessage.Substring((callaza_l_iLoc + 1));
                // The shortened text is logged, shown in a message box and handed back through the
                // out parameter.
                CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_sErrorMessage);
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_sErrorMessage, 1, "", "", "");
            }
            return callaza_l_bReturn;
        }

        /// <summary>
        /// Metoda, která zakládá/ aktualizuje uživatelské funkce
        /// </summary>
        /// <param name="callaza_a_dsClassDataset">datová struktura s nově založenými nebo aktualizovanými položkami aktualizované aplikace</param>        
        /// <param name="callaza_a_iMaxCounter">celkový počet zakládaných objektů</param>
        /// <param name="callaza_a_iIncrementCount">jednotlivé zakládané objekty</param>
        /// <param name="callaza_a_sErrorMessage">chybová zpráva v případě neúspěšného ukončení aktualizace</param>
        /// <returns>TRUE - v případě úspěšného založení/aktualizace uživatelských funkcí; FALSE - v případě neúspěšného založení/aktualizace uživatelských funkcí</returns>
        private bool CALLAZA_m_CreateFunctions(DataSet callaza_a_dsClassDataset, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount,
        out string callaza_a_sErrorMessage)
        {
            // Same contract as the procedure creator, applied to the function table; the entry
            // point runs this step first.
            bool callaza_l_bReturn = true;
            callaza_a_sErrorMessage = string.Empty;

            string callaza_l_sSearchValue = string.Empty;
            string callaza_l_sSearchObjectName = string.Empty;
            string callaza_l_sSearchObjectContent = string.Empty;
            string callaza_l_sCLCReq = "CLCreate" + callaza_i_clsAddOn.CALLAZA_p_CLCReq;
            bool callaza_l_bCreate = true;

            long callaza_1_iMaximum = callaza_a_iMaxCounter;
            long callaza_1_iValue = callaza_a_iIncrementCount;

            string callaza_l_sInsertingCurrentPrompt = "";
            string callaza_l_sInsertingCurrentMessage = "";

            try
            {
                int callaza_l_iCountSPs = callaza_a_dsClassDataset.Tables["function"].Rows.Count;

                for (int callaza_l_iCounter = 1; callaza_l_iCounter <= callaza_l_iCountSPs; callaza_l_iCounter++)
                {
                    if (callaza_i_bStorno)
                    {
                        callaza_l_bReturn = false;
                        break;
                    }

                    // Same uid lookup as for procedures, e.g. counter 1 gives uid='1'.
                    callaza_l_sSearchValue = "uid='" + callaza_l_iCounter + "'";
                    DataRow[] callaza_l_drSPs = callaza_a_dsClassDataset.Tables["function"].Select(callaza_l_sSearchValue);
                    callaza_l_sSearchObjectName = callaza_l_drSPs[0]["name"].ToString();
                    callaza_l_sSearchObjectContent = callaza_l_drSPs[0]["content"].ToString();
                    callaza_l_sInsertingCurrentPrompt = callaza_l_sSearchObjectName;
                    callaza_l_bCreate = true;
                    if (callaza_a_dsClassDataset.Tables["function"].Columns.Contains(callaza_l_sCLCReq))
                    {
                        if (callaza_l_drSPs[0][callaza_l_sCLCReq].ToString().ToUpper() == "NO")
                        {
                            callaza_l_bCreate = false;
                        }
                    }
                    if (callaza_l_bCreate)
                    {
                        // F makes the existence check test IsScalarFunction and the drop use DROP
                        // FUNCTION. Any other object type of that name is not found by the check
                        // and is not dropped first.
                        if (callaza_l_drSPs.Length > 0)
                        {
                            // založení uživatelské skalární funkce
                            CALLAZA_m_CreateDBObject("F", callaza_l_sSearchObjectName, callaza_l_sSearchObjectContent, "");
                            callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn,
                            callaza_i_iProcessMessageWidth, callaza_l_sSearchObjectName + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
                        }
                        callaza_a_iIncrementCount++;
                        callaza_1_iValue = callaza_a_iIncrementCount;
                        CALLAZA_InsertingEventArgs callaza_l_InsertingEventArgs = new CALLAZA_InsertingEventArgs(callaza_1_iMaximum, callaza_1_iValue,
                        callaza_l_sInsertingCurrentPrompt, callaza_l_sInsertingCurrentMessage);
                        CALLAZA_m_OnInserting(callaza_l_InsertingEventArgs);
                    }
                }
            }
            catch (Exception callaza_l_exError)
            {
                // An error ends the function loop but not the call chain: procedures, indexes and
                // views are still attempted by the entry point.
                callaza_l_bReturn = false;
                if (callaza_l_sSearchObjectName != string.Empty)
                {
                    callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn,
                    callaza_i_iProcessMessageWidth, callaza_l_sSearchObjectName + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
                    callaza_a_iIncrementCount++;
                    callaza_1_iValue = callaza_a_iIncrementCount;
                    CALLAZA_InsertingEventArgs callaza_l_InsertingEventArgs = new CALLAZA_InsertingEventArgs(callaza_1_iMaximum, callaza_1_iValue,
                    callaza_l_sInsertingCurrentPrompt, callaza_l_sInsertingCurrentMessage);
                    CALLAZA_m_OnInserting(callaza_l_InsertingEventArgs);
                }
                // Same shortening after the last ']' as for procedures, then logged, shown and
                // returned.
                callaza_a_sErrorMessage = callaza_l_exError.Message;
                int callaza_l_iLoc = callaza_a_sErrorMessage.LastIndexOf("]");
                callaza_a_sErrorMessage = callaza_a_sErrorMessage.Substring((callaza_l_iLoc + 1));
                CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_sErrorMessage);
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_sErrorMessage, 1, "", "", "");
            }
            return callaza_l_bReturn;
        }

        /// <summary>
        /// Metoda, která zakládá/aktualizuje indexy tabulek firmy
        /// </summary>
        /// <param name="callaza_a_dsClassDataset">datová struktura s nově založenými nebo aktualizovanými položkami aktualizované aplikace</param>        
        /// <param name="callaza_a_iMaxCounter">celkový počet zakládaných objektů</param>
        /// <param name="callaza_a_iIncrementCount">jednotlivé zakládané objekty</param>
        /// <param name="callaza_a_sErrorMessage">chybová zpráva v případě neúspěšného ukončení aktualizace</param>
        /// <returns>TRUE - v případě úspěšného založení/aktualizace uživatelských indexů; FALSE - v případě neúspěšného založení/aktualizace uživatelských indexů</returns>
        private bool CALLAZA_m_CreateIndexes(DataSet callaza_a_dsClassDataset, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount, out string callaza_a_sErrorMessage)
        {
            // Index rows have no create switch, so every uid from 1 to the row count is processed
            // unless Storno stops it.
            bool callaza_l_bReturn = true;
            callaza_a_sErrorMessage = string.Empty;

            string callaza_l_sSearchValue = string.Empty;
            string callaza_l_sTableName = string.Empty;
            string callaza_l_sSearchObjectName = string.Empty;
            string callaza_l_sSearchObjectContent = string.Empty;

            long callaza_1_iMaximum = callaza_a_iMaxCounter;
            long callaza_1_iValue = callaza_a_iIncrementCount;

            string callaza_l_sInsertingCurrentPrompt = "";
            string callaza_l_sInsertingCurrentMessage = "";

            try
            {
                int callaza_l_iCountSPs = callaza_a_dsClassDataset.Tables["index"].Rows.Count;

                for (int callaza_l_iCounter = 1; callaza_l_iCounter <= callaza_l_iCountSPs; callaza_l_iCounter++)
                {
                    if (callaza_i_bStorno)
                    {
                        callaza_l_bReturn = false;
                        break;
                    }

                    callaza_l_sSearchValue = "uid='" + callaza_l_iCounter + "'";
                    DataRow[] callaza_l_drSPs = callaza_a_dsClassDataset.Tables["index"].Select(callaza_l_sSearchValue);
                    // tablename is needed only for DROP INDEX, which names the index as
                    // table.index.
                    callaza_l_sTableName = callaza_l_drSPs[0]["tablename"].ToString();
                    callaza_l_sSearchObjectName = callaza_l_drSPs[0]["name"].ToString();
                    callaza_l_sSearchObjectContent = callaza_l_drSPs[0]["content"].ToString();
                    callaza_l_sInsertingCurrentPrompt = callaza_l_sSearchObjectName;

                    if (callaza_l_drSPs.Length > 0)
                    {
                        // založení indexu tabulky
                        CALLAZA_m_CreateDBObject("I", callaza_l_sSearchObjectName, callaza_l_sSearchObjectContent, callaza_l_sTableName);
                        callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn,
                        callaza_i_iProcessMessageWidth, callaza_l_sSearchObjectName + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
                    }
                    // Here the counter step is outside any create switch, so every index row
                    // advances it.
                    callaza_a_iIncrementCount++;
                    callaza_1_iValue = callaza_a_iIncrementCount;
                    CALLAZA_InsertingEventArgs callaza_l_InsertingEventArgs = new CALLAZA_InsertingEventArgs(callaza_1_iMaximum, callaza_1_iValue,
                    callaza_l_sInsertingCurrentPrompt, callaza_l_sInsertingCurrentMessage);
                    CALLAZA_m_OnInserting(callaza_l_InsertingEventArgs);
                }
            }
            catch (Exception callaza_l_exError)
            {
                callaza_l_bReturn = false;
                // As for the other SQL objects, the failing index gets a GenChyba event and the
                // remaining index rows are not attempted.
                if (callaza_l_sSearchObjectName != string.Empty)
                {
                    callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn,
                    callaza_i_iProcessMessageWidth, callaza_l_sSearchObjectName + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
                    callaza_a_iIncrementCount++;
                    callaza_1_iValue = callaza_a_iIncrementCount;
                    CALLAZA_InsertingEventArgs callaza_l_InsertingEventArgs = new CALLAZA_InsertingEventArgs(callaza_1_iMaximum, callaza_1_iValue,
                    callaza_l_sInsertingCurrentPrompt, callaza_l_sInsertingCurrentMessage);
                    CALLAZA_m_OnInserting(callaza_l_InsertingEventArgs);
                }
                callaza_a_sErrorMessage = callaza_l_exError.Message;
                // Same text shortening as in the other SQL object creators.
                int callaza_l_iLoc = callaza_a_sErrorMessage.LastIndexOf("]");
                callaza_a_sErrorMessage = callaza_a_sErrorMessage.Substring((callaza_l_iLoc + 1));
                CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_sErrorMessage);
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_sErrorMessage, 1, "", "", "");
            }
            return callaza_l_bReturn;
        }

        /// <summary>
        /// Metoda, která zjišťuje, zda daný SQL objekt existuje
        /// </summary>
        /// <param name="callaza_a_sType">typ SQL objektu pro zjištění</param>
        /// <param name="callaza_a_sName">název SQL objektu pro zjištění</param>
        /// <returns>TRUE - pokud objekt existuje; FALSE - pokud objekt neexistuje</returns>
        private bool CALLAZA_m_VerifyDBObject(string callaza_a_sType, string callaza_a_sName)
        {
            // False unless the count query returns text other than 0.
            bool callaza_l_bReturn = false;

            // Templates for the SQL Server system tables. Procedures, scalar functions and views
            // are found through OBJECT_ID in the dbo schema plus an OBJECTPROPERTY test. Indexes
            // are found by name alone in sysindexes, compared in upper case.
            string callaza_l_sQueryP = "SELECT COUNT(*) AS cnt FROM dbo.sysobjects WHERE id=OBJECT_ID(N'[dbo].[callaza_parameter]') AND OBJECTPROPERTY(id, N'IsProcedure')=1";
            string callaza_l_sQueryF = "SELECT COUNT(*) AS cnt FROM dbo.sysobjects WHERE id=OBJECT_ID(N'[dbo].[callaza_parameter]') AND OBJECTPROPERTY(id, N'IsScalarFunction')=1";
            string callaza_l_sQueryI = "SELECT COUNT(*) AS cnt FROM dbo.sysindexes WHERE UPPER(name)=UPPER(N'callaza_parameter')";
            string callaza_l_sQueryV = "SELECT COUNT(*) AS cnt FROM dbo.sysobjects WHERE id=OBJECT_ID(N'[dbo].[callaza_parameter]') AND OBJECTPROPERTY(id, N'IsView')=1";

            try
            {
                string callaza_l_sQuery = "";
                // Quotes are doubled once, and the same value goes into every template, e.g. a'b
                // becomes a''b inside N'...'.
                string callaza_l_sSafeName = callaza_a_sName.Replace("'", "''");
                switch (callaza_a_sType)
                {
                    case "P":
                        callaza_l_sQuery = callaza_l_sQueryP.Replace("callaza_parameter", callaza_l_sSafeName);
                        break;
                    case "F":
                        callaza_l_sQuery = callaza_l_sQueryF.Replace("callaza_parameter", callaza_l_sSafeName);
                        break;
                    case "I":
                        callaza_l_sQuery = callaza_l_sQueryI.Replace("callaza_parameter", callaza_l_sSafeName);
                        break;
                    case "V":
                        callaza_l_sQuery = callaza_l_sQueryV.Replace("callaza_parameter", callaza_l_sSafeName);
                        break;
                }

                string callaza_l_sCount = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sQuery);

                // Any text other than exactly 0 counts as existing, e.g. 1, or 2 for an index name
                // found on two tables.
                if (callaza_l_sCount != "0")
                {
                    callaza_l_bReturn = true;
                }
            }
            catch (Exception callaza_l_exError)
            {
                // Rethrown with the type letter, e.g. VerifyDBObject ::(I) ..., and caught in turn
                // by CALLAZA_m_CreateDBObject.
                throw new Exception("VerifyDBObject ::(" + callaza_a_sType + ") " + callaza_l_exError.Message);
            }
            return callaza_l_bReturn;
        }

        /// <summary>
        /// Metoda, která zakládá SQL objekt (proceduru, funkci, index, pohled)
        /// </summary>
        /// <param name="callaza_a_sType">typ SQL objektu pro založení</param>
        /// <param name="callaza_a_sName">název SQL objektu pro založení</param>
        /// <param name="callaza_a_sContent">obsah SQL objektu pro založení</param>
        /// <param name="callaza_a_sTableName">název tabulky, ke které se váže index</param>
        private void CALLAZA_m_CreateDBObject(string callaza_a_sType, string callaza_a_sName, string callaza_a_sContent, string callaza_a_sTableName)
        {
            string callaza_l_sName = string.Empty;
            string callaza_l_sQuery = string.Empty;
            string callaza_l_sContent = string.Empty;
            // Dynamic batch that switches ANSI_NULLS on. It runs as its own command both before
            // and after the object's script.
            string callaza_l_sSp_executesql = "EXEC ('SET ANSI_NULLS ON')";

            string callaza_l_sDropP = "DROP PROCEDURE [dbo].[callaza_parameter]";
            string callaza_l_sDropF = "DROP FUNCTION [dbo].[callaza_parameter]";
            // Index drops name the table as well: table T1 and index IX_A give DROP INDEX T1.IX_A.
            // The table name is trimmed but not bracketed.
            string callaza_l_sDropI = "DROP INDEX " + callaza_a_sTableName.Trim() + ".callaza_parameter";
            string callaza_l_sDropV = "DROP VIEW [dbo].[callaza_parameter]";

            try
            {
                string callaza_l_sSp_exec = "";
                // Same letters as in CALLAZA_m_VerifyDBObject. Any other letter leaves the drop
                // statement empty.
                switch (callaza_a_sType)
                {
                    case "P":
                        callaza_l_sSp_exec = callaza_l_sDropP;
                        break;
                    case "F":
                        callaza_l_sSp_exec = callaza_l_sDropF;
                        break;
                    case "I":
                        callaza_l_sSp_exec = callaza_l_sDropI;
                        break;
                    case "V":
                        callaza_l_sSp_exec = callaza_l_sDropV;
                        break;
                }
                // Content and name are trimmed. The trimmed name is used both for the existence
                // check and for the drop.
                callaza_l_sContent = callaza_a_sContent.Trim();
                callaza_l_sName = callaza_a_sName.Trim();

                // An existing object is dropped before the script runs, so the content runs
                // against a database where the object of that name no longer exists.
                if (CALLAZA_m_VerifyDBObject(callaza_a_sType, callaza_l_sName))
                {
                    //vložení jména stož. procedury do sp pro drop a execute
                    callaza_l_sSp_exec = callaza_l_sSp_exec.Replace("callaza_parameter", callaza_l_sName);
                    // Example for procedure MyProc: DROP PROCEDURE [dbo].[MyProc], with quotes
                    // doubled and wrapped as EXEC ('DROP PROCEDURE [dbo].[MyProc]').
                    callaza_l_sSp_exec = callaza_l_sSp_exec.Replace("'", "''");
                    callaza_l_sSp_exec = "('" + callaza_l_sSp_exec + "')";
                    callaza_l_sQuery = "EXEC " + callaza_l_sSp_exec;
                    callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sQuery);
                }
                //provedení = tzn. vložení definice st. procedury nebo funkce do sp a execute
                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSp_executesql);
                // The script is passed as a string to EXEC (...), so it runs as its own batch, in
                // which a CREATE PROCEDURE, FUNCTION or VIEW may stand first. Quotes inside are
                // doubled, e.g. SELECT 'a' becomes EXEC ('SELECT ''a''').
                callaza_l_sContent = callaza_l_sContent.Replace("'", "''");
                callaza_l_sContent = "('" + callaza_l_sContent + "')";
                callaza_l_sQuery = "EXEC " + callaza_l_sContent;
                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sQuery);
                // The same ANSI_NULLS batch runs again after the script.
                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSp_executesql);
            }
            catch (Exception callaza_l_exError)
            {
                // Every failure surfaces with the type letter, e.g. CreateDBObject ::(V) ...,
                // including one from the existence check. It is caught by the creator that called
                // this method.
                throw new Exception("CreateDBObject ::(" + callaza_a_sType + ") " + callaza_l_exError.Message);
            }
        }

        /// <summary>
        /// Metoda, která zakládá/aktualizuje uživatelské pohledy nad tabulkami
        /// </summary>
        /// <param name="callaza_a_dsClassDataset">datová struktura s nově založenými nebo aktualizovanými položkami aktualizované aplikace</param>        
        /// <param name="callaza_a_iMaxCounter">celkový počet zakládaných objektů</param>
        /// <param name="callaza_a_iIncrementCount">jednotlivé zakládané objekty</param>
        /// <param name="callaza_a_sErrorMessage">chybová zpráva v případě neúspěšného ukončení aktualizace</param>
        /// <returns>TRUE - v případě úspěšného založení/aktualizace uživatelských pohledů; FALSE - v případě neúspěšného založení/aktualizace uživatelských pohledů</returns>
        private bool CALLAZA_m_CreateViews(DataSet callaza_a_dsClassDataset, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount,
        out string callaza_a_sErrorMessage)
        {
            // Same pattern as procedures and functions, applied to the view table; the entry point
            // calls it last.
            bool callaza_l_bReturn = true;
            callaza_a_sErrorMessage = string.Empty;

            string callaza_l_sSearchValue = string.Empty;
            string callaza_l_sSearchObjectName = string.Empty;
            string callaza_l_sSearchObjectContent = string.Empty;
            string callaza_l_sCLCReq = "CLCreate" + callaza_i_clsAddOn.CALLAZA_p_CLCReq;
            bool callaza_l_bCreate = true;

            long callaza_1_iMaximum = callaza_a_iMaxCounter;
            long callaza_1_iValue = callaza_a_iIncrementCount;

            string callaza_l_sInsertingCurrentPrompt = "";
            string callaza_l_sInsertingCurrentMessage = "";
            try
            {
                int callaza_l_iCountSPs = callaza_a_dsClassDataset.Tables["view"].Rows.Count;

                for (int callaza_l_iCounter = 1; callaza_l_iCounter <= callaza_l_iCountSPs; callaza_l_iCounter++)
                {
                    if (callaza_i_bStorno)
                    {
                        callaza_l_bReturn = false;
                        break;
                    }

                    // uid lookup as for the other SQL object tables.
                    callaza_l_sSearchValue = "uid='" + callaza_l_iCounter + "'";
                    DataRow[] callaza_l_drSPs = callaza_a_dsClassDataset.Tables["view"].Select(callaza_l_sSearchValue);
                    callaza_l_sSearchObjectName = callaza_l_drSPs[0]["name"].ToString();
                    callaza_l_sSearchObjectContent = callaza_l_drSPs[0]["content"].ToString();
                    callaza_l_sInsertingCurrentPrompt = callaza_l_sSearchObjectName;
                    callaza_l_bCreate = true;
                    if (callaza_a_dsClassDataset.Tables["view"].Columns.Contains(callaza_l_sCLCReq))
                    {
                        if (callaza_l_drSPs[0][callaza_l_sCLCReq].ToString().ToUpper() == "NO")
                        {
                            callaza_l_bCreate = false;
                        }
                    }
                    if (callaza_l_bCreate)
                    {
                        // V checks IsView in the dbo schema, drops the view if it is present and
                        // runs the content.
                        if (callaza_l_drSPs.Length > 0)
                        {
                            // založení uživatelského pohledu nad tabulkami
                            CALLAZA_m_CreateDBObject("V", callaza_l_sSearchObjectName, callaza_l_sSearchObjectContent, "");
                            callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn,
                            callaza_i_iProcessMessageWidth, callaza_l_sSearchObjectName + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
                        }
                        callaza_a_iIncrementCount++;
                        callaza_1_iValue = callaza_a_iIncrementCount;
                        CALLAZA_InsertingEventArgs callaza_l_InsertingEventArgs = new CALLAZA_InsertingEventArgs(callaza_1_iMaximum, callaza_1_iValue,
                        callaza_l_sInsertingCurrentPrompt, callaza_l_sInsertingCurrentMessage);
                        CALLAZA_m_OnInserting(callaza_l_InsertingEventArgs);
                    }
                }
            }
            catch (Exception callaza_l_exError)
            {
                // Views come last, so a failure here keeps no other kind from running. It only
                // ends the remaining view rows.
                callaza_l_bReturn = false;
                if (callaza_l_sSearchObjectName != string.Empty)
                {
                    callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn,
                    callaza_i_iProcessMessageWidth, callaza_l_sSearchObjectName + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
                    callaza_a_iIncrementCount++;
                    callaza_1_iValue = callaza_a_iIncrementCount;
                    CALLAZA_InsertingEventArgs callaza_l_InsertingEventArgs = new CALLAZA_InsertingEventArgs(callaza_1_iMaximum, callaza_1_iValue,
                    callaza_l_sInsertingCurrentPrompt, callaza_l_sInsertingCurrentMessage);
                    CALLAZA_m_OnInserting(callaza_l_InsertingEventArgs);
                }
                // Same shortening after the last ']', logging and message box as the other
                // creators.
                callaza_a_sErrorMessage = callaza_l_exError.Message;
                int callaza_l_iLoc = callaza_a_sErrorMessage.LastIndexOf("]");
                callaza_a_sErrorMessage = callaza_a_sErrorMessage.Substring((callaza_l_iLoc + 1));
                CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_sErrorMessage);
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_sErrorMessage, 1, "", "", "");
            }
            return callaza_l_bReturn;
        }

        #endregion

        #region Objekty

        // ================================== OBJEKTY ===============================

        /// <summary>
        /// Metoda, která zakládá/aktualizuje uživatelské objekty
        /// </summary>
        /// <param name="callaza_a_dsClassDataset">datová struktura s nově založenými nebo aktualizovanými položkami aktualizované aplikace</param>        
        /// <param name="callaza_a_iMaxCounter">celkový počet zakládaných objektů</param>
        /// <param name="callaza_a_iIncrementCount">jednotlivé zakládané objekty</param>
        /// <returns>TRUE - v případě úspěšného založení/aktualizace uživatelských objektů; FALSE - v případě neúspěšného založení/aktualizace uživatelských objektů</returns>
        private bool CALLAZA_m_CreateUserObjects(DataSet callaza_a_dsClassDataset, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount)
        {
            // False after a failed Add, Update or form SRF write, or after Storno. Other failures
            // throw.
            bool callaza_l_bReturn = true;
            // Set per row when the enhanced form is enabled and an SRF text is present. The SRF is
            // written only after Add or Update returned 0.
            bool callaza_l_bFormSRF = false;
            // Whether a user table named UDO4 exists decides, once per call, whether the archive,
            // enhanced-form, menu and form-column Editable properties and the UDO4 delete are
            // touched at all. The count must be exactly 1.
            string callaza_l_sUpgVerSql = "SELECT COUNT(*) FROM sysobjects WHERE name='UDO4' AND type='U'";
            bool callaza_l_bUpgradeVer935 = (callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sUpgVerSql) == "1");
            DataRowCollection callaza_l_drcCollection = null;
            DataRow[] callaza_l_drcChildTablesChildRows = null;
            DataRow[] callaza_l_drcFindColumnsChildRows = null;
            DataRow[] callaza_l_drcFormColumnsChildRows = null;
            DataRow[] callaza_l_drcEnhancedFormColumnsChildRows = null;

            // Relation names from Object rows to their child rows. The first three are read for
            // every prefixed row, and the fourth when UDO4 exists, so they must be defined in the
            // DataSet; GetChildRows throws for an unknown relation.
            string callaza_l_sObject_ChildTables = "Object_ChildTables";
            string callaza_l_sObject_FindColumns = "Object_FindColumns";
            string callaza_l_sObject_FormColumns = "Object_FormColumns";
            string callaza_l_sObject_EnhancedFormColumns = "Object_EnhancedFormColumns";

            // Localized column names. Each falls back to its plain column, Name, MenuCaption or
            // ColumnDescription, when the localized one is absent.
            string callaza_l_sLngName = "Name" + callaza_i_clsAddOn.CALLAZA_p_MessagesLng;
            string callaza_l_sLngMenuCaption = "MenuCaption" + callaza_i_clsAddOn.CALLAZA_p_MessagesLng;
            string callaza_l_sLngColumnDescription = "ColumnDescription" + callaza_i_clsAddOn.CALLAZA_p_MessagesLng;

            string callaza_l_sCode = "";
            string callaza_l_sName = "";
            string callaza_l_sObjectType = "";
            string callaza_l_sTableName = "";
            string callaza_l_sLogTableName = "";
            // Defaults that every row overwrites before use. All columns read below must exist on
            // the Object table, or the indexer throws and the method ends.
            string callaza_l_sCanCancel = "N";
            string callaza_l_sCanClose = "N";
            string callaza_l_sCanCreateDefaultForm = "N";
            string callaza_l_sCanDelete = "N";
            string callaza_l_sCanFind = "N";
            string callaza_l_sCanLog = "N";
            string callaza_l_sCanYearTransfer = "N";
            string callaza_l_sManageSeries = "N";
            string callaza_l_sExtensionName = "";
            string callaza_l_sOverwriteDllfile = "N";
            string callaza_l_sCanArchive = "N";
            string callaza_l_sEnableEnhancedForm = "N";
            string callaza_l_sRebuildEnhancedForm = "N";
            string callaza_l_sUseUniqueFormType = "N";
            string callaza_l_sFormSRF = "";
            string callaza_l_sMenuItem = "N";
            string callaza_l_sMenuUID = "";
            string callaza_l_sMenuCaption = "";
            string callaza_l_sFatherMenuID = "";
            string callaza_l_sPosition = "";

            UserObjectsMD callaza_l_sboUserObjectsMD = null;
            UserObjectMD_ChildTables callaza_l_sboUserObjectMD_ChildTables = null;
            UserObjectMD_FindColumns callaza_l_sboUserObjectMD_FindColumns = null;
            UserObjectMD_FormColumns callaza_l_sboUserObjectMD_FormColumns = null;
            UserObjectMD_EnhancedFormColumns callaza_l_sboUserObjectMD_EnhancedFormColumns = null;

            int callaza_1_iAddUDO;
            // Child line index, reset to 0 before each child collection.
            int callaza_l_iLine = 0;

            long callaza_1_iMaximum = callaza_a_iMaxCounter;
            long callaza_1_iValue = callaza_a_iIncrementCount;

            string callaza_l_sInsertingCurrentPrompt = "";
            string callaza_l_sInsertingCurrentMessage = "";

            try
            {
                // Object rows have no create switch; only the prefix check decides whether a row
                // is applied.
                callaza_l_drcCollection = callaza_a_dsClassDataset.Tables["Object"].Rows;

                foreach (DataRow callaza_l_drcRow in callaza_l_drcCollection)
                {
                    // Reset per row so an SRF decision does not carry over to the next object.
                    callaza_l_bFormSRF = false;

                    if (callaza_i_bStorno)
                    {
                        callaza_l_bReturn = false;
                        break;
                    }

                    // Code is the key for the prefix check, GetByKey, the direct deletes and the
                    // SRF update.
                    callaza_l_sCode = callaza_l_drcRow["Code"].ToString();
                    if (callaza_l_drcRow.Table.Columns.Contains(callaza_l_sLngName))
                    {
                        callaza_l_sName = callaza_l_drcRow[callaza_l_sLngName].ToString();
                    }
                    else
                    {
                        callaza_l_sName = callaza_l_drcRow["Name"].ToString();
                    }
                    callaza_l_sObjectType = callaza_l_drcRow["ObjectType"].ToString();
                    callaza_l_sTableName = callaza_l_drcRow["TableName"].ToString();
                    callaza_l_sLogTableName = callaza_l_drcRow["LogTableName"].ToString();
                    // Flags are upper-cased, and only Y counts as yes: y becomes Y, while YES, N
                    // or an empty value all give tNO.
                    callaza_l_sCanCancel = callaza_l_drcRow["CanCancel"].ToString().ToUpper();
                    callaza_l_sCanClose = callaza_l_drcRow["CanClose"].ToString().ToUpper();
                    callaza_l_sCanCreateDefaultForm = callaza_l_drcRow["CanCreateDefaultForm"].ToString().ToUpper();
                    callaza_l_sCanDelete = callaza_l_drcRow["CanDelete"].ToString().ToUpper();
                    callaza_l_sCanFind = callaza_l_drcRow["CanFind"].ToString().ToUpper();
                    callaza_l_sCanLog = callaza_l_drcRow["CanLog"].ToString().ToUpper();
                    callaza_l_sCanYearTransfer = callaza_l_drcRow["CanYearTransfer"].ToString().ToUpper();
                    callaza_l_sManageSeries = callaza_l_drcRow["ManageSeries"].ToString().ToUpper();
                    callaza_l_sExtensionName = callaza_l_drcRow["ExtensionName"].ToString();
                    callaza_l_sOverwriteDllfile = callaza_l_drcRow["OverwriteDllfile"].ToString().ToUpper();
                    callaza_l_sCanArchive = callaza_l_drcRow["CanArchive"].ToString().ToUpper();
                    callaza_l_sEnableEnhancedForm = callaza_l_drcRow["EnableEnhancedForm"].ToString().ToUpper();
                    callaza_l_sRebuildEnhancedForm = callaza_l_drcRow["RebuildEnhancedForm"].ToString().ToUpper();
                    callaza_l_sUseUniqueFormType = callaza_l_drcRow["UseUniqueFormType"].ToString().ToUpper();
                    // The SRF text may arrive with &lt; and &gt; for angle brackets. These two are
                    // turned back, and other entities are left as they are.
                    callaza_l_sFormSRF = callaza_l_drcRow["FormSRF"].ToString().Replace("&lt;", "<").Replace("&gt;", ">");
                    callaza_l_sMenuItem = callaza_l_drcRow["MenuItem"].ToString().ToUpper();
                    callaza_l_sMenuUID = callaza_l_drcRow["MenuUID"].ToString();
                    if (callaza_l_drcRow.Table.Columns.Contains(callaza_l_sLngMenuCaption))
                    {
                        callaza_l_sMenuCaption = callaza_l_drcRow[callaza_l_sLngMenuCaption].ToString();
                    }
                    else
                    {
                        callaza_l_sMenuCaption = callaza_l_drcRow["MenuCaption"].ToString();
                    }
                    callaza_l_sFatherMenuID = callaza_l_drcRow["FatherMenuID"].ToString();
                    callaza_l_sPosition = callaza_l_drcRow["Position"].ToString();

                    callaza_l_sInsertingCurrentPrompt = callaza_l_sCode;

                    // Objects whose Code contains neither prefix are only reported with the Exist
                    // text.
                    if ((callaza_l_sCode.IndexOf(callaza_i_sPrefixNamespace) != -1) || ((callaza_i_sPrefixNamespace2 != "") && (callaza_l_sCode.IndexOf(callaza_i_sPrefixNamespace2) != -1)))
                    {
                        // Any UserObjectsMD from the previous row is released and a fresh one
                        // taken, so the new object starts without earlier values.
                        if (callaza_l_sboUserObjectsMD != null)
                        {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserObjectsMD);
                            callaza_l_sboUserObjectsMD = null;
                        }
                        callaza_l_sboUserObjectsMD = (UserObjectsMD)callaza_i_sboCompany.GetBusinessObject(BoObjectTypes.oUserObjectsMD);

                        // Not found by Code: a new object is filled in and added.
                        if (!(callaza_l_sboUserObjectsMD.GetByKey(callaza_l_sCode)))
                        {
                            // nový objekt
                            callaza_l_sboUserObjectsMD.Code = callaza_l_sCode;
                            callaza_l_sboUserObjectsMD.Name = callaza_l_sName;
                            CALLAZA_m_SetUserObjectType(callaza_l_sboUserObjectsMD, callaza_l_sObjectType);
                            callaza_l_sboUserObjectsMD.TableName = callaza_l_sTableName;
                            // DBNull reads as an empty string here, so an empty or missing value
                            // leaves LogTableName unset.
                            if ((callaza_l_sLogTableName != null) && (callaza_l_sLogTableName != ""))
                            {
                                callaza_l_sboUserObjectsMD.LogTableName = callaza_l_sLogTableName;
                            }
                            callaza_l_sboUserObjectsMD.CanCancel = (callaza_l_sCanCancel == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                            callaza_l_sboUserObjectsMD.CanClose = (callaza_l_sCanClose == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                            callaza_l_sboUserObjectsMD.CanCreateDefaultForm = (callaza_l_sCanCreateDefaultForm == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                            callaza_l_sboUserObjectsMD.CanDelete = (callaza_l_sCanDelete == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                            callaza_l_sboUserObjectsMD.CanFind = (callaza_l_sCanFind == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                            callaza_l_sboUserObjectsMD.CanLog = (callaza_l_sCanLog == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                            callaza_l_sboUserObjectsMD.CanYearTransfer = (callaza_l_sCanYearTransfer == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                            callaza_l_sboUserObjectsMD.ManageSeries = (callaza_l_sManageSeries == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                            callaza_l_sboUserObjectsMD.OverwriteDllfile = (callaza_l_sOverwriteDllfile == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                            // ExtensionName is set only when given. CanArchive is set only
                            // together with an extension name, and only when UDO4 exists.
                            if (!(string.IsNullOrEmpty(callaza_l_sExtensionName)))
                            {
                                callaza_l_sboUserObjectsMD.ExtensionName = callaza_l_sExtensionName;
                                if (callaza_l_bUpgradeVer935)
                                {
                                    callaza_l_sboUserObjectsMD.CanArchive = (callaza_l_sCanArchive == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                }
                            }

                            // Enhanced form, unique form type and menu settings are written only
                            // when UDO4 exists.
                            if (callaza_l_bUpgradeVer935)
                            {
                                callaza_l_sboUserObjectsMD.EnableEnhancedForm = (callaza_l_sEnableEnhancedForm == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                callaza_l_sboUserObjectsMD.RebuildEnhancedForm = (callaza_l_sRebuildEnhancedForm == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                callaza_l_sboUserObjectsMD.UseUniqueFormType = (callaza_l_sUseUniqueFormType == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                if ((callaza_l_sEnableEnhancedForm == "Y") && (callaza_l_sFormSRF != ""))
                                {
                                    callaza_l_bFormSRF = true;
                                }
                                callaza_l_sboUserObjectsMD.MenuItem = (callaza_l_sMenuItem == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                // With MenuItem Y, FatherMenuID and Position must parse as
                                // integers. An empty or non-numeric value throws and ends the
                                // whole object run.
                                if (callaza_l_sMenuItem == "Y")
                                {
                                    callaza_l_sboUserObjectsMD.MenuUID = callaza_l_sMenuUID;
                                    callaza_l_sboUserObjectsMD.MenuCaption = callaza_l_sMenuCaption;
                                    callaza_l_sboUserObjectsMD.FatherMenuID = int.Parse(callaza_l_sFatherMenuID);
                                    callaza_l_sboUserObjectsMD.Position = int.Parse(callaza_l_sPosition);
                                }
                            }

                            callaza_l_drcChildTablesChildRows = callaza_l_drcRow.GetChildRows(callaza_l_sObject_ChildTables);
                            if (callaza_l_drcChildTablesChildRows.Length > 0)
                            {
                                callaza_l_sboUserObjectMD_ChildTables = null;
                                callaza_l_sboUserObjectMD_ChildTables = callaza_l_sboUserObjectsMD.ChildTables;
                                string callaza_l_sUDOChildTable_TableName = "";
                                string callaza_l_sUDOChildTable_LogTableName = "";
                                callaza_l_iLine = 0;
                                foreach (DataRow callaza_l_drcChildTablesChildRow in callaza_l_drcChildTablesChildRows)
                                {
                                    if (callaza_l_iLine > 0)
                                    {
                                        callaza_l_sboUserObjectMD_ChildTables.Add();
                                    }
                                    callaza_l_sboUserObjectMD_ChildTables.SetCurrentLine(callaza_l_iLine);
                                    callaza_l_sUDOChildTable_TableName = callaza_l_drcChildTablesChildRow["TableName"].ToString();
                                    callaza_l_sUDOChildTable_LogTableName = callaza_l_drcChildTablesChildRow["LogTableName"].ToString();
                                    callaza_l_sboUserObjectMD_ChildTables.TableName = callaza_l_sUDOChildTable_TableName;
                                    callaza_l_sboUserObjectMD_ChildTables.LogTableName = callaza_l_sUDOChildTable_LogTableName;
                                    callaza_l_iLine++;
                                }
                            }

                            // Find columns use the same line pattern. The description prefers the
                            // localized ColumnDescription column.
                            callaza_l_drcFindColumnsChildRows = callaza_l_drcRow.GetChildRows(callaza_l_sObject_FindColumns);
                            if (callaza_l_drcFindColumnsChildRows.Length > 0)
                            {
                                callaza_l_sboUserObjectMD_FindColumns = null;
                                callaza_l_sboUserObjectMD_FindColumns = callaza_l_sboUserObjectsMD.FindColumns;
                                string callaza_l_sUDOFindColumn_ColumnAlias = "";
                                String callaza_l_sUDOFindColumn_ColumnDescription = "";
                                callaza_l_iLine = 0;
                                foreach (DataRow callaza_l_drcFindColumnsChildRow in callaza_l_drcFindColumnsChildRows)
                                {
                                    if (callaza_l_iLine > 0)
                                    {
                                        callaza_l_sboUserObjectMD_FindColumns.Add();
                                    }
                                    callaza_l_sboUserObjectMD_FindColumns.SetCurrentLine(callaza_l_iLine);
                                    callaza_l_sUDOFindColumn_ColumnAlias = callaza_l_drcFindColumnsChildRow["ColumnAlias"].ToString();
                                    if (callaza_l_drcFindColumnsChildRow.Table.Columns.Contains(callaza_l_sLngColumnDescription))
                                    {
                                        callaza_l_sUDOFindColumn_ColumnDescription = callaza_l_drcFindColumnsChildRow[callaza_l_sLngColumnDescription].ToString();
                                    }
                                    else
                                    {
                                        callaza_l_sUDOFindColumn_ColumnDescription = callaza_l_drcFindColumnsChildRow["ColumnDescription"].ToString();
                                    }
                                    callaza_l_sboUserObjectMD_FindColumns.ColumnAlias = callaza_l_sUDOFindColumn_ColumnAlias;
                                    callaza_l_sboUserObjectMD_FindColumns.ColumnDescription = callaza_l_sUDOFindColumn_ColumnDescription;
                                    callaza_l_iLine++;
                                }
                            }

                            // Form columns: SonNumber must parse as an integer. The description
                            // column is Form plus the localized ColumnDescription name, e.g.
                            // FormColumnDescriptionEN, with FormColumnDescription as fallback.
                            callaza_l_drcFormColumnsChildRows = callaza_l_drcRow.GetChildRows(callaza_l_sObject_FormColumns);
                            if (callaza_l_drcFormColumnsChildRows.Length > 0)
                            {
                                callaza_l_sboUserObjectMD_FormColumns = callaza_l_sboUserObjectsMD.FormColumns;
                                string callaza_l_sUDOFormColumn_FormColumnDescription = "";
                                callaza_l_iLine = 0;
                                foreach (DataRow callaza_l_drcEnhancedFormColumnsChildRow in callaza_l_drcFormColumnsChildRows)
                                {
                                    if (callaza_l_iLine > 0)
                                    {
                                        callaza_l_sboUserObjectMD_FormColumns.Add();
                                    }
                                    callaza_l_sboUserObjectMD_FormColumns.SetCurrentLine(callaza_l_iLine);
                                    callaza_l_sboUserObjectMD_FormColumns.SonNumber = int.Parse(callaza_l_drcEnhancedFormColumnsChildRow["SonNumber"].ToString());
                                    callaza_l_sboUserObjectMD_FormColumns.FormColumnAlias = callaza_l_drcEnhancedFormColumnsChildRow["FormColumnAlias"].ToString();
                                    if (callaza_l_drcEnhancedFormColumnsChildRow.Table.Columns.Contains("Form" + callaza_l_sLngColumnDescription))
                                    {
                                        callaza_l_sUDOFormColumn_FormColumnDescription =
                                        callaza_l_drcEnhancedFormColumnsChildRow["Form" + callaza_l_sLngColumnDescription].ToString();
                                    }
                                    else
                                    {
                                        callaza_l_sUDOFormColumn_FormColumnDescription =
                                        callaza_l_drcEnhancedFormColumnsChildRow["FormColumnDescription"].ToString();
                                    }
                                    callaza_l_sboUserObjectMD_FormColumns.FormColumnDescription = callaza_l_sUDOFormColumn_FormColumnDescription;
                                    // Editable on form columns is set only when UDO4 exists. The
                                    // value is compared without upper-casing, so y gives tNO.
                                    if (callaza_l_bUpgradeVer935)
                                    {
                                        callaza_l_sboUserObjectMD_FormColumns.Editable =
                                        (callaza_l_drcEnhancedFormColumnsChildRow["Editable"].ToString() == "Y")
                                        ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                    }
                                    callaza_l_iLine++;
                                }
                            }
                            // Enhanced form columns are handled only when UDO4 exists. ChildNumber
                            // must parse, ColumnNumber is parsed only when not empty, and Editable
                            // and ColumnIsUsed accept only an upper-case Y.
                            if (callaza_l_bUpgradeVer935)
                            {
                                callaza_l_drcEnhancedFormColumnsChildRows = callaza_l_drcRow.GetChildRows(callaza_l_sObject_EnhancedFormColumns);
                                if (callaza_l_drcEnhancedFormColumnsChildRows.Length > 0)
                                {
                                    callaza_l_sboUserObjectMD_EnhancedFormColumns = callaza_l_sboUserObjectsMD.EnhancedFormColumns;
                                    string callaza_l_sUDOEnhancedFormColumn_ColumnDescription = "";
                                    callaza_l_iLine = 0;
                                    foreach (DataRow callaza_l_drcEnhancedFormColumnsChildRow in callaza_l_drcEnhancedFormColumnsChildRows)
                                    {
                                        if (callaza_l_iLine > 0)
                                        {
                                            callaza_l_sboUserObjectMD_EnhancedFormColumns.Add();
                                        }
                                        callaza_l_sboUserObjectMD_EnhancedFormColumns.SetCurrentLine(callaza_l_iLine);
                                        callaza_l_sboUserObjectMD_EnhancedFormColumns.ChildNumber =
                                        int.Parse(callaza_l_drcEnhancedFormColumnsChildRow["ChildNumber"].ToString());
                                        callaza_l_sboUserObjectMD_EnhancedFormColumns.ColumnAlias =
                                        callaza_l_drcEnhancedFormColumnsChildRow["ColumnAlias"].ToString();
                                        if (callaza_l_drcEnhancedFormColumnsChildRow.Table.Columns.Contains(callaza_l_sLngColumnDescription))
                                        {
                                            callaza_l_sUDOEnhancedFormColumn_ColumnDescription =
                                            callaza_l_drcEnhancedFormColumnsChildRow[callaza_l_sLngColumnDescription].ToString();
                                        }
                                        else
                                        {
                                            callaza_l_sUDOEnhancedFormColumn_ColumnDescription =
                                            callaza_l_drcEnhancedFormColumnsChildRow["ColumnDescription"].ToString();
                                        }
                                        callaza_l_sboUserObjectMD_EnhancedFormColumns.ColumnDescription = callaza_l_sUDOEnhancedFormColumn_ColumnDescription;
                                        callaza_l_sboUserObjectMD_EnhancedFormColumns.Editable =
                                        (callaza_l_drcEnhancedFormColumnsChildRow["Editable"].ToString() == "Y")
                                        ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                        callaza_l_sboUserObjectMD_EnhancedFormColumns.ColumnIsUsed =
                                        (callaza_l_drcEnhancedFormColumnsChildRow["ColumnIsUsed"].ToString() == "Y")
                                        ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                        if (callaza_l_drcEnhancedFormColumnsChildRow["ColumnNumber"].ToString() != "")
                                        {
                                            callaza_l_sboUserObjectMD_EnhancedFormColumns.ColumnNumber =
                                            int.Parse(callaza_l_drcEnhancedFormColumnsChildRow["ColumnNumber"].ToString());
                                        }
                                        callaza_l_iLine++;
                                    }
                                }
                            }

                            // Add saves the object together with all child lines set above; 0
                            // means success.
                            callaza_1_iAddUDO = callaza_l_sboUserObjectsMD.Add();
                            if (callaza_1_iAddUDO == 0)
                            {
                                // With an SRF pending, the reported outcome depends on the direct
                                // SQL update that follows the Add.
                                if (callaza_l_bFormSRF)
                                {
                                    string callaza_l_sError = CALLAZA_m_UpdateFormSrf(callaza_l_sCode, callaza_l_sFormSRF);
                                    // A non-empty return is the error text. The object itself
                                    // stays added, but the step counts as failed.
                                    if (callaza_l_sError != "")
                                    {
                                        callaza_l_bReturn = false;
                                        callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                                        callaza_l_sCode + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
                                        // The second AlignMessage result replaces the first, so
                                        // the progress event carries the SRF error text.
                                        callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                                        callaza_l_sError, callaza_i_sDistance);
                                    }
                                    else
                                    {
                                        // SRF written: reported with the Exist text.
                                        callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                                        callaza_l_sCode + callaza_i_sDistance + callaza_i_sExist, callaza_i_sDistance);
                                    }
                                }
                                else
                                {
                                    // Added without an SRF: GenOK text.
                                    callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                                    callaza_l_sCode + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);
                                }
                            }
                            else
                            {
                                // A failed Add marks the step failed and passes the label
                                // CreateUserObjects to the error log; the loop continues.
                                callaza_l_bReturn = false;
                                callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                               callaza_l_sCode + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
                                CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, "CreateUserObjects");
                            }
                        }
                        else
                        {
                            // modifikace objektu
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserObjectsMD);
                            // The object loaded by GetByKey is released before the direct deletes
                            // below. A new instance is loaded afterwards, so that load happens
                            // after the rows for this Code were removed.
                            callaza_l_sboUserObjectsMD = null;

                            // mazání dceřiných tabulek
                            string callaza_l_sqlDelU = "DELETE FROM \"UDO2\" WHERE \"Code\"='" + callaza_l_sCode.Replace("'", "''") + "'";

                            // The UDO2 DELETE for this Code goes through a CALLAZA_DataSupply that
                            // is disposed right after construction. The next two deletes use
                            // CALLAZA_m_ExecSQLCommand instead.
                            CALLAZA_DataSupply callaza_l_sboRecset = new CALLAZA_DataSupply(callaza_i_sboCompany, callaza_l_sqlDelU);
                            callaza_l_sboRecset.Dispose();
                            callaza_l_sboRecset = null;

                            //mazání hledacích sloupců
                            string callaza_l_sqlDelUf = "DELETE FROM \"UDO3\" WHERE \"Code\"=N'" + callaza_l_sCode.Replace("'", "''") + "'";
                            callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sqlDelUf);

                            // mazání sloupců ve formu
                            if (callaza_l_bUpgradeVer935)
                            {
                                // UDO4 rows are deleted only when that table exists, the same
                                // condition that guards every enhanced-form setting.
                                string callaza_l_sqlDelUs = "DELETE FROM \"UDO4\" WHERE \"Code\"=N'" + callaza_l_sCode.Replace("'", "''") + "'";
                                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sqlDelUs);
                            }

                            // Reloaded after the deletes. Only when this reload succeeds is
                            // anything compared and updated.
                            callaza_l_sboUserObjectsMD = (UserObjectsMD)callaza_i_sboCompany.GetBusinessObject(BoObjectTypes.oUserObjectsMD);
                            if (callaza_l_sboUserObjectsMD.GetByKey(callaza_l_sCode))
                            {
                                // název objektu
                                if (callaza_l_sboUserObjectsMD.Name != callaza_l_sName)
                                {
                                    callaza_l_sboUserObjectsMD.Name = callaza_l_sName;
                                }
                                // cancel
                                if (((callaza_l_sboUserObjectsMD.CanCancel == BoYesNoEnum.tYES) && (callaza_l_sCanCancel != "Y")) ||
                                ((callaza_l_sboUserObjectsMD.CanCancel == BoYesNoEnum.tNO) && (callaza_l_sCanCancel == "Y")))
                                {
                                    callaza_l_sboUserObjectsMD.CanCancel = (callaza_l_sCanCancel == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                }
                                // close
                                if (((callaza_l_sboUserObjectsMD.CanClose == BoYesNoEnum.tYES) && (callaza_l_sCanClose != "Y")) ||
                                ((callaza_l_sboUserObjectsMD.CanClose == BoYesNoEnum.tNO) && (callaza_l_sCanClose == "Y")))
                                {
                                    callaza_l_sboUserObjectsMD.CanClose = (callaza_l_sCanClose == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                }
                                // create default form
                                if (((callaza_l_sboUserObjectsMD.CanCreateDefaultForm == BoYesNoEnum.tYES) && (callaza_l_sCanCreateDefaultForm != "Y")) ||
                                ((callaza_l_sboUserObjectsMD.CanCreateDefaultForm == BoYesNoEnum.tNO) && (callaza_l_sCanCreateDefaultForm == "Y")))
                                {
                                    callaza_l_sboUserObjectsMD.CanCreateDefaultForm = (callaza_l_sCanCreateDefaultForm == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                }
                                // delete
                                if (((callaza_l_sboUserObjectsMD.CanDelete == BoYesNoEnum.tYES) && (callaza_l_sCanDelete != "Y")) ||
                                ((callaza_l_sboUserObjectsMD.CanDelete == BoYesNoEnum.tNO) && (callaza_l_sCanDelete == "Y")))
                                {
                                    callaza_l_sboUserObjectsMD.CanDelete = (callaza_l_sCanDelete == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                }
                                // find
                                if (((callaza_l_sboUserObjectsMD.CanFind == BoYesNoEnum.tYES) && (callaza_l_sCanFind != "Y")) ||
                                ((callaza_l_sboUserObjectsMD.CanFind == BoYesNoEnum.tNO) && (callaza_l_sCanFind == "Y")))
                                {
                                    callaza_l_sboUserObjectsMD.CanFind = (callaza_l_sCanFind == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                }
                                // log
                                if (((callaza_l_sboUserObjectsMD.CanLog == BoYesNoEnum.tYES) && (callaza_l_sCanLog != "Y")) ||
                                ((callaza_l_sboUserObjectsMD.CanLog == BoYesNoEnum.tNO) && (callaza_l_sCanLog == "Y")))
                                {
                                    callaza_l_sboUserObjectsMD.CanLog = (callaza_l_sCanLog == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                }
                                // year transfer
                                if (((callaza_l_sboUserObjectsMD.CanYearTransfer == BoYesNoEnum.tYES) && (callaza_l_sCanYearTransfer != "Y")) ||
                                ((callaza_l_sboUserObjectsMD.CanYearTransfer == BoYesNoEnum.tNO) && (callaza_l_sCanYearTransfer == "Y")))
                                {
                                    callaza_l_sboUserObjectsMD.CanYearTransfer = (callaza_l_sCanYearTransfer == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                }
                                // overwrite dll file
                                if (((callaza_l_sboUserObjectsMD.OverwriteDllfile == BoYesNoEnum.tYES) && (callaza_l_sOverwriteDllfile != "Y")) ||
                                ((callaza_l_sboUserObjectsMD.OverwriteDllfile == BoYesNoEnum.tNO) && (callaza_l_sOverwriteDllfile == "Y")))
                                {
                                    callaza_l_sboUserObjectsMD.OverwriteDllfile = (callaza_l_sOverwriteDllfile == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                }
                                // extension name
                                if (callaza_l_sboUserObjectsMD.ExtensionName != callaza_l_sExtensionName)
                                {
                                    callaza_l_sboUserObjectsMD.ExtensionName = callaza_l_sExtensionName;
                                    if (callaza_l_bUpgradeVer935)
                                    {
                                        callaza_l_sboUserObjectsMD.CanArchive = (callaza_l_sCanArchive == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                    }
                                }
                                // These properties are written on every update without comparison,
                                // so the row's values always replace the stored ones.
                                if (callaza_l_bUpgradeVer935)
                                {
                                    // enable enhanced form
                                    callaza_l_sboUserObjectsMD.EnableEnhancedForm = (callaza_l_sEnableEnhancedForm == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                    // rebuild enhanced form
                                    callaza_l_sboUserObjectsMD.RebuildEnhancedForm = (callaza_l_sRebuildEnhancedForm == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                    // use unique form type
                                    callaza_l_sboUserObjectsMD.UseUniqueFormType = (callaza_l_sUseUniqueFormType == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                    // Same SRF rule as on creation; the write happens only after a
                                    // successful Update.
                                    if ((callaza_l_sEnableEnhancedForm == "Y") && (callaza_l_sFormSRF != ""))
                                    {
                                        callaza_l_bFormSRF = true;
                                    }
                                    // menu item
                                    callaza_l_sboUserObjectsMD.MenuItem = (callaza_l_sMenuItem == "Y") ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                    if (callaza_l_sMenuItem == "Y")
                                    {
                                        callaza_l_sboUserObjectsMD.MenuUID = callaza_l_sMenuUID;
                                        callaza_l_sboUserObjectsMD.MenuCaption = callaza_l_sMenuCaption;
                                        callaza_l_sboUserObjectsMD.FatherMenuID = int.Parse(callaza_l_sFatherMenuID);
                                        callaza_l_sboUserObjectsMD.Position = int.Parse(callaza_l_sPosition);
                                    }
                                }

                                // Child tables, find columns and form columns are written again
                                // from the rows, using the same line pattern as on creation.
                                callaza_l_drcChildTablesChildRows = callaza_l_drcRow.GetChildRows(callaza_l_sObject_ChildTables);
                                if (callaza_l_drcChildTablesChildRows.Length > 0)
                                {
                                    callaza_l_sboUserObjectMD_ChildTables = null;
                                    callaza_l_sboUserObjectMD_ChildTables = callaza_l_sboUserObjectsMD.ChildTables;
                                    string callaza_l_sUDOChildTable_TableName = "";
                                    string callaza_l_sUDOChildTable_LogTableName = "";
                                    callaza_l_iLine = 0;
                                    foreach (DataRow callaza_l_drcChildTablesChildRow in callaza_l_drcChildTablesChildRows)
                                    {
                                        if (callaza_l_iLine > 0)
                                        {
                                            callaza_l_sboUserObjectMD_ChildTables.Add();
                                        }
                                        callaza_l_sboUserObjectMD_ChildTables.SetCurrentLine(callaza_l_iLine);
                                        callaza_l_sUDOChildTable_TableName = callaza_l_drcChildTablesChildRow["TableName"].ToString();
                                        callaza_l_sUDOChildTable_LogTableName = callaza_l_drcChildTablesChildRow["LogTableName"].ToString();
                                        callaza_l_sboUserObjectMD_ChildTables.TableName = callaza_l_sUDOChildTable_TableName;
                                        callaza_l_sboUserObjectMD_ChildTables.LogTableName = callaza_l_sUDOChildTable_LogTableName;
                                        callaza_l_iLine++;
                                    }
                                }

                                callaza_l_drcFindColumnsChildRows = callaza_l_drcRow.GetChildRows(callaza_l_sObject_FindColumns);
                                if (callaza_l_drcFindColumnsChildRows.Length > 0)
                                {
                                    callaza_l_sboUserObjectMD_FindColumns = null;
                                    callaza_l_sboUserObjectMD_FindColumns = callaza_l_sboUserObjectsMD.FindColumns;
                                    string callaza_l_sUDOFindColumn_ColumnAlias = "";
                                    String callaza_l_sUDOFindColumn_ColumnDescription = "";
                                    callaza_l_iLine = 0;
                                    foreach (DataRow callaza_l_drcFindColumnsChildRow in callaza_l_drcFindColumnsChildRows)
                                    {
                                        if (callaza_l_iLine > 0)
                                        {
                                            callaza_l_sboUserObjectMD_FindColumns.Add();
                                        }
                                        callaza_l_sboUserObjectMD_FindColumns.SetCurrentLine(callaza_l_iLine);
                                        callaza_l_sUDOFindColumn_ColumnAlias = callaza_l_drcFindColumnsChildRow["ColumnAlias"].ToString();
                                        if (callaza_l_drcFindColumnsChildRow.Table.Columns.Contains(callaza_l_sLngColumnDescription))
                                        {
                                            callaza_l_sUDOFindColumn_ColumnDescription = callaza_l_drcFindColumnsChildRow[callaza_l_sLngColumnDescription].ToString();
                                        }
                                        else
                                        {
                                            callaza_l_sUDOFindColumn_ColumnDescription = callaza_l_drcFindColumnsChildRow["ColumnDescription"].ToString();
                                        }
                                        callaza_l_sboUserObjectMD_FindColumns.ColumnAlias = callaza_l_sUDOFindColumn_ColumnAlias;
                                        callaza_l_sboUserObjectMD_FindColumns.ColumnDescription = callaza_l_sUDOFindColumn_ColumnDescription;
                                        callaza_l_iLine++;
                                    }
                                }

                                callaza_l_drcFormColumnsChildRows = callaza_l_drcRow.GetChildRows(callaza_l_sObject_FormColumns);
                                if (callaza_l_drcFormColumnsChildRows.Length > 0)
                                {
                                    callaza_l_sboUserObjectMD_FormColumns = callaza_l_sboUserObjectsMD.FormColumns;
                                    string callaza_l_sUDOFormColumn_FormColumnDescription = "";
                                    callaza_l_iLine = 0;
                                    foreach (DataRow callaza_l_drcEnhancedFormColumnsChildRow in callaza_l_drcFormColumnsChildRows)
                                    {
                                        if (callaza_l_iLine > 0)
                                        {
                                            callaza_l_sboUserObjectMD_FormColumns.Add();
                                        }
                                        callaza_l_sboUserObjectMD_FormColumns.SetCurrentLine(callaza_l_iLine);
                                        callaza_l_sboUserObjectMD_FormColumns.SonNumber = int.Parse(callaza_l_drcEnhancedFormColumnsChildRow["SonNumber"].ToString());
                                        callaza_l_sboUserObjectMD_FormColumns.FormColumnAlias = callaza_l_drcEnhancedFormColumnsChildRow["FormColumnAlias"].ToString();
                                        if (callaza_l_drcEnhancedFormColumnsChildRow.Table.Columns.Contains("Form" + callaza_l_sLngColumnDescription))
                                        {
                                            callaza_l_sUDOFormColumn_FormColumnDescription =
                                            callaza_l_drcEnhancedFormColumnsChildRow["Form" + callaza_l_sLngColumnDescription].ToString();
                                        }
                                        else
                                        {
                                            callaza_l_sUDOFormColumn_FormColumnDescription =
                                            callaza_l_drcEnhancedFormColumnsChildRow["FormColumnDescription"].ToString();
                                        }
                                        callaza_l_sboUserObjectMD_FormColumns.FormColumnDescription = callaza_l_sUDOFormColumn_FormColumnDescription;
                                        if (callaza_l_bUpgradeVer935)
                                        {
                                            callaza_l_sboUserObjectMD_FormColumns.Editable =
                                            (callaza_l_drcEnhancedFormColumnsChildRow["Editable"].ToString() == "Y")
                                            ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                        }
                                        callaza_l_iLine++;
                                    }
                                }
                                // Enhanced form columns are rebuilt with the same rules as on
                                // creation, only when UDO4 exists.
                                if (callaza_l_bUpgradeVer935)
                                {
                                    callaza_l_drcEnhancedFormColumnsChildRows = callaza_l_drcRow.GetChildRows(callaza_l_sObject_EnhancedFormColumns);
                                    if (callaza_l_drcEnhancedFormColumnsChildRows.Length > 0)
                                    {
                                        callaza_l_sboUserObjectMD_EnhancedFormColumns = callaza_l_sboUserObjectsMD.EnhancedFormColumns;
                                        string callaza_l_sUDOEnhancedFormColumn_ColumnDescription = "";
                                        callaza_l_iLine = 0;
                                        foreach (DataRow callaza_l_drcEnhancedFormColumnsChildRow in callaza_l_drcEnhancedFormColumnsChildRows)
                                        {
                                            if (callaza_l_iLine > 0)
                                            {
                                                callaza_l_sboUserObjectMD_EnhancedFormColumns.Add();
                                            }
                                            callaza_l_sboUserObjectMD_EnhancedFormColumns.SetCurrentLine(callaza_l_iLine);
                                            callaza_l_sboUserObjectMD_EnhancedFormColumns.ChildNumber =
                                            int.Parse(callaza_l_drcEnhancedFormColumnsChildRow["ChildNumber"].ToString());
                                            callaza_l_sboUserObjectMD_EnhancedFormColumns.ColumnAlias =
                                            callaza_l_drcEnhancedFormColumnsChildRow["ColumnAlias"].ToString();
                                            if (callaza_l_drcEnhancedFormColumnsChildRow.Table.Columns.Contains(callaza_l_sLngColumnDescription))
                                            {
                                                callaza_l_sUDOEnhancedFormColumn_ColumnDescription =
                                                callaza_l_drcEnhancedFormColumnsChildRow[callaza_l_sLngColumnDescription].ToString();
                                            }
                                            else
                                            {
                                                callaza_l_sUDOEnhancedFormColumn_ColumnDescription =
                                                callaza_l_drcEnhancedFormColumnsChildRow["ColumnDescription"].ToString();
                                            }
                                            callaza_l_sboUserObjectMD_EnhancedFormColumns.ColumnDescription = callaza_l_sUDOEnhancedFormColumn_ColumnDescription;
                                            callaza_l_sboUserObjectMD_EnhancedFormColumns.Editable =
                                            (callaza_l_drcEnhancedFormColumnsChildRow["Editable"].ToString() == "Y")
                                            ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                            callaza_l_sboUserObjectMD_EnhancedFormColumns.ColumnIsUsed =
                                            (callaza_l_drcEnhancedFormColumnsChildRow["ColumnIsUsed"].ToString() == "Y")
                                            ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                                            if (callaza_l_drcEnhancedFormColumnsChildRow["ColumnNumber"].ToString() != "")
                                            {
                                                callaza_l_sboUserObjectMD_EnhancedFormColumns.ColumnNumber =
                                                int.Parse(callaza_l_drcEnhancedFormColumnsChildRow["ColumnNumber"].ToString());
                                            }
                                            callaza_l_iLine++;
                                        }
                                    }
                                }

                                // Update writes all changes and child lines collected above; 0
                                // means success.
                                callaza_1_iAddUDO = callaza_l_sboUserObjectsMD.Update();
                                if (callaza_1_iAddUDO == 0)
                                {
                                    // The SRF is written only after a successful Update; a failed
                                    // SRF write makes the step fail but keeps the update.
                                    if (callaza_l_bFormSRF)
                                    {
                                        string callaza_l_sError = CALLAZA_m_UpdateFormSrf(callaza_l_sCode, callaza_l_sFormSRF);
                                        if (callaza_l_sError != "")
                                        {
                                            callaza_l_bReturn = false;
                                            callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                                           callaza_l_sCode + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
                                            callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                                            callaza_l_sError, callaza_i_sDistance);
                                        }
                                        else
                                        {
                                            callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                                            callaza_l_sCode + callaza_i_sDistance + callaza_i_sExist, callaza_i_sDistance);
                                        }
                                    }
                                    else
                                    {
                                        // A successful Update without an SRF is reported with the
                                        // Exist text, not with ModOK.
                                        callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                                        callaza_l_sCode + callaza_i_sDistance + callaza_i_sExist, callaza_i_sDistance);
                                    }
                                }
                                else
                                {
                                    // A failed Update marks the step failed under the label
                                    // CreateUserObjects; the loop continues.
                                    callaza_l_bReturn = false;
                                    callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                                   callaza_l_sCode + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
                                    CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, "CreateUserObjects");
                                }
                            }
                        }
                    }
                    else
                    {
                        // Not prefixed: reported as existing, with no metadata call.
                        callaza_l_sInsertingCurrentMessage = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_iProcessMessageWidth,
                        callaza_l_sCode + callaza_i_sDistance + callaza_i_sExist, callaza_i_sDistance);
                    }
                    // The counter and event run for every Object row, including rows without a
                    // prefix, since this step has no create switch.
                    callaza_a_iIncrementCount++;
                    callaza_1_iValue = callaza_a_iIncrementCount;

                    CALLAZA_InsertingEventArgs callaza_l_InsertingEventArgs = new CALLAZA_InsertingEventArgs(callaza_1_iMaximum, callaza_1_iValue,
                    callaza_l_sInsertingCurrentPrompt, callaza_l_sInsertingCurrentMessage);
                    CALLAZA_m_OnInserting(callaza_l_InsertingEventArgs);
                }
            }
            catch (Exception callaza_l_exError)
            {
                // An exception ends all remaining objects and is rethrown with CreateUserObjects
                // :: in front, for the entry point to log and show.
                callaza_l_bReturn = false;
                CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, "CreateUserObjects");
                throw new Exception("CreateUserObjects :: " + callaza_l_exError.Message);
            }
            finally
            {
                // Releases the UserObjectsMD still held, on every exit path.
                if (callaza_l_sboUserObjectsMD != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserObjectsMD);
                    callaza_l_sboUserObjectsMD = null;
                }
            }
            return callaza_l_bReturn;
        }

        /// <summary>
        /// Nastavuje typ objektu uživatelského objektu podle zadaného parametru
        /// </summary>
        /// <param name="callaza_a_sboUserObjectsMD">instance uživatelského objektu</param>
        /// <param name="callaza_a_sObjectType">zadaný typ objektu uživatelského objektu</param>
        private void CALLAZA_m_SetUserObjectType(UserObjectsMD callaza_a_sboUserObjectsMD, string callaza_a_sObjectType)
        {
            // Only master data and document are recognised, case-insensitive and trimmed; anything
            // else leaves ObjectType as it is.
            switch (callaza_a_sObjectType.ToUpper().Trim())
            {
                case "BOUD_MASTERDATA":
                    callaza_a_sboUserObjectsMD.ObjectType = BoUDOObjType.boud_MasterData;
                    break;
                case "BOUD_DOCUMENT":
                    callaza_a_sboUserObjectsMD.ObjectType = BoUDOObjType.boud_Document;
                    break;
            }
        }

        /// <summary>
        /// Aktualizace definice form u objektu - nová SRF
        /// </summary>
        /// <param name="callaza_a_sCode">kód UDO aktualizovaného objektu</param>
        /// <param name="callaza_a_sFormSRF">definice nové ukázky formuláře objektu</param>
        /// <returns>řětezec s definicí případné chyby; "" - v případě úspěšného ukončení akce má řetězec prázdný obsah</returns>
        private string CALLAZA_m_UpdateFormSrf(string callaza_a_sCode, string callaza_a_sFormSRF)
        {
            // Empty means success; otherwise it holds the error text.
            string callaza_l_sReturn = "";
            try
            {
                // Writes the SRF into NewFormSrf of the OUDO row for this Code. Both values have
                // quotes doubled and sit in Unicode N'...' literals.
                string callaza_l_sSql = "UPDATE \"OUDO\" SET \"NewFormSrf\"=N'" + callaza_a_sFormSRF.Replace("'", "''") + "' WHERE \"Code\"=N'" + callaza_a_sCode.Replace("'", "''") + "'";
                // The command reports its own error through the out parameter, and the catch turns
                // any exception into the returned text, so this method does not throw.
                callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSql, out callaza_l_sReturn);
            }
            catch (Exception callaza_l_exError)
            {
                callaza_l_sReturn = callaza_l_exError.Message;
            }
            return callaza_l_sReturn;
        }

        #endregion

        #endregion

        #region === UDÁLOSTI ===

        /// <summary>
        /// Událost - Inserting
        /// </summary>
        /// <param name="callaza_EventArgs">struktura probíhající události</param>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            // Without subscribers nothing happens. Handlers run synchronously on the loop's thread
            // between rows, so a slow handler delays the next object, and one that sets
            // CALLAZA_p_Storno stops the loop at its next check.
            if (callaza_Inserting != null)
            {
                callaza_Inserting(this, callaza_EventArgs);
            }
        }

        #endregion
    }
}

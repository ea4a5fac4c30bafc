/*
 * Reads a form's data-source description from an XML file into a DataSet and applies it to an SAP
 * Business One form. It creates user data sources and binds edit fields, combo boxes, check boxes,
 * option buttons, folders and matrix columns to them. It fills combo valid values from fixed lists
 * or from SQL queries, records table/field mappings, and groups folders and option buttons. The
 * generate method walks the DataSet's top-level tables and hands the item, combo, matrix and group
 * tables to their handlers, which reach nested rows through the relations ReadXml infers. All
 * handlers share the DataSet, the wrapped form and the list of aliases already created, so an
 * alias used by several controls gets a single user data source. Each level catches failures and
 * rethrows them with its table name and a row number or UID prefixed, so the final message traces
 * the path to the failing row.
 */
using System;
using System.Collections;
using SAPbouiCOM;
using CALLAZA.Base.Form;
using CALLAZA.Base.DataSupply;

namespace CALLAZA.Base.FormDataSourceGenerator
{
	/// <summary>
	/// Works on one form only: the constructor loads that form's definition file, and
	/// CALLAZA_m_GenerateFormDataSources must be called afterwards to apply it.
	/// </summary>
	internal class CALLAZA_FormDataSourceGenerator
    {
        /// <summary>
        /// Tables loaded from the form's data-source XML; element names become table names such as
        /// item, item_combo, column or mappitem, and nesting becomes relations named parent_child.
        /// </summary>
        private System.Data.DataSet callaza_i_dsFormDataSources;
        private CALLAZA_Form callaza_i_clsForm;
        /// <summary>
        /// The underlying form's UserDataSources collection, kept so that every handler adds to and
        /// looks up in the same collection.
        /// </summary>
        private UserDataSources callaza_i_sboUserDataSources;
        /// <summary>
        /// Aliases this instance has already added to the user data sources; checked before Add so
        /// that a repeated alias reuses the existing source instead of being added twice.
        /// </summary>
        private ArrayList callaza_i_alAliases = new ArrayList();
        /// <summary>
        /// Key passed to the message lookup, so that localized error texts are found under this
        /// class's name.
        /// </summary>
        private string callaza_i_sBaseFormName = "CALLAZA_FormDataSourceGenerator";
		
		/// <summary>
		/// Loads the XML during construction, so a missing or malformed file fails here rather than
		/// in the generate call; nothing is bound to the form until
		/// CALLAZA_m_GenerateFormDataSources runs.
		/// </summary>
		public CALLAZA_FormDataSourceGenerator(CALLAZA_Form callaza_a_clsForm)
		{
            callaza_i_clsForm = callaza_a_clsForm;
            callaza_i_sboUserDataSources = callaza_i_clsForm.CALLAZA_p_SboForm.DataSources.UserDataSources;
            callaza_i_dsFormDataSources = new System.Data.DataSet();
            callaza_i_dsFormDataSources.ReadXml(callaza_i_clsForm.CALLAZA_p_FormFileNameDS);
		}

        /// <summary>
        /// Dispatches each table by its upper-cased name, so item, Item and ITEM all reach the same
        /// handler; tables with any other name, including nested ones such as mappitem or column,
        /// are skipped here and reached only through their parent rows.
        /// </summary>
        public void CALLAZA_m_GenerateFormDataSources()
        {
            try
            {
                System.Data.DataTableCollection dftcTables = callaza_i_dsFormDataSources.Tables;
                foreach (System.Data.DataTable dftTable in dftcTables)
                {
                    string callaza_l_sTableName;
                    callaza_l_sTableName = dftTable.TableName;
                    switch (callaza_l_sTableName.ToUpper())
                    {
                        case "ITEM":
                            CALLAZA_m_HandleItem(callaza_l_sTableName);
                            break;
                        case "ITEM_COMBO":
                            CALLAZA_m_HandleComboBox(callaza_l_sTableName);
                            break;
                        case "ITEM_MTX":
                            CALLAZA_m_HandleMatrix(callaza_l_sTableName);
                            break;
                        case "GROUP":
                            CALLAZA_m_HandleGroup(callaza_l_sTableName);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The outermost prefix; for example, a bad datatype in the third item row surfaces
                // as FormDSGenerator :: <item> [3]: followed by the localized message.
                throw new Exception("FormDSGenerator :: " + ex.Message);
            }
        }
                
        /// <summary>
        /// For every row of the item table, looks up the form item by uid and gets or creates the
        /// user data source for its alias. It then binds the control and stores the data source,
        /// key, foreign-key index and mandatory message on the wrapper. Mapping rows nested under
        /// the item are added last.
        /// </summary>
        private void CALLAZA_m_HandleItem(string callaza_a_sTableName)
		{
            // 1-based number of the row being processed, used only in the error prefix; it stays 0
            // if the failure happens before the first row starts.
            int callaza_l_iStep = 0;
            string callaza_l_sTableName = "mappitem";
            bool callaza_l_bMapping = false;

            try
            {
                // The mappitem table exists only if at least one item in the XML has a nested
                // mapping. Without that table the relation is absent and GetChildRows would throw,
                // so this flag guards the call.
                if (callaza_i_dsFormDataSources.Tables.Contains(callaza_l_sTableName)) callaza_l_bMapping = true;

                // Columns are read by name below. If the XML never uses an attribute, the column
                // does not exist and the indexer throws, which is reported with this row's number;
                // an attribute missing on only some rows reads as DBNull, whose ToString is empty.
                System.Data.DataRow[] callaza_l_rowsItems = callaza_i_dsFormDataSources.Tables[callaza_a_sTableName].Select();
                foreach (System.Data.DataRow callaza_l_rowItem in callaza_l_rowsItems)
                {
                    callaza_l_iStep++;

                    // cuid
                    string callaza_l_sUid = callaza_l_rowItem["uid"].ToString();
                    // alias
                    string callaza_l_sAlias = callaza_l_rowItem["alias"].ToString();
                    // datatype
                    string callaza_l_sDatatype = callaza_l_rowItem["datatype"].ToString();
                    // size
                    string callaza_l_sSize = callaza_l_rowItem["size"].ToString();
                    // key
                    string callaza_l_sKey = callaza_l_rowItem["key"].ToString();
                    // indexfk
                    string callaza_l_sIndexFK = callaza_l_rowItem["indexfk"].ToString();
                    // msgmandatory
                    string callaza_l_sMsgMandatory = callaza_l_rowItem["msgmandatory"].ToString();

                    // The uid must exist in the form's item collection; the lookup happens before
                    // any data source is created for this row.
                    CALLAZA_Item callaza_l_clsItem = callaza_i_clsForm.CALLAZA_p_Items[callaza_l_sUid];
                    // Created before binding, so the alias already exists among the form's user
                    // data sources when SetBound refers to it.
                    UserDataSource callaza_l_UserDataSource = CALLAZA_m_GetUserDataSource(callaza_l_sAlias, callaza_l_sDatatype, callaza_l_sSize);
                    
                    CALLAZA_m_DatabindItem(callaza_l_clsItem, callaza_l_sAlias);
                    
                    // Key, foreign-key index and mandatory message are stored as the raw strings
                    // from the XML; no check is made here on their content.
                    callaza_l_clsItem.CALLAZA_p_SboUserDataSource = callaza_l_UserDataSource;
                    callaza_l_clsItem.CALLAZA_p_KeyIdentifier = callaza_l_sKey;
                    callaza_l_clsItem.CALLAZA_p_ForeignKeyIndex = callaza_l_sIndexFK;
                    callaza_l_clsItem.CALLAZA_p_MandatoryErrMsg = callaza_l_sMsgMandatory;

                    if (callaza_l_bMapping)
                    {
                        // The relation name follows the parent_child pattern ReadXml uses for
                        // nested elements, for example item_mappitem, and returns only the mapping
                        // rows nested under this item.
                        System.Data.DataRow[] callaza_l_rowsMapItem = callaza_l_rowItem.GetChildRows(callaza_a_sTableName + "_" + callaza_l_sTableName);
                        CALLAZA_m_HandleMapping(callaza_l_rowsMapItem, callaza_l_sTableName, callaza_l_clsItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // Prefixes the table and row number, for example <item> [2]:, in front of the
                // inner message, which may already carry a prefix from the mapping handler.
                throw new Exception("<" + callaza_a_sTableName + "> [" + callaza_l_iStep.ToString() + "]: " + ex.Message);
            }
		}

        /// <summary>
        /// Binds the control to the user data source named by the alias, choosing the typed control
        /// from the item's type. Item types not listed, such as buttons or matrices, are left
        /// unbound without error.
        /// </summary>
        private void CALLAZA_m_DatabindItem(CALLAZA_Item callaza_a_clsItem, string callaza_a_sAlias)
        {
            try
            {
                switch (callaza_a_clsItem.CALLAZA_p_SboBoFormItemTypes)
                {
                    case BoFormItemTypes.it_EDIT:
                        callaza_a_clsItem.CALLAZA_p_SboEditText.DataBind.SetBound(true, "", callaza_a_sAlias);
                        break;
                    case BoFormItemTypes.it_EXTEDIT:
                        callaza_a_clsItem.CALLAZA_p_SboExtEditText.DataBind.SetBound(true, "", callaza_a_sAlias);
                        break;
                    case BoFormItemTypes.it_OPTION_BUTTON:
                        callaza_a_clsItem.CALLAZA_p_SboOptionButton.DataBind.SetBound(true, "", callaza_a_sAlias);
                        break;
                    case BoFormItemTypes.it_CHECK_BOX:
                        callaza_a_clsItem.CALLAZA_p_SboCheckBox.DataBind.SetBound(true, "", callaza_a_sAlias);
                        break;
                    case BoFormItemTypes.it_COMBO_BOX:
                        callaza_a_clsItem.CALLAZA_p_SboComboBox.DataBind.SetBound(true, "", callaza_a_sAlias);
                        break;
                    case BoFormItemTypes.it_FOLDER:
                        callaza_a_clsItem.CALLAZA_p_SboFolder.DataBind.SetBound(true, "", callaza_a_sAlias);
                        break;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Performs the same binding steps as for plain items, without key and foreign-key index.
        /// It then fills the combo's valid values from nested validvalue rows, then from SQL
        /// described by validvaluesdb rows, in that order, and finally records mappings.
        /// </summary>
        private void CALLAZA_m_HandleComboBox(string callaza_a_sTableName)
        {
            string callaza_l_sTableName = "validvalue";
            string callaza_l_sTableNameVVDB = "validvaluesdb";
            string callaza_l_sTableNameMapp = "mappcombo";
            bool callaza_l_bValidValue = false, callaza_l_bValidValueDB = false, callaza_l_bMapping = false;
            // Declared outside the loop so the error prefix names the combo being processed, for
            // example <item_combo> {cmb1}:.
            string callaza_l_sUID = "";

            try
            {
                // Each flag records whether the XML contained that kind of nested element
                // anywhere. The matching relation exists only in that case, so GetChildRows is
                // called only when its flag is set.
                if (callaza_i_dsFormDataSources.Tables.Contains(callaza_l_sTableName)) callaza_l_bValidValue = true;
                if (callaza_i_dsFormDataSources.Tables.Contains(callaza_l_sTableNameVVDB)) callaza_l_bValidValueDB = true;
                if (callaza_i_dsFormDataSources.Tables.Contains(callaza_l_sTableNameMapp)) callaza_l_bMapping = true;
                
                System.Data.DataRow[] callaza_l_rowsItems = callaza_i_dsFormDataSources.Tables[callaza_a_sTableName].Select();
                foreach (System.Data.DataRow callaza_l_rowItem in callaza_l_rowsItems)
                {
                    // cuid
                    callaza_l_sUID = callaza_l_rowItem["uid"].ToString();
                    // alias
                    string callaza_l_sAlias = callaza_l_rowItem["alias"].ToString();
                    // datatype
                    string callaza_l_sDatatype = callaza_l_rowItem["datatype"].ToString();
                    // size
                    string callaza_l_sSize = callaza_l_rowItem["size"].ToString();
                    // msgmandatory
                    string callaza_l_sMsgMandatory = callaza_l_rowItem["msgmandatory"].ToString();
                    
                    CALLAZA_Item callaza_l_clsItem = callaza_i_clsForm.CALLAZA_p_Items[callaza_l_sUID];
                    UserDataSource callaza_l_UserDataSource = CALLAZA_m_GetUserDataSource(callaza_l_sAlias, callaza_l_sDatatype, callaza_l_sSize);

                    CALLAZA_m_DatabindItem(callaza_l_clsItem, callaza_l_sAlias);
                    
                    callaza_l_clsItem.CALLAZA_p_SboUserDataSource = callaza_l_UserDataSource;
                    callaza_l_clsItem.CALLAZA_p_MandatoryErrMsg = callaza_l_sMsgMandatory;
                    if (callaza_l_bValidValue)
                    {
                        // The relation item_combo_validvalue yields only the fixed
                        // value/description pairs nested under this combo.
                        System.Data.DataRow[] callaza_l_rowsValidValue = callaza_l_rowItem.GetChildRows(callaza_a_sTableName + "_" + callaza_l_sTableName);
                        CALLAZA_m_HandleComboValidValue(callaza_l_rowsValidValue, callaza_l_sTableName, callaza_l_clsItem);
                    }
                    if (callaza_l_bValidValueDB)
                    {
                        System.Data.DataRow[] callaza_l_rowsVVDB = callaza_l_rowItem.GetChildRows(callaza_a_sTableName + "_" + callaza_l_sTableNameVVDB);
                        // Passes the child table name, so errors from the query rows are prefixed
                        // with <validvaluesdb> instead of the combo's table.
                        CALLAZA_m_HandleComboValidValuesDB(callaza_l_rowsVVDB, callaza_l_sTableNameVVDB, callaza_l_clsItem);
                    }
                    if (callaza_l_bMapping)
                    {
                        System.Data.DataRow[] callaza_l_rowsMapItem = callaza_l_rowItem.GetChildRows(callaza_a_sTableName + "_" + callaza_l_sTableNameMapp);
                        CALLAZA_m_HandleMapping(callaza_l_rowsMapItem, callaza_l_sTableNameMapp, callaza_l_clsItem);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("<" + callaza_a_sTableName + "> {" + callaza_l_sUID + "}: " + ex.Message);
            }
        }

        /// <summary>
        /// For each query description, builds a SELECT of the value and description columns. It
        /// runs the query through the form's business object and adds every returned row to the
        /// combo's valid values.
        /// </summary>
        private void CALLAZA_m_HandleComboValidValuesDB(System.Data.DataRow[] drcValidValuesDB, string callaza_a_sTableName, CALLAZA_Item callaza_a_clsItem)
        {
            int callaza_l_iStep = 0;
            CALLAZA_DataSupply callaza_l_clsDataSupply = null;

            try
            {
                foreach (System.Data.DataRow callaza_l_rowValidValuesDB in drcValidValuesDB)
                {
                    callaza_l_iStep++;

                    // Obtiene la informacion del valid values desde la base de datos
                    // table
                    string callaza_l_sTable = callaza_l_rowValidValuesDB["table"].ToString();
                    // aliasval
                    string callaza_l_sAliasVal = callaza_l_rowValidValuesDB["aliasval"].ToString();
                    // aliasdesc
                    string callaza_l_sAliasDesc = callaza_l_rowValidValuesDB["aliasdesc"].ToString();
                    // cond
                    string callaza_l_sCond = callaza_l_rowValidValuesDB["cond"].ToString();
                    // sort (opcional)
                    string callaza_l_sCond2 = "";
                    string callaza_l_sSort = "";
                    string callaza_l_sOrderBy = "";
                    // Table, value and description names are wrapped in double quotes as
                    // identifiers. The condition and sort are inserted exactly as written, so each
                    // must already be a valid SQL fragment.
                    callaza_l_sTable = "\"" + callaza_l_sTable + "\"";
                    // An empty cond adds no WHERE clause, so every row of the table is listed.
                    if (callaza_l_sCond != "")
                    {
                        callaza_l_sCond2 = " WHERE " + callaza_l_sCond;
                    }					
                    // sort is optional: the column exists only if some validvaluesdb element in
                    // the XML has it, so its presence is checked before reading. cond has no such
                    // check and must exist.
                    if (callaza_l_rowValidValuesDB.Table.Columns.Contains("sort"))
                    {
                        callaza_l_sSort = callaza_l_rowValidValuesDB["sort"].ToString();
                    }
                    if (callaza_l_sSort != "")
                    {
                        callaza_l_sOrderBy = " ORDER BY " + callaza_l_sSort;
                    }
                    
                    // Example: table T, aliasval Code, aliasdesc Name, cond Act='Y' and sort Name
                    // give SELECT "Code","Name" FROM "T" WHERE Act='Y' ORDER BY Name.
                    string callaza_l_sSQL = "SELECT \"" + callaza_l_sAliasVal + "\",\"" + callaza_l_sAliasDesc + "\" FROM " + callaza_l_sTable + callaza_l_sCond2 + callaza_l_sOrderBy;
                    callaza_l_clsDataSupply = callaza_i_clsForm.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSQL);
                    
                    // Each result row's columns are looked up by the same alias strings used in
                    // the SELECT, so the returned column names must match them.
                    foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsDataSupply.CALLAZA_p_Rows)
                    {
                        // Obtiene la info de la fila
                        string callaza_l_sValue = callaza_l_clsRow.CALLAZA_p_Columns[callaza_l_sAliasVal].CALLAZA_p_Value;
                        string callaza_l_sDescription = callaza_l_clsRow.CALLAZA_p_Columns[callaza_l_sAliasDesc].CALLAZA_p_Value;
                        int callaza_l_iLenDescription = callaza_l_sDescription.Length;
                        // Descriptions over 50 characters are cut to 46 characters plus " ...",
                        // which is exactly 50. A 60-character text keeps its first 46 characters
                        // followed by a space and three dots; a text of exactly 50 stays whole.
                        if (callaza_l_iLenDescription > 50)
                        {
                            callaza_l_sDescription = callaza_l_sDescription.Substring(0, 46);
                            callaza_l_sDescription += " ...";
                        }

                        // Query values are appended after any fixed validvalue entries already
                        // added to this combo.
                        callaza_a_clsItem.CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sValue, callaza_l_sDescription);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("<" + callaza_a_sTableName + "> [" + callaza_l_iStep.ToString() + "]: " + ex.Message);
            }
            finally
            {
                // Disposes the data supply held by the variable when the method leaves, whether
                // the loop finished or threw.
                if (callaza_l_clsDataSupply != null)
                {
                    callaza_l_clsDataSupply.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds each nested value/description pair to the combo in XML order; in an error, the step
        /// number identifies which pair failed.
        /// </summary>
        private void CALLAZA_m_HandleComboValidValue(System.Data.DataRow[] drcValidValue, string callaza_a_sTableName, CALLAZA_Item callaza_a_clsItem)
        {
            int callaza_l_iStep = 0;

            try
            {
                foreach (System.Data.DataRow callaza_l_rowValidValue in drcValidValue)
                {
                    callaza_l_iStep++;

                    // value
                    string callaza_l_sValue = callaza_l_rowValidValue["value"].ToString();
                    // description
                    string callaza_l_sDescription = callaza_l_rowValidValue["description"].ToString();

                    callaza_a_clsItem.CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sValue, callaza_l_sDescription);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("<" + callaza_a_sTableName + "> [" + callaza_l_iStep.ToString() + "]: " + ex.Message);
            }
        }

        /// <summary>
        /// Matrices get no data source of their own. Each item_mtx row only locates the matrix by
        /// uid and passes its nested column rows on, and if the XML has no column table the
        /// matrices are left untouched.
        /// </summary>
        private void CALLAZA_m_HandleMatrix(string callaza_a_sTableName)
        {
            string callaza_l_sTableName = "column";
            bool callaza_l_bColumn = false;
            string callaza_l_sUID = "";

            try
            {
                if (callaza_i_dsFormDataSources.Tables.Contains(callaza_l_sTableName)) callaza_l_bColumn = true;

                System.Data.DataRow[] callaza_l_rowsItems = callaza_i_dsFormDataSources.Tables[callaza_a_sTableName].Select();
                foreach (System.Data.DataRow callaza_l_rowItem in callaza_l_rowsItems)
                {
                    // cuid
                    callaza_l_sUID = callaza_l_rowItem["uid"].ToString();
                    
                    // Looked up in the form's matrix collection, which is separate from the plain
                    // items.
                    CALLAZA_Matrix callaza_l_clsMatrix = callaza_i_clsForm.CALLAZA_p_Matrixes[callaza_l_sUID];

                    if (callaza_l_bColumn)
                    {
                        System.Data.DataRow[] callaza_l_rowsColumn = callaza_l_rowItem.GetChildRows(callaza_a_sTableName + "_" + callaza_l_sTableName);
                        CALLAZA_m_HandleColumn(callaza_l_rowsColumn, callaza_l_sTableName, callaza_l_clsMatrix);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("<" + callaza_a_sTableName + "> {" + callaza_l_sUID + "}: " + ex.Message);
            }
        }

        /// <summary>
        /// For each column, finds it in the matrix by column uid, gets or creates the user data
        /// source for its alias, and binds the column. It stores the source and mandatory message,
        /// then handles mappings, fixed valid values and query valid values, in that order.
        /// </summary>
        private void CALLAZA_m_HandleColumn(System.Data.DataRow[] drcColumns, string callaza_a_sTableName, CALLAZA_Matrix callaza_a_clsMatrix)
        {
            int callaza_l_iStep = 0;
            string callaza_l_sTableName = "mappcolumn";
            bool callaza_l_bMapping = false;
            string callaza_l_sTableNameColVV = "colvalidvalue";
            string callaza_l_sTableNameColVVDB = "colvalidvaluesdb";
            bool callaza_l_bColValidValue = false, callaza_l_bColValidValueDB = false;

            try
            {
                // These flags guard GetChildRows as they do for items; the relations used are
                // column_mappcolumn, column_colvalidvalue and column_colvalidvaluesdb.
                if (callaza_i_dsFormDataSources.Tables.Contains(callaza_l_sTableName)) callaza_l_bMapping = true;
                if (callaza_i_dsFormDataSources.Tables.Contains(callaza_l_sTableNameColVV)) callaza_l_bColValidValue = true;
                if (callaza_i_dsFormDataSources.Tables.Contains(callaza_l_sTableNameColVVDB)) callaza_l_bColValidValueDB = true;

                foreach (System.Data.DataRow callaza_l_rowColumn in drcColumns)
                {
                    callaza_l_iStep++;
                    // cuid
                    string callaza_l_sUID = callaza_l_rowColumn["uid"].ToString();
                    // alias
                    string callaza_l_sAlias = callaza_l_rowColumn["alias"].ToString();
                    // datatype
                    string callaza_l_sDatatype = callaza_l_rowColumn["datatype"].ToString();
                    // size
                    string callaza_l_sSize = callaza_l_rowColumn["size"].ToString();
                    // msgmandatory
                    string callaza_l_sMsgMandatory = callaza_l_rowColumn["msgmandatory"].ToString();

                    // The column uid is resolved within this matrix's column collection, not among
                    // the form's items.
                    CALLAZA_ColumnMtx callaza_l_clsColumnMtx = callaza_a_clsMatrix.CALLAZA_p_ColumnsMtx[callaza_l_sUID];
                    // Aliases share one set with plain items, so a column alias equal to an item
                    // alias reuses that item's user data source.
                    UserDataSource callaza_l_UserDataSource = CALLAZA_m_GetUserDataSource(callaza_l_sAlias, callaza_l_sDatatype, callaza_l_sSize);
                    
                    CALLAZA_m_DatabindColumn(callaza_l_clsColumnMtx, callaza_l_sAlias);

                    callaza_l_clsColumnMtx.CALLAZA_p_SboUserDataSource = callaza_l_UserDataSource;
                    callaza_l_clsColumnMtx.CALLAZA_p_MandatoryErrMsg = callaza_l_sMsgMandatory;
                    if (callaza_l_bMapping)
                    {
                        System.Data.DataRow[] callaza_l_rowsMappColumn = callaza_l_rowColumn.GetChildRows(callaza_a_sTableName + "_" + callaza_l_sTableName);
                        CALLAZA_m_HandleMappingMtx(callaza_l_rowsMappColumn, callaza_l_sTableName, callaza_l_clsColumnMtx);
                    }
                    if (callaza_l_bColValidValue)
                    {
                        System.Data.DataRow[] callaza_l_rowsColValidValue = callaza_l_rowColumn.GetChildRows(callaza_a_sTableName + "_" + callaza_l_sTableNameColVV);
                        
                        CALLAZA_m_HandleComboColValidValue(callaza_l_rowsColValidValue, callaza_l_sTableNameColVV, callaza_l_clsColumnMtx);
                    }
                    if (callaza_l_bColValidValueDB)
                    {
                        System.Data.DataRow[] callaza_l_rowsColVVDB = callaza_l_rowColumn.GetChildRows(callaza_a_sTableName + "_" + callaza_l_sTableNameColVVDB);
                        
                        CALLAZA_m_HandleComboColValidValuesDB(callaza_l_rowsColVVDB, callaza_l_sTableNameColVVDB, callaza_l_clsColumnMtx);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("<" + callaza_a_sTableName + "> [" + callaza_l_iStep.ToString() + "]: " + ex.Message);
            }
        }

        /// <summary>
        /// Binds the matrix column to the user data source named by the alias; unlike items, no
        /// type check is made, so every column type goes through the same call.
        /// </summary>
        private void CALLAZA_m_DatabindColumn(CALLAZA_ColumnMtx callaza_a_clsColumnMtx, string callaza_a_sAlias)
        {
            try
            {
                callaza_a_clsColumnMtx.CALLAZA_p_SboColumn.DataBind.SetBound(true, "", callaza_a_sAlias);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses the same query building, 50-character description cut and disposal as the
        /// combo-item version, but adds the values to the matrix column's valid values.
        /// </summary>
        private void CALLAZA_m_HandleComboColValidValuesDB(System.Data.DataRow[] drcValidValuesDB, string callaza_a_sTableName, CALLAZA_ColumnMtx callaza_a_clsColumnMtx)
        {
            int callaza_l_iStep = 0;
            CALLAZA_DataSupply callaza_l_clsDataSupply = null;

            try
            {
                foreach (System.Data.DataRow callaza_l_rowValidValuesDB in drcValidValuesDB)
                {
                    callaza_l_iStep++;

                    // Obtiene la informacion del valid values desde la base de datos
                    // table
                    string callaza_l_sTable = callaza_l_rowValidValuesDB["table"].ToString();
                    // aliasval
                    string callaza_l_sAliasVal = callaza_l_rowValidValuesDB["aliasval"].ToString();
                    // aliasdesc
                    string callaza_l_sAliasDesc = callaza_l_rowValidValuesDB["aliasdesc"].ToString();
                    // cond
                    string callaza_l_sCond = callaza_l_rowValidValuesDB["cond"].ToString();
                    // sort (opcional)
                    string callaza_l_sCond2 = "";
                    string callaza_l_sSort = "";
                    string callaza_l_sOrderBy = "";
                    callaza_l_sTable = "\"" + callaza_l_sTable + "\"";
                    if (callaza_l_sCond != "")
                    {
                        callaza_l_sCond2 = " WHERE " + callaza_l_sCond;
                    }					
                    if (callaza_l_rowValidValuesDB.Table.Columns.Contains("sort"))
                    {
                        callaza_l_sSort = callaza_l_rowValidValuesDB["sort"].ToString();
                    }
                    if (callaza_l_sSort != "")
                    {
                        callaza_l_sOrderBy = " ORDER BY " + callaza_l_sSort;
                    }
                    
                    string callaza_l_sSQL = "SELECT \"" + callaza_l_sAliasVal + "\",\"" + callaza_l_sAliasDesc + "\" FROM " + callaza_l_sTable + callaza_l_sCond2 + callaza_l_sOrderBy;
                    callaza_l_clsDataSupply = callaza_i_clsForm.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSQL);
                    
                    foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsDataSupply.CALLAZA_p_Rows)
                    {
                        // Obtiene la info de la fila
                        string callaza_l_sValue = callaza_l_clsRow.CALLAZA_p_Columns[callaza_l_sAliasVal].CALLAZA_p_Value;
                        string callaza_l_sDescription = callaza_l_clsRow.CALLAZA_p_Columns[callaza_l_sAliasDesc].CALLAZA_p_Value;
                        int callaza_l_iLenDescription = callaza_l_sDescription.Length;
                        if (callaza_l_iLenDescription > 50)
                        {
                            callaza_l_sDescription = callaza_l_sDescription.Substring(0, 46);
                            callaza_l_sDescription += " ...";
                        }
                        callaza_a_clsColumnMtx.CALLAZA_p_SboColumn.ValidValues.Add(callaza_l_sValue, callaza_l_sDescription);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("<" + callaza_a_sTableName + "> [" + callaza_l_iStep.ToString() + "]: " + ex.Message);
            }
            finally
            {
                if (callaza_l_clsDataSupply != null)
                {
                    callaza_l_clsDataSupply.Dispose();
                }
            }
        }

        /// <summary>
        /// Fixed value/description pairs for a matrix column, added in XML order and before any
        /// query values for that column.
        /// </summary>
        private void CALLAZA_m_HandleComboColValidValue(System.Data.DataRow[] drcValidValue, string callaza_a_sTableName, CALLAZA_ColumnMtx callaza_a_clsColumnMtx)
        {
            int callaza_l_iStep = 0;

            try
            {
                foreach (System.Data.DataRow callaza_l_rowValidValue in drcValidValue)
                {
                    callaza_l_iStep++;

                    // value
                    string callaza_l_sValue = callaza_l_rowValidValue["value"].ToString();
                    // description
                    string callaza_l_sDescription = callaza_l_rowValidValue["description"].ToString();

                    callaza_a_clsColumnMtx.CALLAZA_p_SboColumn.ValidValues.Add(callaza_l_sValue, callaza_l_sDescription);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("<" + callaza_a_sTableName + "> [" + callaza_l_iStep.ToString() + "]: " + ex.Message);
            }
        }
        
        /// <summary>
        /// Each group row names its leader by uid, and its nested group_item rows list the members
        /// linked to that leader, which may include the leader itself.
        /// </summary>
        private void CALLAZA_m_HandleGroup(string callaza_a_sTableName)
        {
            string callaza_l_sTableNameGroupItem = "group_item";
            bool callaza_l_bGroupItem = false;
            string callaza_l_sUID = "";

            try
            {
                if (callaza_i_dsFormDataSources.Tables.Contains(callaza_l_sTableNameGroupItem)) callaza_l_bGroupItem = true;

                System.Data.DataRow[] callaza_l_rowsGroups = callaza_i_dsFormDataSources.Tables[callaza_a_sTableName].Select();
                foreach (System.Data.DataRow callaza_l_rowGroup in callaza_l_rowsGroups)
                {
                    // uid
                    callaza_l_sUID = callaza_l_rowGroup["uid"].ToString().Trim();
                    
                    if (callaza_l_bGroupItem)
                    {
                        System.Data.DataRow[] callaza_l_rowsGroupItem = callaza_l_rowGroup.GetChildRows(callaza_a_sTableName + "_" + callaza_l_sTableNameGroupItem);
                        CALLAZA_m_HandleGroupItem(callaza_l_rowsGroupItem, callaza_l_sTableNameGroupItem, callaza_l_sUID);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("<" + callaza_a_sTableName + "> {" + callaza_l_sUID + "}: " + ex.Message);
            }
        }

        /// <summary>
        /// Links the folders and option buttons listed under a group to the group's leader, then
        /// selects the leader so the group starts with it chosen. Items of other types are looked
        /// up but otherwise ignored.
        /// </summary>
        private void CALLAZA_m_HandleGroupItem(System.Data.DataRow[] drcGroupItem, string callaza_a_sTableName, string callaza_a_sGroupUID)
        {
            int callaza_l_iStep = 0;
            // Set only when the leader itself appears among the members. If it does not appear,
            // nothing is selected and the leader's enabled state is never touched.
            OptionBtn callaza_l_clsOptionBtn = null;
            Folder callaza_l_clsFolder = null;
            bool callaza_l_bMakeTemporaryActive = false;

            try
            {
                foreach (System.Data.DataRow callaza_l_rowGroupItem in drcGroupItem)
                {
                    callaza_l_iStep++;

                    // uid
                    string callaza_l_sUID = callaza_l_rowGroupItem["uid"].ToString().Trim();
                    
                    // Aca solo manejo los radio buttons y folders (Para manejar el resto de los componentes! ...mejor ir por Form.Group)
                    CALLAZA_Item callaza_l_clsItem = callaza_i_clsForm.CALLAZA_p_Items[callaza_l_sUID];
                    switch (callaza_l_clsItem.CALLAZA_p_SboBoFormItemTypes)
                    {
                        case BoFormItemTypes.it_FOLDER:
                            // AffectsFormMode is turned off so that selecting these controls,
                            // including the selection made below, does not switch the form into
                            // update mode.
                            callaza_l_clsItem.CALLAZA_p_SboItem.AffectsFormMode = false;
                            if (callaza_l_clsItem.CALLAZA_p_ItemUID == callaza_a_sGroupUID)
                            {
                                callaza_l_clsFolder = callaza_l_clsItem.CALLAZA_p_SboFolder;
                            }
                            else
                            {
                                // Example: for group fld1 with members fld1, fld2 and fld3, fld2
                                // and fld3 call GroupWith on fld1, and fld1 is kept as the one to
                                // select.
                                callaza_l_clsItem.CALLAZA_p_SboFolder.GroupWith(callaza_a_sGroupUID);
                            }
                            break;
                        case BoFormItemTypes.it_OPTION_BUTTON:
                            callaza_l_clsItem.CALLAZA_p_SboItem.AffectsFormMode = false;
                            if (callaza_l_clsItem.CALLAZA_p_ItemUID == callaza_a_sGroupUID)
                            {
                                callaza_l_clsOptionBtn = callaza_l_clsItem.CALLAZA_p_SboOptionButton;
                            }
                            else
                            {
                                callaza_l_clsItem.CALLAZA_p_SboOptionButton.GroupWith(callaza_a_sGroupUID);
                            }
                            break;
                    }
                }
                
                // The leader is looked up again by the group uid, so it must exist in the form's
                // items; otherwise this throws and is reported with the last step number.
                if (callaza_l_clsOptionBtn != null || callaza_l_clsFolder != null)
                {
                    // Hay que manejar el caso que cuando se inicializa un Form, si el componente
                    // de grupo esta deshabilitado, no se inicializan los subitems.
                    // Por eso, si el group item esta deshabilitado, tengo hay que temporalmente activarlo
                    // para que se inicialice el grupo y luego lo dejo como estaba originalmente.
                    if (!(callaza_i_clsForm.CALLAZA_p_Items[callaza_a_sGroupUID].CALLAZA_p_SboItem.Enabled))
                    {
                        callaza_l_bMakeTemporaryActive = true;
                        callaza_i_clsForm.CALLAZA_p_Items[callaza_a_sGroupUID].CALLAZA_p_SboItem.Enabled = true;
                    }
                }

                // Todo el grupo lo selecciono
                if (callaza_l_clsOptionBtn != null)
                {
                    callaza_l_clsOptionBtn.Selected = true;
                }
                if (callaza_l_clsFolder != null)
                {
                    callaza_l_clsFolder.Select();
                }
                
                // Restores the disabled state only if this method enabled it, so a leader that
                // started enabled stays enabled.
                if (callaza_l_bMakeTemporaryActive)
                {
                    callaza_i_clsForm.CALLAZA_p_Items[callaza_a_sGroupUID].CALLAZA_p_SboItem.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("<" + callaza_a_sTableName + "> [" + callaza_l_iStep.ToString() + "]: " + ex.Message);
            }
        }
                		
		/// <summary>
		/// Validates the alias, size and datatype, then returns the form's user data source for the
		/// alias, adding it on first use. Later calls with the same alias return that first source
		/// and ignore their own datatype and size, although both are still checked.
		/// </summary>
		private UserDataSource CALLAZA_m_GetUserDataSource(string callaza_a_sAlias, string callaza_a_sDatatype, string callaza_a_sSize)
		{
            int callaza_l_iSize = 0;
            UserDataSource callaza_l_clsUserDataSource;
            string callaza_l_sMessageErr = string.Empty;

			try
			{
                // An empty alias, which is also what a missing alias attribute reads as, fails
                // with a localized message.
                if (callaza_a_sAlias == "") throw new Exception(CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_GetUserDataSource_01"));

                try
                {
                    // Any failure of the form's integer parser, for example size abc, is replaced
                    // by a localized message whose %par1% is set to the size text, so the message
                    // shows abc.
                    callaza_l_iSize = callaza_i_clsForm.CALLAZA_m_ParseInt(callaza_a_sSize);
                }
                catch
                {
                    callaza_l_sMessageErr = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_GetUserDataSource_02");
                    callaza_l_sMessageErr = callaza_l_sMessageErr.Replace("%par1%", callaza_a_sSize);
                    throw new Exception(callaza_l_sMessageErr);
                }

                // Resolved before the alias check, so an unknown datatype throws even when the
                // alias already exists.
                BoDataType callaza_l_BoDataType = CALLAZA_m_GetDataType(callaza_a_sDatatype);
                                
                if (callaza_i_alAliases.Contains(callaza_a_sAlias))
                {
                    // Item fetches the existing source by alias instead of adding it again.
                    callaza_l_clsUserDataSource = callaza_i_sboUserDataSources.Item(callaza_a_sAlias);
                }
                else
                {
                    // The alias is recorded only after Add succeeds, so if Add fails, the alias is
                    // tried again the next time it appears.
                    callaza_l_clsUserDataSource = callaza_i_sboUserDataSources.Add(callaza_a_sAlias, callaza_l_BoDataType, callaza_l_iSize);
                    callaza_i_alAliases.Add(callaza_a_sAlias);
                }
			}
			catch (Exception ex)
			{
                throw ex;
			}

            return callaza_l_clsUserDataSource;
		}

        /// <summary>
        /// Maps the exact enum member names written in the XML, for example dt_SHORT_TEXT, to
        /// BoDataType. The match is case-sensitive, so DT_SHORT_TEXT or an empty string falls to
        /// the default branch.
        /// </summary>
        private SAPbouiCOM.BoDataType CALLAZA_m_GetDataType(string callaza_a_sDataType)
        {
            SAPbouiCOM.BoDataType callaza_l_bodatatypeReturn;
            string callaza_l_sMessageErr = string.Empty;

            switch (callaza_a_sDataType)
            {
                case "dt_LONG_NUMBER":
                    callaza_l_bodatatypeReturn = SAPbouiCOM.BoDataType.dt_LONG_NUMBER;
                    break;
                case "dt_SHORT_NUMBER":
                    callaza_l_bodatatypeReturn = SAPbouiCOM.BoDataType.dt_SHORT_NUMBER;
                    break;
                case "dt_QUANTITY":
                    callaza_l_bodatatypeReturn = SAPbouiCOM.BoDataType.dt_QUANTITY;
                    break;
                case "dt_PRICE":
                    callaza_l_bodatatypeReturn = SAPbouiCOM.BoDataType.dt_PRICE;
                    break;
                case "dt_RATE":
                    callaza_l_bodatatypeReturn = SAPbouiCOM.BoDataType.dt_RATE;
                    break;
                case "dt_MEASURE":
                    callaza_l_bodatatypeReturn = SAPbouiCOM.BoDataType.dt_MEASURE;
                    break;
                case "dt_SUM":
                    callaza_l_bodatatypeReturn = SAPbouiCOM.BoDataType.dt_SUM;
                    break;
                case "dt_PERCENT":
                    callaza_l_bodatatypeReturn = SAPbouiCOM.BoDataType.dt_PERCENT;
                    break;
                case "dt_LONG_TEXT":
                    callaza_l_bodatatypeReturn = SAPbouiCOM.BoDataType.dt_LONG_TEXT;
                    break;
                case "dt_DATE":
                    callaza_l_bodatatypeReturn = SAPbouiCOM.BoDataType.dt_DATE;
                    break;
                case "dt_SHORT_TEXT":
                    callaza_l_bodatatypeReturn = SAPbouiCOM.BoDataType.dt_SHORT_TEXT;
                    break;
                default:
                    // The localized message gets %par1% replaced by the rejected text, for example
                    // dt_TEXT.
                    callaza_l_sMessageErr = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_GetDataType_01");
                    callaza_l_sMessageErr = callaza_l_sMessageErr.Replace("%par1%", callaza_a_sDataType);
                    throw new Exception(callaza_l_sMessageErr);
            }

            return callaza_l_bodatatypeReturn;
        }
		
		/// <summary>
		/// Adds each table/field pair nested under the control to its mapping collection in XML
		/// order, so a single control can map to several fields.
		/// </summary>
		private void CALLAZA_m_HandleMapping(System.Data.DataRow[] drcMapItem, string callaza_a_sTableName, CALLAZA_Item callaza_a_clsItem)
		{
            int callaza_l_iStep = 0;

			try
			{
				foreach(System.Data.DataRow callaza_l_rowMapItem in drcMapItem)
				{
                    callaza_l_iStep++;
                                        
					// table
                    string callaza_l_sTable = callaza_l_rowMapItem["table"].ToString();
					// field
                    string callaza_l_sField = callaza_l_rowMapItem["field"].ToString();

					// Inserta el Mapping (indica donde se tiene que
                    // grabar el valor obtenido desde esta componente)

                    callaza_a_clsItem.CALLAZA_p_Mapping.CALLAZA_m_Add(callaza_l_sTable, callaza_l_sField);
				}
			}
			catch (Exception ex)
			{
                throw new Exception("<" + callaza_a_sTableName + "> [" + callaza_l_iStep.ToString() + "]: " + ex.Message);
			}
		}

        /// <summary>
        /// Matrix-column counterpart of the item mapping; each table/field pair is added to the
        /// column's own mapping collection.
        /// </summary>
        private void CALLAZA_m_HandleMappingMtx(System.Data.DataRow[] drcMappColumn, string callaza_a_sTableName, CALLAZA_ColumnMtx callaza_a_clsColumnMtx)
        {
            int callaza_l_iStep = 0;

			try
			{
				foreach(System.Data.DataRow callaza_l_rowMappColumn in drcMappColumn)
				{
                    callaza_l_iStep++;
                    
					// table
                    string callaza_l_sTable = callaza_l_rowMappColumn["table"].ToString();
					// field
                    string callaza_l_sField = callaza_l_rowMappColumn["field"].ToString();

					// Inserta el Mapping (indica donde se tiene que
                    // grabar el valor obtenido desde esta componente)

                    callaza_a_clsColumnMtx.CALLAZA_p_MappingMtx.CALLAZA_m_Add(callaza_l_sTable, callaza_l_sField);
				}
			}
			catch (Exception ex)
			{
                throw new Exception("<" + callaza_a_sTableName + "> [" + callaza_l_iStep.ToString() + "]: " + ex.Message);
			}
        }
	}
}

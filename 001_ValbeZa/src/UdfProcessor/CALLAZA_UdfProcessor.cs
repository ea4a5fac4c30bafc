/*
 * Upgrades user-defined field metadata in an SAP Business One company through the DI API, using
 * the UDF definitions in an XML file that is read against an XSD into a DataSet.
 * StartUdfProcessing loads the file and hands the DataSet to ProcessCodeListUdf. That method first
 * clears the existing valid values of every listed field. It then walks the UDF rows again and,
 * for each row, sets or removes formatted searches, sets or removes a user query, or refills the
 * field's valid values from static entries and SQL results. After each row that succeeds it raises
 * the Inserting event with a running counter and writes an aligned status line to the shared log.
 * SetQuery, RemoveQuery, SetFormattedSearches and RemoveFormattedSearches each run in their own
 * company transaction and roll back on a non-zero DI return code. The storno flag is read between
 * rows and can stop the run early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.UpgradeLog;
using SAPbobsCOM;

namespace CALLAZA.Base.UdfProcessor
{
  #region CALLAZA_UdfProcessor

  /// <summary>
  /// Holds a business object, its add-on and a log writer, all taken in the constructor. The
  /// write-only properties fill the private fields that StartUdfProcessing reads, so they must be
  /// set before it is called; until then the texts are empty, the width is 0 and storno is false.
  /// </summary>
  public class CALLAZA_UdfProcessor
  {
    #region callaza_i_Private members

    /// <summary>
    /// Taken from the business object's add-on property. It supplies the SBO application for
    /// message boxes, the prefix namespaces tested against field names and the add-on name that is
    /// appended to clashing query names.
    /// </summary>
    private CALLAZA_AddOn callaza_i_clsAddOn;
    private CALLAZA_Bussiness callaza_i_clsBusiness;
    /// <summary>
    /// Read before each UDF row and again after processing ends. Because the setter is public and
    /// Inserting is raised synchronously between rows, a handler can set it to stop the loop before
    /// the next row, and StartUdfProcessing then returns false.
    /// </summary>
    private bool callaza_i_bStorno;
    /// <summary>
    /// Width handed to CALLAZA_m_AlignMessage for every per-row OK or error line; it stays 0 unless
    /// the property is set.
    /// </summary>
    private int callaza_i_iProcessMessageWidth;
    /// <summary>
    /// Separator placed between the row name and the status text in each log line, and also passed
    /// to AlignMessage as its last argument.
    /// </summary>
    private string callaza_i_sDistance = "\t..... ";
    private string callaza_i_sGenOK = "";
    private string callaza_i_sGenChyba = "";
    private string callaza_i_sGenStorno = "";
    /// <summary>
    /// Shared with every CALLAZA_UpgradeLog call in this class; the class only writes through it
    /// and never closes it.
    /// </summary>
    private StreamWriter callaza_i_swLog;
    #endregion

    #region Events

    /// <summary>
    /// Raised once for each UDF row whose processing did not throw, after the increment counter has
    /// been advanced.
    /// </summary>
    public event callaza_InsertingEventHandler callaza_Inserting;
    #endregion

    #region Constructor/Destructor

    /// <summary>
    /// The log writer is passed by ref but only read here; the field keeps the reference that was
    /// current at construction time.
    /// </summary>
    public CALLAZA_UdfProcessor(CALLAZA_Bussiness callaza_a_clsBusiness,
                            ref StreamWriter callaza_a_swLog)
    {
      //class members
      this.callaza_i_clsBusiness = callaza_a_clsBusiness;
      this.callaza_i_swLog = callaza_a_swLog;
      // The business object must already expose its add-on, because the constructor copies it once
      // and never reads it again.
      this.callaza_i_clsAddOn = this.callaza_i_clsBusiness.CALLAZA_p_AddOn;
    }
    #endregion
    #region Public properties

    /// <summary>
    /// Write-only switch for stopping the run; see the field for when it is read.
    /// </summary>
    public bool CALLAZA_p_Storno
    {
      set { callaza_i_bStorno = value; }
    }

    /// <summary>
    /// Only read when per-row log lines are aligned.
    /// </summary>
    public int CALLAZA_p_ProcessMessageWidth
    {
      set { callaza_i_iProcessMessageWidth = value; }
    }

    /// <summary>
    /// The OK, error and storno texts are appended to or shown as log messages unchanged; they
    /// default to empty strings.
    /// </summary>
    public string CALLAZA_p_GenOK
    {
      set { callaza_i_sGenOK = value; }
    }

    public string CALLAZA_p_GenChyba
    {
      set { callaza_i_sGenChyba = value; }
    }

    public string CALLAZA_p_GenStorno
    {
      set { callaza_i_sGenStorno = value; }
    }
    #endregion

    #region Public functions

    /// <summary>
    /// Only usable for UDFs those we want to upgrade lists, and/or formatted searches, and/or queries
    /// </summary>
    /// <param name="callaza_a_htTemp"></param>
    /// <param name="callaza_a_iMaxCounter"></param>
    /// <param name="callaza_a_iIncrementCount"></param>
    /// <returns></returns>
    public bool CALLAZA_m_StartUdfProcessing(Hashtable callaza_a_htTemp,
                                          int callaza_a_iMaxCounter,
                                          ref int callaza_a_iIncrementCount)
    {
      // Status stays false unless processing reports success or the XML file is missing, and a
      // storno later forces it back to false.
      bool bub_Status = false;
      DataSet dsb_CodeListUdf = null;

      try
      {
        //start log
        CALLAZA_UpgradeLog.CALLAZA_m_StartLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_a_htTemp, "CODE LIST - UDF");

        //create properties
        string vsb_UdfXmlFile = callaza_a_htTemp["CL_UDFXML"].ToString();
        // Both keys must be present in the hashtable: a missing key gives null, ToString throws
        // NullReferenceException, and the catch below logs it, shows it and returns false.
        string xsb_UdfXsdFile = callaza_a_htTemp["CL_UDFXSD"].ToString();
        //if xml file exists
        if (File.Exists(vsb_UdfXmlFile))
        {
          // The schema is read before the data so that the UDF, ValidValues, ValidValuesDB and
          // FormId tables and their relations exist. The processing code reaches the child rows
          // through relation names of the form "UDF_" plus the child table name.
          dsb_CodeListUdf = new DataSet();

          //read schema
          dsb_CodeListUdf.ReadXmlSchema(xsb_UdfXsdFile);
          //read file
          dsb_CodeListUdf.ReadXml(vsb_UdfXmlFile);

          //process
          bub_Status = this.CALLAZA_m_ProcessCodeListUdf(dsb_CodeListUdf, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount);
        }
        else
        {
          // A missing XML file counts as success with nothing done, so the increment counter is
          // left unchanged.
          bub_Status = true;
        }

        //storno
        if (callaza_i_bStorno)
        {
          // Storno wins over a successful pass. Even when ProcessCodeListUdf returns true after
          // breaking out of its loop, the result becomes false, and the storno text is logged and
          // shown.
          bub_Status = false;
          CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_i_sGenStorno);
          callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sGenStorno, 1, "", "", "");
        }
      }
      catch (Exception ex)
      {
        // Reached by exceptions that the private processing rethrows, such as a missing UDF table
        // or a failure while clearing valid values. The message is logged, shown in a message box,
        // and the method returns false.
        bub_Status = false;
        CALLAZA_UpgradeLog.CALLAZA_m_WriteLog(callaza_i_swLog, callaza_i_clsAddOn, ex.Message);
        callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
      }
      finally
      {
        // The DataSet is disposed on every exit path, including the missing-file path, where it is
        // still null and the check skips it.
        if (dsb_CodeListUdf != null)
        {
          dsb_CodeListUdf.Dispose();
          dsb_CodeListUdf = null;
        }
      }
      return bub_Status;
    }
    #endregion

    #region Private functions

    /// <summary>
    /// Works in two passes over all UDF rows. The first pass removes the existing valid values of
    /// every listed field that exists. The second pass applies each row and catches its errors, so
    /// one bad row is logged as an error and the rest continue. The method returns true when the
    /// second loop ends, including a storno break, and propagates only errors raised outside the
    /// per-row try.
    /// </summary>
    private bool CALLAZA_m_ProcessCodeListUdf(DataSet callaza_a_dsCodeListUdf,
                                           int callaza_a_iMaxCounter,
                                           ref int callaza_a_iIncrementCount)
    {
      bool bub_Status = false;

      //properties
      long vlb_dftMax = callaza_a_iMaxCounter;
      // Max and counter are copied into longs only for the event arguments. The caller's ref
      // counter is the real running count, so it carries across several calls.
      long vlb_dftCounter = callaza_a_iIncrementCount;

      string vsb_Name = "";
      // Assigned only after the event is raised, so each event carries the aligned line of the
      // previous successful row; the first event carries an empty string.
      string vsb_Status = "";

      // Table names in the DataSet. Relation names are built from them, for example "UDF" + "_" +
      // "FormId" gives "UDF_FormId".
      string vsb_UdfDataSetTableName = "UDF";
      string vsb_SubUdfValidValuesDataSetTableName = "ValidValues";
      string vsb_SubUdfValidValuesDBDataSetTableName = "ValidValuesDB";
      string vsb_SubUdfFormIdDataSetTableName = "FormId";
      // Unlike the others, QueryId is read as a column of the UDF row; a non-empty value selects
      // the query branch.
      string vsb_SubUdfQueryIdDataSetTableName = "QueryId";
      // GetChildRows with a relation name that does not exist throws, so the optional valid-value
      // tables are only read when these flags show that the schema defined them.
      bool bub_ValidValues = false; //by default false
      bool bub_ValidValuesDB = false; //by default false

      string vsb_TableName = "";
      string vsb_FieldName = "";
      string vsb_ShortTableName = "";
      string vsb_UdfFieldName = "";
      string vsb_SearchFieldName = "";
      // -1 is the value this code treats as "field not found" from GetFieldUID.
      int vlb_FieldUID = -1;
      //by Query
      string vsb_QCode = "";
      string vsb_CatName = "";
      string vsb_QName = "";
      string vsb_QString = "";
      //by ValidValues
      string vsb_Value = "";
      string vsb_Description = "";
      //FormattedSearches
      string vsb_NextFormID = "";
      //getFormId
      string vsb_SelectFormId = @"SELECT ""TblNum""+11000 ""FormId"" FROM OUTB WHERE ""TableName""=N'callaza_parameter'";

      // Reused for each row, released and nulled at the end of every iteration, and released again
      // in finally in case an exit skipped that step.
      UserFieldsMD vsb_UserFieldsMD = null;
      ValidValuesMD vsb_ValidValuesMD = null;

      try
      {
        //process
        DataRow[] vrrsb_UdfRows = callaza_a_dsCodeListUdf.Tables[vsb_UdfDataSetTableName].Select();
        if (callaza_a_dsCodeListUdf.Tables.Contains(vsb_SubUdfValidValuesDataSetTableName))
        {
          bub_ValidValues = true;
        }
        if (callaza_a_dsCodeListUdf.Tables.Contains(vsb_SubUdfValidValuesDBDataSetTableName))
        {
          bub_ValidValuesDB = true;
        }

        //odstrani stare validni hodnoty pro dane UDF pole
        foreach (DataRow row in vrrsb_UdfRows)
        {
          // Clearing every field first means the second pass appends to empty lists, so each field
          // ends with exactly the values in the file rather than old plus new. Rows of the query
          // and formatted-search kinds are cleared as well when their field exists.
          vsb_TableName = row["TableName"].ToString();
          vsb_FieldName = row["FieldName"].ToString();
          vlb_FieldUID = this.callaza_i_clsBusiness.CALLAZA_m_GetFieldUID(vsb_TableName, vsb_FieldName);
          if (vlb_FieldUID != -1)
          {
            this.CALLAZA_m_RemoveValidValues(vsb_TableName, vlb_FieldUID);
          }
        }

        // One hashtable is shared by all formatted-search rows. All ten keys are added once, so
        // the indexer assignments below overwrite them rather than adding keys that would collide.
        Hashtable vsb_FormattedSearchesParams = new Hashtable();
        vsb_FormattedSearchesParams.Add("QCode", "");
        vsb_FormattedSearchesParams.Add("CatName", "");
        vsb_FormattedSearchesParams.Add("QName", "");
        vsb_FormattedSearchesParams.Add("QString", "");
        vsb_FormattedSearchesParams.Add("Item", "");
        vsb_FormattedSearchesParams.Add("Action", "");
        vsb_FormattedSearchesParams.Add("Refresh", "");
        vsb_FormattedSearchesParams.Add("ByField", "");
        vsb_FormattedSearchesParams.Add("FieldId", "");
        vsb_FormattedSearchesParams.Add("ForceRefresh", "");
        foreach (DataRow row in vrrsb_UdfRows)
        {
          // Checked before each row, so a storno set during the previous row's event stops the
          // loop before more DI changes are made.
          if (this.callaza_i_bStorno)
          {
            bub_Status = false;
            break;
          }
          vsb_TableName = row["TableName"].ToString();
          vsb_FieldName = row["FieldName"].ToString();
          // Looked up again because the first pass kept only the last UID; -1 here affects the
          // "U_" prefix of the search field and the key given to GetByKey.
          vlb_FieldUID = this.callaza_i_clsBusiness.CALLAZA_m_GetFieldUID(vsb_TableName, vsb_FieldName);
          
          // Builds a bare table name for the display name and the OUTB lookup. Replace removes
          // every occurrence, not only leading ones. For example, "[@ABC]" loses its brackets to
          // give "@ABC", then loses "@" to give "ABC"; "\"@ABC\"" also ends as "ABC".
          vsb_ShortTableName = vsb_TableName;
          vsb_UdfFieldName = vsb_FieldName;
          if (vsb_ShortTableName.StartsWith("["))
          {
            vsb_ShortTableName = vsb_ShortTableName.Replace("[", "");
            vsb_ShortTableName = vsb_ShortTableName.Replace("]", "");
          }
          if (vsb_ShortTableName.StartsWith("\""))
          {
            vsb_ShortTableName = vsb_ShortTableName.Replace("\"", "");
          }
          if (vsb_ShortTableName.StartsWith("@"))
          {
            vsb_ShortTableName = vsb_ShortTableName.Replace("@", "");
          }

          // A field name containing either add-on prefix gets "U_" for display; the second prefix
          // is tested only when it is non-empty. An empty first prefix matches every name, because
          // IndexOf("") returns 0. For example, "XY_Code" with prefix "XY_" becomes "U_XY_Code",
          // and the name becomes "ABC.U_XY_Code".
          if (vsb_UdfFieldName.IndexOf(this.callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace) != -1 ||
              (this.callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2 != "" && vsb_UdfFieldName.IndexOf(this.callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2) != -1))
          {
            if (!vsb_UdfFieldName.StartsWith("U_"))
            {
              vsb_UdfFieldName = "U_" + vsb_UdfFieldName;
            }
          }
          // This name is what the Inserting event and the per-row log line report.
          vsb_Name = vsb_ShortTableName + "." + vsb_UdfFieldName;

          try
          {
            // Rows with FormId children are formatted-search rows. The first column of each child
            // row is a form id, or the keyword SelectFormId.
            DataRow[] vrrsb_FormattedSearchesRows = row.GetChildRows(vsb_UdfDataSetTableName + "_" + vsb_SubUdfFormIdDataSetTableName);
            if (vrrsb_FormattedSearchesRows.Length != 0)
            {
              // The UDF row must carry all ten columns; a missing column throws, which the per-row
              // catch logs as an error for this row.
              vsb_FormattedSearchesParams["QCode"] = row["QCode"].ToString();
              vsb_FormattedSearchesParams["CatName"] = row["CatName"].ToString();
              vsb_FormattedSearchesParams["QName"] = row["QName"].ToString();
              vsb_FormattedSearchesParams["QString"] = row["QString"].ToString();
              vsb_FormattedSearchesParams["Item"] = row["Item"].ToString();
              vsb_FormattedSearchesParams["Action"] = row["Action"].ToString();
              vsb_FormattedSearchesParams["Refresh"] = row["Refresh"].ToString();
              vsb_FormattedSearchesParams["ByField"] = row["ByField"].ToString();
              vsb_FormattedSearchesParams["FieldId"] = row["FieldId"].ToString();
              vsb_FormattedSearchesParams["ForceRefresh"] = row["ForceRefresh"].ToString();

              vsb_QCode = row["QCode"].ToString();
              // vsb_QName is only assigned in the query branch, so here it holds the value left by
              // the latest earlier query row, or an empty string.
              vsb_Name += ":" + vsb_QName + " (" + vsb_QCode + ")";

              // "U_" is added only when the field exists as a UDF (UID not -1); otherwise the
              // field name is used as given.
              vsb_SearchFieldName = vsb_FieldName;
              if (vlb_FieldUID != -1)
              {
                if (!vsb_SearchFieldName.StartsWith("U_"))
                {
                  vsb_SearchFieldName = "U_" + vsb_SearchFieldName;
                }
              }
              // An empty QString means removal. All form ids are collected first so that one call,
              // in one transaction, removes the searches for every form.
              if (row["QString"].ToString() == "")
              {
                ArrayList vsb_FormattedSearchesNextFormIDList = new ArrayList();
                foreach (DataRow servicerow in vrrsb_FormattedSearchesRows)
                {
                  vsb_FormattedSearchesNextFormIDList.Add(servicerow.ItemArray.GetValue(0).ToString());
                }
                this.CALLAZA_m_RemoveFormattedSearches(vsb_SearchFieldName, vsb_FormattedSearchesParams, vsb_FormattedSearchesNextFormIDList);
              }
              else
              {
                // Each form id gets its own SetFormattedSearches call and therefore its own
                // transaction. A failure on a later form does not undo earlier forms, but it does
                // end this row with an error.
                foreach (DataRow formattedsearchrow in vrrsb_FormattedSearchesRows)
                {
                  vsb_NextFormID = formattedsearchrow.ItemArray.GetValue(0).ToString();
                  if (vsb_NextFormID.Equals("SelectFormId"))
                  {
                    // Single quotes in the short name are doubled before it is placed inside the
                    // N'' literal of the OUTB query.
                    vsb_NextFormID = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_SelectFormId.Replace("callaza_parameter", vsb_ShortTableName.Replace("'", "''")));
                  }
                  this.CALLAZA_m_SetFormattedSearches(vsb_SearchFieldName, vsb_FormattedSearchesParams, vsb_NextFormID);
                }
              }
            }
            else if (row[vsb_SubUdfQueryIdDataSetTableName].ToString() != "")
            {
              // Query rows show only "QName (QCode)" as their name. An empty QString removes the
              // query; otherwise it is created or updated.
              vsb_QCode = row["QCode"].ToString();
              vsb_CatName = row["CatName"].ToString();
              vsb_QName = row["QName"].ToString();
              vsb_QString = row["QString"].ToString();
              vsb_Name = vsb_QName + " (" + vsb_QCode + ")";
              if (vsb_QString == "")
              {
                this.CALLAZA_m_RemoveQuery(vsb_QCode, vsb_CatName, vsb_QName, vsb_QString);
              }
              else
              {
                this.CALLAZA_m_SetQuery(vsb_QCode, vsb_CatName, vsb_QName, vsb_QString);
              }
            }
            else
            {
              // Valid-value rows. If GetByKey finds no field (for example, when the UID is -1),
              // nothing is written, but the row still counts as processed and raises the event.
              vsb_UserFieldsMD = (UserFieldsMD)((Company)this.callaza_i_clsBusiness.CALLAZA_p_SboCompany).GetBusinessObject(BoObjectTypes.oUserFields);
              if (vsb_UserFieldsMD.GetByKey(vsb_TableName, vlb_FieldUID))
              {
                // The collection of the loaded field. The first pass emptied it, so the entries
                // below are appended to an empty list.
                vsb_ValidValuesMD = vsb_UserFieldsMD.ValidValues;
                if (bub_ValidValues)
                {
                  DataRow[] vrrsb_ValidValuesRows = row.GetChildRows(vsb_UdfDataSetTableName + "_" + vsb_SubUdfValidValuesDataSetTableName);
                  if (vrrsb_ValidValuesRows.Length != 0)
                  {
                    foreach (DataRow validvaluesrow in vrrsb_ValidValuesRows)
                    {
                      vsb_Value = validvaluesrow["value"].ToString();
                      vsb_Description = validvaluesrow["dsc"].ToString();

                      // Entries with an empty value or an empty description are skipped without
                      // any message.
                      if (vsb_Value != "" && vsb_Description != "")
                      {
                        this.CALLAZA_m_SetValidValuesMD(vsb_ValidValuesMD, vsb_Value, vsb_Description);
                      }
                    }
                  }
                }
                if (bub_ValidValuesDB)
                {
                  DataRow[] vrrsb_ValidValuesDBRows = row.GetChildRows(vsb_UdfDataSetTableName + "_" + vsb_SubUdfValidValuesDBDataSetTableName);
                  if (vrrsb_ValidValuesDBRows.Length != 0)
                  {
                    foreach (DataRow validvaluesdbrow in vrrsb_ValidValuesDBRows)
                    {
                      // Each non-empty select is run through GetDataSupply. Every result row must
                      // expose the columns Kod and Popis, which become the value and the
                      // description.
                      if (validvaluesdbrow["select"].ToString() != "")
                      {
                        CALLAZA_DataSupply vsb_DataSupply = this.callaza_i_clsBusiness.CALLAZA_m_GetDataSupply(validvaluesdbrow["select"].ToString());
                        foreach (CALLAZA_Row vsb_Row in vsb_DataSupply.CALLAZA_p_Rows)
                        {
                          this.CALLAZA_m_SetValidValuesMD(vsb_ValidValuesMD, vsb_Row.CALLAZA_p_Columns["Kod"].CALLAZA_p_Value, vsb_Row.CALLAZA_p_Columns["Popis"].CALLAZA_p_Value);
                        }
                        if (vsb_DataSupply != null)
                        {
                            vsb_DataSupply.Dispose();
                        }
                      }
                    }
                  }
                }
                // One Update per field after both the static and the SQL-driven values are
                // appended; see UpdateUserFieldsMD for the return codes it accepts.
                this.CALLAZA_m_UpdateUserFieldsMD(vsb_UserFieldsMD);
              }
            }

            // Only reached when the row did not throw. For example, with five rows and one
            // failure, the caller's counter grows by four and four events are raised.
            callaza_a_iIncrementCount++;
            vlb_dftCounter = callaza_a_iIncrementCount;
            //_FillProcessor
            CALLAZA_InsertingEventArgs vsb_CALLAZA_InsertingEventArgs = new CALLAZA_InsertingEventArgs(vlb_dftMax, vlb_dftCounter, vsb_Name, vsb_Status);
            this.CALLAZA_m_OnInserting(vsb_CALLAZA_InsertingEventArgs);
            // The OK line is built only after the event, which is why the next row's event carries
            // it.
            vsb_Status = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, this.callaza_i_iProcessMessageWidth,
                                                                      vsb_Name +
                                                                      this.callaza_i_sDistance +
                                                                      this.callaza_i_sGenOK,
                                                                      this.callaza_i_sDistance);
          }
          catch
          {
            // Any error inside the row lands here: the error line is aligned, the failure is
            // logged under ProcessCodeListUdf, and the loop continues without counting the row.
            vsb_Status = CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, this.callaza_i_iProcessMessageWidth,
                                                                      vsb_Name +
                                                                      this.callaza_i_sDistance +
                                                                      this.callaza_i_sGenChyba,
                                                                      this.callaza_i_sDistance);
            CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, "ProcessCodeListUdf");
          }
          // Releasing and nulling here gives the next row fresh objects and keeps the finally
          // block from releasing them a second time.
          if (vsb_ValidValuesMD != null) Marshal.ReleaseComObject(vsb_ValidValuesMD);
          vsb_ValidValuesMD = null;
          if (vsb_UserFieldsMD != null) Marshal.ReleaseComObject(vsb_UserFieldsMD);
          vsb_UserFieldsMD = null;
        }
        // Also reached after a storno break; the storno result is decided by StartUdfProcessing.
        bub_Status = true;
      }
      catch (Exception ex)
      {
        // Errors are rethrown to StartUdfProcessing, which logs and shows the message.
        throw ex;
      }
      finally
      {
        if (vsb_ValidValuesMD != null)
        {
          Marshal.ReleaseComObject(vsb_ValidValuesMD);
          vsb_ValidValuesMD = null;
        }
        if (vsb_UserFieldsMD != null)
        {
          Marshal.ReleaseComObject(vsb_UserFieldsMD);
          vsb_UserFieldsMD = null;
        }
      }
      return bub_Status;
    }

    /// <summary>
    /// Loads the field by table and UID and deletes every valid value. It calls Update only when at
    /// least one value existed; otherwise nothing is written.
    /// </summary>
    private void CALLAZA_m_RemoveValidValues(string callaza_a_sTableID, int callaza_a_iFieldID)
    {
      try
      {
        UserFieldsMD vsb_UserFieldsMD = (UserFieldsMD)((Company)this.callaza_i_clsBusiness.CALLAZA_p_SboCompany).GetBusinessObject(BoObjectTypes.oUserFields);
        if (vsb_UserFieldsMD.GetByKey(callaza_a_sTableID, callaza_a_iFieldID) && vsb_UserFieldsMD.ValidValues.Count > 0)
        {
          // Deleting from the last line to the first keeps the indexes of the lines still to be
          // deleted unchanged; going forward would shift them after each Delete.
          for (int i = vsb_UserFieldsMD.ValidValues.Count - 1; i >= 0; i--)
          {
            vsb_UserFieldsMD.ValidValues.SetCurrentLine(i);
            vsb_UserFieldsMD.ValidValues.Delete();
          }
          vsb_UserFieldsMD.Update();
        }
        if (vsb_UserFieldsMD != null)
        {
          Marshal.ReleaseComObject(vsb_UserFieldsMD);
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// A return code of 0, or the specific code -5002, is accepted as success. Any other code is
    /// turned into an exception carrying the company's last error message, which fails the current
    /// UDF row.
    /// </summary>
    private void CALLAZA_m_UpdateUserFieldsMD(UserFieldsMD callaza_a_sboUserFieldsMD)
    {
      int vlb_SboCode = 0;
      try
      {
        vlb_SboCode = (int)callaza_a_sboUserFieldsMD.Update();
        if (vlb_SboCode != 0 && vlb_SboCode != -5002)
        {
          throw new Exception(this.callaza_i_clsBusiness.CALLAZA_m_CompanyGetLastErrorMessage());
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Writes the value and the description to the collection, then calls Add. Callers guarantee
    /// that both strings are non-empty on the static path, but not on the SQL-driven path.
    /// </summary>
    private void CALLAZA_m_SetValidValuesMD(ValidValuesMD callaza_a_sboValidValuesMD, string callaza_a_sValue, string callaza_a_sDesc)
    {
      try
      {
        callaza_a_sboValidValuesMD.Value = callaza_a_sValue;
        callaza_a_sboValidValuesMD.Description = callaza_a_sDesc;
        callaza_a_sboValidValuesMD.Add();
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Within one transaction, ensures three linked records in order. First a query category, found
    /// in OQCN by the first seven characters of QCode. Then a user query, found in OUQR by category
    /// and full QCode. Then a formatted search, found in CSHS by form, item and column. Each stage
    /// runs only while the return code is still 0. The transaction is committed when all stages
    /// return 0; otherwise it is rolled back and the last error message is thrown.
    /// </summary>
    private void CALLAZA_m_SetFormattedSearches(string callaza_a_sFieldName, Hashtable callaza_a_htParams, string callaza_a_sFormId)
    {
      int vlb_SboCode = 0;
      // A QCode shorter than seven characters makes Substring throw ArgumentOutOfRangeException,
      // which rolls back and fails the row. For example, "ABCDEFG01" keys its category as
      // "ABCDEFG".
      int vlb_CodeLength = 7;

      bool vbb_Exists = false;
      string vsb_SqlQuery = "";
      string vsb_CountQuery = "";
      string vsb_FindValue = "";
      int vlb_QID = 0;
      int vlb_IndexID = 0;
      int vlb_Id = 0;

      QueryCategories vsb_QueryCategories = null;
      UserQueries vsb_UserQueries = null;
      FormattedSearches vsb_FormattedSearches = null;
      UserFields vsb_UserFields1 = null;
      UserFields vsb_UserFields2 = null;
      try
      {
        //hashTable params
        string vsb_QCode = callaza_a_htParams["QCode"].ToString();
        string vsb_CatName = callaza_a_htParams["CatName"].ToString();
        string vsb_QName = callaza_a_htParams["QName"].ToString();
        string vsb_QString = callaza_a_htParams["QString"].ToString();
        string vsb_Item = callaza_a_htParams["Item"].ToString();
        string vsb_Action = callaza_a_htParams["Action"].ToString();
        string vsb_Refresh = callaza_a_htParams["Refresh"].ToString();
        string vsb_ByField = callaza_a_htParams["ByField"].ToString();
        string vsb_FieldId = callaza_a_htParams["FieldId"].ToString();
        string vsb_ForceRefresh = callaza_a_htParams["ForceRefresh"].ToString();

        ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).StartTransaction();

        //QueryCategories
        if (vlb_SboCode == 0)
        {
          //query for values
          vsb_QueryCategories = (QueryCategories)((Company)this.callaza_i_clsBusiness.CALLAZA_p_SboCompany).GetBusinessObject(BoObjectTypes.oQueryCategories);
          // The category key found here is reused for the query lookup; it stays 0 until the
          // category is found or created.
          vbb_Exists = false;
          vsb_SqlQuery = @"SELECT ""CategoryId"" FROM ""OQCN"" WHERE ""U_CALLAZA_CODE""='" + vsb_QCode.Substring(0, vlb_CodeLength).Replace("'", "''") + @"'";
          vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_SqlQuery);
          if (vsb_FindValue != "")
          {
            vlb_QID = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
            vbb_Exists = vsb_QueryCategories.GetByKey(vlb_QID);
          }
          // The same fixed permissions string is applied whether the category is new or existing.
          vsb_QueryCategories.Permissions = "YYYYYYYYYYYYYYYYYYYY";
          vsb_UserFields1 = vsb_QueryCategories.UserFields;
          if (!vbb_Exists)
          {
            vsb_QueryCategories.Name = vsb_CatName;
            vsb_UserFields1.Fields.Item("U_CALLAZA_CODE").Value = vsb_QCode.Substring(0, vlb_CodeLength);
            vlb_SboCode = vsb_QueryCategories.Add();
          }
          else
          {
            vsb_QueryCategories.Name = vsb_CatName;
            vlb_SboCode = vsb_QueryCategories.Update();
          }
          //get new inserted query category
          if (vlb_SboCode == 0 && !vbb_Exists)
          {
            // Add returns only a code, so the same select is run again to read the new CategoryId
            // that the query stage needs.
            vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_SqlQuery);
            vlb_QID = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
          }
        }
        if (vlb_SboCode == 0)
        {
          //query for values
          vsb_UserQueries = (UserQueries)((Company)this.callaza_i_clsBusiness.CALLAZA_p_SboCompany).GetBusinessObject(BoObjectTypes.oUserQueries);
          vbb_Exists = false;
          // The query is looked up within the resolved category, matching the full QCode in
          // U_CALLAZA_CODE.
          vsb_SqlQuery = @"SELECT ""IntrnalKey"" FROM ""OUQR"" WHERE ""QCategory""=" + vlb_QID.ToString() + @" AND ""U_CALLAZA_CODE""='" + vsb_QCode.Replace("'", "''") + @"'";
          vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_SqlQuery);
          if (vsb_FindValue != "")
          {
            vlb_IndexID = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
            vbb_Exists = vsb_UserQueries.GetByKey(vlb_IndexID, vlb_QID);
          }
          // The query text is replaced on both the add path and the update path.
          vsb_UserQueries.Query = vsb_QString;
          vsb_UserFields2 = vsb_UserQueries.UserFields;
          if (!vbb_Exists)
          {
            // If another query in the category already uses QName, " (add-on name)" is appended.
            // For example, "Items" becomes "Items (AddOnName)". The update branch excludes its own
            // key, so an unchanged name does not gain the suffix.
            vsb_CountQuery = @"SELECT COUNT(*) FROM ""OUQR"" WHERE ""QCategory""=" + vlb_QID.ToString() + @" AND ""QName""=N'" + vsb_QName.Replace("'", "''") + @"'";
            vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_CountQuery);
            if (vsb_FindValue != "0")
            {
              vsb_QName = vsb_QName + " (" + this.callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName + ")";
            }
            vsb_UserQueries.QueryCategory = vlb_QID;
            vsb_UserQueries.QueryDescription = vsb_QName;
            vsb_UserFields2.Fields.Item("U_CALLAZA_CODE").Value = vsb_QCode;
            vlb_SboCode = vsb_UserQueries.Add();
          }
          else
          {
            vsb_CountQuery = @"SELECT COUNT(*) FROM ""OUQR"" WHERE ""QCategory""=" + vlb_QID.ToString() + @" AND ""QName""=N'" + vsb_QName.Replace("'", "''") + @"' AND ""IntrnalKey""!=" + vlb_IndexID.ToString();
            vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_CountQuery);
            if (vsb_FindValue != "0")
            {
              vsb_QName = vsb_QName + " (" + this.callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName + ")";
            }
            vsb_UserQueries.QueryDescription = vsb_QName;
            vlb_SboCode = vsb_UserQueries.Update();
          }
          //get new inserted query
          if (vlb_SboCode == 0 && !vbb_Exists)
          {
            // Same re-select as for the category, to get the new IntrnalKey that the formatted
            // search uses as its QueryID.
            vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_SqlQuery);
            vlb_IndexID = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
          }
        }
        if (vlb_SboCode == 0)
        {
          // With an Item, the search is keyed by that item and the field name is the column id.
          // Without one, the field name is the item id and the column is "-1". The removal code
          // repeats this rule, so both must agree to find the same CSHS row.
          string vsb_NItem = "";
          string vsb_NColId = "";
          if (vsb_Item != "")
          {
            vsb_NItem = vsb_Item;
            vsb_NColId = callaza_a_sFieldName;
          }
          else
          {
            vsb_NItem = callaza_a_sFieldName;
            vsb_NColId = "-1";
          }
          //query for values
          vsb_FormattedSearches = (FormattedSearches)((Company)this.callaza_i_clsBusiness.CALLAZA_p_SboCompany).GetBusinessObject(BoObjectTypes.oFormattedSearches);
          vbb_Exists = false;
          // CSHS is matched by form, item and column; an existing search is updated in place, and
          // a missing one is added below.
          vsb_SqlQuery = @"SELECT ""IndexID"" FROM ""CSHS"" WHERE ""FormID""='" + callaza_a_sFormId.Replace("'", "''") + "' AND \"ItemID\"='" + vsb_NItem.Replace("'", "''") + "' AND \"ColID\"='" + vsb_NColId.Replace("'", "''") + @"'";
          vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_SqlQuery);
          if (vsb_FindValue != "")
          {
            vlb_Id = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
            vbb_Exists = vsb_FormattedSearches.GetByKey(vlb_Id);
          }
          // Only the exact strings "Query" and "ValidValues" select an action; anything else sets
          // None. Refresh, ByField and ForceRefresh count as yes only for an exact "Y", so "y"
          // means no. FieldID is written in both refresh cases.
          switch (vsb_Action)
          {
            case "Query":
              vsb_FormattedSearches.Action = BoFormattedSearchActionEnum.bofsaQuery;
              vsb_FormattedSearches.QueryID = vlb_IndexID;
              if (vsb_Refresh == "Y")
              {
                vsb_FormattedSearches.Refresh = BoYesNoEnum.tYES;
                vsb_FormattedSearches.FieldID = vsb_FieldId;
                if (vsb_ByField == "Y")
                {
                  vsb_FormattedSearches.ByField = BoYesNoEnum.tYES;
                }
                else
                {
                  vsb_FormattedSearches.ByField = BoYesNoEnum.tNO;
                }
                if (vsb_ForceRefresh == "Y")
                {
                  vsb_FormattedSearches.ForceRefresh = BoYesNoEnum.tYES;
                }
                else
                {
                  vsb_FormattedSearches.ForceRefresh = BoYesNoEnum.tNO;
                }
              }
              else
              {
                vsb_FormattedSearches.Refresh = BoYesNoEnum.tNO;
                vsb_FormattedSearches.FieldID = vsb_FieldId;
                vsb_FormattedSearches.ByField = BoYesNoEnum.tNO;
                vsb_FormattedSearches.ForceRefresh = BoYesNoEnum.tNO;
              }
              break;
            case "ValidValues":
              vsb_FormattedSearches.Action = BoFormattedSearchActionEnum.bofsaValidValues;
              break;
            default:
              vsb_FormattedSearches.Action = BoFormattedSearchActionEnum.bofsaNone;
              break;
          }
          // Form, item and column are written only when adding; an update keeps the keys of the
          // record that GetByKey loaded.
          if (!vbb_Exists)
          {
            vsb_FormattedSearches.FormID = callaza_a_sFormId;
            vsb_FormattedSearches.ItemID = vsb_NItem;
            vsb_FormattedSearches.ColumnID = vsb_NColId;
            vlb_SboCode = vsb_FormattedSearches.Add();
          }
          else
          {
            vlb_SboCode = vsb_FormattedSearches.Update();
          }
        }

        if (vlb_SboCode == 0)
        {
          ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_Commit);
        }
        else
        {
          // InTransaction is checked before rolling back, so the catch below does not end a
          // transaction twice after this throw.
          if (((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).InTransaction)
          {
            ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_RollBack);
          }
          throw new Exception(this.callaza_i_clsBusiness.CALLAZA_m_CompanyGetLastErrorMessage());
        }
      }
      catch (Exception ex)
      {
        // Any exception from the stages, or the explicit throw above, rolls back once if a
        // transaction is still open and is then rethrown to fail the row.
        if (((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).InTransaction)
        {
          ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_RollBack);
        }
        throw ex;
      }
      finally
      {
        // Every DI object obtained above, including the UserFields sub-objects, is released
        // whether the method succeeds or fails.
        if (vsb_UserFields1 != null)
        {
          Marshal.ReleaseComObject(vsb_UserFields1);
          vsb_UserFields1 = null;
        }
        if (vsb_UserFields2 != null)
        {
          Marshal.ReleaseComObject(vsb_UserFields2);
          vsb_UserFields2 = null;
        }
        if (vsb_QueryCategories != null)
        {
          Marshal.ReleaseComObject(vsb_QueryCategories);
          vsb_QueryCategories = null;
        }
        if (vsb_UserQueries != null)
        {
          Marshal.ReleaseComObject(vsb_UserQueries);
          vsb_UserQueries = null;
        }
        if (vsb_FormattedSearches != null)
        {
          Marshal.ReleaseComObject(vsb_FormattedSearches);
          vsb_FormattedSearches = null;
        }
      }
    }

    /// <summary>
    /// Removes the formatted searches and queries tied to QCode in one transaction. The category is
    /// found by the first seven characters of QCode; without it nothing is removed and an empty
    /// transaction is committed. Each OUQR row with the code that loads together with this category
    /// has its searches on every listed form removed first, and the query itself removed after
    /// them.
    /// </summary>
    private void CALLAZA_m_RemoveFormattedSearches(string callaza_a_sFieldName, Hashtable callaza_a_htParams, ArrayList callaza_a_alFormId)
    {
      int vlb_SboCode = 0;
      int vlb_CodeLength = 7;

      bool vbb_Exists = false;
      bool vbb_Removed = false;
      string vsb_SqlQuery = "";
      string vsb_FindValue = "";
      int vlb_QID = 0;
      int vlb_IndexID = 0;
      int vlb_Id = 0;
      DataTable vsb_DataTable;

      QueryCategories vsb_QueryCategories = null;
      UserQueries vsb_UserQueries = null;
      FormattedSearches vsb_FormattedSearches = null;
      try
      {
        //hashTable params
        string vsb_QCode = callaza_a_htParams["QCode"].ToString();
        string vsb_Item = callaza_a_htParams["Item"].ToString();

        ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).StartTransaction();

        vsb_QueryCategories = (QueryCategories)((Company)this.callaza_i_clsBusiness.CALLAZA_p_SboCompany).GetBusinessObject(BoObjectTypes.oQueryCategories);
        vbb_Exists = false;
        vsb_SqlQuery = @"SELECT ""CategoryId"" FROM ""OQCN"" WHERE ""U_CALLAZA_CODE""='" + vsb_QCode.Substring(0, vlb_CodeLength).Replace("'", "''") + @"'";
        vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_SqlQuery);
        if (vsb_FindValue != "")
        {
          vlb_QID = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
          vbb_Exists = vsb_QueryCategories.GetByKey(vlb_QID);
        }
        if (vlb_QID != 0)
        {
          vsb_UserQueries = (UserQueries)((Company)this.callaza_i_clsBusiness.CALLAZA_p_SboCompany).GetBusinessObject(BoObjectTypes.oUserQueries);
          vbb_Exists = false;
          // The select is not limited to the category, but GetByKey is called with the category
          // key, so only rows it can load under that category are removed.
          vsb_SqlQuery = @"SELECT ""IntrnalKey"" FROM ""OUQR"" WHERE ""U_CALLAZA_CODE""=N'" + vsb_QCode.Replace("'", "''") + @"'";
          vsb_DataTable = this.callaza_i_clsBusiness.CALLAZA_m_GetDataTable(vsb_SqlQuery);
          if (vsb_DataTable.Rows.Count > 0)
          {
            vsb_FormattedSearches = (FormattedSearches)((Company)this.callaza_i_clsBusiness.CALLAZA_p_SboCompany).GetBusinessObject(BoObjectTypes.oFormattedSearches);

            string vsb_NItem = "";
            string vsb_NColId = "";
            if (vsb_Item != "")
            {
              vsb_NItem = vsb_Item;
              vsb_NColId = callaza_a_sFieldName;
            }
            else
            {
              vsb_NItem = callaza_a_sFieldName;
              vsb_NColId = "-1";
            }

            foreach (DataRow row in vsb_DataTable.Rows)
            {
              vsb_FindValue = row["IntrnalKey"].ToString();
              vlb_IndexID = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
              vbb_Exists = vsb_UserQueries.GetByKey(vlb_IndexID, vlb_QID);
              if (vbb_Exists)
              {
                // Form ids arrive as strings collected from the FormId child rows; a form without
                // a matching CSHS row is skipped.
                foreach (string formId in callaza_a_alFormId)
                {
                  //query for values
                  vbb_Exists = false;
                  vsb_SqlQuery = @"SELECT ""IndexID"" FROM ""CSHS"" WHERE ""FormID""=N'" + formId.Replace("'", "''") + @"' AND ""ItemID""=N'" + vsb_NItem.Replace("'", "''") + @"' AND ""ColID""=N'" + vsb_NColId.Replace("'", "''") + @"'";
                  vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_SqlQuery);
                  if (vsb_FindValue != "")
                  {
                    vlb_Id = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
                    vbb_Exists = vsb_FormattedSearches.GetByKey(vlb_Id);
                    if (vbb_Exists)
                    {
                      vlb_SboCode = vsb_FormattedSearches.Remove();
                      // vbb_Removed turns true as soon as any Remove returns a non-zero code, and
                      // true leads to a rollback of the whole removal and an exception.
                      vbb_Removed = vbb_Removed || vlb_SboCode != 0;
                    }
                  }
                }

                // The query is removed only after its formatted searches have been removed.
                vlb_SboCode = vsb_UserQueries.Remove();
                vbb_Removed = vbb_Removed || vlb_SboCode != 0;
              }
            }
          }
        }
        if (!vbb_Removed)
        {
          ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_Commit);
        }
        else
        {
          if (((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).InTransaction)
          {
            ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_RollBack);
          }
          throw new Exception(this.callaza_i_clsBusiness.CALLAZA_m_CompanyGetLastErrorMessage());
        }
      }
      catch (Exception ex)
      {
        if (((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).InTransaction)
        {
          ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_RollBack);
        }
        throw ex;
      }
      finally
      {
        if (vsb_QueryCategories != null)
        {
          Marshal.ReleaseComObject(vsb_QueryCategories);
          vsb_QueryCategories = null;
        }
        if (vsb_UserQueries != null)
        {
          Marshal.ReleaseComObject(vsb_UserQueries);
          vsb_UserQueries = null;
        }
        if (vsb_FormattedSearches != null)
        {
          Marshal.ReleaseComObject(vsb_FormattedSearches);
          vsb_FormattedSearches = null;
        }
      }
    }

    /// <summary>
    /// Runs the category and user-query stages of SetFormattedSearches on their own: the category
    /// is keyed by the first seven characters of QCode, the query by category and full QCode, and
    /// the name gets the add-on suffix when it clashes. All of this happens in one transaction that
    /// is committed on code 0 and rolled back and thrown otherwise.
    /// </summary>
    private void CALLAZA_m_SetQuery(string callaza_a_sQCode, string callaza_a_sCatName, string callaza_a_sQName, string callaza_a_sQString)
    {
      int vlb_SboCode = 0;
      int vlb_CodeLength = 7;

      bool vbb_Exists = false;
      string vsb_SqlQuery = "";
      string vsb_CountQuery = "";
      string vsb_FindValue = "";
      int vlb_QID = 0;
      int vlb_IndexID = 0;

      QueryCategories vsb_QueryCategories = null;
      UserQueries vsb_UserQueries = null;
      UserFields vsb_UserFields1 = null;
      UserFields vsb_UserFields2 = null;
      try
      {
        ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).StartTransaction();

        if (vlb_SboCode == 0)
        {
          //query for values
          vsb_QueryCategories = (QueryCategories)((Company)this.callaza_i_clsBusiness.CALLAZA_p_SboCompany).GetBusinessObject(BoObjectTypes.oQueryCategories);
          vbb_Exists = false;
          vsb_SqlQuery = @"SELECT ""CategoryId"" FROM ""OQCN"" WHERE ""U_CALLAZA_CODE""='" + callaza_a_sQCode.Substring(0, vlb_CodeLength).Replace("'", "''") + @"'";
          vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_SqlQuery);
          if (vsb_FindValue != "")
          {
            vlb_QID = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
            vbb_Exists = vsb_QueryCategories.GetByKey(vlb_QID);
          }
          vsb_QueryCategories.Permissions = "YYYYYYYYYYYYYYYYYYYY";
          vsb_UserFields1 = vsb_QueryCategories.UserFields;
          if (!vbb_Exists)
          {
            vsb_QueryCategories.Name = callaza_a_sCatName;
            vsb_UserFields1.Fields.Item("U_CALLAZA_CODE").Value = callaza_a_sQCode.Substring(0, vlb_CodeLength);
            vlb_SboCode = vsb_QueryCategories.Add();
          }
          else
          {
            vsb_QueryCategories.Name = callaza_a_sCatName;
            vlb_SboCode = vsb_QueryCategories.Update();
          }
          //get new inserted query category
          if (vlb_SboCode == 0 && !vbb_Exists)
          {
            vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_SqlQuery);
            vlb_QID = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
          }
        }
        if (vlb_SboCode == 0)
        {
          //query for values
          vsb_UserQueries = (UserQueries)((Company)this.callaza_i_clsBusiness.CALLAZA_p_SboCompany).GetBusinessObject(BoObjectTypes.oUserQueries);
          vbb_Exists = false;
          vsb_SqlQuery = @"SELECT ""IntrnalKey"" FROM ""OUQR"" WHERE ""QCategory""=" + vlb_QID.ToString() + @" AND U_CALLAZA_CODE='" + callaza_a_sQCode.Replace("'", "''") + @"'";
          vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_SqlQuery);
          if (vsb_FindValue != "")
          {
            vlb_IndexID = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
            vbb_Exists = vsb_UserQueries.GetByKey(vlb_IndexID, vlb_QID);
          }
          vsb_UserQueries.Query = callaza_a_sQString;
          vsb_UserFields2 = vsb_UserQueries.UserFields;
          if (!vbb_Exists)
          {
            vsb_CountQuery = @"SELECT COUNT(*) FROM ""OUQR"" WHERE ""QCategory""=" + vlb_QID.ToString() + @" AND ""QName""=N'" + callaza_a_sQName.Replace("'", "''") + @"'";
            vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_CountQuery);
            if (vsb_FindValue != "0")
            {
              // Only the local copy of the name changes; the caller's row name keeps the
              // unsuffixed QName.
              callaza_a_sQName = callaza_a_sQName + " (" + this.callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName + ")";
            }
            vsb_UserQueries.QueryCategory = vlb_QID;
            vsb_UserQueries.QueryDescription = callaza_a_sQName;
            vsb_UserFields2.Fields.Item("U_CALLAZA_CODE").Value = callaza_a_sQCode;
            vlb_SboCode = vsb_UserQueries.Add();
          }
          else
          {
            vsb_CountQuery = @"SELECT COUNT(*) FROM ""OUQR"" WHERE ""QCategory""=" + vlb_QID.ToString() + @" AND ""QName""=N'" + callaza_a_sQName.Replace("'", "''") + @"' AND ""IntrnalKey""!=" + vlb_IndexID.ToString();
            vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_CountQuery);
            if (vsb_FindValue != "0")
            {
              callaza_a_sQName = callaza_a_sQName + " (" + this.callaza_i_clsAddOn.CALLAZA_p_MainAddOn.CALLAZA_p_AddOnName + ")";
            }
            vsb_UserQueries.QueryDescription = callaza_a_sQName;
            vlb_SboCode = vsb_UserQueries.Update();
          }
          //get new inserted query
          if (vlb_SboCode == 0 && !vbb_Exists)
          {
            vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_SqlQuery);
            vlb_IndexID = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
          }
        }

        if (vlb_SboCode == 0)
        {
          ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_Commit);
        }
        else
        {
          if (((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).InTransaction)
          {
            ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_RollBack);
          }
          throw new Exception(this.callaza_i_clsBusiness.CALLAZA_m_CompanyGetLastErrorMessage());
        }
      }
      catch (Exception ex)
      {
        if (((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).InTransaction)
        {
          ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_RollBack);
        }
        throw ex;
      }
      finally
      {
        if (vsb_UserFields1 != null)
        {
          Marshal.ReleaseComObject(vsb_UserFields1);
          vsb_UserFields1 = null;
        }
        if (vsb_UserFields2 != null)
        {
          Marshal.ReleaseComObject(vsb_UserFields2);
          vsb_UserFields2 = null;
        }
        if (vsb_QueryCategories != null)
        {
          Marshal.ReleaseComObject(vsb_QueryCategories);
          vsb_QueryCategories = null;
        }
        if (vsb_UserQueries != null)
        {
          Marshal.ReleaseComObject(vsb_UserQueries);
          vsb_UserQueries = null;
        }
      }
    }

    /// <summary>
    /// Finds the category by the first seven characters of QCode and removes every OUQR query with
    /// that code that loads under the category. A non-zero Remove code rolls back everything and
    /// throws; no category means an empty commit.
    /// </summary>
    private void CALLAZA_m_RemoveQuery(string callaza_a_sQCode, string callaza_a_sCatName, string callaza_a_sQName, string callaza_a_sQString)
    {
      int vlb_SboCode = 0;
      int vlb_CodeLength = 7;

      bool vbb_Exists = false;
      bool vbb_Removed = false;
      string vsb_SqlQuery = "";
      string vsb_FindValue = "";
      int vlb_QID = 0;
      int vlb_IndexID = 0;
      DataTable vsb_DataTable;

      QueryCategories vsb_QueryCategories = null;
      UserQueries vsb_UserQueries = null;
      try
      {
        ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).StartTransaction();

        vsb_QueryCategories = (QueryCategories)((Company)this.callaza_i_clsBusiness.CALLAZA_p_SboCompany).GetBusinessObject(BoObjectTypes.oQueryCategories);
        vbb_Exists = false;
        vsb_SqlQuery = @"SELECT ""CategoryId"" FROM ""OQCN"" WHERE ""U_CALLAZA_CODE""='" + callaza_a_sQCode.Substring(0, vlb_CodeLength).Replace("'", "''") + @"'";
        vsb_FindValue = this.callaza_i_clsBusiness.CALLAZA_m_GetFirstValueFromRecord(vsb_SqlQuery);
        if (vsb_FindValue != "")
        {
          vlb_QID = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
          vbb_Exists = vsb_QueryCategories.GetByKey(vlb_QID);
        }
        if (vlb_QID != 0)
        { 
          vsb_UserQueries = (UserQueries)((Company)this.callaza_i_clsBusiness.CALLAZA_p_SboCompany).GetBusinessObject(BoObjectTypes.oUserQueries);
          vbb_Exists = false;
          vsb_SqlQuery = @"SELECT ""IntrnalKey"" FROM ""OUQR"" WHERE ""U_CALLAZA_CODE""=N'" + callaza_a_sQCode.Replace("'", "''") + @"'";
          vsb_DataTable = this.callaza_i_clsBusiness.CALLAZA_m_GetDataTable(vsb_SqlQuery);
          if (vsb_DataTable.Rows.Count > 0)
          {
            foreach (DataRow row in vsb_DataTable.Rows)
            {
              vsb_FindValue = row["IntrnalKey"].ToString();
              vlb_IndexID = this.callaza_i_clsBusiness.CALLAZA_m_ParseInt(vsb_FindValue);
              vbb_Exists = vsb_UserQueries.GetByKey(vlb_IndexID, vlb_QID);
              if (vbb_Exists)
              {
                vlb_SboCode = vsb_UserQueries.Remove();
                vbb_Removed = vbb_Removed || vlb_SboCode != 0;
              }
            }
          }
        }
        if (!vbb_Removed)
        {
          ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_Commit);
        }
        else
        {
          if (((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).InTransaction)
          {
            ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_RollBack);
          }
          throw new Exception(this.callaza_i_clsBusiness.CALLAZA_m_CompanyGetLastErrorMessage());
        }
      }
      catch (Exception ex)
      {
        if (((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).InTransaction)
        {
          ((Company)this.callaza_i_clsBusiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany).EndTransaction(BoWfTransOpt.wf_RollBack);
        }
        throw ex;
      }
      finally
      {
        if (vsb_QueryCategories != null)
        {
          Marshal.ReleaseComObject(vsb_QueryCategories);
          vsb_QueryCategories = null;
        }
        if (vsb_UserQueries != null)
        {
          Marshal.ReleaseComObject(vsb_UserQueries);
          vsb_UserQueries = null;
        }
      }
    }

    /// <summary>
    /// With no subscribers nothing happens; otherwise handlers run synchronously on this thread
    /// before the row's log line is written.
    /// </summary>
    private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
    {
      if (callaza_Inserting != null)
      {
        callaza_Inserting(this, callaza_EventArgs);
      }
    }
    #endregion
  }
  #endregion
}

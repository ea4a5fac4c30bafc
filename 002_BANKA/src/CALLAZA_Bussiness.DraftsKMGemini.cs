/*
 * Writes bank payment files in two fixed layouts from SQL queries filtered by a payment series,
 * and records the result of an export in BABO1. All SQL is built from shared template strings by
 * plain text replacement of callaza_parameter placeholders. The KM writer emits a header, a
 * file-number record, then one block per due-date row from one query holding matching account
 * lines from a second query, and closes with an end record. The Gemini writer emits one
 * fixed-width line per query row. Both writers get the file name from CALLAZA_m_GetNextFileNameDB,
 * show a single-column ERR result as a message, and on an exception delete the partly written file
 * and the series' BABO1 rows. CALLAZA_m_SaveFinished and CALLAZA_m_SaveDraft update BABO1 and, on
 * failure, delete the series' BABO1 rows.
 */
using System;
using System.Data;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CALLAZA.Base;



namespace CALLAZA.BANKA
{



/// <summary>
/// Class for editing values and processes in Bussiness layer (DB, Files etc).
/// </summary>
public partial class CALLAZA_Bussiness :  CALLAZA.Base.Bussiness.CALLAZA_Bussiness
{



/// <summary>
/// Runs a chain of UPDATE statements in one company transaction. In each, parameter0 is a table
/// code, parameter1 the series, parameter2 a two-letter code and parameter3 "1" or "-1". Returns
/// true only once wf_Commit has completed; any exception gives false.
/// </summary>
private bool CALLAZA_m_SaveFinished (string a_sTypPlatby, string callaza_a_sSeries, string callaza_a_sOutputFileWithoutPath)
{
  bool callaza_l_bReturnValue = false;

  string callaza_l_sCommand;
  try
  {
    // The commit at the end and the rollback in the catch both depend on this transaction being
    // open.
    CALLAZA_p_SboCompany.StartTransaction();

    // Only "PLN" and "PPL" update documents; any other type goes straight to the BABO1 update,
    // which still runs and is committed.
    if (a_sTypPlatby == "PLN")
    {
      // update documents

      // odoslane PO obsahuju hodnotu "6" v poli Confirmed
      callaza_l_sCommand = callaza_i_sSelectUpdateDoc6.Replace("callaza_parameter0", "OPCH");
      // The Doc6 template has an extra callaza_parameter6 placeholder that takes a second table
      // code paired with the one in parameter0; the plain Doc template used below has no such
      // placeholder.
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter6", "PCH6");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter1", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", "FA");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter3", "1");
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);

      callaza_l_sCommand = callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0", "ODPO");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter1", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", "ZP");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter3", "1");
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);

      callaza_l_sCommand = callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0", "ORPC");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter1", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", "PC");
      // This update and the OINV and OCSI ones pass "-1" in parameter3, while the other document
      // updates pass "1".
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter3", "-1");
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);


      // odoslane IP obsahuju hodnotu "6" v poli Confirmed
      callaza_l_sCommand = callaza_i_sSelectUpdateDoc6.Replace("callaza_parameter0", "OCPI");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter6", "CPI6");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter1", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", "CU");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter3", "1");
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);


      // odoslane POZ obsahuju hodnotu "6" v poli Confirmed
      callaza_l_sCommand = callaza_i_sSelectUpdateDoc6.Replace("callaza_parameter0", "ODRF");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter6", "DRF6");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter1", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", "PF");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter3", "1");
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);

      // ODRF is updated twice in this branch: once through the Doc6 template with code PF, and
      // here through the plain template with code PZ.
      callaza_l_sCommand = callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0", "ODRF");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter1", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", "PZ");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter3", "1");
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);


      // journal entry pre odoslane splatky (Account-Credit)
      callaza_l_sCommand = callaza_i_sSelectUpdateJDT1.Replace("callaza_parameter0", "JDT1");
      // The JDT1 template takes no parameter3, only the table code, the series and a code, here
      // JE.
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter1", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", "JE");
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);


      // journal entry pre odoslane splatky v zostatku od dodavatela (Account-Debit)
      callaza_l_sCommand = callaza_i_sSelectUpdateJDT1.Replace("callaza_parameter0", "JDT1");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter1", callaza_a_sSeries);
      // Same template again with code JX, so the series' JE and JX lines are handled by two
      // separate statements.
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", "JX");
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);


      // odoslane FA obsahuju hodnotu "6" v poli Confirmed
      callaza_l_sCommand = callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0", "OINV");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter1", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", "OF");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter3", "-1");
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);

      callaza_l_sCommand = callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0", "OCSI");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter1", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", "CS");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter3", "-1");
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);

      callaza_l_sCommand = callaza_i_sSelectUpdateDoc.Replace("callaza_parameter0", "ORIN");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter1", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", "OD");
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter3", "1");
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);


      // platby
      callaza_l_sCommand = callaza_i_sSelectUpdatePayment.Replace("callaza_parameter0", "ORCT");
      // The payment template fills only the table code, the series and the code DP.
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter1", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", "DP");
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);
    }
    else
    if (a_sTypPlatby == "PPL")
    {
      // update documents

      // odoslane Payment Draft and PPL: obsahuju hodnotu "6" v poli Confirmed
      callaza_l_sCommand = callaza_i_sSelectUpdatePPL.Replace("callaza_parameter1", callaza_a_sSeries);
      // The PPL template carries no table code; it receives only the series and "1".
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter3", "1");
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);
    }

    // update BABO1
    callaza_l_sCommand = callaza_i_sSelectUpdateBABO1.Replace("callaza_parameter1", callaza_a_sSeries);
    // parameter2 gets the output file name without its path. This update runs for every payment
    // type before the commit.
    callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", callaza_a_sOutputFileWithoutPath);
    callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter3", "1");
    CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);

    // Reaching the next line is the only way this method returns true.
    CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
    callaza_l_bReturnValue = true;
  }
  catch
  {
    // Inner try so that a failing rollback or delete cannot escape; such errors are swallowed and
    // the method returns false.
    try
    {
      // Rolls back only if a transaction is still open, since the exception may have come from
      // StartTransaction itself or from the commit.
      if (CALLAZA_p_SboCompany.InTransaction)
      {
        CALLAZA_p_SboCompany.EndTransaction (SAPbobsCOM.BoWfTransOpt.wf_RollBack);
      }

      // Runs after the rollback, so this delete executes outside the transaction. The delete
      // template has one unnumbered callaza_parameter placeholder, which takes the series.
      callaza_l_sCommand = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);
    }
    catch {}
  }

  return callaza_l_bReturnValue;
}



/// <summary>
/// Reuses the BABO1 update template with an empty file name and 8 in parameter3, without a
/// transaction. Returns true when the command succeeds. Otherwise it shows the error text, deletes
/// the series' BABO1 rows and returns false. An exception also gives false, with no message.
/// </summary>
private bool CALLAZA_m_SaveDraft (string callaza_a_sSeries)
{
  bool callaza_l_bReturnValue = false;
  try
  {
    string callaza_l_sCommand = callaza_i_sSelectUpdateBABO1.Replace("callaza_parameter1", callaza_a_sSeries);
    callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter2", "");
    callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter3", "8");
    // This overload reports its error through the shared callaza_i_sErrMsg field, which the else
    // branch shows.
    if (CALLAZA_m_ExecSQLCommand (callaza_l_sCommand, out callaza_i_sErrMsg))  callaza_l_bReturnValue = true;
    else
    {
      CALLAZA_p_SboApplication.MessageBox (callaza_i_sErrMsg, 1, "", "", "");

      // The result of this cleanup is not checked.
      callaza_l_sCommand = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
      CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);
    }
  }
  catch
  { }

  return callaza_l_bReturnValue;
}



/// <summary>
/// Builds the KM file for a series and returns true after it has been flushed and closed.
/// callaza_a_sOutputFile receives the full path once the writer is open. tabData rows give the
/// header of each block and tabGrouping rows give the account lines listed under it. Any exception
/// deletes the file and the series' BABO1 rows and shows the exception text.
/// </summary>
private bool CALLAZA_m_CreateFile_KM_T (string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
{
  bool callaza_l_bReturnValue = false;
  callaza_a_sOutputFile = "";
  StreamWriter callaza_l_objStreamWriter = null;

  string callaza_l_sCommand;
  try
  {
    // get counter for lines
    int callaza_l_iCounter = 0;

    // record line
    string callaza_l_sRow;
    string callaza_l_sPar = "";
    string callaza_l_sFileNum;

    // current day
    string callaza_l_sDate;
    string callaza_l_sDatePatt;

    // datasource cez payment means
    DataTable callaza_l_tabGrouping = new DataTable();

    DataTable callaza_l_tabData = new DataTable();
    // Both branches run the same two queries. They differ only in the Grouped flag, "1" or "0",
    // passed to the PLPR_01 query; the KM_03 query receives only the series.
    if (callaza_a_bGroupPayments)
    {
      callaza_l_sCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter(Grouped)", "1");
      callaza_l_tabGrouping = CALLAZA_m_GetDataTable (callaza_l_sCommand);

      callaza_l_sCommand = callaza_i_sSelectKM_03.Replace("callaza_parameter(Series)", callaza_a_sSeries);
      callaza_l_tabData = CALLAZA_m_GetDataTable (callaza_l_sCommand);
    }
    else
    {
      callaza_l_sCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter(Grouped)", "0");
      callaza_l_tabGrouping = CALLAZA_m_GetDataTable (callaza_l_sCommand);

      callaza_l_sCommand = callaza_i_sSelectKM_03.Replace("callaza_parameter(Series)", callaza_a_sSeries);
      callaza_l_tabData = CALLAZA_m_GetDataTable (callaza_l_sCommand);
    }

    // A query reports an error by returning exactly one row with one column named ERR, whose value
    // is a message key. Only tabGrouping is checked. This path returns false with no file created
    // and does not delete the series rows.
    if (callaza_l_tabGrouping != null && callaza_l_tabGrouping.Rows.Count == 1  &&  callaza_l_tabGrouping.Columns.Count == 1  &&  callaza_l_tabGrouping.Columns[0].ColumnName == "ERR")
    {
      // error happend
      callaza_l_sPar = callaza_l_tabGrouping.Rows[0][0].ToString();
      callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness (callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sPar);
      // The %par1% marker in the looked-up message becomes a line break.
      callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
      CALLAZA_p_SboApplication.MessageBox (callaza_i_sErrMsg, 1, "OK");

      return callaza_l_bReturnValue;
    }


    // create file
    if (CALLAZA_m_GetNextFileNameDB (callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName) == false)  return callaza_l_bReturnValue;

    // The call above replaced callaza_a_sFileName with the generated name. The file number is its
    // last callaza_a_iLength characters, e.g. "KM00042" with length 5 gives "00042"; a length
    // longer than the name throws and lands in the catch.
    callaza_l_sFileNum = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);  // Row 2    >>  cislo vstupneho suboru
    // Overwrites any existing file and uses the system's default ANSI code page. If this
    // constructor throws, the writer stays null, so the catch deletes no file and leaves
    // callaza_a_sOutputFile empty.
    callaza_l_objStreamWriter = new StreamWriter (callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.Default);
    callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
    // The "account" entry is read for every account line; if it is missing, the indexer returns
    // null, ToString throws and the export aborts through the catch.
    Hashtable callaza_l_tabBankInfo = CALLAZA_m_GetMyBankInfo (callaza_a_sPayMethCod);


    // record 1
    callaza_l_sRow = "UHL1";

    callaza_l_sDatePatt = CALLAZA_m_GetCurrentDateForSQL (false);
    // Takes characters 6-7, 4-5 and 2-3, so an eight-digit yyyyMMdd value becomes ddMMyy.
    callaza_l_sDate = callaza_l_sDatePatt.Substring(6, 2) + callaza_l_sDatePatt.Substring(4, 2) + callaza_l_sDatePatt.Substring(2, 2);
    callaza_l_sRow += callaza_l_sDate;

    CALLAZA_m_GetAdminInfo ("CompanyName", ref callaza_l_sPar);  // Row 1    >>  nazov firmy (z Admin/Company Details)
    // Forces exactly 20 characters: a 25-character name keeps its first 20, and an 8-character
    // name gets 12 trailing spaces.
    callaza_l_sPar = callaza_l_sPar.PadRight(20, ' ').Substring(0, 20);
    callaza_l_sRow += callaza_l_sPar;

    CALLAZA_m_GetAdminInfo ("AdditionalIdNumber", ref callaza_l_sPar);  // Row 1    >>  ic firmy (z Admin/Company Details)
    // Zero-filled on the left to 10 characters; a longer value keeps its first 10.
    callaza_l_sPar = callaza_l_sPar.PadLeft(10, '0').Substring(0, 10);
    callaza_l_sRow += callaza_l_sPar;

    // The remaining header fields are fixed literals.
    callaza_l_sRow += "001";
    callaza_l_sRow += "999";
    callaza_l_sRow += "      ";
    callaza_l_sRow += "      ";

    // save record
    callaza_l_sRow = callaza_l_sRow ?? "";
    callaza_l_objStreamWriter.WriteLine (callaza_l_sRow);
    callaza_l_iCounter ++;


    // record 2
    callaza_l_sRow = "1";
    callaza_l_sRow += " ";
    callaza_l_sRow += "1501";
    callaza_l_sRow += " ";

    // The file number from the generated name sits between the fixed fields of record 2.
    callaza_l_sRow += callaza_l_sFileNum;

    callaza_l_sRow += "000";
    callaza_l_sRow += " ";
    callaza_l_sRow += "0100";

    // save record
    callaza_l_sRow = callaza_l_sRow ?? "";
    callaza_l_objStreamWriter.WriteLine (callaza_l_sRow);
    callaza_l_iCounter ++;


    // records 3
    foreach (DataRow callaza_l_dataRow in callaza_l_tabData.Rows)
    {
      // record 3-SOR
      // prvy riadok platby pre konkretny dat splatnosti, pre ktory sa groupuju ostatne
      callaza_l_sDatePatt = callaza_l_dataRow["DueDate"].ToString();
      // DueDate must have at least 8 characters, or Substring throws and the whole export aborts.
      // Each tabData row opens a block: a "2" record with the row's amount and due date, its
      // account lines, then a "3 +" record.
      callaza_l_sDate = callaza_l_sDatePatt.Substring(6, 2) + callaza_l_sDatePatt.Substring(4, 2) + callaza_l_sDatePatt.Substring(2, 2);

      // The amount is formatted with two decimals and the dot is removed: if the formatter gives
      // "1250.00", the field is "125000". Unlike the Gemini layout, the field is not padded.
      callaza_l_sPar = CALLAZA_m_TransformNumberToString (CALLAZA_m_ParseDecimal(callaza_l_dataRow["Amount"].ToString()), 2, false).Replace(".", "");
      callaza_l_sRow = "2";
      callaza_l_sRow += " ";
      callaza_l_sRow += "00000000000000000";
      callaza_l_sRow += " ";
      callaza_l_sRow += callaza_l_sPar;
      callaza_l_sRow += " ";
      callaza_l_sRow += callaza_l_sDate;

      // save record
      callaza_l_sRow = callaza_l_sRow ?? "";
      callaza_l_objStreamWriter.WriteLine (callaza_l_sRow);
      callaza_l_iCounter ++;


      // record 3 - POL
      // UHLl od dodavatela
      foreach (DataRow callaza_l_groupDataRow in callaza_l_tabGrouping.Rows)
      {
        bool callaza_l_bZapisat;

        // In both modes a tabGrouping row is written only under the tabData row whose DueDate text
        // equals its own. The text must match exactly, and rows whose date matches no tabData row
        // are never written.
        if (callaza_a_bGroupPayments)
        {
          callaza_l_bZapisat = (callaza_l_groupDataRow["DueDate"].ToString() == callaza_l_dataRow["DueDate"].ToString());
        }
        else
        {
          callaza_l_bZapisat = (callaza_l_groupDataRow["DueDate"].ToString() == callaza_l_dataRow["DueDate"].ToString());
        }

        if (callaza_l_bZapisat)
        {
          // MojeCislo uctu:
          callaza_l_sPar = callaza_l_tabBankInfo["account"].ToString();
          callaza_l_sRow = callaza_l_sPar;
          callaza_l_sRow += " ";

          // cislo uctu dodavatela
          callaza_l_sPar = callaza_l_groupDataRow["Account"].ToString();
          callaza_l_sRow += callaza_l_sPar;
          callaza_l_sRow += " ";

          // suma
          callaza_l_sPar = CALLAZA_m_TransformNumberToString (CALLAZA_m_ParseDecimal(callaza_l_groupDataRow["Amount"].ToString()), 2, false).Replace(".", "");
          callaza_l_sRow += callaza_l_sPar;
          callaza_l_sRow += " ";

          // VS
          if (callaza_l_groupDataRow["Avizo"].ToString() != "")
          {
            callaza_l_sPar = callaza_l_groupDataRow["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
          }
          else
          {
            callaza_l_sPar = callaza_l_groupDataRow["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
          }
          callaza_l_sRow += callaza_l_sPar;
          callaza_l_sRow += " ";

          // BankCode,CS
          callaza_l_sPar = "00";
          // Builds a 10-character field of "00", a 4-character bank code and a 4-character
          // ConsSym: if CALLAZA_m_GetPureBankCode returns "75" and ConsSym is "308", the field is
          // "0000750308".
          callaza_l_sPar += CALLAZA_m_GetPureBankCode(callaza_l_groupDataRow["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);
          callaza_l_sPar += callaza_l_groupDataRow["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
          callaza_l_sRow += callaza_l_sPar;
          callaza_l_sRow += " ";

          // SS
          callaza_l_sPar = callaza_l_groupDataRow["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
          callaza_l_sRow += callaza_l_sPar;
          callaza_l_sRow += " ";

          // avizo
          callaza_l_sPar = callaza_l_groupDataRow["CardName"].ToString().Trim();
          string callaza_l_sPozn = callaza_l_groupDataRow["Pozn"].ToString().Trim();
          // For names over 70 characters the third piece takes everything from position 70 on, so
          // it can be longer than 35.
          if (callaza_l_sPar.Length > 70)
          {
            if (callaza_l_sPozn != "")
            {
              callaza_l_sPar = "AV:" + callaza_l_sPar.Substring (0, 35) + "|" + callaza_l_sPar.Substring (35, 35) + "|" + callaza_l_sPar.Substring (70).PadRight(35, ' ') + "|" + callaza_l_sPozn;
            }
            else
            {
              callaza_l_sPar = "AV:" + callaza_l_sPar.Substring (0, 35) + "|" + callaza_l_sPar.Substring (35, 35) + "|" + callaza_l_sPar.Substring (70);
            }
          }
          else
          if (callaza_l_sPar.Length > 35)
          {
            if (callaza_l_sPozn != "")
            {
              callaza_l_sPar = "AV:" + callaza_l_sPar.Substring (0, 35) + "|" + callaza_l_sPar.Substring (35).PadRight(35, ' ') + "|" + callaza_l_sPozn;
            }
            else
            {
              callaza_l_sPar = "AV:" + callaza_l_sPar.Substring (0, 35) + "|" + callaza_l_sPar.Substring (35);
            }
          }
          else
          if (callaza_l_sPar.Length > 0)
          {
            if (callaza_l_sPozn != "")
            {
              callaza_l_sPar = "AV:" + callaza_l_sPar.Substring (0).PadRight(35, ' ') + "|" + callaza_l_sPozn;
            }
            else
            {
              callaza_l_sPar = "AV:" + callaza_l_sPar.Substring (0);
            }
          }
          else
          {
            // With an empty name only the note follows "AV:"; if both are empty the field is just
            // "AV:".
            callaza_l_sPar = "AV:" + callaza_l_sPozn;
          }
          callaza_l_sRow += callaza_l_sPar;

          // save record
          callaza_l_sRow = callaza_l_sRow ?? "";
          callaza_l_objStreamWriter.WriteLine (callaza_l_sRow);
          callaza_l_iCounter ++;
        }
      }


      // record 3-EOR
      callaza_l_sRow = "3";
      callaza_l_sRow += " ";
      callaza_l_sRow += "+";

      // save record
      callaza_l_sRow = callaza_l_sRow ?? "";
      callaza_l_objStreamWriter.WriteLine (callaza_l_sRow);
      callaza_l_iCounter ++;
    }


    // record 5 - EOF
    callaza_l_sRow = "5";
    callaza_l_sRow += " ";
    callaza_l_sRow += "+";

    // save record
    callaza_l_sRow = callaza_l_sRow ?? "";
    callaza_l_objStreamWriter.WriteLine (callaza_l_sRow);
    callaza_l_iCounter ++;


    // close streamwriter
    callaza_l_objStreamWriter.Flush();
    callaza_l_objStreamWriter.Close();

    callaza_l_bReturnValue = true;
  }
  catch (Exception e)
  {
    if (callaza_l_objStreamWriter != null)
    {
      try
      {
        callaza_l_objStreamWriter.Close();
        // The assignment inside the call also sets callaza_a_sOutputFile, so the caller gets the
        // path of the deleted file together with false.
        System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
      }
      catch {}
    }

    try
    {
      // delete series
      if (callaza_a_sSeries != "")
      {
        // Skipped for an empty series; otherwise the series' BABO1 rows are removed before the
        // message appears.
        callaza_l_sCommand = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
        CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);
      }
    }
    catch {}

    CALLAZA_p_SboApplication.MessageBox (e.Message, 1, "");
  }

  return callaza_l_bReturnValue;
}





/// <summary>
/// Builds the Gemini file: a single PLPR_01 query with the Grouped flag provides all rows, and each
/// row becomes one fixed-width line in ASCII, with no header or trailer. The ERR check, file
/// naming, return value and failure cleanup work as in the KM writer.
/// </summary>
private bool CALLAZA_m_CreateFile_Gemini_T (string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, string callaza_a_sSeries, out string callaza_a_sOutputFile)
{
  bool callaza_l_bReturnValue = false;
  callaza_a_sOutputFile = "";
  StreamWriter callaza_l_objStreamWriter = null;

  string callaza_l_sCommand;
  try
  {
    // get counter for lines
    int callaza_l_iCounter = 0;

    // datasource cez payment means
    DataTable callaza_l_tabData = new DataTable();
    if (callaza_a_bGroupPayments)
    {
      callaza_l_sCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter(Grouped)", "1");
      callaza_l_tabData = CALLAZA_m_GetDataTable (callaza_l_sCommand);
    }
    else
    {
      callaza_l_sCommand = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
      callaza_l_sCommand = callaza_l_sCommand.Replace("callaza_parameter(Grouped)", "0");
      callaza_l_tabData = CALLAZA_m_GetDataTable (callaza_l_sCommand);
    }

    string callaza_l_sPar;
    // Same single-column ERR convention as the KM writer; this path returns false, creates no file
    // and keeps the series rows.
    if (callaza_l_tabData != null && callaza_l_tabData.Rows.Count == 1  &&  callaza_l_tabData.Columns.Count == 1  &&  callaza_l_tabData.Columns[0].ColumnName == "ERR")
    {
      // error happend
      callaza_l_sPar = callaza_l_tabData.Rows[0][0].ToString();
      callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness (callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sPar);
      callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
      CALLAZA_p_SboApplication.MessageBox (callaza_i_sErrMsg, 1, "OK");

      return callaza_l_bReturnValue;
    }


    // create file
    if (CALLAZA_m_GetNextFileNameDB (callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName) == false)  return callaza_l_bReturnValue;

    // This file number is not written; the loop overwrites callaza_l_sPar before it is used.
    callaza_l_sPar = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
    // Encoding.ASCII writes any character outside ASCII as '?'; each row first passes through
    // CALLAZA_m_PrekodujRetazec.
    callaza_l_objStreamWriter = new StreamWriter (callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.ASCII);
    callaza_a_sOutputFile     = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;


    Hashtable callaza_l_tabBankInfo = CALLAZA_m_GetMyBankInfo (callaza_a_sPayMethCod);
    string callaza_l_sName = "";

    // Read once and reused for every line, cut or padded to 20 characters.
    CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sName);  // nazov v hlavicke tlace


    foreach (DataRow callaza_l_dataRow in callaza_l_tabData.Rows)
    {
      // Incremented before use, so the first line gets sequence 1, passed with width 6.
      callaza_l_iCounter ++;
      string callaza_l_sRow;

      callaza_l_sPar = CALLAZA_m_DoplnNaPocetZnakov (callaza_l_iCounter, 6);
      callaza_l_sRow = callaza_l_sPar;
      callaza_l_sRow += "11";

      callaza_l_sPar = CALLAZA_m_GetCurrentDateForSQL (false);
      // Takes characters 2-3, 4-5 and 6-7, so an eight-digit yyyyMMdd value becomes yyMMdd, the
      // reverse of the KM order; the DueDate below is formatted the same way.
      callaza_l_sPar = callaza_l_sPar.Substring(2, 2) + callaza_l_sPar.Substring(4, 2) + callaza_l_sPar.Substring(6, 2);
      callaza_l_sRow += callaza_l_sPar;

      // Own bank code is zero-filled or cut to 4 characters, followed by three spaces.
      callaza_l_sPar = callaza_l_tabBankInfo["bankcode"].ToString().PadLeft(4, '0').Substring(0, 4);
      callaza_l_sRow += callaza_l_sPar;
      callaza_l_sRow += "   ";

      // The counterpart bank code is padded on the right with spaces to 7 characters.
      callaza_l_sPar = CALLAZA_m_GetPureBankCode(callaza_l_dataRow["BankCode"].ToString()).PadRight(7, ' ').Substring(0, 7);
      callaza_l_sRow += callaza_l_sPar;

      callaza_l_sPar = CALLAZA_m_TransformNumberToString (CALLAZA_m_ParseDecimal(callaza_l_dataRow["Amount"].ToString()), 2, false).Replace(".", "");
      // Zero-filled to 15 characters, e.g. "125000" becomes "000000000125000". A longer value is
      // kept whole, since there is no Substring.
      callaza_l_sPar = callaza_l_sPar.PadLeft(15, '0');
      callaza_l_sRow += callaza_l_sPar;

      callaza_l_sPar = callaza_l_dataRow["DueDate"].ToString();
      callaza_l_sPar = callaza_l_sPar.Substring(2, 2) + callaza_l_sPar.Substring(4, 2) + callaza_l_sPar.Substring(6, 2);
      callaza_l_sRow += callaza_l_sPar;
            
      callaza_l_sPar = callaza_l_dataRow["ConsSym"].ToString().PadLeft(10, '0').Substring(0, 10);
      callaza_l_sRow += callaza_l_sPar;

      if (callaza_l_dataRow["Avizo"].ToString() != "")
      {
        callaza_l_sPar = callaza_l_dataRow["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
      }
      else
      {
        callaza_l_sPar = callaza_l_dataRow["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
      }
      callaza_l_sRow += callaza_l_sPar;

      callaza_l_sPar = callaza_l_dataRow["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
      callaza_l_sRow += callaza_l_sPar;

      // The own account is split by the two helpers into a 6-character prefix and a 10-character
      // number, each zero-filled and cut; the counterpart account below is handled the same way.
      callaza_l_sPar = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_tabBankInfo["account"].ToString()).PadLeft(6, '0').Substring(0, 6);
      callaza_l_sRow += callaza_l_sPar;

      callaza_l_sPar = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_tabBankInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
      callaza_l_sRow += callaza_l_sPar;

      callaza_l_sPar = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_dataRow["Account"].ToString()).PadLeft(6, '0').Substring(0, 6);
      callaza_l_sRow += callaza_l_sPar;

      callaza_l_sPar = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_dataRow["Account"].ToString()).PadLeft(10, '0').Substring(0, 10);
      callaza_l_sRow += callaza_l_sPar;

      // Text fields are padded on the right with spaces and cut, so each field keeps its width.
      callaza_l_sPar = callaza_l_dataRow["DocNum"].ToString().PadRight(140, ' ').Substring(0, 140);
      callaza_l_sRow += callaza_l_sPar;

      callaza_l_sPar = callaza_l_sName.PadRight(20, ' ').Substring(0, 20);
      callaza_l_sRow += callaza_l_sPar;

      callaza_l_sPar = callaza_l_dataRow["CardName"].ToString().PadRight(20, ' ').Substring(0, 20);
      callaza_l_sRow += callaza_l_sPar;

      // Two 10-character zero fields, then Pozn and a 140-space field, follow.
      callaza_l_sPar = "".PadLeft(10, '0').Substring(0, 10);
      callaza_l_sRow += callaza_l_sPar;

      callaza_l_sPar = "".PadLeft(10, '0').Substring(0, 10);
      callaza_l_sRow += callaza_l_sPar;

      callaza_l_sPar = callaza_l_dataRow["Pozn"].ToString().PadRight(140, ' ').Substring(0, 140);
      callaza_l_sRow += callaza_l_sPar;

      callaza_l_sPar = "".PadRight(140, ' ').Substring(0, 140);
      callaza_l_sRow += callaza_l_sPar;


      // Before this call a row whose amount fits in 15 characters is 591 characters long:
      // 6+2+6+4+3+7+15+6+10+10+10+6+10+6+10+140+20+20+10+10+140+140.
      callaza_l_sRow = CALLAZA_m_PrekodujRetazec (callaza_l_sRow, "", false);
      callaza_l_objStreamWriter.WriteLine (callaza_l_sRow);
    }


    // close streamwriter
    callaza_l_objStreamWriter.Flush();
    callaza_l_objStreamWriter.Close();

    callaza_l_bReturnValue = true;
  }
  catch (Exception e)
  {
    if (callaza_l_objStreamWriter != null)
    {
      try
      {
        callaza_l_objStreamWriter.Close();
        // As in the KM writer, the caller receives the deleted file's path along with false.
        System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
      }
      catch {}
    }

    try
    {
      // delete series
      if (callaza_a_sSeries != "")
      {
        callaza_l_sCommand = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_a_sSeries);
        CALLAZA_m_ExecSQLCommand (callaza_l_sCommand);
      }
    }
    catch {}

    CALLAZA_p_SboApplication.MessageBox (e.Message, 1, "");
  }

  return callaza_l_bReturnValue;
}



} // class CALLAZA_Bussiness



} // namespace CALLAZA.BANKA

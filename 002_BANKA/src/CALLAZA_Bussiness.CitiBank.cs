/*
 * Builds a payment-order export file for one numbered payment series. It produces either a quoted,
 * comma-separated ASCII text file or an ISO 20022 pain.001.001.03 credit-transfer XML document.
 * Both methods follow the same path: substitute the escaped series into the shared SQL templates,
 * and treat a one-row, one-column ERR result as a stored-procedure error whose localized message
 * is shown. They then reserve the next file name through CALLAZA_m_GetNextFileNameDB and add
 * business-partner and bank details to each payment row before writing. On an exception, each
 * method closes and deletes a partly written file, runs the series' BABO1 delete statement and
 * shows the exception text.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;

using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;
using CrystalDecisions.CrystalReports.Engine;
using CALLAZA.Base.Bussiness;
using System.Xml;
using System.Text;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {
		#region                 CALLAZA
		#region                 Functions
		
		/// <summary>
		/// Writes one line per payment row and then a closing line with the row count and total
		/// amount. It returns true only after the file is flushed and closed. a_bErrSoft is set
		/// only when the row limit is exceeded, so the caller can tell that case from other
		/// failures. callaza_a_sFileName is replaced by the reserved name, and the extension
		/// argument is ignored.
		/// </summary>
		private bool CALLAZA_m_CreateFile_CitiBank_Z(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, 
			string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, 
            string callaza_a_sSeries, 
            out string callaza_a_sOutputFile, out bool a_bErrSoft)
		{
			// Stays false on every early return and in the catch path; it becomes true only as the
			// last step of a complete write.
			bool                                    callaza_t_ok = false;
			
			// Both out parameters are assigned before anything else, so every return path leaves
			// defined values.
			callaza_a_sOutputFile = "";
			a_bErrSoft = false;

			StreamWriter                            callaza_t_oStreamWriter = null;

			// The extension is forced to .txt whatever the caller passed; the file-name
			// reservation below uses this value as well.
			callaza_a_sExt = ".txt";
			string callaza_t_sSQL = null;
			// Single quotes are doubled so the series can sit inside an SQL text literal, e.g.
			// ab'c becomes ab''c; a null series becomes an empty string here.
			string callaza_t_sSeriesSQL = (callaza_a_sSeries ?? "").Replace("'", "''");
			int callaza_t_i;
			string callaza_t_s = null, callaza_t_sField = null, callaza_t_sDlm = null, callaza_t_sDlm_enc = null;
			System.Data.DataTable callaza_t_odt = null;
			string callaza_t_sRepErr = null;
			Hashtable callaza_t_htMyInfo = null;
			decimal callaza_t_d2 = 0;
			Hashtable callaza_t_htBPInfo, callaza_t_htBPBankInfo;

			try
			{
				callaza_t_i = 0;
			    // sDlm is the quote placed around text fields and sDlm_enc is the comma between
			    // fields; numeric fields such as the record type and amounts are written without
			    // quotes.
			    callaza_t_sDlm = "\"";
                callaza_t_sDlm_enc = ",";


			    // vytiahne odt
			    if (callaza_a_bGroupPayments)
			    {
					// Both branches use the same template and differ only in the Grouped flag: 1
					// when payments are grouped, 0 otherwise.
					callaza_t_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_t_sSeriesSQL);
					callaza_t_sSQL = callaza_t_sSQL.Replace("callaza_parameter(Grouped)", "1");

					callaza_t_odt = base.CALLAZA_m_GetDataTable(callaza_t_sSQL);
				}
				else
				{
					callaza_t_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_t_sSeriesSQL);
					callaza_t_sSQL = callaza_t_sSQL.Replace("callaza_parameter(Grouped)", "0");

					callaza_t_odt = base.CALLAZA_m_GetDataTable(callaza_t_sSQL);
				}

				// ak data nie su v poriadku, vyskoci, log je uz zapisany v SPke
				if (callaza_t_odt != null && callaza_t_odt.Rows.Count == 1 && callaza_t_odt.Columns.Count == 1
					&& callaza_t_odt.Columns[0].ColumnName == "ERR")
				{
					// The single ERR value is a message code, looked up under CALLAZA_SP in the
					// localized messages; %par1% in the text becomes a line break.
					callaza_t_sRepErr = callaza_t_odt.Rows[0][0].ToString();

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_t_sRepErr);
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
					return callaza_t_ok;
				}

				// ziska dalsi nazov (nuly vpredu, ale povedomie o dalsich suboroch v dany den)
				if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
				{
					// No file has been opened yet, so a failed name reservation just returns false
					// without any cleanup.
					return callaza_t_ok;
				}

                // Keeps the trailing callaza_a_iLength characters of the reserved name, e.g.
                // PAY00012 with length 5 gives 00012.
                callaza_t_sField = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
						

				// kontrola na maximalny limit poloziek (100 a zanedbatelne hlavicka a paticka)
				if (callaza_t_odt.Rows.Count > 99)
				{
					// More than 99 payment rows are rejected. This is the only path that sets
					// a_bErrSoft, and it runs after the file name is reserved but before any file
					// exists.
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CreateFile_CitiBank_Z_01");
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
					a_bErrSoft = true;
					return callaza_t_ok;
				}
							
				// vytvori subor
				callaza_t_oStreamWriter = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, Encoding.ASCII);
				// The file is created fresh (append is false) and encoded as ASCII; each line
				// first passes through CALLAZA_m_PrekodujRetazec.
				callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

				// get owner bank info
				callaza_t_htMyInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);

				// Decimal accumulator for the closing line's batch total.
				callaza_t_d2 = 0;


				// callaza_t_i counts rows from 1. It is the record sequence number, and
				// callaza_t_i - 1 indexes callaza_t_odt.Rows, so those reads return the same row
				// as oRow.
				foreach (System.Data.DataRow oRow in callaza_t_odt.Rows)
				{
					callaza_t_i = callaza_t_i + 1;
					// Parsed with the same helper as the per-row amount field, so the closing
					// total matches the sum of the written amounts before formatting.
					callaza_t_d2 += base.CALLAZA_m_ParseDecimal(oRow["Amount"].ToString());

					// get BP info
					callaza_t_htBPInfo = CALLAZA_m_GetBPInfo(oRow["CardCode"].ToString());
					// The bank lookup receives the whole row rather than a key, unlike the partner
					// lookup above.
					callaza_t_htBPBankInfo = CALLAZA_m_GetBPBankInfo(oRow);
				 
					//	1 tl nrt
					callaza_t_s = "";
					callaza_t_sField = "3";     //  12. filter parameter ( 3 platby )

					callaza_t_s = callaza_t_s + callaza_t_sField + callaza_t_sDlm_enc;
					// Sequence number zero-padded to three digits and quoted, e.g. row 7 gives
					// "007".
					callaza_t_sField = callaza_t_i.ToString().PadLeft(3, '0');
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// ucet
					callaza_t_sField = CALLAZA_m_GetAccountOnlyFromAccount(callaza_t_htMyInfo["account"].ToString()).PadLeft(10, '0').Substring(0, 10);
					// Debtor account from the own-bank info, padded to ten digits and cut to the
					// first ten, e.g. 12345 gives 0000012345.
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// When Avizo is filled, VarSym goes into this field; otherwise the field is an
					// empty quoted string. The later VS field then uses Avizo instead.
					if (callaza_t_odt.Rows[callaza_t_i-1]["Avizo"].ToString() != "")
					{
						callaza_t_sField = callaza_t_odt.Rows[callaza_t_i - 1]["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
					}
					else
					{
						callaza_t_sField = "";
					}

					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// due date
					callaza_t_sField = CALLAZA_m_Date1To2(callaza_t_odt.Rows[callaza_t_i - 1]["DueDate"].ToString(), "", true);
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// suma doklada
					callaza_t_sField = base.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(callaza_t_odt.Rows[callaza_t_i - 1]["Amount"].ToString()), 2);
					// Amount with two decimals, unquoted like the record type.
					callaza_t_s = callaza_t_s + callaza_t_sField + callaza_t_sDlm_enc;

					// mena
					callaza_t_sField = callaza_t_odt.Rows[callaza_t_i - 1]["DocCur"].ToString().PadRight(3, ' ').Substring(0, 3);
					// Currency is always exactly three characters: shorter codes are space-padded
					// and longer ones cut.
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// IBAN
					callaza_t_sField = callaza_t_odt.Rows[callaza_t_i - 1]["IBAN"].ToString().Replace(" ", "");
					// IBAN with all spaces removed; there is no length limit.
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// nazov ucty prijemcu
					callaza_t_sField = callaza_t_odt.Rows[callaza_t_i - 1]["CardName"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
					// Text fields follow one pattern: padding to 35 keeps Substring(0, 35) from
					// throwing on short values, the cut limits the field to 35 characters, and
					// Trim removes the padding before uppercasing.
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// adresa prijemcu
					callaza_t_sField = callaza_t_htBPInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// city
					callaza_t_sField = callaza_t_htBPInfo["city"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// country
					callaza_t_sField = callaza_t_htBPInfo["country"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// BP Payyee Bank name
					callaza_t_sField = callaza_t_htBPBankInfo["name"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// Bank street
					callaza_t_sField = callaza_t_htBPBankInfo["street"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// Bank city (or branch)
					callaza_t_sField = callaza_t_htBPBankInfo["city"].ToString().Trim();
                    // Falls back to the bank branch when the city is blank after trimming; the
                    // branch value then goes through the same pad, cut and trim below.
                    callaza_t_sField = callaza_t_sField == "" ? callaza_t_htBPBankInfo["branch"].ToString() : callaza_t_sField;
					callaza_t_sField = callaza_t_sField.PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// Bank country
					callaza_t_sField = callaza_t_htBPBankInfo["country"].ToString().PadRight(35, ' ').Substring(0, 35).Trim().ToUpper();
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// VS
					if (callaza_t_odt.Rows[callaza_t_i - 1]["Avizo"].ToString() != "")
					{
						// Avizo takes priority over VarSym. Either value is zero-padded to ten and
						// cut, e.g. 4711 gives VS:0000004711.
						callaza_t_sField = "VS:" + callaza_t_odt.Rows[callaza_t_i - 1]["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
					}
					else 
					{
						callaza_t_sField = "VS:" + callaza_t_odt.Rows[callaza_t_i - 1]["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
					}

					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;
					// SS
					callaza_t_sField = "SS:" + callaza_t_odt.Rows[callaza_t_i - 1]["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
					// SS is always written, so an empty SpecSym becomes SS:0000000000.
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;
					// KS
					callaza_t_sField = "KS:" + callaza_t_odt.Rows[callaza_t_i - 1]["ConsSym"].ToString().PadLeft(4, '0').Substring(0, 4);
					// KS uses four digits, so an empty ConsSym gives KS:0000.
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// Pozn
					callaza_t_sField = callaza_t_odt.Rows[callaza_t_i - 1]["Pozn"].ToString().ToUpper();
					// The note is uppercased but neither padded nor truncated.
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// Charges
					callaza_t_sField = callaza_t_odt.Rows[callaza_t_i - 1]["Charges"].ToString().PadRight(3, ' ').Substring(0, 3);
					// Charges code is forced to three characters the same way as the currency.
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// Characteristics of Payment Instruction
					// paymnet int. 1 = Credit transfer

					callaza_t_sField = "1";
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;

					// C307 - part "Additional ressources" = Constant Symbol
					if (callaza_t_odt.Rows[callaza_t_i - 1]["ConsSym"].ToString() != "")
					{
						// Keeps the last three of the four padded digits, e.g. 308 becomes 0308
						// and then 308, and 8 becomes 0008 and then 008; an empty ConsSym takes
						// 120 instead.
						callaza_t_sField = callaza_t_odt.Rows[callaza_t_i - 1]["ConsSym"].ToString().PadLeft(4,'0').Substring(1, 3);
					}
					else
					{
						callaza_t_sField = "120";
					}

					// Transfer type
					callaza_t_sField = callaza_t_sField + "N";

					// Code country of creditor (C309 Part 5.4) iso
					callaza_t_sField = callaza_t_sField + callaza_t_htBPInfo["countrycode"].ToString();

					// never repeated instructks
					callaza_t_sField = callaza_t_sField + "1";

					// This composite field (three-digit code, N, creditor country code from BP
					// info, then 1) is the last on the line, so no comma follows its closing
					// quote.
					callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm;


					// zakoduj s prikry cia a zapis
					callaza_t_s = base.CALLAZA_m_PrekodujRetazec(callaza_t_s, "", false);

					// zapis
					callaza_t_oStreamWriter.WriteLine(callaza_t_s);
				}

				// dalsi riadok je koncovy sudobac
				callaza_t_i = callaza_t_i + 1;

				// The closing line reuses the next sequence number, e.g. after three payment rows
				// it starts 9,"004", followed by the total.
				callaza_t_s = "";
				callaza_t_sField = "9";     //  koncovy sudobac
				callaza_t_s = callaza_t_s + callaza_t_sField + callaza_t_sDlm_enc;
				callaza_t_sField = callaza_t_i.ToString().PadLeft(3, '0');
				callaza_t_s = callaza_t_s + callaza_t_sDlm + callaza_t_sField + callaza_t_sDlm + callaza_t_sDlm_enc;
				
				// suma za celu davku
				callaza_t_sField = base.CALLAZA_m_TransformNumberToString(callaza_t_d2, 2);
				// The total is unquoted and is the last field, so it has no trailing comma.
				callaza_t_s = callaza_t_s + callaza_t_sField;

				// zapis
				callaza_t_oStreamWriter.WriteLine(callaza_t_s);

				// zatvor dokument
				callaza_t_oStreamWriter.Flush();
				// The file is closed before the success flag is set, so a failure while flushing
				// still reaches the cleanup in the catch.
				callaza_t_oStreamWriter.Close();

				callaza_t_ok = true;

			}
			catch (Exception callaza_t_Exception)
			{
				// b1 moze hasit kazdy exception, takze aj dokument je rozsvankeny, tu ho znicime aj s cislom
				if (callaza_t_oStreamWriter != null)
				{
					try
					{
						callaza_t_oStreamWriter.Close();
						// callaza_t_sDlm is reused to hold the full path. This runs only when the
						// writer had been created, and callaza_a_sOutputFile still names the
						// deleted file.
						callaza_a_sOutputFile = callaza_t_sDlm = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt; System.IO.File.Delete(callaza_t_sDlm);
					}
					catch { }
				}

				// tiez je treba vycistit z BABO1
				try
				{
					// The BABO1 cleanup runs for a non-empty series; its own failures are
					// swallowed, so the original exception message is the one shown.
					if (callaza_a_sSeries != "")
					{
						callaza_t_sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_t_sSeriesSQL);
						base.CALLAZA_m_ExecSQLCommand(callaza_t_sSQL);
					}
				}
				catch { }

                // After cleanup the method falls through and returns false.
                CALLAZA_p_SboApplication.MessageBox(callaza_t_Exception.Message, 1, "", "", "");
			}

			return callaza_t_ok;
		}        

		/// <summary>
		/// Builds one pain.001.001.03 document. It has a group header with the total count and
		/// control sum, then one PmtInf block per row of the header query, each holding the payment
		/// rows with that row's DueDate. All XML is assembled as strings and parsed into an
		/// XmlDocument, and the file is opened only at the end, so earlier failures leave no file
		/// behind. Unlike the text export it has no row limit, keeps the caller's extension, and
		/// releases both data tables in finally.
		/// </summary>
		public bool CALLAZA_m_CreateFile_CitiBank_TX(string callaza_a_sStrOut, string callaza_a_sPathOut, string callaza_a_sFileName, 
			string callaza_a_sExt, int callaza_a_iLength, string callaza_a_sPayMethCod, bool callaza_a_bGroupPayments, 
            string callaza_a_sSeries, 
            out string callaza_a_sOutputFile)
		{
			bool                                    callaza_t_ok = false;
			callaza_a_sOutputFile = "";
			XmlTextWriter                           callaza_t_oStreamWriter = null;
			string callaza_t_sSQL = null;
			string callaza_t_sSeriesSQL = (callaza_a_sSeries ?? "").Replace("'", "''");
			System.Data.DataTable callaza_t_odt = null;
			// Payment rows from the shared template; each becomes one CdtTrfTxInf element.
			System.Data.DataTable callaza_t_odt_doklparov = null;
			int callaza_t_i;
			string callaza_t_s = "", callaza_t_sField = null, callaza_t_dlm = null;
			string callaza_t_sRepErr = null;			
			Hashtable callaza_t_htMyInfo = null;
			decimal callaza_t_d1;    // dolezity je decimal, aby nedochadzalo k zaokruhlovaniu pri porovnavani Control Sum
			// callaza_t_docfifo decides once whether remittance lines from m_GetZlozenka may be
			// used; callaza_t_bl_zlozenka is recomputed for every payment.
			bool callaza_t_docfifo, callaza_t_bl_zlozenka;
			ArrayList callaza_aL_Zlozeny;
			Hashtable callaza_t_htBPInfo, callaza_t_htBPBankInfo;
			string callaza_t_sTxInf, callaza_t_sPmtInf;

			// SEPA variables
			string callaza_t_Ccy = null, callaza_t_ChrgBr = null;
			string callaza_t_CompanyName = null, callaza_t_CompanyAddress1 = null, callaza_t_CompanyAddress2 = null, callaza_t_CompanyCountry = null, callaza_t_Country = null;
			string callaza_t_MsgId = null, callaza_t_CreDtTm = null, callaza_t_TransId = null;
			bool callaza_t_bSepaFirst = true;

			try
			{
				// vytiahne odt
				callaza_t_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_t_sSeriesSQL);
				// The Grouped flag is chosen inline here, unlike the two branches of the text
				// export.
				callaza_t_sSQL = callaza_t_sSQL.Replace("callaza_parameter(Grouped)", callaza_a_bGroupPayments ? "1" : "0");

				callaza_t_odt_doklparov = base.CALLAZA_m_GetDataTable(callaza_t_sSQL);

				// vytiahne odt (hlavicke)
				callaza_t_sSQL = callaza_i_sSelectSepa_01.Replace("callaza_parameter(Series)", callaza_t_sSeriesSQL);

				// Header rows; each carries a DueDate and an Amount for one PmtInf block.
				callaza_t_odt = base.CALLAZA_m_GetDataTable(callaza_t_sSQL);

				// ziskaj celkovu sumu (kvoli kontrolnemu suctu)
				callaza_t_sSQL = callaza_i_sSelectSepa_02.Replace("callaza_parameter(Series)", callaza_t_sSeriesSQL);
				// The document control sum comes from the first value of the Sepa_02 query and is
				// not summed from the rows here.
				callaza_t_d1 = base.CALLAZA_m_ParseDecimal(base.CALLAZA_m_GetFirstValueFromRecord(callaza_t_sSQL));

				// ak data nie su v poriadku, vyskoci, log je uz zapisany v SPke
				if (callaza_t_odt_doklparov != null && callaza_t_odt_doklparov.Rows.Count == 1 && callaza_t_odt_doklparov.Columns.Count == 1
					&& callaza_t_odt_doklparov.Columns[0].ColumnName == "ERR")
				{
					// The ERR check runs only after all three queries, and it inspects only the
					// payment-row result.
					callaza_t_sRepErr = callaza_t_odt_doklparov.Rows[0][0].ToString();

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_t_sRepErr);
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
					return callaza_t_ok;
				}

				if (!CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut, callaza_a_sPathOut, callaza_a_sFileName, callaza_a_sExt, callaza_a_iLength, callaza_a_sSeries, out callaza_a_sFileName))
				{
					// No file or writer exists yet, so returning here needs no cleanup; the
					// finally block still releases the tables.
					return callaza_t_ok;
				}

				// The file-number suffix becomes part of TransId, so identifiers differ between
				// files created in the same second.
				callaza_t_sField = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
				callaza_t_i = 0;

				// vytvori subor
				callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;

				// get my bank info
				callaza_t_htMyInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod);



				// Remittance lines are used only for ungrouped payments, and only when the count
				// of the four listed JDT1 user columns found is exactly 4.
				callaza_t_docfifo = (!callaza_a_bGroupPayments && m_ExistsUserColumns("JDT1", "'CALLAZA_BZPP1','CALLAZA_BZPP2','CALLAZA_BZPP3','CALLAZA_BZPP4'") == 4);
				callaza_t_bl_zlozenka = false;
				callaza_aL_Zlozeny = new ArrayList();


				// cely payment export je v jednej SEPA Inicialization
				// z celkoveho exportu iteruje unikatne dni DueDate a pra ne vytvara dalsie Payment ca <PmtInf>

				callaza_t_dlm = "\"";

				// 35 limits each debtor address line; 70 (below) limits the company and creditor
				// names.
				int callaza_t_pozlenka_delka = 35;    // dlzka riadku adresy
				int callaza_t_pozlenka_all = 70;		// limit celej bunky

				// ako default pouzijeme lokalnu menu
				callaza_t_Ccy = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;

				// ako default poplatky SHAR
				callaza_t_ChrgBr = "SHAR";

				// vyplnim generalke
				callaza_t_CreDtTm = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
				// TransId has the form yyyyMMdd-HHmmss-suffix; InstrId, PmtInfId and MsgId are all
				// derived from it.
				callaza_t_TransId = DateTime.Now.ToString("yyyyMMdd-HHmmss") + "-" + callaza_t_sField;
				callaza_t_MsgId = "MS-" + callaza_t_TransId;	// jednoznacne identifikuje spravu

				CALLAZA_m_GetAdminInfo("CompanyName", ref callaza_t_s);
				// callaza_t_s serves as the ref buffer for both admin lookups. The name is cleaned
				// for XML, recoded, then cut to 70 characters with the padding trimmed.
				callaza_t_CompanyName = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_t_s), "", false);
				callaza_t_CompanyName = callaza_t_CompanyName.PadRight(callaza_t_pozlenka_all, ' ').Substring(0, callaza_t_pozlenka_all).Trim();
				
                // Both address lines are cut to 35 characters; the company country is used only in
                // the emptiness test for the debtor address.
                CALLAZA_m_GetCompanyAddresses(out callaza_t_CompanyAddress1, out callaza_t_CompanyAddress2, out callaza_t_CompanyCountry, true);
                callaza_t_CompanyAddress1 = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_t_CompanyAddress1).PadRight(callaza_t_pozlenka_delka, ' ').Substring(0, callaza_t_pozlenka_delka).Trim(), "", false);
				callaza_t_CompanyAddress2 = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_t_CompanyAddress2).PadRight(callaza_t_pozlenka_delka, ' ').Substring(0, callaza_t_pozlenka_delka).Trim(), "", false);
				
				CALLAZA_m_GetAdminInfo("Country", ref callaza_t_s);
				// Taken as returned, without cleaning or recoding; it fills the debtor Ctry
				// element.
				callaza_t_Country = callaza_t_s;

				// START
				callaza_t_bSepaFirst = true;

				XmlDocument callaza_t_oXml = new XmlDocument();
				string callaza_t_oXMLtext = "";

				callaza_t_oXMLtext = "<?xml version='1.0' encoding='UTF-8'?>";
				callaza_t_oXMLtext += "<Document xmlns='urn:iso:std:iso:20022:tech:xsd:pain.001.001.03' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'>";
				callaza_t_oXMLtext += "</Document>";
				// Starts from an empty Document root carrying the pain.001.001.03 namespace; its
				// content is replaced as a whole at the end.
				callaza_t_oXml.LoadXml(callaza_t_oXMLtext);

				XmlElement root = callaza_t_oXml.DocumentElement;

				// b1 holds the group header and b2 all PmtInf blocks. Assigning each InnerXml
				// parses the text, so malformed markup throws before the file is opened.
				XmlDocumentFragment callaza_t_a = callaza_t_oXml.CreateDocumentFragment();
				XmlDocumentFragment callaza_t_b1 = callaza_t_oXml.CreateDocumentFragment();
				XmlDocumentFragment callaza_t_b2 = callaza_t_oXml.CreateDocumentFragment();


				callaza_t_oXMLtext = "<GrpHdr>";
				callaza_t_oXMLtext += "<MsgId>" + callaza_t_MsgId + "-" + _sAddonVersionNum + "N" + "</MsgId>";
				callaza_t_oXMLtext += "<CreDtTm>" + callaza_t_CreDtTm + "</CreDtTm>";
				// NbOfTxs counts all payment rows across every due date.
				callaza_t_oXMLtext += "<NbOfTxs>" + callaza_t_odt_doklparov.Rows.Count.ToString() + "</NbOfTxs>";
				callaza_t_oXMLtext += "<CtrlSum>" + base.CALLAZA_m_TransformNumberToString(callaza_t_d1, 2) + "</CtrlSum>";				
				callaza_t_oXMLtext += "<InitgPty>";
				callaza_t_oXMLtext += "<Nm>" + callaza_t_CompanyName + "</Nm>";
				callaza_t_oXMLtext += "</InitgPty>";
				callaza_t_oXMLtext += "</GrpHdr>";
				callaza_t_b1.InnerXml = callaza_t_oXMLtext;

				callaza_t_sPmtInf = "";

				// per par dat iteruj date
				foreach (System.Data.DataRow callaza_t_row in callaza_t_odt.Rows)
				{
					// callaza_t_i numbers the blocks from 1 and callaza_t_j numbers payments
					// within a block, e.g. the second payment of the first date gets InstrId
					// IN-<TransId>-1-2.
					callaza_t_i++;
					callaza_t_sTxInf = "";
					callaza_t_s = callaza_t_row["DueDate"].ToString();

					int callaza_t_j = 0;
					//part by date 
					System.Data.DataRow[] callaza_t_rw = callaza_t_odt_doklparov.Select("DueDate='" + callaza_t_s + "'");

					foreach (System.Data.DataRow callaza_t_row1 in callaza_t_rw)
					{
						callaza_t_j++;

						// ziska dalsie info
						callaza_t_htBPInfo = CALLAZA_m_GetBPInfo(callaza_t_row1["CardCode"].ToString());
						callaza_t_htBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_t_row1);

						callaza_t_oXMLtext = "<CdtTrfTxInf>";
						callaza_t_oXMLtext += "<PmtId>";
						callaza_t_oXMLtext += "<InstrId>" + "IN-" + callaza_t_TransId + "-" + callaza_t_i.ToString() + "-" + callaza_t_j.ToString() + "</InstrId>";

						// nech je to com nebo sepa EndToEndId je VS avizo prepinanlne
						callaza_t_sField = "";
						// EndToEndId example: Avizo empty, VarSym 4711, SpecSym empty and ConsSym
						// 308 give /VS0000004711/SS/KS0308.
						if (callaza_t_row1["Avizo"].ToString() != "")
						{
							callaza_t_sField = callaza_t_sField + "/VS" + callaza_t_row1["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
						}
						else
						{
							callaza_t_sField = callaza_t_sField + "/VS" + callaza_t_row1["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
						}

						if (callaza_t_row1["SpecSym"].ToString().Trim() != "") { 
							callaza_t_sField = callaza_t_sField + "/SS" + callaza_t_row1["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
						}
						else
						{
							callaza_t_sField = callaza_t_sField + "/SS";
						}

						if (callaza_t_row1["ConsSym"].ToString().Trim() != "")
						{
							callaza_t_sField = callaza_t_sField + "/KS" + callaza_t_row1["ConsSym"].ToString().PadLeft(4,'0').Substring(0, 4);
						}
						else
						{
							callaza_t_sField = callaza_t_sField + "/KS";
						}
						
						callaza_t_oXMLtext += "<EndToEndId>" + callaza_t_sField + "</EndToEndId>";
						callaza_t_oXMLtext += "</PmtId>";

						callaza_t_oXMLtext += "<Amt>";
						// Currency and charge bearer are read only from the very first payment
						// processed. That pair is then used for every InstdAmt and for every
						// block's DbtrAcct Ccy and ChrgBr.
						if (callaza_t_bSepaFirst == true)
						{
							callaza_t_Ccy = callaza_t_row1["DocCur"].ToString();
							callaza_t_ChrgBr = callaza_t_row1["Charges"].ToString();
							callaza_t_bSepaFirst = false;
						}
						callaza_t_oXMLtext += "<InstdAmt Ccy=" + callaza_t_dlm + callaza_t_Ccy + callaza_t_dlm + ">";
						callaza_t_sField = base.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(callaza_t_row1["Amount"].ToString()), 2);
						callaza_t_oXMLtext += callaza_t_sField + "</InstdAmt>";
						callaza_t_oXMLtext += "</Amt>";


						callaza_t_oXMLtext += "<CdtrAgt>";


						callaza_t_oXMLtext += "<FinInstnId>";


						callaza_t_sField = callaza_t_htBPBankInfo["swift"].ToString();
						// BIC is emitted only when the partner bank has a SWIFT code, while
						// ClrSysMmbId below is always written.
						if (callaza_t_sField != "")
						{
							callaza_t_oXMLtext += "<BIC>" + callaza_t_sField + "</BIC>";
						}

						callaza_t_oXMLtext += "<ClrSysMmbId>";
						// Bank code as four digits, e.g. 75 gives 0075; longer codes keep their
						// first four characters.
						callaza_t_sField = CALLAZA_m_GetPureBankCode(callaza_t_row1["BankCode"].ToString()).PadLeft(4, '0').Substring(0, 4);
						callaza_t_oXMLtext += "<MmbId>" + callaza_t_sField + "</MmbId>";
						callaza_t_oXMLtext += "</ClrSysMmbId>";

						callaza_t_sField = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_t_htBPBankInfo["name"].ToString()), "", false);
						if (callaza_t_sField != "")
						{
							callaza_t_oXMLtext += "<Nm>" + callaza_t_sField + "</Nm>";
						}

						callaza_t_oXMLtext += "<PstlAdr>";
						callaza_t_sField = callaza_t_htBPBankInfo["countrycode"].ToString();
						callaza_t_oXMLtext += "<Ctry>" + callaza_t_sField + "</Ctry>";

						callaza_t_oXMLtext += "</PstlAdr>";

						callaza_t_oXMLtext += "</FinInstnId>";
						callaza_t_oXMLtext += "</CdtrAgt>";


						callaza_t_oXMLtext += "<Cdtr>";
						// Creditor name is cleaned, cut to 70 characters and recoded.
						callaza_t_sField = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_t_row1["CardName"].ToString()).PadRight(callaza_t_pozlenka_all, ' ').Substring(0, callaza_t_pozlenka_all).Trim(), "", false);
						callaza_t_oXMLtext += "<Nm>" + callaza_t_sField + "</Nm>";

						callaza_t_oXMLtext += "<PstlAdr>";
						callaza_t_sField = callaza_t_htBPInfo["countrycode"].ToString();
						callaza_t_oXMLtext += "<Ctry>" + callaza_t_sField + "</Ctry>";

						// Street and city become separate AdrLine elements, each only when
						// non-empty and without truncation.
						callaza_t_sField = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_t_htBPInfo["street"].ToString()), "", false);
							if (callaza_t_sField != "")
							{
							callaza_t_oXMLtext += "<AdrLine>" + callaza_t_sField + "</AdrLine>";
							}

					callaza_t_sField = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_t_htBPInfo["city"].ToString()), "", false);
					if (callaza_t_sField != "")
					{
						callaza_t_oXMLtext += "<AdrLine>" + callaza_t_sField + "</AdrLine>";
					}

					callaza_t_oXMLtext += "</PstlAdr>";


					callaza_t_oXMLtext += "</Cdtr>";

					callaza_t_oXMLtext += "<CdtrAcct>";
					callaza_t_oXMLtext += "<Id>";
					callaza_t_oXMLtext += "<Othr>";

					// Creditor account is written as given, under Othr/Id rather than as an IBAN.
					callaza_t_sField = callaza_t_row1["Account"].ToString();
					callaza_t_oXMLtext += "<Id>" + callaza_t_sField + "</Id>";

					callaza_t_oXMLtext += "</Othr>";
					callaza_t_oXMLtext += "</Id>";

					callaza_t_oXMLtext += "</CdtrAcct>";

					// zlozenka - ak su vyplnene niektore z riadkov 2 az 4
					callaza_t_bl_zlozenka = false;
					if (callaza_t_docfifo)
					{
						callaza_aL_Zlozeny = m_GetZlozenka(callaza_t_row1);
						for (int callaza_t_k = 1; callaza_t_k < 4; callaza_t_k++)
						{
							if (callaza_aL_Zlozeny[callaza_t_k].ToString() != "")
							{
								callaza_t_bl_zlozenka = true;
								break;
							}
						}
					}

					callaza_t_oXMLtext += "<RmtInf>";
					if (callaza_t_bl_zlozenka)
					{
						// Once chosen, every non-empty line of the four is written, the first one
						// included.
						for (int callaza_t_k = 0; callaza_t_k < 4; callaza_t_k++)
						{
							if (callaza_aL_Zlozeny[callaza_t_k].ToString() != "")
							{
								callaza_t_sField = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_aL_Zlozeny[callaza_t_k].ToString()), "", false);
								callaza_t_oXMLtext += "<Ustrd>" + callaza_t_sField + "</Ustrd>";
							}
						}
					}
					else
					{
					// Without remittance lines, the note (when non-empty) is followed by /EMCV/
					// with Avizo or VarSym and /EMCS/ with SpecSym, or a bare /EMCS/ when SpecSym
					// is empty.
					callaza_t_sField = base.CALLAZA_m_PrekodujRetazec(CALLAZA_m_OcistiRetazecPreXML(callaza_t_row1["Pozn"].ToString()), "", false);					
					if (callaza_t_sField != "")
					{
						callaza_t_oXMLtext += "<Ustrd>" + callaza_t_sField + "</Ustrd>";
					}

					if (callaza_t_row1["Avizo"].ToString() != "")
									{
										callaza_t_sField = "/EMCV/" + callaza_t_row1["Avizo"].ToString().PadLeft(10, '0').Substring(0, 10);
									}
									else
									{
										callaza_t_sField = "/EMCV/" + callaza_t_row1["VarSym"].ToString().PadLeft(10, '0').Substring(0, 10);
									}

					callaza_t_oXMLtext += "<Ustrd>" + callaza_t_sField + "</Ustrd>";

										if (callaza_t_row1["SpecSym"].ToString().Trim() != "")
										{
											callaza_t_sField = "/EMCS/" + callaza_t_row1["SpecSym"].ToString().PadLeft(10, '0').Substring(0, 10);
										}
										else
										{
											callaza_t_sField = "/EMCS/";
										}

					callaza_t_oXMLtext += "<Ustrd>" + callaza_t_sField + "</Ustrd>";
					}
					callaza_t_oXMLtext += "</RmtInf>";


					callaza_t_oXMLtext += "</CdtTrfTxInf>";

						// Transactions collect in callaza_t_sTxInf until the block header can be
						// built around them.
						callaza_t_sTxInf += callaza_t_oXMLtext;
					}

					// The block is assembled after its transactions, so it can be closed around
					// the accumulated text.
					callaza_t_oXMLtext = "<PmtInf>";   // -info - z kazdeho datumu splatnosti vznika novy <PmtInf>
					
					callaza_t_oXMLtext += "<PmtInfId>" + "PM-" + callaza_t_TransId + "-" + callaza_t_i.ToString() + "</PmtInfId>";
					callaza_t_oXMLtext += "<PmtMtd>TRF</PmtMtd>";
					// Counts the matched rows for this due date only.
					callaza_t_oXMLtext += "<NbOfTxs>" + callaza_t_rw.Length.ToString() + "</NbOfTxs>";
					// The block control sum comes from the header row's Amount, not from the
					// amounts written above.
					callaza_t_oXMLtext += "<CtrlSum>" + base.CALLAZA_m_TransformNumberToString(base.CALLAZA_m_ParseDecimal(callaza_t_row["Amount"].ToString()), 2) + "</CtrlSum>";

					callaza_t_oXMLtext += "<PmtTpInf>";

					callaza_t_sField = "CITI555";

					callaza_t_oXMLtext += "<LclInstrm><Prtry>" + callaza_t_sField + "</Prtry></LclInstrm>";
					callaza_t_oXMLtext += "</PmtTpInf>";
					// The execution date is the header row's DueDate, converted with a hyphen
					// separator.
					callaza_t_sField = CALLAZA_m_DateToSep(callaza_t_s, "-");
					callaza_t_oXMLtext += "<ReqdExctnDt>" + callaza_t_sField + "</ReqdExctnDt>";

					callaza_t_oXMLtext += "<Dbtr>";
					callaza_t_oXMLtext += "<Nm>" + callaza_t_CompanyName + "</Nm>";
					// PstlAdr is written when any address line or the company country is
					// non-empty; Ctry uses the admin Country value.
					if ((callaza_t_CompanyAddress1 + callaza_t_CompanyAddress2 + callaza_t_CompanyCountry) != "")
					{
						callaza_t_oXMLtext += "<PstlAdr>";
						callaza_t_oXMLtext += "<Ctry>" + callaza_t_Country + "</Ctry>";
						if (callaza_t_CompanyAddress1 != "")
						{
							callaza_t_oXMLtext += "<AdrLine>" + callaza_t_CompanyAddress1 + "</AdrLine>";
						}
						if (callaza_t_CompanyAddress2 != "")
						{
							callaza_t_oXMLtext += "<AdrLine>" + callaza_t_CompanyAddress2 + "</AdrLine>";
						}
						callaza_t_oXMLtext += "</PstlAdr>";
					}
					
					callaza_t_oXMLtext += "</Dbtr>";

					callaza_t_oXMLtext += "<DbtrAcct>";
					callaza_t_oXMLtext += "<Id>";					
					// Debtor IBAN has its spaces removed; the BIC below is written even when
					// empty.
					callaza_t_sField = callaza_t_htMyInfo["iban"].ToString().Replace(" ", "");
					callaza_t_oXMLtext += "<IBAN>" + callaza_t_sField + "</IBAN>";

					callaza_t_oXMLtext += "</Id>";
					callaza_t_oXMLtext += "<Ccy>" + callaza_t_Ccy + "</Ccy>";
					callaza_t_oXMLtext += "</DbtrAcct>";

					callaza_t_oXMLtext += "<DbtrAgt>";
					callaza_t_oXMLtext += "<FinInstnId>";
					callaza_t_sField = callaza_t_htMyInfo["swift"].ToString();
					callaza_t_oXMLtext += "<BIC>" + callaza_t_sField + "</BIC>";
					callaza_t_oXMLtext += "</FinInstnId>";
					callaza_t_oXMLtext += "</DbtrAgt>";					
					callaza_t_oXMLtext += "<ChrgBr>" + callaza_t_ChrgBr + "</ChrgBr>";

					callaza_t_oXMLtext += callaza_t_sTxInf;
					callaza_t_oXMLtext += "</PmtInf>";
					callaza_t_sPmtInf += callaza_t_oXMLtext;
				}

				// All blocks are parsed together here; an empty export yields an empty fragment.
				callaza_t_b2.InnerXml = callaza_t_sPmtInf;

				callaza_t_sField = "<CstmrCdtTrfInitn>";
				callaza_t_sField += callaza_t_b1.InnerXml;
				callaza_t_sField += callaza_t_b2.InnerXml;
				callaza_t_sField += "</CstmrCdtTrfInitn>";
				
				// Wraps the header and blocks in CstmrCdtTrfInitn, and parses the result once
				// more.
				callaza_t_a.InnerXml = callaza_t_sField;


				// Replaces the root's content with the finished initiation element.
				root.InnerXml = callaza_t_a.InnerXml;

				// The file is created only now, encoded as UTF-8 with indentation.
				callaza_t_oStreamWriter = new XmlTextWriter(callaza_a_sOutputFile, System.Text.Encoding.UTF8);
				callaza_t_oStreamWriter.Formatting = Formatting.Indented;
				callaza_t_oXml.WriteContentTo(callaza_t_oStreamWriter);

				// zatvor dokument
				callaza_t_oStreamWriter.Flush();
				// Closed before the success flag is set, as in the text export.
				callaza_t_oStreamWriter.Close();

				callaza_t_ok = true;

			}
			catch (Exception callaza_t_Exception)
			{
				// b1 moze hasit kazdy exception, takze aj dokument je rozsvankeny, tu ho znicime aj s cislom
				if (callaza_t_oStreamWriter != null)
				{
					try
					{
						callaza_t_oStreamWriter.Close();
						// Runs only if the failure happened after the writer was created, i.e.
						// while writing the file.
						callaza_a_sOutputFile = callaza_t_sField = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt; System.IO.File.Delete(callaza_t_sField);
					}
					catch { }
				}

				// tiez je treba vycistit z BABO1
				try
				{
					// Same BABO1 cleanup as the text export, with its errors swallowed.
					if (callaza_a_sSeries != "")
					{
						callaza_t_sSQL = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter", callaza_t_sSeriesSQL);
						base.CALLAZA_m_ExecSQLCommand(callaza_t_sSQL);
					}
				}
				catch { }

                CALLAZA_p_SboApplication.MessageBox(callaza_t_Exception.Message, 1, "", "", "");
			}
			finally
			{
				// Runs on every path, including the early returns, and releases both tables.
				base.CALLAZA_m_ReleaseDataTable(callaza_t_odt_doklparov);
				base.CALLAZA_m_ReleaseDataTable(callaza_t_odt);
			}

			// Returns false on every early return and after any caught exception.
			return callaza_t_ok;
		}        
		
		#endregion              Functions				

		#endregion              CALLAZA
    }

}

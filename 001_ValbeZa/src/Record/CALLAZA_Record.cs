/*
 * Stages field values for one row of a named user table in the connected company, then adds,
 * updates or removes that row. Callers set Code and Name and queue field/value pairs. Every public
 * operation runs one routine that looks up the table, blanks its fields, finds or creates the row
 * by Code, writes the queued values and makes the database call. Whatever the outcome, the staged
 * state is reset and the table's COM objects are released, so the state must be set again before
 * each operation.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using SAPbobsCOM;

namespace CALLAZA.Base.Record
{
	public class CALLAZA_Record : IDisposable
	{
		private Company					callaza_i_sboCompany;
		/// <summary>
		/// Records whether there is a row to act on; the operation routine sets it and resets it to
		/// false afterwards.
		/// </summary>
		private bool					callaza_i_bGetByKey;
		/// <summary>
		/// Field names are matched by position with the values list below, and the setter adds to
		/// both lists so they keep the same length.
		/// </summary>
		private ArrayList				callaza_i_alUserFields;
		private ArrayList				callaza_i_alUserValues;
		private	string					callaza_i_sUserTable	= "";
		private	string					callaza_i_sCode			= "";
		private string					callaza_i_sName			= "";



		public CALLAZA_Record(Company callaza_a_sboCompany
						, string callaza_a_sUserTable)
		{
			callaza_i_sboCompany		= callaza_a_sboCompany;
			callaza_i_sUserTable		= callaza_a_sUserTable;
			callaza_i_alUserFields		= new ArrayList();
			callaza_i_alUserValues		= new ArrayList();
		}


		public Company CALLAZA_p_Company
		{
			get
			{
				return callaza_i_sboCompany;
			}
		}


		public string CALLAZA_p_UserTable
		{
			get
			{
				return callaza_i_sUserTable;
			}
		}


		public string CALLAZA_p_Code
		{
			get
			{
				return callaza_i_sCode;
			}
			set
			{
				callaza_i_sCode = value;
			}
		}


		public string CALLAZA_p_Name
		{
			get
			{
				return callaza_i_sName;
			}
			set
			{
				callaza_i_sName = value;
			}
		}


		public ArrayList CALLAZA_p_UserFields
		{
			get 
			{
				return callaza_i_alUserFields;
			}
		}


		public ArrayList CALLAZA_p_UserValues
		{
			get 
			{
				return callaza_i_alUserValues;
			}
		}


		public void CALLAZA_m_SetUserFieldAndValue(string callaza_a_sUserField
												, string callaza_a_sValue)
		{
			callaza_i_alUserFields.Add	(callaza_a_sUserField);
			callaza_i_alUserValues.Add	(callaza_a_sValue);
		}


		public void CALLAZA_m_SetUserTablePrimaryKey(string callaza_a_sUserTableName
												, string callaza_a_sValuePrimaryKey)
		{
			try
			{
				int iPos = callaza_a_sUserTableName.LastIndexOf("_");
				// For "AB_CDE", iPos is 2, giving "U_" + "AB_" + "DE" = "U_AB_DE", so the
				// character right after the last underscore is dropped. With no underscore, iPos
				// is -1 and only the first character is dropped. A trailing underscore makes
				// Substring throw, and the exception is rethrown.
				string sPrimaryKey = "U_" + callaza_a_sUserTableName.Substring(0, iPos + 1) + callaza_a_sUserTableName.Substring(iPos + 2);
				CALLAZA_m_SetUserFieldAndValue(sPrimaryKey, callaza_a_sValuePrimaryKey);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}


		public CALLAZA_RecordResult CALLAZA_m_Add()
		{
			return CALLAZA_m_Operation(callaza_enum_RecordOperation.Add);
		}


		public CALLAZA_RecordResult CALLAZA_m_Update()
		{
			return CALLAZA_m_Operation(callaza_enum_RecordOperation.Update);
		}


		public CALLAZA_RecordResult CALLAZA_m_Remove()
		{
			return CALLAZA_m_Operation(callaza_enum_RecordOperation.Remove);
		}


		private CALLAZA_RecordResult CALLAZA_m_GenerateRecordResultDB(Company callaza_a_sboCompany
															, int callaza_a_ReturnCode)
		{
			int						iTemp		= 0;
			string					sTemp		= "";
			CALLAZA_RecordResult		rtnValue	= new CALLAZA_RecordResult();


			// A zero return code means success: the result keeps IsError false and the code "0".
			// Otherwise the company's last error supplies the code and message.
			if (callaza_a_ReturnCode != 0)
			{	
				try
				{
					callaza_a_sboCompany.GetLastError	(out iTemp, out sTemp);
					rtnValue.CALLAZA_p_IsError			= true;
					rtnValue.CALLAZA_p_ErrorCode		= iTemp.ToString();
					rtnValue.CALLAZA_p_ErrorMsg			= sTemp;
				}
				catch (System.Exception e)
				{
					// If reading the last error fails, the filled result is discarded and an
					// exception is thrown instead.
					rtnValue.CALLAZA_p_IsError			= true;
					rtnValue.CALLAZA_p_ErrorCode		= callaza_a_ReturnCode.ToString();
					rtnValue.CALLAZA_p_ErrorMsg			= e.Message;
					throw new System.Exception("CALLAZA_Record :: " + e.Message);					
				}
			}
			else
			{
				rtnValue.CALLAZA_p_ErrorCode = callaza_a_ReturnCode.ToString();
			}

			return rtnValue;
		}


		private CALLAZA_RecordResult CALLAZA_m_GenerateRecordResultCALLAZA(string callaza_a_sErrMsg)
		{
			CALLAZA_RecordResult rtnValue		= new CALLAZA_RecordResult();


			// Errors raised by this class rather than by the database carry the code "CALLAZA".
			rtnValue.CALLAZA_p_IsError			= true;
			rtnValue.CALLAZA_p_ErrorCode		= "CALLAZA";
			rtnValue.CALLAZA_p_ErrorMsg			= callaza_a_sErrMsg;


			return rtnValue;
		}


		private CALLAZA_RecordResult CALLAZA_m_GenerateRecordResultOK()
		{
			return new CALLAZA_RecordResult();
		}

		

		private CALLAZA_RecordResult CALLAZA_m_Operation(callaza_enum_RecordOperation callaza_a_enum)
		{
			UserTable					sboUserTable	= null;
			Fields						sboFields		= null;
			CALLAZA_RecordResult			rtnValue		= null;

			string						callaza_l_sFieldIt;
			int							callaza_l_iCounter;
			string						sErrMsg;

			int							iReturnCode;


			try
			{
				try
				{
					// An unknown table name comes back as an error result, not an exception, and
					// the finally block still resets the staged state.
					sboUserTable = callaza_i_sboCompany.UserTables.Item(callaza_i_sUserTable);
				}
				catch
				{
					rtnValue = CALLAZA_m_GenerateRecordResultCALLAZA("Company {" 
															+ callaza_i_sboCompany.CompanyName 
															+ "}:  UserTable {" 
															+ callaza_i_sUserTable 
															+ "}: Invalid UserTable name !");

					return rtnValue;
				}


				sboFields = sboUserTable.UserFields.Fields;
				// Every field of the table object is blanked before any row is loaded or any value
				// is written.
				CALLAZA_m_ClearFields(sboFields);


				if (callaza_a_enum == callaza_enum_RecordOperation.Update 
					|| callaza_a_enum == callaza_enum_RecordOperation.Remove)
				{
					// Update and Remove need an existing row, which GetByKey loads by Code. Name
					// is overwritten only when a non-empty Name was staged.
					callaza_i_bGetByKey = sboUserTable.GetByKey(callaza_i_sCode);


					if (callaza_i_bGetByKey && callaza_i_sName != "")
					{
						sboUserTable.Name = callaza_i_sName;
					}
				}
				else 
				{	
					if (callaza_a_enum == callaza_enum_RecordOperation.Add)
					{
						// Add builds a new row from the staged Code and Name and counts it as
						// found, so the value writing below runs.
						sboUserTable.Code = callaza_i_sCode;
						sboUserTable.Name = callaza_i_sName;
						callaza_i_bGetByKey = true;
					}
				}



				if (callaza_i_bGetByKey)
				{
					if (callaza_a_enum != callaza_enum_RecordOperation.Remove)
					{
						// Remove skips writing values. For Add and Update, the name of the field
						// being written is kept so an error can report it.
						callaza_l_sFieldIt 		= "";

						try
						{
							callaza_l_iCounter = -1;

							foreach (string callaza_l_o1 in callaza_i_alUserFields)
							{	
								callaza_l_iCounter++;
								callaza_l_sFieldIt = callaza_l_o1;
								// Fields [U_A, U_B] with values ["1","2"] set U_A to "1" and then
								// U_B to "2"; a failing field stops the loop.
								sboFields.Item(callaza_l_o1).Value = callaza_i_alUserValues[callaza_l_iCounter];
							}
						}
						catch (System.Exception ex)
						{
							sErrMsg = "Company {" 
								+ callaza_i_sboCompany.CompanyName 
									+ "}:  UserTable {" 
									+ callaza_i_sUserTable 
									+ "}:  UserField {" 
									+ callaza_l_sFieldIt 
									+ "} " 
									+ ex.Message 
									+ " !";

							rtnValue = CALLAZA_m_GenerateRecordResultCALLAZA(sErrMsg);
							// The outer handler catches this exception and rethrows it with the
							// operation name, so the result built just above is never returned.
							throw new System.Exception(sErrMsg);
						}
					}


					switch (callaza_a_enum)
					{
						case callaza_enum_RecordOperation.Add	:	iReturnCode = sboUserTable.Add();		break;
						case callaza_enum_RecordOperation.Update:	iReturnCode = sboUserTable.Update();	break;
						case callaza_enum_RecordOperation.Remove:	iReturnCode = sboUserTable.Remove();	break;
						// The default case yields 0, which the result builder reads as success.
						default	
							: iReturnCode = 0; 
							break;
					}


					rtnValue = CALLAZA_m_GenerateRecordResultDB(callaza_i_sboCompany, iReturnCode);
				}
				else
				{	
					// A Code that is not found for Update or Remove gives an error result naming
					// that Code.
					rtnValue = CALLAZA_m_GenerateRecordResultCALLAZA("Company {" 
															+ callaza_i_sboCompany.CompanyName 
															+ "}:  UserTable {" 
															+ callaza_i_sUserTable 
															+ "}:  Code {" 
															+ callaza_i_sCode 
															+ "} invalid !");
				}
			}
			catch (System.Exception e)
			{
				throw new System.Exception("CALLAZA_Record :: "
													+ "Operation :: "
													+ callaza_a_enum.ToString()
													+ " :: " + e.Message);
			}
			finally
			{
				// Runs on every path, including the early return, so staged pairs, Code and Name
				// never carry over to the next operation.
				callaza_i_alUserFields.Clear();
				callaza_i_alUserValues.Clear();
				callaza_i_sCode			= "";
				callaza_i_sName			= "";
				callaza_i_bGetByKey		= false;


				if (sboFields != null) 
				{
					// Releases the COM wrappers obtained in this call; the Company object itself
					// is not released here.
					Marshal.ReleaseComObject(sboFields);
					sboFields = null;
				}


				if (sboUserTable != null) 
				{
					Marshal.ReleaseComObject(sboUserTable);
					sboUserTable = null;
				}


			}	// finally
			return rtnValue;
		}


		private void CALLAZA_m_ClearFields(Fields callaza_a_sboFields)
		{
			// Count is read once before the loop, and fields are addressed by index starting at 0.
			for (int i = callaza_a_sboFields.Count, iLoop = 0; iLoop != i; iLoop++)
			{
				callaza_a_sboFields.Item(iLoop).Value = string.Empty;
			}
		}


		// Dispose of SBO Company

		public void Dispose()
		{
			Dispose(true);

			// Remove for Disposing from Finalize() queue
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool bDisposing)
		{

			if (bDisposing)
			{
				// Only drops the company reference without releasing it; operations called
				// afterwards fail because Company is null.
				callaza_i_sboCompany = null;
			}
		}


		#region Enum Type
		private enum callaza_enum_RecordOperation
        {
			Add				= 0
			, Update		= 1
			, Remove		= 2
		}
		#endregion
	}	// CALLAZA_Record
}	// CALLAZA.Base.Record

/*
 * Decides whether a demo installation may create another record, by running a per-form counting
 * query and comparing its count with a limit. The three shorter overloads of CALLAZA_m_CheckDemo
 * only fill defaults and chain into the five-argument version. That version picks a query number
 * from the caller's form type and module code and loads that query through the business object
 * from the add-on's SQL source file for this form. It runs the query on the company connection and
 * reads the columns cnt, lim and msg from the first row. The parent form and the last error text
 * are kept in static fields that every call overwrites.
 */
using System;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;

namespace CALLAZA.BANKA
{
	public class CALLAZA_DEMO
	{
		#region local constants
		//
		// Local constants
		//
		private const	string callaza_i_sFormName			= "CALLAZA_DEMO";
		#endregion


		#region local variables
		//
		// Local variables
		//
		static	private string				callaza_i_sErrMsg = "";
		/// <summary>
		/// Starts as true, so checks run by default; when set to false, every call returns true
		/// without running a query.
		/// </summary>
		static  private bool				callaza_i_bUseDemo				= true;
		/// <summary>
		/// Static, so it holds the form from the most recent call for all callers.
		/// </summary>
		static	private CALLAZA_Form			callaza_i_clsParentForm			= null;
		#endregion


		#region public properties
		//
		// public properties
		//
		public static bool CALLAZA_p_UseDemo
		{
			get { return callaza_i_bUseDemo;}
			set { callaza_i_bUseDemo = value;}
		}
		#endregion


		#region public methods
		//
		// public methods
		//
		public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA.BANKA.CALLAZA_Bussiness callaza_a_clsBussiness) 
		{
			// The error text is discarded; only the yes/no answer reaches the caller.
			string callaza_l_sErrMessage = "";

			return CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness, out callaza_l_sErrMessage);
		}

		public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA.BANKA.CALLAZA_Bussiness callaza_a_clsBussiness, out string callaza_a_sErrorMessage) 
		{
			callaza_a_sErrorMessage = "";
			
			// Chains with callaza_a_bAdd = true, so the record being checked counts as a new one.
			return CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness,out callaza_a_sErrorMessage,true);
		}

		public static bool CALLAZA_m_CheckDemo(object				callaza_a_ParentObject, 
										   CALLAZA_Bussiness		callaza_a_clsBussiness, 
										   out string			callaza_a_sErrorMessage, 
										   bool					callaza_a_bAdd) 
		{
			callaza_a_sErrorMessage = "";
			
			// Chains with an empty module code, so a CALLAZA_SAPFORM parent matches no inner case
			// and is always allowed.
			return CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness, out callaza_a_sErrorMessage, callaza_a_bAdd,"");
		}

		/// <summary>
		/// Returns true unless the query reports the limit is reached; on refusal the localized
		/// message comes back through callaza_a_sErrorMessage.
		/// </summary>
		public static bool CALLAZA_m_CheckDemo(object					callaza_a_ParentObject, 
										   CALLAZA_Bussiness			callaza_a_clsBussiness, 
										   out string				callaza_a_sErrorMessage, 
										   bool						callaza_a_bAdd,
										   string					callaza_a_sModulCode) 
		{
			CALLAZA_DataSupply			callaza_l_clsDataSupply		= null;
			string					callaza_l_sSearchText		= "";
			int						callaza_l_iCurrent			= 0;
			int						callaza_l_iLimit			= 0;
			string					callaza_l_sMessage			= "";
			bool					callaza_l_bRet				= true;

			callaza_a_sErrorMessage = "";	

			try
			{
				if(callaza_i_bUseDemo && callaza_a_ParentObject!=null)
				{
					callaza_l_sSearchText				= "";
					// Throws if the parent is not a CALLAZA_Form; the catch below rethrows it with
					// the CheckDemo prefix.
					callaza_i_clsParentForm				= (CALLAZA_Form)callaza_a_ParentObject;
					
					// Each form type maps to one query number in the same source file;
					// CALLAZA_FDZAP shares number 3 with the ZAP module. Unlisted types leave the
					// search text empty and pass the check.
					switch(callaza_a_ParentObject.GetType().FullName)
					{
					case "CALLAZA.BANKA.CALLAZA_FDPLN":
					case "CALLAZA.BANKA.CALLAZA_FDPZP":

						callaza_l_sSearchText = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,1);
						break;

					case "CALLAZA.BANKA.CALLAZA_SAPFORM":
						switch(callaza_a_sModulCode)
						{
                            case "POKL":
                                callaza_l_sSearchText = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 2);
                                break;

							case "ZAP":
								callaza_l_sSearchText = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,3);
								break;

							case "IMPD":
								callaza_l_sSearchText = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,4);
								break;
						}
						break;

					case "CALLAZA.BANKA.CALLAZA_FDZAP":
						callaza_l_sSearchText = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,3);
						break;

                    case "CALLAZA.BANKA.CALLAZA_FDPREC":
                        callaza_l_sSearchText = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,5);
						break;

                    case "CALLAZA.BANKA.CALLAZA_FDFAKT":
                        callaza_l_sSearchText = callaza_a_clsBussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,6);
						break;

					}

					// No query chosen means no limit applies, so callaza_l_bRet stays true.
					if(callaza_l_sSearchText!="")
					{
						callaza_l_clsDataSupply = new CALLAZA_DataSupply(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, callaza_l_sSearchText);
						// An empty result set also leaves the answer true.
						if(callaza_l_clsDataSupply.CALLAZA_p_Rows.Count>0)
						{
							// int.Parse throws if cnt or lim is not a whole number, which ends in
							// the rethrow below.
							callaza_l_iCurrent = int.Parse(callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["cnt"].CALLAZA_p_Value);
							callaza_l_iLimit   = int.Parse(callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["lim"].CALLAZA_p_Value);
							// When editing rather than adding, the record is already in the count,
							// so it is left out: with cnt 5, lim 5 and add false, 4 >= 5 is false
							// and the edit is allowed; with add true, 5 >= 5 refuses.
							if(!callaza_a_bAdd){callaza_l_iCurrent = callaza_l_iCurrent - 1;}
							if(callaza_l_iCurrent >= callaza_l_iLimit)
							{
								callaza_l_bRet = false;
								// The message is a fixed prefix followed by the text whose key
								// comes from the query's msg column, with %par1% replaced by the
								// limit.
								callaza_i_sErrMsg =  CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_CheckDemo_00");
								callaza_l_sMessage = callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["msg"].CALLAZA_p_Value;
								callaza_i_sErrMsg = callaza_i_sErrMsg + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsParentForm.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,callaza_l_sMessage);
								callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%",callaza_l_iLimit.ToString());
								callaza_a_sErrorMessage = callaza_i_sErrMsg;
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				// Only the message text survives; the original exception type and stack are not
				// passed on.
				throw new Exception("CheckDemo :: " + Ex.Message);
			}
			finally
			{
				// Runs on success and on failure, so the query result is always disposed once
				// created.
				if(callaza_l_clsDataSupply!=null){callaza_l_clsDataSupply.Dispose();}
			}
			return callaza_l_bRet;
		}
		#endregion
	}
}

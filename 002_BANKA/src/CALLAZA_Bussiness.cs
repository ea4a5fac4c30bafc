/*
 * Extends the base business class for the banking add-on on SAP Business One, using the DI API
 * (company, admin info and series services) and the UI API (forms, menus, user data sources). The
 * constructor reads a fixed set of SQL statements by numeric index from one XML file and then
 * loads add-on settings. The instance keeps these statements, the add-on reference and localized
 * message texts for the helpers to share. Several helpers replace the placeholder
 * "callaza_parameter" in a stored statement and read the first value of the result. The message
 * properties stay empty until CALLAZA_m_ReadStandardMessages has run.
 */
using SAPbobsCOM;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using Microsoft.VisualBasic;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;


namespace CALLAZA.BANKA
{
	public partial class CALLAZA_Bussiness : CALLAZA.Base.Bussiness.CALLAZA_Bussiness
	{
		/// <summary>
		/// Add-on passed to the constructor; it supplies the version, the SQL source path and
		/// extension, the application, the add-on code and the forms collection used below.
		/// </summary>
		private CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// Serves both as the base name of the XML file holding the SQL statements and as the form
		/// key for localized message lookups.
		/// </summary>
		private string callaza_i_sFormName = "CALLAZA_Bussiness";
		private string callaza_i_sErrMsg = String.Empty;

		/// <summary>
		/// Add-on version with every dot removed, so a version "1.2.3" is stored as "123".
		/// </summary>
		private string _sAddonVersionNum = "";
		/// <summary>
		/// Localized message texts; they hold empty strings until CALLAZA_m_ReadStandardMessages
		/// fills them.
		/// </summary>
		private string callaza_i_sMessageBOF = ""; private string callaza_i_sMessageEOF = "";
		private string callaza_i_sMessageYes = ""; private string callaza_i_sMessageNo = "";
		private string callaza_i_sMessageOK = ""; private string callaza_i_sMessageCancel = "";
		private string callaza_i_sMessageContinue = "";
        private System.Data.DataRow _drNastavenia;
		/// <summary>
		/// List exposed through CALLAZA_p_FDLOG, whose setter lets callers replace the whole list,
		/// not just its contents.
		/// </summary>
		private ArrayList callaza_i_alFDLOG = new ArrayList();
		/// <summary>
		/// Only the reference is exposed through a read-only property, so callers change its
		/// entries rather than replacing the table.
		/// </summary>
		private Hashtable callaza_i_htFHIVParams = new Hashtable();
		private System.Threading.Thread callaza_i_tFHIVThread = null;
		private int callaza_i_iFHIVCount = 0; private int callaza_i_iFHIVCounter = 0;
		private bool callaza_i_bFHIVCanceled = false;
		/// <summary>
		/// Can only be set from outside, through the write-only CALLAZA_p_FDBGND property.
		/// </summary>
		private CALLAZA_FDBGND callaza_i_clsFDBGND = null;

		/// <summary>
		/// SQL statements loaded once in the constructor; the ones passed to CALLAZA_m_GetCurrType
		/// and CALLAZA_m_GetTableDescr contain the text "callaza_parameter", which is replaced
		/// before execution.
		/// </summary>
		private string callaza_i_sSelectUpdateBAmP = ""; private string callaza_i_sSelectCurrType = "";
		private string callaza_i_sSelectMyBankInfo = ""; private string callaza_i_sSelectAccountNumber = "";
		private string callaza_i_sSelectGetSubmodulPLPR = ""; private string callaza_i_sSelectOutputDir = "";
		private string callaza_i_sSelectBankAccountCurr = ""; private string callaza_i_sSelectDeleteBABO1 = "";
		private string callaza_i_sSelectInitPPL = ""; private string callaza_i_sSelectUpdateDoc = "";
		private string callaza_i_sSelectUpdateBABO1 = ""; private string callaza_i_sSelectBPBankInfo = "";
		private string callaza_i_sSelectBPInfo = ""; private string callaza_i_sSelectUpdateJDT1 = "";
		private string callaza_i_sSelectUpdatePayment = ""; private string callaza_i_sSelecISOCurrCod = "";
		private string callaza_i_sSelectUpdateDoc6 = ""; private string callaza_i_sSelectUpdatePPL = "";
		private string callaza_i_sSelectPLPR_01 = ""; private string callaza_i_sSelectSepa_01 = "";
		private string callaza_i_sSelectSepa_02 = ""; private string callaza_i_sSelectPLPR_01X = "";
		private string callaza_i_sSelectKM_03 = ""; private string callaza_i_sSelectCiti_01 = "";
		private string callaza_i_sSelectMC3_2_03 = ""; private string callaza_i_sSelectMC3_2_04 = "";
		private string callaza_i_sSelectABO_03 = ""; private string callaza_i_sSelectOption = "";
		private string callaza_i_sSelectColumnDescr = "";
		private string callaza_i_sSelectMultiDim = ""; private string callaza_i_sSelectActiveDim = "";
		private string callaza_i_sSelectTableDescr = ""; private string callaza_i_sSelectDuplOSCN = "";
        private string callaza_i_sSelectExistOCRN = ""; private string callaza_i_sSelectUpdateBLK = "";
        private string callaza_i_sSelectBLK = ""; 

		public CALLAZA_Bussiness(CALLAZA_AddOn callaza_a_clsAddOn) : base(callaza_a_clsAddOn)
		{
			callaza_i_clsAddOn = callaza_a_clsAddOn;
            _sAddonVersionNum = callaza_i_clsAddOn.CALLAZA_p_AddOnVersion.Replace(".", "");
			// Every statement comes from the same file, SqlSourceDirectoryPath +
			// "CALLAZA_Bussiness" + SqlSourceExtension, picked by numeric index. The indexes skip
			// values such as 6, 11 and 17 to 19, so the index, not the order of these lines,
			// decides which statement a field gets.
			callaza_i_sSelectUpdateBAmP = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,1);
			callaza_i_sSelectCurrType = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,2);
			callaza_i_sSelectMyBankInfo = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,3);
			callaza_i_sSelectAccountNumber = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,4);
			callaza_i_sSelectGetSubmodulPLPR = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,5);
			callaza_i_sSelectOutputDir = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,7);
			callaza_i_sSelectBankAccountCurr = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,8);
			callaza_i_sSelectDeleteBABO1 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,9);
			callaza_i_sSelectInitPPL = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath+callaza_i_sFormName+CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension,10);
            callaza_i_sSelectUpdateDoc = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 12);
            callaza_i_sSelectUpdateBABO1 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 13);
            callaza_i_sSelectBPBankInfo = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 14);
            callaza_i_sSelectBPInfo = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 15);
            callaza_i_sSelectUpdateJDT1 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 16);
            callaza_i_sSelectUpdatePayment = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 20);
            callaza_i_sSelecISOCurrCod = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 21);
            callaza_i_sSelectUpdateDoc6 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 22);
            callaza_i_sSelectUpdatePPL = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 23);
            callaza_i_sSelectPLPR_01 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 100);
            callaza_i_sSelectSepa_01 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 101);
            callaza_i_sSelectSepa_02 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 102);
            callaza_i_sSelectPLPR_01X = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 103);
            callaza_i_sSelectKM_03 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 113);
            callaza_i_sSelectCiti_01 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 121);
            callaza_i_sSelectMC3_2_03 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 143);
            callaza_i_sSelectMC3_2_04 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 144);
            callaza_i_sSelectABO_03 = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 153);
            callaza_i_sSelectOption = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 41);
            callaza_i_sSelectColumnDescr = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 42);
            callaza_i_sSelectMultiDim = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 43);
            callaza_i_sSelectActiveDim = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 44);
            callaza_i_sSelectTableDescr = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 51);
            callaza_i_sSelectDuplOSCN = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 61);
            callaza_i_sSelectExistOCRN = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 71);
            callaza_i_sSelectUpdateBLK = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 81);
            callaza_i_sSelectBLK = CALLAZA_m_GetSelectFromXml(CALLAZA_p_AddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + CALLAZA_p_AddOn.CALLAZA_p_SqlSourceExtension, 82);
			// nacitanie systemovych ciselnikov
			m_GetAddOnSettings();
			// hotovo
		}
		public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } } 
		/// <summary>
		/// Returns the stored settings row; the constructor does not assign it.
		/// </summary>
		public System.Data.DataRow p_Nastavenia { get { return _drNastavenia; } }
		#region vlastnosti Bussines spolocne pre Add-On
		public string CALLAZA_p_MessageBOF { get { return callaza_i_sMessageBOF; } }
		public string CALLAZA_p_MessageEOF { get { return callaza_i_sMessageEOF; } }
		public string CALLAZA_p_MessageYes { get { return callaza_i_sMessageYes; } }
		public string CALLAZA_p_MessageNo { get { return callaza_i_sMessageNo; } }
		public string CALLAZA_p_MessageOK { get { return callaza_i_sMessageOK; } }
		public string CALLAZA_p_MessageCancel { get { return callaza_i_sMessageCancel; } }
		public string CALLAZA_p_MessageContinue { get { return callaza_i_sMessageContinue; } }
		public ArrayList CALLAZA_p_FDLOG { get { return callaza_i_alFDLOG; } set { callaza_i_alFDLOG = value; } }
		public Hashtable CALLAZA_p_FHIVParams { get { return callaza_i_htFHIVParams; } }
		public CALLAZA_FDBGND CALLAZA_p_FDBGND { set { callaza_i_clsFDBGND = value; } }
		#endregion
		/// <summary>
		/// Asks the base implementation first and queries the company's AdminInfo through the DI
		/// company service only when the base returns false. Here only "Address",
		/// "AccountSegmentsSeparator" and "DisplayCurrencyontheRight" are answered. Any other code,
		/// "Country" included, is left to the base; if the base does not answer it, the value is
		/// set to an empty string and false is returned.
		/// </summary>
		public override bool CALLAZA_m_GetAdminInfo(string callaza_a_sCode, ref string callaza_a_sValue)
		{
			bool callaza_l_bRet = true;
			
			if (!base.CALLAZA_m_GetAdminInfo(callaza_a_sCode, ref callaza_a_sValue))
			
			{
			
			// The try block covers only the fallback path; on an exception the value is cleared
			// and the return flag set to false before the exception is thrown again.
			try
			{
				// nacitanie DI sluzby
				CompanyService callaza_l_sboCompanyService = CALLAZA_p_SboCompany.GetCompanyService();
				// definicia adm info
				AdminInfo callaza_l_sboAdmInfo = callaza_l_sboCompanyService.GetAdminInfo();
				// zistenie, co je treba
				switch(callaza_a_sCode)
				{
					case "Address":
						callaza_a_sValue = callaza_l_sboAdmInfo.Address;
						break;
					case "AccountSegmentsSeparator":
						callaza_a_sValue = callaza_l_sboAdmInfo.AccountSegmentsSeparator;
						break;
					case "DisplayCurrencyontheRight":
						// The yes/no enum becomes the text "True" for tYES and "False" for any
						// other value, so callers compare strings.
						SAPbobsCOM.BoYesNoEnum callaza_l_boAdmDCR = callaza_l_sboAdmInfo.DisplayCurrencyontheRight;
						switch(callaza_l_boAdmDCR)
						{
							case SAPbobsCOM.BoYesNoEnum.tYES :
								callaza_a_sValue = "True";
								break;
							default :
								callaza_a_sValue = "False";
								break;
						}
						break;
					default :
						callaza_a_sValue = "";
						callaza_l_bRet = false;
						break;
				}
			}
			catch(Exception callaza_l_exc)
			{
				callaza_a_sValue = "";
				callaza_l_bRet = false;
				throw callaza_l_exc;
			}
			
			
			}
			return callaza_l_bRet;
		}
		#region spolocne procedury Bussines pre Add-On
		/// <summary>
		/// Fills the message fields from the language resources, keyed by the add-on code, this
		/// form name and the suffixes _02 to _07, mapped in order to EOF, Yes, No, OK, Cancel and
		/// Continue.
		/// </summary>
		public override void CALLAZA_m_ReadStandardMessages()
		{
			callaza_i_sMessageEOF=CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_ReadStandardMessages_02");
			callaza_i_sMessageYes=CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_ReadStandardMessages_03");
			callaza_i_sMessageNo=CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_ReadStandardMessages_04");
			callaza_i_sMessageOK=CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_ReadStandardMessages_05");
			callaza_i_sMessageCancel=CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_ReadStandardMessages_06");
			callaza_i_sMessageContinue=CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_ReadStandardMessages_07");
		}
		/// <summary>
		/// Returns the localized name used for the manual numbering series, read with the same
		/// add-on code and form key as the standard messages.
		/// </summary>
		public string CALLAZA_m_ManualSeriesName()
		{
			return CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,callaza_i_sFormName,"CALLAZA_m_ManualSeriesName_01");
		}
		public string CALLAZA_m_GetCompanyAddresses(out string callaza_a_sAddress1,out string callaza_a_sAddress2,out string callaza_a_sAddress3, bool a_bCountry = false)
		{
			string sCountry = "";
			callaza_a_sAddress1 = ""; callaza_a_sAddress2 = ""; callaza_a_sAddress3 = "";
			try
			{
				string sWork = "";
				CALLAZA_m_GetAdminInfo("Address", ref sWork);
				CALLAZA_m_GetAdminInfo("Country", ref sCountry);
				// The same three steps repeat for each output line: a leading "\r" yields an empty
				// line, no "\r" takes the whole remainder and leaves nothing for later lines.
				int iPos = sWork.IndexOf("\r");
				if (iPos > -1)
				{
					if (iPos > 0) 
					{
						callaza_a_sAddress1 = sWork.Substring(0, iPos);
						if (sWork.Length > iPos) sWork = sWork.Substring(iPos+1); else sWork = "";
					}
					else 
					{
						callaza_a_sAddress1 = "";
						sWork = sWork.Substring(iPos+1);
					}
				}
				else { callaza_a_sAddress1 = sWork; sWork = ""; }
				iPos = sWork.IndexOf("\r");
				if (iPos > -1)
				{
					if (iPos > 0) 
					{
						callaza_a_sAddress2 = sWork.Substring(0, iPos);
						if (sWork.Length > iPos) sWork = sWork.Substring(iPos+1); else sWork = "";
					}
					else 
					{
						callaza_a_sAddress2 = "";
						sWork = sWork.Substring(iPos+1);
					}
				}
				else { callaza_a_sAddress2 = sWork; sWork = ""; }
				iPos = sWork.IndexOf("\r");
				if (iPos > -1)
				{
					if (iPos > 0) 
					{
						callaza_a_sAddress3 = sWork.Substring(0, iPos);
						if (sWork.Length > iPos) sWork = sWork.Substring(iPos+1); else sWork = "";
					}
					else 
					{
						callaza_a_sAddress3 = "";
						sWork = sWork.Substring(iPos+1);
					}
				}
				else { callaza_a_sAddress3 = sWork; sWork = ""; }
				if (a_bCountry) 
				{
					// The country code is put into the SQL literal with single quotes doubled, and
					// a null code is treated as empty.
					string sSelect = "SELECT \"Name\" FROM \"OCRY\" WHERE \"Code\"='"+(sCountry ?? "").Replace("'", "''")+"'";
					string sCountryName = CALLAZA_m_GetFirstValueFromRecord(sSelect);
					if (callaza_a_sAddress3.ToUpper()==sCountryName.ToUpper()) callaza_a_sAddress3 = "";
					else if (callaza_a_sAddress2.ToUpper()==sCountryName.ToUpper()) callaza_a_sAddress2 = "";
					else if (callaza_a_sAddress1.ToUpper()==sCountryName.ToUpper()) callaza_a_sAddress1 = "";
				}
				// Shifting runs once per position and is not repeated. Lines "", "", "C" become
				// "", "C", "" after this block, and the next block leaves them unchanged.
				if (callaza_a_sAddress1=="") 
				{
					callaza_a_sAddress1 = callaza_a_sAddress2;
					callaza_a_sAddress2 = callaza_a_sAddress3;
					callaza_a_sAddress3 = "";
				}
				if (callaza_a_sAddress2=="") 
				{
					callaza_a_sAddress2 = callaza_a_sAddress3;
					callaza_a_sAddress3 = "";
				}
			}
			catch(Exception exc)
			{
				throw exc;
			}
			return sCountry;
		}
		/// <summary>
		/// Runs a stored update chosen by payment type: "PLN" runs the UpdateBAmP statement and
		/// "PPL" runs the InitPPL statement, both without any substitution. Any other type runs
		/// nothing.
		/// </summary>
		public void CALLAZA_m_CorrectNegativeValues_BAmP(string a_sTypPlatby)
		{
			try 
			{
				string sUpdate;
				if (a_sTypPlatby=="PLN") 
				{
					sUpdate = callaza_i_sSelectUpdateBAmP;
					CALLAZA_m_ExecSQLCommand(sUpdate);
				}
				else if (a_sTypPlatby=="PPL") 
				{
					sUpdate = callaza_i_sSelectInitPPL;
					CALLAZA_m_ExecSQLCommand(sUpdate);
				}
			} 
			catch(Exception exc)
			{
				throw exc;
			}
		}
		/// <summary>
		/// Expects a two-letter type, one separator character and the document number, e.g.
		/// "ZP-123" gives type "ZP" and number "123". The input must have at least three
		/// characters. Only "ZP" sets menu and form type ids.
		/// </summary>
		public void CALLAZA_m_LinkToDocumentsSpec(string callaza_a_sTypeAndDocNum)
		{
			string sMenuItemId = ""; string sFindMenuItem = "";
			try
			{
				string sTypeDoc = callaza_a_sTypeAndDocNum.Substring(0,2);
				string sDocNum = callaza_a_sTypeAndDocNum.Substring(3);
				switch(sTypeDoc)
				{
					case "ZP" :
						sMenuItemId = "65309"; sFindMenuItem = "2330"; // ZP
						break;
				}
				// Both menu entries are activated before the forms are searched, so the form
				// opened by them is already in the collection.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem(sFindMenuItem);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
				int iTypeCount=0; int iFormTypeEx = CALLAZA_m_ParseInt(sMenuItemId);
				// Takes the highest TypeCount among open forms of the target type, meaning the
				// most recent instance, and then writes the number into item "8" and clicks item
				// "1" on that form.
				foreach(Form sboForm in CALLAZA_p_SboApplication.Forms){  
					if (sboForm.TypeEx==sMenuItemId && sboForm.TypeCount>iTypeCount) iTypeCount=sboForm.TypeCount;
				}   
				CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(iFormTypeEx,iTypeCount,"8",sDocNum);
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.Forms.GetFormByTypeAndCount(iFormTypeEx,iTypeCount).Items.Item("1").Click(SAPbouiCOM.BoCellClickType.ct_Regular);
			}
			catch(Exception exc)
			{
				throw exc;
			}
		}
		/// <summary>
		/// Puts the series text directly into the stored statement in place of "callaza_parameter"
		/// and returns the first value of the result, or whatever CALLAZA_m_GetFirstValueFromRecord
		/// gives when there is no row.
		/// </summary>
		public string CALLAZA_m_GetCurrType(string callaza_a_sSeries)
		{
			string sRes="";
			try 
			{
				string sSelect = callaza_i_sSelectCurrType.Replace("callaza_parameter", callaza_a_sSeries);
				sRes = CALLAZA_m_GetFirstValueFromRecord(sSelect);
			}
			catch(Exception exc)
			{
				throw exc;
			}
			return sRes;
		}

		/// <summary>
		/// Dispatches on the method name to the DI SeriesService. Parameter list: [0] document type
		/// code, [1] series number, [2] user number, each read through ToString, with the integers
		/// parsed by CALLAZA_m_ParseInt. The Get calls return a Series or SeriesCollection. The Set
		/// calls and unknown names return null. With callaza_a_bThrow false, errors are swallowed
		/// and null is returned.
		/// </summary>
		public object CALLAZA_m_SeriesObjects(string callaza_a_sMethod, ArrayList callaza_a_alParam, bool callaza_a_bThrow)
		{
			object Result=null;
			try
			{
				CompanyService callaza_l_sboCompService = CALLAZA_p_SboCompany.GetCompanyService();
				//data sluzba
				SeriesService callaza_l_sboSeriesService = 
					(SeriesService)callaza_l_sboCompService.GetBusinessService(ServiceTypes.SeriesService);
				switch(callaza_a_sMethod)
				{
						// Retrieves a series for a document type
					case "GetSeries":
					{
						SeriesParams callaza_l_sboSeriesParams = 
							(SeriesParams)callaza_l_sboSeriesService.GetDataInterface(
							SeriesServiceDataInterfaces.ssdiSeriesParams);
						callaza_l_sboSeriesParams.Series= CALLAZA_m_ParseInt(callaza_a_alParam[0].ToString());
						Series callaza_l_sboSeries = callaza_l_sboSeriesService.GetSeries(callaza_l_sboSeriesParams);
						Result = callaza_l_sboSeries;
						break;
					}
						// Retrieves the default series for a document type
					case "GetDefaultSeries":
					{
						DocumentTypeParams callaza_l_sboDocTypeParams = 
							(DocumentTypeParams)callaza_l_sboSeriesService.GetDataInterface(
							SeriesServiceDataInterfaces.ssdiDocumentTypeParams);
						callaza_l_sboDocTypeParams.Document=callaza_a_alParam[0].ToString();
						// Document subtype "--" is passed to every call that takes a document
						// type.
						callaza_l_sboDocTypeParams.DocumentSubType="--";
						Series callaza_l_sboSeries=callaza_l_sboSeriesService.GetDefaultSeries(callaza_l_sboDocTypeParams);
						Result = callaza_l_sboSeries;
						break;
					}
						// Retrieves all defined series for the specfied document type
					case "GetDocumentSeries":
					{
						SeriesCollection callaza_l_sboSeriesCollection = 
							(SeriesCollection)callaza_l_sboSeriesService.GetDataInterface(
							SeriesServiceDataInterfaces.ssdiSeriesCollection);
						DocumentTypeParams callaza_l_sboDocTypeParams = 
							(DocumentTypeParams)callaza_l_sboSeriesService.GetDataInterface(
							SeriesServiceDataInterfaces.ssdiDocumentTypeParams);
						callaza_l_sboDocTypeParams.Document=callaza_a_alParam[0].ToString();
						callaza_l_sboDocTypeParams.DocumentSubType="--";
						callaza_l_sboSeriesCollection=
							callaza_l_sboSeriesService.GetDocumentSeries(callaza_l_sboDocTypeParams);
						Result = callaza_l_sboSeriesCollection;
						break;
					}
					case "SetDefaultSeriesForCurrentUser":
					{
						DocumentSeriesParams callaza_l_sboDocumentSeriesParams = 
							(DocumentSeriesParams)callaza_l_sboSeriesService.GetDataInterface(
							SeriesServiceDataInterfaces.ssdiDocumentSeriesParams);
						callaza_l_sboDocumentSeriesParams.Document=callaza_a_alParam[0].ToString();
						callaza_l_sboDocumentSeriesParams.DocumentSubType="--";
						callaza_l_sboDocumentSeriesParams.Series=CALLAZA_m_ParseInt(callaza_a_alParam[1].ToString());
						callaza_l_sboSeriesService.SetDefaultSeriesForCurrentUser(
							callaza_l_sboDocumentSeriesParams);
						break;
					}
					case "SetDefaultSeriesForAllUsers":
					{
						DocumentSeriesParams callaza_l_sboDocumentSeriesParams = 
							(DocumentSeriesParams)callaza_l_sboSeriesService.GetDataInterface(
							SeriesServiceDataInterfaces.ssdiDocumentSeriesParams);
						callaza_l_sboDocumentSeriesParams.Document=callaza_a_alParam[0].ToString();
						callaza_l_sboDocumentSeriesParams.DocumentSubType="--";
						callaza_l_sboDocumentSeriesParams.Series=CALLAZA_m_ParseInt(callaza_a_alParam[1].ToString());
						callaza_l_sboSeriesService.SetDefaultSeriesForAllUsers(callaza_l_sboDocumentSeriesParams);
						break;
					}
					case "SetDefaultSeriesForUser":
					{
						DocumentSeriesUserParams callaza_l_sboDocumentSeriesUserParams = 
							(DocumentSeriesUserParams)callaza_l_sboSeriesService.GetDataInterface(
							SeriesServiceDataInterfaces.ssdiDocumentSeriesUserParams);
						callaza_l_sboDocumentSeriesUserParams.Document=callaza_a_alParam[0].ToString();
						callaza_l_sboDocumentSeriesUserParams.DocumentSubType="--";
						callaza_l_sboDocumentSeriesUserParams.Series=CALLAZA_m_ParseInt(callaza_a_alParam[1].ToString());
						callaza_l_sboDocumentSeriesUserParams.User=CALLAZA_m_ParseInt(callaza_a_alParam[2].ToString());
						callaza_l_sboSeriesService.SetDefaultSeriesForUser(callaza_l_sboDocumentSeriesUserParams);
						break;
					}
				}
			}
			catch(Exception callaza_l_exc)
			{
				if (callaza_a_bThrow) throw callaza_l_exc;
			}
			return Result;
		}

		/// <summary>
		/// For each item UID, builds the label id as "CALLAZA_L" plus the UID from its tenth
		/// character on, e.g. "CALLAZA_ENAME" gives "CALLAZA_LNAME". The label caption plus ":"
		/// becomes that item's mandatory error text. UIDs shorter than nine characters, or a
		/// missing label, throw.
		/// </summary>
		public void CALLAZA_m_SetMandatoryItems(Form callaza_a_sboForm, ArrayList callaza_a_alItems)
		{
			// povinny je aj text z popisku
			try
			{
				CALLAZA_Form callaza_l_FrmBP = CALLAZA_m_ConvertSboFormCallazaForm(callaza_a_sboForm);
				for (int i=0; i<callaza_a_alItems.Count; i++) 
				{
					string sItemUid = callaza_a_alItems[i].ToString();
					string sItemID = "CALLAZA_L"+sItemUid.Substring(9);
					StaticText callaza_i_LabelPoloz = 
						(StaticText)callaza_a_sboForm.Items.Item(sItemID).Specific;
					callaza_l_FrmBP.CALLAZA_p_Items[sItemUid].CALLAZA_p_MandatoryErrMsg = 
						callaza_i_LabelPoloz.Caption+":";
				}
			}
			catch(Exception callaza_l_exc)
			{
				throw callaza_l_exc;
			}
		}
		/// <summary>
		/// Looks up the wrapper registered in the add-on forms collection under the form's UniqueID
		/// and casts it to CALLAZA_Form; a value of another type makes the cast throw.
		/// </summary>
		public CALLAZA_Form CALLAZA_m_ConvertSboFormCallazaForm(Form callaza_a_sboForm)
		{
			CALLAZA_Form callaza_l_CallazaForm = null;
			try
			{
				// aktualne okno na manazovanie
				callaza_l_CallazaForm = 
					(CALLAZA_Form)callaza_i_clsAddOn.CALLAZA_p_FormsCollection[callaza_a_sboForm.UniqueID];
			}
			catch(Exception callaza_l_exc)
			{
				throw callaza_l_exc;
			}
			return callaza_l_CallazaForm;
		}
		/// <summary>
		/// Writes the first row of the table into the form's user data sources, matching each
		/// column to a data source of the same name. A null table does nothing, and a table with
		/// columns but no rows throws on Rows[0].
		/// </summary>
		public void CALLAZA_m_SetItemsUserDataSources(Form callaza_a_sboForm, System.Data.DataTable callaza_a_dtValuesUDS)
		{
			try
			{
				if (callaza_a_dtValuesUDS!=null)
				{
					// kolekcia UDS formulara
					SAPbouiCOM.UserDataSources callaza_l_uds_UserDataSources = callaza_a_sboForm.DataSources.UserDataSources;
					UserDataSource callaza_l_uds;
					foreach(DataColumn callaza_l_Col in callaza_a_dtValuesUDS.Columns)
					{
						callaza_l_uds = callaza_l_uds_UserDataSources.Item(callaza_l_Col.ColumnName);

						// ValueEx is set from ToString of the cell, so DBNull becomes an empty
						// string and numbers use the current culture format.
						callaza_l_uds.ValueEx = callaza_a_dtValuesUDS.Rows[0][callaza_l_Col].ToString();
					}
				}
			}
			catch(Exception callaza_l_exc)
			{
				throw callaza_l_exc;
			}
		}

		// vrati popis tabulky
		public string CALLAZA_m_GetTableDescr(string callaza_a_sTableName)
		{
			string sRes="";
			try 
			{
				string sSelect = callaza_i_sSelectTableDescr.Replace("callaza_parameter", callaza_a_sTableName);
				sRes = CALLAZA_m_GetFirstValueFromRecord(sSelect);
				if (sRes == "") sRes = callaza_a_sTableName;
				else sRes = sRes.Replace(CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace.Replace("_", CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + "_"),"");
			}
			catch
			{
				sRes = callaza_a_sTableName;
			}
			return sRes;
		}
		#endregion
		#region privatne procedury
		#endregion
	}
}

/*
 * Holds the outcome of a record operation, and a new instance means success, with IsError false
 * and an empty code and message. ErrorDescription joins the code and message, so code "CALLAZA"
 * and message "x" give "ERROR {CALLAZA}: x".
 */
namespace CALLAZA.Base.Record
{
	public class CALLAZA_RecordResult
	{
		private bool							callaza_i_bIsError;
		private string							callaza_i_sErrorCode		= "";
		private string							callaza_i_sErrorMsg			= "";

		public CALLAZA_RecordResult()
		{
			
		
		}


		public bool CALLAZA_p_IsError
		{
			get 
			{
				return callaza_i_bIsError;
			}
			set 
			{
				callaza_i_bIsError = value;
			}
		}


		public string CALLAZA_p_ErrorCode
		{
			get 
			{
				return callaza_i_sErrorCode;
			}
			set 
			{
				callaza_i_sErrorCode = value;
			}
		}


		public string CALLAZA_p_ErrorMsg
		{
			get
			{
				return callaza_i_sErrorMsg;
			}
			set 
			{
				callaza_i_sErrorMsg = value;
			}
		}


		public string CALLAZA_p_ErrorDescription
		{
			get 
			{
				string 								sTemp;

				sTemp = "ERROR {" 
						+ callaza_i_sErrorCode 
						+ "}: " 
						+ callaza_i_sErrorMsg;

				return sTemp;
			}
		}


	}	// CALLAZA_RecordResult
}	// CALLAZA.Base.Record

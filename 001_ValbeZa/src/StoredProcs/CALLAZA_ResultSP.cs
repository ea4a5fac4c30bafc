/*
 * Holds the outcome of one stored-procedure run: the returned table, plus error flags and texts
 * that the runner fills in and callers read. The defaults describe a failed result with no rows
 * until the runner clears them.
 */
using System.Data;

namespace CALLAZA.Base.StoredProcs
{
    public class CALLAZA_ResultSP
    {
        private DataTable callaza_i_dtResult;

        private string callaza_i_sSboReturnCode = "";
        /// <summary>
        /// Starts true, so a result that no code marks as a success reads as failed.
        /// </summary>
        private bool   callaza_i_bIsError       = true;
        private string callaza_i_sErrorCode     = "";
        private string callaza_i_sErrorMsg      = "";
        private string callaza_i_sErrorDescription = "";
        /// <summary>
        /// Stays true unless the runner saw at least one row in the returned table.
        /// </summary>
        private bool callaza_i_bResultTableNullRows = true;

        #region " Constructors"

        public CALLAZA_ResultSP()
        {
        
        }

        #endregion

        #region " Properties"

        public bool CALLAZA_p_IsError
        {
            set{ this.callaza_i_bIsError   = value; }
            get{ return this.callaza_i_bIsError; }
        }
        public string CALLAZA_p_ErrorCode
        {
            set{ this.callaza_i_sErrorCode = value; }
            get{ return this.callaza_i_sErrorCode; }
        }
        public string CALLAZA_p_SboReturnCode
        {
            set{ this.callaza_i_sSboReturnCode = value; }
            get{ return this.callaza_i_sSboReturnCode; }
        }
        public string CALLAZA_p_ErrorMsg
        {
            set{ this.callaza_i_sErrorMsg = value; }
            get{ return this.callaza_i_sErrorMsg; }
        }
        public DataTable CALLAZA_p_ResultTable
        {
            set{ this.callaza_i_dtResult   = value; }
            get{ return this.callaza_i_dtResult; }
        }
        public bool CALLAZA_p_IsResultTableNullRows
        {
            set{ this.callaza_i_bResultTableNullRows  = value; }
            get{ return this.callaza_i_bResultTableNullRows; }
        }
        public string CALLAZA_p_ErrorDescription
        {
            get
            {
                // Rebuilt on every read from the current code and message, with no setter. For
                // example, code 5 and message Out of stock give "ERROR {5}: Out of stock".
                this.callaza_i_sErrorDescription = "ERROR {" + this.callaza_i_sErrorCode + "}: " + this.callaza_i_sErrorMsg;
                return this.callaza_i_sErrorDescription;
            }
        }

        #endregion
    }
}

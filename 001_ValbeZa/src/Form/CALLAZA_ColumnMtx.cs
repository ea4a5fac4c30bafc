using System;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// One column of an SBO:Matrix. Its value is the value of the UserDataSource bound to the column, that is
    /// the value of the row last loaded with GetLineData (and written back with SetLineData / AddRow).
    /// </summary>
    public class CALLAZA_ColumnMtx
    {
        #region MEMBERS

        private CALLAZA_ColumnsMtx callaza_i_clsColumnsMtx;
        private CALLAZA_MappingMtx callaza_i_clsMappingMtx;
        private string callaza_i_sColumnUID = "";
        private string callaza_i_sMandatoryErrMsg = "";
        private bool callaza_i_bValueChanged;
        private SAPbouiCOM.Column callaza_i_sboColumn;
        private SAPbouiCOM.UserDataSource callaza_i_sboUserDataSource;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Constructor that initialize the CALLAZA_ColumnMtx object.
        /// </summary>
        /// <param name="callaza_a_sColumnUID">String that identify the SBO:Column statically.</param>
        /// <param name="callaza_a_clsColumnsMtx">CALLAZA_ColumnsMtx object that contains the current object.</param>
        public CALLAZA_ColumnMtx(string callaza_a_sColumnUID, CALLAZA_ColumnsMtx callaza_a_clsColumnsMtx)
        {
            callaza_i_sColumnUID = callaza_a_sColumnUID;
            callaza_i_clsColumnsMtx = callaza_a_clsColumnsMtx;
            callaza_i_clsMappingMtx = new CALLAZA_MappingMtx(this);
        }

        #endregion

        #region PROPERTIES

        public string CALLAZA_p_ColumnUID
        {
            get { return callaza_i_sColumnUID; }
        }

        /// <summary>
        /// Alias of the data the column shows: the UID of its UserDataSource (the column name in the SELECTs
        /// that fill the matrix), or the alias it is bound to.
        /// </summary>
        public string CALLAZA_p_ColumnAlias
        {
            get
            {
                if (callaza_i_sboUserDataSource != null)
                {
                    return callaza_i_sboUserDataSource.UID;
                }
                if (callaza_i_sboColumn != null && callaza_i_sboColumn.DataBind.DataBound)
                {
                    return callaza_i_sboColumn.DataBind.Alias;
                }
                return "";
            }
        }

        public SAPbouiCOM.Column CALLAZA_p_SboColumn
        {
            get { return callaza_i_sboColumn; }
            set { callaza_i_sboColumn = value; }
        }

        public SAPbouiCOM.UserDataSource CALLAZA_p_SboUserDataSource
        {
            get { return callaza_i_sboUserDataSource; }
            set { callaza_i_sboUserDataSource = value; }
        }

        /// <summary>
        /// Value of the column in the current row as the user sees it (UserDataSource.Value).
        /// </summary>
        public string CALLAZA_p_Value
        {
            get { return callaza_i_sboUserDataSource == null ? "" : callaza_i_sboUserDataSource.Value; }
            set
            {
                if (callaza_i_sboUserDataSource != null)
                {
                    callaza_i_sboUserDataSource.Value = value;
                }
            }
        }

        /// <summary>
        /// Value of the column in the current row in the culture-invariant form (UserDataSource.ValueEx).
        /// </summary>
        public string CALLAZA_p_ValueConverted
        {
            get { return callaza_i_sboUserDataSource == null ? "" : callaza_i_sboUserDataSource.ValueEx; }
            set
            {
                if (callaza_i_sboUserDataSource != null)
                {
                    callaza_i_sboUserDataSource.ValueEx = value;
                }
            }
        }

        public bool CALLAZA_p_ValueChanged
        {
            get { return callaza_i_bValueChanged; }
            set { callaza_i_bValueChanged = value; }
        }

        /// <summary>
        /// A column is mandatory when it has a message for the empty cell (msgmandatory in _ds.xml).
        /// </summary>
        public bool CALLAZA_p_Mandatory
        {
            get { return callaza_i_sMandatoryErrMsg != ""; }
        }

        public string CALLAZA_p_MandatoryErrMsg
        {
            get { return callaza_i_sMandatoryErrMsg; }
            set { callaza_i_sMandatoryErrMsg = value == null ? "" : value; }
        }

        /// <summary>
        /// Tables and fields the value of the column is saved to.
        /// </summary>
        public CALLAZA_MappingMtx CALLAZA_p_MappingMtx
        {
            get { return callaza_i_clsMappingMtx; }
        }

        #endregion
    }
}

using System;
using SAPbouiCOM;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// One item of an SBO:Form: its SBO:Item, its control, the UserDataSource bound to it (from the form's
    /// _ds.xml) and the data the form needs to save it (mapping, key, mandatory test).
    /// </summary>
    public class CALLAZA_Item
    {
        #region MEMBERS

        private CALLAZA_Items callaza_i_clsItems;
        private CALLAZA_Mapping callaza_i_clsMapping;
        private string callaza_i_sItemUID = "";
        private string callaza_i_sKeyIdentifier = "";
        private string callaza_i_sForeignKeyIndex = "";
        private string callaza_i_sMandatoryErrMsg = "";
        private bool callaza_i_bMandatory;
        private bool callaza_i_bValueChanged;
        private SAPbouiCOM.Item callaza_i_sboItem;
        private SAPbouiCOM.BoFormItemTypes callaza_i_sboBoFormItemTypes;
        private object callaza_i_oSpecific;
        private SAPbouiCOM.UserDataSource callaza_i_sboUserDataSource;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Constructor that initialize the CALLAZA_Item object.
        /// </summary>
        /// <param name="callaza_a_sItemUID">String that identify the SBO:Item statically.</param>
        /// <param name="callaza_a_clsItems">CALLAZA_Items object that contains the current object.</param>
        public CALLAZA_Item(string callaza_a_sItemUID, CALLAZA_Items callaza_a_clsItems)
        {
            callaza_i_sItemUID = callaza_a_sItemUID;
            callaza_i_clsItems = callaza_a_clsItems;
            callaza_i_clsMapping = new CALLAZA_Mapping(this);
        }

        #endregion

        #region PROPERTIES

        public string CALLAZA_p_ItemUID
        {
            get { return callaza_i_sItemUID; }
        }

        public SAPbouiCOM.Item CALLAZA_p_SboItem
        {
            get { return callaza_i_sboItem; }
            set
            {
                callaza_i_sboItem = value;
                callaza_i_sboBoFormItemTypes = callaza_i_sboItem.Type;
                callaza_i_oSpecific = callaza_i_sboItem.Specific;
            }
        }

        public SAPbouiCOM.BoFormItemTypes CALLAZA_p_SboBoFormItemTypes
        {
            get { return callaza_i_sboBoFormItemTypes; }
        }

        public SAPbouiCOM.EditText CALLAZA_p_SboEditText
        {
            get { return callaza_i_oSpecific as SAPbouiCOM.EditText; }
        }

        public SAPbouiCOM.EditText CALLAZA_p_SboExtEditText
        {
            get { return callaza_i_oSpecific as SAPbouiCOM.EditText; }
        }

        public SAPbouiCOM.ComboBox CALLAZA_p_SboComboBox
        {
            get { return callaza_i_oSpecific as SAPbouiCOM.ComboBox; }
        }

        public SAPbouiCOM.CheckBox CALLAZA_p_SboCheckBox
        {
            get { return callaza_i_oSpecific as SAPbouiCOM.CheckBox; }
        }

        public SAPbouiCOM.OptionBtn CALLAZA_p_SboOptionButton
        {
            get { return callaza_i_oSpecific as SAPbouiCOM.OptionBtn; }
        }

        public SAPbouiCOM.StaticText CALLAZA_p_SboStaticText
        {
            get { return callaza_i_oSpecific as SAPbouiCOM.StaticText; }
        }

        public SAPbouiCOM.Folder CALLAZA_p_SboFolder
        {
            get { return callaza_i_oSpecific as SAPbouiCOM.Folder; }
        }

        /// <summary>
        /// UserDataSource bound to the item (set by the CALLAZA_FormDataSourceGenerator).
        /// </summary>
        public SAPbouiCOM.UserDataSource CALLAZA_p_SboUserDataSource
        {
            get { return callaza_i_sboUserDataSource; }
            set { callaza_i_sboUserDataSource = value; }
        }

        /// <summary>
        /// Value of the item as the user sees it (UserDataSource.Value, or the control's value when unbound).
        /// </summary>
        public string CALLAZA_p_Value
        {
            get
            {
                if (callaza_i_sboUserDataSource != null)
                {
                    return callaza_i_sboUserDataSource.Value;
                }
                return CALLAZA_m_GetControlValue();
            }
            set
            {
                if (callaza_i_sboUserDataSource != null)
                {
                    callaza_i_sboUserDataSource.Value = value;
                }
                else
                {
                    CALLAZA_m_SetControlValue(value);
                }
            }
        }

        /// <summary>
        /// Value of the item in the culture-invariant form the database uses (UserDataSource.ValueEx: dates
        /// yyyyMMdd, numbers with a dot), or the control's value when unbound.
        /// </summary>
        public string CALLAZA_p_ValueConverted
        {
            get
            {
                if (callaza_i_sboUserDataSource != null)
                {
                    return callaza_i_sboUserDataSource.ValueEx;
                }
                return CALLAZA_m_GetControlValue();
            }
            set
            {
                if (callaza_i_sboUserDataSource != null)
                {
                    callaza_i_sboUserDataSource.ValueEx = value;
                }
                else
                {
                    CALLAZA_m_SetControlValue(value);
                }
            }
        }

        public bool CALLAZA_p_ValueChanged
        {
            get { return callaza_i_bValueChanged; }
            set { callaza_i_bValueChanged = value; }
        }

        public bool CALLAZA_p_Mandatory
        {
            get { return callaza_i_bMandatory; }
            set { callaza_i_bMandatory = value; }
        }

        /// <summary>
        /// Message shown when the mandatory item is empty; a message makes the item mandatory.
        /// </summary>
        public string CALLAZA_p_MandatoryErrMsg
        {
            get { return callaza_i_sMandatoryErrMsg; }
            set
            {
                callaza_i_sMandatoryErrMsg = value == null ? "" : value;
                callaza_i_bMandatory = callaza_i_sMandatoryErrMsg != "";
            }
        }

        /// <summary>
        /// Key attribute from _ds.xml: "PK" marks the item that holds the primary key (Code) of the record.
        /// </summary>
        public string CALLAZA_p_KeyIdentifier
        {
            get { return callaza_i_sKeyIdentifier; }
            set { callaza_i_sKeyIdentifier = value == null ? "" : value; }
        }

        public string CALLAZA_p_ForeignKeyIndex
        {
            get { return callaza_i_sForeignKeyIndex; }
            set { callaza_i_sForeignKeyIndex = value == null ? "" : value; }
        }

        /// <summary>
        /// Tables and fields the value of the item is saved to.
        /// </summary>
        public CALLAZA_Mapping CALLAZA_p_Mapping
        {
            get { return callaza_i_clsMapping; }
        }

        #endregion

        #region METHODS

        public void CALLAZA_m_Click()
        {
            callaza_i_sboItem.Click(BoCellClickType.ct_Regular);
        }

        private string CALLAZA_m_GetControlValue()
        {
            string callaza_l_sValue = "";

            try
            {
                switch (callaza_i_sboBoFormItemTypes)
                {
                    case BoFormItemTypes.it_EDIT:
                    case BoFormItemTypes.it_EXTEDIT:
                        callaza_l_sValue = CALLAZA_p_SboEditText.Value;
                        break;
                    case BoFormItemTypes.it_COMBO_BOX:
                        callaza_l_sValue = CALLAZA_p_SboComboBox.Selected == null ? "" : CALLAZA_p_SboComboBox.Selected.Value;
                        break;
                    case BoFormItemTypes.it_CHECK_BOX:
                        callaza_l_sValue = CALLAZA_p_SboCheckBox.Checked ? CALLAZA_p_SboCheckBox.ValOn : CALLAZA_p_SboCheckBox.ValOff;
                        break;
                    case BoFormItemTypes.it_OPTION_BUTTON:
                        callaza_l_sValue = CALLAZA_p_SboOptionButton.Selected ? CALLAZA_p_SboOptionButton.ValOn : CALLAZA_p_SboOptionButton.ValOff;
                        break;
                    case BoFormItemTypes.it_STATIC:
                        callaza_l_sValue = CALLAZA_p_SboStaticText.Caption;
                        break;
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Item :: {" + callaza_i_sItemUID + "} " + exc.Message);
            }

            return callaza_l_sValue == null ? "" : callaza_l_sValue;
        }

        private void CALLAZA_m_SetControlValue(string callaza_a_sValue)
        {
            string callaza_l_sValue = callaza_a_sValue == null ? "" : callaza_a_sValue;

            try
            {
                // Labels, buttons, folders ... keep their captions (forms clear every item in a loop);
                // items bound to the form's DB data sources hold the record SAP keeps
                switch (callaza_i_sboBoFormItemTypes)
                {
                    case BoFormItemTypes.it_EDIT:
                    case BoFormItemTypes.it_EXTEDIT:
                        if (CALLAZA_p_SboEditText.DataBind.TableName == "")
                        {
                            CALLAZA_p_SboEditText.Value = callaza_l_sValue;
                        }
                        break;
                    case BoFormItemTypes.it_COMBO_BOX:
                        if (callaza_l_sValue != "")
                        {
                            CALLAZA_p_SboComboBox.Select(callaza_l_sValue, BoSearchKey.psk_ByValue);
                        }
                        break;
                    case BoFormItemTypes.it_CHECK_BOX:
                        CALLAZA_p_SboCheckBox.Checked = callaza_l_sValue == CALLAZA_p_SboCheckBox.ValOn;
                        break;
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Item :: {" + callaza_i_sItemUID + "} " + exc.Message);
            }
        }

        #endregion
    }
}

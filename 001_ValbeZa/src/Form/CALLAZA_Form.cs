using System;
using System.Collections;
using System.IO;
using System.Xml;
using SAPbouiCOM;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.FormDataSourceGenerator;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// Base class of every add-on form: loads the form's .srf into SAP, keeps its items and matrices, binds them
    /// to their data sources (the form's _ds.xml), routes SAP's events of the form to the virtual hooks, and
    /// offers the helpers the forms share (form modes, toolbar, valid values, choose-from-lists, context menus).
    /// </summary>
    public partial class CALLAZA_Form
    {
        #region MEMBERS

        private CALLAZA_AddOn callaza_i_clsAddOn;
        private string callaza_i_sFormName = "";
        private string callaza_i_sFormUID = "";
        private object callaza_i_oParentObject;
        private static CALLAZA_Form callaza_i_clsCallerForm;
        private CALLAZA_Form callaza_i_clsModalForm;
        private bool callaza_i_bModal;
        private SAPbouiCOM.Form callaza_i_sboForm;
        private CALLAZA_Items callaza_i_clsItems;
        private CALLAZA_Matrixes callaza_i_clsMatrixes;
        private CALLAZA_Item callaza_i_clsFocusedItem;
        private CALLAZA_FormDataProcess callaza_i_clsFormDataProcess;
        private CALLAZA_FormDataSupply callaza_i_clsFormDataSupply;
        private CALLAZA_AdditiveValues callaza_i_clsAdditiveValues;
        private ArrayList callaza_i_alContextMenus = new ArrayList();

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Constructor of the form; the SAP form is created later by CALLAZA_m_AssignSboForm.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Add-on the form belongs to.</param>
        /// <param name="callaza_a_sFormName">Name of the form (the name of its .srf, _ds.xml and SqlSource files).</param>
        /// <param name="callaza_a_ParentObject">Object that opened the form (a form, a menu, the add-on).</param>
        public CALLAZA_Form(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sFormName = callaza_a_sFormName;
            callaza_i_sFormUID = callaza_a_sFormName;
            callaza_i_oParentObject = callaza_a_ParentObject;

            callaza_i_clsItems = new CALLAZA_Items(this);
            callaza_i_clsMatrixes = new CALLAZA_Matrixes(this);
            callaza_i_clsFormDataProcess = new CALLAZA_FormDataProcess(this);
            callaza_i_clsFormDataSupply = new CALLAZA_FormDataSupply(this);
            callaza_i_clsAdditiveValues = new CALLAZA_AdditiveValues();
        }

        #endregion

        #region PROPERTIES

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA.Base.Bussiness.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        public SAPbouiCOM.Application CALLAZA_p_SboApplication
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_SboApplication; }
        }

        public SAPbobsCOM.Company CALLAZA_p_SboCompany
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_SboCompany; }
        }

        /// <summary>
        /// The SAP form (null until CALLAZA_m_AssignSboForm; always null for CALLAZA_SAPFORM).
        /// </summary>
        public SAPbouiCOM.Form CALLAZA_p_SboForm
        {
            get { return callaza_i_sboForm; }
        }

        public string CALLAZA_p_FormName
        {
            get { return callaza_i_sFormName; }
        }

        /// <summary>
        /// Unique ID of the SAP form (the form name until the form is loaded).
        /// </summary>
        public string CALLAZA_p_FormUID
        {
            get { return callaza_i_sFormUID; }
        }

        public object CALLAZA_p_ParentObject
        {
            get { return callaza_i_oParentObject; }
        }

        public CALLAZA_Form CALLAZA_p_CallerForm
        {
            get { return callaza_i_clsCallerForm; }
            set { callaza_i_clsCallerForm = value; }
        }

        public CALLAZA_Items CALLAZA_p_Items
        {
            get { return callaza_i_clsItems; }
        }

        public CALLAZA_Items CALLAZA_p_ItemsChanged
        {
            get { return callaza_i_clsItems.CALLAZA_p_ItemsChanged; }
        }

        public CALLAZA_Matrixes CALLAZA_p_Matrixes
        {
            get { return callaza_i_clsMatrixes; }
        }

        /// <summary>
        /// The item that holds the primary key of the form's record (key="PK" in the _ds.xml), or null.
        /// </summary>
        public CALLAZA_Item CALLAZA_p_PrimaryKeyItem
        {
            get
            {
                foreach (CALLAZA_Item callaza_l_clsItem in callaza_i_clsItems)
                {
                    if (callaza_l_clsItem.CALLAZA_p_KeyIdentifier.ToUpper() == "PK")
                    {
                        return callaza_l_clsItem;
                    }
                }
                return null;
            }
        }

        public CALLAZA_Item CALLAZA_p_FocusedItem
        {
            get { return callaza_i_clsFocusedItem; }
            set { callaza_i_clsFocusedItem = value; }
        }

        public CALLAZA_FormDataProcess CALLAZA_p_FormDataProcess
        {
            get { return callaza_i_clsFormDataProcess; }
        }

        public CALLAZA_FormDataSupply CALLAZA_p_FormDataSupply
        {
            get { return callaza_i_clsFormDataSupply; }
        }

        public CALLAZA_AdditiveValues CALLAZA_p_AdditiveValues
        {
            get { return callaza_i_clsAdditiveValues; }
        }

        /// <summary>
        /// The form's .srf file in the forms folder.
        /// </summary>
        private string CALLAZA_p_FormFileName
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_FormsDirectoryPath + callaza_i_sFormName + callaza_i_clsAddOn.CALLAZA_p_FormSrfExtension; }
        }

        /// <summary>
        /// The form's _ds.xml file (its data sources) in the forms folder.
        /// </summary>
        public string CALLAZA_p_FormFileNameDS
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_FormsDirectoryPath + callaza_i_sFormName + callaza_i_clsAddOn.CALLAZA_p_FormDataSourceExtension; }
        }

        /// <summary>
        /// The form's SELECTs (SqlSource folder, read with CALLAZA_Bussiness.CALLAZA_m_GetSelectFromXml).
        /// </summary>
        public string CALLAZA_p_SqlSourceFileName
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_SqlSourceDirectoryPath + callaza_i_sFormName + callaza_i_clsAddOn.CALLAZA_p_SqlSourceExtension; }
        }

        #endregion

        #region LOADING

        /// <summary>
        /// Creates the SAP form from the form's .srf, registers the form in the add-on's forms collection, fills
        /// the items and matrices, generates the data sources from the _ds.xml (when the form has one) and calls
        /// CALLAZA_m_FormLoadEvent.
        /// </summary>
        public void CALLAZA_m_AssignSboForm()
        {
            try
            {
                string callaza_l_sFormSrf = File.ReadAllText(CALLAZA_p_FormFileName);
                callaza_l_sFormSrf = callaza_i_clsAddOn.CALLAZA_m_AssignSboFormEvents(callaza_l_sFormSrf);
                callaza_l_sFormSrf = CALLAZA_m_SetUniqueFormUID(callaza_l_sFormSrf);

                CALLAZA_p_SboApplication.LoadBatchActions(ref callaza_l_sFormSrf);
                callaza_i_sboForm = CALLAZA_p_SboApplication.Forms.Item(callaza_i_sFormUID);
                callaza_i_clsAddOn.CALLAZA_p_FormsCollection[callaza_i_sFormUID] = this;

                CALLAZA_m_FillItems();

                if (File.Exists(CALLAZA_p_FormFileNameDS))
                {
                    new CALLAZA_FormDataSourceGenerator(this).CALLAZA_m_GenerateFormDataSources();
                }

                CALLAZA_m_FormLoadEvent();
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Form :: {" + callaza_i_sFormName + "} " + exc.Message);
            }
        }

        /// <summary>
        /// The form's UID from the .srf; when a form with that UID is open already, a free UID is made from it.
        /// </summary>
        private string CALLAZA_m_SetUniqueFormUID(string callaza_a_sFormSrf)
        {
            XmlDocument callaza_l_clsDocument = new XmlDocument();
            callaza_l_clsDocument.LoadXml(callaza_a_sFormSrf);
            XmlElement callaza_l_clsForm = (XmlElement)callaza_l_clsDocument.GetElementsByTagName("form")[0];

            string callaza_l_sUID = callaza_l_clsForm.GetAttribute("uid");
            if (callaza_l_sUID == "")
            {
                callaza_l_sUID = callaza_i_sFormName;
            }

            string callaza_l_sFreeUID = callaza_l_sUID;
            for (int callaza_l_i = 2; CALLAZA_m_IsFormOpen(callaza_l_sFreeUID); callaza_l_i++)
            {
                callaza_l_sFreeUID = callaza_l_sUID + "_" + callaza_l_i.ToString();
            }
            callaza_i_sFormUID = callaza_l_sFreeUID;

            if (callaza_l_sFreeUID == callaza_l_clsForm.GetAttribute("uid"))
            {
                return callaza_a_sFormSrf;
            }

            callaza_l_clsForm.SetAttribute("uid", callaza_l_sFreeUID);
            return callaza_l_clsDocument.OuterXml;
        }

        private bool CALLAZA_m_IsFormOpen(string callaza_a_sFormUID)
        {
            foreach (SAPbouiCOM.Form callaza_l_sboForm in CALLAZA_p_SboApplication.Forms)
            {
                if (callaza_l_sboForm.UniqueID == callaza_a_sFormUID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One CALLAZA_Item for each item of the SAP form, one CALLAZA_Matrix (with its columns) for each matrix.
        /// Items and columns the .srf binds to a UserDataSource get it at once.
        /// </summary>
        private void CALLAZA_m_FillItems()
        {
            SAPbouiCOM.Items callaza_l_sboItems = callaza_i_sboForm.Items;

            for (int callaza_l_i = 0; callaza_l_i < callaza_l_sboItems.Count; callaza_l_i++)
            {
                SAPbouiCOM.Item callaza_l_sboItem = callaza_l_sboItems.Item(callaza_l_i);

                if (callaza_l_sboItem.Type == BoFormItemTypes.it_MATRIX)
                {
                    CALLAZA_Matrix callaza_l_clsMatrix = callaza_i_clsMatrixes.CALLAZA_m_Add(callaza_l_sboItem.UniqueID);
                    callaza_l_clsMatrix.CALLAZA_p_SboItem = callaza_l_sboItem;

                    SAPbouiCOM.Columns callaza_l_sboColumns = callaza_l_clsMatrix.CALLAZA_p_SboMatrix.Columns;
                    for (int callaza_l_j = 0; callaza_l_j < callaza_l_sboColumns.Count; callaza_l_j++)
                    {
                        SAPbouiCOM.Column callaza_l_sboColumn = callaza_l_sboColumns.Item(callaza_l_j);
                        CALLAZA_ColumnMtx callaza_l_clsColumn = callaza_l_clsMatrix.CALLAZA_p_ColumnsMtx.CALLAZA_m_Add(callaza_l_sboColumn.UniqueID);
                        callaza_l_clsColumn.CALLAZA_p_SboColumn = callaza_l_sboColumn;
                        callaza_l_clsColumn.CALLAZA_p_SboUserDataSource = CALLAZA_m_GetBoundUserDataSource(callaza_l_sboColumn.DataBind);
                    }
                }
                else
                {
                    CALLAZA_Item callaza_l_clsItem = callaza_i_clsItems.CALLAZA_m_Add(callaza_l_sboItem.UniqueID);
                    callaza_l_clsItem.CALLAZA_p_SboItem = callaza_l_sboItem;
                    callaza_l_clsItem.CALLAZA_p_SboUserDataSource = CALLAZA_m_GetBoundUserDataSource(CALLAZA_m_GetDataBind(callaza_l_clsItem));
                }
            }
        }

        private SAPbouiCOM.DataBind CALLAZA_m_GetDataBind(CALLAZA_Item callaza_a_clsItem)
        {
            switch (callaza_a_clsItem.CALLAZA_p_SboBoFormItemTypes)
            {
                case BoFormItemTypes.it_EDIT:
                case BoFormItemTypes.it_EXTEDIT:
                    return callaza_a_clsItem.CALLAZA_p_SboEditText.DataBind;
                case BoFormItemTypes.it_COMBO_BOX:
                    return callaza_a_clsItem.CALLAZA_p_SboComboBox.DataBind;
                case BoFormItemTypes.it_CHECK_BOX:
                    return callaza_a_clsItem.CALLAZA_p_SboCheckBox.DataBind;
                case BoFormItemTypes.it_OPTION_BUTTON:
                    return callaza_a_clsItem.CALLAZA_p_SboOptionButton.DataBind;
                case BoFormItemTypes.it_FOLDER:
                    return callaza_a_clsItem.CALLAZA_p_SboFolder.DataBind;
                default:
                    return null;
            }
        }

        private SAPbouiCOM.UserDataSource CALLAZA_m_GetBoundUserDataSource(SAPbouiCOM.DataBind callaza_a_sboDataBind)
        {
            if (callaza_a_sboDataBind != null && callaza_a_sboDataBind.DataBound && callaza_a_sboDataBind.TableName == "")
            {
                return callaza_i_sboForm.DataSources.UserDataSources.Item(callaza_a_sboDataBind.Alias);
            }
            return null;
        }

        /// <summary>
        /// End of the form's loading (or of a long action): the form is shown, and the loading forms
        /// (CALLAZA_LOAD) it opened are closed.
        /// </summary>
        public void CALLAZA_m_LoadingEnd()
        {
            try
            {
                ArrayList callaza_l_alLoadingForms = new ArrayList();
                foreach (object callaza_l_oForm in callaza_i_clsAddOn.CALLAZA_p_FormsCollection.Values)
                {
                    CALLAZA_LOAD callaza_l_clsLoad = callaza_l_oForm as CALLAZA_LOAD;
                    if (callaza_l_clsLoad != null && callaza_l_clsLoad != this && callaza_l_clsLoad.CALLAZA_p_ParentObject == this)
                    {
                        callaza_l_alLoadingForms.Add(callaza_l_clsLoad);
                    }
                }
                foreach (CALLAZA_LOAD callaza_l_clsLoad in callaza_l_alLoadingForms)
                {
                    callaza_i_clsAddOn.CALLAZA_p_FormsCollection.Remove(callaza_l_clsLoad.CALLAZA_p_FormUID);
                    callaza_l_clsLoad.CALLAZA_p_SboForm.Close();
                }

                if (callaza_i_sboForm != null && callaza_i_sboForm.Visible == false)
                {
                    callaza_i_sboForm.Visible = true;
                }
            }
            catch (Exception exc)
            {
                CALLAZA_m_ShowError("CALLAZA_m_LoadingEnd", exc);
            }
        }

        #endregion

        #region MODAL

        /// <summary>
        /// Makes the form modal to the form that opened it: that form takes no events while this one is open.
        /// </summary>
        public void CALLAZA_m_ModalSet()
        {
            CALLAZA_Form callaza_l_clsParent = callaza_i_oParentObject as CALLAZA_Form;

            callaza_i_bModal = true;
            if (callaza_l_clsParent != null)
            {
                callaza_l_clsParent.callaza_i_clsModalForm = this;
            }
        }

        /// <summary>
        /// Called for every event of the form: true (the event is swallowed) while a modal form it opened is open;
        /// that form is brought to the front.
        /// </summary>
        public bool CALLAZA_m_ModalEvent(ref SAPbouiCOM.ItemEvent pVal)
        {
            if (callaza_i_clsModalForm == null)
            {
                return false;
            }

            if (!CALLAZA_m_IsFormOpen(callaza_i_clsModalForm.CALLAZA_p_FormUID))
            {
                callaza_i_clsModalForm = null;
                return false;
            }

            if (pVal.EventType == BoEventTypes.et_FORM_ACTIVATE || pVal.EventType == BoEventTypes.et_CLICK)
            {
                try
                {
                    callaza_i_clsModalForm.CALLAZA_p_SboForm.Select();
                }
                catch { }
            }

            return true;
        }

        /// <summary>
        /// Called when the form closes: a modal form releases the form that opened it.
        /// </summary>
        public void CALLAZA_m_ModalClose()
        {
            CALLAZA_Form callaza_l_clsParent = callaza_i_oParentObject as CALLAZA_Form;

            if (callaza_i_bModal && callaza_l_clsParent != null && callaza_l_clsParent.callaza_i_clsModalForm == this)
            {
                callaza_l_clsParent.callaza_i_clsModalForm = null;
            }
            callaza_i_bModal = false;
        }

        #endregion

        #region FORM MODE AND TOOLBAR

        /// <summary>
        /// Enables or disables the toolbar's Find, Add, Next, Previous, First and Last record for the form.
        /// </summary>
        public void CALLAZA_m_SwitchToolBarIcons(bool callaza_a_bFind, bool callaza_a_bAdd, bool callaza_a_bNext, bool callaza_a_bPrevious, bool callaza_a_bFirst, bool callaza_a_bLast)
        {
            callaza_i_sboForm.EnableMenu("1281", callaza_a_bFind);
            callaza_i_sboForm.EnableMenu("1282", callaza_a_bAdd);
            callaza_i_sboForm.EnableMenu("1288", callaza_a_bNext);
            callaza_i_sboForm.EnableMenu("1289", callaza_a_bPrevious);
            callaza_i_sboForm.EnableMenu("1290", callaza_a_bFirst);
            callaza_i_sboForm.EnableMenu("1291", callaza_a_bLast);
        }

        public void CALLAZA_m_ModeOk()
        {
            callaza_i_sboForm.Mode = BoFormMode.fm_OK_MODE;
        }

        public void CALLAZA_m_ModeUpdate()
        {
            callaza_i_sboForm.Mode = BoFormMode.fm_UPDATE_MODE;
        }

        public void CALLAZA_m_ModeAdd()
        {
            callaza_i_sboForm.Mode = BoFormMode.fm_ADD_MODE;
        }

        public void CALLAZA_m_ModeFind()
        {
            callaza_i_sboForm.Mode = BoFormMode.fm_FIND_MODE;
        }

        #endregion

        #region PARSING

        public int CALLAZA_m_ParseInt(string callaza_a_sValue)
        {
            return callaza_i_clsAddOn.CALLAZA_m_ParseInt(callaza_a_sValue);
        }

        public decimal CALLAZA_m_ParseDecimal(string callaza_a_sValue)
        {
            return callaza_i_clsAddOn.CALLAZA_m_ParseDecimal(callaza_a_sValue);
        }

        public double CALLAZA_m_ParseDouble(string callaza_a_sValue)
        {
            return callaza_i_clsAddOn.CALLAZA_m_ParseDouble(callaza_a_sValue);
        }

        #endregion

        #region ENABLING ITEMS

        public void CALLAZA_m_SwitchItemsEnable(ArrayList callaza_a_alItemUIDs, bool callaza_a_bEnable)
        {
            foreach (object callaza_l_oItemUID in callaza_a_alItemUIDs)
            {
                CALLAZA_m_SwitchItemEnable(callaza_l_oItemUID.ToString(), callaza_a_bEnable);
            }
        }

        public void CALLAZA_m_SwitchItemEnable(string callaza_a_sItemUID, bool callaza_a_bEnable)
        {
            try
            {
                callaza_i_sboForm.Items.Item(callaza_a_sItemUID).Enabled = callaza_a_bEnable;
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Form :: {" + callaza_i_sFormName + "} {" + callaza_a_sItemUID + "} " + exc.Message);
            }
        }

        public void CALLAZA_m_SwitchMatrixEnable(string callaza_a_sMatrixUID, bool callaza_a_bEnable)
        {
            callaza_i_clsMatrixes[callaza_a_sMatrixUID].CALLAZA_p_SboItem.Enabled = callaza_a_bEnable;
        }

        #endregion

        #region VALID VALUES

        /// <summary>
        /// Fills the valid values of a combo box from a SELECT (first column: value, second: description).
        /// </summary>
        public void CALLAZA_m_SetItemValidValuesDB(SAPbouiCOM.ComboBox callaza_a_sboComboBox, string callaza_a_sSelect)
        {
            CALLAZA_m_SetItemValidValuesDB(callaza_a_sboComboBox, callaza_a_sSelect, false);
        }

        /// <param name="callaza_a_bClear">True: the valid values the combo box has are removed first.</param>
        public void CALLAZA_m_SetItemValidValuesDB(SAPbouiCOM.ComboBox callaza_a_sboComboBox, string callaza_a_sSelect, bool callaza_a_bClear)
        {
            CALLAZA_m_SetValidValuesDB(callaza_a_sboComboBox.ValidValues, callaza_a_sSelect, callaza_a_bClear);
        }

        /// <summary>
        /// Fills the valid values of a combo box from the add-on's valid-values table (Base SELECT "SelectVVItem").
        /// </summary>
        public void CALLAZA_m_SetItemValidValuesDB(SAPbouiCOM.ComboBox callaza_a_sboComboBox, string callaza_a_sFormName, string callaza_a_sItemUID, bool callaza_a_bClear)
        {
            string callaza_l_sSelect = CALLAZA_m_GetSelectVV("SelectVVItem", callaza_a_sFormName, callaza_a_sItemUID, "");
            CALLAZA_m_SetValidValuesDB(callaza_a_sboComboBox.ValidValues, callaza_l_sSelect, callaza_a_bClear);
        }

        /// <summary>
        /// Fills the valid values of a matrix column from a SELECT (first column: value, second: description).
        /// </summary>
        public void CALLAZA_m_SetColumnValidValuesDB(SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumnUID, string callaza_a_sSelect, bool callaza_a_bClear)
        {
            CALLAZA_m_SetValidValuesDB(callaza_a_sboMatrix.Columns.Item(callaza_a_sColumnUID).ValidValues, callaza_a_sSelect, callaza_a_bClear);
        }

        /// <summary>
        /// Fills the valid values of a matrix column from the add-on's valid-values table (Base SELECT "SelectVVColumn").
        /// </summary>
        public void CALLAZA_m_SetColumnValidValuesDB(SAPbouiCOM.Matrix callaza_a_sboMatrix, string callaza_a_sColumnUID, string callaza_a_sFormName, string callaza_a_sMatrixUID, bool callaza_a_bClear)
        {
            string callaza_l_sSelect = CALLAZA_m_GetSelectVV("SelectVVColumn", callaza_a_sFormName, callaza_a_sMatrixUID, callaza_a_sColumnUID);
            CALLAZA_m_SetValidValuesDB(callaza_a_sboMatrix.Columns.Item(callaza_a_sColumnUID).ValidValues, callaza_l_sSelect, callaza_a_bClear);
        }

        /// <summary>
        /// The Base SELECT of the valid values of an item or column: callaza_parameter1 = the add-on's VV table,
        /// callaza_parameter2 = form name, callaza_parameter3 = item (matrix) UID, callaza_parameter4 = column UID.
        /// </summary>
        private string CALLAZA_m_GetSelectVV(string callaza_a_sSelectName, string callaza_a_sFormName, string callaza_a_sItemUID, string callaza_a_sColumnUID)
        {
            string callaza_l_sSelect = CALLAZA_p_Bussiness.CALLAZA_m_GetSelect(callaza_a_sSelectName);
            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_i_clsAddOn.CALLAZA_p_TableVV);
            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", callaza_a_sFormName.Replace("'", "''"));
            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", callaza_a_sItemUID.Replace("'", "''"));
            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter4", callaza_a_sColumnUID.Replace("'", "''"));
            return callaza_l_sSelect;
        }

        private void CALLAZA_m_SetValidValuesDB(SAPbouiCOM.ValidValues callaza_a_sboValidValues, string callaza_a_sSelect, bool callaza_a_bClear)
        {
            CALLAZA_DataSupply callaza_l_clsDataSupply = null;

            try
            {
                if (callaza_a_bClear)
                {
                    while (callaza_a_sboValidValues.Count > 0)
                    {
                        callaza_a_sboValidValues.Remove(0, BoSearchKey.psk_Index);
                    }
                }

                callaza_l_clsDataSupply = new CALLAZA_DataSupply(CALLAZA_p_SboCompany, callaza_a_sSelect);
                ArrayList callaza_l_alValues = new ArrayList();
                foreach (SAPbouiCOM.ValidValue callaza_l_sboValidValue in callaza_a_sboValidValues)
                {
                    callaza_l_alValues.Add(callaza_l_sboValidValue.Value);
                }

                foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsDataSupply.CALLAZA_p_Rows)
                {
                    string callaza_l_sValue = callaza_l_clsRow.CALLAZA_p_Columns[0].CALLAZA_p_Value;
                    string callaza_l_sDescription = callaza_l_clsRow.CALLAZA_p_Columns.Count > 1 ? callaza_l_clsRow.CALLAZA_p_Columns[1].CALLAZA_p_Value : callaza_l_sValue;

                    if (callaza_l_sDescription.Length > 50)
                    {
                        callaza_l_sDescription = callaza_l_sDescription.Substring(0, 46) + " ...";
                    }
                    if (!callaza_l_alValues.Contains(callaza_l_sValue))
                    {
                        callaza_a_sboValidValues.Add(callaza_l_sValue, callaza_l_sDescription);
                        callaza_l_alValues.Add(callaza_l_sValue);
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_Form :: {" + callaza_i_sFormName + "} ValidValues :: " + exc.Message);
            }
            finally
            {
                if (callaza_l_clsDataSupply != null)
                {
                    callaza_l_clsDataSupply.Dispose();
                }
            }
        }

        #endregion

        #region CHOOSE FROM LIST

        public SAPbouiCOM.ChooseFromList CALLAZA_m_SetCFL_Item(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias,
            BoConditionOperation callaza_a_sboOperation, string callaza_a_sConditionAlias)
        {
            return CALLAZA_m_SetCFL_Item(callaza_a_sboForm, callaza_a_sItemUID, callaza_a_sCFLUID, callaza_a_sObjectType, callaza_a_sAlias, callaza_a_sboOperation, callaza_a_sConditionAlias, "");
        }

        /// <summary>
        /// Creates a choose-from-list of the object type with one condition and attaches it to an edit item.
        /// </summary>
        /// <param name="callaza_a_sboForm">SAP form.</param>
        /// <param name="callaza_a_sItemUID">UID of the edit item.</param>
        /// <param name="callaza_a_sCFLUID">UID of the choose-from-list (an existing one is returned as it is).</param>
        /// <param name="callaza_a_sObjectType">Object type of the choose-from-list.</param>
        /// <param name="callaza_a_sAlias">Field the item takes from the chosen object.</param>
        /// <param name="callaza_a_sboOperation">Operation of the condition.</param>
        /// <param name="callaza_a_sConditionAlias">Field of the condition (empty: the alias).</param>
        /// <param name="callaza_a_sConditionValue">Value of the condition.</param>
        public SAPbouiCOM.ChooseFromList CALLAZA_m_SetCFL_Item(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias,
            BoConditionOperation callaza_a_sboOperation, string callaza_a_sConditionAlias, string callaza_a_sConditionValue)
        {
            SAPbouiCOM.ChooseFromList callaza_l_sboCFL = CALLAZA_m_AddCFL(callaza_a_sboForm, callaza_a_sCFLUID, callaza_a_sObjectType, callaza_a_sAlias,
                callaza_a_sboOperation, callaza_a_sConditionAlias, callaza_a_sConditionValue);

            SAPbouiCOM.EditText callaza_l_sboEditText = (SAPbouiCOM.EditText)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
            callaza_l_sboEditText.ChooseFromListUID = callaza_a_sCFLUID;
            callaza_l_sboEditText.ChooseFromListAlias = callaza_a_sAlias;

            return callaza_l_sboCFL;
        }

        public SAPbouiCOM.ChooseFromList CALLAZA_m_SetCFL_Column(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID, string callaza_a_sColumnUID, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias,
            BoConditionOperation callaza_a_sboOperation, string callaza_a_sConditionAlias)
        {
            return CALLAZA_m_SetCFL_Column(callaza_a_sboForm, callaza_a_sMatrixUID, callaza_a_sColumnUID, callaza_a_sCFLUID, callaza_a_sObjectType, callaza_a_sAlias, callaza_a_sboOperation, callaza_a_sConditionAlias, "");
        }

        /// <summary>
        /// Creates a choose-from-list of the object type with one condition and attaches it to a matrix column.
        /// </summary>
        public SAPbouiCOM.ChooseFromList CALLAZA_m_SetCFL_Column(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sMatrixUID, string callaza_a_sColumnUID, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias,
            BoConditionOperation callaza_a_sboOperation, string callaza_a_sConditionAlias, string callaza_a_sConditionValue)
        {
            SAPbouiCOM.ChooseFromList callaza_l_sboCFL = CALLAZA_m_AddCFL(callaza_a_sboForm, callaza_a_sCFLUID, callaza_a_sObjectType, callaza_a_sAlias,
                callaza_a_sboOperation, callaza_a_sConditionAlias, callaza_a_sConditionValue);

            SAPbouiCOM.Matrix callaza_l_sboMatrix = (SAPbouiCOM.Matrix)callaza_a_sboForm.Items.Item(callaza_a_sMatrixUID).Specific;
            SAPbouiCOM.Column callaza_l_sboColumn = callaza_l_sboMatrix.Columns.Item(callaza_a_sColumnUID);
            callaza_l_sboColumn.ChooseFromListUID = callaza_a_sCFLUID;
            callaza_l_sboColumn.ChooseFromListAlias = callaza_a_sAlias;

            return callaza_l_sboCFL;
        }

        private SAPbouiCOM.ChooseFromList CALLAZA_m_AddCFL(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias,
            BoConditionOperation callaza_a_sboOperation, string callaza_a_sConditionAlias, string callaza_a_sConditionValue)
        {
            SAPbouiCOM.ChooseFromListCollection callaza_l_sboCFLs = callaza_a_sboForm.ChooseFromLists;

            foreach (SAPbouiCOM.ChooseFromList callaza_l_sboExisting in callaza_l_sboCFLs)
            {
                if (callaza_l_sboExisting.UniqueID == callaza_a_sCFLUID)
                {
                    return callaza_l_sboExisting;
                }
            }

            SAPbouiCOM.ChooseFromListCreationParams callaza_l_sboParams =
                (SAPbouiCOM.ChooseFromListCreationParams)CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_ChooseFromListCreationParams);
            callaza_l_sboParams.MultiSelection = false;
            callaza_l_sboParams.ObjectType = callaza_a_sObjectType;
            callaza_l_sboParams.UniqueID = callaza_a_sCFLUID;
            SAPbouiCOM.ChooseFromList callaza_l_sboCFL = callaza_l_sboCFLs.Add(callaza_l_sboParams);

            SAPbouiCOM.Conditions callaza_l_sboConditions = callaza_l_sboCFL.GetConditions();
            SAPbouiCOM.Condition callaza_l_sboCondition = callaza_l_sboConditions.Add();
            callaza_l_sboCondition.Alias = string.IsNullOrEmpty(callaza_a_sConditionAlias) ? callaza_a_sAlias : callaza_a_sConditionAlias;
            callaza_l_sboCondition.Operation = callaza_a_sboOperation;
            if (!string.IsNullOrEmpty(callaza_a_sConditionValue))
            {
                callaza_l_sboCondition.CondVal = callaza_a_sConditionValue;
            }
            callaza_l_sboCFL.SetConditions(callaza_l_sboConditions);

            return callaza_l_sboCFL;
        }

        #endregion

        #region CONTEXT MENU

        public void CALLAZA_m_CreateContextMenu(string callaza_a_sMenuUID, string callaza_a_sCaption)
        {
            CALLAZA_m_CreateContextMenu(callaza_a_sMenuUID, callaza_a_sCaption, true);
        }

        /// <summary>
        /// Adds an entry to the right-click menu (Data, 1280); an existing entry is only enabled or disabled.
        /// </summary>
        public void CALLAZA_m_CreateContextMenu(string callaza_a_sMenuUID, string callaza_a_sCaption, bool callaza_a_bEnabled)
        {
            SAPbouiCOM.Menus callaza_l_sboMenus = CALLAZA_p_SboApplication.Menus;

            if (callaza_l_sboMenus.Exists(callaza_a_sMenuUID))
            {
                callaza_l_sboMenus.Item(callaza_a_sMenuUID).Enabled = callaza_a_bEnabled;
                return;
            }

            SAPbouiCOM.MenuCreationParams callaza_l_sboParams =
                (SAPbouiCOM.MenuCreationParams)CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_MenuCreationParams);
            callaza_l_sboParams.Type = BoMenuType.mt_STRING;
            callaza_l_sboParams.UniqueID = callaza_a_sMenuUID;
            callaza_l_sboParams.String = callaza_a_sCaption;
            callaza_l_sboParams.Enabled = callaza_a_bEnabled;
            callaza_l_sboMenus.Item("1280").SubMenus.AddEx(callaza_l_sboParams);
            callaza_i_alContextMenus.Add(callaza_a_sMenuUID);
        }

        /// <summary>
        /// Removes an entry the form added to the right-click menu (SAP's own entries stay).
        /// </summary>
        public void CALLAZA_m_RemoveContextMenu(string callaza_a_sMenuUID)
        {
            if (callaza_i_alContextMenus.Contains(callaza_a_sMenuUID))
            {
                callaza_i_alContextMenus.Remove(callaza_a_sMenuUID);
                if (CALLAZA_p_SboApplication.Menus.Exists(callaza_a_sMenuUID))
                {
                    CALLAZA_p_SboApplication.Menus.RemoveEx(callaza_a_sMenuUID);
                }
            }
        }

        #endregion

        /// <summary>
        /// Shows an error of the form in SAP's message box.
        /// </summary>
        private void CALLAZA_m_ShowError(string callaza_a_sMethod, Exception callaza_a_exc)
        {
            try
            {
                CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + "." + callaza_a_sMethod + " :: " + callaza_a_exc.Message, 1, "Ok", "", "");
            }
            catch { }
        }
    }
}

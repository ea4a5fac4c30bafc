/*
 * Loads a payment method's record into the form, lets the user choose a folder, and writes the
 * folder, the CALLAZA_EExt value and the chosen format back through an update statement. The
 * constructor takes the payment method code and the bank from the parent's parameter table and
 * reads three statements from the form's SQL source. Loading runs the first statement to fill the
 * form and the third to list the formats allowed for the bank. The folder is chosen on a
 * background thread, and a shared flag blocks closing the form while it runs. Pressing item "1" in
 * update mode validates the fields and runs the second statement.
 */
using System;

using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;

namespace CALLAZA.BANKA
{
    public class CALLAZA_FDSPPL : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Form name used as the key for localized error messages.
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FDSPPL";

        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Distances captured on the first resize event and reused on later ones; each key is an
        /// item id plus _T, _L or _W.
        /// </summary>
        private System.Collections.Hashtable callaza_i_htResize = new System.Collections.Hashtable();
        /// <summary>
        /// False until the first resize event has filled callaza_i_htResize.
        /// </summary>
        private bool callaza_i_bResize;
        /// <summary>
        /// Set by the folder thread while its dialog is open and read by the close handler to
        /// refuse closing.
        /// </summary>
        private bool callaza_i_bThread;
        private CALLAZA_SAPFORM callaza_i_clsSAPFORM;
        private string callaza_i_sErrMsg = string.Empty;
        
        private string callaza_i_sPayMethCod = "";
        private string callaza_i_sBankCode = "";
        private string callaza_i_sBankName = "";
        /// <summary>
        /// Statement texts read once in the constructor: entry 1 loads the record, entry 2 updates
        /// it, and entry 91 lists the valid formats for a bank.
        /// </summary>
        private string callaza_i_sSelectOPYM = "";
        private string callaza_i_sSelectUpdateOPYM = "";
        private string callaza_i_sSelectVV_FormCodeO = "";

        public CALLAZA_FDSPPL(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Only a CALLAZA_SAPFORM parent supplies values, and its PLPR table must hold
            // PayMethCod, BankCode and BankName with non-null values or ToString throws; any other
            // parent leaves the three strings empty.
            if (callaza_a_ParentObject != null)
            {
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.BANKA.CALLAZA_SAPFORM":
                        callaza_i_clsSAPFORM = (CALLAZA_SAPFORM)CALLAZA_p_ParentObject;
                        callaza_i_sPayMethCod = callaza_i_clsSAPFORM.CALLAZA_p_FormParamsPLPR["PayMethCod"].ToString();
                        callaza_i_sBankCode = callaza_i_clsSAPFORM.CALLAZA_p_FormParamsPLPR["BankCode"].ToString();
                        callaza_i_sBankName = callaza_i_clsSAPFORM.CALLAZA_p_FormParamsPLPR["BankName"].ToString();
                        break;
                }
            }

            //Se obtienen los sql utiles
            callaza_i_sSelectOPYM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectUpdateOPYM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectVV_FormCodeO = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
        }

        #region Guardado de las propiedades de ENLAZAMIENTO privadas

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        #endregion

        #region Eventos a nivel de formulario

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// The first call records each item's distance from the bottom, and for CALLAZA_BOut also
        /// from the right edge; later calls reapply those distances so the row stays anchored. E.g.
        /// ClientHeight 300 and CALLAZA_LOut.Top 270 store 30, and at height 400 the label moves to
        /// 370.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (callaza_i_bResize)
                {//El move ya fue calculado durante el show
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_LOut_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Left = (int)callaza_i_htResize["CALLAZA_LOut_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Width = (int)callaza_i_htResize["CALLAZA_LOut_W"];

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_BOut_T"];
                    // CALLAZA_BOut keeps its distance from the right edge as well as from the
                    // bottom.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Left = CALLAZA_p_SboForm.ClientWidth - (int)callaza_i_htResize["CALLAZA_BOut_L"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Width = (int)callaza_i_htResize["CALLAZA_BOut_W"];

                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EOut").Top = CALLAZA_p_SboForm.ClientHeight - (int)callaza_i_htResize["CALLAZA_EOut_T"];
                    // CALLAZA_EOut fills the gap between the label's right edge and the button:
                    // label Left 10 and Width 80 with button Left 350 give Left 90 and Width 260.
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EOut").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Left + CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Width;
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_EOut").Width = CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Left - CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Width;
                }
                else
                {//Primera vez que se llama al evento, guardar valores a calcular
                    //Item del CALLAZA_Texto Archivo
                    callaza_i_htResize.Add("CALLAZA_LOut_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Top);
                    callaza_i_htResize.Add("CALLAZA_LOut_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Left);
                    callaza_i_htResize.Add("CALLAZA_LOut_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_LOut").Width);

                    //Item del CALLAZA_Edit Archivo
                    callaza_i_htResize.Add("CALLAZA_EOut_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_EOut").Top);

                    //Item del CALLAZA_Boton Archivo
                    callaza_i_htResize.Add("CALLAZA_BOut_T", CALLAZA_p_SboForm.ClientHeight - CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Top);
                    callaza_i_htResize.Add("CALLAZA_BOut_L", CALLAZA_p_SboForm.ClientWidth - CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Left);
                    callaza_i_htResize.Add("CALLAZA_BOut_W", CALLAZA_p_SboForm.Items.Item("CALLAZA_BOut").Width);

                    callaza_i_bResize = true;
                }
            }
            catch
            {
            }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Handles clicks on the folder button and on items "1" and "2"; the last two act only in
        /// update mode.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BOut":
                        CALLAZA_m_GetFolder();
                        break;
                        
                    case "1":
                        if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                        {
                            // A false result, including an empty required field, shows one
                            // localized message, which replaces any SQL error text the update
                            // stored in callaza_i_sErrMsg.
                            if (!CALLAZA_m_UpdateOPYM())
                            {
                                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", ""); 
                            }
                        }
                        break;

                   case "2":
                        if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                        {
                            // Asks for confirmation and closes only when the first button is
                            // chosen.
                            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "") == 1)
                            {
                                CALLAZA_p_SboForm.Close();
                            }
                        }
                        break;
                }
            }
            catch
            {
            }
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Refuses to close while the folder dialog thread is running; the base close handler runs
        /// only when closing is allowed.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread)
                {//Mientras el dialogo del thread esta abierto, no se puede cerrar el formulario
                    BubbleEvent = false;
                }
            }
            catch
            {
            }
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        #endregion

        #region Carga y validacion de los campos del form

        /// <summary>
        /// Runs statement 1 with the escaped payment method code and, when it returns a row, copies
        /// CALLAZA_EStr into the format combo. When a bank code is known, it fills the combo's
        /// valid values from statement 91 and shows the bank name. Errors are shown in a message
        /// box rather than thrown, so the form still opens.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                //Se cargan los campos del de generacion del archivo
                string dl_sSelect = callaza_i_sSelectOPYM.Replace("callaza_parameter", CALLAZA_m_EscapeSql(callaza_i_sPayMethCod));

                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(dl_sSelect);
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                // With no row, CALLAZA_CFrmOu keeps whatever value it had.
                if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount > 0)
                {
                    //Se guarda el formato de pago
                    string dl_sValue = CALLAZA_p_Items["CALLAZA_EStr"].CALLAZA_p_ValueConverted;
                    if (dl_sValue != "")
                    {
                        CALLAZA_p_Items["CALLAZA_CFrmOu"].CALLAZA_p_ValueConverted = dl_sValue;
                    }
                }

                //Se cargan los campos del Banco
                if (callaza_i_sBankCode != "")
                {
                    dl_sSelect = callaza_i_sSelectVV_FormCodeO.Replace("callaza_parameter", CALLAZA_m_EscapeSql(callaza_i_sBankCode));
                    CALLAZA_m_SetItemValidValuesDB((SAPbouiCOM.ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CFrmOu").Specific, dl_sSelect, false);
                    CALLAZA_p_Items["CALLAZA_EBank"].CALLAZA_p_ValueConverted = callaza_i_sBankName;
                }

                // The form is brought to the front if it is not already selected, before switching
                // to OK mode.
                if (!CALLAZA_p_SboForm.Selected)
                {
                    CALLAZA_p_SboForm.Select();
                }

                //Modo Ok
                CALLAZA_m_ModeOk();
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Doubles single quotes so that values fit inside quoted SQL literals: a'b becomes a''b.
        /// Null is returned unchanged, and String.Replace with a null replacement removes the
        /// placeholder.
        /// </summary>
        private static string CALLAZA_m_EscapeSql(string callaza_a_sValue)
        {
            return (callaza_a_sValue == null) ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
        }
        
        #endregion

        #region Seleccionar Carpeta; CALLAZA_BOut, CALLAZA_m_ThreadGetFolder

        /// <summary>
        /// Runs the dialog on a new thread so that this click handler returns at once; an exception
        /// while starting the thread is rethrown to the click handler, whose catch discards it.
        /// </summary>
        private void CALLAZA_m_GetFolder()
        {
            try
            {
                System.Threading.Thread dl_Thread = new System.Threading.Thread(CALLAZA_m_ThreadGetFolder);
                // The apartment state must be set before Start; the thread runs as a
                // single-threaded apartment, as COM-based dialogs need.
                dl_Thread.SetApartmentState(System.Threading.ApartmentState.STA);
                dl_Thread.Start();
            }
            catch (Exception ex)
            {
                throw(ex);
            }
        }
        /// <summary>
        /// Keeps callaza_i_bThread set while the dialog is open; the finally block clears it on
        /// every path, including the early return and exceptions.
        /// </summary>
        private void CALLAZA_m_ThreadGetFolder()
        {
            try
            {
                callaza_i_bThread = true;
                callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFolder_01");
                // The result is cast to string, so the dialog call must return a string or null.
                string dl_sFile = (string)CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(System.Environment.SpecialFolder.Desktop, callaza_i_sErrMsg, CALLAZA_p_SboForm);

                // Directory.Exists is false for a null or empty path, so an empty result also
                // shows the localized message and leaves CALLAZA_EOut unchanged.
                if (!System.IO.Directory.Exists(dl_sFile))
                {//Validar que exista el directorio
                    callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ThreadGetFolder_02");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    return;
                }
                else
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EOut", dl_sFile);
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadGetFolder :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }
        #endregion

        #region Actualizacion CALLAZA_m_UpdateOPYM

        /// <summary>
        /// Fills the update statement and runs it. The steps run in order, and the first empty
        /// value among CALLAZA_CFrmOu, CALLAZA_EOut and CALLAZA_EExt returns false without touching
        /// the database. When all three are filled, callaza_parameter1 becomes the payment method
        /// code, the three callaza_parameter(...) markers become the escaped folder, extension and
        /// format, and the result of ExecSQLCommand is returned.
        /// </summary>
        private bool CALLAZA_m_UpdateOPYM()
        {
            bool dl_bOk = true;
            try
            {
                string dl_sValue = "";
                string dl_sValue2 = "";
                // Replacing callaza_parameter1 first leaves the callaza_parameter(...) markers
                // intact, since none of them contains that text.
                string dl_sUpdate = callaza_i_sSelectUpdateOPYM.Replace("callaza_parameter1", CALLAZA_m_EscapeSql(callaza_i_sPayMethCod));

                if (dl_bOk)
                {
                    // The format is read first but substituted last, after the folder and
                    // extension have been checked.
                    dl_sValue2 = CALLAZA_p_Items["CALLAZA_CFrmOu"].CALLAZA_p_ValueConverted;
                    if (dl_sValue2 == "")
                    {
                        dl_bOk = false;
                    }
                }

                if (dl_bOk)
                {
                    dl_sValue = CALLAZA_p_Items["CALLAZA_EOut"].CALLAZA_p_ValueConverted;
                    if (dl_sValue != "")
                    {
                        dl_sUpdate = dl_sUpdate.Replace("callaza_parameter(U_WELRILIO_BOut)", CALLAZA_m_EscapeSql(dl_sValue));
                    }
                    else
                    {
                        dl_bOk = false;
                    }
                }

                if (dl_bOk)
                {
                    dl_sValue = CALLAZA_p_Items["CALLAZA_EExt"].CALLAZA_p_ValueConverted;
                    if (dl_sValue != "")
                    {
                        dl_sUpdate = dl_sUpdate.Replace("callaza_parameter(U_WELRILIO_BExt)", CALLAZA_m_EscapeSql(dl_sValue));
                    }
                    else
                    {
                        dl_bOk = false;
                    }
                }

                if (dl_bOk)
                {
                    //column(1) est el formato de pago
                    dl_sValue = dl_sValue2;
                    dl_sUpdate = dl_sUpdate.Replace("callaza_parameter(U_WELRILIO_BStr)", CALLAZA_m_EscapeSql(dl_sValue));

                    // Any SQL error text from the command is stored in callaza_i_sErrMsg.
                    dl_bOk = CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(dl_sUpdate, out callaza_i_sErrMsg);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown here and also reported as false, so the caller then shows
                // its own message after this one.
                dl_bOk = false;
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            return dl_bOk;

        }
        #endregion
    }
}

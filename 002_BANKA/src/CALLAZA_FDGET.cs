/*
 * Shows a small dialog for one of three parent forms and hands the user's answer back to that
 * parent through its ParamGET, ActivatedGET, SelectedGET and CanceledGET properties. The
 * constructor finds which parent opened it and reads the incoming parameter string. Loading the
 * form then shows the pane for that parent and fills the fields from that string. Pressing
 * CALLAZA_BDO writes the result into the parent, marks it selected and closes the form. Closing
 * while the parent is still active marks it canceled instead.
 */
using System;

using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base;

namespace CALLAZA.BANKA
{
    public class CALLAZA_FDGET : CALLAZA.Base.Form.CALLAZA_Form
    {

        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// At most one of these three parent references is set, chosen by the parent's runtime type
        /// in the constructor; every handler tests them in the same order.
        /// </summary>
        private CALLAZA_SAPFORM callaza_i_clsSAPFORM;
        private CALLAZA_FDFAKT callaza_i_clsFDFAKT;
        private CALLAZA_FDPLN callaza_i_clsFDPLN;
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Raw parameter string read from the parent; its layout depends on the parent type, as
        /// split in CALLAZA_m_LoadForm.
        /// </summary>
        private string callaza_i_sParam = "";
        //Parametros adicionales a devolver al formulario llamante y formulario a cerrar al aceptar
        private string _sNextParams = "";
        /// <summary>
        /// UID of another SAP form, taken from the seventh part of the FDPLN parameter, which is
        /// closed when the user accepts.
        /// </summary>
        private string _sFormUID996 = "";

        public CALLAZA_FDGET(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            if (CALLAZA_p_ParentObject != null)
            {
                // The comparison is on the exact full type name, so only these three exact types
                // are recognised; any other parent leaves all three references null, and the
                // handlers below then do nothing.
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPFORM")
                {
                    callaza_i_clsSAPFORM = (CALLAZA_SAPFORM)CALLAZA_p_ParentObject;
                    callaza_i_sParam = callaza_i_clsSAPFORM.CALLAZA_p_ParamGET;
                }
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FDFAKT")
                {
                    callaza_i_clsFDFAKT = (CALLAZA_FDFAKT)CALLAZA_p_ParentObject;
                    callaza_i_sParam = callaza_i_clsFDFAKT.CALLAZA_p_ParamGET;
                }
                else if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FDPLN")
                {
                    callaza_i_clsFDPLN = (CALLAZA_FDPLN)CALLAZA_p_ParentObject;
                    callaza_i_sParam = callaza_i_clsFDPLN.CALLAZA_p_ParamGET;
                }
            }
        }
        #region Guardado de las propiedades de ENLAZAMIENTO privadas

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        #endregion

        #region Eventos a nivel de formulario

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Only the accept button CALLAZA_BDO is handled, and the parent is updated only while its
        /// ActivatedGET is true, so a result is handed back once.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BDO":
                        if (callaza_i_clsSAPFORM != null)
                        {
                            if (callaza_i_clsSAPFORM.CALLAZA_p_ActivatedGET)
                            {
                                // ActivatedGET is cleared before Close so that the close handler
                                // sees it false and does not overwrite the result with a cancel.
                                callaza_i_clsSAPFORM.CALLAZA_p_ActivatedGET = false;
                                callaza_i_clsSAPFORM.CALLAZA_p_SelectedGET = true;
                                // The default answer is "AD"; it becomes "PD" when option button
                                // CALLAZA_OPD is selected (CALLAZA_OAD is preselected on load).
                                callaza_i_clsSAPFORM.CALLAZA_p_ParamGET = "AD";
                                if (CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_SboOptionButton.Selected)
                                {
                                    callaza_i_clsSAPFORM.CALLAZA_p_ParamGET = "PD";
                                }
                                CALLAZA_p_SboForm.Close();
                            }
                        }
                        else if (callaza_i_clsFDFAKT != null)
                        {
                            if (callaza_i_clsFDFAKT.CALLAZA_p_ActivatedGET)
                            {
                                callaza_i_clsFDFAKT.CALLAZA_p_ActivatedGET = false;
                                callaza_i_clsFDFAKT.CALLAZA_p_SelectedGET = true;
                                // Returns the two fields joined by ';', the same layout the
                                // parameter was split from, e.g. "A;B".
                                callaza_i_clsFDFAKT.CALLAZA_p_ParamGET = CALLAZA_p_Items["CALLAZA_EDVYR"].CALLAZA_p_ValueConverted + ";" + CALLAZA_p_Items["CALLAZA_EPOZN"].CALLAZA_p_ValueConverted;
                                CALLAZA_p_SboForm.Close();
                            }
                        }
                        else if (callaza_i_clsFDPLN != null)
                        {
                            if (callaza_i_clsFDPLN.CALLAZA_p_ActivatedGET)
                            {
                                // The form named by _sFormUID996 is closed first; if that lookup
                                // or close throws, the error is ignored and the accept still
                                // proceeds.
                                try { ((SAPbouiCOM.Form)(CALLAZA_p_SboApplication.Forms.Item(_sFormUID996))).Close(); }
                                catch { }
                                callaza_i_clsFDPLN.CALLAZA_p_ActivatedGET = false;
                                callaza_i_clsFDPLN.CALLAZA_p_SelectedGET = true;
                                // The edited first field is followed by the untouched remaining
                                // parts, e.g. incoming "X;b;c;d;e;f;F1" with CALLAZA_ESort changed
                                // to "Y" returns "Y;b;c;d;e;f;F1".
                                callaza_i_clsFDPLN.CALLAZA_p_ParamGET = CALLAZA_p_Items["CALLAZA_ESort"].CALLAZA_p_ValueConverted + _sNextParams;
                                CALLAZA_p_SboForm.Close();
                            }
                        }
                        break;
                }
            }
            catch
            {
                // Any failure while handing back turns into a cancel for the parent with an empty
                // parameter.
                if (callaza_i_clsSAPFORM != null)
                {
                    callaza_i_clsSAPFORM.CALLAZA_p_ActivatedGET = false;
                    callaza_i_clsSAPFORM.CALLAZA_p_CanceledGET = true;
                    callaza_i_clsSAPFORM.CALLAZA_p_ParamGET = "";
                }
                else if (callaza_i_clsFDFAKT != null)
                {
                    callaza_i_clsFDFAKT.CALLAZA_p_ActivatedGET = false;
                    callaza_i_clsFDFAKT.CALLAZA_p_CanceledGET = true;
                    callaza_i_clsFDFAKT.CALLAZA_p_ParamGET = "";
                }
                else if (callaza_i_clsFDPLN != null)
                {
                    callaza_i_clsFDPLN.CALLAZA_p_ActivatedGET = false;
                    callaza_i_clsFDPLN.CALLAZA_p_CanceledGET = true;
                    callaza_i_clsFDPLN.CALLAZA_p_ParamGET = "";
                }
            }
            // The base handler runs whatever happened above, and it is what assigns BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// If the parent is still active on close, the dialog was closed without accepting, so the
        /// parent is marked canceled with an empty parameter; after an accept, ActivatedGET is
        /// already false and nothing changes.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (callaza_i_clsSAPFORM != null)
                {
                    if (callaza_i_clsSAPFORM.CALLAZA_p_ActivatedGET)
                    {
                        callaza_i_clsSAPFORM.CALLAZA_p_ActivatedGET = false;
                        callaza_i_clsSAPFORM.CALLAZA_p_CanceledGET = true;
                        callaza_i_clsSAPFORM.CALLAZA_p_ParamGET = "";
                    }
                }
                else if (callaza_i_clsFDFAKT != null)
                {
                    if (callaza_i_clsFDFAKT.CALLAZA_p_ActivatedGET)
                    {
                        callaza_i_clsFDFAKT.CALLAZA_p_ActivatedGET = false;
                        callaza_i_clsFDFAKT.CALLAZA_p_CanceledGET = true;
                        callaza_i_clsFDFAKT.CALLAZA_p_ParamGET = "";
                    }
                }
                else if (callaza_i_clsFDPLN != null)
                {
                    if (callaza_i_clsFDPLN.CALLAZA_p_ActivatedGET)
                    {
                        callaza_i_clsFDPLN.CALLAZA_p_ActivatedGET = false;
                        callaza_i_clsFDPLN.CALLAZA_p_CanceledGET = true;
                        callaza_i_clsFDPLN.CALLAZA_p_ParamGET = "";
                    }
                }
            }
            catch { }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Carga y validacion de los campos del form

        /// <summary>
        /// Turns off all toolbar icons, then picks the pane for the parent type and fills its
        /// fields from callaza_i_sParam.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                if (callaza_i_clsSAPFORM != null)
                {
                    CALLAZA_p_SboForm.PaneLevel = 1;
                    SAPbouiCOM.StaticText dl_i_LGET = (SAPbouiCOM.StaticText)CALLAZA_p_SboForm.Items.Item("CALLAZA_LGET").Specific;
                    // %par1% in the label caption is replaced with the raw parameter string.
                    dl_i_LGET.Caption = dl_i_LGET.Caption.Replace("%par1%", callaza_i_sParam);
                    CALLAZA_p_Items["CALLAZA_OAD"].CALLAZA_p_SboOptionButton.Selected = true;
                }
                else if (callaza_i_clsFDFAKT != null)
                {
                    CALLAZA_p_SboForm.PaneLevel = 2;
                    // The parameter must hold at least two ';'-separated parts, otherwise the
                    // index below throws and the exception reaches the load event.
                    string[] dl_asParam = callaza_i_sParam.Split(';');
                    CALLAZA_p_Items["CALLAZA_EDVYR"].CALLAZA_p_ValueConverted = dl_asParam[0];
                    CALLAZA_p_Items["CALLAZA_EPOZN"].CALLAZA_p_ValueConverted = dl_asParam[1];
                }
                else if (callaza_i_clsFDPLN != null)
                {
                    CALLAZA_p_SboForm.PaneLevel = 3;
                    string[] dl_asParam = callaza_i_sParam.Split(';');
                    CALLAZA_p_Items["CALLAZA_ESort"].CALLAZA_p_ValueConverted = dl_asParam[0];
                    // Every part after the first is re-appended with its ';' so it can be returned
                    // unchanged on accept: "X;b;c;d;e;f;F1" gives ESort "X" and _sNextParams
                    // ";b;c;d;e;f;F1".
                    for (int i = 1; i < dl_asParam.Length; i++)
                    {
                        _sNextParams += ";" + dl_asParam[i];
                    }
                    // The seventh part (index 6) is the UID of the form to close on accept; fewer
                    // than seven parts make this line throw.
                    _sFormUID996 = dl_asParam[6];
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}

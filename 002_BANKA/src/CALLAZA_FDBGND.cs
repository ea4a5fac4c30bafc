/*
 * Holds a form that, once loaded, turns off its toolbar icons and registers itself on the shared
 * business object, so other code can reach it through that object. Four flags, set from outside
 * through properties, are all cleared together when the form is activated after the F120060805
 * flag was set to selected.
 */
using System;
using SAPbouiCOM;
using System.Data.SqlClient;
using System.Windows.Forms;
using SAPbobsCOM;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CALLAZA.BANKA
{
    public class CALLAZA_FDBGND:CALLAZA_Form
    {
        /// <summary>
        /// Kept as the derived add-on type so the business object can be read from it; the base
        /// constructor receives the same object cast to the base type.
        /// </summary>
        private CALLAZA_AddOn                           callaza_i_clsAddOn;

        /// <summary>
        /// Callers set these flags through the properties below; the activate handler is the only
        /// code here that resets them.
        /// </summary>
        private bool                                callaza_i_bF120060803Activated;
        private bool                                callaza_i_bF120060803Selected;
        private bool                                callaza_i_bF120060805Activated;
        private bool                                callaza_i_bF120060805Selected;
        private string                              callaza_i_sErrMsg = string.Empty;

        public CALLAZA_FDBGND(CALLAZA_AddOn callaza_a_clsAddOn,
                            string callaza_a_sFormName,
                            object callaza_a_ParentObject)
            :base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public bool CALLAZA_p_F120060803Activated
        {
            get { return callaza_i_bF120060803Activated; }
            set { callaza_i_bF120060803Activated = value; }
        }

        public bool CALLAZA_p_F120060803Selected
        {
            get { return callaza_i_bF120060803Selected; }
            set { callaza_i_bF120060803Selected = value; }
        }

        public bool CALLAZA_p_F120060805Activated
        {
            get { return callaza_i_bF120060805Activated; }
            set { callaza_i_bF120060805Activated = value; }
        }

        /// <summary>
        /// Write-only; the value is read only by the activate handler.
        /// </summary>
        public bool CALLAZA_p_F120060805Selected
        {
            set { callaza_i_bF120060805Selected = value; }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Runs before the base load handling, so the toolbar and registration are in place
            // first.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The base call comes first because it assigns the out parameter BubbleEvent.
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);

            try
            {
                // When the flag is true, all four flags end false. When it is false, none of them
                // change.
                if(callaza_i_bF120060805Selected==true)
                {
                    callaza_i_bF120060805Selected = false;
                    callaza_i_bF120060805Activated = false;
                    callaza_i_bF120060803Selected = false;
                    callaza_i_bF120060803Activated = false;
                }
            }
            catch { }
        }

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Passes false for all six toolbar switches.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                CALLAZA_p_Bussiness.CALLAZA_p_FDBGND = this;
            }
            catch (Exception ex)
            {
                // Rethrows, so load failures reach the caller.
                throw ex;
            }
        }
    }
}

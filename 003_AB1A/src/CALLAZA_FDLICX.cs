/*
 * Shows one row of items per segment of the main add-on and collects a licence request from it.
 * CALLAZA_m_LoadForm, run on form load, numbers the segments from 1, adds a Hashtable for each to
 * the WORK list and fills the name and licence date items of its row. The constructor puts that
 * same ArrayList into the parameters for CALLAZA_FDLICRX, so the rows added later are seen there
 * without copying. Pressing CALLAZA_BREQ writes every row's check box into TESTOK and opens
 * CALLAZA_FDLICRX, with this form as parent, only when at least one box is ticked.
 */
using System.Collections;
using System.Collections.Generic;
using CALLAZA.Base;
using CALLAZA.Base.MainAddOn;
using SAPbouiCOM;

namespace CALLAZA.AB1A
{
    /// <summary>
    /// Licences of the segments: each segment with its version and the dates of its licence as far as the licence
    /// check (CALLAZA_m_VerifyLicences) accepts it. The ticked active segments (CALLAZA_OS{i}A) go into the licence
    /// request: CALLAZA_BREQ opens CALLAZA_FDLICRX with the list WORK.
    /// </summary>
    public class CALLAZA_FDLICX : CALLAZA.Base.Form.CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;
        private string callaza_i_sFormName = "CALLAZA_FDLICX";
        private string callaza_i_sErrMsg = string.Empty;
        private ArrayList callaza_i_alWork = new ArrayList();
        private Hashtable callaza_i_htParamsForFDLICRX = new Hashtable();

        public CALLAZA_FDLICX(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The list is stored by reference, so the entries CALLAZA_m_LoadForm adds afterwards
            // are visible under "WORK".
            callaza_i_htParamsForFDLICRX.Add("WORK", callaza_i_alWork);
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Parameters of CALLAZA_FDLICRX: "WORK" = one Hashtable a segment (INDEX, ANAM, AVER, ACOD, CLASS, DATE1, DATE2
        /// as yyyyMMdd, TESTOK = in the request, MODULS, LIC, FDLICX = the request form's values are kept in WORK[0])
        /// </summary>
        public Hashtable CALLAZA_p_ParamsForFDLICRX
        {
            get { return callaza_i_htParamsForFDLICRX; }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (pVal.ItemUID == "CALLAZA_BREQ")
            {
                bool callaza_l_bRequest = false;
                // Every row is updated, not just the rows up to the first tick, so on a second
                // press an unticked row's TESTOK goes back to false.
                foreach (Hashtable callaza_l_htSegment in callaza_i_alWork)
                {
                    CheckBox callaza_l_sboCheck = CALLAZA_p_Items["CALLAZA_OS" + callaza_l_htSegment["INDEX"].ToString() + "A"].CALLAZA_p_SboCheckBox;
                    callaza_l_htSegment["TESTOK"] = callaza_l_sboCheck.Checked;
                    // The |= keeps true once any box has been ticked.
                    callaza_l_bRequest |= callaza_l_sboCheck.Checked;
                }

                if (callaza_l_bRequest)
                {
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDLICRX", this);
                }
                else
                {
                    // Cancels the press and returns before the base handler, so only the message
                    // is shown.
                    BubbleEvent = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    return;
                }
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_LoadForm()
        {
            CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

            string callaza_l_sToday = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
            int callaza_l_iIndex = 0;
            // Each dictionary entry gives one row, and only the class of the first segment in its
            // list is used.
            foreach (KeyValuePair<string, List<CALLAZA_Segment>> callaza_l_item in CALLAZA_p_AddOn.CALLAZA_p_MainAddOn.CALLAZA_p_Segments)
            {
                // The index is incremented first, so the first segment is row 1, whose items are
                // CALLAZA_ES1N, CALLAZA_ES1L1, CALLAZA_ES1L2 and CALLAZA_OS1A. A row without those
                // items throws IndexOutOfRangeException from the item lookup.
                callaza_l_iIndex++;
                CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_l_clsSegment = callaza_l_item.Value[0].CALLAZA_p_Class;
                // The licence check runs only for active segments, because && stops at an inactive
                // one.
                bool callaza_l_bValid = callaza_l_clsSegment.CALLAZA_p_AddOnActive && callaza_l_clsSegment.CALLAZA_m_VerifyLicences();

                Hashtable callaza_l_htSegment = new Hashtable();
                callaza_l_htSegment.Add("INDEX", callaza_l_iIndex.ToString());
                callaza_l_htSegment.Add("ANAM", callaza_l_clsSegment.CALLAZA_p_AddOnName);
                callaza_l_htSegment.Add("AVER", callaza_l_clsSegment.CALLAZA_p_AddOnVersion);
                callaza_l_htSegment.Add("ACOD", callaza_l_clsSegment.CALLAZA_p_AddOnCode);
                callaza_l_htSegment.Add("CLASS", callaza_l_clsSegment);
                // Without a valid licence, both dates hold today's date in the data, while the
                // date items on the form are left empty.
                callaza_l_htSegment.Add("DATE1", callaza_l_bValid ? callaza_l_clsSegment.CALLAZA_p_DFLicenceFrom : callaza_l_sToday);
                callaza_l_htSegment.Add("DATE2", callaza_l_bValid ? callaza_l_clsSegment.CALLAZA_p_DFLicenceTo : callaza_l_sToday);
                callaza_l_htSegment.Add("TESTOK", false);
                callaza_l_htSegment.Add("MODULS", null);
                callaza_l_htSegment.Add("LIC", "N");
                callaza_l_htSegment.Add("FDLICX", false);
                callaza_i_alWork.Add(callaza_l_htSegment);

                CALLAZA_p_Items["CALLAZA_ES" + callaza_l_iIndex.ToString() + "N"].CALLAZA_p_ValueConverted = callaza_l_clsSegment.CALLAZA_p_AddOnName;
                CALLAZA_p_Items["CALLAZA_ES" + callaza_l_iIndex.ToString() + "L1"].CALLAZA_p_ValueConverted = callaza_l_bValid ? CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_clsSegment.CALLAZA_p_DFLicenceFrom) : "";
                CALLAZA_p_Items["CALLAZA_ES" + callaza_l_iIndex.ToString() + "L2"].CALLAZA_p_ValueConverted = callaza_l_bValid ? CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(callaza_l_clsSegment.CALLAZA_p_DFLicenceTo) : "";
                // The box of an inactive segment is disabled, so the user cannot tick it into the
                // request.
                CALLAZA_p_Items["CALLAZA_OS" + callaza_l_iIndex.ToString() + "A"].CALLAZA_p_SboItem.Enabled = callaza_l_clsSegment.CALLAZA_p_AddOnActive;
            }

            CALLAZA_m_ModeOk();
        }
    }
}

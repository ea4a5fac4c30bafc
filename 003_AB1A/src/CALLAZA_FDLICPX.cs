/*
 * Shows a text document in a dialog opened from a CALLAZA_FDLICRX parent form and records the
 * user's yes/no answer back on that parent. On load, CALLAZA_m_LoadForm reads the file named by
 * the parent's "File" parameter and fills its %par(...)% tokens from the parent's parameter table.
 * CALLAZA_m_Replace then either keeps or cuts marker-delimited blocks: four per module for up to
 * six modules, plus two global blocks. The result goes into the CALLAZA_TTXT item and into the
 * parent's CALLAZA_p_TextOBJ. Pressing CALLAZA_BYES or CALLAZA_BNO writes the answer into the
 * parent's state and items and closes this form. The parent must be a CALLAZA_FDLICRX, because
 * both load and button handling go through callaza_i_clsFDLICRX.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using SAPbouiCOM;

namespace CALLAZA.AB1A
{
    //TEXT FORM
    public class CALLAZA_FDLICPX : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Assigned only when the parent is a CALLAZA_FDLICRX, and then taken from the parent's
        /// add-on rather than from the add-on passed to this constructor.
        /// </summary>
        private CALLAZA_MainAddOn callaza_i_clsMainAddOn;
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Parent form; load reads its parameter table and module list, and the yes/no buttons
        /// write their result back into it.
        /// </summary>
        private CALLAZA_FDLICRX callaza_i_clsFDLICRX;
        private string callaza_i_sFormName = "CALLAZA_FDLICPX";
        /// <summary>
        /// Reused to build the localized message shown when the text file cannot be loaded.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        public CALLAZA_FDLICPX(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) :
            base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The full type name is compared with the project namespace joined directly to the
            // class name, so CALLAZA_p_ProjectNamespace must already end with the separator that
            // FullName puts before the type name.
            if ((callaza_a_ParentObject != null) && (callaza_a_ParentObject.GetType().FullName == callaza_i_clsAddOn.CALLAZA_p_ProjectNamespace + "CALLAZA_FDLICRX"))
            {
                this.callaza_i_clsFDLICRX = (CALLAZA_FDLICRX)callaza_a_ParentObject;
                callaza_i_clsMainAddOn = (CALLAZA_MainAddOn)callaza_i_clsFDLICRX.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn;
            }

        }

        //------------- public metody ----------------
        public CALLAZA_MainAddOn CALLAZA_p_MainAddOn
        {
            get { return callaza_i_clsMainAddOn; }
        }
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        //-------------- metody FORM ---------------------

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Content is filled in before the base load handler runs, so the base class sees the
            // finished text.
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Stretches the text item over the client area, leaving 10 pixels of width and 40
                // of height; e.g. a 600x400 client area gives 590x360. Errors are ignored so that
                // the base resize handler still runs.
                this.CALLAZA_p_Items["CALLAZA_TTXT"].CALLAZA_p_SboItem.Width = this.CALLAZA_p_SboForm.ClientWidth - 10;
                this.CALLAZA_p_Items["CALLAZA_TTXT"].CALLAZA_p_SboItem.Height = this.CALLAZA_p_SboForm.ClientHeight - 40;
            }
            catch { }

            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Only these two buttons are handled here; every press, handled or not, still
                // reaches the base handler below.
                if (pVal.ItemUID == "CALLAZA_BYES" || pVal.ItemUID == "CALLAZA_BNO")
                {
                    bool callaza_l_Accept = (pVal.ItemUID == "CALLAZA_BYES");

                    // The same answer is kept in three places on the parent: the property, the
                    // CALLAZA_HYES item as "Y"/"N", and the enabled state of CALLAZA_BDFLR, which
                    // is enabled only on yes.
                    callaza_i_clsFDLICRX.CALLAZA_p_Accept = callaza_l_Accept;

                    callaza_i_clsFDLICRX.CALLAZA_p_Items["CALLAZA_HYES"].CALLAZA_p_SboItem.Enabled = true;
                    callaza_i_clsFDLICRX.CALLAZA_p_Items["CALLAZA_HYES"].CALLAZA_p_ValueConverted = callaza_l_Accept ? "Y" : "N";
                    callaza_i_clsFDLICRX.CALLAZA_p_Items["CALLAZA_BDFLR"].CALLAZA_p_SboItem.Enabled = callaza_l_Accept;
                    // The parent is redrawn before this form closes. The base handler is still
                    // called after Close.
                    callaza_i_clsFDLICRX.CALLAZA_p_SboForm.Update();
                    this.CALLAZA_p_SboForm.Close();
                }

            }
            catch { }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        //-------------- metody EVENTS -------------------
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Turns all six toolbar icon flags off while this dialog is shown.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Read outside the inner try, so the file name is available to the inner error
                // message; a failure here goes to the outer catch and is rethrown.
                String callaza_l_sFile = callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["File"].ToString();
                string callaza_l_FileContent = "";
                try
                {
                    callaza_l_FileContent = CALLAZA_p_Bussiness.CALLAZA_m_GetTextFileContent(callaza_l_sFile, true, "G");
                    // String.Replace swaps every occurrence and does nothing when a token is
                    // absent. A parameter missing from the table gives null, and calling ToString
                    // on it lands in the inner catch, which shows the error message.
                    callaza_l_FileContent = callaza_l_FileContent.Replace("%par(AddOnName)%", this.CALLAZA_p_AddOn.CALLAZA_p_AddOnName);
                    callaza_l_FileContent = callaza_l_FileContent.Replace("%par(ClientName)%", callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["ClientName"].ToString());
                    callaza_l_FileContent = callaza_l_FileContent.Replace("%par(PartnerN)%", callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["PartnerN"].ToString());
                    callaza_l_FileContent = callaza_l_FileContent.Replace("%par(SenderN)%", callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["SenderN"].ToString());
                    callaza_l_FileContent = callaza_l_FileContent.Replace("%par(SenderE)%", callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["SenderE"].ToString());
                    callaza_l_FileContent = callaza_l_FileContent.Replace("%par(SenderT)%", callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["SenderT"].ToString());

                    // Must be stored as a boxed bool; it decides the global %delLS%…%delLE% block
                    // at the end.
                    bool callaza_l_LicG = (bool)callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["LicenciaG"];

                    // The list's last element is a bool flag and the rest are "name;number"
                    // strings. The flag is read and then removed so the inner loop sees only
                    // strings; e.g. ["A;2","B;0",true] gives the flag true and the list
                    // ["A;2","B;0"].
                    ArrayList callaza_l_ModulRequired = (ArrayList)callaza_i_clsFDLICRX.CALLAZA_m_ModulCount("REQ_NOT_FREE");
                    bool callaza_l_RequircmentFromCodeListNOT_FREE = (bool)callaza_l_ModulRequired[callaza_l_ModulRequired.Count - 1];
                    callaza_l_ModulRequired.RemoveAt(callaza_l_ModulRequired.Count - 1);

                    // Each entry is a Hashtable with SegmentName, LStop and Licencia. Its position
                    // in the list gives the number 1, 2, … used in the token and marker names.
                    ArrayList callaza_l_ModulArr = (ArrayList)callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICPX["SGWORK"];

                    String callaza_l_sCnt = "";
                    int callaza_l_iCnt = 0;
                    // The template has numbered slots for six modules; the slots left after the
                    // loop are cleared below.
                    const int callaza_l_iMaxCnt = 6;
                    foreach (Hashtable callaza_l_Ht in callaza_l_ModulArr)
                    {
                        callaza_l_iCnt++;
                        callaza_l_sCnt = callaza_l_iCnt.ToString();

                        string callaza_l_sModulName = callaza_l_Ht["SegmentName"].ToString();
                        callaza_l_FileContent = callaza_l_FileContent.Replace("%par(SegmentName" + callaza_l_sCnt + ")%", callaza_l_sModulName);
                        callaza_l_FileContent = callaza_l_FileContent.Replace("%par(LStop" + callaza_l_sCnt + ")%", callaza_l_Ht["LStop"].ToString());
                        // The L block of a module is kept only when its Licencia value is true.
                        CALLAZA_m_Replace(ref callaza_l_FileContent, "%delL" + callaza_l_sCnt + "S%", "%delL" + callaza_l_sCnt + "E%", (bool)callaza_l_Ht["Licencia"]);

                        int callaza_l_RequircmentFromCodeListNOT_FREE_Val = 0;
                        // Takes the number from the first entry whose name matches the module.
                        // With no match the value stays 0, so the M block is cut.
                        foreach (String callaza_l_s in callaza_l_ModulRequired)
                        {
                            String[] callaza_l_SModArrReq = callaza_l_s.Split(';');
                            if (callaza_l_SModArrReq[0] == callaza_l_sModulName)
                            {
                                callaza_l_RequircmentFromCodeListNOT_FREE_Val = CALLAZA_m_ParseInt(callaza_l_SModArrReq[1]);
                                break;
                            }
                        }
                        CALLAZA_m_Replace(ref callaza_l_FileContent, "%delM" + callaza_l_sCnt + "S%", "%delM" + callaza_l_sCnt + "E%", callaza_l_RequircmentFromCodeListNOT_FREE_Val > 0);
                        // The U block is always kept; only its markers are removed.
                        CALLAZA_m_Replace(ref callaza_l_FileContent, "%delU" + callaza_l_sCnt + "S%", "%delU" + callaza_l_sCnt + "E%", true);
                        // The X block is kept for every module except the last; e.g. with 3
                        // modules, X1 and X2 stay and X3 is cut.
                        CALLAZA_m_Replace(ref callaza_l_FileContent, "%delX" + callaza_l_sCnt + "S%", "%delX" + callaza_l_sCnt + "E%", callaza_l_iCnt < callaza_l_ModulArr.Count);
                    }

                    // Cuts all four blocks in each unused slot; e.g. 4 modules clears slots 5 and
                    // 6. With six or more modules nothing is cleared here.
                    if (callaza_l_iCnt < callaza_l_iMaxCnt)
                    {
                        for (int callaza_l_cikl = callaza_l_iCnt + 1; callaza_l_cikl <= callaza_l_iMaxCnt; callaza_l_cikl++)
                        {
                            callaza_l_sCnt = callaza_l_cikl.ToString();
                            CALLAZA_m_Replace(ref callaza_l_FileContent, "%delL" + callaza_l_sCnt + "S%", "%delL" + callaza_l_sCnt + "E%", false);
                            CALLAZA_m_Replace(ref callaza_l_FileContent, "%delM" + callaza_l_sCnt + "S%", "%delM" + callaza_l_sCnt + "E%", false);
                            CALLAZA_m_Replace(ref callaza_l_FileContent, "%delU" + callaza_l_sCnt + "S%", "%delU" + callaza_l_sCnt + "E%", false);
                            CALLAZA_m_Replace(ref callaza_l_FileContent, "%delX" + callaza_l_sCnt + "S%", "%delX" + callaza_l_sCnt + "E%", false);
                        }
                    }

                    // The global blocks are handled after the numbered ones; the L block follows
                    // LicenciaG and the M block follows the flag taken from the module list.
                    CALLAZA_m_Replace(ref callaza_l_FileContent, "%delLS%", "%delLE%", callaza_l_LicG);
                    CALLAZA_m_Replace(ref callaza_l_FileContent, "%delMS%", "%delME%", callaza_l_RequircmentFromCodeListNOT_FREE);

                    // The same final text is shown here and kept on the parent.
                    this.CALLAZA_p_Items["CALLAZA_TTXT"].CALLAZA_p_ValueConverted = callaza_l_FileContent;
                    callaza_i_clsFDLICRX.CALLAZA_p_TextOBJ = callaza_l_FileContent;
                }
                catch
                {
                    // The message text comes from the language resources, with %par1% set to the
                    // file name. Both answer buttons are disabled, so the form stays open with no
                    // answer written to the parent.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sFile);

                    this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    this.CALLAZA_p_Items["CALLAZA_BYES"].CALLAZA_p_SboItem.Enabled = false;
                    this.CALLAZA_p_Items["CALLAZA_BNO"].CALLAZA_p_SboItem.Enabled = false;
                }

            }
            catch (Exception callaza_e) { throw callaza_e; }
        }

        /// <summary>
        /// When the condition is true, only the start and end marker tokens are removed and the
        /// text between them is kept. When it is false, each span from a start marker through its
        /// end marker is removed, repeating until neither marker is left. E.g. "a%S%b%E%c" gives
        /// "abc" when true and "ac" when false. Each false round pairs the first start marker with
        /// the first end marker, so every start marker needs a matching end marker after it.
        /// </summary>
        private void CALLAZA_m_Replace(ref string callaza_a_sTxt, String callaza_a_sDeleteStart, String callaza_a_sDeleteEnd, bool callaza_a_bCondition)
        {
            try
            {
                if (callaza_a_bCondition)
                {
                    callaza_a_sTxt = callaza_a_sTxt.Replace(callaza_a_sDeleteStart, "");
                    callaza_a_sTxt = callaza_a_sTxt.Replace(callaza_a_sDeleteEnd, "");
                }
                else
                {
                    while (true)
                    {
                        int a = callaza_a_sTxt.IndexOf(callaza_a_sDeleteStart);
                        int b = callaza_a_sTxt.IndexOf(callaza_a_sDeleteEnd);

                        if (a < 0 && b < 0) break;
                        // Keeps the text before the start marker and the text after the end
                        // marker, using an empty tail when nothing follows the end marker.
                        callaza_a_sTxt = callaza_a_sTxt.Substring(0, a) + (callaza_a_sTxt.Length > b + callaza_a_sDeleteEnd.Length ?
                            callaza_a_sTxt.Substring(b + callaza_a_sDeleteEnd.Length) : "");
                    }
                }
            }
            catch (Exception callaza_e) { throw callaza_e; }
        }

    }
}

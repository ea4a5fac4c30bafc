/*
 * Runs the settings form that keeps a database login for the add-on in the user table
 * CALLAZA_XXNAS. The login is either integrated security (check box CALLAZA_HRPTIS set to "Y") or
 * a named login whose password is stored encrypted. On load the settings row is read, or a new
 * record is established, and the password is decrypted into both password fields. Event overrides
 * mark changed items, switch which fields are editable, block empty or mismatching entries, and
 * route the test button and button "1" to a connection test or a save. A save validates the
 * entries, creates or adjusts the SQL login when integrated security is off, writes the row with
 * the encrypted password as an extra value, and then rereads it.
 */
using System;
using System.Collections;
using System.Data.SqlClient;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;

using COM = SAPbobsCOM;
using UI = SAPbouiCOM;

namespace CALLAZA.AB1A {
    /// <summary>
    /// Most overridden handlers do their own work in a try block and then pass the event on to the
    /// matching base handler.
    /// </summary>
    public class CALLAZA_FDNASXX : CALLAZA.Base.Form.CALLAZA_Form {
         /// <summary>
         /// The CALLAZA_p_AddOn property reads this field, and CALLAZA_p_Bussiness reads through
         /// CALLAZA_p_AddOn.
         /// </summary>
         private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// The same table name is used to read, establish, update and delete the record, as the
        /// table of the additive value, and with an "@" prefix in the test query.
        /// </summary>
        private string callaza_i_sUserTableName = "CALLAZA_XXNAS";
        private string callaza_i_sFormName = "CALLAZA_FDNASXX";
        /// <summary>
        /// Shared scratch for message text; CALLAZA_m_WriteToSql also receives error text into it
        /// through out parameters.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Stays true until CALLAZA_m_LoadForm finishes, so the validate handler lets every field
        /// pass while values are filled in by code.
        /// </summary>
        private bool callaza_i_bLoad = true;
        /// <summary>
        /// Localized label of the combo entry for a new login, set in CALLAZA_m_LoadForm and
        /// compared with the combo selection.
        /// </summary>
        private string callaza_i_sNewUser = "";
        /// <summary>
        /// This field and the next two hold SQL texts read in the constructor; placeholders
        /// callaza_parameter1 and callaza_parameter2 in them are replaced before use.
        /// </summary>
        private string callaza_i_sSelectNastavenia = "";
        private string callaza_i_sSelectAlterPassword = "";
        private string callaza_i_sSelectVV_Logins = "";

       public CALLAZA_FDNASXX(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must be assigned before the next lines, because CALLAZA_p_Bussiness reaches the
            // add-on through this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Statement 1 fills the form data, statement 2 is run with login and password
            // substituted when a test fails, and statement 3 fills the login combo.
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectAlterPassword = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectVV_Logins = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }


        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled before the base load handling runs.
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }


        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref UI.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Items whose UID contains "CALLAZA_M" are not remembered as focused. If the UID
                // is not in the item collection, the lookup throws, the empty catch absorbs it,
                // and the base handler still runs.
                if (CALLAZA_p_Items.Count > 0 && pVal.ItemUID.IndexOf("CALLAZA_M") < 0)
                {
                    CALLAZA_p_FocusedItem = CALLAZA_p_Items[pVal.ItemUID];
                }
            }
            catch { }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref UI.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }

                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CVYB":
                        // Both sides are trimmed. If the chosen entry is the new-user label, the
                        // login field becomes editable and is emptied; otherwise it takes the
                        // chosen login and stays read-only.
                        bool bNewUser = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Trim() == callaza_i_sNewUser.Trim();

                        ArrayList callaza_i_aItems = new ArrayList();
                        callaza_i_aItems.Add("CALLAZA_ERPTN");
                        CALLAZA_m_SwitchItemsEnable(callaza_i_aItems, bNewUser);

                        ((UI.Item)CALLAZA_p_Items["CALLAZA_ERPTP"].CALLAZA_p_SboItem).Enabled = true;
                        ((UI.Item)CALLAZA_p_Items["CALLAZA_ERPTP1"].CALLAZA_p_SboItem).Enabled = true;
                        if (bNewUser)
                        {
                            CALLAZA_p_Items["CALLAZA_ERPTN"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ERPTN";
                        }
                        else
                        {
                            CALLAZA_p_Items["CALLAZA_ERPTN"].CALLAZA_p_ValueConverted = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted;
                            CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ERPTP";
                        }
                        CALLAZA_p_Items["CALLAZA_ERPTP"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_ERPTP1"].CALLAZA_p_ValueConverted = "";

                        // Sets the test button to match the form mode after the changes above.
                        CALLAZA_m_SwitchTest();
                        break;
                }

            }
            catch { }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref UI.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BTST":
                        // The test runs only in OK mode, which is the same condition
                        // CALLAZA_m_SwitchTest uses to enable the button.
                        if (pVal.FormMode != (int)UI.BoFormMode.fm_OK_MODE) { break; }
                        CALLAZA_m_TestConnection(true);
                        break;
                    case "1":
                        // The save runs only in update mode. Its outcome does not touch
                        // BubbleEvent, so the base handler runs afterwards in every case.
                        if (pVal.FormMode != (int)UI.BoFormMode.fm_UPDATE_MODE) { break; }
                        CALLAZA_m_AktualizujNastavenie();
                        break;
                }
            }
            catch { }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref UI.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Items whose UID starts with "CALLAZA_H" are marked changed even when
                // pVal.ItemChanged is false. The non-short-circuit | evaluates both sides.
                if (pVal.ItemUID.StartsWith("CALLAZA_H") | pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }

                switch (pVal.ItemUID)
                {
                    // Toggling the check box, or pressing "1" once the save has run, reapplies
                    // which fields are editable.
                    case "CALLAZA_HRPTIS":
                        CALLAZA_m_HandleItems();
                        break;
                    case "1":
                        CALLAZA_m_HandleItems();
                        break;
                }
            }
            catch (Exception e) { throw e; }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref UI.ItemEvent pVal, out bool BubbleEvent)
        {
            // Assigned first because it is an out parameter and the method can end without calling
            // base.
            BubbleEvent = true;

            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }

                // With integrated security on, no login or password is required, so every field
                // passes.
                bool bDefault = CALLAZA_p_Items["CALLAZA_HRPTIS"].CALLAZA_p_ValueConverted == "Y";

                switch (pVal.ItemUID)
                {
                    case "CALLAZA_ERPTN":
                        // For example, if the user empties the login field after loading with a
                        // named login, BubbleEvent becomes false, message 01 is shown, and base
                        // validation is skipped.
                        if (callaza_i_bLoad || bDefault || CALLAZA_p_Items["CALLAZA_ERPTN"].CALLAZA_p_ValueConverted != "") { break; }
                        BubbleEvent = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        break;
                    case "CALLAZA_ERPTP":
                        if (callaza_i_bLoad || bDefault || CALLAZA_p_Items["CALLAZA_ERPTP"].CALLAZA_p_ValueConverted != "") { break; }
                        BubbleEvent = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_03");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        break;
                    case "CALLAZA_ERPTP1":
                        // The confirmation passes whenever it equals the password field, even when
                        // both are empty; an empty password is caught by the CALLAZA_ERPTP case.
                        if (callaza_i_bLoad || bDefault || (CALLAZA_p_Items["CALLAZA_ERPTP1"].CALLAZA_p_ValueConverted == CALLAZA_p_Items["CALLAZA_ERPTP"].CALLAZA_p_ValueConverted)) { break; }
                        BubbleEvent = false;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_02");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        break;
                }

            }
            catch { }

            // Base validation runs only when no check blocked the event, and base then sets
            // BubbleEvent.
            if (BubbleEvent)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref UI.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }

                // After every validation the test button follows the form mode again.
                CALLAZA_m_SwitchTest();
            }
            catch { }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref UI.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // When the form data process flags the record as only established, it is deleted
                // by its primary key when the form closes.
                if (CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
                {
                    CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted);
                }
            }
            catch { }
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }



        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
                // When no row exists, a new record is established. Its key goes into the primary
                // key item so later update and delete calls address it; on failure the error is
                // shown and loading continues.
                if (CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount == 0)
                {
                    string sPrimaryKey = "";
                    CALLAZA_RecordResult clsRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out sPrimaryKey);
                    if (!clsRecordResult.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = sPrimaryKey;
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
                else
                {
                    // When a row exists, items are filled from row 0.
                    CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
                }

                // The stored value is encrypted. It is decrypted with the same "G" argument that
                // CALLAZA_m_ValidateRptuser passes to CALLAZA_m_EncryptDataG, then copied into the
                // confirmation field so both fields start equal.
                string sPassword = CALLAZA_p_Items["CALLAZA_ERPTP"].CALLAZA_p_ValueConverted;
                sPassword = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("G", sPassword);
                CALLAZA_p_Items["CALLAZA_ERPTP"].CALLAZA_p_ValueConverted = sPassword;
                CALLAZA_p_Items["CALLAZA_ERPTP1"].CALLAZA_p_ValueConverted = sPassword;

                // The label must be loaded before any combo selection is compared with it. Here it
                // replaces callaza_parameter1 in statement 3 before the combo values are set.
                callaza_i_sNewUser = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                UI.ComboBox oCmbCvyb = CALLAZA_p_Items["CALLAZA_CVYB"].CALLAZA_p_SboComboBox;
                CALLAZA_m_SetItemValidValuesDB(oCmbCvyb, callaza_i_sSelectVV_Logins.Replace("callaza_parameter1", callaza_i_sNewUser), false);

                if (!CALLAZA_p_SboForm.Selected)
                {
                    CALLAZA_p_SboForm.Select();
                }
                // OK mode is set before editability and the test button are evaluated, and
                // callaza_i_bLoad is cleared last so validation stays off for the whole load.
                CALLAZA_m_ModeOk();
                CALLAZA_m_HandleItems();
                callaza_i_bLoad = false;
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        private void CALLAZA_m_HandleItems()
        {
            try
            {
                // The login field is always made read-only here; only the combo's new-user entry
                // makes it editable.
                ArrayList callaza_i_aItems = new ArrayList();
                callaza_i_aItems.Add("CALLAZA_ERPTN");

                CALLAZA_m_SwitchItemsEnable(callaza_i_aItems, false);

                bool bDefault = CALLAZA_p_Items["CALLAZA_HRPTIS"].CALLAZA_p_ValueConverted == "Y";

                callaza_i_aItems.Clear();
                callaza_i_aItems.Add("CALLAZA_CVYB");
                callaza_i_aItems.Add("CALLAZA_ERPTP");
                callaza_i_aItems.Add("CALLAZA_ERPTP1");
                // For example, a check box value of "Y" gives bDefault true, which disables the
                // combo and both password fields; any other value enables them.
                CALLAZA_m_SwitchItemsEnable(callaza_i_aItems, !bDefault);

                CALLAZA_m_SwitchTest();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// The test button is enabled only in OK mode. Exceptions are rethrown as a new Exception
        /// that carries only the message.
        /// </summary>
        private void CALLAZA_m_SwitchTest()
        {
            try
            {
                ((UI.Item)CALLAZA_p_Items["CALLAZA_BTST"].CALLAZA_p_SboItem).Enabled = (this.CALLAZA_p_SboForm.Mode == UI.BoFormMode.fm_OK_MODE);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns true when at least the first step succeeded. When callaza_a_bMsg is true, a
        /// message box reports the outcome.
        /// </summary>
        private bool CALLAZA_m_TestConnection(bool callaza_a_bMsg)
        {
            bool bWrite = false;
            SqlConnection clsSqlConnection = null;

            try
            {
                // Invalid entries return false here, after CALLAZA_m_ValidateRptuser has shown
                // why. When the entries are valid, that call also refills the additive values.
                if (CALLAZA_m_ValidateRptuser())
                {
                    SqlConnectionStringBuilder callaza_i_clsConnectionBuilder = new SqlConnectionStringBuilder();
                    // Server and database come from the connected company; only the credentials
                    // depend on the form.
                    callaza_i_clsConnectionBuilder.DataSource = CALLAZA_p_SboCompany.Server;
                    callaza_i_clsConnectionBuilder.InitialCatalog = CALLAZA_p_SboCompany.CompanyDB;
                    if (CALLAZA_p_Items["CALLAZA_HRPTIS"].CALLAZA_p_ValueConverted == "Y")
                    {
                        // Integrated security connects with the Windows identity, so user and
                        // password are blanked.
                        callaza_i_clsConnectionBuilder.IntegratedSecurity = true;
                        callaza_i_clsConnectionBuilder.UserID = "";
                        callaza_i_clsConnectionBuilder.Password = "";
                    }
                    else
                    {
                        callaza_i_clsConnectionBuilder.IntegratedSecurity = false;
                        // Otherwise the typed login and the decrypted password from the form
                        // fields are used.
                        callaza_i_clsConnectionBuilder.UserID = CALLAZA_p_Items["CALLAZA_ERPTN"].CALLAZA_p_ValueConverted;
                        callaza_i_clsConnectionBuilder.Password = CALLAZA_p_Items["CALLAZA_ERPTP"].CALLAZA_p_ValueConverted;
                    }
                    clsSqlConnection = new SqlConnection(callaza_i_clsConnectionBuilder.ConnectionString);
                    clsSqlConnection.Open();

                    // The three steps add 1, 10 and 100, so the sum records which of them
                    // succeeded. For example, a successful read, a failed table test and a
                    // successful procedure step give 101.
                    int iSuccessCode = 0;
                    string callaza_i_sExceptionDescription = "";
                    SqlCommand callaza_i_clsCommand = null;
                    SqlDataReader callaza_i_clsDataReader = null;
                    try
                    {
                        string sQruSql = "";
                        if (iSuccessCode == 0)
                        {
                            try
                            {
                                // Step 1 counts the rows of the "@"-prefixed user table, which
                                // shows the login can read it.
                                sQruSql = "SELECT COUNT(1) FROM \"@" + callaza_i_sUserTableName + "\"";
                                callaza_i_clsCommand = new SqlCommand(sQruSql, clsSqlConnection);
                                callaza_i_clsDataReader = callaza_i_clsCommand.ExecuteReader();
                                if (callaza_i_clsDataReader.Read())
                                {
                                    iSuccessCode = iSuccessCode + 1;
                                    // The reader is disposed because the same command and
                                    // connection are reused below. SqlConnection without MARS
                                    // accepts no further command while a reader is open.
                                    callaza_i_clsDataReader.Dispose();
                                }
                            }
                            catch (Exception e) { callaza_i_sExceptionDescription = e.Message; }
                        }
                        // Steps 2 and 3 each run only if step 1 succeeded; step 3 does not depend
                        // on step 2.
                        if (iSuccessCode > 0)
                        {
                            try
                            {
                                // Step 2 drops any existing copy of a scratch table in dbo, then
                                // creates it, inserts a row and drops it again, which shows create
                                // and write rights.
                                sQruSql = "IF EXISTS (SELECT 1 FROM sys.objects WHERE object_id=OBJECT_ID('[dbo].[CALLAZA_TST]') AND type='U') DROP TABLE [dbo].[CALLAZA_TST];";
                                sQruSql = sQruSql + "CREATE TABLE [dbo].[CALLAZA_TST] ([A] [int] NULL);";
                                sQruSql = sQruSql + "INSERT INTO [dbo].[CALLAZA_TST] ([A]) VALUES (1);";
                                sQruSql = sQruSql + "DROP TABLE [dbo].[CALLAZA_TST]";
                                callaza_i_clsCommand.CommandText = sQruSql;
                                callaza_i_clsCommand.ExecuteNonQuery();
                                iSuccessCode = iSuccessCode + 10;
                            }
                            catch (Exception e) { callaza_i_sExceptionDescription = e.Message; }
                        }

                        if (iSuccessCode > 0)
                        {
                            try
                            {
                                // Step 3 runs the add-on's batch procedure only if it exists. The
                                // procedure name comes from the prefix namespace and add-on code.
                                // When the procedure is missing, the statement still succeeds and
                                // the 100 is still added.
                                string callaza_l_sSqlSpName = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_BatchActionsX";
                                sQruSql = "IF EXISTS (SELECT 1 FROM sys.objects WHERE object_id=OBJECT_ID('[dbo].[" + callaza_l_sSqlSpName + "]') AND type='P') " +
                                    "EXECUTE [dbo].[" + callaza_l_sSqlSpName + "] '" +
                                    CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + "','" +
                                    CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "','" +
                                    CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "'";
                                callaza_i_clsCommand.CommandText = sQruSql;
                                callaza_i_clsCommand.ExecuteNonQuery();
                                iSuccessCode = iSuccessCode + 100;
                            }
                            catch (Exception e) { callaza_i_sExceptionDescription = e.Message; }
                        }
                    }
                    catch (Exception e) { callaza_i_sExceptionDescription = e.Message; }
                    finally
                    {
                        // Runs whether or not the steps failed. The outer catch handles only
                        // failures raised before this point that escaped, such as a failure to
                        // open the connection.
                        if (callaza_i_clsDataReader != null) { callaza_i_clsDataReader.Dispose(); callaza_i_clsDataReader = null; }
                        if (callaza_i_clsCommand != null) { callaza_i_clsCommand.Dispose(); callaza_i_clsCommand = null; }
                        clsSqlConnection.Close();
                    }
                    // Each possible sum selects a message: 0 gives the failure text plus the last
                    // exception, and 1, 11, 101 and 111 give their own texts. Every nonzero sum
                    // makes the method return true.
                    switch (iSuccessCode)
                    {
                        case 0:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_02");
                            if (callaza_i_sExceptionDescription != "")
                            {
                                callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + callaza_i_sExceptionDescription;
                            }
                            break;
                        case 1:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_03");
                            bWrite = true;
                            break;
                        case 11:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_04");
                            bWrite = true;
                            break;
                        case 111:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_01");
                            bWrite = true;
                            break;
                        case 101:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_05");
                            bWrite = true;
                            break;
                    }
                    if (callaza_a_bMsg)
                    {
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception e)
            {
                // Reached mainly when building or opening the connection fails. For example, a
                // wrong password shows the failure text with the SQL error and returns false.
                if (callaza_a_bMsg)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_02");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + e.Message, 1, "", "", "");
                }
                if (clsSqlConnection != null) { clsSqlConnection.Dispose(); clsSqlConnection = null; }
            }

            return bWrite;
        }

        private bool CALLAZA_m_WriteToSql()
        {
            bool callaza_l_bResult = false;

            try
            {
                bool bWrite = false;
                string callaza_l_sLogin = CALLAZA_p_Items["CALLAZA_ERPTN"].CALLAZA_p_ValueConverted;
                string callaza_l_sPassword = CALLAZA_p_Items["CALLAZA_ERPTP"].CALLAZA_p_ValueConverted;

                // Handling of the returned code: 100 or more counts as done; 0 to 99 needs the
                // checks below; -1 shows callaza_i_sErrMsg; lower codes give false with no
                // message.
                int iCreateSuccessCode = CALLAZA_p_Bussiness.CALLAZA_m_CreateDbUser(callaza_l_sLogin, callaza_l_sPassword, out callaza_i_sErrMsg);
                if (iCreateSuccessCode >= 100)
                {
                    bWrite = true;
                }
                else if (iCreateSuccessCode > -1)
                {
                    // The test runs without messages; if the login already connects with this
                    // password, nothing else is done.
                    if (CALLAZA_m_TestConnection(false))
                    {
                        bWrite = true;
                    }
                    else
                    {
                        // Otherwise statement 2 runs with single quotes doubled for SQL string
                        // literals, so a password ab'c is inserted as ab''c.
                        string callaza_l_sSelect = callaza_i_sSelectAlterPassword.Replace("callaza_parameter1", (callaza_l_sLogin ?? "").Replace("'", "''"));
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", (callaza_l_sPassword ?? "").Replace("'", "''"));
                        if (CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect, out callaza_i_sErrMsg))
                        {
                            bWrite = true;
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                }
                else if (iCreateSuccessCode == -1)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }

                if (bWrite)
                {
                    callaza_l_bResult = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_bResult;
        }


        /// <summary>
        /// Save path, called from button "1" in update mode.
        /// </summary>
        private void CALLAZA_m_AktualizujNastavenie()
        {
            string callaza_i_sMessage = "";

            // Mandatory items are checked first; if any are missing, only the returned message is
            // shown and nothing is written.
            if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_i_sMessage))
            {
                if (CALLAZA_m_ValidateNastavenie())
                {
                    // CALLAZA_p_AdditiveValues carries the encrypted password set by
                    // CALLAZA_m_ValidateRptuser, written to U_CALLAZA_RPTP together with the
                    // changed items.
                    CALLAZA_RecordResult callaza_l_clsRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);

                    // The row is reread and the password field decrypted whether or not the update
                    // failed.
                    CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                    CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
                    CALLAZA_p_Items["CALLAZA_ERPTP"].CALLAZA_p_ValueConverted = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("G", CALLAZA_p_Items["CALLAZA_ERPTP"].CALLAZA_p_ValueConverted);

                    if (callaza_l_clsRecordResult.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                    else
                    {
                        UI.ComboBox oCmbCvyb = CALLAZA_p_Items["CALLAZA_CVYB"].CALLAZA_p_SboComboBox;
                        // After a successful update the combo list is rebuilt from statement 3.
                        CALLAZA_m_SetItemValidValuesDB(oCmbCvyb, callaza_i_sSelectVV_Logins.Replace("callaza_parameter1", callaza_i_sNewUser), true);
                    }
                }
            }
            else
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sMessage, 1, "", "", "");
            }
        }

        /// <summary>
        /// Returns true when the entries are valid and, for a named login, CALLAZA_m_WriteToSql
        /// succeeded; with integrated security no server-side step runs.
        /// </summary>
        private bool CALLAZA_m_ValidateNastavenie()
        {
            bool callaza_l_bResult = false;

            try
            {
                bool bFine = this.CALLAZA_m_ValidateRptuser();
                if (bFine)
                {
                    bool callaza_l_bDefault = CALLAZA_p_Items["CALLAZA_HRPTIS"].CALLAZA_p_ValueConverted == "Y";

                    bool bTest = false;
                    if (!callaza_l_bDefault)
                    {
                        bTest = CALLAZA_m_WriteToSql();
                    }
                    else
                    {
                        bTest = true;
                    }

                    callaza_l_bResult = bTest;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_bResult;
        }

        /// <summary>
        /// Ak sú vyplnené údaje pre rptuser
        /// </summary>
        /// <returns></returns>
        private bool CALLAZA_m_ValidateRptuser()
        {
            // Checks run in the order login, match, password and stop at the first failure with
            // its own message; with integrated security all of them are skipped.
            bool callaza_l_bResult = true;

            try
            {
                string callaza_l_sLogin = CALLAZA_p_Items["CALLAZA_ERPTN"].CALLAZA_p_ValueConverted;
                string callaza_l_sPassword = CALLAZA_p_Items["CALLAZA_ERPTP"].CALLAZA_p_ValueConverted;
                string callaza_l_sPasswordVal = CALLAZA_p_Items["CALLAZA_ERPTP1"].CALLAZA_p_ValueConverted;

                bool callaza_l_bDefault = CALLAZA_p_Items["CALLAZA_HRPTIS"].CALLAZA_p_ValueConverted == "Y";
                if (!callaza_l_bDefault)
                {
                    callaza_l_bResult = callaza_l_bResult & (callaza_l_sLogin != "");
                    if (!callaza_l_bResult)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateRptuser_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    else
                    {
                        // For example, password "abc" with confirmation "abd" gives false and
                        // message 02. If both are empty they match, and the next check gives
                        // message 03.
                        callaza_l_bResult = callaza_l_bResult & (callaza_l_sPasswordVal == callaza_l_sPassword);
                        if (!callaza_l_bResult)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateRptuser_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        else
                        {
                            callaza_l_bResult = callaza_l_bResult & (callaza_l_sPassword != "");
                            if (!callaza_l_bResult)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateRptuser_03");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                    }
                }

                // On success the additive values are reset to hold only the encrypted password
                // field, so both the test and the save refresh what a later update writes.
                if (callaza_l_bResult)
                {
                    CALLAZA_p_AdditiveValues.Clear();

                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add(
                        "CALLAZA_RPTP",
                        callaza_i_sUserTableName,
                        "U_CALLAZA_RPTP",
                        CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("G", callaza_l_sPassword)
                    );
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_bResult;
        }
    }
}

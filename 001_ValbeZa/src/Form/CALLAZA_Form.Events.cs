/*
 * Hands SAP's item, form-data, right-click, toolbar and menu events for one form to overridable
 * methods. The split is by event type or menu UID, and by whether SAP calls before or after its
 * own action. Each dispatcher sets BubbleEvent to true, passes it as an out parameter to the
 * selected hook, and returns it to SAP; event types and UIDs without a case keep true and reach no
 * hook. An exception from a hook is caught in its dispatcher, turned into BubbleEvent = false and
 * handed to CALLAZA_m_ShowError instead of propagating to the caller.
 */
using System;
using SAPbouiCOM;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// Routing of SAP's events of the form to its hooks: the protected virtual CALLAZA_m_&lt;EVENT&gt;_BeforeAction{TRUE|FALSE}
    /// the forms override (calling the base, which sets BubbleEvent to true); an event and BeforeAction no form
    /// overrides has no hook. BubbleEvent = false in a BeforeAction TRUE hook stops SAP's action and the FALSE pass.
    /// </summary>
    public partial class CALLAZA_Form
    {
        #region EVENT ROUTING

        /// <summary>
        /// Item events of the form (SAP ItemEvent), by event type and BeforeAction.
        /// </summary>
        public void CALLAZA_m_HandleFormEvent(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // This is the default for event types that have no case below. The out parameter must
            // be assigned on every path before the method returns.
            BubbleEvent = true;

            try
            {
                // The before pass routes only seven event types. Combo select, resize, activate,
                // choose-from-list, got and lost focus, grid sort and form load reach a hook only
                // after SAP's action.
                if (pVal.BeforeAction)
                {
                    switch (pVal.EventType)
                    {
                        case BoEventTypes.et_ITEM_PRESSED:
                            CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_FORM_CLOSE:
                            CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_CLICK:
                            CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_VALIDATE:
                            CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_MATRIX_LINK_PRESSED:
                            CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_DOUBLE_CLICK:
                            CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_KEY_DOWN:
                            CALLAZA_m_KEY_DOWN_BeforeActionTRUE(ref pVal, out BubbleEvent);
                            break;
                    }
                }
                else
                {
                    switch (pVal.EventType)
                    {
                        case BoEventTypes.et_ITEM_PRESSED:
                            CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_FORM_CLOSE:
                            CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_COMBO_SELECT:
                            CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_FORM_RESIZE:
                            CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_FORM_ACTIVATE:
                            CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_CHOOSE_FROM_LIST:
                            CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_CLICK:
                            CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_VALIDATE:
                            CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_GOT_FOCUS:
                            CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_LOST_FOCUS:
                            CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_MATRIX_LINK_PRESSED:
                            CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_DOUBLE_CLICK:
                            CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_KEY_DOWN:
                            CALLAZA_m_KEY_DOWN_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_GRID_SORT:
                            CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                        case BoEventTypes.et_FORM_LOAD:
                            CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref pVal, out BubbleEvent);
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                // A throwing hook counts as a refusal: in a before pass it stops SAP's action just
                // as a hook returning false would. The text passed on is the enum name of the
                // event type, for example et_VALIDATE.
                BubbleEvent = false;
                CALLAZA_m_ShowError(pVal.EventType.ToString(), exc);
            }
        }

        /// <summary>
        /// Data events of the form (SAP FormDataEvent) after SAP's action, by event type.
        /// </summary>
        public void CALLAZA_m_HandleFormDataEvent(ref SAPbouiCOM.BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                // Data events in the before pass reach no hook and keep BubbleEvent true, so SAP
                // goes on with adding or loading the record.
                if (!BusinessObjectInfo.BeforeAction)
                {
                    switch (BusinessObjectInfo.EventType)
                    {
                        case BoEventTypes.et_FORM_DATA_ADD:
                            CALLAZA_m_FORM_DATA_ADD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
                            break;
                        case BoEventTypes.et_FORM_DATA_LOAD:
                            CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref BusinessObjectInfo, out BubbleEvent);
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                BubbleEvent = false;
                CALLAZA_m_ShowError(BusinessObjectInfo.EventType.ToString(), exc);
            }
        }

        /// <summary>
        /// Right click on the form (SAP RightClickEvent).
        /// </summary>
        public void CALLAZA_m_HandleRightClickEvent(ref SAPbouiCOM.ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                // Right click has no event-type switch, so both passes of every call reach a hook.
                if (ContextMenuInfo.BeforeAction)
                    CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent);
                else
                    CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);
            }
            catch (Exception exc)
            {
                BubbleEvent = false;
                CALLAZA_m_ShowError("RIGHT_CLICK", exc);
            }
        }

        /// <summary>
        /// Toolbar of the form: Find (1281), Add (1282), Next (1288), Previous (1289), First (1290), Last (1291) record.
        /// </summary>
        public void CALLAZA_m_HandleToolBarEvent(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                // The menu UID alone picks the record operation, and inside each case BeforeAction
                // picks the TRUE or FALSE hook. All six operations therefore have both passes.
                switch (pVal.MenuUID)
                {
                    case "1281":
                        if (pVal.BeforeAction)
                            CALLAZA_m_RecordFind_BeforeActionTRUE(ref pVal, out BubbleEvent);
                        else
                            CALLAZA_m_RecordFind_BeforeActionFALSE(ref pVal, out BubbleEvent);
                        break;
                    case "1282":
                        if (pVal.BeforeAction)
                            CALLAZA_m_RecordAdd_BeforeActionTRUE(ref pVal, out BubbleEvent);
                        else
                            CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
                        break;
                    case "1288":
                        if (pVal.BeforeAction)
                            CALLAZA_m_RecordNext_BeforeActionTRUE(ref pVal, out BubbleEvent);
                        else
                            CALLAZA_m_RecordNext_BeforeActionFALSE(ref pVal, out BubbleEvent);
                        break;
                    case "1289":
                        if (pVal.BeforeAction)
                            CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref pVal, out BubbleEvent);
                        else
                            CALLAZA_m_RecordPrevious_BeforeActionFALSE(ref pVal, out BubbleEvent);
                        break;
                    case "1290":
                        if (pVal.BeforeAction)
                            CALLAZA_m_RecordFirst_BeforeActionTRUE(ref pVal, out BubbleEvent);
                        else
                            CALLAZA_m_RecordFirst_BeforeActionFALSE(ref pVal, out BubbleEvent);
                        break;
                    case "1291":
                        if (pVal.BeforeAction)
                            CALLAZA_m_RecordLast_BeforeActionTRUE(ref pVal, out BubbleEvent);
                        else
                            CALLAZA_m_RecordLast_BeforeActionFALSE(ref pVal, out BubbleEvent);
                        break;
                }
            }
            catch (Exception exc)
            {
                BubbleEvent = false;
                // Errors are reported under the menu UID, for example "1288" for Next record.
                CALLAZA_m_ShowError(pVal.MenuUID, exc);
            }
        }

        /// <summary>
        /// SAP's menus of the form, and the form's own right-click entries CALLAZA_&lt;same UID&gt;: Add Row (1292),
        /// Delete Row (1293), Duplicate Row (1294), Copy from Cell Below (1296), Close (1286), Sort Table (4869, 4870).
        /// </summary>
        public void CALLAZA_m_HandleSysMenuEvent(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                // Strips the eight-character CALLAZA_ prefix so that the form's own right-click
                // entries share SAP's cases; "CALLAZA_1293" becomes "1293". The test is
                // case-sensitive, and UIDs without the prefix pass through unchanged.
                string callaza_l_sMenuUID = pVal.MenuUID.StartsWith("CALLAZA_") ? pVal.MenuUID.Substring(8) : pVal.MenuUID;

                switch (callaza_l_sMenuUID)
                {
                    // Add Row, Duplicate Row and Copy from Cell Below reach a hook only before
                    // SAP's action. A form can refuse them but gets no call after they are done.
                    case "1292":
                        if (pVal.BeforeAction)
                            CALLAZA_m_RowAdd_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                        break;
                    case "1293":
                        if (pVal.BeforeAction)
                            CALLAZA_m_RowDelete_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                        else
                            CALLAZA_m_RowDelete_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                        break;
                    case "1294":
                        if (pVal.BeforeAction)
                            CALLAZA_m_RowDuplicate_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                        break;
                    case "1296":
                        if (pVal.BeforeAction)
                            CALLAZA_m_CopyFromCellBelow_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                        break;
                    case "1286":
                        if (pVal.BeforeAction)
                            CALLAZA_m_Close_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                        else
                            CALLAZA_m_Close_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                        break;
                    // Both sort UIDs share one hook that runs only after SAP has sorted. pVal
                    // still carries the original UID, prefix included, so the two can be told
                    // apart.
                    case "4869":
                    case "4870":
                        if (!pVal.BeforeAction)
                            CALLAZA_m_SortTable_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
                        break;
                }
            }
            catch (Exception exc)
            {
                BubbleEvent = false;
                // The unstripped UID is reported, so an error from a right-click entry shows with
                // its CALLAZA_ prefix.
                CALLAZA_m_ShowError(pVal.MenuUID, exc);
            }
        }

        #endregion

        #region HOOKS

        /// <summary>
        /// After the form is loaded (its items, matrices and data sources are ready).
        /// </summary>
        protected virtual void CALLAZA_m_FormLoadEvent()
        {
        }

        /// <summary>
        /// An override that does not call the base must assign BubbleEvent itself on every path, as
        /// the out parameter requires. Calling the base first and then setting false is how a hook
        /// refuses.
        /// </summary>
        protected virtual void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Runs after SAP has handled the press, so the press itself can no longer be refused here.
        /// </summary>
        protected virtual void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// The before pass of closing the form through its item event. Returning false here keeps
        /// the form open.
        /// </summary>
        protected virtual void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Runs after SAP's action, once the close has already been accepted.
        /// </summary>
        protected virtual void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Combo selection, resize and activation have only after-action hooks, so there is no
        /// before pass in which to refuse them.
        /// </summary>
        protected virtual void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Choose-from-list results arrive only here, after SAP's action, because the dispatcher
        /// routes no before pass for this event type.
        /// </summary>
        protected virtual void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Validation before SAP accepts the value. Returning false stops the validation from
        /// passing.
        /// </summary>
        protected virtual void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Got focus and lost focus reach only after-action hooks.
        /// </summary>
        protected virtual void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Before SAP follows the link arrow in a matrix cell. Returning false stops SAP's own
        /// handling of the link.
        /// </summary>
        protected virtual void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_DOUBLE_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Key presses can be refused here, before SAP handles them.
        /// </summary>
        protected virtual void CALLAZA_m_KEY_DOWN_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_KEY_DOWN_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Grid sorting reaches only this after-action hook.
        /// </summary>
        protected virtual void CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// The form load reported as an item event. CALLAZA_m_FormLoadEvent is a separate hook that
        /// this dispatcher does not call.
        /// </summary>
        protected virtual void CALLAZA_m_FORM_LOAD_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Before the context menu opens. Entries the form adds for its own menus carry the
        /// CALLAZA_ prefix that CALLAZA_m_HandleSysMenuEvent strips.
        /// </summary>
        protected virtual void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Data events reach hooks only after SAP has added or loaded the record.
        /// </summary>
        protected virtual void CALLAZA_m_FORM_DATA_ADD_BeforeActionFALSE(ref SAPbouiCOM.BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_FORM_DATA_LOAD_BeforeActionFALSE(ref SAPbouiCOM.BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Before switching to Find. Returning false keeps the form as it is.
        /// </summary>
        protected virtual void CALLAZA_m_RecordFind_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_RecordFind_BeforeActionFALSE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Before Add. Returning false stops SAP's Add action.
        /// </summary>
        protected virtual void CALLAZA_m_RecordAdd_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Record navigation: Next, Previous, First and Last all follow this pattern. Returning
        /// false in the before pass keeps the current record in place.
        /// </summary>
        protected virtual void CALLAZA_m_RecordNext_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_RecordNext_BeforeActionFALSE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_RecordPrevious_BeforeActionFALSE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_RecordFirst_BeforeActionFALSE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_RecordLast_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_RecordLast_BeforeActionFALSE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Row hooks receive the form by ref alongside the menu event, unlike the toolbar hooks,
        /// which receive only the menu event.
        /// </summary>
        protected virtual void CALLAZA_m_RowAdd_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_RowDelete_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_RowDelete_BeforeActionFALSE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_RowDuplicate_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_CopyFromCellBelow_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Closing through menu 1286 reaches these hooks, while closing through the form's item
        /// event reaches the FORM_CLOSE hooks. The two paths are separate.
        /// </summary>
        protected virtual void CALLAZA_m_Close_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        protected virtual void CALLAZA_m_Close_BeforeActionFALSE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        /// <summary>
        /// Only the after pass of sorting arrives here, for either sort UID.
        /// </summary>
        protected virtual void CALLAZA_m_SortTable_BeforeActionFALSE(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }

        #endregion
    }
}

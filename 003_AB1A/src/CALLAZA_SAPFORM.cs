/*
 * Handles record navigation menu events by briefly unhooking the menu event handlers of segment
 * add-ons and restoring them later. Each of the six navigation handlers (find, add, first,
 * previous, next and last) calls CALLAZA_m_UnregistryMenuEventForSAPFORM before its base handler.
 * That method unregisters the menu events of qualifying segment add-ons, then starts a background
 * thread that waits five seconds and registers them again. The thread field is shared between
 * calls, so a new navigation aborts a still-running thread and starts a fresh wait.
 */
using System.Collections.Generic;
using System.Threading;

using CALLAZA.Base.Form;
using MainAddOn = CALLAZA.AB1A;
using AddOn = CALLAZA.AB1A;

namespace CALLAZA.AB1A
{
    public class CALLAZA_SAPFORM : CALLAZA_Form
    {
        private MainAddOn.CALLAZA_MainAddOn callaza_i_clsMainAddOn;
        private AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Holds the thread for the pending re-registration; it is null until the first navigation
        /// event.
        /// </summary>
        private Thread callaza_i_tWaitingThread;

        #region Constructor
        public CALLAZA_SAPFORM(AddOn.CALLAZA_AddOn callaza_a_clsAddOn,
            string callaza_a_sFormName,
            object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn,
            callaza_a_sFormName,
            callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The main add-on comes from the add-on passed in, and its segment map decides which
            // add-ons are unhooked.
            callaza_i_clsMainAddOn = (MainAddOn.CALLAZA_MainAddOn)callaza_a_clsAddOn.CALLAZA_p_MainAddOn;
        }
        #endregion Constructor

        public AddOn.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        #region Navigations Events

        protected override void CALLAZA_m_RecordFind_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_m_UnregistryMenuEventForSAPFORM();
            base.CALLAZA_m_RecordFind_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RecordAdd_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_m_UnregistryMenuEventForSAPFORM();
            base.CALLAZA_m_RecordAdd_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_m_UnregistryMenuEventForSAPFORM();
            base.CALLAZA_m_RecordFirst_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_m_UnregistryMenuEventForSAPFORM();
            base.CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_m_UnregistryMenuEventForSAPFORM();
            base.CALLAZA_m_RecordNext_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            this.CALLAZA_m_UnregistryMenuEventForSAPFORM();
            base.CALLAZA_m_RecordLast_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion Navigations Events

        #region For SAPFORM
        private void CALLAZA_m_UnregistryMenuEventForSAPFORM()
        {
            // A thread still alive from an earlier navigation is aborted, so only one
            // re-registration is pending at a time.
            if (this.callaza_i_tWaitingThread != null && this.callaza_i_tWaitingThread.IsAlive)
            {
                this.callaza_i_tWaitingThread.Abort();
            }

            if (callaza_i_clsMainAddOn.CALLAZA_p_Segments.Count > 0)
            {
                foreach (KeyValuePair<string, List<CALLAZA.Base.MainAddOn.CALLAZA_Segment>> item in callaza_i_clsMainAddOn.CALLAZA_p_Segments)
                {
                    // Only the first segment in each list is used to reach that entry's add-on.
                    CALLAZA.Base.MainAddOn.CALLAZA_Segment segment = item.Value[0];

                    CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_tAddOn = segment.CALLAZA_p_Class;
                    // An add-on is unhooked only when the main add-on reports all OK, the add-on
                    // is active and it has not registered toolbar events for SAPFORM.
                    if (callaza_i_clsMainAddOn.CALLAZA_p_AddOnAllOK && callaza_tAddOn.CALLAZA_p_AddOnActive && !callaza_tAddOn.CALLAZA_p_RegisteredToolBarEventForSAPFORM)
                    {
                        callaza_tAddOn.CALLAZA_m_UnRegistryEvents(callaza_tAddOn.CALLAZA_p_RegisteredMenuEvent);
                    }
                }
            }

            this.callaza_i_tWaitingThread = new Thread(new ThreadStart(this.CALLAZA_m_RegistryMenuEventForSAPFORM));
            // The worker is set to a single-threaded apartment before it starts.
            this.callaza_i_tWaitingThread.SetApartmentState(ApartmentState.STA);
            this.callaza_i_tWaitingThread.Start();
        }

        private void CALLAZA_m_RegistryMenuEventForSAPFORM()
        {
            // The handlers stay unregistered during this five-second delay.
            Thread.Sleep(5000);

            if (callaza_i_clsMainAddOn.CALLAZA_p_Segments.Count > 0)
            {
                foreach (KeyValuePair<string, List<CALLAZA.Base.MainAddOn.CALLAZA_Segment>> item in callaza_i_clsMainAddOn.CALLAZA_p_Segments)
                {
                    CALLAZA.Base.MainAddOn.CALLAZA_Segment segment = item.Value[0];

                    CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_tAddOn = segment.CALLAZA_p_Class;
                    // The same test is evaluated again at registration time, so its result after
                    // the wait decides which add-ons are registered.
                    if (callaza_i_clsMainAddOn.CALLAZA_p_AddOnAllOK && callaza_tAddOn.CALLAZA_p_AddOnActive && !callaza_tAddOn.CALLAZA_p_RegisteredToolBarEventForSAPFORM)
                    {
                        callaza_tAddOn.CALLAZA_m_RegistryEvents(callaza_tAddOn.CALLAZA_p_RegisteredMenuEvent);
                    }
                }
            }
        }
        #endregion End For SAPFORM

    }
}

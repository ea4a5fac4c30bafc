/*
 * Subscribes the add-on's handlers to the SAP application's AppEvent, MenuEvent, ItemEvent,
 * FormDataEvent and RightClickEvent, with one flag per event choosing which ones are affected.
 * Registration first unsubscribes the same selection and then subscribes it, so repeated calls
 * leave one subscription per chosen event.
 */
using SAPbouiCOM;

namespace CALLAZA.Base.AddOn
{
    public partial class CALLAZA_AddOn
    {
        #region Registrácia udalostí

        // Príznaky CALLAZA_p_Registered* hovoria, ktoré udalosti add-on odoberá: registrácia ich nastaví,
        // odregistrovanie ich nechá tak, aby ich volajúci mohol tými istými príznakmi znova zaregistrovať.

        public void CALLAZA_m_RegistryEvents(bool callaza_a_bAppEvent, bool callaza_a_bMenuEvent, bool callaza_a_bItemEvent, bool callaza_a_bFormDataEvent, bool callaza_a_bRightClickEvent)
        {
            // Removing before adding keeps each handler subscribed at most once. Without it, a
            // second call with the same flags would add a second subscription, and the handler
            // would run twice for one SAP event.
            CALLAZA_m_UnRegistryEvents(callaza_a_bAppEvent, callaza_a_bMenuEvent, callaza_a_bItemEvent, callaza_a_bFormDataEvent, callaza_a_bRightClickEvent);

            if (callaza_a_bAppEvent)
            {
                callaza_i_sboApplication.AppEvent += CALLAZA_m_Application_AppEvent;
                callaza_i_bRegisteredAppEvent = true;
            }
            if (callaza_a_bMenuEvent)
            {
                callaza_i_sboApplication.MenuEvent += CALLAZA_m_Application_MenuEvent;
                callaza_i_bRegisteredMenuEvent = true;
            }
            if (callaza_a_bItemEvent)
            {
                callaza_i_sboApplication.ItemEvent += CALLAZA_m_Application_ItemEvent;
                callaza_i_bRegisteredItemEvent = true;
            }
            if (callaza_a_bFormDataEvent)
            {
                callaza_i_sboApplication.FormDataEvent += CALLAZA_m_Application_FormDataEvent;
                callaza_i_bRegisteredFormDataEvent = true;
            }
            if (callaza_a_bRightClickEvent)
            {
                callaza_i_sboApplication.RightClickEvent += CALLAZA_m_Application_RightClickEvent;
                callaza_i_bRegisteredRightClickEvent = true;
            }
        }

        /// <summary>
        /// Shortcut for code that needs only menu events. The other four events are neither
        /// subscribed nor unsubscribed.
        /// </summary>
        public void CALLAZA_m_RegistryEvents(bool callaza_a_bMenuEvent)
        {
            CALLAZA_m_RegistryEvents(false, callaza_a_bMenuEvent, false, false, false);
        }

        /// <summary>
        /// Unsubscribes the chosen handlers. A false flag leaves that event's subscription as it
        /// is.
        /// </summary>
        public void CALLAZA_m_UnRegistryEvents(bool callaza_a_bAppEvent, bool callaza_a_bMenuEvent, bool callaza_a_bItemEvent, bool callaza_a_bFormDataEvent, bool callaza_a_bRightClickEvent)
        {
            if (callaza_a_bAppEvent) callaza_i_sboApplication.AppEvent -= CALLAZA_m_Application_AppEvent;
            if (callaza_a_bMenuEvent) callaza_i_sboApplication.MenuEvent -= CALLAZA_m_Application_MenuEvent;
            if (callaza_a_bItemEvent) callaza_i_sboApplication.ItemEvent -= CALLAZA_m_Application_ItemEvent;
            if (callaza_a_bFormDataEvent) callaza_i_sboApplication.FormDataEvent -= CALLAZA_m_Application_FormDataEvent;
            if (callaza_a_bRightClickEvent) callaza_i_sboApplication.RightClickEvent -= CALLAZA_m_Application_RightClickEvent;
        }

        /// <summary>
        /// Counterpart of the one-flag registration. It removes only the menu handler.
        /// </summary>
        public void CALLAZA_m_UnRegistryEvents(bool callaza_a_bMenuEvent)
        {
            CALLAZA_m_UnRegistryEvents(false, callaza_a_bMenuEvent, false, false, false);
        }

        #endregion
    }
}

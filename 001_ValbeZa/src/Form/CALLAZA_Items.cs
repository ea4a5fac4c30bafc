using System;
using System.Collections;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// Collection of the CALLAZA_Item objects of a form (every SBO:Item except the matrices).
    /// Each item can be found by its UID and by its index.
    /// </summary>
    public class CALLAZA_Items : System.Collections.CollectionBase
    {
        /// <summary>
        /// UIDs of the items, in the order of the collection (quick look-up by UID).
        /// </summary>
        private System.Collections.ArrayList callaza_i_alNames;

        /// <summary>
        /// Form that contains the items.
        /// </summary>
        private CALLAZA_Form callaza_i_clsForm;
        private string callaza_i_sBaseFormName = "CALLAZA_Items";

        public CALLAZA_Items(CALLAZA_Form callaza_a_clsForm)
        {
            this.callaza_i_clsForm = callaza_a_clsForm;
            callaza_i_alNames = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Items whose value was changed.
        /// </summary>
        public CALLAZA_Items CALLAZA_p_ItemsChanged
        {
            get
            {
                CALLAZA_Items callaza_l_clsItems = new CALLAZA_Items(callaza_i_clsForm);
                foreach (CALLAZA_Item callaza_l_clsItem in this)
                {
                    if (callaza_l_clsItem.CALLAZA_p_ValueChanged == true)
                    {
                        callaza_l_clsItems.CALLAZA_m_Add(callaza_l_clsItem);
                    }
                }
                return callaza_l_clsItems;
            }
        }

        /// <summary>
        /// Mandatory items.
        /// </summary>
        public CALLAZA_Items CALLAZA_p_MandatoryItems
        {
            get
            {
                CALLAZA_Items callaza_l_clsItems = new CALLAZA_Items(callaza_i_clsForm);
                foreach (CALLAZA_Item callaza_l_clsItem in this)
                {
                    if (callaza_l_clsItem.CALLAZA_p_Mandatory == true)
                    {
                        callaza_l_clsItems.CALLAZA_m_Add(callaza_l_clsItem);
                    }
                }
                return callaza_l_clsItems;
            }
        }

        /// <summary>
        /// The item with the given UID; IndexOutOfRangeException when the form has no such item.
        /// </summary>
        public CALLAZA_Item this[string callaza_a_sItemUID]
        {
            get
            {
                string callaza_l_sErrMsg = string.Empty;
                int callaza_l_iIndex = this.callaza_i_alNames.IndexOf(callaza_a_sItemUID);

                if (callaza_l_iIndex == -1)
                {
                    callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_Item_01");
                    throw new System.IndexOutOfRangeException(callaza_l_sErrMsg + " {" + callaza_a_sItemUID + "} !");
                }

                return (CALLAZA_Item)List[callaza_l_iIndex];
            }
        }

        /// <summary>
        /// The item at the given index; IndexOutOfRangeException when the index is out of the collection.
        /// </summary>
        public CALLAZA_Item this[int callaza_a_iIndex]
        {
            get
            {
                string callaza_l_sErrMsg = string.Empty;

                if (callaza_a_iIndex < 0 || callaza_a_iIndex >= List.Count)
                {
                    callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_Item_02");
                    throw new System.IndexOutOfRangeException(callaza_l_sErrMsg + " [" + callaza_a_iIndex.ToString() + "] !");
                }

                return (CALLAZA_Item)List[callaza_a_iIndex];
            }
        }

        /// <summary>
        /// Adds a new item with the given UID; null when the UID is in the collection already.
        /// </summary>
        public CALLAZA_Item CALLAZA_m_Add(string callaza_a_sItemUID)
        {
            CALLAZA_Item callaza_l_clsItem = null;

            if (callaza_i_alNames.Contains(callaza_a_sItemUID) == false)
            {
                callaza_l_clsItem = new CALLAZA_Item(callaza_a_sItemUID, this);
                callaza_i_alNames.Add(callaza_a_sItemUID);
                List.Add(callaza_l_clsItem);
            }

            return callaza_l_clsItem;
        }

        /// <summary>
        /// Adds an existing item; false when its UID is in the collection already.
        /// </summary>
        public bool CALLAZA_m_Add(CALLAZA_Item callaza_a_clsItem)
        {
            bool callaza_l_bReturn = false;

            if (callaza_i_alNames.Contains(callaza_a_clsItem.CALLAZA_p_ItemUID) == false)
            {
                callaza_i_alNames.Add(callaza_a_clsItem.CALLAZA_p_ItemUID);
                List.Add(callaza_a_clsItem);
                callaza_l_bReturn = true;
            }

            return callaza_l_bReturn;
        }

        /// <summary>
        /// Clears the CALLAZA_p_ValueChanged flag of every item.
        /// </summary>
        public void CALLAZA_m_ResetItemsChangedProperty()
        {
            foreach (CALLAZA_Item callaza_l_clsItem in this)
            {
                callaza_l_clsItem.CALLAZA_p_ValueChanged = false;
            }
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            callaza_i_alNames.RemoveAt(index);
            base.OnRemoveComplete(index, value);
        }

        protected override void OnClearComplete()
        {
            callaza_i_alNames.Clear();
            base.OnClearComplete();
        }
    }
}

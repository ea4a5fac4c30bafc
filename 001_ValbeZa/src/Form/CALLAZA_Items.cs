using System;
using System.Collections;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// Collection of the CALLAZA_Item objects of a form (every SBO:Item except the matrices), found by their UID.
    /// </summary>
    public class CALLAZA_Items : System.Collections.CollectionBase
    {
        /// <summary>
        /// Form that contains the items.
        /// </summary>
        private CALLAZA_Form callaza_i_clsForm;
        private string callaza_i_sBaseFormName = "CALLAZA_Items";

        public CALLAZA_Items(CALLAZA_Form callaza_a_clsForm)
        {
            this.callaza_i_clsForm = callaza_a_clsForm;
        }

        /// <summary>
        /// Items whose value was changed.
        /// </summary>
        public CALLAZA_Items CALLAZA_p_ItemsChanged
        {
            get { return CALLAZA_m_Where(callaza_l_clsItem => callaza_l_clsItem.CALLAZA_p_ValueChanged); }
        }

        /// <summary>
        /// Mandatory items.
        /// </summary>
        public CALLAZA_Items CALLAZA_p_MandatoryItems
        {
            get { return CALLAZA_m_Where(callaza_l_clsItem => callaza_l_clsItem.CALLAZA_p_Mandatory); }
        }

        /// <summary>
        /// The item with the given UID; IndexOutOfRangeException when the form has no such item.
        /// </summary>
        public CALLAZA_Item this[string callaza_a_sItemUID]
        {
            get
            {
                int callaza_l_iIndex = CALLAZA_m_IndexOf(callaza_a_sItemUID);

                if (callaza_l_iIndex == -1)
                {
                    string callaza_l_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_Item_01");
                    throw new System.IndexOutOfRangeException(callaza_l_sErrMsg.Replace("%par1%", callaza_a_sItemUID));
                }

                return (CALLAZA_Item)List[callaza_l_iIndex];
            }
        }

        /// <summary>
        /// Adds a new item with the given UID; null when the UID is in the collection already.
        /// </summary>
        public CALLAZA_Item CALLAZA_m_Add(string callaza_a_sItemUID)
        {
            CALLAZA_Item callaza_l_clsItem = null;

            if (CALLAZA_m_IndexOf(callaza_a_sItemUID) == -1)
            {
                callaza_l_clsItem = new CALLAZA_Item(callaza_a_sItemUID, this);
                List.Add(callaza_l_clsItem);
            }

            return callaza_l_clsItem;
        }

        /// <summary>
        /// Adds an existing item; false when its UID is in the collection already.
        /// </summary>
        public bool CALLAZA_m_Add(CALLAZA_Item callaza_a_clsItem)
        {
            if (CALLAZA_m_IndexOf(callaza_a_clsItem.CALLAZA_p_ItemUID) != -1)
            {
                return false;
            }

            List.Add(callaza_a_clsItem);
            return true;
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

        private int CALLAZA_m_IndexOf(string callaza_a_sItemUID)
        {
            for (int callaza_l_i = 0; callaza_l_i < List.Count; callaza_l_i++)
            {
                if (((CALLAZA_Item)List[callaza_l_i]).CALLAZA_p_ItemUID == callaza_a_sItemUID)
                {
                    return callaza_l_i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The items that meet the condition, in a new collection of the same form.
        /// </summary>
        private CALLAZA_Items CALLAZA_m_Where(Predicate<CALLAZA_Item> callaza_a_Condition)
        {
            CALLAZA_Items callaza_l_clsItems = new CALLAZA_Items(callaza_i_clsForm);
            foreach (CALLAZA_Item callaza_l_clsItem in this)
            {
                if (callaza_a_Condition(callaza_l_clsItem))
                {
                    callaza_l_clsItems.CALLAZA_m_Add(callaza_l_clsItem);
                }
            }
            return callaza_l_clsItems;
        }
    }
}

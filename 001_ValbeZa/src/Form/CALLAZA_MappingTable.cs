using System;
using System.Collections.Generic;

using System.Collections;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// Class that keeps together all the metadata regarding a Database Table that contains all the information of a field in a form.
    /// </summary>
    public class CALLAZA_MappingTable
    {
        /// <summary>
        /// Backing field for CALLAZA_p_ParentCollection.
        /// </summary>
        CALLAZA_Mapping callaza_i_clsMapping;
        /// <summary>
        /// Backing field for CALLAZA_p_TableName.
        /// </summary>
        string callaza_i_sTableName = "";
        /// <summary>
        /// Backing field for CALLAZA_p_FieldName.
        /// </summary>
        string callaza_i_sFieldName = "";

        /// <summary>
        /// Main constructor of the MappingTable class.
        /// </summary>
        /// <param name="callaza_a_sTableName">Name of the Database Table.</param>
        /// <param name="callaza_a_sFieldName">Name of the Database field in the Table.</param>
        /// <param name="callaza_a_clsMapping">Reference to the Mapping object associated this this MappingTable.</param>
        public CALLAZA_MappingTable(string callaza_a_sTableName, string callaza_a_sFieldName, CALLAZA_Mapping callaza_a_clsMapping)
        {
            // Every argument is stored as given, so the empty-string defaults never survive
            // construction, and a null name comes back as null from the properties. Nothing in the
            // class changes these values afterwards.
            callaza_i_clsMapping = callaza_a_clsMapping;
            callaza_i_sTableName = callaza_a_sTableName;
            callaza_i_sFieldName = callaza_a_sFieldName;
        }
        /// <summary>
        /// Property that returns the parent Mapping object of this MappingTable object.
        /// </summary>
        public CALLAZA_Mapping CALLAZA_p_ParentCollection
        {
            // Null when the object was built with a null Mapping reference.
            get { return callaza_i_clsMapping; }
        }
        /// <summary>
        /// Property that returns the name of the Database Table.
        /// </summary>
        public string CALLAZA_p_TableName
        {
            get { return callaza_i_sTableName; }
        }
        /// <summary>
        /// Property that returns the name of the Database field in the Table.
        /// </summary>
        public string CALLAZA_p_FieldName
        {
            get { return callaza_i_sFieldName; }
        }
    }

    /// <summary>
    /// Collection of CALLAZA_MappingTableMtx objects keyed by table name. callaza_i_alNames holds
    /// each entry's table name at the same index as that entry in List. Every lookup by name uses
    /// the name's index to read List, so any change to one list must be mirrored in the other.
    /// </summary>
    public class CALLAZA_MappingMtx : CollectionBase
    {
        /// <summary>
        /// Backing field for CALLAZA_p_ParentColumnMtx.
        /// </summary>
        CALLAZA_ColumnMtx callaza_i_clsColumnMtx;
        /// <summary>
        /// ArrayList to keep the names of all MappingTableMtx objects added to this object.  For quick member look-up.
        /// </summary>
        ArrayList callaza_i_alNames;
        /// <summary>
        /// Base Form name for the CALLAZA language handler.
        /// </summary>
        string callaza_i_sBaseFormName = "CALLAZA_MappingMtx";

        /// <summary>
        /// Initialiation constructor.  Required to pass in the parent ColumnMtx object.
        /// </summary>
        /// <param name="callaza_a_clsColumnMtx">Reference to a ColumnMtx object that is the parent of this Mapping object.</param>
        public CALLAZA_MappingMtx(CALLAZA_ColumnMtx callaza_a_clsColumnMtx)
        {
            callaza_i_clsColumnMtx = callaza_a_clsColumnMtx;
            // Starts empty to match the empty List of the new collection.
            callaza_i_alNames = new ArrayList();
        }

        /// <summary>
        /// Main class constructor.  No parent object is passed.  Not recommended due to limitations.
        /// </summary>
        public CALLAZA_MappingMtx()
        {
            // CALLAZA_p_ParentColumnMtx returns null for a collection built this way.
            callaza_i_clsColumnMtx = null;
            callaza_i_alNames = new ArrayList();
        }

        /// <summary>
        /// Property that returnst the parent ColumnMtx object.
        /// </summary>
        public CALLAZA_ColumnMtx CALLAZA_p_ParentColumnMtx
        {
            get { return callaza_i_clsColumnMtx; }
        }
        /// <summary>
        /// Indexed property that returns the MappingTableMtx object associated with a certain DB table name.
        /// </summary>
        /// <param name="callaza_a_sTableName">Name of the Database Table</param>
        /// <returns>Returns the Mapping Table object associated with the specified table name.</returns>
        public CALLAZA_MappingTableMtx this[string callaza_a_sTableName]
        {
            get
            {
                CALLAZA_MappingTableMtx sRetVal = null;
                // ArrayList.IndexOf compares with string equality, so the match is exact and
                // case-sensitive. The position found is also the entry's position in List.
                int iIndex = callaza_i_alNames.IndexOf(callaza_a_sTableName);
                string sErrorMsg = string.Empty;

                if (iIndex != -1)
                {
                    sRetVal = (CALLAZA_MappingTableMtx)List[iIndex];
                }
                else
                {
                    sErrorMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_MappingTableMtx_01");
                    // For a missing name "Orders" the message text ends in " {Orders} !".
                    throw new System.IndexOutOfRangeException(sErrorMsg + " {" + callaza_a_sTableName + "} !");
                }
                return sRetVal;
            }
        }

        /// <summary>
        /// Indexed property that returns the MappingTableMtx object in a specfic place within the collection.
        /// </summary>
        /// <param name="callaza_a_iIndex">Numerical index.</param>
        /// <returns>Returns a MappingTableMtx object.</returns>
        public CALLAZA_MappingTableMtx this[int callaza_a_iIndex]
        {
            get
            {
                CALLAZA_MappingTableMtx clsRetVal = null;
                string sErrorMsg = string.Empty;

                // With three entries only 0, 1 and 2 pass. Any other value, including a negative
                // one, throws IndexOutOfRangeException with the handler message.
                if (callaza_a_iIndex >= 0 && callaza_a_iIndex < List.Count)
                {
                    clsRetVal = (CALLAZA_MappingTableMtx)List[callaza_a_iIndex];
                }
                else
                {
                    sErrorMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_MappingTableMtx_02");
                    throw new System.IndexOutOfRangeException(sErrorMsg + " [" + callaza_a_iIndex.ToString() + "] !");
                }
                return clsRetVal;
            }
        }

        /// <summary>
        /// Indexed property that returns the MappingTableMtx object passed as an argument if it is in the collection.
        /// </summary>
        /// <param name="callaza_a_clsMappingTableMtx">MappingTableMtx object as a reference</param>
        /// <returns></returns>
        public CALLAZA_MappingTableMtx this[CALLAZA_MappingTableMtx callaza_a_clsMappingTableMtx]
        {
            get
            {
                CALLAZA_MappingTableMtx clsRetVal = null;
                // Matches the object itself through Equals, not its table name.
                int iIndex = List.IndexOf(callaza_a_clsMappingTableMtx);
                string sErrorMsg = string.Empty;

                if (iIndex != -1)
                {
                    clsRetVal = (CALLAZA_MappingTableMtx)List[iIndex];
                }
                else
                {
                    sErrorMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_MappingTableMtx_03");
                    // A null argument is not found and then throws NullReferenceException here
                    // when the message reads its table name.
                    throw new System.IndexOutOfRangeException(sErrorMsg + "{" + callaza_a_clsMappingTableMtx.CALLAZA_p_TableName + "} !");
                }
                return clsRetVal;
            }
        }
        /// <summary>
        /// Method that will add a new MappingTableMtx object to the collection.
        /// </summary>
        /// <param name="callaza_a_sTableName">Name of the Database Table.</param>
        /// <param name="callaza_a_sFieldName">Name of the Database Table field.</param>
        /// <returns>Returns the new MappingTableMtx object.</returns>
        public CALLAZA_MappingTableMtx CALLAZA_m_Add(string callaza_a_sTableName, string callaza_a_sFieldName)
        {
            CALLAZA_MappingTableMtx clsRetVal = null;

            // A name already present leaves the collection unchanged and returns null, so callers
            // must check the result.
            if (!callaza_i_alNames.Contains(callaza_a_sTableName))
            {
                // The new entry receives this collection as its parent.
                clsRetVal = new CALLAZA_MappingTableMtx(callaza_a_sTableName, callaza_a_sFieldName, this);

                // Name and entry are appended together, so both lists keep the same index for this
                // entry.
                callaza_i_alNames.Add(callaza_a_sTableName);
                List.Add(clsRetVal);
            }
            return clsRetVal;
        }

        /// <summary>
        /// Method that adds a pre-made MappingTableMtx object to the collection.
        /// </summary>
        /// <param name="callaza_a_clsMappingTableMtx"></param>
        /// <returns></returns>
        public bool CALLAZA_m_Add(CALLAZA_MappingTableMtx callaza_a_clsMappingTableMtx)
        {
            bool bRetVal = false;

            // A duplicate table name returns false and keeps the existing entry. The added object
            // keeps whatever parent it was built with.
            if (!callaza_i_alNames.Contains(callaza_a_clsMappingTableMtx.CALLAZA_p_TableName))
            {
                callaza_i_alNames.Add(callaza_a_clsMappingTableMtx.CALLAZA_p_TableName);
                List.Add(callaza_a_clsMappingTableMtx);
                bRetVal = true;
            }
            return bRetVal;
        }

        /// <summary>
        /// Method that removes a MappingTableMtx object based on the Table Name.
        /// </summary>
        /// <param name="callaza_a_sTableName">Name of the Database Table.</param>
        /// <returns></returns>
        public bool CALLAZA_m_Remove(string callaza_a_sTableName)
        {
            bool bRetVal = false;
            int iIndex;

            iIndex = callaza_i_alNames.IndexOf(callaza_a_sTableName);
            if (iIndex != -1)
            {
                // Only the entry is removed here. Its name is removed in OnRemoveComplete, which
                // CollectionBase calls after the removal.
                List.RemoveAt(iIndex);
                bRetVal = true;
            }
            else
            {
                // A missing name throws instead of returning false, so any value this method
                // returns is true.
                throw new System.IndexOutOfRangeException(CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_Remove_01"));
            }
            return bRetVal;
        }

        /// <summary>
        /// Method that removed a Mapping object based on the key of the MappingTableMtx object passed as an argument.
        /// </summary>
        /// <param name="callaza_a_clsMappingTableMtx">Mapping Table object</param>
        /// <returns></returns>
        public bool CALLAZA_m_Remove(CALLAZA_MappingTableMtx callaza_a_clsMappingTableMtx)
        {
            bool bRetVal = false;
            int iIndex;

            // Matches on the table name only. It removes whichever entry holds that name, even if
            // that entry is a different instance from the argument.
            iIndex = callaza_i_alNames.IndexOf(callaza_a_clsMappingTableMtx.CALLAZA_p_TableName);
            if (iIndex != -1)
            {
                List.RemoveAt(iIndex);
                bRetVal = true;
            }
            else
            {
                throw new System.IndexOutOfRangeException(CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_Remove_02"));
            }
            return bRetVal;
        }

        /// <summary>
        /// Method that returns a Boolean indicating whether a MappingTableMtx object exists in the collection with the specified Table Name.
        /// </summary>
        /// <param name="callaza_a_sTableName">Name of the Database Table.</param>
        /// <returns></returns>
        public bool CALLAZA_m_Contains(string callaza_a_sTableName)
        {
            return callaza_i_alNames.Contains(callaza_a_sTableName);
        }

        /// <summary>
        /// Method that is executed after an object has been removed from the collection.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        protected override void OnRemoveComplete(int index, object value)
        {
            // index is the position just removed from List, and removing the same position here
            // keeps the two lists aligned. The inherited public RemoveAt and IList.Remove of
            // CollectionBase also pass through this hook.
            callaza_i_alNames.RemoveAt(index);
            base.OnRemoveComplete(index, value);
        }

        /// <summary>
        /// Method that is executed after the execution of the clear method of the collection.
        /// </summary>
        protected override void OnClearComplete()
        {
            // Runs after CollectionBase.Clear, so clearing the entries also empties the name list.
            callaza_i_alNames.Clear();
            base.OnClearComplete();
        }
    }
    /// <summary>
    /// Class that is a list for all Mapping Tables of an item of a form.
    /// </summary>
    public class CALLAZA_Mapping : CollectionBase
    {
        /// <summary>
        /// Backing field for CALLAZA_p_ParentItem.
        /// </summary>
        CALLAZA_Item callaza_i_clsItem;
        /// <summary>
        /// ArrayList to keep the names of all MappingTable objects added to this object.  For quick member look-up.
        /// </summary>
        ArrayList callaza_i_alNames;
        /// <summary>
        /// Base Form name for the CALLAZA language handler.
        /// </summary>
        string callaza_i_sBaseFormName = "CALLAZA_Mapping";

        /// <summary>
        /// Initialiation constructor.  Required to pass in the parent Item object.
        /// </summary>
        /// <param name="callaza_a_clsItem">Reference to an Item object that is the parent of this Mapping object.</param>
        public CALLAZA_Mapping(CALLAZA_Item callaza_a_clsItem)
        {
            callaza_i_clsItem = callaza_a_clsItem;
            // callaza_i_alNames holds each entry's table name at the same index as the entry in
            // List. All name lookups and removals depend on this alignment.
            callaza_i_alNames = new ArrayList();
        }
        /// <summary>
        /// Main class constructor.  No parent object is passed as a mapping should never be created independently.
        /// </summary>
        public CALLAZA_Mapping()
        {
            // CALLAZA_p_ParentItem returns null for a collection built this way.
            callaza_i_clsItem = null;
            callaza_i_alNames = new ArrayList();
        }
        /// <summary>
        /// Property that returns the parent Item object.
        /// </summary>
        public CALLAZA_Item CALLAZA_p_ParentItem
        {
            get { return callaza_i_clsItem; }
        }
        /// <summary>
        /// Indexed property that returns the MappingTable object associated with a certain DB table name.
        /// </summary>
        /// <param name="callaza_a_sTableName">Name of the Database Table</param>
        /// <returns>Returns the Mapping Table object associated with the specified table name.</returns>
        public CALLAZA_MappingTable this[string callaza_a_sTableName]
        {
            get
            {
                CALLAZA_MappingTable sRetVal = null;
                // Exact, case-sensitive string match. The index found is used directly on List.
                int iIndex = callaza_i_alNames.IndexOf(callaza_a_sTableName);
                string sErrorMsg = string.Empty;

                if (iIndex != -1)
                {
                    sRetVal = (CALLAZA_MappingTable)List[iIndex];
                }
                else
                {
                    sErrorMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_MappingTable_01");
                    throw new System.IndexOutOfRangeException(sErrorMsg + " {" + callaza_a_sTableName + "} !");
                }
                return sRetVal;
            }
        }

        /// <summary>
        /// Indexed property that returns the MappingTable object in a specfic place within the collection.
        /// </summary>
        /// <param name="callaza_a_iIndex">Numerical index.</param>
        /// <returns>Returns a Mapping Table object.</returns>
        public CALLAZA_MappingTable this[int callaza_a_iIndex]
        {
            get
            {
                CALLAZA_MappingTable clsRetVal = null;
                string sErrorMsg = string.Empty;

                // Only 0 to Count - 1 pass. Other values throw IndexOutOfRangeException with the
                // handler message.
                if (callaza_a_iIndex >= 0 && callaza_a_iIndex < List.Count)
                {
                    clsRetVal = (CALLAZA_MappingTable)List[callaza_a_iIndex];
                }
                else
                {
                    sErrorMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_MappingTable_02");
                    throw new System.IndexOutOfRangeException(sErrorMsg + " [" + callaza_a_iIndex.ToString() + "] !");
                }
                return clsRetVal;
            }
        }

        /// <summary>
        /// Indexed property that returns the MappingTable object passed as an argument if it is in the collection.
        /// </summary>
        /// <param name="callaza_a_clsMappingTable">MappingTable object as a reference</param>
        /// <returns></returns>
        public CALLAZA_MappingTable this[CALLAZA_MappingTable callaza_a_clsMappingTable]
        {
            get
            {
                CALLAZA_MappingTable clsRetVal = null;
                // CALLAZA_MappingTable does not override Equals, so this is a reference match. A
                // separate instance with the same table name is not found.
                int iIndex = List.IndexOf(callaza_a_clsMappingTable);
                string sErrorMsg = string.Empty;

                if (iIndex != -1)
                {
                    clsRetVal = (CALLAZA_MappingTable)List[iIndex];
                }
                else
                {
                    sErrorMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_MappingTable_03");
                    // A null argument is not found and then throws NullReferenceException here
                    // when the message reads its table name.
                    throw new System.IndexOutOfRangeException(sErrorMsg + "{" + callaza_a_clsMappingTable.CALLAZA_p_TableName + "} !");
                }
                return clsRetVal;
            }
        }
        /// <summary>
        /// Method that will add a new MappingTable object to the collection.
        /// </summary>
        /// <param name="callaza_a_sTableName">Name of the Database Table.</param>
        /// <param name="callaza_a_sFieldName">Name of the Database Table field.</param>
        /// <returns>Returns the new MappingTable object.</returns>
        public CALLAZA_MappingTable CALLAZA_m_Add(string callaza_a_sTableName, string callaza_a_sFieldName)
        {
            CALLAZA_MappingTable clsRetVal = null;

            // A duplicate table name returns null and leaves the existing entry and its field name
            // unchanged.
            if (!callaza_i_alNames.Contains(callaza_a_sTableName))
            {
                clsRetVal = new CALLAZA_MappingTable(callaza_a_sTableName, callaza_a_sFieldName, this);

                // Name and entry are appended together to keep their indexes equal.
                callaza_i_alNames.Add(callaza_a_sTableName);
                List.Add(clsRetVal);
            }
            return clsRetVal;
        }

        /// <summary>
        /// Method that adds a pre-made MappingTable object to the collection.
        /// </summary>
        /// <param name="callaza_a_clsMappingTable"></param>
        /// <returns></returns>
        public bool CALLAZA_m_Add(CALLAZA_MappingTable callaza_a_clsMappingTable)
        {
            bool bRetVal = false;

            // A duplicate table name returns false. The added object keeps the parent it was
            // constructed with.
            if (!callaza_i_alNames.Contains(callaza_a_clsMappingTable.CALLAZA_p_TableName))
            {
                callaza_i_alNames.Add(callaza_a_clsMappingTable.CALLAZA_p_TableName);
                List.Add(callaza_a_clsMappingTable);
                bRetVal = true;
            }
            return bRetVal;
        }

        /// <summary>
        /// Method that removes a MappingTable object based on the Table Name.
        /// </summary>
        /// <param name="callaza_a_sTableName">Name of the Database Table.</param>
        /// <returns></returns>
        public bool CALLAZA_m_Remove(string callaza_a_sTableName)
        {
            bool bRetVal = false;
            int iIndex;

            iIndex = callaza_i_alNames.IndexOf(callaza_a_sTableName);
            if (iIndex != -1)
            {
                // The matching name is dropped in OnRemoveComplete, not here.
                List.RemoveAt(iIndex);
                bRetVal = true;
            }
            else
            {
                // A missing name throws, so a returned value is always true.
                throw new System.IndexOutOfRangeException(CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_Remove_01"));
            }
            return bRetVal;
        }

        /// <summary>
        /// Method that removed a Mapping object based on the key of the MappingTable object passed as an argument.
        /// </summary>
        /// <param name="callaza_a_clsMappingTable">Mapping Table object</param>
        /// <returns></returns>
        public bool CALLAZA_m_Remove(CALLAZA_MappingTable callaza_a_clsMappingTable)
        {
            bool bRetVal = false;
            int iIndex;

            // Matches on the table name, not the instance. A different object that shares the name
            // causes the stored entry to be removed.
            iIndex = callaza_i_alNames.IndexOf(callaza_a_clsMappingTable.CALLAZA_p_TableName);
            if (iIndex != -1)
            {
                List.RemoveAt(iIndex);
                bRetVal = true;
            }
            else
            {
                throw new System.IndexOutOfRangeException(CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_Remove_02"));
            }
            return bRetVal;
        }

        /// <summary>
        /// Method that returns a Boolean indicating whether a MappingTable object exists in the collection with the specified Table Name.
        /// </summary>
        /// <param name="callaza_a_sTableName">Name of the Database Table.</param>
        /// <returns></returns>
        public bool CALLAZA_m_Contains(string callaza_a_sTableName)
        {
            return callaza_i_alNames.Contains(callaza_a_sTableName);
        }

        /// <summary>
        /// Method that is executed after an object has been removed from the collection.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        protected override void OnRemoveComplete(int index, object value)
        {
            // Removes the name at the same position as the removed entry. This also covers the
            // inherited public RemoveAt and IList.Remove.
            callaza_i_alNames.RemoveAt(index);
            base.OnRemoveComplete(index, value);
        }

        /// <summary>
        /// Method that is executed after the execution of the clear method of the collection.
        /// </summary>
        protected override void OnClearComplete()
        {
            // Keeps the name list empty whenever the entries are cleared through
            // CollectionBase.Clear.
            callaza_i_alNames.Clear();
            base.OnClearComplete();
        }
    }
}

using System;

namespace CALLAZA.Base.CodeListSql
{
    public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs e);
    public delegate void callaza_DeletingEventHandler(object sender, CALLAZA_DeletingEventArgs e);

    public class CALLAZA_InsertingEventArgs : EventArgs
    {
        private long callaza_i_lInsertingProgressMaxValue;
        private long callaza_i_lInsertingProgressCurrentValue;
        private string callaza_i_sInsertingCurrentObject = "";
        private string callaza_i_sInsertingCurrentMessage = "";
        private long callaza_i_lTableRecordCount;
        private long callaza_i_lTableRecordIndex;

        public CALLAZA_InsertingEventArgs(long callaza_a_lInsertingProgressMaxValue, long callaza_a_lInsertingProgressCurrentValue,
            string callaza_a_sInsertingCurrentObject, string callaza_a_sInsertingCurrentMessage, long callaza_a_lTableRecordCount, long callaza_a_lTableRecordIndex)
        {
            callaza_i_lInsertingProgressMaxValue = callaza_a_lInsertingProgressMaxValue;
            callaza_i_lInsertingProgressCurrentValue = callaza_a_lInsertingProgressCurrentValue;
            callaza_i_sInsertingCurrentObject = callaza_a_sInsertingCurrentObject;
            callaza_i_sInsertingCurrentMessage = callaza_a_sInsertingCurrentMessage;
            callaza_i_lTableRecordCount = callaza_a_lTableRecordCount;
            callaza_i_lTableRecordIndex = callaza_a_lTableRecordIndex;
        }

        public long CALLAZA_p_InsertingProgressMaxValue { get { return callaza_i_lInsertingProgressMaxValue; } }
        public long CALLAZA_p_InsertingProgressCurrentValue { get { return callaza_i_lInsertingProgressCurrentValue; } }
        public string CALLAZA_p_InsertingCurrentObject { get { return callaza_i_sInsertingCurrentObject; } }
        public string CALLAZA_p_InsertingCurrentMessage { get { return callaza_i_sInsertingCurrentMessage; } }
        public long CALLAZA_p_TableRecordCount { get { return callaza_i_lTableRecordCount; } }
        public long CALLAZA_p_TableRecordIndex { get { return callaza_i_lTableRecordIndex; } }
    }

    public class CALLAZA_DeletingEventArgs : EventArgs
    {
        private long callaza_i_lDeletingProgressMaxValue;
        private long callaza_i_lDeletingProgressCurrentValue;
        private string callaza_i_sDeletingCurrentObject = "";
        private string callaza_i_sDeletingCurrentMessage = "";

        public CALLAZA_DeletingEventArgs(long callaza_a_lDeletingProgressMaxValue, long callaza_a_lDeletingProgressCurrentValue,
            string callaza_a_sDeletingCurrentObject, string callaza_a_sDeletingCurrentMessage)
        {
            callaza_i_lDeletingProgressMaxValue = callaza_a_lDeletingProgressMaxValue;
            callaza_i_lDeletingProgressCurrentValue = callaza_a_lDeletingProgressCurrentValue;
            callaza_i_sDeletingCurrentObject = callaza_a_sDeletingCurrentObject;
            callaza_i_sDeletingCurrentMessage = callaza_a_sDeletingCurrentMessage;
        }

        public long CALLAZA_p_DeletingProgressMaxValue { get { return callaza_i_lDeletingProgressMaxValue; } }
        public long CALLAZA_p_DeletingProgressCurrentValue { get { return callaza_i_lDeletingProgressCurrentValue; } }
        public string CALLAZA_p_DeletingCurrentObject { get { return callaza_i_sDeletingCurrentObject; } }
        public string CALLAZA_p_DeletingCurrentMessage { get { return callaza_i_sDeletingCurrentMessage; } }
    }
}

namespace CALLAZA.Base.DBGenerSql
{
    public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs e);
}

namespace CALLAZA.Base.UdfProcessor
{
    public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs e);
}

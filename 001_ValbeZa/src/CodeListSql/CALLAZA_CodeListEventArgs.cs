/*
 * Event argument and delegate types through which the code-list import and deletion report
 * progress as a current value against a maximum. Each argument object is fixed once constructed:
 * its two stored values have only getters, so a handler cannot change what the next handler sees.
 */
using System;

namespace CALLAZA.Base.CodeListSql
{
    /// <summary>
    /// The insert and delete delegates have the same shape and differ only in their argument type.
    /// </summary>
    public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs e);
    public delegate void callaza_DeletingEventHandler(object sender, CALLAZA_DeletingEventArgs e);

    // The code-list import reports its progress; the handlers read only the progress values (object, message and
    // table counters are the callers' arguments).
    public class CALLAZA_InsertingEventArgs : EventArgs
    {
        private long callaza_i_lInsertingProgressMaxValue;
        private long callaza_i_lInsertingProgressCurrentValue;

        public CALLAZA_InsertingEventArgs(long callaza_a_lInsertingProgressMaxValue, long callaza_a_lInsertingProgressCurrentValue,
            string callaza_a_sInsertingCurrentObject, string callaza_a_sInsertingCurrentMessage, long callaza_a_lTableRecordCount, long callaza_a_lTableRecordIndex)
        {
            callaza_i_lInsertingProgressMaxValue = callaza_a_lInsertingProgressMaxValue;
            callaza_i_lInsertingProgressCurrentValue = callaza_a_lInsertingProgressCurrentValue;
        }

        public long CALLAZA_p_InsertingProgressMaxValue { get { return callaza_i_lInsertingProgressMaxValue; } }
        public long CALLAZA_p_InsertingProgressCurrentValue { get { return callaza_i_lInsertingProgressCurrentValue; } }
    }

    public class CALLAZA_DeletingEventArgs : EventArgs
    {
        private long callaza_i_lDeletingProgressMaxValue;
        private long callaza_i_lDeletingProgressCurrentValue;

        /// <summary>
        /// The object and message arguments are accepted but not stored, so nothing on this object
        /// returns them.
        /// </summary>
        public CALLAZA_DeletingEventArgs(long callaza_a_lDeletingProgressMaxValue, long callaza_a_lDeletingProgressCurrentValue,
            string callaza_a_sDeletingCurrentObject, string callaza_a_sDeletingCurrentMessage)
        {
            callaza_i_lDeletingProgressMaxValue = callaza_a_lDeletingProgressMaxValue;
            callaza_i_lDeletingProgressCurrentValue = callaza_a_lDeletingProgressCurrentValue;
        }

        public long CALLAZA_p_DeletingProgressMaxValue { get { return callaza_i_lDeletingProgressMaxValue; } }
        public long CALLAZA_p_DeletingProgressCurrentValue { get { return callaza_i_lDeletingProgressCurrentValue; } }
    }
}

namespace CALLAZA.Base.DBGenerSql
{
    /// <summary>
    /// Each namespace declares its own delegate named callaza_InsertingEventHandler. They are
    /// separate types, so a variable of one cannot hold an instance of another, although a method
    /// can still be converted to each of them.
    /// </summary>
    public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs e);
}

namespace CALLAZA.Base.UdfProcessor
{
    public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs e);
}

/*
 * Carries a snapshot of progress during insertion: maximum and current counters, plus the name of
 * the current object and a message, all fixed when the event is created.
 */
using System;

namespace CALLAZA.Base.UdfProcessor
{
	public class CALLAZA_InsertingEventArgs : System.EventArgs
	{
		/// <summary>
		/// The top of the progress range; read together with the current value to show how far the
		/// run has got.
		/// </summary>
		private long callaza_i_lInsertingProgressMaxValue;
		private long callaza_i_lInsertingProgressCurrentValue;

        private string callaza_i_sInsertingCurrentObject = "";
        private string callaza_i_sInsertingCurrentMessage = "";

        /// <summary>
        /// All four values come from this constructor and are exposed only through getters, so a
        /// handler cannot change the reported progress.
        /// </summary>
        public CALLAZA_InsertingEventArgs(long callaza_a_lInsertingProgressMaxValue,
            long callaza_a_lInsertingProgressCurrentValue, string callaza_a_sInsertingCurrentObject,
            string callaza_a_sInsertingCurrentMessage)
        {
            callaza_i_lInsertingProgressMaxValue = callaza_a_lInsertingProgressMaxValue;
            callaza_i_lInsertingProgressCurrentValue = callaza_a_lInsertingProgressCurrentValue;
            callaza_i_sInsertingCurrentObject = callaza_a_sInsertingCurrentObject;
            callaza_i_sInsertingCurrentMessage = callaza_a_sInsertingCurrentMessage;
        }

        public long CALLAZA_p_InsertingProgressMaxValue {get {return callaza_i_lInsertingProgressMaxValue;}}
        public long CALLAZA_p_InsertingProgressCurrentValue {get {return callaza_i_lInsertingProgressCurrentValue;}}
        public string CALLAZA_p_InsertingCurrentObject {get {return callaza_i_sInsertingCurrentObject;}}
        public string CALLAZA_p_InsertingCurrentMessage { get { return callaza_i_sInsertingCurrentMessage; } }
	}
}

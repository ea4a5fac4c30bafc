using System;
using CALLAZA.Base.AddOn;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// Loading form: a small form in the middle of the desktop that shows a message while the add-on works
    /// (CALLAZA_AddOn.CALLAZA_m_CreateLoadingForm). Its .srf is CALLAZA_LOAD.srf; it has no _ds.xml.
    /// </summary>
    public class CALLAZA_LOAD : CALLAZA_Form
    {
        /// <summary>
        /// Static text that shows the message.
        /// </summary>
        private const string callaza_i_sMessageItemUID = "CALLAZA_SMSG";

        public CALLAZA_LOAD(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
        }

        /// <summary>
        /// Message shown in the loading form.
        /// </summary>
        public string CALLAZA_p_sMessage
        {
            set
            {
                try
                {
                    CALLAZA_p_Items[callaza_i_sMessageItemUID].CALLAZA_p_SboStaticText.Caption = value;
                    CALLAZA_p_SboForm.Update();
                }
                catch (Exception exc)
                {
                    throw new Exception("CALLAZA_LOAD :: " + exc.Message);
                }
            }
        }
    }
}

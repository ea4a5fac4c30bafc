using System.Collections;
using System.Data;

namespace CALLAZA.AB1A
{
    /// <summary>
    /// Contact data of the signed-in user for the licence request (CALLAZA_FDLICRX): the employee linked to the
    /// user (OHEM), the user's name, e-mail and mobile (OUSR). Members of AB1A's CALLAZA_Bussiness.
    /// </summary>
    public partial class CALLAZA_Bussiness
    {
        /// <summary>
        /// Fills FIRSTNAME, LASTNAME, OFFICETEL, MOBILE and EMAIL of the employee linked to the user (left as they are without one).
        /// </summary>
        public void CALLAZA_m_GetEmployeeInfo(int callaza_a_iUserSign, ref Hashtable callaza_a_htEmployee)
        {
            // Only the first matching OHEM row is used. The column aliases become the hashtable
            // keys, so renaming an alias changes which key the caller sees.
            DataTable callaza_l_dt = CALLAZA_m_GetDataTable(
                "SELECT COALESCE(firstName, '') AS FIRSTNAME, COALESCE(lastName, '') AS LASTNAME, COALESCE(officeTel, '') AS OFFICETEL, " +
                "COALESCE(mobile, '') AS MOBILE, COALESCE(email, '') AS EMAIL FROM OHEM WHERE userId = " + callaza_a_iUserSign.ToString());
            // If no employee is linked to the user, the caller's hashtable is left untouched,
            // including any defaults it already holds.
            if (callaza_l_dt.Rows.Count > 0)
            {
                foreach (DataColumn callaza_l_dc in callaza_l_dt.Columns)
                {
                    // The indexer adds a missing key or overwrites an existing one. COALESCE has
                    // already turned NULL columns into empty strings.
                    callaza_a_htEmployee[callaza_l_dc.ColumnName] = callaza_l_dt.Rows[0][callaza_l_dc].ToString();
                }
            }
        }

        /// <summary>
        /// The user's e-mail ("eMail") and mobile phone ("MobilePhoneNumber", OUSR.PortNum).
        /// </summary>
        public Hashtable CALLAZA_m_GetUserContact(int callaza_a_iUserSign)
        {
            // Both keys are seeded with empty strings, so callers can always read them even when
            // the user row is missing.
            Hashtable callaza_l_htUser = new Hashtable();
            callaza_l_htUser.Add("eMail", "");
            callaza_l_htUser.Add("MobilePhoneNumber", "");

            DataTable callaza_l_dt = CALLAZA_m_GetDataTable("SELECT COALESCE(E_Mail, '') AS E_Mail, COALESCE(PortNum, '') AS PortNum FROM OUSR WHERE USERID = " + callaza_a_iUserSign.ToString());
            if (callaza_l_dt.Rows.Count > 0)
            {
                callaza_l_htUser["eMail"] = callaza_l_dt.Rows[0]["E_Mail"].ToString();
                callaza_l_htUser["MobilePhoneNumber"] = callaza_l_dt.Rows[0]["PortNum"].ToString();
            }
            return callaza_l_htUser;
        }

        /// <summary>
        /// The user's name (OUSR.U_NAME).
        /// </summary>
        public void CALLAZA_m_GetUserName(int callaza_a_iUserSign, ref string callaza_a_sUserName)
        {
            // The result is whatever CALLAZA_m_GetFirstValueFromRecord returns when USERID matches
            // no row.
            callaza_a_sUserName = CALLAZA_m_GetFirstValueFromRecord("SELECT U_NAME FROM OUSR WHERE USERID = " + callaza_a_iUserSign.ToString());
        }
    }
}

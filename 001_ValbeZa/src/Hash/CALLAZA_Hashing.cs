/*
 * Computes a keyed HMAC-MD5 digest of text as a hex string. The constructor stores the key and the
 * encoding. Each call to CALLAZA_m_ComputeHash encodes the text, hashes it with a new HMAC object
 * and returns the digest.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CALLAZA.Base.Hash
{
    /// <summary>
    /// Kľúčovaný hash (HMAC-MD5) textu, výsledok ako hexadecimálny reťazec
    /// </summary>
    public class CALLAZA_Hashing
    {
        private byte[] callaza_i_baKey;
        private Encoding callaza_i_Encoding;

        public CALLAZA_Hashing(byte[] callaza_a_baKey, Encoding callaza_a_Encoding)
        {
            callaza_i_baKey = callaza_a_baKey;
            callaza_i_Encoding = callaza_a_Encoding;
        }

        public string CALLAZA_m_ComputeHash(string callaza_a_sText)
        {
            using (HMACMD5 callaza_l_hmac = new HMACMD5(callaza_i_baKey))
            {
                byte[] callaza_l_baHash = callaza_l_hmac.ComputeHash(callaza_i_Encoding.GetBytes(callaza_a_sText));
                // BitConverter writes the 16 digest bytes as pairs joined by dashes, such as
                // "4F-0A-…"; removing the dashes leaves 32 uppercase hex digits.
                return BitConverter.ToString(callaza_l_baHash).Replace("-", "");
            }
        }
    }
}

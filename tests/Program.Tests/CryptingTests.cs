/*
 * Checks the add-on's encryption helper. In modes A and G, text comes back after a round trip, and
 * the encrypted form is Base64 that differs from the input. Decrypting with another mode, or with
 * an instance for another add-on, does not return the text.
 */
using System;
using CALLAZA.Base.GlobalCrypting;
using Xunit;

namespace Program.Tests
{
    public class CryptingTests
    {
        private readonly CALLAZA_GlobalCrypting callaza_i_clsCrypting = new CALLAZA_GlobalCrypting("AB1A", "AB");

        [Theory]
        [InlineData("A")]
        [InlineData("G")]
        public void TextComesBackAfterEncryptAndDecrypt(string mode)
        {
            string plain = "<sql><select uid=\"1\" content=\"SELECT 1\"/></sql> čšž";
            string crypted = callaza_i_clsCrypting.CALLAZA_m_EncryptDataG(mode, plain);

            Assert.NotEqual(plain, crypted);
            // FromBase64String throws unless its input is valid Base64, and that is the check
            // here.
            Convert.FromBase64String(crypted);
            Assert.Equal(plain, callaza_i_clsCrypting.CALLAZA_m_DecryptDataG(mode, crypted));
        }

        [Fact]
        public void AnotherModeOrAddOnDoesNotGiveTheTextBack()
        {
            string plain = "licence 2026-01-01 2026-12-31";
            string crypted = callaza_i_clsCrypting.CALLAZA_m_EncryptDataG("A", plain);

            Assert.NotEqual(plain, Decrypt(callaza_i_clsCrypting, "G", crypted));
            Assert.NotEqual(plain, Decrypt(new CALLAZA_GlobalCrypting("BANKA", "KB"), "A", crypted));
        }

        private static string Decrypt(CALLAZA_GlobalCrypting crypting, string mode, string crypted)
        {
            try
            {
                return crypting.CALLAZA_m_DecryptDataG(mode, crypted);
            }
            catch (Exception)
            {
                // Mapping an exception to null lets both a thrown error and wrong text count as
                // not getting the text back.
                return null;
            }
        }
    }
}

/*
 * Checks a VAT number against a remote SOAP service through the generated checkVatPortTypeClient,
 * optionally with a requester country and VAT id. Both overloads catch every exception, return
 * false, and put the exception message in the error output, so callers check the message as well
 * as the result.
 */
using System;
using System.ServiceModel;

namespace CALLAZA.Base.VatService
{
    public class CALLAZA_VatService
    {
        public CALLAZA_VatService()
        {

        }

        /// <summary>
        /// Checks without requester data; the request id from the full overload is discarded.
        /// </summary>
        public bool m_CheckVatService(string a_sCountry, string a_sVatId, out string a_sErrMsg)
        {
            bool isValid = false;
            a_sErrMsg = "";

            try
            {
                string requestId;
                // Empty requester fields make the full overload take the plain checkVat path.
                isValid = m_CheckVatService(a_sCountry, a_sVatId, "", "", out requestId, out a_sErrMsg);
            }
            catch (Exception e)
            {
                a_sErrMsg = e.Message;
            }

            return isValid;
        }

        /// <summary>
        /// Uses the approximate check when either requester field is non-empty, returning the
        /// service's request id in a_sRqId; otherwise a_sRqId stays empty.
        /// </summary>
        public bool m_CheckVatService(string a_sCountry, string a_sVatId, string a_sRqCountry, string a_sRqVatId, out string a_sRqId, out string a_sErrMsg)
        {
            bool isValid = false;
            a_sRqId = "";
            a_sErrMsg = "";

            try
            {
                // A new client is created on each call.
                VatService.checkVatPortTypeClient verifier = new VatService.checkVatPortTypeClient();

                string name = "";
                string address = "";

                string traderCompanyType = "";
                string traderStreetNumber = "";
                string traderPostcode = "";
                string traderCity = "";

                if (a_sRqCountry == "" && a_sRqVatId == "")
                {
                    // Country and VAT id are passed by ref, so the service may return them
                    // changed; the name and address outputs are not used.
                    verifier.checkVat(ref a_sCountry, ref a_sVatId, out isValid, out name, out address);
                }
                else
                {
                    VatService.matchCode companyCode, streetCode, StreetNumberCode, postcodeCode, cityCode;
                    // The trader name, type, street number, postcode and city are sent empty, and
                    // the match codes returned are not used.
                    verifier.checkVatApprox(
                        ref a_sCountry, 
                        ref a_sVatId, 
                        ref name, 
                        ref traderCompanyType, 
                        ref traderStreetNumber, 
                        ref traderPostcode,  
                        ref traderCity, 
                        a_sRqCountry, 
                        a_sRqVatId, 
                        out isValid, 
                        out address, 
                        out companyCode, 
                        out streetCode, 
                        out StreetNumberCode, 
                        out postcodeCode, 
                        out cityCode,
                        out a_sRqId);
                }
            }
            catch(Exception e)
            {
                // Any failure, including a service or connection error, ends here and the method
                // returns false.
                a_sErrMsg = e.Message;
            }

            return isValid;
        }
    }
}

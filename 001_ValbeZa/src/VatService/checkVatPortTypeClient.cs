/*
 * Calls the VIES checkVat and checkVatApprox operations over SOAP through WCF. Each client method
 * copies the caller's arguments into a wrapped request message, sends it on the channel for
 * checkVatPortType, writes the reply's fields back into the ref and out parameters, and returns
 * the request date. The message contract classes fix the body's element names, namespace and
 * order. The interface's XmlSerializerFormat makes the XmlSerializer attributes (the date type,
 * the enum texts) govern the wire format. Each call is a synchronous request-reply, and transport
 * errors and SOAP faults reach the caller as exceptions thrown by the channel.
 */
using System;
using System.Configuration;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace CALLAZA.Base.VatService
{
    // Client of the EU VIES checkVat SOAP service (document/literal, wrapped). Its address is the app setting
    // "VatServiceUrl"; without it the client talks to this machine.
    internal static class callaza_VatNs
    {
        /// <summary>
        /// The wrapper and every body member use this namespace. It must equal the service schema's
        /// target namespace exactly, or the elements of a reply do not match the fields.
        /// </summary>
        internal const string Types = "urn:ec.europa.eu:taxud:vies:services:checkVat:types";
        internal const string DefaultUrl = "http://127.0.0.1:8080/taxation_customs/vies/services/checkVatService";
    }

    // Mono's WCF reads the answer with the DataContractSerializer: the codes' names are given for it too
    [XmlType(Namespace = callaza_VatNs.Types)]
    [DataContract(Namespace = callaza_VatNs.Types)]
    public enum matchCode
    {
        /// <summary>
        /// The wire carries the text "1", "2" or "3", mapped to members of the same numeric value.
        /// A text outside these makes the XmlSerializer throw while reading the reply. A match
        /// element absent from the reply leaves the field at 0, which names no member.
        /// </summary>
        [XmlEnum("1")] [EnumMember(Value = "1")] Item1 = 1,
        [XmlEnum("2")] [EnumMember(Value = "2")] Item2 = 2,
        [XmlEnum("3")] [EnumMember(Value = "3")] Item3 = 3
    }

    [ServiceContract(Namespace = "urn:ec.europa.eu:taxud:vies:services:checkVat")]
    [XmlSerializerFormat]
    public interface checkVatPortType
    {
        /// <summary>
        /// Action = "" sends an empty SOAPAction header, and ReplyAction = "*" accepts a reply of
        /// any action.
        /// </summary>
        [OperationContract(Action = "", ReplyAction = "*")]
        checkVatResponse checkVat(checkVatRequest request);

        [OperationContract(Action = "", ReplyAction = "*")]
        checkVatApproxResponse checkVatApprox(checkVatApproxRequest request);
    }

    /// <summary>
    /// IsWrapped puts both members inside one checkVat element in the types namespace, in Order:
    /// countryCode first, then vatNumber.
    /// </summary>
    [MessageContract(WrapperName = "checkVat", WrapperNamespace = callaza_VatNs.Types, IsWrapped = true)]
    public class checkVatRequest
    {
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 0)] public string countryCode;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 1)] public string vatNumber;
    }

    [MessageContract(WrapperName = "checkVatResponse", WrapperNamespace = callaza_VatNs.Types, IsWrapped = true)]
    public class checkVatResponse
    {
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 0)] public string countryCode;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 1)] public string vatNumber;
        /// <summary>
        /// DataType "date" reads and writes xs:date, so only the day travels. For example, a reply
        /// date of 2-digit day and month arrives as a DateTime at midnight with no time of day.
        /// </summary>
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 2)] [XmlElement(DataType = "date")] public DateTime requestDate;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 3)] public bool valid;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 4)] public string name;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 5)] public string address;
    }

    [MessageContract(WrapperName = "checkVatApprox", WrapperNamespace = callaza_VatNs.Types, IsWrapped = true)]
    public class checkVatApproxRequest
    {
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 0)] public string countryCode;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 1)] public string vatNumber;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 2)] public string traderName;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 3)] public string traderCompanyType;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 4)] public string traderStreet;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 5)] public string traderPostcode;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 6)] public string traderCity;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 7)] public string requesterCountryCode;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 8)] public string requesterVatNumber;
    }

    [MessageContract(WrapperName = "checkVatApproxResponse", WrapperNamespace = callaza_VatNs.Types, IsWrapped = true)]
    public class checkVatApproxResponse
    {
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 0)] public string countryCode;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 1)] public string vatNumber;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 2)] [XmlElement(DataType = "date")] public DateTime requestDate;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 3)] public bool valid;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 4)] public string traderName;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 5)] public string traderCompanyType;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 6)] public string traderAddress;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 7)] public string traderStreet;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 8)] public string traderPostcode;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 9)] public string traderCity;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 10)] public matchCode traderNameMatch;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 11)] public matchCode traderCompanyTypeMatch;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 12)] public matchCode traderStreetMatch;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 13)] public matchCode traderPostcodeMatch;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 14)] public matchCode traderCityMatch;
        [MessageBodyMember(Namespace = callaza_VatNs.Types, Order = 15)] public string requestIdentifier;
    }

    public class checkVatPortTypeClient : ClientBase<checkVatPortType>
    {
        /// <summary>
        /// AppSettings gives null only for a missing key, so ?? falls back then. A key present with
        /// an empty value passes an empty string to EndpointAddress, which cannot parse it as a
        /// URI. BasicHttpBinding is built with its defaults (no security), which take http
        /// addresses but refuse https ones.
        /// </summary>
        public checkVatPortTypeClient()
            : base(new BasicHttpBinding(), new EndpointAddress(ConfigurationManager.AppSettings["VatServiceUrl"] ?? callaza_VatNs.DefaultUrl))
        {
        }

        /// <summary>
        /// countryCode and vatNumber are sent, then overwritten with the values the service echoes
        /// back, so the caller ends up holding the service's spelling. A valid of false still comes
        /// with a normal reply, not an exception.
        /// </summary>
        public DateTime checkVat(ref string countryCode, ref string vatNumber, out bool valid, out string name, out string address)
        {
            checkVatResponse r = Channel.checkVat(new checkVatRequest { countryCode = countryCode, vatNumber = vatNumber });
            countryCode = r.countryCode;
            vatNumber = r.vatNumber;
            valid = r.valid;
            name = r.name;
            address = r.address;
            return r.requestDate;
        }

        /// <summary>
        /// The requester's country code and VAT number go out by value and are never overwritten.
        /// All trader fields passed by ref are replaced by the reply's values.
        /// </summary>
        public DateTime checkVatApprox(ref string countryCode, ref string vatNumber, ref string traderName, ref string traderCompanyType,
            ref string traderStreet, ref string traderPostcode, ref string traderCity, string requesterCountryCode, string requesterVatNumber,
            out bool valid, out string traderAddress, out matchCode traderNameMatch, out matchCode traderCompanyTypeMatch,
            out matchCode traderStreetMatch, out matchCode traderPostcodeMatch, out matchCode traderCityMatch, out string requestIdentifier)
        {
            checkVatApproxResponse r = Channel.checkVatApprox(new checkVatApproxRequest
            {
                countryCode = countryCode, vatNumber = vatNumber, traderName = traderName, traderCompanyType = traderCompanyType,
                traderStreet = traderStreet, traderPostcode = traderPostcode, traderCity = traderCity,
                requesterCountryCode = requesterCountryCode, requesterVatNumber = requesterVatNumber
            });
            // The caller's own inputs are lost from here on. A trader element the service leaves
            // out of the reply comes back as null, and an omitted match code comes back as 0.
            countryCode = r.countryCode;
            vatNumber = r.vatNumber;
            traderName = r.traderName;
            traderCompanyType = r.traderCompanyType;
            traderStreet = r.traderStreet;
            traderPostcode = r.traderPostcode;
            traderCity = r.traderCity;
            valid = r.valid;
            traderAddress = r.traderAddress;
            traderNameMatch = r.traderNameMatch;
            traderCompanyTypeMatch = r.traderCompanyTypeMatch;
            traderStreetMatch = r.traderStreetMatch;
            traderPostcodeMatch = r.traderPostcodeMatch;
            traderCityMatch = r.traderCityMatch;
            requestIdentifier = r.requestIdentifier;
            return r.requestDate;
        }
    }
}

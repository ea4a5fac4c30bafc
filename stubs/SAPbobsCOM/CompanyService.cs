// Stand-in for SAP Business One's DI API (SAPbobsCOM): CompanyService with AdminInfo/CompanyInfo (read from the
// OADM company row), the SeriesService (ONNM/NNM1/NNM2 numbering series), the ReportLayoutsService (RDOC/RTYP) and the
// InternalReconciliationsService (InternalReconciliations.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace SAPbobsCOM
{
    public class CompanyService
    {
        readonly Company company;
        internal CompanyService(Company c) { company = c; }

        Bag Oadm() => Store.Load(company.Database, "SELECT * FROM OADM LIMIT 1") ?? new Bag();

        /// <summary>
        /// The AdminInfo here is read-only, and this service has no way to save it. The DI API lets
        /// its properties be set and written back through UpdateAdminInfo.
        /// </summary>
        public AdminInfo GetAdminInfo() => new AdminInfo(Oadm());
        public CompanyInfo GetCompanyInfo() => new CompanyInfo(Oadm());

        public object GetBusinessService(ServiceTypes serviceType)
        {
            switch (serviceType)
            {
                case ServiceTypes.SeriesService: return new SeriesService(company);
                case ServiceTypes.ReportLayoutsService: return new ReportLayoutsService(company);
                case ServiceTypes.InternalReconciliationsService: return new InternalReconciliationsService(company);
                default: throw new NotSupportedException("Service " + serviceType + " is not available in the stand-in");
            }
        }
    }

    public class AdminInfo
    {
        readonly Bag o;
        internal AdminInfo(Bag oadm) { o = oadm; }

        public string CompanyName => o.S("CompnyName");
        public string Address => o.S("CompnyAddr");
        public string Country => o.S("Country");
        public string PrintingHeader => o.S("PrintHeadr");
        public string FederalTaxID => o.S("TaxIdNum");
        public string FederalTaxID2 => o.S("TaxIdNum2");
        public string AdditionalIdNumber => o.S("AddIdNumber");
        public string PhoneNumber1 => o.S("Phone1");
        public string LocalCurrency => o.S("MainCurncy");
        public string SystemCurrency => o.S("SysCurrncy");
        public BoYesNoEnum DirectIndirectRate => o.Y("DirectRate");
        public BoYesNoEnum DisplayCurrencyontheRight => o.Y("CurOnRight");
        public string AccountSegmentsSeparator => o.S("SegSep");
        public string ThousandsSeparator => o.S("ThousSep");
        public string DecimalSeparator => o.S("DecSep");
        public string DateSeparator => o.S("DateSep");
        public BoDateTemplate DateTemplate => (BoDateTemplate)o.I("DateFormat");
        public BoTimeTemplate TimeTemplate => (BoTimeTemplate)o.I("TimeFormat");
        public int AccuracyofQuantities => o.I("QtyDec");
        public int PriceAccuracy => o.I("PriceDec");
        public int TotalsAccuracy => o.I("SumDec");
        public int RateAccuracy => o.I("RateDec");
        public int PercentageAccuracy => o.I("PercentDec");
        public int MeasuringAccuracy => o.I("MeasureDec");
    }

    public class CompanyInfo
    {
        readonly Bag o;
        internal CompanyInfo(Bag oadm) { o = oadm; }
        public string CompanyName => o.S("CompnyName");
        public BoYesNoEnum EnableAccountSegmentation => o.Y("EnbSgmnAct");
    }

    // ---------------------------------------------------------------- Series service
    public interface ISeries
    {
        int Series { get; }
        string Name { get; }
        string Document { get; }
        string DocumentSubType { get; }
        int NextNumber { get; }
        string Prefix { get; }
    }

    public interface Series : ISeries { }

    /// <summary>
    /// Only six read-only values are taken from the NNM1 row. The DI API's Series object has more
    /// properties, and they can be set.
    /// </summary>
    internal sealed class SeriesData : Series
    {
        readonly Bag b;
        public SeriesData(Bag row) { b = row; }
        public int Series => b.I("Series");
        public string Name => b.S("SeriesName");
        public string Document => b.S("ObjectCode");
        public string DocumentSubType => b.S("DocSubType");
        public int NextNumber => b.I("NextNumber");
        public string Prefix => b.S("BeginStr");
    }

    public class SeriesCollection : IEnumerable
    {
        internal readonly List<Series> List = new List<Series>();
        public int Count => List.Count;
        public Series Item(object Index) => List[Convert.ToInt32(Index)];
        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    public class SeriesParams { public int Series { get; set; } }
    public class DocumentTypeParams { public string Document { get; set; } = ""; public string DocumentSubType { get; set; } = "--"; }
    public class DocumentSeriesParams { public string Document { get; set; } = ""; public string DocumentSubType { get; set; } = "--"; public int Series { get; set; } }
    public class DocumentSeriesUserParams
    {
        public string Document { get; set; } = "";
        public string DocumentSubType { get; set; } = "--";
        public int Series { get; set; }
        public int User { get; set; }
    }

    /// <summary>
    /// This stub only reads series and sets default series; it cannot add or update series as the
    /// DI API can.
    /// </summary>
    public class SeriesService
    {
        readonly Company company;
        internal SeriesService(Company c) { company = c; }
        Db Db => company.Database;

        static COMException NotFound(string what) => new COMException("No matching records found: " + what, unchecked((int)0x80004005));

        public object GetDataInterface(SeriesServiceDataInterfaces Interface)
        {
            switch (Interface)
            {
                case SeriesServiceDataInterfaces.ssdiSeriesParams: return new SeriesParams();
                case SeriesServiceDataInterfaces.ssdiDocumentTypeParams: return new DocumentTypeParams();
                case SeriesServiceDataInterfaces.ssdiDocumentSeriesParams: return new DocumentSeriesParams();
                case SeriesServiceDataInterfaces.ssdiDocumentSeriesUserParams: return new DocumentSeriesUserParams();
                case SeriesServiceDataInterfaces.ssdiSeriesCollection: return new SeriesCollection();
                default: throw new NotSupportedException(Interface.ToString());
            }
        }

        public Series GetSeries(SeriesParams pSeriesParams)
        {
            var b = Store.Load(Db, "SELECT * FROM NNM1 WHERE Series=@p0", pSeriesParams.Series) ?? throw NotFound("series " + pSeriesParams.Series);
            return new SeriesData(b);
        }

        public Series GetDefaultSeries(DocumentTypeParams pDocumentTypeParams)
        {
            // DocumentSubType is not read, so the default is chosen by document code alone. The DI
            // API also matches the subtype.
            string doc = pDocumentTypeParams.Document;
            var user = Db.Scalar("SELECT Series FROM NNM2 WHERE ObjectCode=@p0 AND UserSign=@p1", doc, company.UserSignature);
            var dflt = user ?? Db.Scalar("SELECT DfltSeries FROM ONNM WHERE ObjectCode=@p0", doc);
            var b = (dflt != null ? Store.Load(Db, "SELECT * FROM NNM1 WHERE Series=@p0", dflt) : null)
                    ?? Store.Load(Db, "SELECT * FROM NNM1 WHERE ObjectCode=@p0 ORDER BY Series LIMIT 1", doc)
                    ?? throw NotFound("series for document " + doc);
            return new SeriesData(b);
        }

        public SeriesCollection GetDocumentSeries(DocumentTypeParams pDocumentTypeParams)
        {
            var c = new SeriesCollection();
            // DocumentSubType is ignored here as well, so every series of the document code is
            // returned.
            foreach (var b in Store.LoadAll(Db, "SELECT * FROM NNM1 WHERE ObjectCode=@p0 ORDER BY Series", pDocumentTypeParams.Document))
                c.List.Add(new SeriesData(b));
            return c;
        }

        void CheckSeries(string doc, int series)
        {
            if (Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM NNM1 WHERE ObjectCode=@p0 AND Series=@p1", doc, series)) == 0)
                throw NotFound("series " + series + " of document " + doc);
        }

        void SetUser(string doc, string sub, int series, int user)
        {
            CheckSeries(doc, series);
            Db.Exec("DELETE FROM NNM2 WHERE ObjectCode=@p0 AND UserSign=@p1", doc, user);
            Db.Exec("INSERT INTO NNM2 (ObjectCode, DocSubType, UserSign, Series) VALUES (@p0,@p1,@p2,@p3)", doc, sub, user, series);
        }

        public void SetDefaultSeriesForCurrentUser(DocumentSeriesParams pDocumentSeriesParams) =>
            SetUser(pDocumentSeriesParams.Document, pDocumentSeriesParams.DocumentSubType, pDocumentSeriesParams.Series, company.UserSignature);

        public void SetDefaultSeriesForUser(DocumentSeriesUserParams pDocumentSeriesUserParams) =>
            SetUser(pDocumentSeriesUserParams.Document, pDocumentSeriesUserParams.DocumentSubType, pDocumentSeriesUserParams.Series, pDocumentSeriesUserParams.User);

        public void SetDefaultSeriesForAllUsers(DocumentSeriesParams pDocumentSeriesParams)
        {
            var p = pDocumentSeriesParams;
            CheckSeries(p.Document, p.Series);
            if (Db.Exec("UPDATE ONNM SET DfltSeries=@p0 WHERE ObjectCode=@p1", p.Series, p.Document) == 0)
                Db.Exec("INSERT INTO ONNM (ObjectCode, DocSubType, DfltSeries) VALUES (@p0,@p1,@p2)", p.Document, p.DocumentSubType, p.Series);
            Db.Exec("DELETE FROM NNM2 WHERE ObjectCode=@p0", p.Document);
        }
    }

    // ---------------------------------------------------------------- Report layouts service
    public class ReportLayoutParams { public string LayoutCode { get; set; } = ""; }
    public class ReportParams { public string ReportCode { get; set; } = ""; public int UserID { get; set; } }
    public class ReportLayout
    {
        internal ReportLayout(string code, string name) { LayoutCode = code; LayoutName = name; }
        public string LayoutCode { get; }
        public string LayoutName { get; }
    }

    public class ReportLayoutsService
    {
        readonly Company company;
        internal ReportLayoutsService(Company c) { company = c; }

        /// <summary>
        /// Every interface other than rlsdiReportLayoutParams gives a ReportParams in this stub,
        /// unlike the DI API, which returns the object that matches the requested interface.
        /// </summary>
        public object GetDataInterface(ReportLayoutsServiceDataInterfaces Interface) =>
            Interface == ReportLayoutsServiceDataInterfaces.rlsdiReportLayoutParams ? (object)new ReportLayoutParams() : new ReportParams();

        public ReportLayout GetReportLayout(ReportLayoutParams pReportLayoutParams)
        {
            var b = Store.Load(company.Database, "SELECT DocCode, DocName FROM RDOC WHERE DocCode=@p0", pReportLayoutParams.LayoutCode)
                    ?? throw new COMException("Report layout '" + pReportLayoutParams.LayoutCode + "' not found", unchecked((int)0x80004005));
            return new ReportLayout(b.S("DocCode"), b.S("DocName"));
        }

        public ReportLayout GetDefaultReportLayout(ReportParams pReportParams)
        {
            var b = Store.Load(company.Database, "SELECT D.DocCode, D.DocName FROM RTYP T JOIN RDOC D ON D.DocCode=T.DEFLT_REP WHERE T.CODE=@p0", pReportParams.ReportCode);
            return b == null ? null : new ReportLayout(b.S("DocCode"), b.S("DocName"));
        }
    }
}

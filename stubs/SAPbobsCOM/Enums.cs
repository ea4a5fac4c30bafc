// Stand-in for SAP Business One's DI API (SAPbobsCOM): the enumerations the project uses, with the SDK's values.
namespace SAPbobsCOM
{
    public enum BoYesNoEnum { tNO = 0, tYES = 1 }
    public enum BoWfTransOpt { wf_Commit = 0, wf_RollBack = 1 }
    /// <summary>
    /// Only the object types the project uses are declared here. The SDK's enumeration has many
    /// more, such as purchase invoices and credit notes, so those codes cast to this enum have no
    /// member name.
    /// </summary>
    public enum BoObjectTypes
    {
        oChartOfAccounts = 1, oBusinessPartners = 2, oItems = 4, oInvoices = 13, oIncomingPayments = 24,
        oJournalEntries = 30, oVendorPayments = 46, oWizardPaymentMethods = 147, oUserFields = 152, oUserTables = 153, oUserQueries = 160,
        oQueryCategories = 164, oFormattedSearches = 170, oUserObjectsMD = 206, oChooseFromList = 260,
        BoRecordset = 300
    }
    public enum BoFieldTypes { db_Alpha = 0, db_Memo = 1, db_Numeric = 2, db_Date = 3, db_Float = 4 }
    public enum BoFldSubTypes
    {
        st_None = 0, st_Phone = 35, st_Percentage = 37, st_Address = 63, st_Link = 66, st_Image = 73,
        st_Measurement = 77, st_Price = 80, st_Quantity = 81, st_Rate = 82, st_Sum = 83, st_Time = 84
    }
    public enum BoUTBTableType
    {
        bott_NoObject = 0, bott_Document = 1, bott_DocumentLines = 2, bott_MasterData = 3,
        bott_MasterDataLines = 4, bott_NoObjectAutoIncrement = 5
    }
    public enum BoUDOObjType { boud_MasterData = 1, boud_Document = 3 }
    public enum BoFormattedSearchActionEnum { bofsaNone = 0, bofsaValidValues = 1, bofsaQuery = 2 }
    public enum SeriesServiceDataInterfaces
    {
        ssdiSeries = 0, ssdiSeriesParams = 1, ssdiDocumentTypeParams = 2, ssdiDocumentSeriesParams = 3,
        ssdiDocumentSeriesUserParams = 4, ssdiSeriesCollection = 5
    }
    public enum ReportLayoutsServiceDataInterfaces { rlsdiReportLayoutParams = 0, rlsdiReportParams = 1 }
    public enum ServiceTypes { SeriesService = 4, ReportLayoutsService = 36, InternalReconciliationsService = 148 /* the stand-in's number */ }
    public enum BoRcptTypes { rCustomer = 0, rAccount = 1, rSupplier = 2 }
    public enum BoRcptInvTypes { it_Invoice = 13, it_CredItnote = 14, it_PurchaseInvoice = 18, it_JournalEntry = 30 }
    public enum BoXmlExportTypes { xet_AllNodes = 0, xet_ValidNodesOnly = 1, xet_NodesAsProperties = 2, xet_ExportImportMode = 3 }
    public enum BoDataServerTypes
    {
        dst_MSSQL = 1, dst_DB_2 = 2, dst_SYBASE = 3, dst_MSSQL2005 = 4, dst_MAXDB = 5, dst_MSSQL2008 = 6,
        dst_MSSQL2012 = 7, dst_MSSQL2014 = 8, dst_HANADB = 9, dst_MSSQL2016 = 10, dst_MSSQL2017 = 11, dst_MSSQL2019 = 15
    }
    public enum BoDateTemplate { dt_DDMMYY = 0, dt_DDMMCCYY = 1, dt_MMDDYY = 2, dt_MMDDCCYY = 3, dt_CCYYMMDD = 4, dt_DDMonthYYYY = 5, dt_YYMMDD = 6 }
    public enum BoTimeTemplate { tt_24H = 0, tt_12H = 1 }
}

// Stand-in for SAP Business One's DI API (SAPbobsCOM): the Company object — connection to the company database
// (an SQLite file), transactions, last error, and the factory for business objects.
using System;
using System.IO;
using System.Xml;

namespace SAPbobsCOM
{
    public class Company
    {
        internal Db Db;
        string context;
        int lastErrCode;
        string lastErrMsg = "";
        internal string NewObjectCode = "";

        public Company() { ComRelease.Install(); }

        public string Server { get; set; } = "";
        public string CompanyDB { get; set; } = "";
        public string UserName { get; set; } = "manager";
        public string DbUserName { get; set; } = "";
        public string DbPassword { private get; set; }
        public string Password { private get; set; }
        public bool UseTrusted { get; set; }
        public BoDataServerTypes DbServerType { get; set; } = BoDataServerTypes.dst_MSSQL2017;
        public BoXmlExportTypes XmlExportType { get; set; } = BoXmlExportTypes.xet_ExportImportMode;
        /// <summary>
        /// A fixed number in this stub, whereas the DI API reports the version of the installed DI
        /// API.
        /// </summary>
        public int Version => 1000180;
        /// <summary>
        /// Always 1 here whatever UserName holds; the DI API gives the internal key of the user who
        /// is logged on.
        /// </summary>
        public int UserSignature => 1;
        public bool Connected => Db != null;
        public string CompanyName => Connected ? Db.Scalar("SELECT CompnyName FROM OADM") as string ?? "" : "";
        public bool InTransaction => Db != null && Db.Tx != null;
        public UserTables UserTables => new UserTables(this);

        public string GetContextCookie() => "SAPbobsCOM-" + Guid.NewGuid().ToString("N");

        public int SetSboLoginContext(string strContext)
        {
            ClearError();
            if (string.IsNullOrEmpty(strContext)) return SetError(-8037, "Connection context is not valid");
            // The string is not checked as a login context: Connect later opens it as the path of
            // the SQLite database file.
            context = strContext;
            return 0;
        }

        /// <summary>
        /// No credentials are checked here: UserName, Password, DbPassword and UseTrusted are never
        /// read. The DI API authenticates both the company user and the database login.
        /// </summary>
        public int Connect()
        {
            ClearError();
            if (Db != null) return 0;
            string path = context ?? ResolvePath();
            if (path == null) return SetError(-4008, "Failed to connect to SLD (company database '" + CompanyDB + "' not found)");
            try { Db = new Db(path); }
            catch (Exception e) { return SetError(-111, "Connection to the company database has failed: " + e.Message); }
            Server = Path.GetDirectoryName(Path.GetFullPath(path));
            CompanyDB = Path.GetFileNameWithoutExtension(path);
            return 0;
        }

        string ResolvePath()
        {
            if (string.IsNullOrEmpty(CompanyDB)) return null;
            foreach (var b in new[] { CompanyDB, Path.Combine(Server ?? "", CompanyDB) })
                foreach (var ext in new[] { "", ".db", ".sqlite", ".sqlite3" })
                    if (File.Exists(b + ext)) return b + ext;
            return Path.IsPathRooted(CompanyDB) ? CompanyDB : null;
        }

        public void Disconnect()
        {
            if (Db == null) return;
            Db.Dispose();
            Db = null;
        }

        public void StartTransaction()
        {
            if (Db.Tx != null) throw new Exception("Transaction already started");
            Db.Tx = Db.Conn.BeginTransaction();
        }

        public void EndTransaction(BoWfTransOpt endType)
        {
            if (Db.Tx == null) throw new Exception("No active transaction found");
            var tx = Db.Tx;
            Db.Tx = null;
            if (endType == BoWfTransOpt.wf_Commit) tx.Commit(); else tx.Rollback();
            tx.Dispose();
        }

        public void GetLastError(out int errCode, out string errMsg) { errCode = lastErrCode; errMsg = lastErrMsg; }
        public void GetNewObjectCode(out string pVal) { pVal = NewObjectCode; }

        internal void ClearError() { lastErrCode = 0; lastErrMsg = ""; }
        internal int SetError(int code, string msg) { lastErrCode = code; lastErrMsg = msg; return code; }

        internal Db Database
        {
            get { if (Db == null) throw new Exception("You are not connected to a company"); return Db; }
        }

        public CompanyService GetCompanyService() => new CompanyService(this);

        public object GetBusinessObject(BoObjectTypes Object)
        {
            switch (Object)
            {
                case BoObjectTypes.BoRecordset: return new Recordset(this);
                case BoObjectTypes.oUserTables: return new UserTablesMD(this);
                case BoObjectTypes.oUserFields: return new UserFieldsMD(this);
                case BoObjectTypes.oUserObjectsMD: return new UserObjectsMD(this);
                case BoObjectTypes.oQueryCategories: return new QueryCategories(this);
                case BoObjectTypes.oUserQueries: return new UserQueries(this);
                case BoObjectTypes.oFormattedSearches: return new FormattedSearches(this);
                case BoObjectTypes.oChooseFromList: return new ChooseFromList(this);
                case BoObjectTypes.oItems: return new Items(this);
                case BoObjectTypes.oJournalEntries: return new JournalEntries(this);
                case BoObjectTypes.oIncomingPayments: return new Payments(this, "ORCT", 24);
                case BoObjectTypes.oVendorPayments: return new Payments(this, "OVPM", 46);
                case BoObjectTypes.oInvoices: return new Documents(this, 13);
                case BoObjectTypes.oWizardPaymentMethods: return new WizardPaymentMethods(this);
                default: throw new NotSupportedException("Business object " + Object + " is not available in the stand-in");
            }
        }

        public object GetBusinessObjectFromXML(string FileName, int Index) => Documents.FromXml(this, FileName, Index);
    }
}

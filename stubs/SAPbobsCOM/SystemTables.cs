// Stand-in for SAP Business One's DI API (SAPbobsCOM): SAP's system tables in the company database. Missing tables
// are created when a file is opened (only the columns the project and the stand-in use; business objects add the
// columns they write); a new file gets one OADM company row, the 'manager' user, its currency, SAP's five
// cost-accounting dimensions (the first active) and a 'Primary' numbering series per document type. Text columns compare case-insensitively, as on SAP's SQL Server.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SAPbobsCOM
{
    internal static class SystemTables
    {
        const string DocHead = "DocEntry int PRIMARY KEY, DocNum int, DocType nvarchar(1) DEFAULT 'I', CANCELED nvarchar(1) DEFAULT 'N', " +
            "DocStatus nvarchar(1) DEFAULT 'O', ObjType nvarchar(20), DocDate datetime, DocDueDate datetime, TaxDate datetime, VatDate datetime, " +
            "CardCode nvarchar(15), CardName nvarchar(100), Address nvarchar(254), NumAtCard nvarchar(100), DocCur nvarchar(3), DocRate numeric(19,6), " +
            "DocTotal numeric(19,6), DocTotalFC numeric(19,6), PaidToDate numeric(19,6), PaidFC numeric(19,6), VatSum numeric(19,6), " +
            "Ref1 nvarchar(11), Ref2 nvarchar(11), Comments nvarchar(254), JrnlMemo nvarchar(50), TransId int, GroupNum int, SlpCode int, " +
            "Series int, PeyMethod nvarchar(15), CtlAccount nvarchar(15), BPLId int, Project nvarchar(20), Indicator nvarchar(2), " +
            "LicTradNum nvarchar(32), DocSubType nvarchar(2) DEFAULT '--', UserSign int, CreateDate datetime, draftKey int, ReceiptNum int, LastPmnTyp nvarchar(1)";
        const string DocLine = "DocEntry int, LineNum int, ItemCode nvarchar(50), Dscription nvarchar(200), Quantity numeric(19,6), " +
            "Price numeric(19,6), Currency nvarchar(3), Rate numeric(19,6), LineTotal numeric(19,6), TotalFrgn numeric(19,6), VatGroup nvarchar(8), " +
            "VatSum numeric(19,6), AcctCode nvarchar(15), OcrCode nvarchar(8), Project nvarchar(20), BaseType int, BaseEntry int, BaseLine int, " +
            "LineStatus nvarchar(1) DEFAULT 'O', WhsCode nvarchar(8), DocDate datetime, PRIMARY KEY (DocEntry, LineNum)";
        const string DocInst = "DocEntry int, InstlmntID int, DueDate datetime, InsTotal numeric(19,6), InsTotalFC numeric(19,6), " +
            "PaidToDate numeric(19,6), PaidFC numeric(19,6), Status nvarchar(1) DEFAULT 'O', Confirmed nvarchar(1), ObjType nvarchar(20), PRIMARY KEY (DocEntry, InstlmntID)";
        const string PayHead = "DocEntry int PRIMARY KEY, DocNum int, DocType nvarchar(1) DEFAULT 'C', Canceled nvarchar(1) DEFAULT 'N', ObjType nvarchar(20), " +
            "DocDate datetime, DocDueDate datetime, TaxDate datetime, VatDate datetime, CardCode nvarchar(15), CardName nvarchar(100), Address nvarchar(254), " +
            "DocCurr nvarchar(3), DocRate numeric(19,6), DocTotal numeric(19,6), DocTotalFC numeric(19,6), CashAcct nvarchar(15), CashSum numeric(19,6), " +
            "TrsfrAcct nvarchar(15), TrsfrSum numeric(19,6), TrsfrDate datetime, TrsfrRef nvarchar(27), CheckAcct nvarchar(15), CheckSum numeric(19,6), " +
            "CreditSum numeric(19,6), Comments nvarchar(254), JrnlMemo nvarchar(50), TransId int, Series int, CounterRef nvarchar(8), Ref1 nvarchar(11), " +
            "Ref2 nvarchar(11), BPLId int, PrjCode nvarchar(20), UserSign int, CreateDate datetime";
        const string PayChecks = "DocNum int, LineID int, DueDate datetime, CheckNum int, BankCode nvarchar(30), Branch nvarchar(50), AcctNum nvarchar(50), " +
            "CheckSum numeric(19,6), Currency nvarchar(3), CountryCod nvarchar(3), PRIMARY KEY (DocNum, LineID)";
        const string PayInvoices = "DocNum int, InvoiceId int, DocEntry int, InvType int, SumApplied numeric(19,6), AppliedFC numeric(19,6), " +
            "DocTransId int, InstId int, ObjType nvarchar(20), PRIMARY KEY (DocNum, InvoiceId)";
        const string PayCards = "DocNum int, LineID int, CreditCard int, CrCardNum nvarchar(64), CardValid datetime, CreditSum numeric(19,6), " +
            "CreditAcct nvarchar(15), NumOfPmnts int, VoucherNum nvarchar(20), PRIMARY KEY (DocNum, LineID)";
        const string PayAccounts = "DocNum int, LineId int, AcctCode nvarchar(15), SumApplied numeric(19,6), AppliedFC numeric(19,6), " +
            "Descrip nvarchar(254), VatGroup nvarchar(8), OcrCode nvarchar(8), Project nvarchar(20), PRIMARY KEY (DocNum, LineId)";

        static readonly string[] Docs = { "INV", "RIN", "PCH", "RPC", "DPI", "DPO", "CSI", "CPI", "DRF", "DLN", "RDN", "RDR", "POR", "QUT", "PDN", "RPD" };

        static readonly string[] Tables =
        {
            "OADM(CompnyName nvarchar(100), CompnyAddr nvarchar(254), Country nvarchar(3), PrintHeadr nvarchar(100), TaxIdNum nvarchar(32), " +
                "TaxIdNum2 nvarchar(32), TaxIdNum3 nvarchar(32), AddIdNumber nvarchar(32), Phone1 nvarchar(20), Phone2 nvarchar(20), Fax nvarchar(20), " +
                "E_Mail nvarchar(100), MainCurncy nvarchar(3), SysCurrncy nvarchar(3), DirectRate nvarchar(1), CurOnRight nvarchar(1), DateFormat int, " +
                "DateSep nvarchar(1), TimeFormat int, ThousSep nvarchar(1), DecSep nvarchar(1), SumDec int, PriceDec int, RateDec int, QtyDec int, " +
                "PercentDec int, MeasureDec int, QueryDec int, SegSep nvarchar(1), EnbSgmnAct nvarchar(1), LawsSet nvarchar(2), Version int, " +
                "UseMltDims nvarchar(1) DEFAULT 'N', MDStyle nvarchar(1) DEFAULT 'S')",
            "ODIM(DimCode int PRIMARY KEY, DimName nvarchar(30), DimDesc nvarchar(30), DimActive nvarchar(1) DEFAULT 'N')",
            "OUSR(USERID int PRIMARY KEY, USER_CODE nvarchar(25), U_NAME nvarchar(155), SUPERUSER nvarchar(1), E_Mail nvarchar(100), PortNum nvarchar(50), " +
                "Department int, Branch int, Locked nvarchar(1) DEFAULT 'N', Language int)",
            "USR3(UserLink int, PermId nvarchar(20), Permission nvarchar(1), PRIMARY KEY (UserLink, PermId))",
            "OHEM(empID int PRIMARY KEY, firstName nvarchar(50), middleName nvarchar(50), lastName nvarchar(50), userId int, jobTitle nvarchar(20), " +
                "email nvarchar(100), officeTel nvarchar(20), mobile nvarchar(50), dept int, branch int, Active nvarchar(1) DEFAULT 'Y')",
            "OCRN(CurrCode nvarchar(3) PRIMARY KEY, CurrName nvarchar(20), ChkName nvarchar(20), Chk100Name nvarchar(20), DocCurrCod nvarchar(3), " +
                "ISOCurrCod nvarchar(3), Locked nvarchar(1) DEFAULT 'N')",
            "ORTT(RateDate datetime, Currency nvarchar(3), Rate numeric(19,6), PRIMARY KEY (RateDate, Currency))",
            "OACT(AcctCode nvarchar(15) PRIMARY KEY, AcctName nvarchar(100), FormatCode nvarchar(210), Segment_0 nvarchar(50), CurrTotal numeric(19,6), " +
                "Postable nvarchar(1) DEFAULT 'Y', ActCurr nvarchar(3), Levels int, FatherNum nvarchar(15), GroupMask int, ActType nvarchar(1), " +
                "Finanse nvarchar(1) DEFAULT 'N', LocManTran nvarchar(1) DEFAULT 'N', Frozen nvarchar(1) DEFAULT 'N')",
            "OCRG(GroupCode int PRIMARY KEY, GroupName nvarchar(20), GroupType nvarchar(1))",
            "OCRD(CardCode nvarchar(15) PRIMARY KEY, CardName nvarchar(100), CardType nvarchar(1) DEFAULT 'C', GroupCode int, Address nvarchar(100), Block nvarchar(100), " +
                "ZipCode nvarchar(20), City nvarchar(100), Country nvarchar(3), Phone1 nvarchar(20), E_Mail nvarchar(100), LicTradNum nvarchar(32), " +
                "VatIdUnCmp nvarchar(32), AddID nvarchar(64), Currency nvarchar(3), Balance numeric(19,6), DebPayAcct nvarchar(15), " +
                "BankCode nvarchar(30), BankCountr nvarchar(3), DflAccount nvarchar(50), DflIBAN nvarchar(50), DflSwift nvarchar(50), " +
                "PymCode nvarchar(15), CntctPrsn nvarchar(90), ListNum int, GroupNum int, validFor nvarchar(1) DEFAULT 'Y', frozenFor nvarchar(1) DEFAULT 'N', ConnBP nvarchar(15))",
            "OCRB(CardCode nvarchar(15), BankCode nvarchar(30), Account nvarchar(50), IBAN nvarchar(50), SwiftNum nvarchar(50), Country nvarchar(3), " +
                "AcctName nvarchar(250), Branch nvarchar(50), Street nvarchar(100), City nvarchar(100))",
            "ODSC(AbsEntry int PRIMARY KEY, BankCode nvarchar(30), BankName nvarchar(250), CountryCod nvarchar(3), SwiftNum nvarchar(50), DfltAcct nvarchar(50))",
            "DSC1(AbsEntry int PRIMARY KEY, BankCode nvarchar(30), Country nvarchar(3), Account nvarchar(50), Branch nvarchar(50), GLAccount nvarchar(15), " +
                "IBAN nvarchar(50), AcctName nvarchar(250), NextCheck int)",
            "OCRY(Code nvarchar(3) PRIMARY KEY, Name nvarchar(100))",
            "OPYM(PayMethCod nvarchar(15) PRIMARY KEY, Descript nvarchar(100), Type nvarchar(1), BankTransf nvarchar(1), Active nvarchar(1) DEFAULT 'Y', " +
                "GLAccount nvarchar(15), BnkDflt nvarchar(30), DflAccount nvarchar(50), Currency nvarchar(3))",
            "OCTG(GroupNum int PRIMARY KEY, PymntGroup nvarchar(100), ExtraDays int)",
            "OPRJ(PrjCode nvarchar(20) PRIMARY KEY, PrjName nvarchar(100), Locked nvarchar(1) DEFAULT 'N', Active nvarchar(1) DEFAULT 'Y', ValidFrom datetime, ValidTo datetime)",
            "OOCR(OcrCode nvarchar(8) PRIMARY KEY, OcrName nvarchar(30), DimCode int, Active nvarchar(1) DEFAULT 'Y', Direct nvarchar(1) DEFAULT 'Y')",
            "OPRC(PrcCode nvarchar(8) PRIMARY KEY, PrcName nvarchar(30), DimCode int, Active nvarchar(1) DEFAULT 'Y')",
            "OVTG(Code nvarchar(8) PRIMARY KEY, Name nvarchar(100), Rate numeric(19,6), Category nvarchar(1), Account nvarchar(15), Inactive nvarchar(1) DEFAULT 'N')",
            "OBPL(BPLId int PRIMARY KEY, BPLName nvarchar(100), Disabled nvarchar(1) DEFAULT 'N')",
            "USR6(UserCode nvarchar(25), BPLId int)",
            "OFPR(AbsEntry int PRIMARY KEY, Code nvarchar(20), Name nvarchar(20), F_RefDate datetime, T_RefDate datetime, PeriodStat nvarchar(1) DEFAULT 'N', " +
                "Indicator nvarchar(10) DEFAULT 'Default')",
            "OITM(ItemCode nvarchar(50) PRIMARY KEY, ItemName nvarchar(200), FrgnName nvarchar(200), ItmsGrpCod int, InvntItem nvarchar(1) DEFAULT 'Y', " +
                "SellItem nvarchar(1) DEFAULT 'Y', PrchseItem nvarchar(1) DEFAULT 'Y', OnHand numeric(19,6), CodeBars nvarchar(254), SuppCatNum nvarchar(50), " +
                "CardCode nvarchar(15), InvntryUom nvarchar(100), validFor nvarchar(1) DEFAULT 'Y')",
            "ITM1(ItemCode nvarchar(50), PriceList int, Price numeric(19,6), Currency nvarchar(3), Factor numeric(19,6), PRIMARY KEY (ItemCode, PriceList))",
            "OPLN(ListNum int PRIMARY KEY, ListName nvarchar(32), BASE_NUM int, Factor numeric(19,6), RoundSys int, ValidFor nvarchar(1) DEFAULT 'Y')",
            "OPDT(TextCode nvarchar(20) PRIMARY KEY, Text ntext)",
            "OSCN(ItemCode nvarchar(50), CardCode nvarchar(15), Substitute nvarchar(50), Descr nvarchar(100), PRIMARY KEY (ItemCode, CardCode, Substitute))",
            "OITR(ReconNum int PRIMARY KEY, ReconDate datetime, ReconType int, Total numeric(19,6), ReconCurr nvarchar(3), Canceled nvarchar(1) DEFAULT 'N', " +
                "IsCard nvarchar(1), CreateDate datetime, UserSign int)",
            "ITR1(ReconNum int, LineSeq int, ShortName nvarchar(15), TransId int, TransRowId int, SrcObjTyp nvarchar(20), SrcObjAbs int, " +
                "ReconSum numeric(19,6), ReconSumFC numeric(19,6), IsCredit nvarchar(1), Account nvarchar(15), PRIMARY KEY (ReconNum, LineSeq))",
            "OJDT(TransId int PRIMARY KEY, Number int, TransType nvarchar(20), BaseRef nvarchar(11), CreatedBy int, RefDate datetime, DueDate datetime, " +
                "TaxDate datetime, VatDate datetime, Memo nvarchar(50), Ref1 nvarchar(100), Ref2 nvarchar(100), Ref3 nvarchar(27), TransCode nvarchar(4), " +
                "Project nvarchar(20), LocTotal numeric(19,6), FcTotal numeric(19,6), StornoToTr int, AutoStorno nvarchar(1) DEFAULT 'N', StornoDate datetime, " +
                "Series int, UserSign int, CreateDate datetime)",
            "JDT1(TransId int, Line_ID int, Account nvarchar(15), ShortName nvarchar(15), ContraAct nvarchar(15), Debit numeric(19,6), Credit numeric(19,6), " +
                "FCDebit numeric(19,6), FCCredit numeric(19,6), FCCurrency nvarchar(3), DueDate datetime, RefDate datetime, TaxDate datetime, VatDate datetime, " +
                "LineMemo nvarchar(50), Ref1 nvarchar(100), Ref2 nvarchar(100), Ref3Line nvarchar(27), Project nvarchar(20), ProfitCode nvarchar(8), " +
                "OcrCode2 nvarchar(8), OcrCode3 nvarchar(8), OcrCode4 nvarchar(8), OcrCode5 nvarchar(8), BalDueDeb numeric(19,6), BalDueCred numeric(19,6), " +
                "BalFcDeb numeric(19,6), BalFcCred numeric(19,6), TransType nvarchar(20), BaseRef nvarchar(11), CreatedBy int, IntrnMatch int, ExtrMatch int, " +
                "VatGroup nvarchar(8), PayBlock nvarchar(1), PRIMARY KEY (TransId, Line_ID))",
            "ORCT(" + PayHead + ")", "RCT1(" + PayChecks + ")", "RCT2(" + PayInvoices + ")", "RCT3(" + PayCards + ")", "RCT4(" + PayAccounts + ")",
            "OVPM(" + PayHead + ")", "VPM1(" + PayChecks + ")", "VPM2(" + PayInvoices + ")", "VPM3(" + PayCards + ")", "VPM4(" + PayAccounts + ")",
            "OUTB(TblNum int, TableName nvarchar(20) PRIMARY KEY, Descr nvarchar(30), ObjectType int, Archivable nvarchar(1) DEFAULT 'N')",
            "CUFD(TableID nvarchar(20), FieldID int, AliasID nvarchar(18), Descr nvarchar(30), TypeID nvarchar(1), EditType nvarchar(1), SizeID int, " +
                "EditSize int, Dflt nvarchar(254), \"NotNull\" nvarchar(1) DEFAULT 'N', RTable nvarchar(20), PRIMARY KEY (TableID, FieldID))",
            "UFD1(TableID nvarchar(20), FieldID int, IndexID int, FldValue nvarchar(254), Descr nvarchar(254), PRIMARY KEY (TableID, FieldID, IndexID))",
            "OUDO(Code nvarchar(20) PRIMARY KEY, Name nvarchar(100), TableName nvarchar(20), LogTable nvarchar(20), TYPE int, MngSeries nvarchar(1) DEFAULT 'N', " +
                "CanDelete nvarchar(1) DEFAULT 'N', CanClose nvarchar(1) DEFAULT 'N', CanCancel nvarchar(1) DEFAULT 'N', CanFind nvarchar(1) DEFAULT 'N', " +
                "CanYrTrnsf nvarchar(1) DEFAULT 'N', CanDefForm nvarchar(1) DEFAULT 'N', CanLog nvarchar(1) DEFAULT 'N', OvrWrtDll nvarchar(1) DEFAULT 'N', " +
                "ExtName nvarchar(100), CanArchive nvarchar(1) DEFAULT 'N', EnableEnha nvarchar(1) DEFAULT 'N', RebuildEnh nvarchar(1) DEFAULT 'N', " +
                "UseUniqueF nvarchar(1) DEFAULT 'N', MenuItem nvarchar(1) DEFAULT 'N', MenuUID nvarchar(50), MenuCapt nvarchar(254), FatherMenu int, " +
                "Position int, NewFormSrf ntext)",
            "UDO1(Code nvarchar(20), LineNum int, SonNum int, TableName nvarchar(20), LogName nvarchar(20), PRIMARY KEY (Code, LineNum))",
            "UDO2(Code nvarchar(20), LineNum int, ColumnNum int, ColAlias nvarchar(30), ColumnDesc nvarchar(254), PRIMARY KEY (Code, LineNum))",
            "UDO3(Code nvarchar(20), LineNum int, ColumnNum int, SonNum int, ColAlias nvarchar(30), ColumnDesc nvarchar(254), Editable nvarchar(1) DEFAULT 'Y', PRIMARY KEY (Code, LineNum))",
            "UDO4(Code nvarchar(20), LineNum int, ColumnNum int, SonNum int, ColAlias nvarchar(30), ColumnDesc nvarchar(254), Editable nvarchar(1) DEFAULT 'Y', " +
                "ColIsUsed nvarchar(1) DEFAULT 'Y', PRIMARY KEY (Code, LineNum))",
            "OQCN(CategoryId int PRIMARY KEY, CatName nvarchar(30), PermMask nvarchar(20))",
            "OUQR(IntrnalKey int PRIMARY KEY, QCategory int, QName nvarchar(100), QString ntext, QType nvarchar(1) DEFAULT 'W', UserSign int, CreateDate datetime)",
            "CSHS(IndexID int PRIMARY KEY, FormID nvarchar(20), ItemID nvarchar(50), ColID nvarchar(50), ActionT int, QueryId int, Refresh nvarchar(1) DEFAULT 'N', " +
                "FieldID nvarchar(50), FrceRfrsh nvarchar(1) DEFAULT 'N', ByField nvarchar(1) DEFAULT 'N')",
            "OCFL(ObjectName nvarchar(20) PRIMARY KEY)",
            "CFL1(ObjectName nvarchar(20), LineNum int, FieldNo nvarchar(50), DispName nvarchar(100), ShowType nvarchar(1), VisIndex int, PRIMARY KEY (ObjectName, LineNum))",
            "ONNM(ObjectCode nvarchar(20) PRIMARY KEY, DocSubType nvarchar(2) DEFAULT '--', AutoKey int, DfltSeries int)",
            "NNM1(Series int PRIMARY KEY, ObjectCode nvarchar(20), DocSubType nvarchar(2) DEFAULT '--', SeriesName nvarchar(8), InitialNum int, NextNumber int, " +
                "LastNum int, BeginStr nvarchar(20), Locked nvarchar(1) DEFAULT 'N', Indicator nvarchar(10) DEFAULT 'Default')",
            "NNM2(ObjectCode nvarchar(20), DocSubType nvarchar(2) DEFAULT '--', UserSign int, Series int, PRIMARY KEY (ObjectCode, UserSign))",
            "RDOC(DocCode nvarchar(8) PRIMARY KEY, DocName nvarchar(100), TypeCode nvarchar(20), Author nvarchar(8))",
            "RTYP(CODE nvarchar(20) PRIMARY KEY, NAME nvarchar(100), DEFLT_REP nvarchar(8))",
            "__procedures(name nvarchar(128) PRIMARY KEY, kind nvarchar(2), params ntext, body ntext)",
        };

        static string Ddl(string spec) => Regex.Replace(spec, @"(nvarchar\(\d+\)|ntext)", "$1 COLLATE NOCASE");

        static readonly int[] SeriesObjects = { 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 30, 46, 112, 163, 165, 203, 204 };

        public static void Ensure(Db db)
        {
            var all = Tables.ToList();
            foreach (var d in Docs) { all.Add("O" + d + "(" + DocHead + ")"); all.Add(d + "1(" + DocLine + ")"); all.Add(d + "6(" + DocInst + ")"); }
            bool fresh = !db.TableExists("OADM");
            using (var tx = db.Conn.BeginTransaction())
            {
                db.Tx = tx;
                foreach (var spec in all)
                {
                    int p = spec.IndexOf('(');
                    string name = spec.Substring(0, p);
                    if (!db.TableExists(name)) db.Exec("CREATE TABLE \"" + name + "\" " + Ddl(spec.Substring(p)));
                }
                if (fresh) Seed(db);
                db.Tx = null;
                tx.Commit();
            }
            // Unlike SQL Server's sysobjects, where id and object_id are integer object ids, this
            // view puts the lowercased object name in both. Procedures come from the __procedures
            // table with their kind as type and xtype. Being a TEMP view, it exists only on the
            // connection that ran Ensure.
            db.Exec("CREATE TEMP VIEW IF NOT EXISTS sysobjects AS " +
                "SELECT lower(name) AS id, lower(name) AS object_id, name COLLATE NOCASE AS name, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS type, " +
                "CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS xtype FROM main.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%' " +
                "UNION ALL SELECT lower(name), lower(name), name, kind, kind FROM main.__procedures");
            // On SQL Server, sysindexes.id is the integer id of the owning table. Here id is the
            // lowercased index name, and the table appears in an extra tbl_name column.
            db.Exec("CREATE TEMP VIEW IF NOT EXISTS sysindexes AS SELECT lower(name) AS id, name COLLATE NOCASE AS name, tbl_name AS tbl_name " +
                "FROM main.sqlite_master WHERE type='index'");
        }

        static void Seed(Db db)
        {
            // A real company database holds the company's own settings. This stub fixes them for
            // every new file: the file name as company name, Slovak localisation, EUR as both
            // currencies, day-month-year dates with '.' and a 24-hour clock, ',' as decimal
            // separator, and two decimals for sums.
            db.Exec("INSERT INTO OADM (CompnyName, CompnyAddr, Country, PrintHeadr, MainCurncy, SysCurrncy, DirectRate, CurOnRight, DateFormat, DateSep, " +
                    "TimeFormat, ThousSep, DecSep, SumDec, PriceDec, RateDec, QtyDec, PercentDec, MeasureDec, QueryDec, SegSep, EnbSgmnAct, LawsSet, Version) " +
                    "VALUES (@p0, '', 'SK', @p0, 'EUR', 'EUR', 'Y', 'N', @p1, '.', @p2, ' ', ',', 2, 2, 4, 2, 2, 2, 2, '-', 'N', 'SK', 1000180)",
                Path.GetFileNameWithoutExtension(db.Path), (int)BoDateTemplate.dt_DDMMCCYY, (int)BoTimeTemplate.tt_24H);
            // A new file has only this one user, a superuser. USR3 starts empty, so any check on
            // object permissions passes only for this user.
            db.Exec("INSERT INTO OUSR (USERID, USER_CODE, U_NAME, SUPERUSER) VALUES (1, 'manager', 'manager', 'Y')");
            for (int d = 1; d <= 5; d++) db.Exec("INSERT INTO ODIM (DimCode, DimName, DimDesc, DimActive) VALUES (@p0, @p1, @p1, @p2)", d, "Dimension " + d, d == 1 ? "Y" : "N");
            db.Exec("INSERT INTO OCRN (CurrCode, CurrName, DocCurrCod, ISOCurrCod) VALUES ('EUR', 'Euro', 'EUR', 'EUR')");
            foreach (int o in SeriesObjects)
            {
                // Unlike SAP, every listed object type gets exactly one series, whose number
                // equals the object code. Its NextNumber starts at 1 and has no upper limit
                // (LastNum NULL).
                db.Exec("INSERT INTO ONNM (ObjectCode, AutoKey, DfltSeries) VALUES (@p0, 1, @p1)", o.ToString(), o);
                db.Exec("INSERT INTO NNM1 (Series, ObjectCode, SeriesName, InitialNum, NextNumber, LastNum) VALUES (@p0, @p1, 'Primary', 1, 1, NULL)", o, o.ToString());
            }
        }
    }
}

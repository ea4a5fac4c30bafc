// Stand-in for SAP Crystal Reports (CrystalDecisions.CrystalReports.Engine.ReportDocument): a report is loaded from its
// .rpt file, gets its database logon and parameter values, and is exported; instead of drawing it, the export writes a
// text file next to the report output ("<output>.txt") that records the report, its logon, its parameters and where it
// was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument
    {
        readonly List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
        string file, logon = "";

        public void Load(string filename)
        {
            if (!File.Exists(filename))
                throw new LoadSaveReportException("Load report failed: " + filename);
            file = filename;
        }

        public void SetDatabaseLogon(string user, string password, string server, string database)
        {
            logon = "user=" + user + "; server=" + server + "; database=" + database;
        }

        public void SetParameterValue(string name, object val)
        {
            Loaded();
            parameters.RemoveAll(p => p.Key == name);
            parameters.Add(new KeyValuePair<string, object>(name, val));
        }

        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            Loaded();
            var sb = new StringBuilder();
            sb.AppendLine("report: " + file);
            sb.AppendLine("logon: " + logon);
            foreach (var p in parameters)
                sb.AppendLine("parameter " + p.Key + ": " + Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture));
            sb.AppendLine("sent to: " + formatType + " " + fileName);
            File.WriteAllText(fileName + ".txt", sb.ToString());
        }

        public void Close() { file = null; }

        void Loaded()
        {
            if (file == null) throw new LoadSaveReportException("The report has not been loaded.");
        }
    }

    public class LoadSaveReportException : Exception
    {
        public LoadSaveReportException(string message) : base(message) { }
    }
}

using System;
using System.Collections;
using System.Data;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Prints a Crystal report of the segment: the report file is filled with its parameters, exported as PDF
    /// into the user's report output folder and opened. The forms call it on their own STA thread.
    /// </summary>
    public class CALLAZA_ReportView
    {
        #region Fields

        private CALLAZA_AddOn callaza_i_clsAddOn;

        #endregion

        #region Constructor

        public CALLAZA_ReportView(CALLAZA_AddOn callaza_a_clsAddOn)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
        }

        #endregion

        #region CALLAZA_m_ShowReport

        /// <summary>
        /// Shows the report.
        /// </summary>
        /// <param name="callaza_a_sRptName">Report name (file name without the extension).</param>
        /// <param name="callaza_a_sRptLocation">Folder of the report; "" = the add-on's Rpt folder of the current language.</param>
        /// <param name="callaza_a_htParams">Parameter values by parameter name.</param>
        public void CALLAZA_m_ShowReport(string callaza_a_sRptName, string callaza_a_sRptLocation, Hashtable callaza_a_htParams)
        {
            ReportDocument callaza_l_oReport = null;
            try
            {
                string callaza_l_sDir = callaza_a_sRptLocation == "" ? callaza_i_clsAddOn.CALLAZA_p_RptDirectoryPath : callaza_a_sRptLocation;
                if (!callaza_l_sDir.EndsWith(@"\"))
                {
                    callaza_l_sDir = callaza_l_sDir + @"\";
                }
                callaza_l_oReport = new ReportDocument();
                callaza_l_oReport.Load(callaza_l_sDir + callaza_a_sRptName + callaza_i_clsAddOn.CALLAZA_p_RptExtension);

                // prihlasenie do databazy spolocnosti (SQL pouzivatel z nastaveni)
                DataRow callaza_l_drNastavenia = callaza_i_clsAddOn.CALLAZA_p_Bussiness.p_Nastavenia;
                if (callaza_l_drNastavenia != null && callaza_l_drNastavenia.Table.Columns.Contains("U_WELRILIO_SQLU")
                    && callaza_l_drNastavenia["U_WELRILIO_SQLU"].ToString() != "")
                {
                    string callaza_l_sPassword = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", callaza_l_drNastavenia["U_WELRILIO_SQLP"].ToString());
                    callaza_l_oReport.SetDatabaseLogon(callaza_l_drNastavenia["U_WELRILIO_SQLU"].ToString(), callaza_l_sPassword,
                        callaza_i_clsAddOn.CALLAZA_p_SboCompany.Server, callaza_i_clsAddOn.CALLAZA_p_SboCompany.CompanyDB);
                }

                if (callaza_a_htParams != null)
                {
                    foreach (DictionaryEntry callaza_l_deParam in callaza_a_htParams)
                    {
                        callaza_l_oReport.SetParameterValue(callaza_l_deParam.Key.ToString(), callaza_l_deParam.Value);
                    }
                }

                Directory.CreateDirectory(callaza_i_clsAddOn.CALLAZA_p_ReportsDirectoryPath);
                string callaza_l_sOutput = callaza_i_clsAddOn.CALLAZA_p_ReportsDirectoryPath + callaza_a_sRptName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".pdf";
                callaza_l_oReport.ExportToDisk(ExportFormatType.PortableDocFormat, callaza_l_sOutput);

                try
                {
                    System.Diagnostics.Process.Start(callaza_l_sOutput);
                }
                catch
                {
                    // bez prehliadaca PDF ostava subor vo vystupnom adresari
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.StatusBar.SetText(callaza_l_sOutput, SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                }
            }
            catch (Exception callaza_l_exc)
            {
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox("CALLAZA_ReportView.CALLAZA_m_ShowReport: " + callaza_l_exc.Message, 1, "OK", "", "");
            }
            finally
            {
                if (callaza_l_oReport != null)
                {
                    callaza_l_oReport.Close();
                }
            }
        }

        #endregion
    }
}

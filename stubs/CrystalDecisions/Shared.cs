// Stand-in for SAP Crystal Reports (CrystalDecisions.Shared, CrystalDecisions.Windows.Forms): the export format the
// project's report view uses, and the viewer control, whose namespace the project's code imports (it draws nothing).
namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        NoFormat = 0,
        PortableDocFormat = 5,
    }
}

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : System.Windows.Forms.Control
    {
    }
}

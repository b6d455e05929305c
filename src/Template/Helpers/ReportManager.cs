/*
 * Holds one Report in memory, replaced by SaveReport and set to null by ClearReport, alongside a
 * ReportResponse that exists from construction.
 */
namespace Template.Helpers
{
    public class ReportManager
    {
        public Report           report;
        public void SaveReport(Report report) => this.report = report;

        public ReportResponse   reportResponse = new ReportResponse();

        public void ClearReport() => report = null;
    }
}

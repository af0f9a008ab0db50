/*
 * Report formats; no member is zero, so default(ReportFormat) names none.
 */
namespace SLDWebBlazor.Client.Utils;

public enum ReportFormat
{
    Word = 3,
    Pdf = 5,
    Html = 7,
    Excel = 8,
    Csv = 10,
    Rtf = 12,
    Xml = 13
}

/*
 * Each format is built by hand as text in memory, with no outside library; the PDF always has
 * exactly one page, and every row goes into that page's single text stream whatever the row count.
 */
using System.Globalization;
using System.Text;

namespace SLDWebBlazor.Server.StandIns;

/// <summary>
/// Stand-in for the report renderer: a mileage table as a one-page PDF (Pdf), a CSV file (Excel,
/// Csv) or an HTML table (Html).
/// </summary>
public static class ReportRenderer
{
    /// <summary>Null for a format it does not make.</summary>
    public static (byte[] Content, string ContentType, string Extension)? Render(string format, string title, string[] header, List<string[]> rows) =>
        format.ToLowerInvariant() switch
        {
            "pdf" => (Pdf(title, header, rows), "application/pdf", "pdf"),
            "excel" or "csv" => (Encoding.UTF8.GetBytes(string.Join("\r\n", new[] { header }.Concat(rows).Select(r => string.Join(',', r.Select(Csv))))), "text/csv", "csv"),
            "html" => (Encoding.UTF8.GetBytes($"<!DOCTYPE html><html><body><h3>{E(title)}</h3><table border=\"1\"><tr>{string.Concat(header.Select(h => $"<th>{E(h)}</th>"))}</tr>"
                + string.Concat(rows.Select(r => $"<tr>{string.Concat(r.Select(c => $"<td>{E(c)}</td>"))}</tr>")) + "</table></body></html>"), "text/html", "html"),
            _ => null,
        };

    private static string Csv(string cell) => cell.Contains(',') || cell.Contains('"') ? $"\"{cell.Replace("\"", "\"\"")}\"" : cell;
    private static string E(string text) => System.Net.WebUtility.HtmlEncode(text);

    /// <summary>A minimal PDF 1.4: one page of Courier text lines.</summary>
    private static byte[] Pdf(string title, string[] header, List<string[]> rows)
    {
        string Line(string[] cells) => string.Concat(cells.Select((c, i) => i == cells.Length - 1 ? c.PadLeft(10) : c.PadRight(i == 0 ? 14 : 22)));
        var lines = new[] { title, "", Line(header) }.Concat(rows.Select(Line));
        var text = new StringBuilder("BT /F1 10 Tf 40 750 Td 14 TL\n");
        foreach (var line in lines)
            text.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
        text.Append("ET");
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Courier >>",
            $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append(CultureInfo.InvariantCulture, $"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append(CultureInfo.InvariantCulture, $"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets)
            pdf.Append(CultureInfo.InvariantCulture, $"{offset:D10} 00000 n \n");
        pdf.Append(CultureInfo.InvariantCulture, $"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }
}

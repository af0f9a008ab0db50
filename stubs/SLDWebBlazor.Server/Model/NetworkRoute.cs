namespace SLDWebBlazor.Server.Model;

/// <summary>
/// One route of Data/network.json. Ranges are [from, to] mileposts; Points are [milepost,
/// latitude, longitude] in milepost order, the last one at the route's end.
/// </summary>
public class NetworkRoute
{
    public string Sri { get; set; } = "";
    public string SldName { get; set; } = "";
    public int CategoryId { get; set; }
    /// <summary>Sheet layout of every segment of the route: "L" or "P".</summary>
    public string Layout { get; set; } = "L";
    public decimal Rotation { get; set; }
    public Dictionary<int, decimal[]> Munis { get; set; } = new();
    public Dictionary<string, decimal[]> Streets { get; set; } = new();
    /// <summary>Crossing routes by sri: [milepost here, milepost there]; the reverse link is added on load.</summary>
    public Dictionary<string, decimal[]> Links { get; set; } = new();
    // Photo metadata shared by the route's feature images.
    public int Year { get; set; }
    public string Direction { get; set; } = "";
    public string Camera { get; set; } = "";
    public string RdType { get; set; } = "";
    public DateTime PhotoDate { get; set; }
    public List<decimal[]> Points { get; set; } = new();

    public decimal Length => Points[^1][0];

    /// <summary>
    /// Latitude and longitude at a milepost, interpolated between the points; clamped to the route.
    /// </summary>
    public (decimal Lat, decimal Lon) Locate(decimal mp)
    {
        for (var i = 1; i < Points.Count; i++)
        {
            var (a, b) = (Points[i - 1], Points[i]);
            if (mp <= b[0] || i == Points.Count - 1)
            {
                var f = b[0] == a[0] ? 0 : Math.Clamp((mp - a[0]) / (b[0] - a[0]), 0, 1);
                return (Math.Round(a[1] + f * (b[1] - a[1]), 6), Math.Round(a[2] + f * (b[2] - a[2]), 6));
            }
        }
        return (Points[0][1], Points[0][2]);
    }
}

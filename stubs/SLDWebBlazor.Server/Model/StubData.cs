using System.Text.Json;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;

namespace SLDWebBlazor.Server.Model;

/// <summary>
/// The whole data set, read from Data/*.json and completed: route points every hundredth of a
/// mile, route links both ways, the imaged feature rows, generic features with their coordinates
/// and the municipal lines, the attribute options.
/// </summary>
public class StubData
{
    public string Folder { get; private init; } = "";
    public NetworkData Network { get; private init; } = new();
    public FeatureData Features { get; private init; } = new();
    public Dictionary<string, NetworkRoute> Routes { get; } = new(StringComparer.OrdinalIgnoreCase);
    public List<RoutePoint> Points { get; } = new();
    public List<RouteLink> Links { get; } = new();
    public List<FeatureRow> Rows { get; private set; } = new();
    public List<GenericFeatureDto> Generic { get; } = new();
    public List<AttributeOptionDto> Attributes { get; } = new();

    public static StubData Load(string folder)
    {
        var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        T Read<T>(string name) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(folder, name)), options)
                                  ?? throw new InvalidDataException(name);
        var data = new StubData { Folder = folder, Network = Read<NetworkData>("network.json"), Features = Read<FeatureData>("features.json") };
        data.Complete();
        return data;
    }

    private void Complete()
    {
        foreach (var route in Network.Routes)
        {
            Routes[route.Sri] = route;
            for (var mp = 0m; mp <= route.Length; mp += 0.01m)
            {
                var (lat, lon) = route.Locate(mp);
                Points.Add(new RoutePoint(Points.Count + 1, route.Sri, FeatureGenerator.Mp(mp), lat, lon));
            }
            foreach (var (toSri, mps) in route.Links)
            {
                Links.Add(new RouteLink(Links.Count + 1, route.Sri, mps[0], toSri, mps[1]));
                Links.Add(new RouteLink(Links.Count + 1, toSri, mps[1], route.Sri, mps[0]));
            }
        }

        Rows = FeatureGenerator.Generate(Features, Network.Routes);

        Generic.AddRange(Features.Generic);
        foreach (var route in Network.Routes)
        {
            // A municipal line wherever the route passes from one municipality into the next.
            var ranges = route.Munis.OrderBy(m => m.Value[0]).ToList();
            for (var i = 1; i < ranges.Count; i++)
                Generic.Add(new GenericFeatureDto
                {
                    FeatureId = 300 + Generic.Count(g => g.FeatureType == "municipallines") + 1, FeatureType = "municipallines", TableName = "MunicipalLine",
                    Sri = route.Sri, MpStart = FeatureGenerator.Mp(ranges[i].Value[0]), Type = "Municipal boundary",
                    Location = $"{MuniName(ranges[i - 1].Key)} / {MuniName(ranges[i].Key)}",
                });
        }
        foreach (var g in Generic.Where(g => g.LatStart == null && Routes.ContainsKey(g.Sri ?? "")))
            (g.LatStart, g.LonStart) = Routes[g.Sri!].Locate(g.MpStart ?? 0);

        // Both layouts offer every attribute: primary ids 1.., secondary 101.., a blank row for each.
        foreach (var layout in new[] { "L", "P" })
        {
            void Add(int id, string carriageWay, string name) => Attributes.Add(new AttributeOptionDto
            {
                AttributeId = id, SheetLayoutType = layout, CarriageWay = carriageWay, AttributeLabel = name, AttributeName = name,
            });
            Add(900, "Primary", "BLANK ROW");
            for (var i = 0; i < Features.PrimaryAttributes.Count; i++)
                Add(i + 1, "Primary", Features.PrimaryAttributes[i]);
            Add(901, "Secondary", "BLANK ROW");
            for (var i = 0; i < Features.SecondaryAttributes.Count; i++)
                Add(101 + i, "Secondary", Features.SecondaryAttributes[i]);
        }
    }

    public string MuniName(int code) => Network.Municipalities.FirstOrDefault(m => m.MunicipalCode == code)?.Name ?? code.ToString();

    /// <summary>Miles per sheet at each scale (the client's toolbar shows the same).</summary>
    public static decimal SheetLength(SheetScale scale) => scale switch
    {
        SheetScale.Scale1 => 0.375m, SheetScale.Scale2 => 0.75m, SheetScale.Scale3 => 1.5m, SheetScale.Scale4 => 3m, _ => 0m,
    };

    /// <summary>The route cut into sheets of the scale's length from milepost 0, sorted by MpStart.</summary>
    public List<SLDSegmentDto> Segments(NetworkRoute route, SheetScale scale)
    {
        var length = SheetLength(scale);
        var segments = new List<SLDSegmentDto>();
        if (length == 0)
            return segments;
        var index = Network.Routes.IndexOf(route);
        for (var k = 0; k * length < route.Length; k++)
            segments.Add(new SLDSegmentDto
            {
                CategoryId = route.CategoryId, Sri = route.Sri, MpStart = FeatureGenerator.Mp(k * length),
                MpEnd = FeatureGenerator.Mp(Math.Min((k + 1) * length, route.Length)), Scale = (int)scale,
                SheetLayoutId = (index + 1) * 10000 + (int)scale * 1000 + k, SheetLayoutType = route.Layout, Rotation = route.Rotation,
            });
        return segments;
    }

    /// <summary>The segment containing the milepost (a shared end belongs to the next one), else the closest.</summary>
    public SLDSegmentDto? NearestSegment(NetworkRoute route, SheetScale scale, decimal mp) =>
        Segments(route, scale).OrderBy(s => mp < s.MpStart ? s.MpStart - mp : mp >= s.MpEnd ? mp - s.MpEnd + 0.0001m : 0).FirstOrDefault();
}

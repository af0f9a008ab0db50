using System.Globalization;
using System.Security;
using System.Text;
using SLDWebBlazor.Server.Model;
using SLDWebBlazor.Shared.Utils;

namespace SLDWebBlazor.Server.StandIns;

/// <summary>
/// Stand-in for the sheet renderer: draws a segment's straight line diagram as SVG from the
/// shipped data (milepost scale, road, one lane per feature option with every feature in range,
/// route links, the requested attribute rows, the legend name).
///
/// The SVG convention, shared with the client's SvgComponents script:
/// - The root is &lt;svg class="sld-sheet" viewBox="0 0 W H" width="W" height="H"&gt;.
/// - Every drawn feature is &lt;g class="sld-feature" data-feature-id="{FeatureOptionDto.FeatureId}"
///   data-type="{table name}" data-id="{row id}"&gt; holding its shape(s).
///   Imaged features: data-type is the FeatureUtils.FeatureTypeNameMap key (v4MMS_da_curb_dv,
///   da_curb_ramp for left and right ramps with data-id the curb-ramp id, v4MMS_da_guiderail_dv,
///   v4MMS_da_attenuator_dv, V4MMS_da_inlet_dv, v4MMS_da_island_pave_dv, v4MMS_da_manhole_dv,
///   v4MMS_da_noisewall_dv, v4MMS_da_sidewalk_dv, v4MMS_da_sign with data-id the sign mount id).
///   Generic features: data-type is their table name (Bridge, Intersection, MunicipalLine,
///   TrafficStation, Interchange), the featureType that api/Feature/Generic/{id} takes.
///   Linear features also carry data-linear="true" and are a &lt;rect&gt; from start to end
///   milepost; point features are a &lt;circle&gt; at the milepost (municipal lines a &lt;line&gt;).
/// - Milepost labels: &lt;text class="sld-mp-label" data-feature-id="{feature id}"&gt;1.234&lt;/text&gt;
///   inside the feature's g (a linear feature has one at each end).
/// - Route links: &lt;g class="sld-feature sld-route-link" data-feature-id="routeflags"
///   data-type="route_link" data-id="{n}" data-sri="{other route's sri}" data-mp="{milepost on the
///   other route}"&gt;.
/// - Attribute rows: &lt;g class="sld-attribute-row" data-attribute-id="{DenormalizedAttributeId}"&gt;
///   with the attribute name as text (empty for a BLANK ROW); the legend name as
///   &lt;text class="sld-legend"&gt;.
/// With a features list (printing) only the listed feature ids are drawn, and milepost labels
/// only when "milepostvalues" is listed.
/// </summary>
public static class SheetRenderer
{
    private const int Left = 230, Right = 40, LaneTop = 130, LaneHeight = 22, RowHeight = 18;

    /// <summary>Lane order and colours; the ids are the feature option ids.</summary>
    private static readonly (string Id, string Color)[] Lanes =
    {
        ("routeflags", "#1E90FF"), ("bridges", "#8B4513"), ("interchange", "#6A5ACD"), ("intersections", "#000000"), ("municipallines", "#228B22"),
        ("tms", "#DC143C"), ("curb", "#70A3CC"), ("curb_ramp_left", "#FFA500"), ("curb_ramp_right", "#FFA500"), ("guiderail", "#800000"),
        ("attenuators", "#FFFF00"), ("inlet", "#A9A9A9"), ("island", "#00008B"), ("manhole", "#FFFFFF"), ("noisebarrier", "#FB48C4"),
        ("sidewalk", "#D3D3D3"), ("sign", "#00FF00"),
    };

    public static string Render(StubData data, NetworkRoute route, decimal mpStart, decimal mpEnd, SheetScale scale, SheetLegendType legend,
        IReadOnlyList<int> landscapeAttributes, IReadOnlyList<int> portraitAttributes, ISet<string>? features)
    {
        var width = route.Layout == "L" ? 2660 : 1936;
        var attributeIds = route.Layout == "L" ? landscapeAttributes : portraitAttributes;
        var rowsTop = LaneTop + Lanes.Length * LaneHeight + 20;
        var height = rowsTop + attributeIds.Count * RowHeight + 20;
        var span = Math.Max(mpEnd - mpStart, 0.001m);
        double Px(decimal mp) => Left + (double)((Math.Clamp(mp, mpStart, mpEnd) - mpStart) / span) * (width - Left - Right);
        string X(decimal mp) => N(Px(mp));
        var toEnd = mpEnd >= route.Length;
        bool InRange(decimal mp, decimal? end) => end is { } e ? mp < mpEnd && e > mpStart || mp == mpStart : mp >= mpStart && (mp < mpEnd || toEnd);
        bool Shown(string id) => features == null || features.Contains(id);
        var labels = features == null || features.Contains("milepostvalues");

        var svg = new StringBuilder();
        svg.Append($"<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"sld-sheet\" viewBox=\"0 0 {width} {height}\" width=\"{width}\" height=\"{height}\" font-family=\"sans-serif\">");
        svg.Append($"<rect width=\"{width}\" height=\"{height}\" fill=\"#FFFFFF\"/>");
        svg.Append($"<text x=\"20\" y=\"32\" font-size=\"20\">{E(route.SldName)} ({E(route.Sri)}) MP {M(mpStart)} - {M(mpEnd)}, {scale}</text>");
        svg.Append($"<text class=\"sld-legend\" x=\"{width - Right}\" y=\"32\" font-size=\"16\" text-anchor=\"end\">{legend}</text>");

        // Milepost scale and road.
        var step = new[] { 0.025m, 0.05m, 0.1m, 0.25m, 0.5m, 1m }.FirstOrDefault(s => span / s <= 16, Math.Ceiling(span / 16));
        svg.Append($"<g class=\"sld-scale\"><line x1=\"{X(mpStart)}\" y1=\"70\" x2=\"{X(mpEnd)}\" y2=\"70\" stroke=\"#000\"/>");
        for (var mp = Math.Ceiling(mpStart / step) * step; mp <= mpEnd; mp += step)
            svg.Append($"<line x1=\"{X(mp)}\" y1=\"64\" x2=\"{X(mp)}\" y2=\"76\" stroke=\"#000\"/><text x=\"{X(mp)}\" y=\"58\" font-size=\"11\" text-anchor=\"middle\">{M(mp)}</text>");
        svg.Append("</g>");
        svg.Append($"<line class=\"sld-road\" x1=\"{X(mpStart)}\" y1=\"100\" x2=\"{X(mpEnd)}\" y2=\"100\" stroke=\"#555\" stroke-width=\"8\"/>");

        for (var lane = 0; lane < Lanes.Length; lane++)
        {
            var (id, color) = Lanes[lane];
            var laneY = LaneTop + lane * LaneHeight;
            var name = data.Features.FeatureOptions.FirstOrDefault(o => o.FeatureId == id)?.DisplayName ?? id;
            svg.Append($"<text class=\"sld-lane-label\" x=\"20\" y=\"{laneY + 4}\" font-size=\"12\">{E(name)}</text>");
            if (!Shown(id))
                continue;

            // Features at the same milepost (both sides of the road) are drawn one below the other.
            var atMilepost = new Dictionary<decimal, int>();
            void Feature(string type, int rowId, decimal mp, decimal? end, string cls = "sld-feature", string extra = "", string text = "")
            {
                var k = atMilepost[mp] = atMilepost.GetValueOrDefault(mp) + 1;
                var y = laneY + (k % 2 == 0 ? 9 : -9) * (k / 2);
                var linear = end != null ? " data-linear=\"true\"" : "";
                svg.Append($"<g class=\"{cls}\" data-feature-id=\"{id}\" data-type=\"{E(type)}\" data-id=\"{rowId}\"{linear}{extra}>");
                if (id == "municipallines")
                    svg.Append($"<line x1=\"{X(mp)}\" y1=\"{y - 9}\" x2=\"{X(mp)}\" y2=\"{y + 9}\" stroke=\"{color}\" stroke-width=\"3\"/>");
                else if (end is { } e)
                    svg.Append($"<rect x=\"{X(mp)}\" y=\"{y - 4}\" width=\"{N(Math.Max(Px(e) - Px(mp), 2))}\" height=\"8\" fill=\"{color}\" stroke=\"#333\"/>");
                else
                    svg.Append($"<circle cx=\"{X(mp)}\" cy=\"{y}\" r=\"5\" fill=\"{color}\" stroke=\"#333\"/>");
                if (labels)
                {
                    foreach (var at in end is { } e2 ? new[] { mp, e2 } : new[] { mp })
                        if (at >= mpStart && at <= mpEnd)
                            svg.Append($"<text class=\"sld-mp-label\" data-feature-id=\"{id}\" x=\"{X(at)}\" y=\"{y - 7}\" font-size=\"9\" text-anchor=\"middle\">{M(at)}</text>");
                }
                svg.Append(text).Append("</g>");
            }

            if (id == "routeflags")
            {
                foreach (var link in data.Links.Where(l => l.Sri.Equals(route.Sri, StringComparison.OrdinalIgnoreCase) && InRange(l.Mp, null)))
                {
                    var other = data.Routes.TryGetValue(link.ToSri, out var r) ? r.SldName : link.ToSri;
                    Feature("route_link", link.Id, link.Mp, null, "sld-feature sld-route-link", $" data-sri=\"{E(link.ToSri)}\" data-mp=\"{M(link.ToMp)}\"",
                        $"<text x=\"{N(Px(link.Mp) + 10)}\" y=\"{laneY + 4}\" font-size=\"10\">{E(other)} MP {M(link.ToMp)}</text>");
                }
                continue;
            }
            foreach (var g in data.Generic.Where(g => g.FeatureType == id && route.Sri.Equals(g.Sri, StringComparison.OrdinalIgnoreCase) && InRange(g.MpStart ?? 0, g.MpEnd)))
                Feature(g.TableName ?? "", g.FeatureId, g.MpStart ?? 0, g.MpEnd);
            foreach (var row in data.Rows.Where(r => r.OptionId == id && r.Sri.Equals(route.Sri, StringComparison.OrdinalIgnoreCase) && InRange(r.Mp, r.MpEnd)))
                Feature(row.SvgType!, row.Id, row.Mp, row.MpEnd);
        }

        for (var i = 0; i < attributeIds.Count; i++)
        {
            var attribute = data.Attributes.FirstOrDefault(a => a.SheetLayoutType == route.Layout && a.DenormalizedAttributeId == attributeIds[i]);
            var y = rowsTop + i * RowHeight;
            var name = attribute == null || attribute.AttributeName == "BLANK ROW" ? "" : attribute.AttributeName;
            svg.Append($"<g class=\"sld-attribute-row\" data-attribute-id=\"{attributeIds[i]}\"><line x1=\"{Left}\" y1=\"{y + 5}\" x2=\"{width - Right}\" y2=\"{y + 5}\" stroke=\"#DDD\"/>");
            svg.Append($"<text x=\"20\" y=\"{y}\" font-size=\"12\">{E(name)}</text></g>");
        }
        svg.Append("</svg>");
        return svg.ToString();
    }

    private static string M(decimal milepost) => milepost.ToString("0.000", CultureInfo.InvariantCulture);
    private static string N(double value) => value.ToString("0.##", CultureInfo.InvariantCulture);
    private static string E(string? text) => SecurityElement.Escape(text ?? "");
}

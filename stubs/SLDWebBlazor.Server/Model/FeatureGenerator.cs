/*
 * Builds the data set's feature rows by walking, for each stepped family that has a spec, every
 * route from Start in Step increments while short of 0.01 mile before its end, adding Sides rows
 * at each milepost. The counter n runs on across routes within a family; it gives the id (IdBase +
 * n) and, by (n - 1) modulo the list length, each field value and sign, while rowIndex restarts on
 * each route. Set fills DTO properties by name through reflection and skips any the type lacks. A
 * curb ramp intersection adds its own row followed by two to four ramp rows, and the intersection
 * holds the ramps' photos.
 */
using System.Globalization;
using System.Text.Json;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;

namespace SLDWebBlazor.Server.Model;

/// <summary>
/// Lays each family's rows along every route from its <see cref="FamilySpec"/>, with coordinates
/// from the route geometry and photo metadata from the route. Ids run from the family's IdBase in
/// route order; RowIndex is the row's ordinal on its route.
/// </summary>
public static class FeatureGenerator
{
    public static List<FeatureRow> Generate(FeatureData data, IEnumerable<NetworkRoute> routes)
    {
        var rows = new List<FeatureRow>();
        foreach (var family in FeatureFamily.Stepped)
        {
            if (!data.Families.TryGetValue(family.Name, out var spec))
                continue;
            var n = 0;
            foreach (var route in routes)
            {
                long rowIndex = 0;
                for (var p = spec.Start; p < route.Length - 0.01m; p += spec.Step)
                {
                    for (var side = 0; side < spec.Sides; side++)
                    {
                        n++;
                        rowIndex++;
                        var mp = Mp(p);
                        if (family.Name == "CurbRampIntersection")
                            AddIntersection(rows, family, spec, route, mp, n, rowIndex);
                        else
                            rows.Add(NewRow(family, spec, route, mp, n, rowIndex));
                    }
                }
            }
        }
        return rows;
    }

    /// <summary>Three decimals kept (0.000, 1.200), as mileposts are written everywhere.</summary>
    public static decimal Mp(decimal value) => decimal.Parse(value.ToString("0.000", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

    private static FeatureRow NewRow(FeatureFamily family, FamilySpec spec, NetworkRoute route, decimal mp, int n, long rowIndex)
    {
        var dto = Activator.CreateInstance(family.DtoType)!;
        var id = family.IdBase + n;
        var (lat, lon) = route.Locate(mp);
        decimal? end = family.Linear ? Mp(Math.Min(mp + spec.Length, route.Length)) : null;
        Set(dto, family.IdProperty, id);
        SetCommon(dto, route, mp, lat, lon, rowIndex);
        if (end is { } e)
        {
            var (latEnd, lonEnd) = route.Locate(e);
            foreach (var (name, value) in new (string, object)[] { ("MpEnd", e), ("ParentMpEnd", e), ("LatEnd", latEnd), ("LonEnd", lonEnd) })
                Set(dto, name, value);
        }
        foreach (var (name, values) in spec.Fields)
            Set(dto, name, values[(n - 1) % values.Length]);

        var row = new FeatureRow
        {
            Family = family, Id = id, Sri = route.Sri, Mp = mp, MpEnd = end, RowIndex = rowIndex, Lat = lat, Lon = lon,
            OptionId = family.OptionId, Table = family.Table, SvgType = family.Table, Dto = dto,
        };

        if (family.Name == "SignMount")
        {
            // One to three signs per mount, taken in turn from the spec's list.
            for (var j = 0; j < 1 + (n - 1) % 3; j++)
            {
                var s = spec.Signs[(n - 1 + j) % spec.Signs.Count];
                var sign = AutoMapper.Map<SignFeatureImageDto>(dto);
                Photo(sign, route, mp, lat, lon);
                (sign.SignId, sign.SignType, sign.SignText, sign.SignCode, sign.Size, sign.SignCondition, sign.Grouping) =
                    (id * 10 + j, s[0], s[1], s[2], s[3], s[4], j > 0);
                row.Images.Add(sign);
            }
        }
        else
        {
            var image = (FeatureImageBaseDto)Activator.CreateInstance(family.ImageType!)!;
            AutoMapper.Map(dto, image);
            Photo(image, route, mp, lat, lon);
            row.Images.Add(image);
            if (image is GuiderailFeatureImageDto start)
            {
                // A guiderail has a photo at each end.
                start.StartImage = true;
                var last = AutoMapper.Map<GuiderailFeatureImageDto>(dto);
                var (latEnd, lonEnd) = route.Locate(end!.Value);
                Photo(last, route, end.Value, latEnd, lonEnd);
                last.EndImage = true;
                row.Images.Add(last);
            }
        }
        return row;
    }

    /// <summary>
    /// An intersection is a cluster of two to four curb ramps around its milepost; the ramps are
    /// rows of their own (drawn on the sheet, listed by the GPS routes), the intersection holds
    /// their photos.
    /// </summary>
    private static void AddIntersection(List<FeatureRow> rows, FeatureFamily family, FamilySpec spec, NetworkRoute route, decimal mp, int n, long rowIndex)
    {
        var (lat, lon) = route.Locate(mp);
        var clusterId = 700 + n;
        var dto = new CurbRampIntersectionDto
        {
            CurbRampIntersectionId = family.IdBase + n, ClusterId = clusterId, Sri = route.Sri, MpStart = mp, LatStart = lat, LonStart = lon,
            ParentSri = route.Sri, ParentMpStart = mp, RowIndex = rowIndex,
        };
        foreach (var (name, values) in spec.Fields)
            Set(dto, name, values[(n - 1) % values.Length]);
        var intersection = new FeatureRow
        {
            Family = family, Id = dto.CurbRampIntersectionId, Sri = route.Sri, Mp = mp, RowIndex = rowIndex, Lat = lat, Lon = lon, ClusterId = clusterId, Dto = dto,
        };
        rows.Add(intersection);

        for (var j = 0; j < 2 + n % 3; j++)
        {
            var right = j % 2 == 0;
            var rampMp = Mp(mp + (j < 2 ? -0.003m : 0.003m));
            var (rLat, rLon) = route.Locate(rampMp);
            string Flag(bool value) => value ? "Y" : "N";
            var ramp = new CurbRampDto
            {
                CurbRampId = FeatureFamily.CurbRamp.IdBase + n * 10 + j + 1, ClusterId = clusterId, Sri = route.Sri, MpStart = rampMp, LatStart = rLat, LonStart = rLon,
                Location = (short)(right ? 2 : 1), LocationDescr = $"{(right ? "Right" : "Left")} side, {(j < 2 ? "near" : "far")} corner",
                Existing = "Y", DetectableWarningSurface = Flag(right), FlushWithGutter = "Y", FlushWithStreet = Flag(n % 2 == 0), LandingNeeded = "N",
                LandingMeetsWidth = "Y", RampMeetsWidth = Flag(j != 1), RampAlignsCrosswalk = "Y", ParentSri = route.Sri, ParentMpStart = rampMp,
            };
            var image = new CurbRampFeatureImageDto
            {
                CurbRampId = ramp.CurbRampId, ClusterId = clusterId, LocationDescription = ramp.LocationDescr, MpStart = rampMp,
                Existing = true, DetectableWarningSurface = right, FlushWithGutter = true, FlushWithStreet = n % 2 == 0, LandingNeedeed = false,
                LandingMeetsWidth = true, RampMeetsWidth = j != 1, RampAlignsWithCrosswalk = true,
            };
            Photo(image, route, rampMp, rLat, rLon);
            var table = right ? "da_curb_ramp_right" : "da_curb_ramp_left";
            var rampRow = new FeatureRow
            {
                Family = FeatureFamily.CurbRamp, Id = ramp.CurbRampId, Sri = route.Sri, Mp = rampMp, Lat = rLat, Lon = rLon, ClusterId = clusterId,
                OptionId = right ? "curb_ramp_right" : "curb_ramp_left", Table = table, SvgType = "da_curb_ramp", Dto = ramp,
            };
            rampRow.Images.Add(image);
            rows.Add(rampRow);
            intersection.Images.Add(image);
        }
    }

    private static void SetCommon(object dto, NetworkRoute route, decimal mp, decimal lat, decimal lon, long rowIndex)
    {
        foreach (var (name, value) in new (string, object)[]
                 {
                     ("Sri", route.Sri), ("ParentSri", route.Sri), ("MpStart", mp), ("ParentMpStart", mp), ("LatStart", lat), ("LonStart", lon),
                     ("RowIndex", rowIndex), ("PhotoSri", route.Sri),
                 })
            Set(dto, name, value);
    }

    /// <summary>Sets a property when the DTO has it; JSON values are read as the property's type.</summary>
    private static void Set(object dto, string name, object value)
    {
        var property = dto.GetType().GetProperty(name);
        if (property?.SetMethod == null)
            return;
        property.SetValue(dto, value is JsonElement json ? json.Deserialize(property.PropertyType) : value);
    }

    private static void Photo(FeatureImageBaseDto image, NetworkRoute route, decimal mp, decimal lat, decimal lon)
    {
        image.Year = route.Year;
        image.Sri = route.Sri;
        image.PhotoSri = route.Sri;
        image.RdName = route.SldName;
        image.Direction = route.Direction;
        image.Camera = route.Camera;
        image.RdType = route.RdType;
        image.Series = 1;
        image.ImageName = $"{route.Sri.TrimEnd('_')}_{mp * 1000:00000}.jpg";
        image.LatStart = lat;
        image.LonStart = lon;
        image.PointTime = route.PhotoDate.AddSeconds(Math.Round((double)mp * 60));
    }
}

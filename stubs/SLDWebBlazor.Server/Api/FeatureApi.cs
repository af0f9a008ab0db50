/*
 * Maps the Feature endpoints onto the data held by DataStore: feature options and attribute lists,
 * GPS points of one table within a milepost range, and generic features by id and type. For each
 * stepped family it adds a lookup by id and Next, Prior, First and Last stepping through the rows
 * that InSegment orders by milepost and row index. Step answers 400 when a milepost cannot be read
 * and 204 when nothing is found. ById also finds a curb ramp intersection through one of its
 * ramps' cluster.
 */
using SLDWebBlazor.Server.Model;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Server.Api;

/// <summary>
/// api/Feature/...: feature and attribute options, GPS points, generic features, and for each
/// imaged family: by id, Next/Prior/First/Last within a segment, and its photos' metadata.
/// </summary>
public static class FeatureApi
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var group = api.MapGroup("Feature");

        group.MapGet("", (DataStore store) =>
        {
            var options = store.Data.Features.FeatureOptions;
            options.ForEach(o => o.IsVisible = true);
            return options;
        });
        group.MapGet("Attribute", (DataStore store) => store.Data.Attributes);

        group.MapGet("{featureName}/Gps/{sri}/{mpStart}/{mpEnd}", (string featureName, string sri, string mpStart, string mpEnd, DataStore store) =>
            Values.Dec(mpStart) is { } s && Values.Dec(mpEnd) is { } e
                ? Results.Json(store.Data.Rows
                    .Where(r => r.Table == featureName && r.Sri.Equals(sri, StringComparison.OrdinalIgnoreCase) && r.Mp >= s && r.Mp <= e)
                    .OrderBy(r => r.Mp).ThenBy(r => r.RowIndex)
                    .Select(r => new FeatureDto { FeatureId = r.Id, Sri = r.Sri, MpStart = r.Mp, LatStart = r.Lat, LonStart = r.Lon }).ToList())
                : Results.BadRequest());

        group.MapGet("Generic/{id:int}", (int id, string? featureType, DataStore store) =>
            Values.JsonOrNoContent(store.Data.Generic.FirstOrDefault(g => g.FeatureId == id && string.Equals(g.TableName, featureType, StringComparison.OrdinalIgnoreCase))));

        foreach (var family in FeatureFamily.Stepped)
        {
            var f = group.MapGroup(family.Name);
            f.MapGet("{sri}/{mpStart}/{mpEnd}/{id:long}", (long id, DataStore store) => Values.JsonOrNoContent(ById(store.Data, family, id)?.Dto));
            f.MapGet("Next/{sri}/{mpStart}/{mpEnd}/{featureSri}/{mp}/{rowIndex:long}", (string sri, string mpStart, string mpEnd, string mp, long rowIndex, DataStore store) =>
                Step(InSegment(store.Data, family, sri, mpStart, mpEnd), Values.Dec(mp), c => c.FirstOrDefault(r => r.Mp > Values.Dec(mp) || r.Mp == Values.Dec(mp) && r.RowIndex > rowIndex)));
            f.MapGet("Prior/{sri}/{mpStart}/{mpEnd}/{featureSri}/{mp}/{rowIndex:long}", (string sri, string mpStart, string mpEnd, string mp, long rowIndex, DataStore store) =>
                Step(InSegment(store.Data, family, sri, mpStart, mpEnd), Values.Dec(mp), c => c.LastOrDefault(r => r.Mp < Values.Dec(mp) || r.Mp == Values.Dec(mp) && r.RowIndex < rowIndex)));
            f.MapGet("First/{sri}/{mpStart}/{mpEnd}/{featureSri}", (string sri, string mpStart, string mpEnd, DataStore store) =>
                Step(InSegment(store.Data, family, sri, mpStart, mpEnd), 0, c => c.FirstOrDefault()));
            f.MapGet("Last/{sri}/{mpStart}/{mpEnd}/{featureSri}", (string sri, string mpStart, string mpEnd, DataStore store) =>
                Step(InSegment(store.Data, family, sri, mpStart, mpEnd), 0, c => c.LastOrDefault()));

            if (family.ImageRoute != null)
                group.MapGet($"{family.ImageRoute}/{{sri}}/{{id:long}}", (long id, DataStore store) =>
                    // A guiderail has its start and end photos; the others one.
                    ById(store.Data, family, id) is { } row ? Results.Json(family.Name == "Guiderail" ? row.Images : row.Images[0]) : Results.NoContent());
        }

        group.MapGet("CurbRamp/{sri}/{clusterId:int}", (int clusterId, DataStore store) =>
            Values.JsonOrNoContent(store.Data.Rows.FirstOrDefault(r => r.Family.Name == "CurbRampIntersection" && r.ClusterId == clusterId)?.Images));
        group.MapGet("Sign/{sri}", (long? signMountId, DataStore store) =>
            Values.JsonOrNoContent(signMountId is { } id ? ById(store.Data, FeatureFamily.Stepped.Single(x => x.Name == "SignMount"), id)?.Images : null));
    }

    /// <summary>
    /// By the family's id; a curb ramp intersection is also found by any of its ramps' ids (the
    /// sheet and the ramp viewer send those), through the ramp's cluster.
    /// </summary>
    private static FeatureRow? ById(StubData data, FeatureFamily family, long id)
    {
        if (family.Name == "CurbRampIntersection" && data.Rows.FirstOrDefault(r => r.Family == FeatureFamily.CurbRamp && r.Id == id) is { } ramp)
            return data.Rows.FirstOrDefault(r => r.Family == family && r.ClusterId == ramp.ClusterId);
        return data.Rows.FirstOrDefault(r => r.Family == family && r.Id == id);
    }

    /// <summary>
    /// The family's rows on the segment's route with ParentMpStart in [mpStart, mpEnd) (the
    /// route's last segment keeps its end), ordered by ParentMpStart and RowIndex. The standalone
    /// page's decimal.MinValue/MaxValue bounds take the whole route.
    /// </summary>
    private static List<FeatureRow>? InSegment(StubData data, FeatureFamily family, string sri, string mpStart, string mpEnd)
    {
        if (Values.Dec(mpStart) is not { } s || Values.Dec(mpEnd) is not { } e)
            return null;
        var toEnd = data.Routes.TryGetValue(sri, out var route) && e >= route.Length;
        return data.Rows.Where(r => r.Family == family && r.Sri.Equals(sri, StringComparison.OrdinalIgnoreCase) && r.Mp >= s && (r.Mp < e || toEnd))
            .OrderBy(r => r.Mp).ThenBy(r => r.RowIndex).ToList();
    }

    private static IResult Step(List<FeatureRow>? candidates, decimal? cursor, Func<List<FeatureRow>, FeatureRow?> pick) =>
        candidates == null || cursor == null ? Results.BadRequest() : Values.JsonOrNoContent(pick(candidates)?.Dto);
}

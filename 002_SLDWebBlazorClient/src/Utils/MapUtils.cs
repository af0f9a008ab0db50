/*
 * Holds a fixed list of basemap choices, each built from a label, a hyphenated lowercase key, a
 * group name and a basemap type.
 */
using SLDWebBlazor.Client.Dtos;

namespace SLDWebBlazor.Client.Utils;

/// <summary>
/// Basemaps is a static get-only list created once with fourteen entries; the first thirteen share
/// one basemap type and the last has another, and the group names used are Topo, Streets, Other and
/// Gray.
/// </summary>
public static class MapUtils
{
    // ReSharper disable InconsistentNaming
    public static List<BasemapDto> Basemaps { get; } = new()
    {
        new("Topo", "topo", "Topo", BasemapType.Esri),
        new("Streets", "streets", "Streets", BasemapType.Esri),
        new("Satellite", "satellite", "Other", BasemapType.Esri),
        new("Hybrid", "hybrid", "Other", BasemapType.Esri),
        new("Dark Gray", "dark-gray", "Gray", BasemapType.Esri),
        new("Gray", "gray", "Gray", BasemapType.Esri),
        new("Open Street Maps", "osm", "Streets", BasemapType.Esri),
        new("Terrain", "terrain", "Other", BasemapType.Esri),
        new("Dark Gray Vector", "dark-gray-vector", "Gray", BasemapType.Esri),
        new("Gray Vector", "gray-vector", "Gray", BasemapType.Esri),
        new("Streets Vector", "streets-vector", "Streets", BasemapType.Esri),
        new("Streets Night Vector", "streets-night-vector", "Streets", BasemapType.Esri),
        new("Topo Vector", "topo-vector", "Topo", BasemapType.Esri),

        new("CYTARIO Color", "cytario-color", "Other", BasemapType.CYTARIO)
    };
    // ReSharper restore InconsistentNaming
}

/*
 * Noise wall segment between two mileposts, with coordinates at both ends, a location code and
 * description, type, Grafitti and condition fields, inventory data, and a parent Sri and milepost
 * range. NoisewallId is the identity: FeatureId mirrors it, and equality and hashing use it alone,
 * ignoring RowIndex and all other fields.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos;

[DebuggerDisplay("Sri={Sri},MpStart={MpStart},ParentSri={ParentSri},ParentMpStart={ParentMpStart},RowIndex={RowIndex}")]
public class NoisewallDto: DTOBase, ILinearFeatureDto, IFeatureDto
{
    public int FeatureId => NoisewallId;
    [Column("id")]
    public int NoisewallId { get; set; }
    public string? Sri { get; set; }
    [Column("mp_start")]
    public decimal? MpStart { get; set; }
    [Column("mp_end")]
    public decimal? MpEnd { get; set; }
    public decimal? LatStart { get; set; }
    public decimal? LatEnd { get; set; }
    public decimal? LonStart { get; set; }
    public decimal? LonEnd { get; set; }
    public int Location { get; set; }
    public string? LocationDesc { get; set; }
    public string? Type { get; set; }
    public string? Grafitti { get; set; }
    public string? Condition { get; set; }
    [Column("Inventory Date")]
    public string? InventoryDate { get; set; }
    [Column("Inventory Crew")]
    public string? InventoryCrew { get; set; }
    [Column("parent_sri")]
    public string? ParentSri { get; set; }
    [Column("parent_mp_start")]
    public decimal? ParentMpStart { get; set; }
    [Column("parent_mp_end")]
    public decimal? ParentMpEnd { get; set; }
    public virtual long RowIndex { get; set; }

    /// <summary>
    /// NoisewallId 21 hashes to 21, so keep the id fixed while the object is stored in a hashed
    /// collection.
    /// </summary>
    public override int GetHashCode()
    {
        return NoisewallId;
    }

    /// <summary>
    /// The as-cast yields null for other types, so those compare unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        return this == obj as NoisewallDto;
    }

    /// <summary>
    /// Both-null or same-instance pairs are equal, and exactly one null is unequal.
    /// </summary>
    public static bool operator ==(NoisewallDto? x, NoisewallDto? y)
    {
        if (ReferenceEquals(x, y))
            return true;

        if (x is null || y is null)
            return false;
            
        return x.NoisewallId == y.NoisewallId;
    }

    public static bool operator !=(NoisewallDto? x, NoisewallDto? y)
    {
        return !(x == y);
    }
}

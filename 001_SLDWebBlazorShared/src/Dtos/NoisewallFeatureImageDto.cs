/*
 * Noise wall image record that adds the wall id, read from column Id, a milepost range and end
 * coordinates to the shared image fields. Equality and hashing use NoisewallId alone.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos;

[DebuggerDisplay("Sri={Sri},MpStart={MpStart},ImageName={ImageName}")]
public class NoisewallFeatureImageDto : FeatureImageBaseDto
{
    [Column("Id")]
    public int NoisewallId { get; set; }
    public decimal? MpStart { get; set; }
    public decimal? MpEnd { get; set; }
    public decimal? LatEnd { get; set; }
    public decimal? LonEnd { get; set; }

    public override int GetHashCode()
    {
        return NoisewallId;
    }

    public override bool Equals(object obj)
    {
        return this == obj as NoisewallFeatureImageDto;
    }

    /// <summary>
    /// Chosen by static type, so variables typed as FeatureImageBaseDto compare references instead,
    /// while Equals keeps the id rule.
    /// </summary>
    public static bool operator ==(NoisewallFeatureImageDto? x, NoisewallFeatureImageDto? y)
    {
        if (ReferenceEquals(x, y))
            return true;

        if (x is null || y is null)
            return false;
            
        return x.NoisewallId == y.NoisewallId;
    }

    public static bool operator !=(NoisewallFeatureImageDto? x, NoisewallFeatureImageDto? y)
    {
        return !(x == y);
    }
}

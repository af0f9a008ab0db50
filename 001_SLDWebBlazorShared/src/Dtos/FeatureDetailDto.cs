/*
 * Identifies one feature detail by id and type. FriendlyName looks the type up in
 * FeatureUtils.FeatureTypeNameMap and returns null for a null or blank type without doing the
 * lookup.
 */
using SLDWebBlazor.Shared.Utils;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos
{
    [DebuggerDisplay("FeatureDetailId={FeatureDetailId},Type={Type}")]
    public class FeatureDetailDto : DTOBase
    {
        public long FeatureDetailId { get; set; }
        public string? Type { get; set; }
        public string? FriendlyName => string.IsNullOrWhiteSpace(Type) ? null : FeatureUtils.FeatureTypeNameMap[Type];
    }
}

/*
 * Guiderail image record that adds the guiderail id, read from column Id, a milepost range, end
 * coordinates and StartImage/EndImage flags to the shared image fields.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos
{
    [DebuggerDisplay("Sri={Sri},MpStart={MpStart},ImageName={ImageName}")]
    public class GuiderailFeatureImageDto: FeatureImageBaseDto
    {
        [Column("Id")]
        public int GuiderailId { get; set; }
        public decimal? MpStart { get; set; }
        public decimal? MpEnd { get; set; }
        public decimal? LatEnd { get; set; }
        public decimal? LonEnd { get; set; }
        public bool StartImage { get; set; }
        public bool EndImage { get; set; }

        public override int GetHashCode()
        {
            return GuiderailId;
        }

        public override bool Equals(object obj)
        {
            return this == obj as GuiderailFeatureImageDto;
        }

        public static bool operator ==(GuiderailFeatureImageDto? x, GuiderailFeatureImageDto? y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x is null || y is null)
                return false;

            // Identity is the guiderail id plus both flags, so a start image and an end image of
            // guiderail 7 are unequal. Both still hash to 7, which is allowed because equal
            // objects share a hash.
            return x.GuiderailId == y.GuiderailId && x.StartImage == y.StartImage && x.EndImage == y.EndImage;
        }

        public static bool operator !=(GuiderailFeatureImageDto? x, GuiderailFeatureImageDto? y)
        {
            return !(x == y);
        }
    }
}

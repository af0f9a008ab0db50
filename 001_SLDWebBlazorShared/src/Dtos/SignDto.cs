/*
 * Wide sign row marked Serializable and implementing IFeatureDto. Most properties keep their
 * snake_case column names, while Column attributes map FeatureId, MpStart, LatStart and LonStart
 * from Id, mp_start, lat_start and long_start. The remaining fields are plain data. Equality, both
 * operators and the hash depend only on FeatureId.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;

namespace SLDWebBlazor.Shared.Dtos {
  [Serializable]
  [DebuggerDisplay("Id={Id},Sri={Sri},MpStart={MpStart},sign_mount_id={sign_mount_id}")]
  public class SignDto : DTOBase, IFeatureDto {
    [Column("Id")]
    public int FeatureId { get; set; }
    public string table_name { get; set; }
    public int sign_mount_id { get; set; }
    public string Sri { get; set; }
    [Column("mp_start")]
    public decimal? MpStart { get; set; }
    /// <summary>
    /// lat_start and long_start also exist below as separate properties, independent of LatStart
    /// and LonStart, so setting one pair leaves the other unchanged.
    /// </summary>
    [Column("lat_start")]
    public decimal? LatStart { get; set; }
    [Column("long_start")]
    public decimal? LonStart { get; set; }
    public string sign_type { get; set; }
    public string location { get; set; }
    public string location_descr { get; set; }
    public string sign_text { get; set; }
    public string sign_text2 { get; set; }
    public string sign_condition { get; set; }
    public string sign_code { get; set; }
    public int modified { get; set; }
    public int grouping { get; set; }
    public string size { get; set; }
    public short? panel_width { get; set; }
    public short? panel_height { get; set; }
    public string sign_mount_type { get; set; }
    public decimal? sign_height { get; set; }
    public int? number_posts { get; set; }
    public string ground_treatment { get; set; }
    public int illuminated { get; set; }
    public int walkway { get; set; }
    public string sign_mount_condition { get; set; }
    public decimal? sign_offset { get; set; }
    public decimal? img_pixel_x { get; set; }
    public decimal? img_pixel_y { get; set; }
    public int? record_num { get; set; }
    public DateTime? inv_date { get; set; }
    public string inv_crew { get; set; }
    public decimal? lat_start { get; set; }
    public decimal? long_start { get; set; }
    public string photo_id { get; set; }
    public bool? ovr_photo_id { get; set; }
    public string photo_sri { get; set; }
    public string rd_name { get; set; }
    public string rd_type { get; set; }
    /// <summary>
    /// sign_image holds raw bytes and, like every field except FeatureId, is ignored by equality.
    /// </summary>
    public byte[] sign_image { get; set; }
    public string parent_sri { get; set; }
    public decimal? parent_mp_start { get; set; }
    public bool? P_seg_exists_start { get; set; }
    public bool? S_seg_exists_start { get; set; }
    public bool? PE_seg_exists_start { get; set; }
    public bool? SE_seg_exists_start { get; set; }
    public string image_name { get; set; }
    public string camera { get; set; }
    public int? series { get; set; }
    public string direction { get; set; }

    /// <summary>
    /// HashCode.Combine mixes even a single int with a per-process random seed. Hashes therefore
    /// differ between runs but still agree with FeatureId equality.
    /// </summary>
    public override int GetHashCode() {
      return HashCode.Combine(FeatureId);
    }
    public override bool Equals(object obj) {
      return this == obj as SignDto;
    }

    public static bool operator ==(SignDto x, SignDto y) {
      if (ReferenceEquals(x, y))
        return true;
      if ((object)x == null || (object)y == null)
        return false;
      // A non-SignDto passed to Equals becomes null through as and is therefore unequal.
      return (x.FeatureId == y.FeatureId);
    }

    public static bool operator !=(SignDto x, SignDto y) => !(x == y);

  }
}

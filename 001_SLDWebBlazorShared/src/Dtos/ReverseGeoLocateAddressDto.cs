/*
 * Street address whose parts are joined into one line of text.
 */
namespace SLDWebBlazor.Shared.Dtos {
  public class ReverseGeoLocateAddressDto : DTOBase {
    public string Street { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }

    /// <summary>
    /// Null parts render as empty text, and the commas and space still appear between them.
    /// </summary>
    public override string ToString() {
      return $"{Street}, {City}, {State} {Zip}";
    }
  }
}

/*
 * Distance units Feet, Miles, Meters and Kilometers, numbered zero to three.
 */
namespace SLDWebBlazor.Shared.Utils {
  public enum DistanceUnit {
    Feet, Miles, Meters, Kilometers
  }
}

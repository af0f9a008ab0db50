/*
 * Adds two extension helpers: one turns an int into the SheetScale member with that value, the
 * other converts a distance in a given unit to miles.
 */
using System;
using System.Linq;

namespace SLDWebBlazor.Shared.Utils
{
    public static class ExtensionMethods
    {
        public static SheetScale ToSheetScale(this int value)
        {
            // Returns default(SheetScale) when no member has this value, and throws if two members
            // share it.
            return Enum.GetValues(typeof(SheetScale)).Cast<SheetScale>().SingleOrDefault(v1 => (int)v1 == value);
        }

        public static decimal DistanceInMiles(this DistanceUnit unit, decimal distance)
        {
            // Example: 5280 feet times 0.0001893939… gives about 1 mile. Any unit not listed
            // throws NotImplementedException.
            decimal multiplier = unit switch
            {
                DistanceUnit.Feet => 0.0001893939393939394m,
                DistanceUnit.Miles => 1m,
                DistanceUnit.Meters => 0.00062137119223733m,
                DistanceUnit.Kilometers => 0.62137119223733m,
                _ => throw new NotImplementedException()
            };

            return distance * multiplier;
        }

    }
}

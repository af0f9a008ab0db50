/*
 * Filters attribute options by sheet layout type and carriage way, and returns the slot count for
 * a layout and carriage-way pair. The enum overloads index the two lookup arrays by the enum's
 * integer value to get "L"/"P" or "P"/"S" codes, or null at index 0. They then delegate to the
 * string overloads, where a null code means no filter on that field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;

namespace SLDWebBlazor.Client.Utils
{
    public static class AttributeUtils
    {
        private static readonly string[] _sheetLayoutType = new string[] { null, "L", "P" };
        private static readonly string[] _carriageWay = new string[] { null, "P", "S" };

        public static IEnumerable<AttributeOptionDto> Get(this IEnumerable<AttributeOptionDto> attributes, SheetLayoutType sheetLayoutType)
        {
            return attributes.Get(sheetLayoutType, CarriageWay.Undefined);
        }

        public static IEnumerable<AttributeOptionDto> Get(this IEnumerable<AttributeOptionDto> attributes, CarriageWay carriageWay)
        {
            return attributes.Get(SheetLayoutType.Undefined, carriageWay);
        }

        public static IEnumerable<AttributeOptionDto> Get(this IEnumerable<AttributeOptionDto> attributes, SheetLayoutType sheetLayoutType, CarriageWay carriageWay)
        {
            // The enum's numeric value is the array index: 0 gives null, 1 and 2 give the codes,
            // and any other value throws IndexOutOfRangeException.
            string slt = _sheetLayoutType[(int)sheetLayoutType];
            string cw = _carriageWay[(int)carriageWay];
            return attributes.Get(slt, cw);
        }

        public static IEnumerable<AttributeOptionDto> Get(this IEnumerable<AttributeOptionDto> attributes, string sheetLayoutType, string carriageWay)
        {
            // Only "L", "P" or null pass, so for example "l" throws. These checks run at call
            // time, but the Where filter below is lazy and runs only when the result is
            // enumerated.
            if (sheetLayoutType != "L" && sheetLayoutType != "P" && sheetLayoutType != null)
                throw new ArgumentOutOfRangeException("sheetLayoutType");
            if (carriageWay != "P" && carriageWay != "S" && carriageWay != null)
                throw new ArgumentOutOfRangeException("carriageWay");

            // Layout type must match exactly, while carriage way is a prefix match, so "P" matches
            // any value beginning with "P".
            return attributes.Where((v1) => (sheetLayoutType == null || v1.SheetLayoutType == sheetLayoutType) && (carriageWay == null || v1.CarriageWay.StartsWith(carriageWay)));
        }

        public static AttributeOptionDto GetBlankRowAttribute(this IEnumerable<AttributeOptionDto> attributes, SheetLayoutType sheetLayoutType, CarriageWay carriageWay)
        {
            string slt = _sheetLayoutType[(int)sheetLayoutType];
            string cw = _carriageWay[(int)carriageWay];
            return attributes.GetBlankRowAttribute(slt, cw);
        }

        public static AttributeOptionDto GetBlankRowAttribute(this IEnumerable<AttributeOptionDto> attributes, string sheetLayoutType, string carriageWay)
        {
            // Finds the one option named "BLANK ROW" with exactly this layout and a carriage way
            // starting with the given code. SingleOrDefault returns null when none matches and
            // throws when more than one does.
            return attributes.SingleOrDefault((v1) => v1.SheetLayoutType == sheetLayoutType && v1.CarriageWay.StartsWith(carriageWay) && v1.AttributeName == "BLANK ROW");
        }

        /// <summary>
        /// Requires concrete codes: null is rejected here, unlike in Get.
        /// </summary>
        public static int GetSlotCount(string sheetLayoutType, string carriageWay)
        {
            if (sheetLayoutType != "L" && sheetLayoutType != "P")
                throw new ArgumentOutOfRangeException("sheetLayoutType");
            if (carriageWay != "P" && carriageWay != "S")
                throw new ArgumentOutOfRangeException("carriageWay");

            // For example, "P" and "S" give "P.S", the portrait secondary maximum. Validation
            // leaves only four possible keys, so the default branch is never reached.
            string key = sheetLayoutType + "." + carriageWay;
            switch (key)
            {
                case "L.P":
                    return Constants.LandscapePrimaryAttributesMax;
                case "L.S":
                    return Constants.LandscapeSecondaryAttributesMax;
                case "P.P":
                    return Constants.PortraitPrimaryAttributesMax;
                case "P.S":
                default:
                    return Constants.PortraitSecondaryAttributesMax;
            }
        }
    }
}

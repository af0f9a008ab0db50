using System;

namespace SLDWebBlazor.Shared.Dtos
{
    [System.Diagnostics.DebuggerDisplay("SheetLayoutType={SheetLayoutType},CarriageWay={CarriageWay},AttributeId={AttributeId},AttributeName={AttributeName}")]
    public class AttributeOptionDto
    {
        /// <summary>
        /// Stored as given; the getters below add or remove the 1000 offset for portrait layouts.
        /// </summary>
        private int _attributeId;

        //AttributeId is de-normalized on the fly when returning the value
        //(adds 1000 when the sheet layout type is portrait and the id is less than 1000)
        public int AttributeId
        {
            // For "P", 5 reads back as 1005, while 1005 stays 1005. Any other layout is returned
            // unchanged.
            get { return _attributeId + (SheetLayoutType == "P" && _attributeId < 1000 ? 1000 : 0); }
            set { _attributeId = value; }
        }

        public int DenormalizedAttributeId
        {
            // For "P", 1005 gives 5 and 5 stays 5, so this undoes the offset added in AttributeId.
            get { return _attributeId - (SheetLayoutType == "P" && _attributeId >= 1000 ? 1000 : 0); }
        }

        public string SheetLayoutType { get; set; }
        public string CarriageWay { get; set; }
        public string AttributeLabel { get; set; }
        public string AttributeName { get; set; }

        public bool IsCustomAttribute { get; set; }

        /// <summary>
        /// The hash uses the adjusted AttributeId, so the same raw id under "P" and under another
        /// layout gives different hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return AttributeId.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            var other = obj as AttributeOptionDto;
            return this == other;
        }
        public static bool operator ==(AttributeOptionDto x, AttributeOptionDto y)
        {
            if (Object.ReferenceEquals(x, y))
                return true;

            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false; // only one is null. Both null case handled by first if.

            // Compares adjusted ids, so raw 5 under "P" equals raw 1005 under any layout.
            return x.AttributeId == y.AttributeId;
        }
        public static bool operator !=(AttributeOptionDto x, AttributeOptionDto y)
        {
            return !(x == y);
        }
    }
}

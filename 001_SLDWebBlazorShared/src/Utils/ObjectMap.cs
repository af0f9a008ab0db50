/*
 * Holds one source and target pair with the property pairs AutoMapper copies between them.
 */
using System.Collections.Generic;

namespace SLDWebBlazor.Shared.Utils
{
    public class ObjectMap
    {
        public object Source { get; set; }
        public object Target { get; set; }
        public List<PropertyInfoMap> PropertyInfoMaps { get; set; }
    }
}

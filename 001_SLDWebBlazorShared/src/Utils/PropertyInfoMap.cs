/*
 * Pairs a source property with the target property that AutoMapper writes its value to.
 */
using System.Reflection;

namespace SLDWebBlazor.Shared.Utils
{
    public class PropertyInfoMap
    {
        public PropertyInfo Source { get; set; }
        public PropertyInfo Target { get; set; }
    }
}

/*
 * Copies public property values from one object onto another by property name. For each writable
 * target property it looks for a readable source property with the same name, exact case first and
 * then ignoring case. The resulting property pairs are cached per (source type, target type) pair,
 * so the reflection search runs once per pair. Values are assigned with PropertyInfo.SetValue and
 * no conversion, so a pair whose types do not fit makes the copy throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SLDWebBlazor.Shared.Utils
{
    public static class AutoMapper
    {
        /// <summary>
        /// Null elements become null entries because Map returns null for them; the whole list is
        /// built eagerly before it is returned.
        /// </summary>
        public static IEnumerable<TTarget> MapList<TTarget>(System.Collections.IEnumerable source) where TTarget : class, new()
        {
            List<TTarget> values = new();

            foreach(var value in source)
            {
                values.Add(Map<TTarget>(value));
            }

            return values;

        }
        /// <summary>
        /// Creates the target with its parameterless constructor; any target property without a
        /// matching source keeps its default value.
        /// </summary>
        public static TTarget Map<TTarget>(object source) where TTarget : class, new()
        {
            if (source == null)
                return null;

            var target = new TTarget();
            Map(source, target);
            return target;
        }

        /// <summary>
        /// The source must not be null here, since GetObjectMap calls source.GetType().
        /// </summary>
        public static void Map<TTarget>(object source, TTarget target) where TTarget : class
        {
            var omap = GetObjectMap(source, target);
            Map(omap);
        }
        private static void Map(ObjectMap omap)
        {
            foreach (var pmap in omap.PropertyInfoMaps)
            {
                // Reference-typed values are assigned as references, so source and target share
                // those objects afterwards.
                pmap.Target.SetValue(omap.Target, pmap.Source.GetValue(omap.Source));
            }
        }

        /// <summary>
        /// Keyed by (source type, target type); every access goes through lock because Dictionary
        /// is not safe for concurrent writes.
        /// </summary>
        private static readonly Dictionary<Tuple<Type, Type>, List<PropertyInfoMap>> _piCache = new Dictionary<Tuple<Type, Type>, List<PropertyInfoMap>>();

        /// <summary>
        /// Uses the runtime types, so mapping a derived instance creates its own cache entry.
        /// </summary>
        private static ObjectMap GetObjectMap(object source, object target)
        {
            return new ObjectMap
            {
                Source = source,
                Target = target,
                PropertyInfoMaps = GetPropertyInfoMaps(source.GetType(), target.GetType()),
            };
        }

        private static List<PropertyInfoMap> GetPropertyInfoMaps(Type source, Type target)
        {
            List<PropertyInfoMap> propertyInfoMaps;
            var key = new Tuple<Type, Type>(source, target);
            lock (_piCache)
            {
                if (!_piCache.TryGetValue(key, out propertyInfoMaps))
                {
                    var sourcePis = source.GetProperties();
                    // Only properties with a setter can be written; read-only targets are skipped.
                    var targetPis = target.GetProperties().Where(v1 => v1.SetMethod != null);
                    propertyInfoMaps = new List<PropertyInfoMap>(targetPis.Count());
                    foreach (var piTarget in targetPis)
                    {
                        // An exact match wins; otherwise a target MpStart would also match a
                        // source named mpstart. If two source properties differ only in case and
                        // neither matches exactly, SingleOrDefault throws.
                        var piSource = sourcePis.SingleOrDefault(v1 => v1.Name.Equals(piTarget.Name)) ??
                             sourcePis.SingleOrDefault(v1 => v1.Name.Equals(piTarget.Name, StringComparison.OrdinalIgnoreCase));

                        // Write-only source properties are skipped, as are targets with no match.
                        if (piSource != null && piSource.GetMethod != null)
                        {
                            propertyInfoMaps.Add(new PropertyInfoMap()
                            {
                                Source = piSource,
                                Target = piTarget,
                            });
                        }
                    }
                    // An empty list is cached as well, so type pairs that share no properties are
                    // not searched again.
                    _piCache[key] = propertyInfoMaps;
                }
            }
            return propertyInfoMaps;
        }
    }
}

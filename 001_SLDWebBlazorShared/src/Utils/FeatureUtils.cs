/*
 * Holds shared feature lookups: the feature ids used by default, and a map from source table or
 * view names to short feature type names.
 */
using System.Collections.Generic;

namespace SLDWebBlazor.Shared.Utils
{
    public static class FeatureUtils
    {
        public static readonly IEnumerable<string> DefaultFeatureIds = new List<string>
        {
            "bridges", "intersections", "routeflags", "municipallines", "tms",  "interchange"
        };

        /// <summary>
        /// The dictionary uses the default case-sensitive comparer, so a key must match exactly,
        /// including the capital V on the inlet entry.
        /// </summary>
        public static readonly Dictionary<string, string> FeatureTypeNameMap = new Dictionary<string, string>
        {
            { "v4MMS_da_curb_dv", "Curb" },
            { "da_curb_ramp", "CurbRamp" },
            { "v4MMS_da_guiderail_dv", "Guiderail" },
            { "v4MMS_da_attenuator_dv", "Attenuator" },
            { "V4MMS_da_inlet_dv", "Inlet" },
            { "v4MMS_da_island_pave_dv", "Island" },
            { "v4MMS_da_manhole_dv", "Manhole" },
            { "v4MMS_da_noisewall_dv", "Noisewall" },
            { "v4MMS_da_sidewalk_dv", "Sidewalk"},
            { "v4MMS_da_sign", "Sign" }
        };
    }
}

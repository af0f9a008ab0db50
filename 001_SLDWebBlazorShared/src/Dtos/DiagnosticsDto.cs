/*
 * Bundles runtime diagnostics: version, connection string, last refresh time, environment name,
 * platform details and a DEBUG flag.
 */
using System;

namespace SLDWebBlazor.Shared.Dtos
{
    public class DiagnosticsDto
    {
        public string Version { get; set; }
        public string ConnectionString { get; set; }
        public DateTime? LastRefresh { get; set; }
        public string Environment { get; set; }
        public RuntimePlatformDto RuntimePlatform { get; set; }
        public bool DEBUG { get; set; }
    }
}

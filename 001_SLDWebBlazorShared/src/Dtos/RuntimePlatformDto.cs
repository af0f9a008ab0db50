/*
 * Plain holder for operating system, architecture and ASP.NET runtime details, each as a string.
 */
namespace SLDWebBlazor.Shared.Dtos {
  public class RuntimePlatformDto {
    public string OsPlatform { get; set; }
    public string OsArchitecture { get; set; }
    public string ProcessArchitecture { get; set; }
    public string AspDotnetVersion { get; set; }
    public string AspDotnetFramework { get; set; }
  }
}

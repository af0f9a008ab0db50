/*
 * Names a downloadable file by a key and a filename.
 */
namespace SLDWebBlazor.Shared.Dtos
{
    public class DownloadableFileDescriptorDto : DTOBase
    {
        public string? Key { get; set; }
        public string? Filename { get; set; }
    }
}

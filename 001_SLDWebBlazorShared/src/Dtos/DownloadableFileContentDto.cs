/*
 * Immutable pair of a file's bytes and its content type, set once in the constructor without null
 * checks.
 */
namespace SLDWebBlazor.Shared.Dtos;

public class DownloadableFileContentDto
{
    public DownloadableFileContentDto(byte[] content, string contentType)
    {
        Content = content;
        ContentType = contentType;
    }

    public byte[] Content { get; }
    public string ContentType { get; }
}

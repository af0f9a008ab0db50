namespace SLDWebBlazor.Client.Services;

/// <summary>
/// Thrown by repository calls that return a bare DTO when the server answers with a failure.
/// </summary>
public class RepositoryResponseException : Exception
{
    public RepositoryResponseException(string url, IRepositoryResponse response)
        : base($"{url}: {(int)response.StatusCode} {response.ReasonPhrase}", response.Exception)
    {
    }
}

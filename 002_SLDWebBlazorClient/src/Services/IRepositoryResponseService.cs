/*
 * Declares the HTTP helpers that return IRepositoryResponse wrappers: generic JSON get, put, post
 * and delete, string-returning variants, and a general JsonResponseAsync that takes a method, a
 * body and callbacks.
 */
using System.Net.Http.Json;

namespace SLDWebBlazor.Client.Services;

public interface IRepositoryResponseService
{
    Task<IRepositoryResponse<T>> GetJsonResponseAsync<T>(string uri);

    Task<IRepositoryResponse<T>> PutJsonResponseAsync<T>(string uri, object content);

    Task<IRepositoryResponse<T>> PostJsonResponseAsync<T>(string uri, object content);

    Task<IRepositoryResponse<T>> DeleteJsonResponseAsync<T>(string uri);

    Task<IRepositoryResponse<string>> GetStringResponseAsync(string uri);

    Task<IRepositoryResponse<string>> GetStringResponseAsync(HttpRequestMessage request);

    Task<IRepositoryResponse<string>> PostWithStringResponseAsync(string url, object content);

    /// <summary>
    /// Each callback receives the response, the method, the uri and the body; the two Default
    /// properties are settable delegates of the same shape.
    /// </summary>
    Task<IRepositoryResponse<T>> JsonResponseAsync<T>(string uri, HttpMethod method, object objContent, Action<IRepositoryResponse, HttpMethod, string, object> failureCallback, Action<IRepositoryResponse, HttpMethod, string, object> successCallback);

    Action<IRepositoryResponse, HttpMethod, string, object> DefaultSuccessCallback { get; set; }

    Action<IRepositoryResponse, HttpMethod, string, object> DefaultFailureCallback { get; set; }
}

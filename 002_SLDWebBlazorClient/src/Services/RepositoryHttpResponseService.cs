/*
 * Wraps HttpClient calls so that results come back as RepositoryResponse objects and exceptions
 * from sending become failed responses. The string methods return the raw body. The four JSON verb
 * methods all go through JsonResponseAsync, which sends by verb, deserializes with shared
 * case-insensitive options and fills in failure details. PostWithStringResponseAsync builds a
 * request message and hands it to the request overload of GetStringResponseAsync. After each call,
 * DefaultSuccessCallback or DefaultFailureCallback is invoked, so assigning them gives a single
 * hook for notification or logging across all requests.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using SLDWebBlazor.Client.Dtos;

namespace SLDWebBlazor.Client.Services
{
    public class RepositoryHttpResponseService : IRepositoryResponseService
    {
        /// <summary>
        /// Shared by every instance and used only for reading JSON, so camelCase fields map onto
        /// PascalCase properties; request bodies are written with default serializer settings.
        /// </summary>
        private static readonly JsonSerializerOptions defaultJsonSerializerOptions = new() { PropertyNameCaseInsensitive = true };
        private readonly HttpClient _http;

        /// <summary>
        /// Each callback receives the response, verb, URI and request body object (null for the
        /// string methods); a null callback means no notification.
        /// </summary>
        public Action<IRepositoryResponse, HttpMethod, string, object> DefaultSuccessCallback { get; set; }
        public Action<IRepositoryResponse, HttpMethod, string, object> DefaultFailureCallback { get; set; }

        public RepositoryHttpResponseService(HttpClient http)
        {
            _http = http;
        }

        /// <summary>
        /// Transport failures become a BadRequest response with no reason phrase, so callers cannot
        /// tell them from a real 400 by status alone; the exception is attached.
        /// </summary>
        public async Task<IRepositoryResponse<string>> GetStringResponseAsync(HttpRequestMessage request)
        {
            RepositoryResponse<string> respProxy;

            try
            {
                var response = await _http.SendAsync(request);
                // The body is read whatever the status, so a failed string response still carries
                // the server's text in ReturnValue.
                respProxy = new RepositoryResponse<string>
                {
                    ReturnValue = await response.Content.ReadAsStringAsync(),
                    IsSuccessStatusCode = response.IsSuccessStatusCode,
                    ReasonPhrase = response.ReasonPhrase,
                    StatusCode = response.StatusCode
                };
            }
            catch (Exception e)
            {
                respProxy = new RepositoryResponse<string>
                {
                    IsSuccessStatusCode = false,
                    StatusCode = System.Net.HttpStatusCode.BadRequest,
                    Exception = e
                };
            }

            if (respProxy.IsSuccessStatusCode)
            {
                // Reported with the method the request message used, so POST callers from
                // PostWithStringResponseAsync are logged as POST.
                DefaultSuccessCallback?.Invoke(respProxy, request.Method, request.RequestUri.AbsoluteUri, null);
            }
            else
            {
                DefaultFailureCallback?.Invoke(respProxy, request.Method, request.RequestUri.AbsoluteUri, null);
            }

            return respProxy;
        }

        public async Task<IRepositoryResponse<string>> PostWithStringResponseAsync(string url, object objContent)
        {
            StringContent content = null;
            // Without an object the POST goes out with no body; a null encoding makes
            // StringContent use UTF-8.
            if (objContent != null)
            {
                var json = JsonSerializer.Serialize(objContent);
                content = new StringContent(json, null, "application/json");
            }

            try
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url)
                {
                    Content = content
                };

                return await GetStringResponseAsync(request);
            }
            finally
            {
                // The body has already been read inside GetStringResponseAsync, so disposing the
                // content here comes after it is no longer needed.
                content?.Dispose();
            }
        }

        /// <summary>
        /// A server error keeps its status and body; a transport failure becomes BadRequest with
        /// the exception attached.
        /// </summary>
        public async Task<IRepositoryResponse<string>> GetStringResponseAsync(string uri)
        {
            RepositoryResponse<string> respProxy;

            try
            {
                var response = await _http.GetAsync(uri);

                respProxy = new RepositoryResponse<string>
                {
                    IsSuccessStatusCode = response.IsSuccessStatusCode,
                    ReturnValue = await response.Content.ReadAsStringAsync(),
                    ReasonPhrase = response.ReasonPhrase,
                    StatusCode = response.StatusCode
                };
            }
            catch (Exception e)
            {
                respProxy = new RepositoryResponse<string>
                {
                    IsSuccessStatusCode = false,
                    StatusCode = System.Net.HttpStatusCode.BadRequest,
                    Exception = e
                };
            }

            if (respProxy.IsSuccessStatusCode)
            {
                // The callback gets the URI string as passed, which may be relative to the
                // client's BaseAddress.
                DefaultSuccessCallback?.Invoke(respProxy, HttpMethod.Get, uri, null);
            }
            else
            {
                DefaultFailureCallback?.Invoke(respProxy, HttpMethod.Get, uri, null);
            }

            return respProxy;
        }

        public async Task<IRepositoryResponse<T>> GetJsonResponseAsync<T>(string uri)
        {
            // The default callbacks are read at call time, so reassigning them affects later calls
            // only.
            return await JsonResponseAsync<T>(uri, HttpMethod.Get, null, DefaultFailureCallback, DefaultSuccessCallback);
        }

        public async Task<IRepositoryResponse<T>> PutJsonResponseAsync<T>(string uri, object content)
        {
            return await JsonResponseAsync<T>(uri, HttpMethod.Put, content, DefaultFailureCallback, DefaultSuccessCallback);
        }

        public async Task<IRepositoryResponse<T>> PostJsonResponseAsync<T>(string uri, object content)
        {
            return await JsonResponseAsync<T>(uri, HttpMethod.Post, content, DefaultFailureCallback, DefaultSuccessCallback);
        }

        public async Task<IRepositoryResponse<T>> DeleteJsonResponseAsync<T>(string uri)
        {
            return await JsonResponseAsync<T>(uri, HttpMethod.Delete, null, DefaultFailureCallback, DefaultSuccessCallback);
        }

        /// <summary>
        /// objContent may be an HttpContent, which is sent as is, or any other object, which is
        /// serialized to JSON; either way the content is disposed when the method ends, so a
        /// caller-supplied HttpContent must not be reused.
        /// </summary>
        public async Task<IRepositoryResponse<T>> JsonResponseAsync<T>(string uri, HttpMethod method, object objContent, Action<IRepositoryResponse, HttpMethod, string, object> failureCallback, Action<IRepositoryResponse, HttpMethod, string, object> successCallback)
        {
            HttpResponseMessage response = null;
            RepositoryResponse<T> respProxy;

            HttpContent content = null;
            if (objContent != null)
            {
                content = objContent as HttpContent ?? new StringContent(JsonSerializer.Serialize(objContent), null, "application/json");
            }

            try
            {
                try
                {
                    // Dispatch goes by verb name; any other verb, such as PATCH, throws here and
                    // is caught below, giving a failed response with status 0 and a null reason.
                    switch (method.Method)
                    {
                        case "PUT":
                            response = await _http.PutAsync(uri, content);
                            break;
                        case "POST":
                            response = await _http.PostAsync(uri, content);
                            break;
                        case "DELETE":
                            // DELETE never sends a body, even if objContent was given.
                            response = await _http.DeleteAsync(uri);
                            break;
                        case "GET":
                            response = await _http.GetAsync(uri);
                            break;
                        default:
                            throw new Exception($"Unknown HttpMethod: {method.Method}.");
                    }

                    respProxy = new RepositoryResponse<T>
                    {
                        IsSuccessStatusCode = response.IsSuccessStatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                        StatusCode = response.StatusCode
                    };
                }
                catch (Exception e)
                {
                    respProxy = new RepositoryResponse<T>
                    {
                        IsSuccessStatusCode = false,
                        ReasonPhrase = response?.ReasonPhrase,
                        StatusCode = response?.StatusCode ?? 0,
                        Exception = e
                    };
                }

                // A 204 reply skips parsing and leaves ReturnValue as default(T); any other
                // success status must have a JSON body.
                if (respProxy.IsSuccessStatusCode && respProxy.StatusCode != System.Net.HttpStatusCode.NoContent)
                {
                    try
                    {
                        respProxy.ReturnValue = await response.Content.ReadFromJsonAsync<T>(defaultJsonSerializerOptions);
                    }
                    catch (Exception e)
                    {
                        // A parse failure keeps the original status, so a 200 whose body is not
                        // valid JSON for T ends up with StatusCode 200 and IsSuccessStatusCode
                        // false.
                        respProxy.IsSuccessStatusCode = false;
                        respProxy.Exception = e;
                    }
                }

                if (!respProxy.IsSuccessStatusCode)
                {
                    if (response != null)
                    {
                        // For HTTP errors and parse errors the raw body is kept for diagnosis; it
                        // stays null when no response arrived.
                        respProxy.FailureContent = await response.Content.ReadAsStringAsync();
                    }
                    if (respProxy.StatusCode == System.Net.HttpStatusCode.UnprocessableEntity)
                    {
                        // A 422 reply is flagged so callers know FailureContent holds validation
                        // details.
                        respProxy.HasValidationErrors = true;
                    }
                }

                if (respProxy.IsSuccessStatusCode)
                {
                    // The callbacks get the original object, not the serialized JSON.
                    successCallback?.Invoke(respProxy, method, uri, objContent);
                }
                else
                {
                    failureCallback?.Invoke(respProxy, method, uri, objContent);
                }

                return respProxy;
            }
            finally
            {
                content?.Dispose();
            }
        }
    }
}

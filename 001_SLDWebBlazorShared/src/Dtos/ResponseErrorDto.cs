/*
 * Holds an error message together with an HTTP status code, a request method and a URL.
 */
using System.Net;

namespace SLDWebBlazor.Shared.Dtos {
  public class ResponseErrorDto {
    public string Message { get; set; }

    public HttpStatusCode StatusCode { get; set; }

    public string Method { get; set; }

    public string Url { get; set; }
  }
}

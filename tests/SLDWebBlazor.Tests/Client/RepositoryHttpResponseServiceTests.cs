/*
 * Runs RepositoryHttpResponseService on an HttpClient whose handler answers every request from a
 * function, so each test sets the status and body itself and no network is used. The tests cover
 * success with and without content, failures that keep their body and flag validation errors while
 * calling the default failure callback once, and a transport exception turned into a failed
 * response.
 */
using System.Net;
using System.Text;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Shared.Dtos;
using Xunit;

namespace SLDWebBlazor.Tests.Client;

/// <summary>
/// The response service's outcomes, which every repository call and its callers rely on.
/// </summary>
public class RepositoryHttpResponseServiceTests
{
    /// <summary>
    /// Returns the function's response as an already completed task. If the function throws, the
    /// send throws too, as a refused connection would.
    /// </summary>
    private sealed class StubHandler(Func<HttpRequestMessage, HttpResponseMessage> answer) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            => Task.FromResult(answer(request));
    }

    /// <summary>
    /// A null body leaves Content null, which is how the No Content case is built. Any other body
    /// is sent as UTF-8 JSON.
    /// </summary>
    private static RepositoryHttpResponseService Service(HttpStatusCode status, string? body)
        => Service(_ => new HttpResponseMessage(status)
        {
            Content = body == null ? null : new StringContent(body, Encoding.UTF8, "application/json")
        });

    private static RepositoryHttpResponseService Service(Func<HttpRequestMessage, HttpResponseMessage> answer)
        => new(new HttpClient(new StubHandler(answer)) { BaseAddress = new Uri("http://localhost/SheetViewer/") });

    [Fact]
    public async Task SuccessWithBodyIsParsedCaseInsensitivelyAndNoContentIsSuccessWithoutValue()
    {
        // The JSON uses camelCase names while the DTO property is Category, so this parses only if
        // names are matched without regard to case.
        var ok = await Service(HttpStatusCode.OK, "[{\"categoryId\":3,\"category\":\"Interstate\"}]")
            .GetJsonResponseAsync<IEnumerable<SLDCategoryDto>>("api/Route/Category");
        Assert.True(ok.IsSuccessStatusCode);
        Assert.Equal("Interstate", Assert.Single(ok.ReturnValue).Category);

        var none = await Service(HttpStatusCode.NoContent, null).GetJsonResponseAsync<SLDSegmentDto>("api/x");
        Assert.True(none.IsSuccessStatusCode);
        // No Content still counts as success, but there is no value to return.
        Assert.Null(none.GetSuccessfulReturnValueOrDefault());
    }

    /// <summary>
    /// Only the 422 answer with an errors body counts as validation errors. A 200 whose body is not
    /// JSON, or is empty, is also a failure.
    /// </summary>
    [Theory]
    [InlineData(HttpStatusCode.InternalServerError, "boom", false)]
    [InlineData(HttpStatusCode.UnprocessableEntity, "{\"errors\":[\"bad\"]}", true)]
    [InlineData(HttpStatusCode.OK, "not json", false)]
    [InlineData(HttpStatusCode.OK, "", false)]
    public async Task FailuresKeepTheBodyAndMarkValidationErrors(HttpStatusCode status, string body, bool validation)
    {
        var failures = 0;
        var service = Service(status, body);
        // Counts the callback's calls; every failure must reach it exactly once.
        service.DefaultFailureCallback = (_, _, _, _) => failures++;

        var response = await service.GetJsonResponseAsync<SLDCategoryDto>("api/x");

        Assert.False(response.IsSuccessStatusCode);
        Assert.Null(response.GetSuccessfulReturnValueOrDefault());
        // FailureContent is the raw body, even in the two 200 cases.
        Assert.Equal(body, response.FailureContent);
        Assert.Equal(validation, response.HasValidationErrors);
        Assert.Equal(1, failures);
    }

    [Fact]
    public async Task TransportFailureIsAFailureWithTheException()
    {
        var response = await Service(_ => throw new HttpRequestException("refused"))
            .PostJsonResponseAsync<DiagnosticsDto>("api/App/Diagnostics", "");

        Assert.False(response.IsSuccessStatusCode);
        // No response ever arrived, so the status code stays at 0.
        Assert.Equal((HttpStatusCode)0, response.StatusCode);
        Assert.IsType<HttpRequestException>(response.Exception);
    }
}

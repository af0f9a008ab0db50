using Microsoft.JSInterop;

namespace SLDWebBlazor.Client.Services;

/// <summary>
/// Common base of the interop wrappers: holds the runtime and forwards calls to the page scripts.
/// </summary>
public abstract class JsMethodsBase
{
    private readonly IJSRuntime _jsr;

    protected JsMethodsBase(IJSRuntime jsr)
    {
        _jsr = jsr;
    }

    protected ValueTask<T> InvokeAsync<T>(string identifier, params object?[] args)
        => _jsr.InvokeAsync<T>(identifier, args);

    public ValueTask InvokeVoidAsync(string identifier, params object?[] args)
        => _jsr.InvokeVoidAsync(identifier, args);
}

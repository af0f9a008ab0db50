/*
 * Wraps browser DOM, window, console, cookie and localStorage operations as C# calls, each passing
 * its arguments to a function under NativeMethods in the page's JavaScript through the base class.
 * Elements are named by selector strings, which the script resolves. Setters start the call and
 * discard its awaitable, while getters return a ValueTask that the caller must await to read the
 * JavaScript result.
 */
using Microsoft.JSInterop;
using System.Text.Json;

namespace SLDWebBlazor.Client.Services;

/// <summary>
/// Methods that wrap native JS DOM functions
/// </summary>
public class NativeJs : JsMethodsBase
{
    /// <summary>
    /// The constructor is internal, so only code in this assembly can create the wrapper; it hands
    /// the runtime to the base class.
    /// </summary>
    internal NativeJs(IJSRuntime jsr) : base(jsr)
    {
    }

    /// <summary>
    /// Resolves to the script's boolean answer for a media query string such as "(min-width:
    /// 768px)". As a ValueTask, it should be awaited only once.
    /// </summary>
    public ValueTask<bool> MatchesMedia(string query)
        => InvokeAsync<bool>("NativeMethods.matchesMedia", query);

    public void SetPointerCapture(string selector, long pointerId)
    {
        // Discarding the awaitable makes the call fire-and-forget: the method returns before the
        // script runs, and the caller never sees a script error. The other void wrappers below
        // work the same way.
        var _ = InvokeVoidAsync("NativeMethods.setPointerCapture", selector, pointerId);
    }

    public void ReleasePointerCapture(string selector, long pointerId)
    {
        var _ = InvokeVoidAsync("NativeMethods.releasePointerCapture", selector, pointerId);
    }

    public void AddClass(string selector, string className)
    {
        var _ = InvokeVoidAsync("NativeMethods.addClass", selector, className);
    }

    public void RemoveClass(string selector, string className)
    {
        var _ = InvokeVoidAsync("NativeMethods.removeClass", selector, className);
    }

    public ValueTask<bool> WindowOpen(string url, string name)
    {
        return InvokeAsync<bool>("NativeMethods.windowOpen", url, name);
    }

    public ValueTask<string> GetComputedStyleValue(string selector, string name)
    {
        return InvokeAsync<string>("NativeMethods.getComputedStyleValue", selector, name);
    }

    public void SetLocation(string uri)
    {
        var _ = InvokeVoidAsync("NativeMethods.setLocation", uri);
    }

    public void SetProperty(string selector, string name, object value)
    {
        // Because the value is typed as object, the interop layer serializes it, so it can reach
        // the script as a number, boolean, string or null.
        var _ = InvokeVoidAsync("NativeMethods.setProperty", selector, name, value);
    }

    public ValueTask<string> GetProperty(string selector, string name)
    {
        return InvokeAsync<string>("NativeMethods.getProperty", selector, name);
    }

    public void SetStyle(string selector, string name, string value)
    {
        var _ = InvokeVoidAsync("NativeMethods.setStyle", selector, name, value);
    }

    public ValueTask<string> GetStyle(string selector, string name)
    {
        return InvokeAsync<string>("NativeMethods.getStyle", selector, name);
    }

    public void SetInnerText(string selector, string text)
    {
        var _ = InvokeVoidAsync("NativeMethods.setInnerText", selector, text);
    }

    public void ScrollIntoView(string selector, bool alignToTop = true)
    {
        var _ = InvokeVoidAsync("NativeMethods.scrollIntoView", selector, alignToTop);
    }

    /// <summary>
    /// Unlike the other element wrappers here, this one takes an argument named as an element id
    /// rather than a selector.
    /// </summary>
    public void Focus(string id)
    {
        var _ = InvokeVoidAsync("NativeMethods.focus", id);
    }

    public void Alert(object text)
    {
        var _ = InvokeVoidAsync("NativeMethods.alert", text);
    }

    public ValueTask<bool> Confirm(string text)
    {
        return InvokeAsync<bool>("NativeMethods.confirm", text);
    }

    public void ConsoleLog(string text)
    {
        var _ = InvokeVoidAsync("NativeMethods.consoleLog", text);
    }

    /// <summary>
    /// If expDays and path are omitted, they reach the script as JSON null.
    /// </summary>
    public void SetCookie(string name, string value, int? expDays = default, string? path = default)
    {
        var _ = InvokeVoidAsync("NativeMethods.setCookie", name, value, expDays, path);
    }

    public ValueTask<string> GetCookie(string name)
    {
        return InvokeAsync<string>("NativeMethods.getCookie", name);
    }

    public void DeleteCookie(string name, string? path = default)
    {
        var _ = InvokeVoidAsync("NativeMethods.deleteCookie", name, path);
    }

    public void SetLocalStorageItem(string name, string value)
    {
        var _ = InvokeVoidAsync("NativeMethods.setLocalStorageItem", name, value);
    }

    /// <summary>
    /// Reads an item from localStorage.  Use InvokeStringArrayAsync in the base class to deserialize
    /// </summary>
    /// <param name="name">Name of item to read</param>
    /// <returns>String</returns>
    public ValueTask<string> GetLocalStorageItem(string name)
    {
        return InvokeAsync<string>("NativeMethods.getLocalStorageItem", name);
    }

    public void DeleteLocalStorageItem(string name)
    {
        // The script function called is removeLocalStorageItem, not deleteLocalStorageItem.
        var _ = InvokeVoidAsync("NativeMethods.removeLocalStorageItem", name);
    }

    public void ClearLocalStorage()
    {
        var _ = InvokeVoidAsync("NativeMethods.clearLocalStorage");
    }
}

/*
 * Gives Blazor components Bootstrap modal and message-box operations by passing each call and its
 * arguments to a named function under BootstrapComponents.Modal in the page's JavaScript, through
 * the base class's interop helpers.
 */
using Microsoft.JSInterop;

namespace SLDWebBlazor.Client.Services;

public class BootstrapJs : JsMethodsBase
{
    internal BootstrapJs(IJSRuntime jsr) : base(jsr)
    {
    }

    /// <summary>
    /// Because the method is async void, it returns to the caller at the first await. Callers
    /// cannot await the modal change or catch a failed interop call, and the bool the script
    /// returns is dropped. Every other method here follows the same pattern.
    /// </summary>
    public async void ShowModal(string selector, bool show)
    {
        await InvokeAsync<bool>("BootstrapComponents.Modal.showModal", selector, show);
    }

    public async void ToggleModal(string selector)
    {
        await InvokeAsync<bool>("BootstrapComponents.Modal.toggleModal", selector);
    }

    public async void ShowMessageBox(string titleText, string bodyText, string footerText = null, bool show = true,
        string? onCloseNavigateToUrl = default)
    {
        await InvokeAsync<bool>("BootstrapComponents.Modal.showMessageBox",  titleText, bodyText, footerText, show, onCloseNavigateToUrl);
    }

    /// <summary>
    /// HTML does not appear correctly in Native alerts...so we are using a custom modal with HTML elements to present the error.
    /// </summary>
    public async void ShowMessageBoxHtml(string titleHtml, string bodyHtml, string footerHtml = null, bool show = true,
        string? onCloseNavigateToUrl = default)
    {
        await InvokeAsync<bool>("BootstrapComponents.Modal.showMessageBoxHtml", titleHtml, bodyHtml, footerHtml,
            show, onCloseNavigateToUrl);
    }

    public async void ToggleMessageBox(string titleText, string bodyText, string footerText)
    {
        await InvokeAsync<bool>("BootstrapComponents.Modal.toggleMessageBox", titleText, bodyText, footerText);
    }
}

/*
 * Shows one numbered row per attribute slot for a single sheet layout type and carriage way, each
 * row holding an AttributeOptionDropdown for that slot. The number of rows comes from
 * AttributeUtils.GetSlotCount, and every dropdown gets the same filtered attribute list. Nothing
 * is drawn until AppState.Attributes is set. The component redraws when either of two AppState
 * events fires, subscribing in OnInitialized and unsubscribing in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SLDWebBlazor.Client.Shared.AttributeOptions;

public class AttributeOptionCarriageWay : ComponentBase, IDisposable
{
    [Parameter]
    public string SheetLayoutType { get; set; } = null!;
    [Parameter]
    public string CarriageWay { get; set; } = null!;

    [Inject]
    private IRepository Repo { get; set; } = null!;
    [Inject]
    private IUserConfig UserConfig { get; set; } = null!;
    [Inject]
    private IJsMethods Js { get; set; } = null!;
    [Inject]
    private IApplicationState AppState { get; set; } = null!;

    /// <summary>
    /// Recomputed on every read, so each dropdown in the loop gets its own freshly filtered list.
    /// </summary>
    private List<AttributeOptionDto> Attributes => AttributeUtils.Get(AppState.Attributes, SheetLayoutType, CarriageWay).ToList();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (AppState.Attributes == null)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "display:grid; grid-template-columns:min-content auto;");
        // Sequence numbers repeat on each pass, so Blazor's diffing relies on SetKey below to
        // match dropdowns between renders.
        for (var i = 0; i < AttributeUtils.GetSlotCount(SheetLayoutType, CarriageWay); i++)
        {
            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "style", "grid-column:1; margin-right:5px; font-size:smaller; align-self:center;");
            // Slot index is zero-based but shown one-based and zero-padded: slot 0 shows "01" and
            // slot 11 shows "12".
            builder.AddContent(4, (i + 1).ToString("D2"));
            builder.CloseElement();

            builder.OpenComponent<AttributeOptionDropdown>(6);
            builder.AddAttribute(7, "SheetLayoutType", SheetLayoutType);
            builder.AddAttribute(8, "CarriageWay", CarriageWay);
            builder.AddAttribute(9, "Attributes", Attributes);
            builder.AddAttribute(10, "SlotIndex", i);
            // The key includes layout type and carriage way, so changing either parameter makes
            // Blazor create new dropdowns instead of reusing ones built for another combination.
            builder.SetKey($"{SheetLayoutType}.{CarriageWay}.{i}");
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    private void OnAttributesChanged(object? sender, EventArgs e) => StateHasChanged();

    protected override void OnInitialized()
    {
        AppState.AttributesChanged += OnAttributesChanged;
        AppState.SelectedAttributesChanged += OnAttributesChanged;
    }

    public void Dispose()
    {
        AppState.AttributesChanged -= OnAttributesChanged;
        AppState.SelectedAttributesChanged -= OnAttributesChanged;
    }
}

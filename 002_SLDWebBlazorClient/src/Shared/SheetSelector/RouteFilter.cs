/*
 * Renders a filter panel with a county select, a municipality select and a street-name text box,
 * each two-way bound to the shared AppState.Filter. Counties and municipalities are fetched from
 * the repository during initialization, and each select is left out while its list is null. The
 * municipality options depend on the selected county, so picking a county reshapes that list on
 * the next render. A blank entry with value 0 heads each select.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Shared.SheetSelector
{
    public class RouteFilter : ComponentBase, IDisposable
    {
        [Inject]
        private IUserConfig UserConfig { get; set; } = null!;

        [Inject]
        private IJsMethods Js { get; set; } = null!;

        [Inject]
        private IApplicationState AppState { get; set; } = null!;

        [Inject]
        private IRepository Repo { get; set; } = null!;

        /// <summary>
        /// Stays null until OnInitializedAsync assigns it, and also when the repository response
        /// yields no value; the render code skips the matching select in that case.
        /// </summary>
        private IEnumerable<CountyDto>? Counties { get; set; }
        private IEnumerable<MunicipalityDto>? Municipalities { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers are fixed per source location, so options emitted in a loop
            // reuse the same numbers and Blazor diffs them by position.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "filter-control");
            builder.AddMarkupContent(2, "<span>County filter</span>");
            if (this.Counties != null)
            {
                builder.OpenElement(3, "select");
                builder.AddAttribute(4, "class", "form-control form-control-lg filter-control");
                builder.AddAttribute(5, "style", "font-size:.75rem;");
                builder.AddAttribute(6, "value", BindConverter.FormatValue(this.AppState.Filter.SelectedCountyCode));
                // The binder parses the selected option's string value into int? and writes it to
                // the shared filter. SetUpdatesAttributeName then marks "value" as the attribute
                // this onchange keeps in sync.
                builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => this.AppState.Filter.SelectedCountyCode = value, this.AppState.Filter.SelectedCountyCode));
                builder.SetUpdatesAttributeName("value");
                builder.OpenElement(8, "option");
                builder.AddAttribute(9, "value", "0");
                builder.CloseElement();
                foreach (CountyDto county in this.Counties.OrderBy(v1 => v1.Name))
                {
                    builder.OpenElement(10, "option");
                    builder.AddAttribute(11, "value", county.CountyCode);
                    builder.AddContent(12, county.Name);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.AddMarkupContent(13, "<span>Municipality filter</span>");
            if (this.Municipalities != null)
            {
                builder.OpenElement(14, "select");
                builder.AddAttribute(15, "class", "form-control form-control-lg filter-control");
                builder.AddAttribute(16, "style", "font-size:.75rem;");
                builder.AddAttribute(17, "value", BindConverter.FormatValue(this.AppState.Filter.SelectedMunicipalCode));
                builder.AddAttribute(18, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => this.AppState.Filter.SelectedMunicipalCode = value, this.AppState.Filter.SelectedMunicipalCode));
                builder.SetUpdatesAttributeName("value");
                builder.OpenElement(19, "option");
                builder.AddAttribute(20, "value", "0");
                builder.CloseElement();
                // A county code of null or 0 counts as no county filter, so every municipality is
                // listed, sorted by name.
                if (this.AppState.Filter.SelectedCountyCode == null || this.AppState.Filter.SelectedCountyCode == 0)
                {
                    foreach (MunicipalityDto municipality in this.Municipalities.OrderBy(v1 => v1.Name))
                    {
                        builder.OpenElement(21, "option");
                        builder.AddAttribute(22, "value", municipality.MunicipalCode);
                        // Appends the county name for context, e.g. "Alder (North)". If Counties
                        // is null or has no matching code, the parentheses stay empty.
                        // SingleOrDefault throws if two counties share the code.
                        builder.AddContent(23, $"{municipality.Name} ({this.Counties?.SingleOrDefault(v1 => v1.CountyCode == municipality.CountyCode)?.Name})");
                        builder.CloseElement();
                    }
                }
                else
                {
                    // Only municipalities in the selected county are offered. The county name is
                    // dropped because it is implied, and a previously chosen municipal code is not
                    // cleared here.
                    foreach (MunicipalityDto municipality in this.Municipalities.Where(v1 => v1.CountyCode == this.AppState.Filter.SelectedCountyCode).OrderBy(v1 => v1.Name))
                    {
                        builder.OpenElement(24, "option");
                        builder.AddAttribute(25, "value", municipality.MunicipalCode);
                        builder.AddContent(26, municipality.Name);
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
            }

            builder.AddMarkupContent(27, "<span>Street Name filter</span>");
            builder.OpenElement(28, "input");
            builder.AddAttribute(29, "type", "text");
            builder.AddAttribute(30, "class", "form-control form-control-sm filter-control");
            builder.AddAttribute(31, "value", BindConverter.FormatValue(this.AppState.Filter.StreetName));
            // Runs on change, not on each keystroke, so the filter updates when the box loses
            // focus or Enter is pressed.
            builder.AddAttribute(32, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => this.AppState.Filter.StreetName = value, this.AppState.Filter.StreetName));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// OnInitializedAsync method. Loads the counties and municipalities for the filters
        /// </summary>
        /// <returns>Task</returns>
        protected override async Task OnInitializedAsync()
        {
            // Blazor renders once before this await completes, showing only the labels and street
            // box, and re-renders after the method returns.
            IRepositoryResponse<IEnumerable<CountyDto>> countyResponse = await Repo.GetCounties();
            // A failed or empty response leaves Counties null, so the county select stays hidden
            // and municipality labels show no county names.
            this.Counties = countyResponse.GetSuccessfulReturnValueOrDefault();

            // Municipalities are requested only after the county call has finished, so the two
            // loads run one after the other.
            IRepositoryResponse<IEnumerable<MunicipalityDto>> municipalityResponse = await Repo.GetMunicipalities();
            this.Municipalities = municipalityResponse.GetSuccessfulReturnValueOrDefault();
        }

        /// <summary>
        /// Method is used to dispose the component
        /// Zero function
        /// </summary>
        public void Dispose()
        {
        }
    }
}

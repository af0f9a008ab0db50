using System;
using Microsoft.AspNetCore.Components;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Shared.FeatureViewer;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Pages
{
    /// <summary>
    /// Standalone page for one asset, opened by link. The last segment must parse as a long or this
    /// route does not match.
    /// </summary>
    [Route("/Feature/{FeatureType}/{Sri}/{Id:long}")]
    [Layout(typeof(Shared.BlankLayout))]
    public class Feature : ComponentBase, IDisposable
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The id comes from app state set in OnParametersSet, which runs before each render
            // with new route values. The viewers take an int, so the long route id is narrowed
            // here.
            var id = (int)AppState.SelectedFeatureDetail.FeatureDetailId;
            // Matching ignores case and surrounding spaces, so "Curb" and " curb " both select
            // CurbViewer.
            switch (FeatureType.Trim().ToLower())
            {
                case "attenuator":
                    __builder.OpenComponent<AttenuatorViewer>(0);
                    __builder.AddAttribute(1, "AttenuatorId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(id));
                    __builder.CloseComponent();
                    break;

                case "curb":
                    __builder.OpenComponent<CurbViewer>(2);
                    __builder.AddAttribute(3, "CurbId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(id));
                    __builder.CloseComponent();
                    break;

                case "curbramp":
                    __builder.OpenComponent<CurbRampViewer>(4);
                    __builder.AddAttribute(5, "CurbRampId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(id));
                    __builder.CloseComponent();
                    break;

                // Intersection ramps reuse CurbRampViewer with the same id parameter.
                case "curbrampintersection":
                    __builder.OpenComponent<CurbRampViewer>(6);
                    __builder.AddAttribute(7, "CurbRampId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(id));
                    __builder.CloseComponent();
                    break;

                case "guiderail":
                    __builder.OpenComponent<GuiderailViewer>(8);
                    __builder.AddAttribute(9, "GuiderailId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(id));
                    __builder.CloseComponent();
                    break;

                case "inlet":
                    __builder.OpenComponent<InletViewer>(10);
                    __builder.AddAttribute(11, "InletId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(id));
                    __builder.CloseComponent();
                    break;

                case "island":
                    __builder.OpenComponent<IslandViewer>(12);
                    __builder.AddAttribute(13, "IslandId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(id));
                    __builder.CloseComponent();
                    break;

                case "manhole":
                    __builder.OpenComponent<ManholeViewer>(14);
                    __builder.AddAttribute(15, "ManholeId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(id));
                    __builder.CloseComponent();
                    break;

                case "noisewall":
                    __builder.OpenComponent<NoisewallViewer>(16);
                    __builder.AddAttribute(17, "NoisewallId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(id));
                    __builder.CloseComponent();
                    break;

                case "sidewalk":
                    __builder.OpenComponent<SidewalkViewer>(18);
                    __builder.AddAttribute(19, "SidewalkId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(id));
                    __builder.CloseComponent();
                    break;

                case "sign":
                    __builder.OpenComponent<SignViewer>(20);
                    __builder.AddAttribute(21, "SignMountId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(id));
                    __builder.CloseComponent();
                    break;

                // Unknown types echo the route value. AddContent renders it as text, not markup.
                default:
                    __builder.OpenElement(22, "div");
                    __builder.AddMarkupContent(23, "\r\n    Feature ");
                    __builder.AddContent(24, FeatureType);
                    __builder.AddMarkupContent(25, " not found!\r\n");
                    __builder.CloseElement();
                    break;
            }
        }

        [Inject]
        private NavigationManager NavMgr { get; set; }

        [Inject]
        private IRepository Repo { get; set; }

        [Inject]
        private IUserConfig UserConfig { get; set; }

        [Inject]
        private IJsMethods Js { get; set; }

        [Inject]
        private IApplicationState AppState { get; set; }

        [Parameter]
        public string Sri { get; set; }

        [Parameter]
        public string FeatureType { get; set; }

        [Parameter]
        public long Id { get; set; }

        protected override void OnParametersSet()
        {
            // A segment on the route alone, with decimal min and max as its bounds so the
            // selection spans every milepost of that route.
            AppState.SelectedSegment = new SLDSegmentDto
            {
                Sri = Sri,
                MpStart = decimal.MinValue,
                MpEnd = decimal.MaxValue
            };
            // Must be assigned here, before the render, because BuildRenderTree reads its id
            // unconditionally.
            var fd = new FeatureDetailDto
            {
                FeatureDetailId = Id,
                Type = FeatureType
            };
            AppState.SelectedFeatureDetail = fd;
        }

        public void Dispose()
        {
        }
    }
}

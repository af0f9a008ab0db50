/*
 * Renders one feature's viewer on a blank layout, choosing the viewer by the feature type given in
 * the route. OnParametersSet turns the route's Sri, FeatureType and Id into a segment and a
 * feature detail in the shared application state. BuildRenderTree then reads that detail's id and
 * passes it to the viewer that matches the trimmed, lower-cased type. A type with no match renders
 * a "not found" message instead of a viewer.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Shared.FeatureViewer;
using SLDWebBlazor.Shared.Dtos;

namespace SLDWebBlazor.Client.Pages
{
    /// <summary>
    /// Id is constrained to long, so a URL whose last segment isn't a whole number doesn't match
    /// this route. Sri and FeatureType each match any single path segment.
    /// </summary>
    [Route("/Feature/{FeatureType}/{Sri}/{Id:long}")]
    [Layout(typeof(Shared.BlankLayout))]
    public class Feature : ComponentBase, IDisposable
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The id comes from app state set in OnParametersSet, which runs before each render
            // with new route values. The viewers take an int, so the long route id is narrowed
            // here.
            var id = (int)AppState.SelectedFeatureDetail.FeatureDetailId;
            // Trimming and lower-casing make the match case-insensitive. For example, "CurbRamp"
            // and "curbramp" both select CurbRampViewer.
            switch (FeatureType.Trim().ToLower())
            {
                case "attenuator":
                    // Each branch has its own sequence numbers, so switching type between renders
                    // makes Blazor treat the new viewer as a different frame rather than updating
                    // the old one.
                    builder.OpenComponent<AttenuatorViewer>(0);
                    builder.AddAttribute(1, "AttenuatorId", id);
                    builder.CloseComponent();
                    break;

                case "curb":
                    builder.OpenComponent<CurbViewer>(2);
                    builder.AddAttribute(3, "CurbId", id);
                    builder.CloseComponent();
                    break;

                case "curbramp":
                    builder.OpenComponent<CurbRampViewer>(4);
                    builder.AddAttribute(5, "CurbRampId", id);
                    builder.CloseComponent();
                    break;

                // Intersection curb ramps reuse CurbRampViewer with the same CurbRampId parameter.
                // Only the sequence numbers differ from the curbramp case.
                case "curbrampintersection":
                    builder.OpenComponent<CurbRampViewer>(6);
                    builder.AddAttribute(7, "CurbRampId", id);
                    builder.CloseComponent();
                    break;

                case "guiderail":
                    builder.OpenComponent<GuiderailViewer>(8);
                    builder.AddAttribute(9, "GuiderailId", id);
                    builder.CloseComponent();
                    break;

                case "inlet":
                    builder.OpenComponent<InletViewer>(10);
                    builder.AddAttribute(11, "InletId", id);
                    builder.CloseComponent();
                    break;

                case "island":
                    builder.OpenComponent<IslandViewer>(12);
                    builder.AddAttribute(13, "IslandId", id);
                    builder.CloseComponent();
                    break;

                case "manhole":
                    builder.OpenComponent<ManholeViewer>(14);
                    builder.AddAttribute(15, "ManholeId", id);
                    builder.CloseComponent();
                    break;

                case "noisewall":
                    builder.OpenComponent<NoisewallViewer>(16);
                    builder.AddAttribute(17, "NoisewallId", id);
                    builder.CloseComponent();
                    break;

                case "sidewalk":
                    builder.OpenComponent<SidewalkViewer>(18);
                    builder.AddAttribute(19, "SidewalkId", id);
                    builder.CloseComponent();
                    break;

                // The sign viewer takes a SignMountId, so for signs the route id is treated as a
                // sign mount id.
                case "sign":
                    builder.OpenComponent<SignViewer>(20);
                    builder.AddAttribute(21, "SignMountId", id);
                    builder.CloseComponent();
                    break;

                // AddContent renders the raw, untrimmed route value as text, not markup, inside
                // the message.
                default:
                    builder.OpenElement(22, "div");
                    builder.AddMarkupContent(23, "\r\n    Feature ");
                    builder.AddContent(24, FeatureType);
                    builder.AddMarkupContent(25, " not found!\r\n");
                    builder.CloseElement();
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
            // MpStart and MpEnd take decimal's smallest and largest values, so the segment's
            // milepost range is as wide as a decimal allows.
            AppState.SelectedSegment = new SLDSegmentDto
            {
                Sri = Sri,
                MpStart = decimal.MinValue,
                MpEnd = decimal.MaxValue
            };
            // Must be assigned here, before the render, because BuildRenderTree reads its id
            // unconditionally.
            AppState.SelectedFeatureDetail = new FeatureDetailDto
            {
                FeatureDetailId = Id,
                Type = FeatureType
            };
        }

        public void Dispose()
        {
        }
    }
}

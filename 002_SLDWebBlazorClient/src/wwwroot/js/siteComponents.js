// Page helpers called from Services/SiteJs.cs and from inline handlers in the markup
// (oninput on #sheetViewZoom and #featureViewerZoom).
window.SiteComponents = window.SiteComponents || {};

window.SiteComponents.Utils = (function () {
    'use strict';

    // Below this width the summary tables of a feature viewer are stacked instead of side by side.
    const summaryColumnsMinWidth = 520;
    const observer = window.ResizeObserver ? new ResizeObserver((entries) => entries.forEach((e) => layoutSummary(e.target))) : null;
    const observed = new WeakSet();

    function layoutSummary(el) {
        el.classList.toggle('feature-summary-columns', el.clientWidth >= summaryColumnsMinWidth);
    }

    return {
        // The viewer column is also resized by dragging, without a render, so each summary is
        // observed as well as laid out now.
        resizeFeatureViewerSummaryColumns() {
            document.querySelectorAll('.feature-summary').forEach((el) => {
                layoutSummary(el);
                if (observer && !observed.has(el)) { observer.observe(el); observed.add(el); }
            });
        },

        removeAllPopovers() {
            if (window.jQuery) $('[aria-describedby^="popover"]').popover('dispose');
            document.querySelectorAll('.popover').forEach((el) => el.remove());
        },

        // Mirrors the page route /{sri}/{mpStart}/{scale} under the base. replaceState keeps the
        // history free of one entry per sheet and keeps Blazor's own history state.
        setDeepLink(sri, mpStart, scale) {
            let url = document.baseURI;
            if (sri !== null && sri !== undefined) {
                url += [encodeURIComponent(sri), mpStart, scale].join('/');
            }
            if (url !== window.location.href) window.history.replaceState(window.history.state, '', url);
        },

        scrollSelectedRouteIntoViewIfNecessary() {
            const container = document.getElementById('segmentPickerContainer');
            const active = container && container.querySelector('#segmentPicker .active');
            if (!active) return;
            const c = container.getBoundingClientRect();
            const a = active.getBoundingClientRect();
            if (a.top < c.top) container.scrollTop -= c.top - a.top;
            else if (a.bottom > c.bottom) container.scrollTop += a.bottom - c.bottom;
        }
    };
})();

window.SiteComponents.SheetView = {
    showSheetViewLoading() {
        const el = document.getElementById('sheetViewLoading');
        if (el) el.style.display = '';
    },

    hideSheetViewLoading() {
        const el = document.getElementById('sheetViewLoading');
        if (el) el.style.display = 'none';
    },

    // Enlarges the sheet's container inside the scrolling #sheetViewWrapper; the sheet script
    // refits its pan/zoom when the container's size changes.
    setZoom(value) {
        const el = document.getElementById('sheetViewSvgContainer');
        const zoom = parseFloat(value) || 1;
        if (!el) return;
        el.style.width = (zoom * 100) + '%';
        el.style.height = (zoom * 100) + '%';
    }
};

window.SiteComponents.FeatureView = {
    // Scales the feature photo (FeatureImageViewer's #featureViewerImage, origin top left) inside
    // its scrolling container.
    setZoom(value) {
        const img = document.getElementById('featureViewerImage');
        if (img) img.style.transform = 'scale(' + (parseFloat(value) || 1) + ')';
    }
};

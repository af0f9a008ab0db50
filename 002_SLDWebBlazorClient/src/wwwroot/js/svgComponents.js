// The sheet (SVG), the map (Leaflet) and printing, driven from C# through Services/SiteJs.cs.
// Sheet markup follows the convention written at the top of the stub server's sheet renderer:
// g.sld-feature[data-feature-id][data-type][data-id][data-linear][data-sri][data-mp], text.sld-mp-label.
// All URLs are relative, so they resolve against <base href="/SheetViewer/">.
(function () {
    'use strict';

    // FeatureUtils.FeatureTypeNameMap keys: these types open a feature viewer, others get a popover.
    const IMAGED_TYPES = ['v4MMS_da_curb_dv', 'da_curb_ramp', 'v4MMS_da_guiderail_dv', 'v4MMS_da_attenuator_dv',
        'V4MMS_da_inlet_dv', 'v4MMS_da_island_pave_dv', 'v4MMS_da_manhole_dv', 'v4MMS_da_noisewall_dv',
        'v4MMS_da_sidewalk_dv', 'v4MMS_da_sign'];
    const SVG_NS = 'http://www.w3.org/2000/svg';

    const byId = (id) => document.getElementById(id);
    const isNil = (v) => v === null || v === undefined;
    const attr = (name, value) => '[' + name + '="' + CSS.escape(String(value)) + '"]';

    function report(title, err) {
        console.error(title, err);
        const modal = window.BootstrapComponents && window.BootstrapComponents.Modal;
        if (modal && modal.showMessageBox) { modal.showMessageBox(title, String(err && err.message || err), null, true, null); }
    }

    // ---------------------------------------------------------------- sheet
    let featureHelper = null;
    let panZoomEnabled = false;
    let panZoom = null;
    let popoverEl = null;
    let downAt = null;
    let containerObserver = null;
    let observedContainer = null;

    function shownSvg() {
        const c = byId('sheetViewSvgContainer');
        return c && c.querySelector(':scope > svg');
    }

    // useBuffer: the hidden <object>'s document (before the move), else the shown sheet.
    function sheetRoot(useBuffer) {
        if (!useBuffer) { return shownSvg(); }
        const obj = byId('sheetViewSvgContainerBuffer');
        return obj && obj.contentDocument && obj.contentDocument.documentElement;
    }

    function setDisplay(root, selector, visible) {
        if (!root) { return; }
        root.querySelectorAll(selector).forEach((el) => { el.style.display = visible ? '' : 'none'; });
    }

    function clearPopover() {
        if (popoverEl) { $(popoverEl).popover('dispose'); popoverEl = null; }
        if (window.SiteComponents && SiteComponents.Utils && SiteComponents.Utils.removeAllPopovers) {
            SiteComponents.Utils.removeAllPopovers();
        }
    }

    async function showGenericPopover(g, id, type) {
        const json = await featureHelper.invokeMethodAsync('GetGenericFeatureHtml', id, type);
        if (!json) { return; }
        const html = JSON.parse(json);
        clearPopover();
        popoverEl = g;
        $(g).popover({
            title: html.Title || html.title || type, content: html.Table || html.table || '',
            html: true, container: 'body', sanitize: false, trigger: 'manual', placement: 'auto'
        }).popover('show');
    }

    function onSheetMouseDown(e) { downAt = [e.clientX, e.clientY]; }

    function onSheetClick(e) {
        // A drag that pans the sheet also ends in a click: ignore it.
        if (downAt && Math.abs(e.clientX - downAt[0]) + Math.abs(e.clientY - downAt[1]) > 4) { return; }
        clearPopover();
        const g = e.target.closest && e.target.closest('g.sld-feature');
        if (!g || !featureHelper) { return; }
        const sri = g.getAttribute('data-sri');
        const type = g.getAttribute('data-type');
        const id = String(g.getAttribute('data-id'));
        const call = sri
            ? featureHelper.invokeMethodAsync('OpenSheet', sri, Number(g.getAttribute('data-mp')))
            : IMAGED_TYPES.includes(type)
                ? featureHelper.invokeMethodAsync('SetSelectedFeatureDetail', id, type)
                : showGenericPopover(g, id, type);
        call.catch((err) => console.error('sheet click', err));
    }

    function applyPanZoom() {
        if (panZoom) { panZoom.destroy(); panZoom = null; }
        const svg = shownSvg();
        if (svg && panZoomEnabled && window.svgPanZoom) {
            panZoom = svgPanZoom(svg, { controlIconsEnabled: true, fit: true, center: true, dblClickZoomEnabled: false });
        }
    }

    function observeContainer(container) {
        if (observedContainer === container) { return; }
        // The zoom slider and the map splitter resize the container: refit the sheet to it.
        containerObserver = containerObserver || new ResizeObserver(() => {
            if (panZoom) { panZoom.resize(); panZoom.fit(); panZoom.center(); }
        });
        containerObserver.disconnect();
        containerObserver.observe(container);
        observedContainer = container;
    }

    function hiliteFeature(featureId, featureType, isLinearFeature, xOffset, yOffset, radius) {
        const svg = shownSvg();
        if (!svg) { return; }
        svg.querySelectorAll('.sld-hilite').forEach((el) => el.remove());
        if (isNil(featureId)) { return; }
        const g = svg.querySelector('g.sld-feature' + attr('data-type', featureType) + attr('data-id', featureId));
        if (!g) { return; }
        const b = g.getBBox();
        const dx = Number(xOffset) || 0, dy = Number(yOffset) || 0, r = Number(radius) || 5;
        let shape;
        if (isLinearFeature) {
            shape = document.createElementNS(SVG_NS, 'rect');
            const pad = r / 2;
            shape.setAttribute('x', b.x - pad + dx);
            shape.setAttribute('y', b.y - pad + dy);
            shape.setAttribute('width', b.width + 2 * pad);
            shape.setAttribute('height', b.height + 2 * pad);
        } else {
            shape = document.createElementNS(SVG_NS, 'circle');
            shape.setAttribute('cx', b.x + b.width / 2 + dx);
            shape.setAttribute('cy', b.y + b.height / 2 + dy);
            // Never smaller than the symbol itself.
            shape.setAttribute('r', Math.max(r, Math.hypot(b.width, b.height) / 2 + 2));
        }
        shape.setAttribute('class', 'sld-hilite');
        shape.setAttribute('style', 'fill:none; stroke:#FF00FF; stroke-width:2; pointer-events:none;');
        // Inside the feature's group: same coordinate space, and hidden with it.
        g.appendChild(shape);
    }

    const Features = {
        setFeatureDetailDotnetHelper(ref) { featureHelper = ref; },
        hiliteFeature,
        setFeatureVisibility(featureId, visible, useBuffer) {
            // Labels carry the feature id too but follow the MP Values switch, so they are left alone.
            setDisplay(sheetRoot(useBuffer), attr('data-feature-id', featureId) + ':not(.sld-mp-label)', visible);
        },
        setMilepostValuesVisibility(visible, useBuffer, featureId) {
            setDisplay(sheetRoot(useBuffer), '.sld-mp-label' + (isNil(featureId) ? '' : attr('data-feature-id', featureId)), visible);
        }
    };

    // ---------------------------------------------------------------- print
    async function showPrintable(getRoute, response, width, height) {
        if (!response.ok) { throw new Error('HTTP ' + response.status); }
        const d = await response.json();
        const key = d.key || d.Key, filename = d.filename || d.Filename;
        const fileUrl = (attachment) => getRoute + encodeURIComponent(filename) + '?key=' + encodeURIComponent(key) + '&attachment=' + attachment;

        const frame = byId('modalSheetViewerToolbarPrintFrame');
        if (frame) {
            // Sheets show at their print size (the dialog body scrolls); features keep the page's frame size.
            if (!frame.dataset.size) { frame.dataset.size = frame.style.width + '|' + frame.style.height; }
            const size = frame.dataset.size.split('|');
            frame.style.width = isNil(width) ? size[0] : width + 'px';
            frame.style.height = isNil(height) ? size[1] : height + 'px';
            frame.parentElement.style.overflow = 'auto';
            frame.src = fileUrl('False');
        }
        const print = byId('modalSheetViewerToolbarPrintButton');
        if (print) { print.onclick = () => { frame.contentWindow.focus(); frame.contentWindow.print(); }; }
        const download = byId('modalSheetViewerToolbarPrintDownload');
        if (download) {
            if (download.tagName === 'A') { download.href = fileUrl('True'); }
            else { download.onclick = () => window.open(fileUrl('True'), '_blank'); }
        }
        $('#modalSheetViewerToolbarPrint').modal('show');
    }

    // ---------------------------------------------------------------- utils
    const Utils = {
        moveSVGFromBuffer() {
            // Read at once: C# has just hidden the <object>, and the next sheet load replaces its document.
            const obj = byId('sheetViewSvgContainerBuffer');
            const src = obj && obj.contentDocument && obj.contentDocument.documentElement;
            const container = byId('sheetViewSvgContainer');
            if (!src || src.localName !== 'svg' || !container) { return; }
            clearPopover();
            if (panZoom) { panZoom.destroy(); panZoom = null; }
            container.querySelectorAll(':scope > svg').forEach((el) => el.remove());

            const svg = document.importNode(src, true);
            // Fill the container; the viewBox keeps the sheet's proportions.
            svg.setAttribute('width', '100%');
            svg.setAttribute('height', '100%');
            svg.addEventListener('mousedown', onSheetMouseDown);
            svg.addEventListener('click', onSheetClick);
            container.appendChild(svg);

            applyPanZoom();
            observeContainer(container);
            const zoom = document.querySelector('#sheetViewZoom');
            if (zoom && window.SiteComponents && SiteComponents.SheetView && SiteComponents.SheetView.setZoom) {
                SiteComponents.SheetView.setZoom(zoom.value);
            }
        },
        getCurrentSVGUrl() {
            const obj = byId('sheetViewSvgContainerBuffer');
            return obj && obj.getAttribute('data') ? obj.data : null;
        },
        configureSheetViewPanAndZoom(enable) {
            panZoomEnabled = !!enable;
            applyPanZoom();
        },
        async createPrintableSheet(url, width, height) {
            try {
                await showPrintable('api/Sheet/Download/Get/', await fetch(url), width, height);
            } catch (err) { report('Print', err); }
        },
        async createPrintableFeature(url, layout) {
            try {
                const body = JSON.stringify({
                    Title: layout.title, ParentTableHtml: layout.parentTableHtml, ChildTablesHtml: layout.childTablesHtml
                });
                const response = await fetch(url, { method: 'POST', headers: { 'Content-Type': 'application/json' }, body });
                await showPrintable('api/Image/Feature/Download/Get/', response, null, null);
            } catch (err) { report('Print', err); }
        }
    };

    // ---------------------------------------------------------------- map
    let map = null;
    let mapObserver = null;
    let appStateHelper = null;
    let latLonHelper = null;
    let tileLayer = null;
    let roadLayer = null;
    let roadSeq = 0;
    let latLonLayer = null;
    let hiliteLayer = null;
    const featureLayers = {};
    // Set by updateSymbology, which C# calls before the map exists.
    let symbology = { color: '#FF0000', style: 'solid', opacity: 1, size: 3 };

    function roadStyle() {
        const w = Number(symbology.size) || 1;
        const dash = { dash: [3 * w, 2 * w], dot: [0.1, 2 * w], 'dash-dot': [3 * w, 2 * w, 0.1, 2 * w] }[symbology.style];
        return {
            color: symbology.color, opacity: Number(symbology.opacity), weight: w,
            dashArray: dash ? dash.join(',') : null, lineCap: 'round'
        };
    }

    function fitRoad() {
        const bounds = roadLayer && roadLayer.getBounds();
        if (map && bounds && bounds.isValid()) { map.fitBounds(bounds, { padding: [20, 20] }); }
    }

    function showOnMap(layer, latlng) {
        if (!map || !layer) { return; }
        layer.addTo(map);
        if (latlng && !map.getBounds().contains(latlng)) { map.panTo(latlng); }
    }

    const MapApi = {
        setAppStateDotnetHelper(ref) { appStateHelper = ref; },
        setLatLonDotnetHelper(ref) { latLonHelper = ref; },
        initSvgMap() {
            const el = byId('mapContainer');
            if (!el || !window.L) { return; }
            const wrapper = byId('mapWrapper');
            if (wrapper) { wrapper.style.display = ''; }
            if (map) {
                if (map.getContainer() === el) { map.invalidateSize(); return; }
                // The sheet viewer was rendered anew: move to its container, keeping the layers.
                mapObserver.disconnect();
                map.remove();
            }
            map = L.map(el, { center: [40.1, -74.6], zoom: 8 });
            map.on('click', (e) => {
                const ll = e.latlng.wrap();
                if (latLonHelper) { latLonHelper.invokeMethodAsync('OnMapMouseClick', ll.lat, ll.lng).catch(console.error); }
            });
            [tileLayer, roadLayer, latLonLayer, hiliteLayer].concat(Object.values(featureLayers))
                .forEach((layer) => { if (layer) { layer.addTo(map); } });
            fitRoad();
            mapObserver = new ResizeObserver(() => map.invalidateSize());
            mapObserver.observe(el);
        },
        changeBasemap(value, typeName) {
            // The local stand-in serves every basemap from one route, whatever its type.
            if (tileLayer) { tileLayer.remove(); }
            tileLayer = L.tileLayer('api/Map/Basemap/' + encodeURIComponent(value) + '/{z}/{x}/{y}', { maxZoom: 19 });
            if (map) { tileLayer.addTo(map).bringToBack(); }
        },
        async loadSvgMap(sri, mpStart, mpEnd, rotation) {
            // Leaflet has no map rotation, so rotation is not used.
            const seq = ++roadSeq;
            if (roadLayer) { roadLayer.remove(); roadLayer = null; }
            if (isNil(sri) || isNil(mpStart) || isNil(mpEnd)) { return; }
            try {
                const response = await fetch('api/Map/Road/' + encodeURIComponent(sri) + '/' + mpStart + '/' + mpEnd);
                if (!response.ok) { throw new Error('HTTP ' + response.status); }
                const geo = await response.json();
                if (seq !== roadSeq) { return; }
                roadLayer = L.geoJSON(geo, { style: roadStyle });
                if (map) { roadLayer.addTo(map); fitRoad(); }
            } catch (err) {
                console.error('road layer', err);
            }
            // Raised even without a road, so the geolocator's marker is not held back.
            if (seq === roadSeq && appStateHelper) {
                appStateHelper.invokeMethodAsync('RaiseMapLoaded').catch(console.error);
            }
        },
        updateSymbology(color, style, opacity, size) {
            symbology = { color, style, opacity, size };
            if (roadLayer) { roadLayer.setStyle(roadStyle()); }
        },
        loadFeatureLayer(features, name, color) {
            MapApi.removeFeatureLayer(name);
            const markers = (features || [])
                .filter((f) => !isNil(f.latStart) && !isNil(f.lonStart))
                .map((f) => L.circleMarker([f.latStart, f.lonStart], {
                    radius: 5, color: '#333333', weight: 1, fillColor: color, fillOpacity: 0.9,
                    bubblingMouseEvents: false, className: 'sld-feature-marker'
                }).bindTooltip(f.sri + ' MP ' + f.mpStart));
            featureLayers[name] = L.layerGroup(markers);
            showOnMap(featureLayers[name]);
            return true;
        },
        removeFeatureLayer(name) {
            if (featureLayers[name]) { featureLayers[name].remove(); delete featureLayers[name]; }
            return true;
        },
        loadLatLongLayer(descriptor) {
            MapApi.removeLatLongLayer();
            if (!descriptor || isNil(descriptor.lat) || isNil(descriptor.lon)) { return false; }
            const latlng = L.latLng(descriptor.lat, descriptor.lon);
            const text = document.createElement('div');
            text.textContent = (descriptor.address ? descriptor.address + ' ' : '') + '(' + descriptor.lat + ', ' + descriptor.lon + ')';
            latLonLayer = L.circleMarker(latlng, {
                radius: 8, color: '#FFFFFF', weight: 2, fillColor: '#D00000', fillOpacity: 1,
                bubblingMouseEvents: false, className: 'sld-latlon-marker'
            }).bindPopup(text);
            showOnMap(latLonLayer, latlng);
            return true;
        },
        removeLatLongLayer() {
            if (latLonLayer) { latLonLayer.remove(); latLonLayer = null; }
        },
        hiliteMapFeature(lat, lon) {
            if (hiliteLayer) { hiliteLayer.remove(); hiliteLayer = null; }
            if (isNil(lat) || isNil(lon)) { return; }
            const latlng = L.latLng(lat, lon);
            hiliteLayer = L.circleMarker(latlng, {
                radius: 12, color: '#FF00FF', weight: 3, fill: false, interactive: false, className: 'sld-map-hilite'
            });
            showOnMap(hiliteLayer, latlng);
        }
    };

    window.SvgComponents = Object.assign(window.SvgComponents || {}, { Features, Map: MapApi, Utils });
})();

// Magnifying lens over the sheet, opened from SheetViewer (Services/SiteJs.cs OpenMagnifier).
// The lens shows a scaled copy of the target under the pointer while the pointer is inside the
// scroller's visible area; a click or Escape closes it.
window.MagnifierComponents = window.MagnifierComponents || {};
window.MagnifierComponents.Magnify = (function () {
    'use strict';

    const size = 220;
    let close = null;

    function openMagnifier(targetSelector, magnification, scrollerSelector) {
        if (close) close();
        const target = document.querySelector(targetSelector);
        if (!target) return;
        const scroller = document.querySelector(scrollerSelector) || target;
        const zoom = parseFloat(magnification) || 2;

        const lens = document.createElement('div');
        lens.className = 'magnifier-lens';
        lens.style.width = lens.style.height = size + 'px';
        const copy = target.cloneNode(true);
        copy.removeAttribute('id');
        copy.style.position = 'absolute';
        copy.style.transformOrigin = '0 0';
        copy.style.pointerEvents = 'none';
        lens.appendChild(copy);
        document.body.appendChild(lens);

        function move(x, y) {
            const s = scroller.getBoundingClientRect();
            const inside = x >= s.left && x <= s.right && y >= s.top && y <= s.bottom;
            lens.style.display = inside ? '' : 'none';
            if (!inside) return;
            // The copy has the target's size, scaled from its top left corner, and is shifted so
            // the point under the pointer sits in the middle of the lens.
            const t = target.getBoundingClientRect();
            copy.style.width = t.width + 'px';
            copy.style.height = t.height + 'px';
            copy.style.transform = 'scale(' + zoom + ')';
            copy.style.left = (size / 2 - (x - t.left) * zoom) + 'px';
            copy.style.top = (size / 2 - (y - t.top) * zoom) + 'px';
            lens.style.left = (x - size / 2) + 'px';
            lens.style.top = (y - size / 2) + 'px';
        }

        const onMove = (e) => move(e.clientX, e.clientY);
        // The closing click is kept from reaching the sheet, where it would select a feature.
        const onClick = (e) => { e.preventDefault(); e.stopPropagation(); close(); };
        const onKey = (e) => { if (e.key === 'Escape') close(); };

        let open = true;
        close = function () {
            open = false;
            document.removeEventListener('mousemove', onMove, true);
            document.removeEventListener('click', onClick, true);
            document.removeEventListener('keydown', onKey, true);
            lens.remove();
            close = null;
        };

        document.addEventListener('mousemove', onMove, true);
        document.addEventListener('keydown', onKey, true);
        // Registered after the opening click has finished.
        setTimeout(() => { if (open) document.addEventListener('click', onClick, true); }, 0);

        const s = scroller.getBoundingClientRect();
        move(s.left + s.width / 2, s.top + s.height / 2);
    }

    return { openMagnifier };
})();

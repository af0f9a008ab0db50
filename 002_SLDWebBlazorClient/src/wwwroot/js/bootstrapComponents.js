// Bootstrap 4 modals called from Services/BootstrapJs.cs. Every function returns a boolean because
// the C# awaits InvokeAsync<bool>. The message box is the #modalMessageBox markup in index.html.
window.BootstrapComponents = window.BootstrapComponents || {};
window.BootstrapComponents.Modal = (function () {
    'use strict';

    const box = '#modalMessageBox';

    function fill(title, body, footer, asHtml) {
        const set = asHtml ? 'html' : 'text';
        $(box + 'Title')[set](title || '');
        $(box + 'Body')[set](body || '');
        $(box + 'Footer')[set](footer || '');
    }

    // Closing navigates to the url when one is given; otherwise it only hides the box.
    function onClose(url) {
        $(box).off('hidden.bs.modal.navigate');
        if (url) $(box).one('hidden.bs.modal.navigate', () => { window.location.href = url; });
    }

    function showMessageBox(title, body, footer, show, url, asHtml) {
        fill(title, body, footer, asHtml);
        onClose(url);
        $(box).modal(show ? 'show' : 'hide');
        return true;
    }

    return {
        showModal(selector, show) {
            const $el = $(selector);
            $el.modal(show ? 'show' : 'hide');
            return $el.length > 0;
        },

        toggleModal(selector) {
            const $el = $(selector);
            $el.modal('toggle');
            return $el.length > 0;
        },

        showMessageBox: (titleText, bodyText, footerText, show, url) =>
            showMessageBox(titleText, bodyText, footerText, show, url, false),

        showMessageBoxHtml: (titleHtml, bodyHtml, footerHtml, show, url) =>
            showMessageBox(titleHtml, bodyHtml, footerHtml, show, url, true),

        toggleMessageBox(titleText, bodyText, footerText) {
            fill(titleText, bodyText, footerText, false);
            onClose(null);
            $(box).modal('toggle');
            return true;
        }
    };
})();

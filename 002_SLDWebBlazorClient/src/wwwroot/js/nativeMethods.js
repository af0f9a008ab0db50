// DOM helpers called from Services/NativeJs.cs. Selector-based calls tolerate a missing element,
// since some targets exist only in some states (e.g. #filterBusyIndicator).
window.NativeMethods = (function () {
    'use strict';

    const all = (selector) => Array.from(document.querySelectorAll(selector));
    const one = (selector) => document.querySelector(selector);

    // Hyphenated names ("background-color") go through setProperty, camelCase ones as properties.
    function setStyleValue(el, name, value) {
        if (name.indexOf('-') >= 0) el.style.setProperty(name, value);
        else el.style[name] = value;
    }

    function cookiePath(path) { return '; path=' + (path || '/'); }

    return {
        matchesMedia: (query) => window.matchMedia(query).matches,

        setPointerCapture(selector, pointerId) {
            const el = one(selector);
            // Capture fails when the pointer is already up; the drag simply ends then.
            try { if (el) el.setPointerCapture(pointerId); } catch (e) { /* pointer gone */ }
        },

        releasePointerCapture(selector, pointerId) {
            const el = one(selector);
            try { if (el && el.hasPointerCapture(pointerId)) el.releasePointerCapture(pointerId); } catch (e) { /* pointer gone */ }
        },

        addClass(selector, className) {
            all(selector).forEach((el) => {
                // Reading offsetWidth forces a style flush, so a class removed just before is seen
                // as removed and a CSS animation on it (fade-out) starts over.
                void el.offsetWidth;
                el.classList.add(className);
            });
        },

        removeClass(selector, className) {
            all(selector).forEach((el) => el.classList.remove(className));
        },

        windowOpen: (url, name) => !!window.open(url, name || '_blank'),

        getComputedStyleValue(selector, name) {
            const el = one(selector);
            return el ? window.getComputedStyle(el).getPropertyValue(name) : null;
        },

        setLocation(uri) { window.location.href = uri; },

        setProperty(selector, name, value) {
            all(selector).forEach((el) => { el[name] = value; });
        },

        getProperty(selector, name) {
            const el = one(selector);
            if (!el || el[name] === undefined || el[name] === null) return null;
            return String(el[name]);
        },

        setStyle(selector, name, value) {
            all(selector).forEach((el) => setStyleValue(el, name, value));
        },

        getStyle(selector, name) {
            const el = one(selector);
            if (!el) return null;
            return name.indexOf('-') >= 0 ? el.style.getPropertyValue(name) : el.style[name];
        },

        setInnerText(selector, text) {
            all(selector).forEach((el) => { el.innerText = text; });
        },

        scrollIntoView(selector, alignToTop) {
            const el = one(selector);
            if (el) el.scrollIntoView(alignToTop !== false);
        },

        focus(id) {
            const el = document.getElementById(id);
            if (el) el.focus();
        },

        alert: (text) => window.alert(typeof text === 'string' ? text : JSON.stringify(text)),

        confirm: (text) => window.confirm(text),

        consoleLog: (text) => console.log(text),

        setCookie(name, value, expDays, path) {
            let cookie = encodeURIComponent(name) + '=' + encodeURIComponent(value === null || value === undefined ? '' : value);
            if (expDays !== null && expDays !== undefined) {
                cookie += '; expires=' + new Date(Date.now() + expDays * 864e5).toUTCString();
            }
            document.cookie = cookie + cookiePath(path);
        },

        getCookie(name) {
            const key = encodeURIComponent(name) + '=';
            const found = document.cookie.split('; ').find((c) => c.indexOf(key) === 0);
            return found === undefined ? null : decodeURIComponent(found.substring(key.length));
        },

        deleteCookie(name, path) {
            document.cookie = encodeURIComponent(name) + '=; expires=Thu, 01 Jan 1970 00:00:00 GMT' + cookiePath(path);
        },

        setLocalStorageItem: (name, value) => window.localStorage.setItem(name, value),

        getLocalStorageItem: (name) => window.localStorage.getItem(name),

        removeLocalStorageItem: (name) => window.localStorage.removeItem(name),

        clearLocalStorage: () => window.localStorage.clear()
    };
})();

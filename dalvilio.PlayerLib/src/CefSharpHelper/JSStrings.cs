namespace dalvilio.CefSharpHelper
{
    /// <summary>
    /// The scripts and the page template the web and news spots give the browser.
    /// </summary>
    public static class JSStrings
    {
        /// <summary>
        /// News ticker page: #NEWSTICKERTEXT# runs in direction #SCROLL_DIRECTION# (left, right, up,
        /// down) by #SCROLL_AMOUNT# px every #TICKSPEED# ms and starts over once it has left the view.
        /// </summary>
        public static string NewstickerTemplate()
        {
            return @"<!DOCTYPE html>
<html>
<head>
<meta charset=""utf-8"">
<style>
html, body { margin: 0; padding: 0; width: 100%; height: 100%; overflow: hidden; background: transparent; }
#ticker { position: absolute; white-space: nowrap; }
#ticker.vertical { white-space: normal; width: 100%; }
</style>
</head>
<body>
<div id=""ticker"">#NEWSTICKERTEXT#</div>
<script>
(function () {
    var direction = '#SCROLL_DIRECTION#';
    var tick = Math.max(1, #TICKSPEED#);
    var amount = #SCROLL_AMOUNT#;
    var ticker = document.getElementById('ticker');
    var vertical = direction === 'up' || direction === 'down';
    if (vertical) ticker.className = 'vertical';
    var pos;
    function reset() {
        var view = vertical ? window.innerHeight : window.innerWidth;
        var size = vertical ? ticker.offsetHeight : ticker.offsetWidth;
        pos = (direction === 'right' || direction === 'down') ? -size : view;
    }
    function place() {
        if (vertical) { ticker.style.top = pos + 'px'; ticker.style.left = '0px'; }
        else { ticker.style.left = pos + 'px'; ticker.style.top = ((window.innerHeight - ticker.offsetHeight) / 2) + 'px'; }
    }
    reset();
    place();
    setInterval(function () {
        var view = vertical ? window.innerHeight : window.innerWidth;
        var size = vertical ? ticker.offsetHeight : ticker.offsetWidth;
        if (direction === 'right' || direction === 'down') { pos += amount; if (pos > view) reset(); }
        else { pos -= amount; if (pos < -size) reset(); }
        place();
    }, tick);
})();
</script>
</body>
</html>";
        }

        /// <summary>
        /// Adds a style element; {0} is the CSS (string.Format).
        /// </summary>
        public static string InjectCss()
        {
            return @"(function () {{ var s = document.createElement('style'); s.type = 'text/css'; s.appendChild(document.createTextNode('{0}')); (document.head || document.documentElement).appendChild(s); }})();";
        }

        /// <summary>
        /// dsbscaling fits the page (its full scroll size) into the sector (the browser view):
        /// SectorWidth to the width, SectorHeight to the height, SectorProportions whole inside it,
        /// UniformToFill covering it, Sector stretched to it, None unscaled.
        /// </summary>
        public static string ScaleSite()
        {
            return @"var dsbscaling = (function () {
    function apply(sx, sy) {
        var b = document.body;
        if (!b) return;
        b.style.transformOrigin = '0 0';
        b.style.transform = (sx === 1 && sy === 1) ? '' : 'scale(' + sx + ',' + sy + ')';
        document.documentElement.style.overflow = (sx === 1 && sy === 1) ? '' : 'hidden';
    }
    function size() {
        var b = document.body;
        b.style.transform = '';
        var e = document.documentElement;
        return { w: Math.max(e.scrollWidth, b.scrollWidth, 1), h: Math.max(e.scrollHeight, b.scrollHeight, 1) };
    }
    return {
        SectorWidth: function () { var s = size(); var f = window.innerWidth / s.w; apply(f, f); },
        SectorHeight: function () { var s = size(); var f = window.innerHeight / s.h; apply(f, f); },
        SectorProportions: function () { var s = size(); var f = Math.min(window.innerWidth / s.w, window.innerHeight / s.h); apply(f, f); },
        UniformToFill: function () { var s = size(); var f = Math.max(window.innerWidth / s.w, window.innerHeight / s.h); apply(f, f); },
        Sector: function () { var s = size(); apply(window.innerWidth / s.w, window.innerHeight / s.h); },
        None: function () { apply(1, 1); }
    };
})();";
        }

        public static string TransparentPage()
        {
            return @"(function () { document.documentElement.style.background = 'transparent'; if (document.body) document.body.style.background = 'transparent'; })();";
        }

        /// <summary>
        /// Binds the player's object dsb2player into the page.
        /// </summary>
        public static string BindDotNet()
        {
            return @"(async function () { if (typeof CefSharp !== 'undefined') { await CefSharp.BindObjectAsync('dsb2player'); } })();";
        }

        /// <summary>
        /// dsbscrolling.Start(amount, click, stop, end, flyback) scrolls the page down one pixel every
        /// amount ms, holds stop ms after each screen height (0: no hold), waits end ms at the bottom
        /// and starts again at the top. With click set, dsbscrolling.touch() holds the scrolling for
        /// flyback ms.
        /// </summary>
        public static string Scroller()
        {
            return @"var dsbscrolling = (function () {
    var cfg = { amount: 20, click: 1, stop: 0, end: 2000, flyback: 0 };
    var timer = null, hold = null, sinceStop = 0;
    function el() { return document.scrollingElement || document.documentElement; }
    function run() { clearInterval(timer); timer = setInterval(step, Math.max(1, cfg.amount)); }
    function pause(ms, then) { clearInterval(timer); timer = null; clearTimeout(hold); hold = setTimeout(function () { hold = null; then(); }, ms); }
    function step() {
        var e = el();
        var max = e.scrollHeight - window.innerHeight;
        if (max <= 0) return;
        if (e.scrollTop >= max) { pause(cfg.end, function () { e.scrollTop = 0; sinceStop = 0; run(); }); return; }
        e.scrollTop += 1;
        sinceStop += 1;
        if (cfg.stop > 0 && sinceStop >= window.innerHeight) { sinceStop = 0; pause(cfg.stop, run); }
    }
    return {
        Start: function (amount, click, stop, end, flyback) {
            cfg = { amount: amount, click: click, stop: stop, end: end, flyback: flyback };
            sinceStop = 0;
            run();
        },
        touch: function () { if (cfg.click && (timer || hold)) pause(cfg.flyback, run); }
    };
})();";
        }
    }
}

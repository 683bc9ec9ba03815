/*
 * Renders the server side of the inventory page as a thin shell for a client-side Vue application.
 * ExecuteAsync sets the page title and then emits a hidden script that copies every localized
 * string from the view localizer into properties of a JavaScript res object. It then writes a
 * fixed style sheet and an empty #app element. Script loading is registered as the scripts
 * section, so it runs where the layout renders that section: it adds an import map for vue and
 * then imports the page's own module. The two large markup blocks are static strings built once
 * per type, and only the title and the resource block vary with the request's UI culture.
 */
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Localization;
using Microsoft.AspNetCore.Mvc.Razor.Internal;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace AspNetCoreGeneratedDocument;

internal sealed partial class FrontEnd_Pages_KalaInventory_KalaInventory : Page
{
    private const string Zwnj = "\u200C";

    /// <summary>
    /// The Razor page activator fills this from dependency injection before ExecuteAsync runs, and
    /// the private setter keeps other code from replacing it. The view localizer resolves keys
    /// against this page's resources for the current UI culture.
    /// </summary>
    [RazorInject]
    public IViewLocalizer Localizer { get; private set; }

    /// <summary>
    /// Writes the page body in a fixed order: title, resource script, styles, mount element, and
    /// then the deferred scripts section. All writes go synchronously into the page's output
    /// buffer, so the returned task is already complete.
    /// </summary>
    public override Task ExecuteAsync()
    {
        // Uses .Value so ViewData holds a plain string rather than a LocalizedHtmlString. If the
        // key has no entry for the culture, the localizer returns the key name itself, so the
        // title falls back to KalaInventory_Title instead of failing.
        ViewContext.ViewData["Title"] = Localizer["KalaInventory_Title"].Value;

        // The script sits inside a display:none div so the wrapper shows nothing, but the inline
        // script still runs when parsed. Its statements only assign properties to res, so a res
        // object must already exist by the time this markup is parsed; otherwise the first
        // assignment throws in the browser.
        WriteLiteral("\n<div style=\"display:none\">\n    <script>\n");
        // GetAllStrings enumerates every resource for the page at the current culture and produces
        // one assignment per entry. With no resources, the script element is emitted with no
        // statements.
        foreach (var entry in Localizer.GetAllStrings())
        {
            // Each entry becomes one line of the form res.Name="Value";. The leading spaces only
            // indent the generated source.
            WriteLiteral("                     res.");
            // Turns the resource name into the property name. Every plus sign is removed and every
            // space becomes an underscore, so "Add Item+" becomes res.Add_Item. No other
            // characters are changed. Write on a plain string HTML-encodes it before output.
            Write(entry.Name.Replace("+", "").Replace(" ", "_"));
            // Opens the double-quoted JavaScript string literal that the encoded value below must
            // stay inside.
            WriteLiteral("=\"");
            // JavaScriptStringEncode escapes quotes, backslashes and control characters so the
            // value cannot end the surrounding double quotes early; for example, Say "hi" becomes
            // Say \"hi\". Wrapping the result in HtmlString stops Write from HTML-encoding it a
            // second time. Double encoding would put entities such as &quot; literally into the
            // JavaScript string, because a script body does not decode entities.
            Write(new HtmlString(HttpUtility.JavaScriptStringEncode(entry.Value)));
            // Closes the string literal and ends the statement, putting each entry on its own
            // line.
            WriteLiteral("\";\n");
        }
        // Ends the resource script and its hidden wrapper before the styles and content follow.
        WriteLiteral("    </script>\n</div>\n\n");

        // WriteLiteral emits the style sheet unencoded. Write would HTML-encode characters such as
        // quotes and >, which would break selectors like .dm-page-size > i and the quoted font and
        // import values.
        WriteLiteral(Styles);
        // None of the dm- classes appear in the markup written here, so the style sheet only takes
        // effect on elements created in the browser. The app element is left empty on the server.
        WriteLiteral("\n\n<div id=\"app\"></div>\n\n");

        // The lambda is stored, not run now: Razor invokes it when the layout renders the scripts
        // section, so the loader ends up wherever the layout places that section. Razor raises an
        // error if a defined section is never rendered and not marked as ignored. Defining the
        // same section name twice in one page also throws.
        DefineSection("scripts", () =>
        {
            // Written raw for the same reason as the styles: the loader contains quotes and angle
            // brackets that HTML encoding would corrupt.
            WriteLiteral(ScriptLoader);
            return Task.CompletedTask;
        });

        return Task.CompletedTask;
    }

    /// <summary>
    /// A self-invoking script first appends an importmap script to the head, mapping the bare
    /// specifier vue to an ES module build on a public CDN. After a 100 ms timeout, it dynamically
    /// imports this page's module from a path beside the page. The order matters: the map must be
    /// in the document before the module, or anything it imports, resolves vue, or that import
    /// cannot be resolved. The closing quotes sit at column zero, so no indentation is trimmed from
    /// the raw literal.
    /// </summary>
    private static readonly string ScriptLoader = """

    <script>
        (function () {
            var importMapTag = document.createElement('script');
            importMapTag.type = 'importmap';
            importMapTag.textContent = JSON.stringify({
                imports: {
                    vue: 'https://esm.sh/vue@3.4.27/dist/vue.esm-bundler.js'
                }
            });
            document.head.appendChild(importMapTag);

            setTimeout(function () {
                import('/FrontEnd/Pages/KalaInventory/KalaInventory.cshtml.js');
            }, 100);
        })();
    </script>

""";

    /// <summary>
    /// $$ makes this a raw interpolated string in which single braces are literal CSS and only
    /// {{...}} is an interpolation hole, so typing {{ into the CSS would be read as an
    /// interpolation. It is built once in the static initializer, and Zwnj is a const, so
    /// initializer order does not matter. The dual-range slider stacks two transparent range inputs
    /// with pointer events disabled except on their thumbs. The min input rises above the max while
    /// focused or active, so either thumb can be grabbed. The dm-filter-slide enter and leave
    /// classes follow Vue transition naming. Print hides dm-no-print and keeps header colours.
    /// </summary>
    private static readonly string Styles = $$"""
<style>
    @import url('https://cdn.jsdelivr.net/npm/@tabler/icons-webfont@latest/dist/tabler-icons.min.css');

    /* ── Header ──────────────────────────────────────────────── */
    .dm-header {
        background: linear-gradient(135deg, #1e3a5f 0%, #16324f 100%);
        border-radius: 14px;
        padding: 1.05rem 1.35rem;
        display: flex;
        justify-content: space-between;
        align-items: center;
        margin-bottom: 14px;
        gap: .75rem;
        flex-wrap: wrap;
        box-shadow: 0 4px 14px rgba(20,40,66,.16);
    }

    .dm-header__title {
        color: #fff;
        font-size: 1.02rem;
        font-weight: 600;
        letter-spacing: .1px;
        display: flex;
        align-items: center;
        gap: 10px;
    }

        .dm-header__title i {
            font-size: 19px;
            width: 34px;
            height: 34px;
            display: inline-flex;
            align-items: center;
            justify-content: center;
            background: rgba(255,255,255,.12);
            border-radius: 9px;
        }

    /* ── Card ────────────────────────────────────────────────── */
    .dm-card {
        background: #fff;
        border-radius: 14px;
        border: 1px solid rgba(20,40,66,.08);
        box-shadow: 0 1px 2px rgba(20,40,66,.04);
        overflow: hidden;
        margin-bottom: 12px;
    }

    .dm-btn {
        display: inline-flex;
        align-items: center;
        gap: 5px;
        height: 36px;
        padding: 0 .9rem;
        border-radius: 8px;
        font-size: .8rem;
        font-family: Vazirmatn, sans-serif;
        cursor: pointer;
        border: 1px solid rgba(20,40,66,.14);
        background: #fff;
        color: #1e3a5f;
        transition: background .15s, border-color .15s, transform .1s;
        white-space: nowrap;
    }

        .dm-btn i {
            font-size: 15px;
        }

        .dm-btn:hover:not(:disabled) {
            background: #eef4fc;
            border-color: #2d6a9f;
        }

        .dm-btn:active:not(:disabled) {
            transform: scale(.97);
        }

        .dm-btn:disabled {
            opacity: .4;
            cursor: not-allowed;
        }

    .dm-btn--sm {
        height: 32px;
        padding: 0 .65rem;
        font-size: .76rem;
    }

    .dm-btn--ghost-light {
        background: rgba(255,255,255,.1);
        color: #fff;
        border-color: rgba(255,255,255,.28);
    }

        .dm-btn--ghost-light:hover:not(:disabled) {
            background: rgba(255,255,255,.2);
            color: #fff;
            border-color: rgba(255,255,255,.4);
        }
    /* ── نوار دسته{{Zwnj}}بندی ──────────────────────────────────────── */
    .dm-categories {
        display: flex;
        align-items: center;
        gap: 8px;
        overflow-x: auto;
        margin: 1.15rem 1.15rem 0;
        padding-bottom: .35rem;
        scrollbar-width: none;
    }

        .dm-categories::-webkit-scrollbar {
            display: none;
        }

    .dm-category-chip {
        flex-shrink: 0;
        height: 34px;
        padding: 0 16px;
        border-radius: 999px;
        border: 1px solid rgba(20,40,66,.14);
        background: #fff;
        color: #1e3a5f;
        font-family: Vazirmatn, sans-serif;
        font-size: .8rem;
        font-weight: 600;
        cursor: pointer;
        white-space: nowrap;
        transition: background .15s, border-color .15s, color .15s;
    }

        .dm-category-chip:hover {
            background: #eef4fc;
            border-color: #2d6a9f;
        }

    .dm-category-chip--active {
        background: #1e3a5f;
        color: #fff;
        border-color: #1e3a5f;
        box-shadow: 0 4px 14px rgba(30,58,95,.22);
    }

    /* ── Loading ─────────────────────────────────────────────── */
    .dm-loading {
        display: flex;
        flex-direction: column;
        align-items: center;
        justify-content: center;
        padding: 3.25rem;
        color: #8a95a8;
        gap: 1rem;
        font-size: .85rem;
    }

    .dm-loading__spinner {
        width: 34px;
        height: 34px;
        border: 3px solid #e8f0fe;
        border-top-color: #2d6a9f;
        border-radius: 50%;
        animation: dm-spin .75s linear infinite;
    }

    @keyframes dm-spin {
        to {
            transform: rotate(360deg);
        }
    }

    .dm-toolbar {
        display: flex;
        align-items: center;
        gap: 10px;
        margin: 1.15rem 1.15rem 1rem;
        flex-wrap: wrap;
        row-gap: 10px;
    }

    .dm-toolbar__spacer {
        flex: 1 1 auto;
    }

    /* جعبه{{Zwnj}}ی جستجو */
    .dm-search-bar {
        display: flex;
        align-items: center;
        gap: 8px;
        height: 38px;
        padding: 0 .85rem;
        border: 1px solid rgba(20,40,66,.12);
        border-radius: 9px;
        background: #f7f9fc;
        flex: 1 1 220px;
        min-width: 180px;
        max-width: 360px;
        transition: border-color .15s, background .15s, box-shadow .15s;
    }

        .dm-search-bar:focus-within {
            background: #fff;
            border-color: #2d6a9f;
            box-shadow: 0 0 0 3px rgba(45,106,159,.1);
        }

        .dm-search-bar i {
            color: #8792a6;
            font-size: 16px;
            flex-shrink: 0;
        }

        .dm-search-bar input {
            flex: 1;
            min-width: 0;
            border: none;
            background: transparent;
            outline: none;
            font-family: Vazirmatn, sans-serif;
            font-size: .84rem;
            color: #1e3a5f;
        }

            .dm-search-bar input::placeholder {
                color: #a7b0c0;
            }

    .dm-search-bar__clear {
        flex-shrink: 0;
        background: none;
        border: none;
        cursor: pointer;
        color: #9aa5b4;
        display: flex;
        align-items: center;
        justify-content: center;
        border-radius: 5px;
        width: 22px;
        height: 22px;
        transition: background .15s, color .15s;
    }

        .dm-search-bar__clear:hover {
            color: #c0392b;
            background: rgba(192,57,43,.08);
        }

    .dm-search-bar__count {
        flex-shrink: 0;
        display: inline-flex;
        align-items: center;
        height: 38px;
        font-size: .75rem;
        font-weight: 500;
        color: #2d6a9f;
        white-space: nowrap;
        background: #eaf1fb;
        padding: 0 .7rem;
        border-radius: 9px;
        border: 1px solid rgba(45,106,159,.12);
    }

    .dm-highlight {
        background: #ffe08a;
        color: #1e3a5f;
        border-radius: 3px;
        padding: 0 2px;
        font-weight: 700;
    }

    /* ── Advanced filter toggle button ──────────────────────── */
    .dm-filter-toggle {
        display: inline-flex;
        align-items: center;
        gap: 6px;
        flex-shrink: 0;
        height: 38px;
        padding: 0 .85rem;
        border-radius: 9px;
        border: 1px solid rgba(20,40,66,.14);
        background: #fff;
        color: #1e3a5f;
        font-family: Vazirmatn, sans-serif;
        font-size: .8rem;
        font-weight: 500;
        cursor: pointer;
        transition: background .15s, border-color .15s, color .15s;
        white-space: nowrap;
    }

        .dm-filter-toggle i {
            font-size: 15px;
        }

        .dm-filter-toggle:hover {
            background: #eef4fc;
            border-color: #2d6a9f;
            color: #1e3a5f;
        }

    .dm-filter-toggle--active:hover {
        background: #24466f;
        border-color: #24466f;
        color: #fff;
    }

    .dm-filter-toggle--active {
        background: #1e3a5f;
        color: #fff;
        border-color: #1e3a5f;
    }

    .dm-filter-toggle__badge {
        background: linear-gradient(135deg, #e9c27a, #c99b3d);
        color: #1e3a5f;
        font-size: .68rem;
        font-weight: 800;
        border-radius: 999px;
        min-width: 18px;
        height: 18px;
        display: inline-flex;
        align-items: center;
        justify-content: center;
        padding: 0 5px;
        box-shadow: 0 1px 3px rgba(153,116,32,.35), inset 0 0 0 1px rgba(255,255,255,.35);
    }

    /* ── تعداد ردیف در هر صفحه: جعبه{{Zwnj}}ی هم{{Zwnj}}شکل با بقیه{{Zwnj}}ی نوار ابزار ── */
    .dm-page-size {
        display: flex;
        align-items: center;
        gap: 7px;
        flex-shrink: 0;
        height: 38px;
        padding: 0 .7rem 0 .5rem;
        border: 1px solid rgba(20,40,66,.12);
        border-radius: 9px;
        background: #f7f9fc;
        white-space: nowrap;
        transition: border-color .15s, background .15s;
    }

        .dm-page-size:focus-within {
            background: #fff;
            border-color: #2d6a9f;
            box-shadow: 0 0 0 3px rgba(45,106,159,.1);
        }

        .dm-page-size > i:first-child {
            color: #8792a6;
            font-size: 15px;
        }

    .dm-page-size__label {
        font-size: .78rem;
        color: #667389;
        white-space: nowrap;
    }

    /* ── Advanced filters panel ──────────────────────────────── */
    .dm-filters-panel {
        margin: 0 1.15rem 1.15rem;
        padding: 0;
        border: 1px solid rgba(20,40,66,.09);
        border-radius: 12px;
        background: #fbfcfe;
        box-shadow: 0 2px 10px rgba(30,58,95,.05);
        overflow: hidden;
    }

    .dm-filter-section {
        padding: 1rem 1.15rem;
    }

        .dm-filter-section + .dm-filter-section {
            border-top: 1px solid rgba(30,58,95,.07);
        }

    .dm-filter-section__title {
        display: flex;
        align-items: center;
        gap: 8px;
        font-size: .82rem;
        font-weight: 600;
        color: #1e3a5f;
        margin-bottom: .9rem;
    }

        .dm-filter-section__title i {
            font-size: 16px;
            color: #2d6a9f;
            background: #e8f0fe;
            width: 27px;
            height: 27px;
            border-radius: 8px;
            display: inline-flex;
            align-items: center;
            justify-content: center;
        }

    .dm-filters-grid {
        display: grid;
        grid-template-columns: repeat(auto-fit, minmax(180px, 1fr));
        gap: .85rem;
    }

    .dm-filter-field {
        display: flex;
        flex-direction: column;
        gap: .35rem;
        min-width: 0;
    }

        .dm-filter-field label {
            font-size: .76rem;
            color: #6c7a93;
        }

        .dm-filter-field input,
        .dm-filter-field select {
            border: 1px solid rgba(20,40,66,.14);
            border-radius: 8px;
            padding: .5rem .65rem;
            font-size: .82rem;
            font-family: Vazirmatn, sans-serif;
            color: #1e3a5f;
            background: #fff;
            outline: none;
            width: 100%;
            box-sizing: border-box;
            transition: border-color .15s, box-shadow .15s;
        }

            .dm-filter-field input:focus,
            .dm-filter-field select:focus {
                border-color: #2d6a9f;
                box-shadow: 0 0 0 3px rgba(45,106,159,.1);
            }

    /* ── محدوده: کارت{{Zwnj}}های اسلایدر دو طرفه ─────────────────── */
    .dm-amount-cards {
        display: grid;
        grid-template-columns: repeat(auto-fit, minmax(230px, 1fr));
        gap: .9rem;
    }

    .dm-amount-card {
        border: 1px solid rgba(20,40,66,.09);
        border-radius: 10px;
        background: #fff;
        padding: .9rem .95rem 1.05rem;
        transition: border-color .15s, box-shadow .15s;
    }

        .dm-amount-card:hover {
            border-color: rgba(45,106,159,.3);
            box-shadow: 0 2px 8px rgba(30,58,95,.06);
        }

    .dm-amount-card__title {
        display: flex;
        align-items: center;
        gap: 6px;
        font-size: .8rem;
        font-weight: 600;
        color: #1e3a5f;
        margin-bottom: .75rem;
    }

    .dm-amount-card__empty {
        font-size: .76rem;
        color: #9aa5b4;
        text-align: center;
        padding: .5rem 0 .1rem;
    }

    /* ── Dual range slider ───────────────────────────────────── */
    .dm-rs {
        display: flex;
        flex-direction: column;
        gap: .55rem;
    }

    .dm-rs__values {
        display: flex;
        align-items: center;
        justify-content: space-between;
        gap: 8px;
    }

    .dm-rs__value-box {
        flex: 1;
        min-width: 0;
        display: flex;
        flex-direction: column;
        gap: .2rem;
    }

    .dm-rs__value-box--max {
        align-items: flex-end;
    }

    .dm-rs__value-label {
        font-size: .68rem;
        color: #9aa5b4;
    }

    .dm-rs__value-input {
        border: 1px solid rgba(20,40,66,.14);
        border-radius: 7px;
        padding: .32rem .5rem;
        font-size: .78rem;
        font-family: Vazirmatn, sans-serif;
        color: #1e3a5f;
        background: #f8f9fc;
        outline: none;
        width: 100%;
        box-sizing: border-box;
        text-align: center;
        transition: border-color .15s, background .15s;
    }

        .dm-rs__value-input:focus {
            border-color: #2d6a9f;
            background: #fff;
        }

    .dm-rs__track-wrap {
        position: relative;
        height: 26px;
        direction: rtl;
    }

    .dm-rs__track {
        position: absolute;
        top: 50%;
        left: 0;
        right: 0;
        height: 4px;
        background: #e4e9f2;
        border-radius: 3px;
        transform: translateY(-50%);
    }

    .dm-rs__track-fill {
        position: absolute;
        top: 50%;
        height: 4px;
        background: linear-gradient(90deg, #2d6a9f, #1e3a5f);
        border-radius: 3px;
        transform: translateY(-50%);
    }

    .dm-rs__range {
        position: absolute;
        left: 0;
        right: 0;
        top: 0;
        width: 100%;
        height: 26px;
        margin: 0;
        background: transparent;
        -webkit-appearance: none;
        appearance: none;
        pointer-events: none;
    }

        .dm-rs__range::-webkit-slider-runnable-track {
            background: transparent;
        }

        .dm-rs__range::-moz-range-track {
            background: transparent;
        }

        .dm-rs__range::-webkit-slider-thumb {
            -webkit-appearance: none;
            pointer-events: auto;
            width: 17px;
            height: 17px;
            border-radius: 50%;
            background: #fff;
            border: 3px solid #1e3a5f;
            cursor: pointer;
            box-shadow: 0 1px 4px rgba(30,58,95,.35);
            margin-top: 0;
        }

        .dm-rs__range::-moz-range-thumb {
            pointer-events: auto;
            width: 17px;
            height: 17px;
            border-radius: 50%;
            background: #fff;
            border: 3px solid #1e3a5f;
            cursor: pointer;
            box-shadow: 0 1px 4px rgba(30,58,95,.35);
        }

    .dm-rs__range--min {
        z-index: 3;
    }

    .dm-rs__range--max {
        z-index: 4;
    }

    .dm-rs__range--min:focus,
    .dm-rs__range--min:active {
        z-index: 5;
    }

    .dm-rs__bounds {
        display: flex;
        justify-content: space-between;
        font-size: .68rem;
        color: #b4bdcb;
    }

    .dm-filters-actions {
        display: flex;
        justify-content: flex-start;
        align-items: center;
        gap: .6rem;
        padding: .8rem 1.15rem;
        background: #f4f7fb;
        border-top: 1px solid rgba(30,58,95,.07);
    }

    .dm-filter-slide-enter-active,
    .dm-filter-slide-leave-active {
        transition: opacity .15s ease, transform .15s ease;
    }

    .dm-filter-slide-enter-from,
    .dm-filter-slide-leave-to {
        opacity: 0;
        transform: translateY(-6px);
    }

    /* ── Select عمومی (فیلتر وضعیت موجودی و ...) ─────────────── */
    .dm-select-wrap {
        position: relative;
        display: flex;
        align-items: center;
    }

    .dm-select {
        appearance: none;
        -webkit-appearance: none;
        cursor: pointer;
        padding-left: 2rem;
    }

        .dm-select:focus {
            border-color: #2d6a9f;
        }

    .dm-select-icon {
        position: absolute;
        left: .6rem;
        font-size: 13px;
        color: #6c7a93;
        pointer-events: none;
    }


    .dm-page-size .dm-select-wrap {
        min-width: 64px;
        height: 100%;
    }

    .dm-select--sm {
        border: none;
        background: transparent;
        padding: 0 2.2rem 0 .35rem;
        margin: 0;
        font-size: .8rem;
        font-weight: 700;
        color: #1e3a5f;
        width: 100%;
        height: 36px;
        min-width: 64px;
        text-align: center;
        text-align-last: center;
        cursor: pointer;
        padding-right: 0.5rem;

    }

        .dm-select--sm:focus {
            border: none;
            box-shadow: none;
        }

    .dm-page-size .dm-select-icon {
        left: auto;
        inset-inline-end: .5rem;
        font-size: 12px;
    }

    /* ── نوار صفحه{{Zwnj}}بندی ───────────────────────────────────────── */
    .dm-pagination {
        display: flex;
        align-items: center;
        justify-content: space-between;
        gap: 10px;
        flex-wrap: wrap;
        padding: .9rem 1.15rem;
        border-top: 1px solid rgba(20,40,66,.06);
        background: #fafbfd;
    }

    .dm-pagination__info {
        font-size: .78rem;
        color: #6c7a93;
        white-space: nowrap;
    }

    .dm-pagination__controls {
        display: flex;
        align-items: center;
        gap: 4px;
        flex-wrap: wrap;
    }

    .dm-pagination__page-btn {
        min-width: 32px;
        justify-content: center;
        padding: 0 .5rem;
    }

    .dm-pagination__page-btn--active {
        background: #1e3a5f;
        color: #fff;
        border-color: #1e3a5f;
    }

    /* ── Table ───────────────────────────────────────────────── */
    .dm-table-wrap {
        overflow-x: auto;
    }

    .dm-table {
        width: 100%;
        border-collapse: collapse;
        font-size: .875rem;
        direction: rtl;
    }

    .dm-th {
        background: #1e3a5f;
        color: #fff;
        padding: .75rem 1rem;
        text-align: right;
        font-weight: 500;
        font-size: .8rem;
        white-space: nowrap;
        border: none;
    }

        .dm-th:first-child {
            border-top-right-radius: 0;
        }

    .dm-th--center {
        text-align: center;
    }

    .dm-th__unit {
        display: block;
        font-size: .68rem;
        font-weight: 400;
        color: rgba(255,255,255,.65);
        margin-top: 1px;
    }

    .dm-th--sortable {
        cursor: pointer;
        user-select: none;
        transition: background .12s;
    }

        .dm-th--sortable:hover {
            background: #2d5080;
        }

    .dm-th__sort-icon {
        font-size: 13px;
        margin-right: 4px;
        color: rgba(255,255,255,.55);
        vertical-align: middle;
    }

    .dm-row {
        transition: background .12s;
    }

        .dm-row:nth-child(even) td {
            background: #f8f9fc;
        }

        .dm-row:hover td {
            background: #e8f0fe;
        }

    .dm-td {
        padding: .62rem 1rem;
        border-bottom: 1px solid rgba(20,40,66,.05);
        color: #2c3e50;
        vertical-align: middle;
    }

    .dm-td--center {
        text-align: center;
    }

    .dm-td--muted {
        color: #9aa5b4;
        font-size: .78rem;
    }

    .dm-td--strong {
        font-weight: 600;
        color: #1e3a5f;
    }

    .dm-chip {
        display: inline-flex;
        align-items: center;
        justify-content: center;
        background: #e8f0fe;
        color: #1e3a5f;
        border-radius: 6px;
        padding: .12rem .55rem;
        font-size: .78rem;
        font-weight: 500;
        min-width: 46px;
    }

    .dm-empty {
        text-align: center;
        padding: 3.25rem;
        color: #9aa5b4;
        font-size: .88rem;
    }

        .dm-empty i {
            font-size: 32px;
            display: block;
            margin-bottom: 8px;
            color: #c3cbd8;
        }

    /* ── Responsive ──────────────────────────────────────────── */
    @media (max-width: 640px) {
        .dm-filters-grid {
            grid-template-columns: 1fr;
        }

        .dm-amount-cards {
            grid-template-columns: 1fr;
        }

        .dm-toolbar {
            align-items: stretch;
        }

        .dm-search-bar {
            max-width: none;
            flex: 1 1 100%;
        }

        .dm-toolbar__spacer {
            display: none;
        }

        .dm-page-size {
            flex: 1 1 100%;
            justify-content: center;
        }

        .dm-pagination {
            justify-content: center;
        }
    }

    /* ── Print ───────────────────────────────────────────────── */
    @media print {
        .dm-no-print {
            display: none !important;
        }

        .dm-th {
            background: #1e3a5f !important;
            -webkit-print-color-adjust: exact;
            print-color-adjust: exact;
        }
    }
</style>
""";
}

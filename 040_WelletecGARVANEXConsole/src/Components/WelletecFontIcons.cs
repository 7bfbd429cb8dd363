/*
 * A page component that reads two icon-font stylesheets from the web root and parses them into
 * lists of class names and content codes. It shows these lists in four tabs: tabs 0 and 1 show the
 * first set and tabs 2 and 3 show the web-icons set. Tabs 0 and 2 render bare spans, while tabs 1
 * and 3 render MudIcon rows split into fixed-size blocks. PanelIndex and searchName decide which
 * list the parameterless GetFontIcons copies into FontIcons, and that list is what every tab
 * renders. GetFontIcons has to run after both lists are loaded and again whenever the tab or
 * filter changes. Clicking an icon stores a ready-to-paste markup snippet in iconUsage, which
 * appears in the wide text field above the icons.
 */
using Welletec.GARVANEX.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// Page address under the console; the component has no parameters, so all of its state is held
    /// in the fields below and built in OnInitialized.
    /// </summary>
    [Route("/console/asconcsc")]
    public class WelletecFontIcons : Data.ComponentPlus
    {
        [Inject]
        private IJSRuntime JS { get; set; } = null;
        /// <summary>
        /// Snippet produced by the last icon click through SetUsage. It is two-way bound to the
        /// wide text field, so the user can edit it there. It starts empty, which leaves the field
        /// blank until the first click.
        /// </summary>
        private string iconUsage { get; set; } = "";
        /// <summary>
        /// Index of the active tab, from 0 to 3, bound to MudTabs. It does two jobs: GetFontIcons
        /// compares it against 1 to choose a source list, and BuildRenderTree compares it against
        /// each index to choose a branch. Any other value selects the web-icons list and renders
        /// nothing under the divider.
        /// </summary>
        private int PanelIndex { get; set; } = 0;
        /// <summary>
        /// Size suffixes used only by tab 0, which renders the whole filtered list once for each
        /// entry with the class i-asconcsc-{suffix}. Five entries therefore mean five copies of
        /// every icon.
        /// </summary>
        private string[] spanSizes = { "xs", "s", "m", "l", "xl" };
        /// <summary>
        /// Parsed from the web-icons stylesheet in OnInitialized and sorted by ico. It is the
        /// source for tabs 2 and 3.
        /// </summary>
        private List<FontIcoSymbol> WebIcons { get; set; } = new();
        /// <summary>
        /// Parsed from the first stylesheet in OnInitialized and sorted by ico. It is the source
        /// for tabs 0 and 1.
        /// </summary>
        private List<FontIcoSymbol> WelletecGARVANEXIcons { get; set; } = new();


        /// <summary>
        /// Filter text, matched as a case-insensitive substring of each ico. Typing only stores the
        /// text. The list is filtered again only when GetFontIcons runs, which happens on the
        /// adornment click, the clear button or a tab change.
        /// </summary>
        private string searchName { get; set; } = "";

        #region Заголовок страницы
        /// <summary>
        /// Breadcrumb trail at the top of the page. The first item shows only a home icon class and
        /// links to "#". The second item is a disabled label naming the current page.
        /// </summary>
        List<BreadcrumbItem> _items = new()
        {
            new BreadcrumbItem("", href: "#", icon: "i-xl i-home-2"),
            new BreadcrumbItem("Шрифтовые иконки", href: null, disabled: true),
        };
        #endregion
        /// <summary>
        /// Shared target of every icon click handler. Each handler passes a snippet computed while
        /// its icon was rendered. The method stores the snippet and refreshes so that the bound
        /// usage field shows it.
        /// </summary>
        private void SetUsage(string usage)
        {
            iconUsage = usage;
            Refresh();
        }

        /// <summary>
        /// The list the tabs actually render. With an empty filter it is the same object as one of
        /// the two full lists, with no copy made. With a filter it is a new list, so code that
        /// changes FontIcons in place would also change the full list whenever no filter is set.
        /// </summary>
        private List<FontIcoSymbol> FontIcons = new();

        private bool FirstRender { get; set; } = true;

        /// <summary>
        /// Builds the layout: a container, then a grid holding the breadcrumb row and a paper with
        /// the tabs, the toolbar and the icon area for the active tab. The first argument of every
        /// builder call is a sequence number that the renderer uses to match output between
        /// renders. Each call site keeps its own fixed number, even inside loops, so new calls need
        /// new unique constants and existing ones should stay unchanged.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Full-width container: MaxWidth.False removes the width limit and px-0 drops
            // horizontal padding.
            __builder.OpenComponent<global::MudBlazor.MudContainer>(0);
            __builder.AddComponentParameter(1, "Class", "px-0");
            __builder.AddComponentParameter(2, "MaxWidth", global::MudBlazor.MaxWidth.False);
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The grid holds two items: the breadcrumb row at full width and the paper that
                // carries everything else.
                __builder2.OpenComponent<global::MudBlazor.MudGrid>(4);
                __builder2.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudItem>(6);
                    __builder3.AddComponentParameter(7, "xs", 12);
                    __builder3.AddComponentParameter(8, "Class", "align-self-start");
                    __builder3.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudStack>(10);
                        __builder4.AddComponentParameter(11, "Row", true);
                        __builder4.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::MudBlazor.MudItem>(13);
                            __builder5.AddComponentParameter(14, "xs", 12);
                            __builder5.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                // Breadcrumbs draw from _items, which is built once with the
                                // component and never changed afterwards.
                                __builder6.OpenComponent<global::MudBlazor.MudBreadcrumbs>(16);
                                __builder6.AddComponentParameter(17, "Class", "py-0");
                                __builder6.AddComponentParameter(18, "Items", _items);
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(19, "\n\n        ");
                    __builder3.OpenComponent<global::MudBlazor.MudItem>(20);
                    __builder3.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // The paper groups the tab strip, the search and usage toolbar, a divider
                        // and the icon area for the active tab.
                        __builder4.OpenComponent<global::MudBlazor.MudPaper>(22);
                        __builder4.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::MudBlazor.MudItem>(24);
                            __builder5.AddComponentParameter(25, "xs", 12);
                            __builder5.AddComponentParameter(26, "Class", "docs-section-content-inner relative d-flex flex-grow-1 flex-wrap justify-start align-center gap-4");
                            __builder5.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                // The four tab panels below have headers only and no content. The
                                // tabs serve purely to set PanelIndex, and the icons are drawn
                                // further down by the PanelIndex branches.
                                __builder6.OpenComponent<global::MudBlazor.MudTabs>(28);
                                __builder6.AddComponentParameter(29, "Elevation", 3);
                                __builder6.AddComponentParameter(30, "Rounded", false);
                                __builder6.AddComponentParameter(31, "Centered", false);
                                __builder6.AddComponentParameter(32, "Style", "width:100%");

                                __builder6.AddComponentParameter(33, "ActivePanelIndex", PanelIndex);
                                // The order inside the handler matters. PanelIndex has to be set
                                // before GetFontIcons, because GetFontIcons reads it to pick
                                // between the two lists. Running them the other way round would
                                // show the previous tab's set. The current search text is applied
                                // to the new list as well.
                                __builder6.AddComponentParameter(34, "ActivePanelIndexChanged", EventCallback.Factory.Create<int>(this, e => { PanelIndex = e; GetFontIcons(); Refresh(""); }));
                                __builder6.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    // The panel order fixes the indexes: span view of the first
                                    // set (0), icon view of the first set (1), span view of web
                                    // icons (2), icon view of web icons (3).
                                    __builder7.OpenComponent<global::MudBlazor.MudTabPanel>(36);
                                    __builder7.AddComponentParameter(37, "Text", "Welletec GARVANEX-Regular SPAN");
                                    __builder7.AddComponentParameter(38, "Style", "text-transform:none; height: 100%;");
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(39, "\n                        ");
                                    __builder7.OpenComponent<global::MudBlazor.MudTabPanel>(40);
                                    __builder7.AddComponentParameter(41, "Text", "Welletec GARVANEX-Regular Icons");
                                    __builder7.AddComponentParameter(42, "Style", "text-transform:none; height: 100%;");
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(43, "\n                        ");
                                    __builder7.OpenComponent<global::MudBlazor.MudTabPanel>(44);
                                    __builder7.AddComponentParameter(45, "Text", "Web-Icons SPAN");
                                    __builder7.AddComponentParameter(46, "Style", "text-transform:none; height: 100%;");
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(47, "\n                        ");
                                    __builder7.OpenComponent<global::MudBlazor.MudTabPanel>(48);
                                    __builder7.AddComponentParameter(49, "Text", "Web-Icons Icons");
                                    __builder7.AddComponentParameter(50, "Style", "text-transform:none; height: 100%;");
                                    __builder7.CloseComponent();
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(51, "\n                    ");
                                // Toolbar row 25px high: the search box takes 2 columns and the
                                // usage field takes 9.
                                __builder6.OpenComponent<global::MudBlazor.MudItem>(52);
                                __builder6.AddComponentParameter(53, "Style", "width:100%; height: 25px; align-self:start;");
                                __builder6.AddComponentParameter(54, "Class", "pa-0 ma-0");
                                __builder6.AddAttribute(55, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenComponent<global::MudBlazor.MudStack>(56);
                                    __builder7.AddComponentParameter(57, "Row", true);
                                    __builder7.AddAttribute(58, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.OpenComponent<global::MudBlazor.MudItem>(59);
                                        __builder8.AddComponentParameter(60, "xs", 2);
                                        __builder8.AddAttribute(61, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            // Search box that shows searchName and carries an end
                                            // adornment and a clear button.
                                            __builder9.OpenComponent<global::MudBlazor.MudTextField<string>>(62);
                                            __builder9.AddComponentParameter(63, "Value", searchName);
                                            // Only stores the text and refreshes, so FontIcons
                                            // stays as it was until one of the two handlers below
                                            // or a tab change calls GetFontIcons.
                                            __builder9.AddComponentParameter(64, "ValueChanged", EventCallback.Factory.Create<string>(this, e => { searchName = e; Refresh(""); }));
                                            __builder9.AddComponentParameter(65, "Variant", global::MudBlazor.Variant.Outlined);
                                            __builder9.AddComponentParameter(66, "Style", "width:100%; ");
                                            __builder9.AddComponentParameter(67, "Class", "pt-0 pb-0");
                                            __builder9.AddComponentParameter(68, "Adornment", global::MudBlazor.Adornment.End);
                                            __builder9.AddComponentParameter(69, "AdornmentIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
                                            // Clicking the adornment applies the current
                                            // searchName to the list of the active set.
                                            __builder9.AddComponentParameter(70, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { GetFontIcons(); Refresh(""); }));
                                            __builder9.AddComponentParameter(71, "Clearable", true);
                                            // The clear button also calls GetFontIcons, which
                                            // rebuilds FontIcons from whatever searchName holds
                                            // when this handler runs.
                                            __builder9.AddComponentParameter(72, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { GetFontIcons(); Refresh(""); }));
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                        __builder8.AddMarkupContent(73, "\n                            ");
                                        __builder8.OpenComponent<global::MudBlazor.MudItem>(74);
                                        __builder8.AddComponentParameter(75, "xs", 9);
                                        __builder8.AddAttribute(76, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            // Usage field bound to iconUsage. Clicks overwrite it
                                            // through SetUsage, and typing edits it directly.
                                            __builder9.OpenComponent<global::MudBlazor.MudTextField<string>>(77);
                                            __builder9.AddComponentParameter(78, "Value", iconUsage);
                                            __builder9.AddComponentParameter(79, "ValueChanged", EventCallback.Factory.Create<string>(this, e => { iconUsage = e; Refresh(""); }));
                                            __builder9.AddComponentParameter(80, "Variant", global::MudBlazor.Variant.Outlined);
                                            __builder9.AddComponentParameter(81, "Class", "pt-0 pb-0");
                                            __builder9.AddComponentParameter(82, "Style", "width: 100%; background-color:darkblue; color: aquamarine;");
                                            __builder9.CloseComponent();
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(83, "\n\n                ");
                            // The divider separates the toolbar from the icon area. Exactly one of
                            // the four branches below renders, according to PanelIndex.
                            __builder5.OpenComponent<global::MudBlazor.MudDivider>(84);
                            __builder5.CloseComponent();

                            // Tab 0: every filtered icon of the first set is drawn as a bare span
                            // in each of the five sizes, and the two logo spans come before the
                            // smallest group.
                            if (PanelIndex == 0)
                            {
                                __builder5.OpenComponent<global::MudBlazor.MudPaper>(85);
                                __builder5.AddComponentParameter(86, "Class", "d-flex mt-5 pt-5 pl-2 pt-2 pb-5");
                                // Every icon area has the same fixed height below the toolbar and
                                // scrolls vertically.
                                __builder5.AddComponentParameter(87, "Style", "height: calc(80vh - 70px); width:100%; overflow-y:auto;");
                                __builder5.AddComponentParameter(88, "Elevation", 0);
                                __builder5.AddAttribute(89, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::MudBlazor.MudItem>(90);
                                    __builder6.AddComponentParameter(91, "xs", 12);
                                    __builder6.AddComponentParameter(92, "Class", "align-top pt-5 ma-0");
                                    __builder6.AddAttribute(93, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        // With a null or empty list nothing is drawn here, not
                                        // even the logos, because the logos sit inside this check.
                                        if (FontIcons != null && FontIcons.Count() > 0)
                                        {
                                            // The outer loop runs over sizes and the inner loop
                                            // over icons, so the span count is five times the list
                                            // size. For example, 120 icons give 600 spans, grouped
                                            // by size from xs to xl.
                                            for (int k = 0; k < spanSizes.Length; k++)
                                            {
                                                // Three line breaks separate consecutive size
                                                // groups. The check on k keeps them away from the
                                                // top of the first group.
                                                if (k > 0)
                                                {
                                                    __builder7.AddMarkupContent(94, "<br>\n                                        <br>\n                                        <br>");
                                                }

                                                string spanSize = spanSizes[k];
                                                // The logo and title spans are added only once, at
                                                // the head of the first size group, and always ahead
                                                // of the filtered icons. The filter never applies to
                                                // them.
                                                if (k == 0)
                                                {
                                                    // Fixed snippets captured by the two click handlers
                                                    // below, so a click on a logo puts its self-closing
                                                    // span markup into the usage field.
                                                    string logoFormat = "<span class=\"welletec-logo i-asconcsc-logo i-asconcsc-welletec-logo\"/>";
                                                    string logoTitleFormat = "<span class=\"welletec-logo i-asconcsc-logo i-asconcsc-welletec-title\"/>";

                                                    __builder7.OpenElement(95, "div");
                                                    __builder7.AddAttribute(96, "class", "welletec-logo");
                                                    __builder7.OpenElement(97, "span");
                                                    __builder7.AddAttribute(98, "class", "i-asconcsc-logo i-asconcsc-welletec-logo");
                                                    __builder7.AddAttribute(99, "style", "color:#C64F15");
                                                    // Inline color plus a click handler that copies the
                                                    // logo snippet.
                                                    __builder7.AddAttribute(100, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SetUsage(logoFormat)));
                                                    __builder7.CloseElement();
                                                    __builder7.AddMarkupContent(101, "\n                                            ");
                                                    __builder7.OpenElement(102, "span");
                                                    __builder7.AddAttribute(103, "class", "i-asconcsc-logo i-asconcsc-welletec-title");
                                                    __builder7.AddAttribute(104, "style", "color:#85888B");
                                                    // Same as the logo span, but with its own color and
                                                    // its own snippet.
                                                    __builder7.AddAttribute(105, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SetUsage(logoTitleFormat)));
                                                    __builder7.CloseElement();
                                                    __builder7.CloseElement();
                                                }

                                                // A new fontIcon variable is created on each pass,
                                                // so each click lambda below captures its own icon
                                                // and its own format string.
                                                foreach (FontIcoSymbol fontIcon in FontIcons)
                                                {
                                                    // Snippet copied on click. For example, spanSize "m"
                                                    // and ico "i-home-2" give <span class="i-asconcsc-m
                                                    // i-home-2"/>.
                                                    string format = $"<span class=\"i-asconcsc-{spanSize} {fontIcon.ico}\"/>";

                                                    __builder7.OpenComponent<global::MudBlazor.MudTooltip>(106);
                                                    // The tooltip shows the class name and the parsed
                                                    // content code, so hovering reveals both without
                                                    // clicking.
                                                    __builder7.AddComponentParameter(107, "Text", fontIcon.ico + "   (код " + fontIcon.code + ")");
                                                    __builder7.AddAttribute(108, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                        __builder8.OpenElement(109, "label");
                                                        // A non-breaking space inside the label comes before
                                                        // each span and keeps neighbouring icons apart.
                                                        __builder8.AddContent(110, "\u00A0");
                                                        __builder8.OpenElement(111, "span");
                                                        // The rendered class matches the snippet's class
                                                        // exactly, so the copied markup reproduces what is
                                                        // shown.
                                                        __builder8.AddAttribute(112, "class", "i-asconcsc-" + spanSize + " " + fontIcon.ico);
                                                        __builder8.AddAttribute(113, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SetUsage(format)));
                                                        __builder8.CloseElement();
                                                        __builder8.CloseElement();
                                                    }
                                                    ));
                                                    __builder7.CloseComponent();
                                                }
                                            }
                                        }
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            else
                            if (PanelIndex == 1)
                            {
                                // Tab 1: the first set in blocks of 20 rows, each row holding a
                                // large MudIcon and its class name. Tab 3 repeats this with web
                                // icons, 35 rows per block and a different class prefix.
                                __builder5.OpenComponent<global::MudBlazor.MudPaper>(114);
                                __builder5.AddComponentParameter(115, "Class", "d-flex mt-5 pa-0");
                                __builder5.AddComponentParameter(116, "Style", "height: calc(80vh - 70px); width:100%; overflow-y:auto;");
                                __builder5.AddComponentParameter(117, "Elevation", 0);
                                __builder5.AddAttribute(118, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::MudBlazor.MudItem>(119);
                                    __builder6.AddComponentParameter(120, "xs", 12);
                                    __builder6.AddComponentParameter(121, "Class", "align-top pt-5 ma-0");
                                    __builder6.AddAttribute(122, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddMarkupContent(123, ">\n                            ");
                                        __builder7.OpenComponent<global::MudBlazor.MudStack>(124);
                                        __builder7.AddComponentParameter(125, "Row", true);
                                        __builder7.AddAttribute(126, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            // Same null-or-empty guard as tab 0; with nothing to
                                            // show, the row stack stays empty.
                                            if (FontIcons != null && FontIcons.Count() > 0)
                                            {
                                                try
                                                {
                                                    // ic is the rows per block, ec the number of icons
                                                    // and pNum the number of blocks, found by rounding
                                                    // ec/ic up. Example: 45 icons give 45/20 = 2.25, so
                                                    // 3 blocks covering indexes 0–19, 20–39 and 40–44.
                                                    int ic = 20;
                                                    int ec = FontIcons.Count();
                                                    int pNum = Convert.ToInt32(Math.Ceiling((double)ec / ic));
                                                    for (int p = 0; p < pNum; p++)
                                                    {
                                                        // bNum and eNum are the first and last index of
                                                        // block p, both inclusive. They are declared inside
                                                        // the loop, so the block's child fragment, which
                                                        // runs later, keeps this block's range rather than
                                                        // the final one.
                                                        int bNum = p * ic;
                                                        int eNum = bNum + ic - 1;
                                                        // Clamps the last block to the end of the list. In
                                                        // the 45-icon example, block 2 would end at 59 and
                                                        // is cut back to 44, which keeps FontIcons[i] within
                                                        // range.
                                                        if (eNum >= ec)
                                                            eNum = ec - 1;

                                                        // Each block is a full-width item inside the
                                                        // horizontal stack, with small margin and padding.
                                                        __builder8.OpenComponent<global::MudBlazor.MudItem>(127);
                                                        __builder8.AddComponentParameter(128, "xs", 12);
                                                        __builder8.AddComponentParameter(129, "Class", "ma-1 pa-1");
                                                        __builder8.AddComponentParameter(130, "Style", "width: 100%; height: 100%;");
                                                        __builder8.AddAttribute(131, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                            for (int i = bNum; i <= eNum; i++)
                                                            {
                                                                // i runs from bNum to eNum and eNum is at most ec -
                                                                // 1, so the index stays inside the list as it was
                                                                // when the loop above counted it.
                                                                FontIcoSymbol fontIcon = FontIcons[i];

                                                                // Null entries do not stop the loop; they get an
                                                                // error placeholder instead of a row.
                                                                if (fontIcon != null)
                                                                {
                                                                    string? sIco = fontIcon?.ico;
                                                                    // The snippet here is MudIcon Razor markup rather
                                                                    // than a span. For example, ico "i-home-2" gives
                                                                    // <MudIcon Icon="i-asconcsc-m i-home-2" Size =
                                                                    // "Size.Large"/>, which matches the icon drawn just
                                                                    // below.
                                                                    string? format = "<MudIcon Icon=\"i-asconcsc-m " + sIco + "\" Size = \"Size.Large\"/>";

                                                                    __builder9.OpenComponent<global::MudBlazor.MudStack>(132);
                                                                    __builder9.AddComponentParameter(133, "Row", true);
                                                                    __builder9.AddAttribute(134, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                                        __builder10.OpenComponent<global::MudBlazor.MudTooltip>(135);
                                                                        __builder10.AddComponentParameter(136, "Text", fontIcon.ico + "  (код " + fontIcon.code + ")");
                                                                        __builder10.AddAttribute(137, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                                            // MudIcon receives CSS class names as its Icon
                                                                            // value, so the glyph comes from the icon font's
                                                                            // classes at Large size.
                                                                            __builder11.OpenComponent<global::MudBlazor.MudIcon>(138);
                                                                            __builder11.AddComponentParameter(139, "Icon", ("i-asconcsc-m " + sIco));
                                                                            __builder11.AddComponentParameter(140, "Size", global::MudBlazor.Size.Large);
                                                                            // onclick goes in as a component parameter, and the
                                                                            // handler copies this row's MudIcon snippet into the
                                                                            // usage field.
                                                                            __builder11.AddComponentParameter(141, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SetUsage(format)));
                                                                            __builder11.CloseComponent();
                                                                        }
                                                                        ));
                                                                        __builder10.CloseComponent();
                                                                        __builder10.AddMarkupContent(142, "\n                                                            ");
                                                                        // A fixed 200px text beside the icon shows the class
                                                                        // name, so the rows line up in one column.
                                                                        __builder10.OpenComponent<global::MudBlazor.MudText>(143);
                                                                        __builder10.AddComponentParameter(144, "Style", "width:200px;");
                                                                        __builder10.AddAttribute(145, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                                            __builder11.AddContent(146, sIco);
                                                                        }
                                                                        ));
                                                                        __builder10.CloseComponent();
                                                                    }
                                                                    ));
                                                                    __builder9.CloseComponent();
                                                                }
                                                                else
                                                                {
                                                                    __builder9.OpenComponent<global::MudBlazor.MudTooltip>(147);
                                                                    // The tooltip shows the block bounds and the index
                                                                    // of the null entry, so it can be traced back to its
                                                                    // position in FontIcons.
                                                                    __builder9.AddComponentParameter(148, "Text", $"NULL ICON!!! bNum {bNum} eNum {eNum}  i {i}");
                                                                    __builder9.AddAttribute(149, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                                        __builder10.OpenComponent<global::MudBlazor.MudIcon>(150);
                                                                        __builder10.AddComponentParameter(151, "Icon", "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><g><path d=\"M12,7.57l4.42,4.42L12,16.41l-4.42-4.42L12,7.57z M12,19.19l-7.2-7.2l7.2-7.2l6,6V7.16l-4.58-4.58 c-0.78-0.78-2.05-0.78-2.83,0l-8.01,8c-0.78,0.78-0.78,2.05,0,2.83l8.01,8c0.78,0.78,2.05,0.78,2.83,0L18,16.82v-3.63L12,19.19z M20,20h2v2h-2V20z M22,10h-2v8h2V10\"/></g></g>");
                                                                        __builder10.AddComponentParameter(152, "Color", global::MudBlazor.Color.Error);
                                                                        // Clicking the placeholder puts a fixed error text
                                                                        // into the usage field instead of a snippet.
                                                                        __builder10.AddComponentParameter(153, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SetUsage("Ошибка!")));
                                                                        __builder10.CloseComponent();
                                                                    }
                                                                    ));
                                                                    __builder9.CloseComponent();
                                                                }
                                                            }
                                                        }
                                                        ));
                                                        __builder8.CloseComponent();
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // An exception thrown while the blocks are being
                                                    // counted and added produces a red line with its
                                                    // message. Blocks already added before the exception
                                                    // stay in place.
                                                    __builder8.OpenComponent<global::MudBlazor.MudText>(154);
                                                    __builder8.AddComponentParameter(155, "Color", global::MudBlazor.Color.Error);
                                                    __builder8.AddAttribute(156, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                        __builder9.AddContent(157, ex.Message);
                                                    }
                                                    ));
                                                    __builder8.CloseComponent();
                                                }
                                            }
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            else
                            if (PanelIndex == 2)
                            {
                                // Tab 2: the web-icons set as bare spans in one size class, i-m.
                                // There is no size loop and no logo here, unlike tab 0.
                                __builder5.OpenComponent<global::MudBlazor.MudPaper>(158);
                                __builder5.AddComponentParameter(159, "Class", "d-flex mt-5 pa-0");
                                __builder5.AddComponentParameter(160, "Style", "height: calc(80vh - 70px); width:100%; overflow-y:auto;");
                                __builder5.AddComponentParameter(161, "Elevation", 0);
                                __builder5.AddAttribute(162, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::MudBlazor.MudItem>(163);
                                    __builder6.AddComponentParameter(164, "xs", 12);
                                    __builder6.AddComponentParameter(165, "Class", "align-top pt-5 ma-0");
                                    __builder6.AddAttribute(166, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddMarkupContent(167, "\" >\n");
                                        // Same null-or-empty guard; an empty filter result renders
                                        // an empty area.
                                        if (FontIcons != null && FontIcons.Count() > 0)
                                        {
                                            foreach (FontIcoSymbol fontIcon in FontIcons)
                                            {
                                                // Snippet for this icon. For example, ico "i-home-2"
                                                // gives <span class="i-m i-home-2"/>.
                                                string format = "<span class=\"i-m " + fontIcon.ico + "\"/>";

                                                __builder7.OpenComponent<global::MudBlazor.MudTooltip>(168);
                                                // Tooltip with the class name and the parsed code,
                                                // as in the other tabs.
                                                __builder7.AddComponentParameter(169, "Text", fontIcon.ico + "   (код " + fontIcon.code + ")");
                                                __builder7.AddAttribute(170, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                    __builder8.OpenElement(171, "span");
                                                    // The rendered class matches the snippet class, and
                                                    // clicking copies the snippet.
                                                    __builder8.AddAttribute(172, "class", "i-m " + fontIcon.ico);
                                                    __builder8.AddAttribute(173, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SetUsage(format)));
                                                    __builder8.CloseElement();
                                                    // An empty span follows each icon span inside the
                                                    // tooltip's content.
                                                    __builder8.AddMarkupContent(174, "\n                                        <span></span>");
                                                }
                                                ));
                                                __builder7.CloseComponent();
                                            }
                                        }
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                            else if (PanelIndex == 3)
                            {
                                // Tab 3: the web-icons set in blocks of 35 rows, each holding a
                                // large MudIcon and its class name, built the same way as tab 1.
                                __builder5.OpenComponent<global::MudBlazor.MudPaper>(175);
                                __builder5.AddComponentParameter(176, "Class", "d-flex mt-5 pa-0");
                                __builder5.AddComponentParameter(177, "Style", "height: calc(80vh - 70px); width:100%; overflow-y:auto;");
                                __builder5.AddComponentParameter(178, "Elevation", 0);
                                __builder5.AddAttribute(179, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                    __builder6.OpenComponent<global::MudBlazor.MudItem>(180);
                                    __builder6.AddComponentParameter(181, "xs", 12);
                                    __builder6.AddComponentParameter(182, "Class", "align-top pt-5 ma-0");
                                    __builder6.AddAttribute(183, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<global::MudBlazor.MudStack>(184);
                                        __builder7.AddComponentParameter(185, "Row", true);
                                        __builder7.AddAttribute(186, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            if (FontIcons != null && FontIcons.Count() > 0)
                                            {
                                                try
                                                {
                                                    // 35 rows per block. Example: 80 icons give 80/35 ≈
                                                    // 2.29, so 3 blocks covering indexes 0–34, 35–69 and
                                                    // 70–79, with the last end clamped from 104 to 79.
                                                    int ic = 35;
                                                    int ec = FontIcons.Count();
                                                    int pNum = Convert.ToInt32(Math.Ceiling((double)ec / ic));
                                                    for (int p = 0; p < pNum; p++)
                                                    {
                                                        // Inclusive range of block p. As in tab 1, these are
                                                        // declared per iteration so that each block's
                                                        // fragment keeps its own range.
                                                        int bNum = p * ic;
                                                        int eNum = bNum + ic - 1;
                                                        if (eNum >= ec)
                                                            eNum = ec - 1;

                                                        __builder8.OpenComponent<global::MudBlazor.MudItem>(187);
                                                        __builder8.AddComponentParameter(188, "xs", 12);
                                                        __builder8.AddComponentParameter(189, "Class", "ma-1 pa-1");
                                                        __builder8.AddComponentParameter(190, "Style", "width: 100%; height: 100%;");
                                                        __builder8.AddAttribute(191, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                            for (int i = bNum; i <= eNum; i++)
                                                            {
                                                                // Stays within range for the same reason as in tab
                                                                // 1: eNum never passes ec - 1.
                                                                FontIcoSymbol fontIcon = FontIcons[i];

                                                                if (fontIcon != null)
                                                                {
                                                                    string? sIco = fontIcon?.ico;
                                                                    // MudIcon snippet with the i-m prefix. For example,
                                                                    // ico "i-home-2" gives <MudIcon Icon="i-m i-home-2"
                                                                    // Size = "Size.Large"/>.
                                                                    string? format = "<MudIcon Icon=\"i-m " + sIco + "\" Size = \"Size.Large\"/>";

                                                                    __builder9.OpenComponent<global::MudBlazor.MudStack>(192);
                                                                    __builder9.AddComponentParameter(193, "Row", true);
                                                                    __builder9.AddAttribute(194, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                                        __builder10.OpenComponent<global::MudBlazor.MudTooltip>(195);
                                                                        __builder10.AddComponentParameter(196, "Text", fontIcon.ico + "  (код " + fontIcon.code + ")");
                                                                        __builder10.AddAttribute(197, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                                            __builder11.OpenComponent<global::MudBlazor.MudIcon>(198);
                                                                            // The drawn icon uses the same class string as the
                                                                            // snippet, so the copied markup matches what is
                                                                            // shown.
                                                                            __builder11.AddComponentParameter(199, "Icon", ("i-m " + sIco));
                                                                            __builder11.AddComponentParameter(200, "Size", global::MudBlazor.Size.Large);
                                                                            __builder11.AddComponentParameter(201, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SetUsage(format)));
                                                                            __builder11.CloseComponent();
                                                                        }
                                                                        ));
                                                                        __builder10.CloseComponent();
                                                                        __builder10.AddMarkupContent(202, "\n                                                            ");
                                                                        // A fixed-width class name beside the icon, as in
                                                                        // tab 1.
                                                                        __builder10.OpenComponent<global::MudBlazor.MudText>(203);
                                                                        __builder10.AddComponentParameter(204, "Style", "width:200px;");
                                                                        __builder10.AddAttribute(205, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder11) => {
                                                                            __builder11.AddContent(206, sIco);
                                                                        }
                                                                        ));
                                                                        __builder10.CloseComponent();
                                                                    }
                                                                    ));
                                                                    __builder9.CloseComponent();
                                                                }
                                                                else
                                                                {
                                                                    __builder9.OpenComponent<global::MudBlazor.MudTooltip>(207);
                                                                    // Placeholder tooltip with block bounds and index
                                                                    // for a null entry.
                                                                    __builder9.AddComponentParameter(208, "Text", $"NULL ICON!!! bNum {bNum} eNum {eNum}  i {i}");
                                                                    __builder9.AddAttribute(209, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                                        __builder10.OpenComponent<global::MudBlazor.MudIcon>(210);
                                                                        __builder10.AddComponentParameter(211, "Icon", "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><g><path d=\"M12,7.57l4.42,4.42L12,16.41l-4.42-4.42L12,7.57z M12,19.19l-7.2-7.2l7.2-7.2l6,6V7.16l-4.58-4.58 c-0.78-0.78-2.05-0.78-2.83,0l-8.01,8c-0.78,0.78-0.78,2.05,0,2.83l8.01,8c0.78,0.78,2.05,0.78,2.83,0L18,16.82v-3.63L12,19.19z M20,20h2v2h-2V20z M22,10h-2v8h2V10\"/></g></g>");
                                                                        __builder10.AddComponentParameter(212, "Color", global::MudBlazor.Color.Error);
                                                                        // Clicking the placeholder writes the fixed error
                                                                        // text into the usage field.
                                                                        __builder10.AddComponentParameter(213, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SetUsage("Ошибка!")));
                                                                        __builder10.CloseComponent();
                                                                    }
                                                                    ));
                                                                    __builder9.CloseComponent();
                                                                }
                                                            }
                                                        }
                                                        ));
                                                        __builder8.CloseComponent();
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Red text with the exception message, added after
                                                    // any blocks already built.
                                                    __builder8.OpenComponent<global::MudBlazor.MudText>(214);
                                                    __builder8.AddComponentParameter(215, "Color", global::MudBlazor.Color.Error);
                                                    __builder8.AddAttribute(216, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                        __builder9.AddContent(217, ex.Message);
                                                    }
                                                    ));
                                                    __builder8.CloseComponent();
                                                }
                                            }
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }

        /// <summary>
        /// Fills FontIcons from PanelIndex and searchName. Tabs 0 and 1 take the first set, and
        /// every other index takes the web-icons set. An empty or null searchName reuses the full
        /// list object itself; otherwise a new list keeps the entries whose ico contains the text,
        /// ignoring case. For example, the filter "HOME" keeps "i-home-2". Every ico built by the
        /// parser is non-null, so Contains is always called on a string.
        /// </summary>
        private void GetFontIcons()
        {
            if (PanelIndex <= 1)
            {
                // No filter, so FontIcons becomes a reference to the full list, which is already
                // sorted.
                if (string.IsNullOrEmpty(searchName))
                    FontIcons = WelletecGARVANEXIcons;
                else
                    FontIcons = WelletecGARVANEXIcons.Where(ico => ico.ico.Contains(searchName, StringComparison.InvariantCultureIgnoreCase)).ToList();
            }
            else
            {
                // Same logic applied to the web-icons list. The filtered result keeps the sorted
                // order because Where preserves order.
                if (string.IsNullOrEmpty(searchName))
                    FontIcons = WebIcons;
                else
                    FontIcons = WebIcons.Where(ico => ico.ico.Contains(searchName, StringComparison.InvariantCultureIgnoreCase)).ToList();
            }
        }
        /// <summary>
        /// Parses a stylesheet into icon entries sorted by ico. When the file is missing it shows a
        /// snackbar message and returns an empty list, so the matching tabs render nothing and no
        /// exception is thrown.
        /// </summary>
        private List<FontIcoSymbol> GetFontIcons(string path, bool outputConsole = false)
        {
            List<FontIcoSymbol> icons = new List<FontIcoSymbol>();
            if (!System.IO.File.Exists(path))
            {
                // The message includes the full path that was checked, so the missing location is
                // visible in the UI.
                Snackbar.Add("Файл не найден: " + path, Severity.Normal);

                return icons;
            }
            // Removes newlines, carriage returns and every space, so each rule reads like
            // .i-home-2:before{content:"\e001"}. This lets the patterns below match without any
            // whitespace handling, but it also removes spaces inside the content values.
            string fileContent = System.IO.File.ReadAllText(path).Replace("\n", "").Replace("\r", "").Replace(" ", "");
            // Five passes handle class names with one to five word parts after "i-". \w does not
            // match a hyphen, so pass k matches only names with exactly k hyphens after the
            // prefix: "i-home" in pass 0 and "i-home-2" in pass 1. Names with more parts are not
            // captured. A selector counts only when "{" follows ":before" directly, so in a
            // grouped list only the last selector before the brace is found.
            for (int k = 0; k < 5; k++)
            {
                string regex = "\\.i-(\\w*):before\\{content:.*?\\}";
                if (k == 1)
                    regex = "\\.i-(\\w*)-(\\w*):before\\{content:.*?\\}";
                if (k == 2)
                    regex = "\\.i-(\\w*)-(\\w*)-(\\w*):before\\{content:.*?\\}";
                if (k == 3)
                    regex = "\\.i-(\\w*)-(\\w*)-(\\w*)-(\\w*):before\\{content:.*?\\}";
                if (k == 4)
                    regex = "\\.i-(\\w*)-(\\w*)-(\\w*)-(\\w*)-(\\w*):before\\{content:.*?\\}";

                // The pattern ends with a lazy .*? before "}", so each match stops at the first
                // closing brace and never runs into the next rule.
                Regex r = new Regex(regex, RegexOptions.Singleline);
                MatchCollection matches = r.Matches(fileContent);
                if (matches.Count > 0)
                {
                    foreach (Match match in matches)
                    {
                        // The match text begins with the dot of the selector and ends with the
                        // rule's closing brace.
                        string matched = match.ToString();
                        int i1 = matched.IndexOf(":");
                        // Takes the text between the leading dot and the first colon. For example,
                        // .i-home-2:before{...} gives ico "i-home-2", the class name without its
                        // dot.
                        string ico = matched.Substring(1, i1 - 1);
                        // Finds "content:" after the opening brace and moves past it, so i1 points
                        // at the start of the value.
                        i1 = matched.IndexOf("content:", matched.IndexOf("{") + 1) + ("content:".Length);
                        // Takes the value up to the closing brace and then trims ;, ', " and \
                        // from both ends, in that order. For example, "\e001"; loses the ; and
                        // then the quotes to give \e001, and finally the backslash to give e001.
                        string code = matched.Substring(i1, matched.IndexOf("}", i1) - i1).Trim(';').Trim('\'').Trim('"').Trim('\\');
                        // Every match is added, with no check for duplicates, so a selector that
                        // appears twice in the file yields two entries.
                        icons.Add(new FontIcoSymbol(ico, code));
                    }
                }
            }
            // Results from all passes are merged and sorted by ico with the default string
            // comparer, which follows the current culture. This sorted order is what every tab
            // displays.
            return icons.OrderBy(p => p.ico).ToList();
        }
        private FontIcoSymbol? GetIcon(List<FontIcoSymbol> icons, int i)
        {
            if (icons != null && icons.Count > 0)
            {
                if (i < icons.Count)
                    return icons[i];
            }
            return null;
        }

        /// <summary>
        /// One parsed icon: ico holds the CSS class name without its dot, and code holds the
        /// trimmed content value shown in tooltips. Both default to empty strings.
        /// </summary>
        public class FontIcoSymbol
        {
            public string ico { get; set; } = "";
            public string code { get; set; } = "";
            public FontIcoSymbol(string ico, string code)
            {
                this.ico = ico;
                this.code = code;
            }
        }
        /// <summary>
        /// Loads both icon sets once when the component initializes, then selects the visible list.
        /// GetFontIcons has to come after both assignments, because with an empty filter FontIcons
        /// keeps a reference to the list object. Calling it earlier would leave FontIcons pointing
        /// at the empty list from the field initializer.
        /// </summary>
        protected override void OnInitialized()
        {
            // The first set is read from css/asconcsc-regular under the web root path provided by
            // CommonData.
            string path = Path.Combine(CommonData.WebRootPath, "css", "asconcsc-regular", "asconcsc-regular-bootstrap.min.css");
            WelletecGARVANEXIcons = GetFontIcons(path, true);

            // The web-icons set is read from css/web-icons under the same root and goes to
            // WebIcons.
            path = Path.Combine(CommonData.WebRootPath, "css", "web-icons", "garvanex-web-icons-bootstrap.css");
            WebIcons = GetFontIcons(path);
            // PanelIndex is 0 and searchName is empty at this point, so FontIcons becomes the full
            // first set and tab 0 shows it on first render.
            GetFontIcons();
            Refresh("");
        }
    }
}

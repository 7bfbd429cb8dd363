/*
 * Draws a dashboard card with a donut chart that splits hosts into the two states named in labels,
 * one clickable row per state with its count, and a licences row that shows either a count or an
 * icon. Counts are read from workSpace.HostDiagram.data on every render. Refresh is called
 * whenever HostDiagram raises OnDataUpdate or the session area raises OUHaveBeenReadNotify;
 * OnInitialized subscribes to both and Dispose unsubscribes. A click anywhere on the card opens
 * the general computers page, a click on a row opens a filtered computers page or the licence
 * settings, and the noLinkedClick flag stops the card's own link from acting on a click that a row
 * has already handled.
 */
using MudBlazor;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System;
using Microsoft.Extensions.Options;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Color = MudBlazor.Color;
using Grpc.Core;

namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// session, workSpace, Snackbar and Refresh are used here without being declared, so they come
    /// from ComponentPlus. Dispose overrides the base version and keeps calling it, so cleanup done
    /// by the base class still runs.
    /// </summary>
    public class HostsCommonInfo : ComponentPlus, IDisposable
    {
        /// <summary>
        /// Slice index of the donut chart, passed back in as SelectedIndex on every render and
        /// overwritten by SelectedIndexChanged. Its start value of -1 is not a valid position in
        /// the two-element data array.
        /// </summary>
        private int Index = -1;
        private int dataSize = 2;
        /// <summary>
        /// Order matters: labels[0] names data[0] and labels[1] names data[1], both in the chart
        /// legend and in the two status rows. The rows read these entries by index, so the array
        /// needs at least two entries.
        /// </summary>
        public string[] labels = new string[] { "В сети", "Не в сети" };
        /// <summary>
        /// Palette colours are applied to chart segments in order, so the first colour goes with
        /// the labels[0] segment and the second with the labels[1] segment; reordering labels
        /// without reordering this array swaps the colours.
        /// </summary>
        public ChartOptions options = new ChartOptions() { ChartPalette = new string[] { "#1de9b6", "#b0c0ba" }, ShowToolTips = true, ShowLabels = true };
        /// <summary>
        /// Cleared to false when the session area reports that OU data has been read.
        /// </summary>
        private bool ADLoad { get; set; } = false;
        /// <summary>
        /// The framework fills this injected property before OnInitialized runs, so the null start
        /// value is never what the navigation methods see.
        /// </summary>
        [Inject] private NavigationManager navigation { get; set; } = null;
        /// <summary>
        /// One-shot flag shared by OpenComputers, OpenLicenses and NoLinkedClick. A row handler
        /// sets it after acting, and the next call to either handler only clears it instead of
        /// navigating. This swallows the second call that the enclosing card link makes for the
        /// same click.
        /// </summary>
        public bool noLinkedClick { get; set; } = false;
        private bool dense = false;
        private bool striped = false;
        private bool bordered = false;
        /// <summary>
        /// Builds the card as nested MudBlazor components, each opened, given parameters and a
        /// ChildContent fragment, then closed in matching order. The integer first argument of
        /// every builder call identifies that node's position for the renderer's diffing, so each
        /// number must stay unique within this method and must not change between renders. A new
        /// node needs fresh numbers, not reused ones. Open and Close calls must stay balanced, or
        /// the tree is malformed.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The hover style for the status class is emitted even when session.area is null, so
            // it is on the page before the card exists; the three row papers below use this class.
            __builder.AddMarkupContent(0, "<style>\r\n\t.status:hover {\r\n\t\tbox-shadow: inset 0.063rem 1px 8px 0.063rem #3772ff26;\r\n\t}\r\n</style>");
            // Without a session area nothing but the style block is rendered. OnInitialized and
            // Dispose use the same condition to decide whether to handle the area's event.
            if (session?.area != null)
            {
                __builder.OpenComponent<global::MudBlazor.MudItem>(1);
                // Grid span out of 12 columns: the card fills the full width on xs and sm screens
                // and takes 5 of 12 columns on lg and xl.
                __builder.AddComponentParameter(2, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                __builder.AddComponentParameter(3, "sm", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                __builder.AddComponentParameter(4, "lg", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(5));
                __builder.AddComponentParameter(5, "xl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(5));
                __builder.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                    __builder2.OpenComponent<global::MudBlazor.MudLink>(7);
                    // The whole card is wrapped in this link, so a click anywhere inside it, rows
                    // included, reaches this handler. OpenComputers gets no argument here
                    // (liveOnly is null) and goes to the general computers path unless a row has
                    // already set noLinkedClick for this click.
                    __builder2.AddComponentParameter(8, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (global::System.Action)(() => OpenComputers()))));
                    // Removes the link underline that would otherwise show under every text
                    // element inside the card.
                    __builder2.AddComponentParameter(9, "Style", (object)"text-decoration: none;");
                    __builder2.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                        __builder3.OpenComponent<global::MudBlazor.MudItem>(11);
                        __builder3.AddComponentParameter(12, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                        __builder3.AddAttribute(13, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                            __builder4.OpenComponent<global::MudBlazor.MudPaper>(14);
                            __builder4.AddComponentParameter(15, "Style", (object)"border-radius: 2.813rem;min-height:23.875rem;");
                            __builder4.AddComponentParameter(16, "Class", (object)"d-flex flex-wrap");
                            // High elevation gives the card a strong shadow; the inner row papers
                            // use elevation 0 and rely on the background colour and the hover
                            // shadow instead.
                            __builder4.AddComponentParameter(17, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(25));
                            __builder4.AddAttribute(18, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                                __builder5.OpenComponent<global::MudBlazor.MudItem>(19);
                                __builder5.AddComponentParameter(20, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                                __builder5.AddComponentParameter(21, "Class", (object)"px-10 pt-8");
                                __builder5.AddAttribute(22, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) => {
                                    __builder6.OpenComponent<global::MudBlazor.MudText>(23);
                                    __builder6.AddComponentParameter(24, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h6));
                                    __builder6.AddComponentParameter(25, "Style", (object)"text-transform:uppercase;");
                                    __builder6.AddAttribute(26, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder7) => {
                                        // Static heading text, written as markup and not taken
                                        // from any field.
                                        __builder7.AddMarkupContent(27, "Компьютеры и группы");
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                ));
                                __builder5.CloseComponent();
                                __builder5.AddMarkupContent(28, "\r\n\r\n\t\t\t\t\t");
                                __builder5.OpenComponent<global::MudBlazor.MudItem>(29);
                                __builder5.AddComponentParameter(30, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                                // Holds the chart column and the row column side by side, spread
                                // apart; the row gap keeps them apart once flex-wrap places them
                                // on separate lines on narrow screens.
                                __builder5.AddComponentParameter(31, "Class", (object)"align-center justify-content-around d-flex flex-wrap ml-8 mr-8 mb-14");
                                __builder5.AddComponentParameter(32, "Style", (object)"row-gap:20px;");
                                __builder5.AddAttribute(33, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) => {
                                    __builder6.OpenComponent<global::MudBlazor.MudItem>(34);
                                    __builder6.AddComponentParameter(35, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                                    // The chart and the rows each span 5 of 12 columns from sm
                                    // upward and the full width on xs, where they stack.
                                    __builder6.AddComponentParameter(36, "sm", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(5));
                                    __builder6.AddComponentParameter(37, "Class", (object)"d-flex align-center justify-center mud-width-full pe-0");
                                    __builder6.AddAttribute(38, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder7) => {
                                        __builder7.OpenComponent<global::MudBlazor.MudStack>(39);
                                        __builder7.AddComponentParameter(40, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                                        __builder7.AddAttribute(41, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder8) => {
                                            __builder8.OpenComponent<global::MudBlazor.MudChart>(42);
                                            // Donut type, so that the CustomGraphics text below
                                            // sits in the empty centre of the ring.
                                            __builder8.AddComponentParameter(43, "ChartType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.ChartType>(global::MudBlazor.ChartType.Donut));
                                            __builder8.AddComponentParameter(44, "Width", (object)"200px");
                                            __builder8.AddComponentParameter(45, "Height", (object)"200px");
                                            // Binds the selected slice one way: the value passed
                                            // in is Index, and changes come back only through
                                            // SelectedIndexChanged below.
                                            __builder8.AddComponentParameter(46, "SelectedIndex", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Index));
                                            // Stores the slice the user picked in Index, so the
                                            // next render passes it back as SelectedIndex, then
                                            // calls Refresh with an empty string argument.
                                            __builder8.AddComponentParameter(47, "SelectedIndexChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<int>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, (global::System.Action<int>)((int e) => {
                                                Index = e;
                                                Refresh("");
                                            }))));
                                            __builder8.AddComponentParameter(48, "ChartOptions", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.ChartOptions>(options));
                                            // The same array the status rows and the centre total
                                            // read from. It needs at least two elements, or the
                                            // reads of data[0] and data[1] below throw at render
                                            // time.
                                            __builder8.AddComponentParameter(49, "InputData", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double[]>(workSpace.HostDiagram.data));
                                            __builder8.AddComponentParameter(50, "InputLabels", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string[]>(labels));
                                            // SVG text drawn over the chart. Its x and y are
                                            // percentages of the chart area, so it stays centred
                                            // at any Width or Height.
                                            __builder8.AddAttribute(51, "CustomGraphics", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder9) => {
                                                // Fixed caption above the total. It is plain markup,
                                                // so changing it needs no rebuild of data.
                                                __builder9.AddMarkupContent(52, "<text class=\"donut-inner-text\" x=\"50%\" y=\"40%\" dominant-baseline=\"middle\" text-anchor=\"middle\" fill=\"black\" font-family=\"Helvetica\" font-size=\"1.5rem\">Всего</text>\r\n\t\t\t\t\t\t\t\t\t\t");
                                                __builder9.OpenElement(53, "text");
                                                __builder9.AddAttribute(54, "class", "donut-inner-text");
                                                __builder9.AddAttribute(55, "x", "50%");
                                                // Placed at 55% height, below the caption at 40%, so
                                                // the two lines of text do not overlap.
                                                __builder9.AddAttribute(56, "y", "55%");
                                                __builder9.AddAttribute(57, "dominant-baseline", "middle");
                                                __builder9.AddAttribute(58, "text-anchor", "middle");
                                                __builder9.AddAttribute(59, "fill", "black");
                                                __builder9.AddAttribute(60, "font-family", "Helvetica");
                                                __builder9.AddAttribute(61, "font-size", "2.5rem");
                                                // Centre total is the sum of the two segments. For
                                                // example, data {12, 3} shows 15 here, with 12 and 3
                                                // in the two rows. The values are doubles, so a
                                                // fractional value would show with its decimals.
                                                __builder9.AddContent(62, workSpace.HostDiagram.data[0] + workSpace.HostDiagram.data[1]);
                                                __builder9.CloseElement();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(63, "\r\n\t\t\t\t\t\t");
                                    __builder6.OpenComponent<global::MudBlazor.MudItem>(64);
                                    __builder6.AddComponentParameter(65, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                                    __builder6.AddComponentParameter(66, "sm", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(5));
                                    __builder6.AddAttribute(67, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder7) => {
                                        __builder7.OpenComponent<global::MudBlazor.MudStack>(68);
                                        __builder7.AddComponentParameter(69, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                                        __builder7.AddComponentParameter(70, "Class", (object)"align-self-center mud-width-full");
                                        __builder7.AddAttribute(71, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder8) => {
                                            __builder8.OpenComponent<global::MudBlazor.MudTooltip>(72);
                                            // Tooltip around the first status row; the tooltip
                                            // itself does not handle clicks, the paper inside it
                                            // does.
                                            __builder8.AddComponentParameter(73, "Text", (object)"Показать ПК в сети");
                                            __builder8.AddAttribute(74, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder9) => {
                                                __builder9.OpenComponent<global::MudBlazor.MudPaper>(75);
                                                __builder9.AddComponentParameter(76, "Width", (object)"100%");
                                                __builder9.AddComponentParameter(77, "Height", (object)"3.313rem");
                                                __builder9.AddComponentParameter(78, "Class", (object)"status align-self-center d-flex");
                                                // First row: OpenComputers(true) goes to the live
                                                // path and sets noLinkedClick. When the click then
                                                // bubbles up to the card link, that second
                                                // OpenComputers call only clears the flag, so the
                                                // row's target page is the one that stays.
                                                __builder9.AddComponentParameter(79, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (global::System.Action)(() => OpenComputers(true))));
                                                // Light background and rounded corners set the row
                                                // apart from the card; the status class adds the
                                                // inset shadow on hover.
                                                __builder9.AddComponentParameter(80, "Style", (object)"background-color:#F3F4F5;border-radius:0.938rem;");
                                                __builder9.AddComponentParameter(81, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                                                __builder9.AddAttribute(82, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder10) => {
                                                    __builder10.OpenComponent<global::MudBlazor.MudStack>(83);
                                                    __builder10.AddComponentParameter(84, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                                    __builder10.AddComponentParameter(85, "Class", (object)"px-5 align-center justify-content-between");
                                                    __builder10.AddComponentParameter(86, "Style", (object)"width:100%;");
                                                    __builder10.AddAttribute(87, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder11) => {
                                                        __builder11.OpenComponent<global::MudBlazor.MudItem>(88);
                                                        // Label takes 10 of 12 columns of the row and the
                                                        // count takes the remaining 2, which keeps the
                                                        // counts lined up at the right edge.
                                                        __builder11.AddComponentParameter(89, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(10));
                                                        __builder11.AddComponentParameter(90, "Class", (object)"align-self-center");
                                                        __builder11.AddAttribute(91, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder12) => {
                                                            __builder12.OpenComponent<global::MudBlazor.MudText>(92);
                                                            __builder12.AddComponentParameter(93, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.subtitle2));
                                                            __builder12.AddComponentParameter(94, "Class", (object)"d-flex align-center");
                                                            __builder12.AddAttribute(95, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder13) => {
                                                                __builder13.OpenComponent<global::MudBlazor.MudIcon>(96);
                                                                __builder13.AddComponentParameter(97, "Icon", (object)"i-m i-monitor");
                                                                __builder13.AddComponentParameter(98, "Class", (object)"mr-3");
                                                                __builder13.AddComponentParameter(99, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Small));
                                                                // Only the first row's icon uses the Info colour;
                                                                // the other two rows use Default, so this colour
                                                                // marks the first state.
                                                                __builder13.AddComponentParameter(100, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Info));
                                                                __builder13.CloseComponent();
                                                                __builder13.AddContent(101, " ");
                                                                // Text comes from labels[0], so the row and the
                                                                // chart legend always use the same wording.
                                                                __builder13.AddContent(102, labels[0]);
                                                            }
                                                            ));
                                                            __builder12.CloseComponent();
                                                        }
                                                        ));
                                                        __builder11.CloseComponent();
                                                        __builder11.AddMarkupContent(103, "\r\n\t\t\t\t\t\t\t\t\t\t\t");
                                                        __builder11.OpenComponent<global::MudBlazor.MudItem>(104);
                                                        __builder11.AddComponentParameter(105, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                                                        __builder11.AddComponentParameter(106, "Class", (object)"align-self-center");
                                                        __builder11.AddComponentParameter(107, "Style", (object)"text-align:center;font-size:0.875rem;");
                                                        __builder11.AddAttribute(108, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder12) => {
                                                            // Count for the first state, data[0], shown without
                                                            // formatting; it matches the first chart segment.
                                                            __builder12.AddContent(109, workSpace.HostDiagram.data[0]);
                                                        }
                                                        ));
                                                        __builder11.CloseComponent();
                                                    }
                                                    ));
                                                    __builder10.CloseComponent();
                                                }
                                                ));
                                                __builder9.CloseComponent();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                            __builder8.AddMarkupContent(110, "\r\n\t\t\t\t\t\t\t\t");
                                            __builder8.OpenComponent<global::MudBlazor.MudTooltip>(111);
                                            // Tooltip for the second status row, built the same
                                            // way as the first row.
                                            __builder8.AddComponentParameter(112, "Text", (object)"Показать ПК не в сети");
                                            __builder8.AddAttribute(113, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder9) => {
                                                __builder9.OpenComponent<global::MudBlazor.MudPaper>(114);
                                                __builder9.AddComponentParameter(115, "Width", (object)"100%");
                                                __builder9.AddComponentParameter(116, "Height", (object)"3.313rem");
                                                __builder9.AddComponentParameter(117, "Class", (object)"status align-self-center d-flex");
                                                // Second row: OpenComputers(false) goes to the
                                                // silence path and sets noLinkedClick the same way,
                                                // so the card link's call that follows does not move
                                                // the page elsewhere.
                                                __builder9.AddComponentParameter(118, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (global::System.Action)(() => OpenComputers(false))));
                                                __builder9.AddComponentParameter(119, "Style", (object)"background-color:#F3F4F5;border-radius:0.938rem;");
                                                __builder9.AddComponentParameter(120, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                                                __builder9.AddAttribute(121, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder10) => {
                                                    __builder10.OpenComponent<global::MudBlazor.MudStack>(122);
                                                    __builder10.AddComponentParameter(123, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                                    __builder10.AddComponentParameter(124, "Class", (object)"px-5 align-center justify-content-between");
                                                    __builder10.AddComponentParameter(125, "Style", (object)"width:100%;");
                                                    __builder10.AddAttribute(126, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder11) => {
                                                        __builder11.OpenComponent<global::MudBlazor.MudItem>(127);
                                                        __builder11.AddComponentParameter(128, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(10));
                                                        __builder11.AddComponentParameter(129, "Class", (object)"align-self-center");
                                                        __builder11.AddAttribute(130, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder12) => {
                                                            __builder12.OpenComponent<global::MudBlazor.MudText>(131);
                                                            __builder12.AddComponentParameter(132, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.subtitle2));
                                                            __builder12.AddComponentParameter(133, "Class", (object)"d-flex align-center");
                                                            __builder12.AddAttribute(134, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder13) => {
                                                                __builder13.OpenComponent<global::MudBlazor.MudIcon>(135);
                                                                __builder13.AddComponentParameter(136, "Icon", (object)"i-m i-monitor");
                                                                __builder13.AddComponentParameter(137, "Class", (object)"mr-3");
                                                                __builder13.AddComponentParameter(138, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Small));
                                                                __builder13.AddComponentParameter(139, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Default));
                                                                __builder13.CloseComponent();
                                                                __builder13.AddContent(140, " ");
                                                                // labels[1] pairs with data[1] and the second
                                                                // palette colour.
                                                                __builder13.AddContent(141, labels[1]);
                                                            }
                                                            ));
                                                            __builder12.CloseComponent();
                                                        }
                                                        ));
                                                        __builder11.CloseComponent();
                                                        __builder11.AddMarkupContent(142, "\r\n\t\t\t\t\t\t\t\t\t\t\t");
                                                        __builder11.OpenComponent<global::MudBlazor.MudItem>(143);
                                                        __builder11.AddComponentParameter(144, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                                                        __builder11.AddComponentParameter(145, "Class", (object)"align-self-center");
                                                        __builder11.AddComponentParameter(146, "Style", (object)"text-align:center;font-size:0.875rem;");
                                                        __builder11.AddAttribute(147, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder12) => {
                                                            // Count for the second state, data[1]; together with
                                                            // data[0] it gives the centre total.
                                                            __builder12.AddContent(148, workSpace.HostDiagram.data[1]);
                                                        }
                                                        ));
                                                        __builder11.CloseComponent();
                                                    }
                                                    ));
                                                    __builder10.CloseComponent();
                                                }
                                                ));
                                                __builder9.CloseComponent();
                                            }
                                            ));
                                            __builder8.CloseComponent();
                                            __builder8.AddMarkupContent(149, "\r\n\t\t\t\t\t\t\t\t");
                                            __builder8.OpenComponent<global::MudBlazor.MudTooltip>(150);
                                            // Third row opens licence settings, not a computers
                                            // page; its tooltip describes that setting.
                                            __builder8.AddComponentParameter(151, "Text", (object)"Настройка подключения к серверу лицензий");
                                            __builder8.AddAttribute(152, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder9) => {
                                                __builder9.OpenComponent<global::MudBlazor.MudPaper>(153);
                                                __builder9.AddComponentParameter(154, "Width", (object)"100%");
                                                __builder9.AddComponentParameter(155, "Height", (object)"3.313rem");
                                                __builder9.AddComponentParameter(156, "Class", (object)"status align-self-center d-flex");
                                                // OpenLicenses sets noLinkedClick before checking
                                                // the user's rights, so the card link does not open
                                                // the computers page either when the user is
                                                // refused.
                                                __builder9.AddComponentParameter(157, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (global::System.Action)(() => OpenLicenses())));
                                                __builder9.AddComponentParameter(158, "Style", (object)"background-color:#F3F4F5;border-radius:0.938rem;");
                                                __builder9.AddComponentParameter(159, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                                                __builder9.AddAttribute(160, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder10) => {
                                                    __builder10.OpenComponent<global::MudBlazor.MudStack>(161);
                                                    __builder10.AddComponentParameter(162, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                                    __builder10.AddComponentParameter(163, "Class", (object)"px-5 align-center justify-content-between");
                                                    __builder10.AddComponentParameter(164, "Style", (object)"width:100%;");
                                                    __builder10.AddAttribute(165, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder11) => {
                                                        __builder11.OpenComponent<global::MudBlazor.MudItem>(166);
                                                        __builder11.AddComponentParameter(167, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(10));
                                                        __builder11.AddComponentParameter(168, "Class", (object)"align-self-center");
                                                        __builder11.AddAttribute(169, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder12) => {
                                                            __builder12.OpenComponent<global::MudBlazor.MudText>(170);
                                                            __builder12.AddComponentParameter(171, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.subtitle2));
                                                            __builder12.AddComponentParameter(172, "Class", (object)"d-flex align-center");
                                                            __builder12.AddAttribute(173, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder13) => {
                                                                __builder13.OpenComponent<global::MudBlazor.MudIcon>(174);
                                                                // Different icon from the two status rows, marking
                                                                // this row as separate from the host counts.
                                                                __builder13.AddComponentParameter(175, "Icon", (object)"i-m i-archive-book");
                                                                __builder13.AddComponentParameter(176, "Class", (object)"mr-3");
                                                                __builder13.AddComponentParameter(177, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Small));
                                                                __builder13.AddComponentParameter(178, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Default));
                                                                __builder13.CloseComponent();
                                                                // Static label text with surrounding whitespace kept
                                                                // from the markup; whitespace inside an inline text
                                                                // node collapses in the browser.
                                                                __builder13.AddMarkupContent(179, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\tЛицензии\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
                                                            }
                                                            ));
                                                            __builder12.CloseComponent();
                                                        }
                                                        ));
                                                        __builder11.CloseComponent();
                                                        // Unlimited decides what goes in the count cell: an
                                                        // icon when true, the LicensesCount value when
                                                        // false. The flag is read on each render, so a
                                                        // change shows after the next Refresh.
                                                        if (workSpace.LicenseGARVANEXManager.Unlimited)
                                                        {
                                                            __builder11.OpenComponent<global::MudBlazor.MudItem>(180);
                                                            __builder11.AddComponentParameter(181, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                                                            __builder11.AddComponentParameter(182, "Class", (object)"align-self-center");
                                                            __builder11.AddComponentParameter(183, "Style", (object)"text-align:center;font-size:0.875rem;");
                                                            __builder11.AddAttribute(184, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder12) => {
                                                                __builder12.OpenComponent<global::MudBlazor.MudIcon>(185);
                                                                __builder12.AddComponentParameter(186, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Default));
                                                                // Icon is given as raw SVG path markup, not an icon
                                                                // class name like the other icons here, and MudIcon
                                                                // draws it inside its svg element.
                                                                __builder12.AddComponentParameter(187, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M20.22 6.86c-2-.6-4.06-.04-5.39 1.29L12 10.66 10.48 12h.01L7.8 14.39c-.81.81-1.95 1.15-3.12.92-1.25-.25-2.28-1.25-2.57-2.49-.52-2.23 1.16-4.2 3.29-4.2.91 0 1.76.35 2.44 1.03l.47.41c.38.34.95.34 1.33 0 .45-.4.45-1.1 0-1.5l-.42-.36C8.2 7.18 6.84 6.62 5.4 6.62 2.42 6.62 0 9.04 0 12s2.42 5.38 5.4 5.38c1.44 0 2.8-.56 3.77-1.53l2.83-2.5.01.01L13.52 12h-.01l2.69-2.39c.81-.81 1.95-1.15 3.12-.92 1.25.25 2.28 1.25 2.57 2.49.52 2.23-1.16 4.2-3.29 4.2-.9 0-1.76-.35-2.44-1.03l-.48-.42c-.38-.34-.95-.34-1.33 0-.45.4-.45 1.1 0 1.5l.42.37c1.02 1.01 2.37 1.57 3.82 1.57 3.27 0 5.86-2.9 5.33-6.25-.3-1.99-1.77-3.69-3.7-4.26z\"/>"));
                                                                __builder12.AddComponentParameter(188, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Small));
                                                                __builder12.CloseComponent();
                                                            }
                                                            ));
                                                            __builder11.CloseComponent();
                                                        }
                                                        else
                                                        {
                                                            // Count cell used when licensing is not unlimited;
                                                            // same size and alignment as the count cells of the
                                                            // two status rows.
                                                            __builder11.OpenComponent<global::MudBlazor.MudItem>(189);
                                                            __builder11.AddComponentParameter(190, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                                                            __builder11.AddComponentParameter(191, "Class", (object)"align-self-center");
                                                            __builder11.AddComponentParameter(192, "Style", (object)"text-align:center;font-size:0.875rem;");
                                                            __builder11.AddAttribute(193, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder12) => {
                                                                // Shown as is. The value comes from
                                                                // LicenseGARVANEXManager and is not formatted here.
                                                                __builder12.AddContent(194, workSpace.LicenseGARVANEXManager.LicensesCount);
                                                            }
                                                            ));
                                                            __builder11.CloseComponent();
                                                        }
                                                    }
                                                    ));
                                                    __builder10.CloseComponent();
                                                }
                                                ));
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
        }

    /// <summary>
    /// Calls Refresh, then goes to a fixed path. Unlike OpenComputers and OpenLicenses, it checks
    /// neither workSpace.Disconnected nor the noLinkedClick flag.
    /// </summary>
    private void OpenFontIcons()
    {
        Refresh();
        navigation.NavigateTo("/console/asconcsc");
    }

    /// <summary>
    /// Subscribes to the data events before base initialisation runs. The area subscription is made
    /// only if session.area already exists at this point; an area assigned later gets no handler
    /// from this component.
    /// </summary>
    protected override void OnInitialized()
    {
        // Subscribed without a condition. Dispose removes the same handler without a condition, so
        // the workspace keeps no reference to a disposed component.
        workSpace.HostDiagram.OnDataUpdate += Update;
        if (session?.area != null)
        {
            // Clears ADLoad and calls Refresh when the area reports that OU data has been read.
            session.area.OUHaveBeenReadNotify += OUHaveBeenRead;
        }
        // Base initialisation runs after the subscriptions, so any event raised while it runs
        // already reaches the handlers.
        base.OnInitialized();
    }

    /// <summary>
    /// Runs base cleanup first, then removes both handlers. Each handler is removed under the same
    /// condition it was added under, so each subscription is undone.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        // Without this removal HostDiagram would keep calling Update on a component that has left
        // the page.
        workSpace.HostDiagram.OnDataUpdate -= Update;
        if (session?.area != null)
        {
            // session.area is checked again here because it may be null at disposal time.
            session.area.OUHaveBeenReadNotify -= OUHaveBeenRead;
        }
    }

    /// <summary>
    /// OnDataUpdate handler: calls Refresh so the chart, the centre total and both counts read the
    /// new values of HostDiagram.data.
    /// </summary>
    private void Update(object sender, EventArgs eArgs)
    {
        Refresh();
    }

    /// <summary>
    /// ADLoad is cleared before Refresh, so the render that follows sees false.
    /// </summary>
    private void OUHaveBeenRead(object sender, EventArgs eArgs)
    {
        ADLoad = false;
        Refresh();
    }

    private void UpdateLinuxProductCodes()
    {

    }

    /// <summary>
    /// Sets the one-shot flag described at the field. It is called only after a row has chosen
    /// where to go, so the card link's later call for the same click clears the flag and does
    /// nothing else.
    /// </summary>
    private void NoLinkedClick()
    {
        noLinkedClick = true;
    }

    /// <summary>
    /// Shared by the card link (liveOnly null) and the two status rows (true or false). A set flag
    /// means this is the card link's call for a click a row already handled, so the call only
    /// clears the flag. Otherwise, with the workspace connected, it picks a path: true gives the
    /// live path, false the silence path, and null the general path. Only row calls (non-null) set
    /// the flag, so a click directly on the card sets nothing and later clicks behave normally.
    /// </summary>
    private void OpenComputers(bool? liveOnly = null)
    {
        // Refresh runs on every call, including the one that only clears the flag and the one
        // skipped because the workspace is disconnected.
        Refresh();
        // If the flag is still set from an earlier click when any handler runs, that click is used
        // only to clear it and leads nowhere.
        if (noLinkedClick)
        {
            noLinkedClick = false;
        }
        else
        {
            // While disconnected nothing navigates and the flag stays clear, so the card link's
            // following call also finds the workspace disconnected and does nothing.
            if (!workSpace.Disconnected)
            {
                var homePath = "/console/computers";
                // The comparison against true and false matches a bool? exactly: null falls to the
                // general path, true to live, false to silence.
                if (liveOnly == true)
                    homePath = "/console/computers/live";
                else if (liveOnly == false)
                    homePath = "/console/computers/silence";
                // The flag is set only for row clicks, because only they are followed by a second
                // call from the enclosing link. Setting it for the card link's own call would
                // swallow the next unrelated click.
                if (liveOnly != null)
                {
                    NoLinkedClick();
                }
                // Navigation comes after the flag is set, so the flag is ready when the card
                // link's call arrives for the same click.
                navigation.NavigateTo(homePath);
            }
        }
    }

    /// <summary>
    /// Handles the licences row with the same flag protocol as OpenComputers: a set flag is only
    /// cleared, and when connected the flag is set and then navigation happens if the user may
    /// change licence settings. Users without that right get a snackbar message and stay on the
    /// page.
    /// </summary>
    private void OpenLicenses()
    {
            // Refresh runs first here too, whichever branch follows.
            Refresh();
            if (noLinkedClick)
            {
                noLinkedClick = false;
            }
            else
            {
                // While disconnected neither the flag nor the rights check is touched, and the
                // card link's following call also does nothing because it checks the same
                // condition.
                if (!workSpace.Disconnected)
                {
                    // The flag is set before the rights check so that both outcomes, navigation
                    // and refusal, keep the card link from opening the computers page for the same
                    // click.
                    NoLinkedClick();
            // Reads session.user without a null check; the Ruler flag decides between the settings
            // page and the snackbar message.
            if (session.user.Ruler)
            {
                navigation.NavigateTo("/console/settings/license");
                        }
            else
            {
                        // Info severity: a user without rights sees a notice, not an error, and
                        // the current page stays as it was.
                        Snackbar.Add("Недостаточно прав для настройки сервера лицензий",Severity.Info);
            }
            }
            }
    }

    private bool ComputersDisabled()
    {
        return false;
    }
    }
}

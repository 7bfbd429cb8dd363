/*
 * Builds the task launcher's step timeline by hand with RenderTreeBuilder calls instead of Razor
 * markup. RenderTaskTimeline is the entry point: it wraps a horizontal MudTimeline in a MudStack
 * and a MudItem, and the timeline's content comes from RenderTimelineItems. A non-composite job
 * gets one fixed item. A composite job gets one RenderStepMenu per step, followed by an optional
 * RenderAddStepButton. Every step menu captures its own step in its click handlers and calls back
 * into other TaskLauncher members such as OnStepClick, DeleteStepAsync and AddStep. All drawing
 * reads the shared job field and the NextStepEnabled and StopTaskEnabled flags at render time.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class TaskLauncher : ComponentPlus, IDisposable
    {
        /// <summary>
        /// Inline SVG inner markup, passed unchanged as the Icon parameter of MudIcon, MudMenuItem
        /// and MudIconButton below.
        /// </summary>
        const string EditIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M3 17.46v3.04c0 .28.22.5.5.5h3.04c.13 0 .26-.05.35-.15L17.81 9.94l-3.75-3.75L3.15 17.1c-.1.1-.15.22-.15.36zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";
        const string DeleteIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM8 9h8v10H8V9zm7.5-5l-1-1h-5l-1 1H5v2h14V4z\"/>";
        const string ConditionsIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M3,6h18v5h2V6c0-1.1-0.9-2-2-2H3C1.9,4,1,4.9,1,6v12c0,1.1,0.9,2,2,2h9v-2H3V6z\"/><polygon points=\"15,12 9,8 9,16\"/><path d=\"M22.71,18.43c0.03-0.29,0.04-0.58,0.01-0.86l1.07-0.85c0.1-0.08,0.12-0.21,0.06-0.32l-1.03-1.79 c-0.06-0.11-0.19-0.15-0.31-0.11L21.23,15c-0.23-0.17-0.48-0.31-0.75-0.42l-0.2-1.36C20.26,13.09,20.16,13,20.03,13h-2.07 c-0.12,0-0.23,0.09-0.25,0.21l-0.2,1.36c-0.26,0.11-0.51,0.26-0.74,0.42l-1.28-0.5c-0.12-0.05-0.25,0-0.31,0.11l-1.03,1.79 c-0.06,0.11-0.04,0.24,0.06,0.32l1.07,0.86c-0.03,0.29-0.04,0.58-0.01,0.86l-1.07,0.85c-0.1,0.08-0.12,0.21-0.06,0.32l1.03,1.79 c0.06,0.11,0.19,0.15,0.31,0.11l1.27-0.5c0.23,0.17,0.48,0.31,0.75,0.42l0.2,1.36c0.02,0.12,0.12,0.21,0.25,0.21h2.07 c0.12,0,0.23-0.09,0.25-0.21l0.2-1.36c0.26-0.11,0.51-0.26,0.74-0.42l1.28,0.5c0.12,0.05,0.25,0,0.31-0.11l1.03-1.79 c0.06-0.11,0.04-0.24-0.06-0.32L22.71,18.43z M19,19.5c-0.83,0-1.5-0.67-1.5-1.5s0.67-1.5,1.5-1.5s1.5,0.67,1.5,1.5 S19.83,19.5,19,19.5z\"/></g></g>";
        const string StopIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 6h12v12H6z\"/>";
        const string InfoIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M19,3H5C3.89,3,3,3.9,3,5v14c0,1.1,0.89,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.11,3,19,3z M19,19H5V7h14V19z M17,12H7v-2 h10V12z M13,16H7v-2h6V16z\"/></g>";
        const string AddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";

        /// <summary>
        /// Renders nothing when job is null. A composite job is drawn even when locked, but a
        /// non-composite job is drawn only while unlocked; for example, Composite=false and
        /// Locked=true skips the whole block.
        /// </summary>
        private void RenderTaskTimeline(RenderTreeBuilder builder)
        {
            if (job != null && (job.Composite || !job.Locked))
            {
                // The integer arguments are Blazor sequence numbers. They are literal constants so
                // the renderer can match frames between renders, and within a fragment they must
                // not be computed or reordered.
                builder.OpenComponent<MudStack>(0);
                builder.AddAttribute(1, "Row", true);
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudItem>(3);
                    stack.AddAttribute(4, "xs", 12);
                    stack.AddAttribute(5, "Class", "justify-content-between");
                    stack.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTimeline>(7);
                        item.AddAttribute(8, "Class", "gap-3");
                        item.AddAttribute(9, "TimelineOrientation", TimelineOrientation.Horizontal);
                        item.AddAttribute(10, "TimelinePosition", TimelinePosition.Start);
                        item.AddAttribute(11, "TimelineAlign", TimelineAlign.Default);
                        // The method group becomes the timeline's child fragment, so
                        // RenderTimelineItems runs whenever MudTimeline renders its content and
                        // reads job's state at that moment, not when this wrapper was built.
                        item.AddAttribute(12, "ChildContent", new RenderFragment(RenderTimelineItems));
                        item.CloseComponent();
                    }));
                    stack.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Reached only through RenderTaskTimeline, which has already checked that job is not null,
        /// so job is dereferenced here without a check.
        /// </summary>
        private void RenderTimelineItems(RenderTreeBuilder builder)
        {
            // A non-composite job shows a single placeholder item: an edit icon dot and the label
            // "1", with no click handler or menu attached.
            if (!job.Composite)
            {
                builder.OpenComponent<MudTimelineItem>(20);
                builder.AddAttribute(21, "Color", Color.Transparent);
                builder.AddAttribute(22, "Variant", Variant.Filled);
                builder.AddAttribute(23, "Elevation", 4);
                builder.AddAttribute(24, "ItemDot", (RenderFragment)(dot =>
                {
                    dot.OpenComponent<MudIcon>(25);
                    dot.AddAttribute(26, "Icon", EditIcon);
                    dot.AddAttribute(27, "Color", Color.Primary);
                    dot.AddAttribute(28, "Size", Size.Small);
                    dot.CloseComponent();
                }));
                builder.AddAttribute(29, "ItemContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(30);
                    content.AddAttribute(31, "Class", "custom-timeline-text");
                    content.AddAttribute(32, "Typo", Typo.subtitle1);
                    content.AddAttribute(33, "ChildContent", (RenderFragment)(text => text.AddContent(34, "1")));
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else if (job.CompositeTask != null)
            {
                // Steps are drawn in enumeration order. Because this is a loop, every menu reuses
                // the same sequence numbers 40 to 121, and without @key Blazor pairs the menus
                // between renders by position.
                foreach (var step in job.CompositeTask.Steps)
                {
                    RenderStepMenu(builder, step);
                }
            }

            // The add button appears only on an unlocked job that is either non-composite or
            // composite with AddEnabled set. For example, an unlocked composite job with
            // AddEnabled false gets no button, and a locked job never gets one.
            if (!job.Locked &&
                ((job.CompositeTask != null && job.CompositeTask.AddEnabled) || !job.Composite))
            {
                RenderAddStepButton(builder);
            }
        }

        /// <summary>
        /// The menu opens on right-click through ActivationEvent. Left clicks on the menu element,
        /// the timeline item, the dot button and the first menu entry all route to OnStepClick for
        /// the step captured by this call's lambdas.
        /// </summary>
        private void RenderStepMenu(RenderTreeBuilder builder, CompositeTaskStep step)
        {
            builder.OpenComponent<MudMenu>(40);
            builder.AddAttribute(41, "AnchorOrigin", Origin.BottomCenter);
            builder.AddAttribute(42, "TransformOrigin", Origin.TopLeft);
            builder.AddAttribute(43, "Ripple", false);
            builder.AddAttribute(44, "ActivationEvent", MouseEvent.RightClick);
            builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnStepClick(step)));
            builder.AddAttribute(46, "ActivatorContent", (RenderFragment)(activator =>
            {
                activator.OpenComponent<MudBadge>(47);
                activator.AddAttribute(48, "Class", "custom-bage");
                // GetCompositeStepBadge returns a tuple of which only Item1, the badge colour, is
                // used. Visibility comes from a separate call, and the badge draws as an
                // overlapping dot rather than text.
                activator.AddAttribute(49, "Color", step.GetCompositeStepBadge().Item1);
                activator.AddAttribute(50, "Visible", step.GetCompositeStepBadgeVisible());
                activator.AddAttribute(51, "Dot", true);
                activator.AddAttribute(52, "Overlap", true);
                activator.AddAttribute(53, "ChildContent", (RenderFragment)(badge =>
                {
                    badge.OpenComponent<MudTimelineItem>(54);
                    badge.AddAttribute(55, "Variant", Variant.Filled);
                    // Only the step that IsCurrentStep accepts is coloured Primary; all other
                    // steps use the default colour.
                    badge.AddAttribute(56, "Color", IsCurrentStep(step) ? Color.Primary : Color.Default);
                    badge.AddAttribute(57, "Size", Size.Small);
                    badge.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnStepClick(step)));
                    badge.AddAttribute(59, "TimelineAlign", TimelineAlign.Start);
                    badge.AddAttribute(60, "ItemDot", (RenderFragment)(dot =>
                    {
                        // Before the composite run has started, the dot shows the step number.
                        // After that, it shows the step's status icon, whose inline style is built
                        // by GetStyle from the fixed size-and-colour prefix and the step's icon
                        // colour.
                        if (job.CompositeStatus.NoStarted())
                        {
                            dot.OpenComponent<MudIconButton>(61);
                            dot.AddAttribute(62, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnStepClick(step)));
                            dot.AddAttribute(63, "Variant", Variant.Filled);
                            dot.AddAttribute(64, "Class", "custom");
                            dot.AddAttribute(65, "Size", Size.Medium);
                            dot.AddAttribute(66, "ChildContent", (RenderFragment)(button =>
                            {
                                button.OpenComponent<MudText>(67);
                                button.AddAttribute(68, "Class", "dot_text");
                                button.AddAttribute(69, "Typo", Typo.subtitle1);
                                button.AddAttribute(70, "ChildContent", (RenderFragment)(text => text.AddContent(71, step.StepNum.ToString())));
                                button.CloseComponent();
                            }));
                            dot.CloseComponent();
                        }
                        else
                        {
                            dot.OpenComponent<MudIconButton>(72);
                            dot.AddAttribute(73, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnStepClick(step)));
                            dot.AddAttribute(74, "Variant", Variant.Filled);
                            dot.AddAttribute(75, "Class", "custom");
                            dot.AddAttribute(76, "Size", Size.Medium);
                            dot.AddAttribute(77, "ChildContent", (RenderFragment)(button =>
                            {
                                button.OpenComponent<MudIcon>(78);
                                button.AddAttribute(79, "Icon", step.GetCompositeStepIcon());
                                button.AddAttribute(80, "Size", Size.Medium);
                                button.AddAttribute(81, "Class", "ma-0 pa-0");
                                button.AddAttribute(82, "Style", GetStyle("width:100%;height:100%;color:", step.GetCompositeStepIconColor()));
                                button.CloseComponent();
                            }));
                            dot.CloseComponent();
                        }
                    }));
                    badge.AddAttribute(83, "ItemContent", (RenderFragment)(content =>
                    {
                        // The label mirrors the dot. Before the start it shows a fixed word, and
                        // after the start it shows the step number, so the number moves from the
                        // dot to the label once the run begins.
                        if (job.CompositeStatus.NoStarted())
                        {
                            content.OpenComponent<MudText>(84);
                            content.AddAttribute(85, "Class", "custom-timeline-text");
                            content.AddAttribute(86, "Typo", Typo.subtitle2);
                            content.AddAttribute(87, "ChildContent", (RenderFragment)(text => text.AddContent(88, "этап")));
                            content.CloseComponent();
                        }
                        else
                        {
                            content.OpenComponent<MudText>(89);
                            content.AddAttribute(90, "Class", "custom-timeline-text");
                            content.AddAttribute(91, "Typo", Typo.subtitle2);
                            content.AddAttribute(92, "ChildContent", (RenderFragment)(text => text.AddContent(93, step.StepNum.ToString())));
                            content.CloseComponent();
                        }
                    }));
                    badge.CloseComponent();
                }));
                activator.CloseComponent();
            }));
            // The dropdown's entries are rebuilt on every render, so each entry's presence follows
            // the current state of the flags and checks it reads.
            builder.AddAttribute(94, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenComponent<MudMenuItem>(95);
                menu.AddAttribute(96, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnStepClick(step)));
                menu.AddAttribute(97, "ChildContent", (RenderFragment)(content =>
                {
                    // The first line shows the position and total, e.g. step 2 in a task with
                    // three steps gives "2/3" followed by the command name. Count() enumerates
                    // Steps for each rendered menu. CompositeTask is non-null here because this
                    // method is only called from the branch that checked it.
                    content.AddContent(98, $"Этап {step.StepNum}/{job.CompositeTask.Steps.Count()} {GetStepCommandName(step)}");
                    // AddMarkupContent inserts a raw line break, so RunInfo, which is added as
                    // escaped text, appears on its own line under the header.
                    content.AddMarkupContent(99, "<br>");
                    content.AddContent(100, step.RunInfo);
                }));
                menu.CloseComponent();

                // The delete entry is offered only for steps that DeleteStepEnabled accepts. The
                // conditions and info entries below are always present.
                if (DeleteStepEnabled(step))
                {
                    menu.OpenComponent<MudMenuItem>(101);
                    menu.AddAttribute(102, "Icon", DeleteIcon);
                    menu.AddAttribute(103, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteStepAsync(step)));
                    menu.AddAttribute(104, "ChildContent", (RenderFragment)(text => text.AddContent(105, "Удалить этап")));
                    menu.CloseComponent();
                }

                menu.OpenComponent<MudMenuItem>(106);
                menu.AddAttribute(107, "Icon", ConditionsIcon);
                menu.AddAttribute(108, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowNextStepConditions(step)));
                menu.AddAttribute(109, "ChildContent", (RenderFragment)(text => text.AddContent(110, "Условия перехода к следующему этапу")));
                menu.CloseComponent();

                // The stop entry depends on the component-wide StopTaskEnabled flag rather than on
                // the step, so it appears on every step's menu or on none, although the handler
                // still receives the step.
                if (StopTaskEnabled)
                {
                    menu.OpenComponent<MudMenuItem>(111);
                    menu.AddAttribute(112, "Icon", StopIcon);
                    menu.AddAttribute(113, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StopTask(step)));
                    menu.AddAttribute(114, "ChildContent", (RenderFragment)(text => text.AddContent(115, "Остановить выполнение")));
                    menu.CloseComponent();
                }

                menu.OpenComponent<MudMenuItem>(116);
                menu.AddAttribute(117, "Icon", InfoIcon);
                menu.AddAttribute(118, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowCompositeInfo(step)));
                menu.AddAttribute(119, "ChildContent", (RenderFragment)(text => text.AddContent(120, " Информация о составном задании")));
                menu.CloseComponent();
            }));
            // The reference capture has to come after all attributes and before CloseComponent.
            // Every step menu writes to the same TimelineMenu field, so the field holds one menu
            // instance at a time.
            builder.AddComponentReferenceCapture(121, value => TimelineMenu = (MudMenu)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// NextStepEnabled drives both the tooltip text and the button's Disabled state. When
        /// adding is blocked, the button is inert and the tooltip explains that the task must be
        /// saved first.
        /// </summary>
        private void RenderAddStepButton(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTooltip>(130);
            // The d suffix passes a double, matching the tooltip's parameter type, because
            // attribute values are assigned as objects without numeric conversion. Zero delay and
            // duration make the tooltip appear immediately on hover.
            builder.AddAttribute(131, "Delay", 0d);
            builder.AddAttribute(132, "Duration", 0d);
            builder.AddAttribute(133, "Text", NextStepEnabled ? "Добавить следующий этап составного задания" : "Для добавления следующего этапа необходимо сохранить задание");
            builder.AddAttribute(134, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<MudTimelineItem>(135);
                tooltip.AddAttribute(136, "Style", "display:grid;align-content:center;transition-delay:5s;background-color:#fff;");
                tooltip.AddAttribute(137, "Color", Color.Default);
                tooltip.AddAttribute(138, "Variant", Variant.Outlined);
                tooltip.AddAttribute(139, "TimelineAlign", TimelineAlign.End);
                tooltip.AddAttribute(140, "Size", Size.Medium);
                tooltip.AddAttribute(141, "ItemDot", (RenderFragment)(dot =>
                {
                    dot.OpenComponent<MudIconButton>(142);
                    dot.AddAttribute(143, "Icon", AddIcon);
                    dot.AddAttribute(144, "Size", Size.Medium);
                    dot.AddAttribute(145, "Style", "color:#fff;width:100%;height:100%;");
                    // Because a disabled button ignores clicks, AddStep is never called while
                    // NextStepEnabled is false.
                    dot.AddAttribute(146, "Disabled", !NextStepEnabled);
                    dot.AddAttribute(147, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddStep()));
                    dot.CloseComponent();
                }));
                tooltip.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}

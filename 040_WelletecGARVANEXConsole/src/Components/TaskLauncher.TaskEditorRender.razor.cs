/*
 * Builds pieces of the task editor screen for TaskLauncher as Blazor render fragments and
 * RenderTreeBuilder methods. These include a start-date picker tied to job.StartTime, an icon
 * button that opens the composite-task transition conditions, and the task core area, which shows
 * either a Reload panel or a TaskCore component. The last piece is the status column with its
 * save, template, copy, new, stop and send buttons, followed by the alerts. Every builder reads
 * shared component state (job, session, selData, SelectedOS, TaskCoreReload) at render time.
 * Clicks are routed through EventCallback to methods such as ValidateAndSend, SaveSample and
 * ShowNextStepStartConditions, and the child fragments BuildCopyMenu, BuildCopyFab,
 * BuildNewTaskFab, BuildStopFab, BuildSendFab and BuildAlerts draw the remaining parts. Component
 * references are stored in fields (StartDate, StartTime, core, TaskCoreRender) once the renderer
 * has created the matching component.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

using MudBlazor;



namespace Welletec.GARVANEX.Console.Components
{
    /// <summary>
    /// Задачи. Создание, запуск, просмотр
    /// </summary>
    public partial class TaskLauncher
    {
        /// <summary>
        /// Box дата
        /// </summary>
        /// <param name="context"> Context</param>
        /// <returns></returns>
        RenderFragment StartDateContent(EditContext context)
        {
            // The lambda runs each time the fragment is rendered, not when StartDateContent is
            // called. As a result, job.Locked and job.StartTime are read fresh on every render,
            // and job must be non-null at that moment or the first parameter access throws. The
            // EditContext argument is not read inside the lambda body.
            return (__builder18) =>
            {
                // The integer passed with each call is a sequence number that Blazor's diff uses
                // to match frames between renders. The numbers must stay constant and keep
                // increasing through the method, so reordering or reusing them changes how the
                // picker is updated or recreated.
                __builder18.OpenComponent<MudDatePicker>(815);
                __builder18.AddComponentParameter(816, "Class", "date-time align-self-center");
                // A locked job gets a read-only picker, so its start date cannot be changed from
                // here; unlocking takes effect on the next render.
                __builder18.AddComponentParameter(817, "Disabled", job.Locked);
                __builder18.AddComponentParameter(818, "Style", "");
                // The display format is a two-digit day, month and year joined by hyphens, and it
                // lines up with the "00-00-00" mask below. In that mask each 0 accepts one digit
                // and the hyphens are fixed, so a user types six digits in total.
                __builder18.AddComponentParameter(819, "DateFormat", "dd-MM-yy");
                __builder18.AddComponentParameter(820, "Required", true);
                // With Required set, an empty date fails form validation and shows this text as
                // the error message under the field.
                __builder18.AddComponentParameter(821, "RequiredError", "Обязательное");
                __builder18.AddComponentParameter(822, "Mask", (IMask)new DateMask("00-00-00"));
                // Editable lets the user type the date through the mask as well as choose it from
                // the calendar popup.
                __builder18.AddComponentParameter(823, "Editable", true);
                // Date is a one-way value taken from job.StartTime. A pick or a typed value only
                // reaches the page through the DateChanged callback on the next line, and the
                // picker shows whatever job.StartTime holds after that handler runs.
                __builder18.AddComponentParameter(824, "Date", job.StartTime);
                // The callback is created with this as receiver, so after OnDateChanged returns,
                // TaskLauncher re-renders and the picker is redrawn from the updated state.
                __builder18.AddComponentParameter(825, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, new Action<DateTime?>((e) => OnDateChanged(e))));
                // StartDate is assigned only after the renderer creates the picker, so it is null
                // before the first render of this fragment and while the fragment is not
                // displayed.
                __builder18.AddComponentReferenceCapture(826, (value) => { StartDate = (MudDatePicker)value; });
                __builder18.CloseComponent();
            };
        }



        /// <summary>
        /// Обработка смены времени
        /// </summary>
        /// <param name="e"> Time</param>
        /// <returns></returns>
        async Task OnStartTimeChanged(TimeSpan? e)
        {
            // The call is awaited so that any exception from OnTimeChanged reaches whichever
            // EventCallback invoked this handler, instead of being lost in an unobserved task.
            await OnTimeChanged(e);
        }

        void CaptureStartTime(object __value)
        {
            // The hard cast throws InvalidCastException if the captured component is not a
            // MudTimePicker, so this capture method must only be attached to a time picker.
            StartTime = (MudTimePicker)__value;
        }




        // Вызов Модального окна - условия перехода к следующему этапу составного задания
        void BuildNextStepConditionsButton(RenderTreeBuilder __builder17)
        {
            // A single icon button whose click opens the transition conditions for the next stage
            // of a composite task. The method can be passed anywhere a RenderFragment is expected
            // because it has the RenderTreeBuilder signature.
            __builder17.OpenComponent<MudIconButton>(845);
            // The Icon parameter receives inline SVG markup instead of an icon name, and
            // MudIconButton renders that markup directly as the icon.
            __builder17.AddComponentParameter(846, "Icon", (string)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M3,6h18v5h2V6c0-1.1-0.9-2-2-2H3C1.9,4,1,4.9,1,6v12c0,1.1,0.9,2,2,2h9v-2H3V6z\"/><polygon points=\"15,12 9,8 9,16\"/><path d=\"M22.71,18.43c0.03-0.29,0.04-0.58,0.01-0.86l1.07-0.85c0.1-0.08,0.12-0.21,0.06-0.32l-1.03-1.79 c-0.06-0.11-0.19-0.15-0.31-0.11L21.23,15c-0.23-0.17-0.48-0.31-0.75-0.42l-0.2-1.36C20.26,13.09,20.16,13,20.03,13h-2.07 c-0.12,0-0.23,0.09-0.25,0.21l-0.2,1.36c-0.26,0.11-0.51,0.26-0.74,0.42l-1.28-0.5c-0.12-0.05-0.25,0-0.31,0.11l-1.03,1.79 c-0.06,0.11-0.04,0.24,0.06,0.32l1.07,0.86c-0.03,0.29-0.04,0.58-0.01,0.86l-1.07,0.85c-0.1,0.08-0.12,0.21-0.06,0.32l1.03,1.79 c0.06,0.11,0.19,0.15,0.31,0.11l1.27-0.5c0.23,0.17,0.48,0.31,0.75,0.42l0.2,1.36c0.02,0.12,0.12,0.21,0.25,0.21h2.07 c0.12,0,0.23-0.09,0.25-0.21l0.2-1.36c0.26-0.11,0.51-0.26,0.74-0.42l1.28,0.5c0.12,0.05,0.25,0,0.31-0.11l1.03-1.79 c0.06-0.11,0.04-0.24-0.06-0.32L22.71,18.43z M19,19.5c-0.83,0-1.5-0.67-1.5-1.5s0.67-1.5,1.5-1.5s1.5,0.67,1.5,1.5 S19.83,19.5,19,19.5z\"/></g></g>"));
            // The Func<Task> ignores the mouse event arguments. EventCallback awaits
            // ShowNextStepStartConditions and then re-renders this component, so any state that
            // method changes becomes visible afterwards.
            __builder17.AddComponentParameter(847, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new System.Func<Task>(() => ShowNextStepStartConditions()))));
            // The lowercase "title" is not a declared button property. It is passed on to the
            // rendered element as the HTML title attribute, so the browser shows this text on
            // hover instead of a MudTooltip.
            __builder17.AddComponentParameter(848, "title", (string)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Условия перехода к следующему этапу составного задания"));
            __builder17.CloseComponent();
        }



        /// <summary>
        /// Вывод сведений о выполняемом задании определённого клиента
        /// </summary>
        /// <param name="__builder12"></param>
        void BuildTaskCoreContent(RenderTreeBuilder __builder12)
        {
            // Редактор задания : выбрана конкретная ОС на клиенте
            if (this.SelectedOS != null)
            {
                // Nothing at all is emitted while SelectedOS is null, so the task core area exists
                // only after a specific OS on the client has been chosen.
                __builder12.OpenComponent<MudBlazor.MudItem>(852);
                // xs 12 gives the item the full width of a grid row at every breakpoint.
                __builder12.AddComponentParameter(853, "xs", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                __builder12.AddComponentParameter(854, "Class", (object)"d-flex mud-width-full");
                // The child content chooses one of three outcomes. When TaskCoreReload is true it
                // shows the Reload panel; otherwise, when both job and typo are non-null, it shows
                // TaskCore; in every other case the item renders empty.
                __builder12.AddAttribute(855, "ChildContent", (RenderFragment)((__builder13) =>
                {
                    // Вывод Панели перезагрузки
                    if (TaskCoreReload)
                    {
                        // TaskCoreReload takes priority over everything else, so setting it
                        // replaces a visible TaskCore with the Reload panel on the next render,
                        // whatever job holds at that time.
                        __builder13.OpenComponent<Welletec.GARVANEX.Console.Components.Reload>(856);
                        __builder13.AddComponentParameter(857, "type", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(4));
                        __builder13.CloseComponent();
                    }
                    // Вывод ядра (задания (настройки, проверка, запуск))
                    else if (job != null && typo != null)
                    {
                        __builder13.OpenComponent<Welletec.GARVANEX.Console.Components.TaskCore>(858);
                        // TaskCore receives job and selData as parameters. typo is only checked
                        // for null here and is not passed on, so it works purely as a gate on
                        // whether TaskCore appears.
                        __builder13.AddComponentParameter(859, "job", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TaskModel>(job));
                        __builder13.AddComponentParameter(860, "selData", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<LauncherData>(selData));
                        // core is assigned only when this branch renders a TaskCore. While the
                        // Reload panel or the empty item is shown, nothing in this method changes
                        // core, so it keeps whatever value it held before.
                        __builder13.AddComponentReferenceCapture(861, (value) => { core = (Welletec.GARVANEX.Console.Components.TaskCore)value; });
                        __builder13.CloseComponent();
                    }
                }));
                __builder12.CloseComponent();
            }
        }

        void CaptureTaskCoreRender(object __value)
        {
            // The hard cast throws if the captured component is not a MudRender, so this capture
            // method must stay attached to a MudRender instance.
            TaskCoreRender = (MudRender)__value;
        }


        /// <summary>
        /// Draws the status and buttons column first, then the job's alerts. It reads job.Locked
        /// directly, so job must be non-null when this runs.
        /// </summary>
        void BuildStatusAndAlerts(RenderTreeBuilder __builder11)
        {
            // Вывод состояния задачи и кнопок управления
            __builder11.OpenComponent<MudBlazor.MudItem>(868);
            // The status column is always drawn, even for a locked job, because this part of the
            // method has no condition around it.
            __builder11.AddComponentParameter(869, "xs", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
            __builder11.AddComponentParameter(870, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("pl-4 d-flex flex-column gap-3"));
            // BuildStatusColumn is passed as a method group and is called by the renderer when the
            // MudItem renders its child content, not right here.
            __builder11.AddAttribute(871, "ChildContent", (RenderFragment)(BuildStatusColumn));
            __builder11.CloseComponent();

            // The alerts (BuildAlerts) are left out while the job is locked.
            if (!job.Locked)
            {
                // The alerts item uses its own sequence range starting at 1051, which is separate
                // from the range the status column uses, so the two items never collide during
                // diffing.
                __builder11.OpenComponent<MudBlazor.MudItem>(1051);
                __builder11.AddComponentParameter(1052, "xs", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                __builder11.AddComponentParameter(1053, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("d-flex align-top justify-top mud-width-full pl-5"));
                __builder11.AddAttribute(1054, "ChildContent", (RenderFragment)(BuildAlerts));
                __builder11.CloseComponent();
            }
        }

        /// <summary>
        /// Emits up to three blocks in a fixed order. First comes a composite status card once the
        /// composite run has left its not-started state, then the task number and state when TaskId
        /// is positive, and last the action buttons for users who are not read-only. It
        /// dereferences job, job.task and session.user without null checks, so all three must be
        /// set before it renders.
        /// </summary>
        void BuildStatusColumn(RenderTreeBuilder __builder12)
        {
            // Составное задание - метка
            if (!Welletec.GARVANEX.Common.TaskRunStateExtension.NoStarted(job.CompositeStatus))
            {
                // The card is shown for any CompositeStatus for which NoStarted returns false, so
                // it covers both running and finished composite states.
                __builder12.OpenComponent<MudBlazor.MudItem>(872);
                __builder12.AddComponentParameter(873, "xs", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                __builder12.AddComponentParameter(874, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("d-flex align-items-start justify-content-center"));
                __builder12.AddAttribute(875, "ChildContent", (RenderFragment)((__builder13) =>
                {
                    __builder13.OpenComponent<MudBlazor.MudCard>(876);
                    __builder13.AddComponentParameter(877, "Elevation", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                    __builder13.AddAttribute(878, "ChildContent", (RenderFragment)((__builder14) =>
                    {
                        __builder14.OpenComponent<MudBlazor.MudCardContent>(879);
                        // The card styling is applied inline through the Style parameter, which
                        // gives it centered text, a dotted border, rounded corners and a light
                        // background.
                        __builder14.AddComponentParameter(880, "Style", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("text-align:center;border: 1px dotted gainsboro; border-radius: 1rem; background-color: #f8f8f8;"));
                        __builder14.AddAttribute(881, "ChildContent", (RenderFragment)((__builder15) =>
                        {
                            __builder15.OpenComponent<MudBlazor.MudText>(882);
                            __builder15.AddComponentParameter(883, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                            __builder15.AddComponentParameter(884, "Style", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("white-space: nowrap;"));
                            __builder15.AddAttribute(885, "ChildContent", (RenderFragment)((__builder16) =>
                            {
                                // AddMarkupContent inserts this string as raw markup, so the label
                                // must stay valid HTML text.
                                __builder16.AddMarkupContent(886, "Cоставное задание");
                            }));
                            __builder15.CloseComponent();
                            __builder15.OpenComponent<MudBlazor.MudText>(887);
                            __builder15.AddComponentParameter(888, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.subtitle2));
                            __builder15.AddAttribute(889, "ChildContent", (RenderFragment)((__builder16) =>
                            {
                                // The status enum is boxed to System.Enum and converted to display
                                // text by ToName. AddContent escapes that text before it is
                                // rendered.
                                __builder16.AddContent(890, Welletec.GARVANEX.Common.EnumExtensions.ToName((System.Enum)job.CompositeStatus));
                            }));
                            __builder15.CloseComponent();
                        }));
                        __builder14.CloseComponent();
                    }));
                    __builder13.CloseComponent();
                }));
                __builder12.CloseComponent();
            }
            // Номер задачи и состояние
            if ((job.task.TaskId > 0))
            {
                // A TaskId of zero or less skips this row completely. This means a task that has
                // no positive id yet shows neither a number nor a state.
                __builder12.OpenComponent<MudBlazor.MudStack>(891);
                __builder12.AddComponentParameter(892, "Row", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder12.AddComponentParameter(893, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("mt-2 mb-5"));
                __builder12.AddAttribute(894, "ChildContent", (RenderFragment)((__builder13) =>
                {
                    __builder13.OpenComponent<MudBlazor.MudText>(895);
                    __builder13.AddComponentParameter(896, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                    __builder13.AddAttribute(897, "ChildContent", (RenderFragment)((__builder14) =>
                    {
                        // The bold label is raw markup, while the TaskId that follows goes through
                        // AddContent, which HTML-encodes it when it is rendered.
                        __builder14.AddMarkupContent(898, "<b>№ задания:</b> ");
                        __builder14.AddContent(899, (object)job.task.TaskId);
                    }));
                    __builder13.CloseComponent();
                    // This whitespace-only markup keeps a text gap between the two MudText items
                    // in the row.
                    __builder13.AddMarkupContent(900, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
                    __builder13.OpenComponent<MudBlazor.MudText>(901);
                    __builder13.AddComponentParameter(902, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
                    __builder13.AddAttribute(903, "ChildContent", (RenderFragment)((__builder14) =>
                    {
                        __builder14.OpenElement(904, "b");
                        // GetTaskState is called on every render and its result is wrapped in a
                        // <b> element. AddContent escapes the result, so any markup it contains
                        // shows as plain text.
                        __builder14.AddContent(905, job.GetTaskState());
                        __builder14.CloseElement();
                    }));
                    __builder13.CloseComponent();
                }));
                __builder12.CloseComponent();
            }
            // Вывод кнопок (сохранения, запуска, создания нового задания)
            if (!session.user.ReaderOnly)
            {
                // Users with session.user.ReaderOnly set get none of the buttons, including save,
                // copy, new, stop and send.
                __builder12.OpenComponent<MudBlazor.MudItem>(906);
                __builder12.AddComponentParameter(907, "xs", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                __builder12.AddComponentParameter(908, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(" px-3 py-0 d-flex justify-content-start align-center"));
                __builder12.AddAttribute(909, "ChildContent", (RenderFragment)((__builder13) =>
                {
                    // An outer vertical stack places the row of buttons first and then, below it,
                    // either the stop button or the send button.
                    __builder13.OpenComponent<MudBlazor.MudStack>(910);
                    __builder13.AddComponentParameter(911, "Row", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                    __builder13.AddAttribute(912, "ChildContent", (RenderFragment)((__builder14) =>
                    {
                        __builder14.OpenComponent<MudBlazor.MudStack>(913);
                        __builder14.AddComponentParameter(914, "Row", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder14.AddComponentParameter(915, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("justify-content-start align-center"));
                        // The fixed 40px height and 0.5rem gap keep the small fabs and the menu
                        // activator aligned on a single line.
                        __builder14.AddComponentParameter(916, "Style", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("gap:0.5rem!important;height:40px;"));
                        __builder14.AddAttribute(917, "ChildContent", (RenderFragment)((__builder15) =>
                        {
                            __builder15.OpenComponent<MudBlazor.MudTooltip>(918);
                            __builder15.AddComponentParameter(919, "Delay", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(0));
                            __builder15.AddComponentParameter(920, "Duration", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(0));
                            // The tooltip text is chosen in order. A template gets "Сохранить
                            // шаблон"; otherwise a state that casts to -1 gets "Сохранить"; every
                            // other state gets "Сохранить как черновик". For example, with Sample
                            // false and state casting to 0, the text is "Сохранить как черновик".
                            __builder15.AddComponentParameter(921, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(job.Sample ? "Сохранить шаблон" : (((int)job.state == -1) ? "Сохранить" : "Сохранить как черновик")));
                            __builder15.AddAttribute(922, "ChildContent", (RenderFragment)((__builder16) =>
                            {
                                // Кнопка - сохранить
                                __builder16.OpenComponent<MudBlazor.MudFab>(923);
                                __builder16.AddComponentParameter(924, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Info));
                                __builder16.AddComponentParameter(925, "StartIcon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>"));
                                __builder16.AddComponentParameter(926, "DropShadow", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                                // Saving goes through ValidateAndSend(true, false), which is
                                // awaited inside the lambda so the component re-renders only after
                                // the save finishes.
                                __builder16.AddComponentParameter(927, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<Microsoft.AspNetCore.Components.Web.MouseEventArgs, Task>(async (e) => { await ValidateAndSend(true, false); }))));
                                __builder16.AddComponentParameter(928, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(MudBlazor.Size.Small));
                                // SaveEnabled is evaluated on every render, so the button's
                                // enabled state follows the current job and form without any extra
                                // notification.
                                __builder16.AddComponentParameter(929, "Disabled", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!SaveEnabled()));
                                __builder16.CloseComponent();
                            }));
                            __builder15.CloseComponent();
                            // There are three cases. A composite non-template job gets a menu with
                            // two template actions, a plain non-template job gets a single
                            // template fab, and a template gets neither.
                            if (job.Composite && !job.Sample)
                            {
                                __builder15.OpenComponent<MudBlazor.MudItem>(930);
                                __builder15.AddAttribute(931, "ChildContent", (RenderFragment)((__builder16) =>
                                {
                                    __builder16.OpenComponent<MudBlazor.MudMenu>(932);
                                    __builder16.AddComponentParameter(933, "AnchorOrigin", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Origin?>(MudBlazor.Origin.BottomCenter));
                                    __builder16.AddComponentParameter(934, "TransformOrigin", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Origin>(MudBlazor.Origin.TopLeft));
                                    __builder16.AddComponentParameter(935, "Ripple", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                                    __builder16.AddComponentParameter(936, "ActivationEvent", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.MouseEvent>(MudBlazor.MouseEvent.LeftClick));
                                    // The activator is raw HTML markup that includes an inline
                                    // SVG, styled and positioned so it sits beside the round fabs
                                    // as an outlined pill. A left click opens the menu.
                                    __builder16.AddAttribute(937, "ActivatorContent", (RenderFragment)((__builder17) =>
                                    {
                                        __builder17.AddMarkupContent(938, "<div style=\"border:1px rgba(0,0,0,.1) solid;border-radius:20px;position:relative;right:calc(100% - 40px); height:40px;width:60px;background-color:white\" class=\"mud-border-rounded px-1 py-2 mud-elevation-0\"><div class=\"d-flex flex-row justify-content-center align-center\"><div><div class=\"mud-button-filled-white d-flex align-center\"><span class=\"mud-icon-root mud-svg-icon mud-icon-size-small\" focusable=\"false\" viewBox=\"0 0 24 24\" aria-hidden=\"true\"><path xmlns=\"http://www.w3.org/2000/svg\" d=\"M12 16c1.1 0 2 .9 2 2s-.9 2-2 2-2-.9-2-2 .9-2 2-2zm0-6c1.1 0 2 .9 2 2s-.9 2-2 2-2-.9-2-2 .9-2 2-2zm0-6c1.1 0 2 .9 2 2s-.9 2-2 2-2-.9-2-2 .9-2 2-2z\"></path></svg></span></div></div></div></div>");
                                    }));
                                    __builder16.AddAttribute(948, "ChildContent", (RenderFragment)((__builder17) =>
                                    {
                                        __builder17.OpenComponent<MudBlazor.MudMenuItem>(949);
                                        // The two menu items call the same method and differ only
                                        // in the boolean they pass: false here, true for the
                                        // second item.
                                        __builder17.AddComponentParameter(950, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<Task>(async () => { await SaveSample(false); }))));
                                        __builder17.AddAttribute(951, "ChildContent", (RenderFragment)((__builder18) =>
                                        {
                                            __builder18.AddMarkupContent(952, "Создать как шаблон");
                                        }));
                                        __builder17.CloseComponent();
                                        __builder17.AddMarkupContent(953, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
                                        __builder17.OpenComponent<MudBlazor.MudMenuItem>(954);
                                        __builder17.AddComponentParameter(955, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<Task>(async () => { await SaveSample(true); }))));
                                        __builder17.AddAttribute(956, "ChildContent", (RenderFragment)((__builder18) =>
                                        {
                                            // This label is wrapped in an anchor element, while
                                            // the first item's label is plain text.
                                            __builder18.AddMarkupContent(957, "<a>Создать копию как шаблон</a>");
                                        }));
                                        __builder17.CloseComponent();
                                    }));
                                    __builder16.CloseComponent();
                                }));
                                __builder15.CloseComponent();
                            }
                            // Сохранить как шаблон
                            else if (!job.Sample)
                            {
                                __builder15.OpenComponent<MudBlazor.MudTooltip>(958);
                                __builder15.AddComponentParameter(959, "Delay", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(0));
                                __builder15.AddComponentParameter(960, "Duration", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(0));
                                __builder15.AddComponentParameter(961, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Сохранить как шаблон"));
                                __builder15.AddAttribute(962, "ChildContent", (RenderFragment)((__builder16) =>
                                {
                                    __builder16.OpenComponent<MudBlazor.MudFab>(963);
                                    __builder16.AddComponentParameter(964, "Color", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(MudBlazor.Color.Info));
                                    __builder16.AddComponentParameter(965, "StartIcon", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("i-m i-document-text-1"));
                                    __builder16.AddComponentParameter(966, "DropShadow", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                                    // Only this single template fab checks SaveSampleEnabled for
                                    // its disabled state. The two template items in the composite
                                    // menu do not use a Disabled parameter.
                                    __builder16.AddComponentParameter(967, "OnClick", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<Task>(async () => { await SaveSample(false); }))));
                                    __builder16.AddComponentParameter(968, "Disabled", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!SaveSampleEnabled()));
                                    __builder16.AddComponentParameter(969, "Size", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Size>(MudBlazor.Size.Small));
                                    __builder16.CloseComponent();
                                }));
                                __builder15.CloseComponent();
                            }
                            // Copying depends on the kind of job. A composite job gets the menu
                            // built by BuildCopyMenu, and any other job gets a single fab built by
                            // BuildCopyFab inside a tooltip.
                            if (job.Composite)
                            {
                                __builder15.OpenComponent<MudBlazor.MudItem>(970);
                                __builder15.AddAttribute(971, "ChildContent", (RenderFragment)(BuildCopyMenu));
                                __builder15.CloseComponent();
                            }
                            else
                            {
                                __builder15.OpenComponent<MudBlazor.MudTooltip>(998);
                                __builder15.AddComponentParameter(999, "Delay", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(0));
                                __builder15.AddComponentParameter(1000, "Duration", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(0));
                                __builder15.AddComponentParameter(1001, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Создать копию задания"));
                                __builder15.AddAttribute(1002, "ChildContent", (RenderFragment)(BuildCopyFab));
                                __builder15.CloseComponent();
                            }
                            // The new-task button is added in every case in which the buttons are
                            // shown at all, regardless of whether the job is composite, a template
                            // or locked.
                            __builder15.OpenComponent<MudBlazor.MudTooltip>(1010);
                            __builder15.AddComponentParameter(1011, "Delay", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(0));
                            __builder15.AddComponentParameter(1012, "Duration", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(0));
                            __builder15.AddComponentParameter(1013, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Создать новое задание"));
                            __builder15.AddAttribute(1014, "ChildContent", (RenderFragment)(BuildNewTaskFab));
                            __builder15.CloseComponent();
                            __builder15.AddMarkupContent(1021, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
                            // The spacer is the last child of the row and takes up the remaining
                            // width, so the buttons before it stay packed to the left.
                            __builder15.OpenComponent<MudBlazor.MudSpacer>(1022);
                            __builder15.CloseComponent();
                        }));
                        __builder14.CloseComponent();
                        // Составное задание : Кнопка окончательного завершения
                        if ((job.CompositeTask != null) && (Welletec.GARVANEX.Common.TaskRunStateExtension.Runned(job.CompositeStatus) || Welletec.GARVANEX.Common.TaskRunStateExtension.Sheduled(job.CompositeStatus)))
                        {
                            __builder14.OpenComponent<MudBlazor.MudTooltip>(1023);
                            __builder14.AddComponentParameter(1024, "Delay", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(0));
                            __builder14.AddComponentParameter(1025, "Duration", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(0));
                            __builder14.AddComponentParameter(1026, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Остановить выполнение составного задания"));
                            __builder14.AddAttribute(1027, "ChildContent", (RenderFragment)(BuildStopFab));
                            __builder14.CloseComponent();
                        }
                        else if (!job.Locked)
                        {
                            __builder14.OpenComponent<MudBlazor.MudTooltip>(1036);
                            __builder14.AddComponentParameter(1037, "Delay", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(0));
                            __builder14.AddComponentParameter(1038, "Duration", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<double>(0));
                            // ButtonSendDesc is read on every render, so the tooltip text follows
                            // the current job without any extra notification. It is also
                            // dereferenced for the Empty() check on the next line, so it must be
                            // non-null.
                            __builder14.AddComponentParameter(1039, "Text", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ButtonSendDesc));
                            // When the description is empty, the tooltip popup is suppressed, but
                            // the wrapped send button from BuildSendFab still renders.
                            __builder14.AddComponentParameter(1040, "Visible", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(!ButtonSendDesc.Empty()));
                            __builder14.AddAttribute(1041, "ChildContent", (RenderFragment)(BuildSendFab));
                            __builder14.CloseComponent();
                        }
                    }));
                    __builder13.CloseComponent();
                }));
                __builder12.CloseComponent();
            }
        }
    }
}

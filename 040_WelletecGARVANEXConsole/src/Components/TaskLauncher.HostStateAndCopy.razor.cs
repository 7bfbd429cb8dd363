/*
 * Builds the render fragments used by the task launcher for each host (a state icon button, a
 * preformatted validation message and a command-state button with a tooltip), and implements
 * copying the current job and adding a step to a composite job. Both actions work on the shared
 * job field and wrap their work between SetProcess and ResetProcess calls. CopyJobAsync saves the
 * job if it is unlocked and refreshes. It then either makes a full composite copy and navigates to
 * it, or rebuilds the job as a new TaskModel that is re-parsed, validated, subscribed and started.
 * AddStep saves the current step and, if that save did not fail, creates a new step chained to the
 * last one, saves it and navigates to it.
 */
using System;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.PGSQL;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static MudBlazor.Icons;
using Task = System.Threading.Tasks.Task;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class TaskLauncher : ComponentPlus, IDisposable
    {
        /// <summary>
        /// Кнопка состояния компьютера
        /// </summary>
        private RenderFragment HostStateButton(HostModel context) => builder =>
        {
            // Sequence numbers 0–5 must stay constant and unique within this fragment so Blazor's
            // diffing can match frames between renders.
            builder.OpenComponent<MudIconButton>(0);
            builder.AddComponentParameter(1, "Style", "margin-top: -5px;");
            builder.AddComponentParameter(2, "Icon", context.GetIcon());
            builder.AddComponentParameter(3, "Color", context.GetTaskStateColor());
            builder.AddComponentParameter(4, "Size", Size.Small);
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowBusy(context)));
            builder.CloseComponent();
        };

        /// <summary>
        /// Сообщение проверки компьютера
        /// </summary>
        private RenderFragment HostValidateMessage(HostModel context) => builder =>
        {
            // A pre element keeps the line breaks and spacing of ValidateMessage as they are.
            builder.OpenElement(0, "pre");
            builder.AddAttribute(1, "style", "background-color:#616161;font-size:medium;font-family:'Franklin Gothic Medium', 'Arial Narrow', Arial, sans-serif;");
            builder.AddContent(2, context.ValidateMessage);
            builder.CloseElement();
        };

        /// <summary>
        /// Состояние команды на компьютере
        /// </summary>
        private RenderFragment HostCommandState(HostModel context) => builder =>
        {
            builder.OpenComponent<MudTooltip>(0);
            builder.AddComponentParameter(1, "Text", "Узнать подробнее");
            // Nested builders continue the numbering (3–18) instead of restarting, so every
            // sequence number in the whole fragment stays unique.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.OpenComponent<MudButton>(3);
                buttonBuilder.AddComponentParameter(4, "Variant", Variant.Text);
                buttonBuilder.AddComponentParameter(5, "Size", Size.Small);
                // Error maps to Color.Error, Unknown maps to Color.Surface, and any other state,
                // Running included, maps to Color.Default.
                buttonBuilder.AddComponentParameter(6, "Color",
                    context.HostTaskCommandState == TaskCommandState.Error ? Color.Error
                    : context.HostTaskCommandState == TaskCommandState.Unknown ? Color.Surface
                    : Color.Default);
                buttonBuilder.AddComponentParameter(7, "Style", "text-transform:none");
                buttonBuilder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async e => await OpenTaskResult(context)));
                buttonBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(stackBuilder =>
                {
                    stackBuilder.OpenComponent<MudStack>(10);
                    stackBuilder.AddComponentParameter(11, "Row", true);
                    stackBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(stateBuilder =>
                    {
                        stateBuilder.AddContent(13, context.GetCommandState());
                        // The small indeterminate spinner is added only while the command is
                        // Running; its negative left margin pulls it toward the state text.
                        if (context.HostTaskCommandState == TaskCommandState.Running)
                        {
                            stateBuilder.OpenComponent<MudProgressCircular>(14);
                            stateBuilder.AddComponentParameter(15, "Style", "width:8px;height:8px;");
                            stateBuilder.AddComponentParameter(16, "Color", Color.Primary);
                            stateBuilder.AddComponentParameter(17, "Class", "mt-2 ml-n3 mr-0");
                            stateBuilder.AddComponentParameter(18, "Indeterminate", true);
                            stateBuilder.CloseComponent();
                        }
                    }));
                    stackBuilder.CloseComponent();
                }));
                buttonBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Скопировать задание
        /// </summary>
        /// <param name="con">сконфигурированное соединение - иначе заново замучаемся настраивать его для каждого метода или функциональности</param>
        /// <param name="full">признак полного копирования составного задания</param>
        private async Task<bool> CopyJobAsync(ConnectionResult con, bool full)
        {
            bool ret = false;
            // A null job returns false without showing the process indicator.
            if (job != null)
            {
                if (job.OS != null)
                {
                    // ResetProcess runs in the finally block, so the indicator is cleared even if
                    // a save or refresh throws.
                    await SetProcess("Выполняется копирование");
                   
                    try
                    {
                        // A locked job is not saved, but the copy still proceeds from its
                        // in-memory state.
                        if (!job.Locked)
                        {
                            // The start time is refreshed only for a non-composite job or for step
                            // 1 of a composite job.
                            if (job.Composite == false || job.StepNum == 1) GetStartTime();

                            // ConsoleCommandType is converted through its integer value, and a
                            // null value becomes 0 through GetValueOrDefault.
                            job.task.Type = (CommandType)(int)job.ConsoleCommandType.GetValueOrDefault();
                            job.task.Displayname = job.Displayname;
                            // A null Parameter is stored as an empty string.
                            job.task.Parameters = job.Parameter == null ? "" : job.Parameter.Serialize();
                            await job.JustSaveAsync(false, con, false);

                        }

                        TaskCoreReload = true;
                        await RefreshAsync("Copy*1", false);

                        // A full composite copy returns true whatever id comes back, but
                        // navigation happens only for a positive task id.
                        if (job.Composite && full)
                        {
                            int taskId = await CompositeFullCopy(false);
                            if (taskId > 0)
                            {
                                await GotoTask(taskId, false, true);
                            }
                            ret = true;
                            return ret;
                        }
                        
                        // From here on, job refers to the new model built from the old one, so the
                        // following steps act on the copy.
                        job = TaskModel.GetTaskModel(workSpace, session, job, true);
                        job.ClearNotFoundParameters();
                        job.Parameter?.ResetNotFound();

                        if (Autosave)
                        {
                            await JustSaveAsync(true, con, false, "Copy(autosave new task)");
                        }

                        // Selection data is reset before ParseJob so that Validate works with data
                        // produced for the new job.
                        selData.Reset();

                        await ParseJob(false, true);

                        job.Validate(selData);

                        // The copy takes the launcher's current automatic host-occupation setting,
                        // not the setting of the source job.
                        job.OccupyHostsRequired = OccupyHostsAuto;

                        SubscribeOnJobEvents(job);
                        Start(true);

                        await GetItems();

                        TaskCoreReload = false;

                        ret = true;

                    }
                    finally
                    {
                        await ResetProcess();
                    }
                }
                else
                {
                    // A job without an OS is not copied and returns false.
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Добавить этап к заданию
        /// </summary>
        async Task AddStep()
        {
            // Without a job there is nothing to extend, so no connection is opened.
            if (job == null) return;

            using ConnectionResult con = await session.pgEngine.GetConnectionAsync("CompositeFullCopy");
            // If the connection fails, NoConnect is called and nothing is saved.
            if (!con.IsSuccess)
            {
                NoConnect();
                return;
            }

            // The current step is saved first, and its outcome is read from FailedSave after the
            // refresh.
            await JustSaveAsync(true, con, false, "AddStep(save old step)");
            await RefreshAsync("AddStep", true);

            if (!job.FailedSave)
            {
                await SetProcess("Добавляем этап");
                
                // Refreshing stays suppressed until NoRefresh(false) runs after navigation to the
                // new step.
                NoRefresh();

                int taskId = job.TaskId;

                // For a composite job the new step links to its last step; for example, with steps
                // whose TaskIds are 10, 11 and 12, PrevTaskId becomes 12. Otherwise it links to
                // the job's own TaskId.
                if (job.Composite)
                {
                    var stp = job.CompositeTask?.Steps.Last();
                    if (stp != null)
                    {
                        taskId = stp.TaskId;
                    }
                }

                //создание нового задания c основаниями от предыдущего
                var newJob = TaskModel.GetTaskModel(workSpace, session, job, true);
                newJob.PrevTaskId = taskId;
                newJob.Displayname = "Этап составного задания";
                // The start time is carried over so the new step keeps the schedule of the job it
                // extends.
                newJob.StartTime = job.StartTime;
                job = newJob;

                await JustSaveAsync(true, con, false, "AddStep(save new step)");

                // Navigation uses the TaskId of the newly saved step, because job was replaced
                // with newJob before the save.
                await GotoTask(job.TaskId, false, false);

                NoRefresh(false);

                await ResetProcess();
            }
        }
    }
}

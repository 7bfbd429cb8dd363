using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class TaskLauncher : ComponentPlus, IDisposable
    {
        private void RenderJobPanel(RenderTreeBuilder builder)
        {
            if (job != null)
            {
                builder.OpenComponent<MudPaper>(690);
                builder.AddComponentParameter(691, "Class", "d-flex mud-width-full px-4 pb-4 pt-2");
                builder.AddComponentParameter(692, "Style", !(!job.Composite && job.Locked) ? "height:calc(50vh + 8.72rem);" : "height:calc(50vh + 12rem);");
                builder.AddComponentParameter(693, "Elevation", 0);
                builder.AddAttribute(694, "ChildContent", (RenderFragment)RenderJobPanelContent);
                builder.CloseComponent();
            }
        }

        private void RenderJobPanelContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(695);
            builder.AddComponentParameter(696, "Row", false);
            builder.AddComponentParameter(697, "Style", "display:grid !important;grid-template-rows: 120px auto;");
            builder.AddAttribute(698, "ChildContent", (RenderFragment)RenderHeaderStack);
            builder.CloseComponent();
            builder.AddMarkupContent(863, "\r\n\t\t\t\t\t\t\t\t\t\t");
            builder.OpenComponent<MudStack>(864);
            builder.AddComponentParameter(865, "Row", false);
            builder.AddComponentParameter(866, "Style", "height:fit-content;");
            builder.AddAttribute(867, "ChildContent", (RenderFragment)BuildStatusAndAlerts);
            builder.CloseComponent();
        }

        private void RenderHeaderStack(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(699);
            builder.AddComponentParameter(700, "xs", 12);
            builder.AddComponentParameter(701, "Style", "border-right:0.063rem solid #f7f7f7;");
            builder.AddAttribute(702, "ChildContent", (RenderFragment)RenderHeaderItem);
            builder.CloseComponent();
            builder.AddMarkupContent(849, "\r\n\r\n\r\n\t\t\t\t\t\t\t\t\t\t\t");
            builder.OpenComponent<MudRender>(850);
            builder.AddAttribute(851, "ChildContent", (RenderFragment)BuildTaskCoreContent);
            builder.AddComponentReferenceCapture(862, CaptureTaskCoreRender);
            builder.CloseComponent();
        }

        private void RenderHeaderItem(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(703);
            builder.AddComponentParameter(704, "xs", 12);
            builder.AddComponentParameter(705, "Style", "width:59.563rem;");
            builder.AddAttribute(706, "ChildContent", (RenderFragment)RenderOsAndNamePaper);
            builder.CloseComponent();
            builder.AddMarkupContent(750, "\r\n\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
            builder.OpenComponent<MudItem>(751);
            builder.AddComponentParameter(752, "xs", 12);
            builder.AddComponentParameter(753, "Class", "px-4");
            builder.AddAttribute(754, "ChildContent", (RenderFragment)RenderCommandPaper);
            builder.CloseComponent();
        }

        private void RenderOsAndNamePaper(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(707);
            builder.AddComponentParameter(708, "Class", "d-flex mud-width-full px-4 pb-4 pt-2");
            builder.AddComponentParameter(709, "Elevation", 0);
            builder.AddAttribute(710, "ChildContent", (RenderFragment)RenderOsAndNameRow);
            builder.CloseComponent();
        }

        private void RenderOsAndNameRow(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(711);
            builder.AddComponentParameter(712, "Row", true);
            builder.AddAttribute(713, "ChildContent", (RenderFragment)RenderOsAndNameFields);
            builder.CloseComponent();
        }

        private void RenderOsAndNameFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelect<OSType>>(714);
            builder.AddComponentParameter(715, "Label", "Тип ОС");
            builder.AddComponentParameter(716, "Margin", Margin.Dense);
            builder.AddComponentParameter(717, "Variant", Variant.Outlined);
            builder.AddComponentParameter(718, "Value", SelectedOS);
            builder.AddComponentParameter(719, "ValueChanged", EventCallback.Factory.Create<OSType>(this, async e => await OnSelectOS(e)));
            builder.AddComponentParameter(720, "ErrorText", "Необходимо выбрать ОС");
            builder.AddComponentParameter(721, "Error", job.FailedSave && SelectedOS == null);
            builder.AddComponentParameter(722, "Style", "line-height:0.9; width:20.5rem;");
            builder.AddComponentParameter(723, "AnchorOrigin", Origin.BottomCenter);
            builder.AddComponentParameter(724, "Disabled", job.Locked || job.Composite && job.StepNum > 1);
            builder.AddAttribute(725, "ChildContent", (RenderFragment)RenderOsItems);
            builder.CloseComponent();
            builder.AddMarkupContent(735, "\r\n\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
            builder.OpenComponent<MudTextField<string>>(736);
            builder.AddComponentParameter(737, "Margin", Margin.Dense);
            builder.AddComponentParameter(738, "Value", job.Displayname);
            builder.AddComponentParameter(739, "ValueChanged", EventCallback.Factory.Create<string>(this, e => { job.Displayname = e; Refresh(); }));
            builder.AddComponentParameter(740, "Immediate", true);
            builder.AddComponentParameter(741, "Label", "Название");
            builder.AddComponentParameter(742, "Style", "width:577px;");
            builder.AddComponentParameter(743, "ReadOnly", false);
            builder.AddComponentParameter(744, "Adornment", Adornment.Start);
            builder.AddComponentParameter(745, "AdornmentIcon", job.NewTask ? "<g><rect fill=\"none\" height=\"24\" width=\"24\" x=\"0\"/></g><g><g><g><path d=\"M20,4H4C2.89,4,2.01,4.89,2.01,6L2,18c0,1.11,0.89,2,2,2h16c1.11,0,2-0.89,2-2V6C22,4.89,21.11,4,20,4z M8.5,15H7.3 l-2.55-3.5V15H3.5V9h1.25l2.5,3.5V9H8.5V15z M13.5,10.26H11v1.12h2.5v1.26H11v1.11h2.5V15h-4V9h4V10.26z M20.5,14 c0,0.55-0.45,1-1,1h-4c-0.55,0-1-0.45-1-1V9h1.25v4.51h1.13V9.99h1.25v3.51h1.12V9h1.25V14z\"/></g></g></g>" : "");
            builder.AddComponentParameter(746, "AdornmentColor", Color.Success);
            builder.AddComponentParameter(747, "Variant", Variant.Outlined);
            builder.AddComponentParameter(748, "Lines", 1);
            builder.AddComponentParameter(749, "Disabled", job.Locked);
            builder.CloseComponent();
        }

        private void RenderOsItems(RenderTreeBuilder builder)
        {
            foreach (var os in OSTypes)
            {
                builder.OpenComponent<MudSelectItem<OSType>>(726);
                builder.AddComponentParameter(727, "Value", os);
                builder.AddComponentParameter(728, "Style", "line-height:0.9;");
                builder.AddAttribute(729, "ChildContent", (RenderFragment)((itemBuilder) => {
                    itemBuilder.OpenComponent<MudIcon>(730);
                    itemBuilder.AddComponentParameter(731, "Size", Size.Small);
                    itemBuilder.AddComponentParameter(732, "Icon", os.Icon);
                    itemBuilder.CloseComponent();
                    itemBuilder.AddMarkupContent(733, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
                    itemBuilder.AddContent(734, os.Name);
                }));
                builder.CloseComponent();
            }
        }

        private void RenderCommandPaper(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(755);
            builder.AddComponentParameter(756, "Class", "d-flex mud-width-full pb-2");
            builder.AddComponentParameter(757, "Elevation", 0);
            builder.AddAttribute(758, "ChildContent", (RenderFragment)RenderCommandRow);
            builder.CloseComponent();
        }

        private void RenderCommandRow(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(759);
            builder.AddComponentParameter(760, "Row", true);
            builder.AddAttribute(761, "ChildContent", (RenderFragment)RenderCommandFields);
            builder.CloseComponent();
        }

        private void RenderCommandFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSelect<ConsoleCommandType?>>(762);
            builder.AddComponentParameter(763, "Margin", Margin.Dense);
            builder.AddComponentParameter(764, "Value", typo);
            builder.AddComponentParameter(765, "ValueChanged", EventCallback.Factory.Create<ConsoleCommandType?>(this, async e => await OnSelectCommandType(e)));
            builder.AddComponentParameter(766, "Style", "line-height:0.9; width:20.5rem;");
            builder.AddComponentParameter(767, "Disabled", job.Locked);
            builder.AddComponentParameter(768, "AnchorOrigin", Origin.BottomCenter);
            builder.AddComponentParameter(769, "Label", "Тип задания");
            builder.AddComponentParameter(770, "Variant", Variant.Outlined);
            builder.AddComponentParameter(771, "Clearable", true);
            builder.AddAttribute(772, "ChildContent", (RenderFragment)RenderCommandItems);
            builder.CloseComponent();
            builder.AddMarkupContent(778, "\r\n\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
            builder.OpenComponent<MudStack>(779);
            builder.AddComponentParameter(780, "Row", true);
            builder.AddComponentParameter(781, "Style", "flex-wrap:nowrap;");
            builder.AddAttribute(782, "ChildContent", (RenderFragment)RenderStartOptions);
            builder.CloseComponent();
        }

        private void RenderCommandItems(RenderTreeBuilder builder)
        {
            if (SelectedOS != null)
            {
                foreach (var cmd in commandList(SelectedOS))
                {
                    builder.OpenComponent<MudSelectItem<ConsoleCommandType?>>(773);
                    builder.AddComponentParameter(774, "Value", cmd);
                    builder.AddComponentParameter(775, "Style", "line-height:0.9;");
                    builder.AddAttribute(776, "ChildContent", (RenderFragment)((itemBuilder) => {
                        itemBuilder.AddContent(777, cmd?.ToName());
                    }));
                    builder.CloseComponent();
                }
            }
        }

        private void RenderStartOptions(RenderTreeBuilder builder)
        {
            if (job.state.NoStarted())
            {
                builder.OpenComponent<MudChipSet<bool>>(783);
                builder.AddComponentParameter(784, "CheckMark", true);
                builder.AddComponentParameter(785, "Style", "flex-wrap:nowrap;margin-top:0.188rem;align-self: center;");
                builder.AddComponentParameter(786, "SelectedValue", job.StartImmediately);
                builder.AddAttribute(787, "ChildContent", (RenderFragment)RenderStartChips);
                builder.CloseComponent();
            }
            if ((job.state.NoStarted() && !job.StartImmediately) || !job.state.NoStarted())
            {
                builder.OpenComponent<MudStack>(806);
                builder.AddComponentParameter(807, "Row", true);
                builder.AddComponentParameter(808, "Class", "pt-1");
                builder.AddComponentParameter(809, "Style", "width:228px;display: grid!important; grid-template-columns: 110px 110px;");
                builder.AddAttribute(810, "ChildContent", (RenderFragment)RenderStartTime);
                builder.CloseComponent();
            }
            if (job.Composite && !job.Locked)
            {
                builder.OpenComponent<MudItem>(842);
                builder.AddComponentParameter(843, "Class", "ml-n2 pl-0");
                builder.AddAttribute(844, "ChildContent", (RenderFragment)BuildNextStepConditionsButton);
                builder.CloseComponent();
            }
        }

        private void RenderStartChips(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudChip<bool>>(788);
            builder.AddComponentParameter(789, "Variant", (Variant?)Variant.Outlined);
            builder.AddComponentParameter(790, "Value", true);
            builder.AddComponentParameter(791, "Disabled", job.Locked);
            builder.AddComponentParameter(792, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Start(true); Refresh(); }));
            builder.AddComponentParameter(793, "Color", (Color?)Color.Info);
            builder.AddAttribute(794, "ChildContent", (RenderFragment)((chipBuilder) => {
                chipBuilder.AddMarkupContent(795, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tНемедленно\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(796, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
            builder.OpenComponent<MudChip<bool>>(797);
            builder.AddComponentParameter(798, "Variant", (Variant?)Variant.Outlined);
            builder.AddComponentParameter(799, "Value", false);
            builder.AddComponentParameter(800, "Disabled", job.Locked);
            builder.AddComponentParameter(801, "id", "atGivenTime");
            builder.AddComponentParameter(802, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { Start(false); Refresh(); }));
            builder.AddComponentParameter(803, "Color", (Color?)Color.Info);
            builder.AddAttribute(804, "ChildContent", (RenderFragment)((chipBuilder) => {
                chipBuilder.AddMarkupContent(805, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tВ заданное время\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
            }));
            builder.CloseComponent();
        }

        private void RenderStartTime(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(811);
            builder.AddComponentParameter(812, "Model", this);
            builder.AddComponentParameter(813, "style", "align-self: center;");
            builder.AddAttribute(814, "ChildContent", new RenderFragment<EditContext>(StartDateContent));
            builder.CloseComponent();
            builder.AddMarkupContent(827, "\r\n\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
            builder.OpenComponent<MudTimePicker>(828);
            builder.AddComponentParameter(829, "Class", "date-time align-self-center mr-6 pr-0");
            builder.AddComponentParameter(830, "Disabled", job.Locked);
            builder.AddComponentParameter(831, "Editable", true);
            builder.AddComponentParameter(832, "Style", "");
            builder.AddComponentParameter(833, "Time", startTime);
            builder.AddComponentParameter(834, "TimeChanged", EventCallback.Factory.Create<TimeSpan?>(this, new Func<TimeSpan?, Task>(OnStartTimeChanged)));
            builder.AddComponentParameter(835, "Mask", (IMask)new DateMask("00:00", 'y', 'M', 'd'));
            builder.AddComponentParameter(836, "ImmediateText", true);
            builder.AddComponentParameter(837, "AmPm", false);
            builder.AddComponentParameter(838, "TimeFormat", "HH:mm");
            builder.AddComponentParameter(839, "Required", true);
            builder.AddComponentParameter(840, "RequiredError", "Обязательное");
            builder.AddComponentReferenceCapture(841, CaptureStartTime);
            builder.CloseComponent();
        }
    }
}

/*
 * Builds parts of the TaskCore component's render tree by hand with RenderTreeBuilder. These parts
 * are the Linux repository autocomplete with its item and empty-list templates, reload buttons for
 * the package and storage autocompletes, and static templates and text selectors for StorageItem
 * pickers that show MsiName() or Name. Instance fragments read component state such as linRepo,
 * job.Locked and selData each time Blazor renders them, so they always show the current state.
 * Reference-capture callbacks store MudAutocomplete and LinuxScripts instances into fields, and
 * the dropdown and reload handlers later pass those fields on, so a captured instance exists only
 * after the owning component has rendered. Each frame carries a fixed sequence number that
 * Blazor's diff uses to match frames across renders.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.WinRepo;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.LinRepo;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class TaskCore : ComponentPlus
    {
        /// <summary>
        /// Emits the repository autocomplete, then a coloured icon when a repository is selected.
        /// Every parameter is read from linRepo and job.Locked on each render, so a new selection
        /// or a lock change appears on the next render without further code.
        /// </summary>
        private void BeforeItemsTemplate_LinuxRepo(RenderTreeBuilder __builder10)
        {
            __builder10.OpenComponent<MudAutocomplete<LinRepository>>(551);
            __builder10.AddComponentParameter(552, "Placeholder", (object)"Выберите репозиторий");
            __builder10.AddComponentParameter(553, "Label", (object)"Репозиторий");
            __builder10.AddComponentParameter(554, "Variant", (object)Variant.Outlined);
            // Clearing is offered only while the job is unlocked. The same flag disables the whole
            // control further down, so a locked job cannot lose or change its repository from
            // here.
            __builder10.AddComponentParameter(555, "Clearable", (object)(job.Locked ? false : true));
            __builder10.AddComponentParameter(556, "Value", (object)linRepo);
            // A pick goes through SelectLinuxRepo, which is responsible for updating linRepo. The
            // Value parameter above only mirrors that field back into the control.
            __builder10.AddComponentParameter(557, "ValueChanged", (object)EventCallback.Factory.Create<LinRepository>((object)this, new System.Func<LinRepository, Task>(this.SelectLinuxRepo)));
            __builder10.AddComponentParameter(558, "SearchFunc", (object)new System.Func<string, CancellationToken, System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<LinRepository>>>(this.SearchLinuxRepo));
            // The clear button selects null through the same SelectLinuxRepo path as a normal
            // pick, so clearing and selecting share one update route.
            __builder10.AddComponentParameter(559, "OnClearButtonClick", (object)EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this,
                    async () => await SelectLinuxRepo(null))
                );
            // Passes the reference captured at the end of this component. The lambda reads the
            // field when clicked, so it sees whatever instance has been captured by then.
            __builder10.AddComponentParameter(560, "OnAdornmentClick", (object)EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this,
                    async () => await OnAutocompleteDropdown(_linRepoAutocomplete))
                );
            __builder10.AddComponentParameter(561, "Margin", (object)Margin.Dense);
            __builder10.AddComponentParameter(562, "Dense", (object)true);
            // The null-conditional lets a cleared (null) value display as empty text instead of
            // throwing.
            __builder10.AddComponentParameter(563, "ToStringFunc", (object)((System.Func<LinRepository, string>)((e) => e?.Name)));
            __builder10.AddComponentParameter(564, "Disabled", (object)job.Locked);
            __builder10.AddAttribute(565, "BeforeItemsTemplate", (object)EmptyBeforeItemsTemplate);
            // The method group is converted to RenderFragment<LinRepository>, so the autocomplete
            // calls RepoItemTemplate once for each search result.
            __builder10.AddAttribute(572, "ItemTemplate", (RenderFragment<LinRepository>)RepoItemTemplate);
            __builder10.AddAttribute(583, "NoItemsTemplate", (object)RepoNoItemsTemplate);
            // Blazor invokes this once the child component instance exists, assigning
            // _linRepoAutocomplete for the adornment handler and any other code that uses that
            // field.
            __builder10.AddComponentReferenceCapture(589, (object __value) => { _linRepoAutocomplete = (MudBlazor.MudAutocomplete<Welletec.GARVANEX.LinRepo.LinRepository>)__value; });
            __builder10.CloseComponent();

            // The marker icon sits outside the autocomplete and appears only for a chosen
            // repository. Its colour comes from GetRepoColor for that repository.
            if (linRepo is not null)
            {
                __builder10.OpenComponent<MudIcon>(590);
                // The negative top-margin utility class lifts the icon up beside the field instead
                // of leaving it below the field.
                __builder10.AddComponentParameter(591, "Class", (object)"ml-2 z-10 mt-n12");
                __builder10.AddComponentParameter(592, "Icon", (object)"<path d=\"M11 21h-1l1-7H7.5c-.58 0-.57-.32-.38-.66.19-.34.05-.08.07-.12C8.48 10.94 10.42 7.54 13 3h1l-1 7h3.5c.49 0 .56.33.47.51l-.07.15C12.96 17.55 11 21 11 21z\"/>");
                __builder10.AddComponentParameter(593, "Size", (object)Size.Medium);
                __builder10.AddComponentParameter(594, "Color", (object)GetRepoColor(linRepo));
                __builder10.CloseComponent();
            }
        }

        /// <summary>
        /// Returns a per-item fragment laid out as a row: an icon coloured by GetRepoColor for this
        /// repository, followed by the repository name.
        /// </summary>
        private RenderFragment RepoItemTemplate(LinRepository e)
        {
            return builder =>
            {
                builder.OpenComponent<MudStack>(573);
                builder.AddComponentParameter(574, "Row", (object)true);
                builder.AddAttribute(575, "ChildContent", (RenderFragment)(__builder11 =>
                {
                    __builder11.OpenComponent<MudIcon>(576);
                    __builder11.AddComponentParameter(577, "Icon", (object)"<path d=\"M11 21h-1l1-7H7.5c-.58 0-.57-.32-.38-.66.19-.34.05-.08.07-.12C8.48 10.94 10.42 7.54 13 3h1l-1 7h3.5c.49 0 .56.33.47.51l-.07.15C12.96 17.55 11 21 11 21z\"/>");
                    __builder11.AddComponentParameter(578, "Color", (object)GetRepoColor(e));
                    __builder11.CloseComponent();
                    __builder11.AddMarkupContent(579, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
                    __builder11.OpenComponent<MudText>(580);
                    __builder11.AddAttribute(581, "ChildContent", (RenderFragment)(__builder12 =>
                    {
                        // e may be null here; the null-conditional then yields empty text rather
                        // than an exception.
                        __builder12.AddContent(582, e?.Name);
                    }));
                    __builder11.CloseComponent();
                }));
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// Shows the no-results message only when no repository is selected. With a repository
        /// selected and no matches, the list area stays empty. Being an expression-bodied property,
        /// each access creates a new delegate.
        /// </summary>
        private RenderFragment RepoNoItemsTemplate => (builder) =>
        {
            if (linRepo is null)
            {
                builder.OpenComponent<MudText>(584);
                builder.AddComponentParameter(585, "Align", (object)Align.Center);
                builder.AddComponentParameter(586, "Class", (object)"px-4 py-1");
                builder.AddAttribute(587, "ChildContent", (RenderFragment)(__builder11 =>
                {
                    __builder11.AddMarkupContent(588, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tРезультатов по запросу не найдено\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
                }));
                builder.CloseComponent();
            }
        };

        /// <summary>
        /// Wraps a reload button in a MudItem. Clicking calls HotMaxItemsReload with whatever
        /// _debPackageAutocomplete holds at click time, because the lambda reads the field when
        /// invoked, not when rendered.
        /// </summary>
        private RenderFragment HotMaxItemsReloadSomeTooltip
        {
            get =>
                builder10 =>
                {
                    builder10.OpenComponent<MudItem>(618);
                    builder10.AddAttribute(619, "ChildContent", (RenderFragment)(__builder11 =>
                    {
                        __builder11.OpenComponent<MudButton>(620);
                        __builder11.AddComponentParameter(621, "OnClick", (object)EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this,
                                async () => await HotMaxItemsReload(_debPackageAutocomplete))
                            );
                        __builder11.AddAttribute(622, "ChildContent", (RenderFragment)_hotMaxItemsReloadButtonContent);
                        __builder11.CloseComponent();
                    }));
                    builder10.CloseComponent();
                };
        }

        /// <summary>
        /// Chooses between two messages by linRepo: one saying no repository is chosen, one
        /// reporting no matches. The branches use separate sequence ranges (625–629 and 630–634),
        /// so when linRepo changes Blazor replaces the text frame instead of patching it.
        /// </summary>
        private RenderFragment LinuxPackageNoItemsTemplate
        {
            get =>
                builder9 =>
                {
                    if (linRepo is null)
                    {
                        builder9.OpenComponent<MudText>(625);
                        builder9.AddComponentParameter(626, "Align", (object)Align.Center);
                        builder9.AddComponentParameter(627, "Class", (object)"px-4 py-1");
                        builder9.AddAttribute(628, "ChildContent", (RenderFragment)(__builder10 =>
                        {
                            __builder10.AddMarkupContent(629, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tРепозиторий не выбран\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
                        }));
                        builder9.CloseComponent();
                    }
                    else
                    {
                        builder9.OpenComponent<MudText>(630);
                        builder9.AddComponentParameter(631, "Align", (object)Align.Center);
                        builder9.AddComponentParameter(632, "Class", (object)"px-4 py-1");
                        builder9.AddAttribute(633, "ChildContent", (RenderFragment)(__builder10 =>
                        {
                            __builder10.AddMarkupContent(634, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tРезультатов по запросу не найдено\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
                        }));
                        builder9.CloseComponent();
                    }
                };
        }

        /// <summary>
        /// Opens the package autocomplete's dropdown through the shared OnAutocompleteDropdown
        /// helper.
        /// </summary>
        private async Task OnLinuxPackageDropdown()
        {
            await OnAutocompleteDropdown(_debPackageAutocomplete);
        }

        /// <summary>
        /// Clears by selecting string.Empty, not null, so OnLinuxPackageSelect always receives a
        /// string.
        /// </summary>
        private async Task OnLinuxPackageClear()
        {
            await OnLinuxPackageSelect(string.Empty);
        }

        /// <summary>
        /// Reference-capture target for the package autocomplete. The cast throws
        /// InvalidCastException if the captured component is not a MudAutocomplete&lt;string&gt;.
        /// </summary>
        private void CaptureDebPackageAutocomplete(object __value)
        {
            _debPackageAutocomplete = (MudBlazor.MudAutocomplete<string>)__value;
        }

        /// <summary>
        /// Passes an empty version string to OnLinuxPackageVersionSelect and returns its task
        /// directly, without awaiting it here.
        /// </summary>
        private System.Threading.Tasks.Task MsiDetails_Click()
        {
            return OnLinuxPackageVersionSelect(string.Empty);
        }

        /// <summary>
        /// Stores the captured LinuxScripts instance. CaptureLinuxScriptsSecondary writes the same
        /// field, so the capture that runs last decides its value.
        /// </summary>
        private void CaptureLinuxScripts(object __value)
        {
            linScripts = (LinuxScripts)__value;
        }

        /// <summary>
        /// Targets _debPackageAutocomplete, the same instance that OnLinuxPackageDropdown opens.
        /// </summary>
        private async Task OnScriptPackageDropdown()
        {
            await OnAutocompleteDropdown(_debPackageAutocomplete);
        }

        /// <summary>
        /// Clears the product by passing null to OnSelectProduct.
        /// </summary>
        private async Task OnProductClear()
        {
            await OnSelectProduct(null);
        }

		/// <summary>
		/// Shows the no-results message only while selData.Package.Item is null. Rendering requires
		/// selData and its Package to be non-null, since both are dereferenced.
		/// </summary>
		private RenderFragment LinResultNotFound => builder =>
			{
				if (selData.Package.Item is null)
				{
					builder.OpenComponent<MudText>(693);
					builder.AddComponentParameter(694, "Align", (object)Align.Center);
					builder.AddComponentParameter(695, "Class", (object)"px-4 py-1");
					builder.AddAttribute(696, "ChildContent", (RenderFragment)(__builder10 =>
					{
						__builder10.AddMarkupContent(697, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tРезультатов по запросу не найдено\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
					}));
					builder.CloseComponent();
				}
			};

        /// <summary>
        /// Same layout as HotMaxItemsReloadSomeTooltip, but it reloads the storage item
        /// autocomplete and uses its own button content.
        /// </summary>
        private RenderFragment StorageItemsReloadButton
        {
            get =>
                builder9 =>
                {
                    builder9.OpenComponent<MudItem>(699);
                    builder9.AddAttribute(700, "ChildContent", (RenderFragment)(__builder10 =>
                    {
                        __builder10.OpenComponent<MudButton>(701);
                        __builder10.AddComponentParameter(702, "OnClick", (object)EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this,
                                async () => await HotMaxItemsReload(_storageItemAutocomplete))
                            );
                        __builder10.AddAttribute(703, "ChildContent", (RenderFragment)_storageItemsReloadButtonContent);
                        __builder10.CloseComponent();
                    }));
                    builder9.CloseComponent();
                };
        }

        /// <summary>
        /// Reference-capture target for the StorageItem autocomplete that StorageItemsReloadButton
        /// passes to HotMaxItemsReload.
        /// </summary>
        private void CaptureStorageItemAutocomplete(object __value)
        {
            _storageItemAutocomplete = (MudBlazor.MudAutocomplete<Welletec.GARVANEX.Common.StorageItem>)__value;
        }

        private void CaptureLinuxScriptsSecondary(object __value)
        {
            linScripts = (LinuxScripts)__value;
        }

        /// <summary>
        /// Reference-capture target for a single LinuxScript, kept in its own field apart from
        /// linScripts.
        /// </summary>
        private void SetLinuxScript(object __value)
        {
            linScript = (LinuxScript)__value;
        }

        /// <summary>
        /// Text selector for the package autocomplete. A null item gives null, an item whose
        /// MsiName() returns null gives "", and any other item gives its MsiName value.
        /// </summary>
        private static readonly System.Func<StorageItem, string> PackageMsiNameText =
            (e) => e is null ? null : e.MsiName() ?? "";

        /// <summary>
        /// Static and readonly, so every TaskCore shares one fragment instance. This is possible
        /// only because the fragment reads no instance state.
        /// </summary>
        private static readonly RenderFragment PackageStartTypingHint = builder =>
        {
            builder.OpenComponent<MudText>(48);
            builder.AddComponentParameter(49, "Color", (object)Color.Default);
            builder.AddComponentParameter(50, "Style", (object)"text-align:center;color:#90A4AE;");
            builder.AddComponentParameter(51, "Class", (object)"px-4 py-1");
            builder.AddAttribute(52, "ChildContent", (RenderFragment)(__builder9 =>
            {
                __builder9.AddMarkupContent(53, "<span class=\"i-asconcsc-xs i-asconcsc-search-comp\"></span> Начните вводить название\r\n\t\t\t\t\t\t\t\t\t\t\t");
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Static per-item template: the MsiName in a column 70% wide, then the repository name. A
        /// null item renders both texts as null.
        /// </summary>
        private static RenderFragment PackageItemTemplate(StorageItem e) => builder =>
        {
            builder.OpenComponent<MudStack>(55);
            builder.AddComponentParameter(56, "Row", (object)true);
            builder.AddAttribute(57, "ChildContent", (RenderFragment)(__builder9 =>
            {
                __builder9.OpenComponent<MudText>(58);
                __builder9.AddComponentParameter(59, "Style", (object)"width: 70%");
                __builder9.AddAttribute(60, "ChildContent", (RenderFragment)(__builder10 =>
                {
                    __builder10.AddContent(61, e?.MsiName());
                }));
                __builder9.CloseComponent();
                __builder9.AddMarkupContent(62, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
                __builder9.OpenComponent<MudText>(63);
                __builder9.AddAttribute(64, "ChildContent", (RenderFragment)(__builder10 =>
                {
                    // A null item gives null. If StringExtensions.Empty reports RepoName as empty,
                    // a fixed label is shown instead; otherwise RepoName itself is shown.
                    __builder10.AddContent(65, e is null ? null : Welletec.GARVANEX.Common.StringExtensions.Empty(e.RepoName) ? "Имя репозитория не определено" : e.RepoName);
                }));
                __builder9.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Static caption fragments. AddMarkupContent inserts them as raw markup, so their text
        /// must remain valid markup.
        /// </summary>
        private static readonly RenderFragment PackageShowAllContent = builder =>
        {
            builder.AddMarkupContent(78, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\tПоказать все\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
        };

        private static readonly RenderFragment PackageArchivedContent = builder =>
        {
            builder.AddMarkupContent(90, "Пакет в архиве");
        };

        private static readonly RenderFragment FileArchivedContent = builder =>
        {
            builder.AddMarkupContent(115, "Файл в архиве");
        };

        /// <summary>
        /// Same rule as PackageMsiNameText: a null item gives null, and a null MsiName gives "".
        /// </summary>
        private static readonly System.Func<StorageItem, string> ReinstallMsiNameText =
            (e) => e is null ? null : e.MsiName() ?? "";

        private static readonly RenderFragment ReinstallStartTypingHint = builder =>
        {
            builder.OpenComponent<MudText>(141);
            builder.AddComponentParameter(142, "Color", (object)Color.Default);
            builder.AddComponentParameter(143, "Style", (object)"text-align:center;color:#90A4AE;");
            builder.AddComponentParameter(144, "Class", (object)"px-4 py-1");
            builder.AddAttribute(145, "ChildContent", (RenderFragment)(__builder9 =>
            {
                __builder9.AddMarkupContent(146, "<span class=\"i-asconcsc-xs i-asconcsc-search-comp\"></span>\r\n\t\t\t\t\t\t\t\t\t\t\t\tНачните вводить название\r\n\t\t\t\t\t\t\t\t\t\t\t");
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Requires a non-null item, since MsiName() is called on it directly.
        /// </summary>
        private static RenderFragment ReinstallItemTemplate(StorageItem reinstallContext) => builder =>
        {
            builder.OpenComponent<MudText>(148);
            builder.AddComponentParameter(149, "Color", (object)Color.Dark);
            builder.AddAttribute(150, "ChildContent", (RenderFragment)(__builder9 =>
            {
                __builder9.AddContent(151, reinstallContext.MsiName());
            }));
            builder.CloseComponent();
        };

        private static readonly RenderFragment ReinstallShowAllContent = builder =>
        {
            builder.AddMarkupContent(171, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\tПоказать все\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
        };

        private static readonly RenderFragment ReinstallArchivedContent = builder =>
        {
            builder.AddMarkupContent(181, "Пакет в архиве");
        };

        /// <summary>
        /// Uses the item's Name rather than MsiName(). A null item gives null, and a null Name
        /// gives "".
        /// </summary>
        private static readonly System.Func<StorageItem, string> FileNameText =
            (e) => e is null ? null : e.Name ?? "";

        /// <summary>
        /// Same hint as PackageStartTypingHint, with its own sequence numbers.
        /// </summary>
        private static readonly RenderFragment FileStartTypingHint = builder =>
        {
            builder.OpenComponent<MudText>(216);
            builder.AddComponentParameter(217, "Color", (object)Color.Default);
            builder.AddComponentParameter(218, "Style", (object)"text-align:center;color:#90A4AE;");
            builder.AddComponentParameter(219, "Class", (object)"px-4 py-1");
            builder.AddAttribute(220, "ChildContent", (RenderFragment)(__builder10 =>
            {
                __builder10.AddMarkupContent(221, "<span class=\"i-asconcsc-xs i-asconcsc-search-comp\"></span> Начните вводить название\r\n\t\t\t\t\t\t\t\t\t\t\t\t");
            }));
            builder.CloseComponent();
        };
	}
}

/*
 * Builds parts of the TaskCore component's UI directly with RenderTreeBuilder. These parts are row
 * templates for executable, reconfiguration and uninstall item pickers, short text fragments
 * ("show all", archive, search prompts), a patch-package autocomplete with its script editor, and
 * "file not found" captions for install parameters. The static helpers either write straight into
 * a builder they receive or return a RenderFragment that closes over a StorageItem or parameter,
 * so other parts of the class can hand them to MudBlazor templates. RenderedMspAutocomplete is the
 * only instance method: it reads job.Locked and selData, wires callbacks on this component, and
 * stores the rendered children in MspAutocomplete and HfixScripts. Each numeric first argument is
 * a sequence number that Blazor's diff uses to match output between renders, so it must stay
 * constant for its call site.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.LinRepo;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Proto;

namespace Welletec.GARVANEX.Console.Components;

public partial class TaskCore : ComponentPlus
{
    /// <summary>
    /// Returns a horizontal row for one executable: the item name at 70% width, then its repository
    /// name. When RepoName.Empty() is true, the row shows a fixed Russian "repository name not
    /// defined" text instead. A null exeContext still renders the row, but both texts get null
    /// content and appear blank.
    /// </summary>
    private static RenderFragment RenderExeItem(StorageItem exeContext)
    {
        return (__builder9) =>
        {
            __builder9.OpenComponent<MudStack>(223);
            __builder9.AddComponentParameter(224, "Row", true);
            __builder9.AddAttribute(225, "ChildContent", (RenderFragment)((__builder10) =>
            {
                __builder10.OpenComponent<MudText>(226);
                __builder10.AddComponentParameter(227, "Style", "width: 70%");
                __builder10.AddAttribute(228, "ChildContent", (RenderFragment)((__builder11) =>
                {
                    __builder11.AddContent(229, exeContext == null ? null : exeContext.Name);
                }
                ));
                __builder10.CloseComponent();
                // Whitespace text node between the two texts; it has its own sequence number, so
                // removing it would not renumber the neighbouring components.
                __builder10.AddMarkupContent(230, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
                __builder10.OpenComponent<MudText>(231);
                __builder10.AddAttribute(232, "ChildContent", (RenderFragment)((__builder11) =>
                {
                    __builder11.AddContent(233, exeContext == null ? null : (exeContext.RepoName.Empty() ? "Имя репозитория не определено" : exeContext.RepoName));
                }
                ));
                __builder10.CloseComponent();
            }
            ));
            __builder9.CloseComponent();
        };
    }
    /// <summary>
    /// Writes the "Показать все" ("show all") caption with surrounding whitespace; the static
    /// method signature lets it be wrapped as a RenderFragment.
    /// </summary>
    private static void ExeShowAllContent(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(246, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tПоказать все\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
    }
    private static void ExeArchiveContent(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(256, "Файл в архиве");
    }
    /// <summary>
    /// Null-safe display text: a null item yields null instead of throwing, otherwise the installed
    /// product name.
    /// </summary>
    private static string? ReconfigItemText(StorageItem? e) => e?.InstalledProductName();
    /// <summary>
    /// Search prompt: a centred grey MudText with an icon span and "start typing the name". The
    /// same markup is repeated in the other *SearchHint helpers and inline in the patch
    /// autocomplete; those copies differ only in sequence numbers.
    /// </summary>
    private static void ReconfigSearchHint(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(286);
        builder.AddComponentParameter(287, "Color", MudBlazor.Color.Default);
        builder.AddComponentParameter(288, "Style", "text-align:center;color:#90A4AE;");
        builder.AddComponentParameter(289, "Class", "px-4 py-1");
        builder.AddAttribute(290, "ChildContent", (RenderFragment)((__builder10) =>
        {
            __builder10.AddMarkupContent(291, "<span class=\"i-asconcsc-xs i-asconcsc-search-comp\"></span> Начните вводить название");
        }
        ));
        builder.CloseComponent();
    }
    /// <summary>
    /// Describes an item for reconfiguration. For installer items it renders a vertical stack with
    /// the product name and a caption saying the software's developer does not provide for changing
    /// its components. Other items get a single dark-coloured name. The early return keeps the two
    /// branches exclusive. Unlike RenderExeItem, reconfigContext is dereferenced without a null
    /// check, so callers must pass an item.
    /// </summary>
    private static RenderFragment RenderReconfigInfo(StorageItem reconfigContext)
    {
        return (builder) =>
        {
            if (reconfigContext.Installer)
            {
                builder.OpenComponent<MudStack>(293);
                builder.AddComponentParameter(294, "Row", (bool)(false));
                builder.AddAttribute(295, "ChildContent", (RenderFragment)((__builder10) =>
                {
                    __builder10.OpenComponent<MudStack>(296);
                    __builder10.AddComponentParameter(297, "Row", (bool)(true));
                    __builder10.AddAttribute(298, "ChildContent", (RenderFragment)((__builder11) =>
                    {
                        __builder11.OpenComponent<MudText>(299);
                        __builder11.AddComponentParameter(300, "Color", MudBlazor.Color.Default);
                        __builder11.AddAttribute(301, "ChildContent", (RenderFragment)((__builder12) =>
                        {
                            __builder12.AddContent(302, reconfigContext.InstalledProductName());
                        }
                        ));
                        __builder11.CloseComponent();
                    }
                    ));
                    __builder10.CloseComponent();
                    __builder10.AddMarkupContent(303, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
                    __builder10.OpenComponent<MudText>(304);
                    __builder10.AddComponentParameter(305, "Typo", Typo.caption);
                    __builder10.AddComponentParameter(306, "Color", MudBlazor.Color.Default);
                    // ml-6 indents the caption under the name and the negative top margin mt-n6
                    // pulls it up, closer to the name row.
                    __builder10.AddComponentParameter(307, "Class", (string)("ml-6 mt-n6"));
                    __builder10.AddAttribute(308, "ChildContent", (RenderFragment)((__builder11) =>
                    {
                        __builder11.AddMarkupContent(309, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tИзменение состава не предусмотрено разработчиком ПО\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
                    }
                    ));
                    __builder10.CloseComponent();
                }
                ));
                builder.CloseComponent();
                return;
            }
            builder.OpenComponent<MudText>(310);
            builder.AddComponentParameter(311, "Color", MudBlazor.Color.Dark);
            builder.AddAttribute(312, "ChildContent", (RenderFragment)((__builder9) =>
            {
                __builder9.AddContent(313, reconfigContext.InstalledProductName());
            }
            ));
            builder.CloseComponent();
        };
    }
    /// <summary>
    /// Same "show all" caption as ExeShowAllContent, with its own sequence number for the
    /// reconfiguration list.
    /// </summary>
    private static void ReconfigShowAllContent(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(336, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tПоказать все\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
    }
    private static void ReconfigArchiveContent(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(346, "Пакет в архиве");
    }
    /// <summary>
    /// Same null-safe product-name text as ReconfigItemText, used for the uninstall list.
    /// </summary>
    private static string? UninstallItemText(StorageItem? e) => e?.InstalledProductName();
    /// <summary>
    /// Describes an item for uninstallation. Installer items show the product name in a colour
    /// chosen by QuietUninstall and, only when quiet uninstall is unsupported, a caption saying the
    /// developer does not provide one. Example: Installer=true, QuietUninstall=false gives a
    /// Default-coloured name plus the caption. Installer=true, QuietUninstall=true gives a Dark
    /// name and no caption. Installer=false always gives a single Dark name.
    /// </summary>
    private static RenderFragment RenderUninstallInfo(StorageItem uninstallContext)
    {
        return (builder) =>
        {
            if (uninstallContext.Installer)
            {
                builder.OpenComponent<MudStack>(384);
                builder.AddComponentParameter(385, "Row", (bool)(false));
                builder.AddAttribute(386, "ChildContent", (RenderFragment)((__builder10) =>
                {
                    __builder10.OpenComponent<MudStack>(387);
                    __builder10.AddComponentParameter(388, "Row", (bool)(true));
                    __builder10.AddAttribute(389, "ChildContent", (RenderFragment)((__builder11) =>
                    {
                        __builder11.OpenComponent<MudText>(390);
                        // Dark marks items that can be removed quietly; Default mutes the ones
                        // that cannot.
                        __builder11.AddComponentParameter(391, "Color", uninstallContext.QuietUninstall ? MudBlazor.Color.Dark : MudBlazor.Color.Default);
                        __builder11.AddAttribute(392, "ChildContent", (RenderFragment)((__builder12) =>
                        {
                            __builder12.AddContent(393, uninstallContext.InstalledProductName());
                        }
                        ));
                        __builder11.CloseComponent();
                    }
                    ));
                    __builder10.CloseComponent();
                    // The caption is a sibling inside the outer vertical stack, so it appears
                    // below the name row only in the non-quiet case.
                    if (!uninstallContext.QuietUninstall)
                    {
                        __builder10.OpenComponent<MudText>(394);
                        __builder10.AddComponentParameter(395, "Typo", Typo.caption);
                        __builder10.AddComponentParameter(396, "Color", MudBlazor.Color.Default);
                        __builder10.AddComponentParameter(397, "Class", (string)("ml-6 mt-n6"));
                        __builder10.AddAttribute(398, "ChildContent", (RenderFragment)((__builder11) =>
                        {
                            __builder11.AddMarkupContent(399, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\tТихое удаление не предусмотрено разработчиком ПО\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
                        }
                        ));
                        __builder10.CloseComponent();
                    }
                }
                ));
                builder.CloseComponent();
                return;
            }
            builder.OpenComponent<MudText>(400);
            builder.AddComponentParameter(401, "Color", MudBlazor.Color.Dark);
            builder.AddAttribute(402, "ChildContent", (RenderFragment)((__builder9) =>
            {
                __builder9.AddContent(403, uninstallContext.InstalledProductName());
            }
            ));
            builder.CloseComponent();
        };
    }
    private static void UninstallSearchHint(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(405);
        builder.AddComponentParameter(406, "Color", MudBlazor.Color.Default);
        builder.AddComponentParameter(407, "Style", "text-align:center;color:#90A4AE;");
        builder.AddComponentParameter(408, "Class", "px-4 py-1");
        builder.AddAttribute(409, "ChildContent", (RenderFragment)((__builder10) =>
        {
            __builder10.AddMarkupContent(410, "<span class=\"i-asconcsc-xs i-asconcsc-search-comp\"></span> Начните вводить название");
        }
        ));
        builder.CloseComponent();
    }
    private static void UninstallShowAllContent(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(435, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tПоказать все\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
    }
    /// <summary>
    /// Renders the patch-package picker, a red status line, and, once a package is chosen, the
    /// script editor. job.Locked drives the read-only state throughout: it disables the
    /// autocomplete, removes its clear button and makes the scripts read-only. Selection, clearing
    /// and adornment clicks are routed to this component's handlers.
    /// </summary>
    private void RenderedMspAutocomplete(RenderTreeBuilder builder, WinInstallPatchParameter hfixParam)
    {
        builder.OpenComponent<MudAutocomplete<StorageItem>>(453);
        // The placeholder comes from ConsoleUtils.GetPlaceholder, given the lock flag, a "choose a
        // product from the list" prompt and hfixParam.Description.
        builder.AddComponentParameter(454, "Placeholder", ConsoleUtils.GetPlaceholder(job.Locked, "Выберите продукт из списка", hfixParam.Description, ""));
        builder.AddComponentParameter(455, "Label", "Пакет установки");
        builder.AddComponentParameter(456, "Variant", Variant.Outlined);
        builder.AddComponentParameter(457, "Clearable", !job.Locked);
        builder.AddComponentParameter(458, "MaxItems", selData.MaxAutocompleteItems);
        builder.AddComponentParameter(459, "Style", "border: 5px #c4c4c4 solid;padding: 0.938rem;border-radius: 0.625rem;");
        builder.AddComponentParameter(460, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnToggleMspRepoState));
        // With a null selData the bound value is null, so the box shows empty.
        builder.AddComponentParameter(461, "Value", selData?.Package.Item);
        builder.AddComponentParameter(462, "ValueChanged", EventCallback.Factory.Create<StorageItem>(this, OnMspSelectedChanged));
        // SearchMsp supplies the items for the typed text; MaxItems above caps how many are
        // listed.
        builder.AddComponentParameter(463, "SearchFunc", SearchMsp);
        builder.AddComponentParameter(464, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearErrorMsp));
        builder.AddComponentParameter(465, "Margin", Margin.Dense);
        builder.AddComponentParameter(466, "Dense", true);
        // Text shown for an item: null item gives null, otherwise MspName(), falling back to an
        // empty string when that returns null.
        builder.AddComponentParameter(467, "ToStringFunc", (StorageItem? e) => e == null ? null : e.MspName() ?? "");
        builder.AddComponentParameter(468, "Disabled", job.Locked);
        // Inline copy of the search prompt shown above the item list.
        builder.AddAttribute(469, "BeforeItemsTemplate", new RenderFragment((__builder9) =>
        {
            __builder9.OpenComponent<MudText>(470);
            __builder9.AddComponentParameter(471, "Color", MudBlazor.Color.Default);
            __builder9.AddComponentParameter(472, "Style", "text-align:center;color:#90A4AE;");
            __builder9.AddComponentParameter(473, "Class", "px-4 py-1");
            __builder9.AddAttribute(474, "ChildContent", (RenderFragment)((__builder10) =>
            {
                __builder10.AddMarkupContent(475, "<span class=\"i-asconcsc-xs i-asconcsc-search-comp\"></span> Начните вводить название");
            }
            ));
            __builder9.CloseComponent();
        }
        ));
        builder.AddAttribute(476, "NoItemsTemplate", new RenderFragment(MspNoItemsTemplate));
        builder.AddAttribute(482, "MoreItemsTemplate", new RenderFragment(MspMoreItemsTemplate));
        // MspAutocomplete is set only when Blazor attaches the rendered component, so it is not
        // updated before this render has been applied.
        builder.AddComponentReferenceCapture(489, (__value) => { MspAutocomplete = (MudAutocomplete<StorageItem>)__value; });
        builder.CloseComponent();
        // Only one status line appears, and "file not found" wins over "in archive". The not-found
        // text is hidden while the job is locked; the archive text is not. Example: NotFound=true,
        // locked, archived item selected: the archive line shows.
        if (hfixParam.NotFound && !job.Locked)
        {
            builder.OpenComponent<MudText>(490);
            builder.AddComponentParameter(491, "Style", "height:20px; color:#FF5252;");
            builder.AddAttribute(492, "ChildContent", (RenderFragment)((__builder9) =>
            {
                __builder9.AddMarkupContent(493, "Файл не найден: ");
                // Appends the missing path after the "File not found:" label.
                __builder9.AddContent(494, hfixParam.NotFoundFilePath);
            }
            ));
            builder.CloseComponent();
        }
        else if (selData?.Package.Item?.IsArchive == true)
        {
            builder.OpenComponent<MudText>(495);
            builder.AddComponentParameter(496, "Style", "height:20px; color:#FF5252;");
            builder.AddAttribute(497, "ChildContent", (RenderFragment)((__builder9) =>
            {
                __builder9.AddMarkupContent(498, "Пакет в архиве");
            }
            ));
            builder.CloseComponent();
        }
        // The script editor appears only when a package item is selected. It shares selData and
        // hfixParam, hides its repository control, and reports edits through OnScriptUpdated.
        if (selData?.Package?.Item != null)
        {
            builder.OpenComponent<WindowsScripts>(499);
            builder.AddComponentParameter(500, "scriptLabel", "Установка хотфикса");
            builder.AddComponentParameter(501, "selData", selData);
            builder.AddComponentParameter(502, "winParam", hfixParam);
            builder.AddComponentParameter(503, "ScriptReadOnly", job.Locked);
            builder.AddComponentParameter(504, "RepoVisible", false);
            builder.AddComponentParameter(505, "OnParameterChanged", EventCallback.Factory.Create(this, OnScriptUpdated));
            // HfixScripts is captured the same way as MspAutocomplete and is set only while a
            // package is selected.
            builder.AddComponentReferenceCapture(506, (__value) => { HfixScripts = (WindowsScripts)__value; });
            builder.CloseComponent();
        }
    }
    private static void MspShowAllContent(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(488, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tПоказать все\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
    }
    /// <summary>
    /// Repository display text: the name indented by four spaces; a null repository gives null.
    /// </summary>
    private static string? RepositoryText(LinRepository? e) => e == null ? null : "    " + e.Name;
    private static void RepositorySearchHint(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(566);
        builder.AddComponentParameter(567, "Color", MudBlazor.Color.Default);
        builder.AddComponentParameter(568, "Style", "text-align:center;color:#90A4AE;");
        builder.AddComponentParameter(569, "Class", "px-4 py-1");
        builder.AddAttribute(570, "ChildContent", (RenderFragment)((__builder11) =>
        {
            __builder11.AddMarkupContent(571, "<span class=\"i-asconcsc-xs i-asconcsc-search-comp\"></span> Начните вводить название");
        }
        ));
        builder.CloseComponent();
    }
    private static void ProductSearchHint(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(611);
        builder.AddComponentParameter(612, "Color", MudBlazor.Color.Default);
        builder.AddComponentParameter(613, "Style", "text-align:center;color:#90A4AE;");
        builder.AddComponentParameter(614, "Class", "px-4 py-1");
        builder.AddAttribute(615, "ChildContent", (RenderFragment)((__builder10) =>
        {
            __builder10.AddMarkupContent(616, "<span class=\"i-asconcsc-xs i-asconcsc-search-comp\"></span> Начните вводить название");
        }
        ));
        builder.CloseComponent();
    }
    private static void ProductShowAllContent(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(623, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tПоказать все\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
    }
    /// <summary>
    /// Product-name text for repository-path items, null-safe like the other *Text helpers.
    /// </summary>
    private static string? RepositoryPathText(StorageItem? e) => e?.InstalledProductName();
    private static void RepositoryPathSearchHint(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(686);
        builder.AddComponentParameter(687, "Color", MudBlazor.Color.Default);
        builder.AddComponentParameter(688, "Style", "text-align:center;color:#90A4AE;");
        builder.AddComponentParameter(689, "Class", "px-4 py-1");
        builder.AddAttribute(690, "ChildContent", (RenderFragment)((__builder10) =>
        {
            __builder10.AddMarkupContent(691, "<span class=\"i-asconcsc-xs i-asconcsc-search-comp\"></span> Начните вводить название");
        }
        ));
        builder.CloseComponent();
    }
    private static void RepositoryPathShowAllContent(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(704, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\tПоказать все\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");
    }
    /// <summary>
    /// Small, shadowless "upload file" floating button with an inline SVG icon. HtmlTag "label"
    /// makes it render as an HTML label. It has no click handler here, so clicking it does
    /// something only through a control the label is tied to.
    /// </summary>
    private static void RenderAddFileToRepositories(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudFab>(741);
        builder.AddComponentParameter(742, "DropShadow", (bool)(false));
        builder.AddComponentParameter(743, "HtmlTag", (string)("label"));
        builder.AddComponentParameter(744, "Color", MudBlazor.Color.Info);
        builder.AddComponentParameter(745, "StartIcon", (string)("<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>"));
        builder.AddComponentParameter(746, "Label", (string)("Загрузить файл"));
        builder.AddComponentParameter(747, "Size", Size.Small);
        builder.AddComponentParameter(748, "Style", (string)("text-transform: none;"));
        builder.CloseComponent();
    }
    /// <summary>
    /// Builds a filter predicate: a case-insensitive, culture-invariant substring test on the item
    /// name. Example: value "setup" matches "MySetup.exe". An empty value matches every item, a
    /// null value makes Contains throw ArgumentNullException, and an item with a null Name throws
    /// when tested.
    /// </summary>
    private static Func<StorageItem, bool> NameContains(string value)
    {
        return (sc) => sc.Name.Contains(value, StringComparison.InvariantCultureIgnoreCase);
    }
    /// <summary>
    /// Caption for the first install file: "File not found:" followed by NotFoundFilePath.
    /// </summary>
    private static RenderFragment InstallFileNotFound(WinInstallProductParameter winstParam)
    {
        return (__builder8) =>
        {
            __builder8.AddMarkupContent(84, "Файл не найден: ");
            __builder8.AddContent(85, winstParam.NotFoundFilePath);
        };
    }
    /// <summary>
    /// Same caption for the second install file; it reads NotFoundFilePath2 and uses its own
    /// sequence numbers, so both captions can appear in one render.
    /// </summary>
    private static RenderFragment InstallSecondFileNotFound(WinInstallProductParameter winstParam)
    {
        return (__builder8) =>
        {
            __builder8.AddMarkupContent(110, "Файл не найден: ");
            __builder8.AddContent(111, winstParam.NotFoundFilePath2);
        };
    }
}

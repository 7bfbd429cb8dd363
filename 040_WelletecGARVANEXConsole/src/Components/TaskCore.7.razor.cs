using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.StaticFiles;
using System.Text.Json;
using System.IO.Compression;
#if LIN
using Welletec.GARVANEX.LinRepo;
#endif
#if WIN
using Welletec.GARVANEX.WinRepo;
#endif
using System.Security.Cryptography.X509Certificates;

namespace Welletec.GARVANEX.Console.Components;

public partial class TaskCore : ComponentPlus
{
    RenderFragment CreateInstallProductBody(InstallProductParameter instParam) => builder =>
    {
        if (!job.Locked)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", false);
            builder.AddAttribute(2, "ChildContent", new RenderFragment(InstallProductSelectorContent));
            builder.CloseComponent();
        }
        builder.OpenComponent<MudAutocomplete<string>>(3);
        builder.AddComponentParameter(4, "Placeholder", ConsoleUtils.GetPlaceholder(job.Locked, "Выберите продукт из списка", instParam.Description));
        builder.AddComponentParameter(5, "Label", "Пакет установки");
        builder.AddComponentParameter(6, "Style", "border: 5px #c4c4c4 solid;padding: 0.938rem;border-radius: 0.625rem;");
        builder.AddComponentParameter(7, "Variant", Variant.Outlined);
        builder.AddComponentParameter(8, "Clearable", !job.Locked);
        builder.AddComponentParameter(9, "MaxItems", selData.MaxAutocompleteItems);
        builder.AddComponentParameter(10, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OnLinuxPackagesAdornmentClick)));
        builder.AddComponentParameter(11, "Margin", Margin.Dense);
        builder.AddComponentParameter(12, "Dense", true);
        builder.AddComponentParameter(13, "Value", instParam.PackageName);
        builder.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, new Func<string, Task>(OnLinuxPackageSelect)));
        builder.AddComponentParameter(15, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<string>>>(GetLinuxPackages));
        builder.AddComponentParameter(16, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OnLinuxPackageClear)));
        builder.AddComponentParameter(17, "Disabled", job.Locked);
        builder.AddAttribute(18, "BeforeItemsTemplate", new RenderFragment(LinuxPackagesHeaderContent));
        builder.AddAttribute(19, "MoreItemsTemplate", new RenderFragment(LinuxPackagesMoreItemsContent));
        builder.AddAttribute(20, "NoItemsTemplate", new RenderFragment(LinuxPackagesNoItemsContent));
        builder.AddComponentReferenceCapture(21, value => linuxPackageAutoComplete = (MudAutocomplete<string>)value);
        builder.CloseComponent();
        if (((CommandParameter)instParam).NotFound)
        {
            builder.OpenComponent<MudText>(22);
            builder.AddComponentParameter(23, "Style", "height:20px; color:#FF5252;");
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(25, "Пакет не найден: ");
                text.AddContent(26, ((CommandParameter)instParam).Description);
            }));
            builder.CloseComponent();
        }
        if (!string.IsNullOrEmpty(instParam.PackageName))
        {
            builder.OpenComponent<MudSelect<string>>(27);
            builder.AddComponentParameter(28, "Value", instParam.PackageVersion);
            builder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<string>(this, new Func<string, Task>(OnLinuxPackageVersionSelect)));
            builder.AddComponentParameter(30, "Disabled", job.Locked);
            builder.AddComponentParameter(31, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OnLinuxPackageVersionClear)));
            builder.AddComponentParameter(32, "Margin", Margin.Dense);
            builder.AddComponentParameter(33, "Label", "Версия");
            builder.AddComponentParameter(34, "Variant", Variant.Outlined);
            builder.AddComponentParameter(35, "Dense", true);
            builder.AddComponentParameter(36, "Clearable", !job.Locked);
            builder.AddAttribute(37, "ChildContent", (RenderFragment)(items =>
            {
                foreach (var vers in GetPackageVersions(instParam.PackageName, instParam.PackageVersion))
                {
                    items.OpenComponent<MudSelectItem<string>>(38);
                    items.AddComponentParameter(39, "Value", vers);
                    items.AddAttribute(40, "ChildContent", (RenderFragment)(item => item.AddContent(41, vers)));
                    items.CloseComponent();
                }
            }));
            builder.CloseComponent();
            builder.OpenComponent<MudItem>(42);
            builder.AddComponentParameter(43, "Class", "mb-1");
            builder.AddAttribute(44, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<LinuxScripts>(45);
                item.AddComponentParameter(46, "scriptLabel", "Установка");
                item.AddComponentParameter(47, "selData", selData);
                item.AddComponentParameter(48, "linParam", (LinuxCommandParameter)instParam);
                item.AddComponentParameter(49, "ScriptReadOnly", (bool?)job.Locked);
                item.AddComponentParameter(50, "OnParameterChanged", EventCallback.Factory.Create(this, new Action(OnScriptUpdated)));
                item.AddComponentReferenceCapture(51, value => linScripts = (LinuxScripts)value);
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }
    };

    RenderFragment CreateUninstallBody(UninstallProductParameter uninstParam) => builder =>
    {
        builder.OpenComponent<MudAutocomplete<StorageItem>>(0);
        builder.AddComponentParameter(1, "Style", "border: 5px #c4c4c4 solid;padding: 0.938rem 0.938rem 0.938rem; border-radius: 0.625rem;");
        builder.AddComponentParameter(2, "Placeholder", ConsoleUtils.GetPlaceholder(job.Locked, "Выберите продукт из списка", uninstParam.Description));
        builder.AddComponentParameter(3, "Label", "Удаляемое ПО");
        builder.AddComponentParameter(4, "Variant", Variant.Outlined);
        builder.AddComponentParameter(5, "Clearable", !job.Locked);
        builder.AddComponentParameter(6, "MaxItems", selData.MaxAutocompleteItems);
        builder.AddComponentParameter(7, "Margin", Margin.Dense);
        builder.AddComponentParameter(8, "Dense", true);
        builder.AddComponentParameter(9, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OnInstalledProductsAdornmentClick)));
        builder.AddComponentParameter(10, "Value", selData.Package.Item);
        builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<StorageItem>(this, new Func<StorageItem, Task>(OnSelectProduct)));
        builder.AddComponentParameter(12, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<StorageItem>>>(SearchInstalledProducts));
        builder.AddComponentParameter(13, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(OnInstalledProductClear)));
        builder.AddComponentParameter(14, "ToStringFunc", new Func<StorageItem, string>(InstalledProductToString));
        builder.AddComponentParameter(15, "Disabled", job.Locked);
        builder.AddAttribute(16, "BeforeItemsTemplate", new RenderFragment(InstalledProductsHeaderContent));
        builder.AddAttribute(17, "NoItemsTemplate", new RenderFragment(InstalledProductsNoItemsContent));
        builder.AddAttribute(18, "MoreItemsTemplate", new RenderFragment(InstalledProductsMoreItemsContent));
        builder.AddComponentReferenceCapture(19, value => installedProductAutoComplete = (MudAutocomplete<StorageItem>)value);
        builder.CloseComponent();
        if (((CommandParameter)uninstParam).NotFound)
        {
            builder.OpenComponent<MudText>(20);
            builder.AddComponentParameter(21, "Style", "height:20px; color:#FF5252;");
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(text =>
            {
                text.AddMarkupContent(23, "Пакет не найден: ");
                text.AddContent(24, ((CommandParameter)uninstParam).Description);
            }));
            builder.CloseComponent();
        }
        if (selData.Package.Item != null)
        {
            builder.OpenComponent<MudItem>(25);
            builder.AddComponentParameter(26, "Class", "mb-1");
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<LinuxScripts>(28);
                item.AddComponentParameter(29, "scriptLabel", "Установка");
                item.AddComponentParameter(30, "selData", selData);
                item.AddComponentParameter(31, "linParam", (LinuxCommandParameter)uninstParam);
                item.AddComponentParameter(32, "ScriptReadOnly", (bool?)job.Locked);
                item.AddComponentParameter(33, "OnParameterChanged", EventCallback.Factory.Create(this, new Action(OnScriptUpdated)));
                item.AddComponentReferenceCapture(34, value => linScripts = (LinuxScripts)value);
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }
    };

    RenderFragment CreateRunScriptBody(RunScriptParameter rsParam) => builder =>
    {
        builder.OpenComponent<LinuxScript>(0);
        builder.AddComponentParameter(1, "OnParameterChanged", EventCallback.Factory.Create(this, new Action(OnScriptUpdated)));
        builder.AddComponentParameter(2, "script", rsParam);
        builder.AddComponentParameter(3, "scriptReadonly", (bool?)job.Locked);
        builder.AddComponentReferenceCapture(4, value => linScript = (LinuxScript)value);
        builder.CloseComponent();
    };

    RenderFragment CreateSetConfigBody(SetConfigParameter setConfigParam) => builder =>
    {
        builder.OpenComponent<MudForm>(0);
        builder.AddComponentParameter(1, "Model", this);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudTextField<string>>(3);
            content.AddComponentParameter(4, "Style", "padding-bottom: 20px");
            content.AddComponentParameter(5, "Value", setConfigParam.ConfigFilePath);
            content.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, new Func<string, Task>(async path =>
            {
                setConfigParam.ConfigFilePath = path;
                await OnParameterChanged(false);
            })));
            content.AddComponentParameter(7, "Clearable", true);
            content.AddComponentParameter(8, "OnClearButtonClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(async () =>
            {
                setConfigParam.ConfigFilePath = string.Empty;
                await OnParameterChanged(false);
            })));
            content.AddComponentParameter(9, "Label", "Путь к конфигурационному файлу");
            content.AddComponentParameter(10, "FullWidth", true);
            content.AddComponentParameter(11, "Error", !isValidConfigFilePath(false));
            content.AddComponentParameter(12, "ErrorText", "Неверный путь к файлу конфигурации");
            content.AddComponentParameter(13, "Variant", Variant.Outlined);
            content.CloseComponent();

            content.OpenComponent<MudStack>(14);
            content.AddComponentParameter(15, "Row", true);
            content.AddComponentParameter(16, "AlignItems", AlignItems.Center);
            content.AddComponentParameter(17, "Wrap", Wrap.NoWrap);
            content.AddAttribute(18, "ChildContent", (RenderFragment)(row =>
            {
                if (FileSelectMode == FileSelectMode.Client)
                {
                    row.OpenComponent<MudFileUpload<IBrowserFile>>(19);
                    row.AddComponentParameter(20, "Accept", ".xml");
                    row.AddComponentParameter(21, "FilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, new Action<IBrowserFile>(file => UploadFiles(file, setConfigParam))));
                    row.AddAttribute(22, "ActivatorContent", (RenderFragment)(activator =>
                    {
                        activator.OpenComponent<MudButton>(23);
                        activator.AddComponentParameter(24, "Variant", Variant.Filled);
                        activator.AddComponentParameter(25, "Color", Color.Primary);
                        activator.AddComponentParameter(26, "StartIcon", Icons.Material.Filled.CloudUpload);
                        activator.AddAttribute(27, "ChildContent", (RenderFragment)(label => label.AddContent(28, "Загрузить...")));
                        activator.CloseComponent();
                    }));
                    row.CloseComponent();
                }
                else
                {
                    row.OpenComponent<MudIconButton>(29);
                    row.AddComponentParameter(30, "Icon", Icons.Material.Filled.Edit);
                    row.AddComponentParameter(31, "Color", Color.Warning);
                    row.CloseComponent();
                }
                row.OpenComponent<MudTextField<string>>(32);
                row.AddComponentParameter(33, "Label", "Загруженный файл");
                row.AddComponentParameter(34, "Variant", Variant.Text);
                row.AddComponentParameter(35, "Underline", false);
                row.AddComponentParameter(36, "Value", setConfigParam.ConfigFilePath);
                row.AddComponentParameter(37, "ReadOnly", true);
                row.AddComponentParameter(38, "FullWidth", true);
                row.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<MudTextField<string>>(39);
            content.AddComponentParameter(40, "Value", setConfigParam.ConfigFileContent);
            content.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(fileContent =>
            {
                setConfigParam.ConfigFileContent = fileContent;
                Refresh("", false);
            })));
            content.AddComponentParameter(42, "Error", !isValidConfigFilePath(true));
            content.AddComponentParameter(43, "ErrorText", "Неверный файл конфигурации");
            content.AddComponentParameter(44, "HelperText", "Содержимое конфигурационного файла");
            content.AddComponentParameter(45, "Lines", FileSelectMode == FileSelectMode.Client ? 20 : 1);
            content.AddComponentParameter(46, "MaxLines", 99);
            content.AddComponentParameter(47, "Variant", Variant.Outlined);
            content.AddComponentParameter(48, "AutoGrow", false);
            content.CloseComponent();

            content.OpenComponent<MudStack>(49);
            content.AddComponentParameter(50, "Row", true);
            content.AddComponentParameter(51, "AlignItems", AlignItems.Center);
            content.AddComponentParameter(52, "Wrap", Wrap.NoWrap);
            content.AddAttribute(53, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudTextField<string>>(54);
                row.AddComponentParameter(55, "Label", "Путь к XML-схеме");
                row.AddComponentParameter(56, "Variant", Variant.Text);
                row.AddComponentParameter(57, "Underline", false);
                row.AddComponentParameter(58, "Value", setConfigParam.ConfigSchemaFilePath);
                row.AddComponentParameter(59, "ReadOnly", true);
                row.AddComponentParameter(60, "FullWidth", true);
                row.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<MudTextField<string>>(61);
            content.AddComponentParameter(62, "Value", setConfigParam.ConfigSchemaFileContent);
            content.AddComponentParameter(63, "HelperText", "Содержимое XML-схемы");
            content.AddComponentParameter(64, "Lines", FileSelectMode == FileSelectMode.Client ? 20 : 1);
            content.AddComponentParameter(65, "MaxLines", 99);
            content.AddComponentParameter(66, "Variant", Variant.Outlined);
            content.AddComponentParameter(67, "AutoGrow", false);
            content.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(68, value => form = (MudForm)value);
        builder.CloseComponent();
    };
}

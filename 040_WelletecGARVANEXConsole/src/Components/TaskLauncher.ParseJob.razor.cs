using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.FileRepo;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class TaskLauncher : ComponentPlus, IDisposable
    {
        /// <summary>
        /// Производит разбор формируемой задачи
        /// </summary>
        /// <param name="ReadOnly">В режиме просмотра или нет</param>
        /// <param name="anotherTask">Для другого продукта</param>
        internal async Task ParseJob(bool ReadOnly, bool anotherTask = false)
        {
            // A parsed job returns before the busy flag is raised, so repeated calls cost no
            // refresh. To parse again, Parsed must first be reset to false.
            if (job != null && job.Parsed)
                return;
            // The busy flag is shown before the awaits below. The finally block lowers it and
            // refreshes even when parsing throws.
            ParseJobProcessing = true;
            await RefreshAsync();
            try
            {
                // Errors from an earlier parse are cleared so messages do not pile up across
                // calls.
                selData.ClearErrors();
                var ignoreCase = StringComparison.InvariantCultureIgnoreCase;
                if (job != null && job.Parameter != null)
                {
                    selData.filter = string.Empty;

                    // Installed products are read again only for a different task or when none are
                    // cached. In view mode no job is passed to the query.
                    if (job.BoundedInstalledProducts)
                    {
                        // если только что запустили подготовку параметров по новой задаче или получено другое ПО, чем уже готовили, то перечитываем доступные продукты
                        if (anotherTask || selData.InstalledProducts.Count == 0)
                            await selData.GetInstalledProducts(ReadOnly ? null : job, session.pgEngine);
                    }

                    // The repository is set before the branches below, which pass selData.Package
                    // to their lookups. Only the repository for the job's platform is replaced,
                    // and a missing service leaves it null.
                    if (!job.Parameter.RepoName.Empty())
                    {
                        if (!job.Unix)
                            selData.Package.winRepo = winRepoSrv?.GetRepoByIdName(job.Parameter.RepoName, job.Parameter.RepoId);
                        else
                            selData.Package.linRepo = linRepoSrv?.GetRepoByIdName(job.Parameter.RepoName, job.Parameter.RepoId);
                    }

                    #region Windows

                    // установка нового програмного продукта
                    if (job.ConsoleCommandType == ConsoleCommandType.WinInstall)
                    {
                        // If the parameter is not the type this command expects, the branch is
                        // skipped and no error is reported.
                        if (job.Parameter as WinInstallProductParameter is WinInstallProductParameter param)
                        {
                            if (param.Empty())
                                selData.errorsm.Add("Не задан устанавливаемый программный продукт");
                            else
                            {
                                GetWinRepoItem(selData.Package, param.PackageFilePath, StorageItemType.Product);
                                if (selData.Package.Item == null)
                                {
                                    // Every branch handles a missing item the same way. The flag
                                    // and the original path are recorded before anything is
                                    // cleared, so NotFoundFilePath keeps the value the user gave.
                                    // Edit mode clears the parameter. View mode keeps it and, when
                                    // Description is set, shows a placeholder item named after it.
                                    param.NotFound = true;
                                    param.NotFoundFilePath = param.PackageFilePath;
                                    selData.errorsm.Add($"Продукт не найден в репозитории : {param.Description}");
                                    // очищаем неразборчивый фрагмент
                                    if (!ReadOnly)
                                    {
                                        param.Clear();
                                    }
                                    else
                                    if (!param.Description.Empty())
                                    {
                                        selData.Package.Item = new StorageItem() { Type = StorageItemType.Product, Name = param.Description };
                                    }
                                }
                                else
                                    if (!param.ScenarioFilePath.Empty())
                                { // ищем сцецарий
                                    StorageItem? scenario = null;
                                    try
                                    {
                                        // A scenario matches on its id, on its full name, or on
                                        // its product code against ScenarioName. Name comparisons
                                        // ignore case. A null Scenarios list yields null, and any
                                        // exception during the search is logged and treated as not
                                        // found.
                                        scenario = selData.Package.Item.Scenarios?.ToList()?.Find(x => x.ShareFilePath.Equals(param.ScenarioFilePath, ignoreCase)
                                        || x.FilePath.Equals(param.ScenarioFilePath, ignoreCase)
                                        || x.ProductCode != Guid.Empty && x.ProductCode.ToString().Equals(param.ScenarioName, ignoreCase));
                                    }
                                    catch (Exception x)
                                    {
                                        CommonData.LogErrorPlus($"TaskLauncher.ParseJob (find scenario {param.ScenarioFilePath}) error: {x.Message}");
                                    }
                                    if (scenario == null)
                                    {
                                        // In view mode a missing scenario adds no error and keeps
                                        // ScenarioFilePath. In edit mode the path moves to
                                        // NotFoundFilePath2 and is then cleared.
                                        if (!ReadOnly)
                                        {
                                            param.ScenarioNotFound = true;
                                            param.NotFoundFilePath2 = param.ScenarioFilePath;
                                            selData.errorsm.Add($"Не найден файл сценария {Path.GetFileName(param.ScenarioFilePath)}");
                                            param.ScenarioFilePath = string.Empty;
                                        }
                                    }
                                    // This is assigned even when null, so a scenario left from an
                                    // earlier parse does not survive.
                                    selData.Scenario = scenario;
                                }
                            }

                            // The before and after scripts are parsed whether or not the product
                            // was given or found.
                            ParseWinScriptParameter(param.BeforeScriptParameter, selData.ScriptBefore, ReadOnly);
                            ParseWinScriptParameter(param.AfterScriptParameter, selData.ScriptAfter, ReadOnly);
                        }
                    }

                    // удаление программного продукта
                    if (job.ConsoleCommandType == ConsoleCommandType.WinUninstall)
                    {
                        if (job.Parameter as WinUninstallProductParameter is WinUninstallProductParameter param)
                        {
                            if (param.Empty())
                                selData.errorsm.Add("Не задан удаляемый программный продукт");
                            else
                            {
                                selData.filter = string.Empty;
                                StorageItem? item = await selData.GetInstalledProduct(workSpace, job, param.ProductCode.ToString(), param.ProductName, param.ProductVersion, session.pgEngine);
                                if (item == null)
                                {
                                    param.NotFound = true;
                                    param.NotFoundFilePath = param.Description;
                                    selData.errorsm.Add($"Продукт {param.Description} не найден в списке установленного ПО. Код ПО {param.ProductCode}");
                                    // очищаем неразборчивый фрагмент
                                    if (!ReadOnly)
                                    {
                                        param.Clear();
                                    }
                                    else
                                    if (!param.Description.Empty())
                                    {
                                        // Unlike the repository placeholders, this one carries
                                        // ProductCode so the view can still show it.
                                        item = new StorageItem() { Type = StorageItemType.Product, Name = param.Description, ProductCode = param.ProductCode };
                                    }
                                }
                                // This is set even when the lookup failed in edit mode, which
                                // clears any item from an earlier parse.
                                selData.Package.Item = item;
                            }

                            ParseWinScriptParameter(param.BeforeScriptParameter, selData.ScriptBefore, ReadOnly);
                            ParseWinScriptParameter(param.AfterScriptParameter, selData.ScriptAfter, ReadOnly);
                        }
                    }

                    // переустановка программного продукта
                    if (job.ConsoleCommandType == ConsoleCommandType.WinReinstall)
                    {
                        if (job.Parameter as WinReinstallProductParameter is WinReinstallProductParameter param)
                        {
                            if (param.Empty())
                                selData.errorsm.Add("Не задан устанавливаемый программный продукт");
                            else
                            {
                                GetWinRepoItem(selData.Package, param.PackageFilePath, StorageItemType.Product);
                                if (selData.Package.Item == null)
                                {
                                    param.NotFound = true;
                                    param.NotFoundFilePath = param.PackageFilePath;
                                    selData.errorsm.Add($"Продукт не найден в репозитории: {param.Description}");
                                    // очищаем неразборчивый фрагмент
                                    if (!ReadOnly)
                                    {
                                        param.Clear();
                                    }
                                    else
                                    if (!param.Description.Empty())
                                    {
                                        selData.Package.Item = new StorageItem() { Type = StorageItemType.Product, Name = param.Description };
                                    }
                                }
                            }

                            ParseWinScriptParameter(param.BeforeScriptParameter, selData.ScriptBefore, ReadOnly);
                            ParseWinScriptParameter(param.AfterScriptParameter, selData.ScriptAfter, ReadOnly);
                        }
                    }

                    // исполнение скрипта
                    if (job.ConsoleCommandType == ConsoleCommandType.WinRunScript)
                    {
                        if (job.Parameter as RunScriptParameter is RunScriptParameter param)
                        {
                            if (param.ScriptName.Empty())
                                selData.errorsm.Add("Не задан выполняемый скрипт");
                            else
                            {
                                GetWinRepoItem(selData.Package, param.ScriptName, StorageItemType.Script);
                                if (selData.Package.Item == null)
                                {
                                    param.NotFound = true;
                                    param.NotFoundFilePath = param.ScriptName;
                                    selData.errorsm.Add($"Не найден в репозитории скрипт {param.ScriptName}");
                                    // очищаем неразборчивый фрагмент
                                    if (!ReadOnly)
                                    {
                                        param.Clear();
                                    }
                                    else
                                    if (!param.Description.Empty())
                                    {
                                        selData.Package.Item = new StorageItem() { Type = StorageItemType.Script, Name = param.Description };
                                    }
                                }
                            }
                        }
                    }

                    // исполнение программы из репозитория
                    if (job.ConsoleCommandType == ConsoleCommandType.WinRunExe)
                    {
                        if (job.Parameter as WinRunExeParameter is WinRunExeParameter param)
                        {
                            if (param.Empty())
                                selData.errorsm.Add("Не задан выполняемый скрипт");
                            else
                            {
                                GetWinRepoItem(selData.Package, param.ExePath, StorageItemType.Executible);
                                if (selData.Package.Item == null)
                                {
                                    param.NotFound = true;
                                    param.NotFoundFilePath = param.ExePath;
                                    selData.errorsm.Add($"Не найден в репозитории файл {param.ExePath}");
                                    // очищаем неразборчивый фрагмент
                                    if (!ReadOnly)
                                    {
                                        param.Clear();
                                    }
                                    else
                                    if (!param.Description.Empty())
                                    {
                                        selData.Package.Item = new StorageItem() { Type = StorageItemType.Executible, Name = param.Description };
                                    }
                                }
                            }
                        }
                    }

                    // конфигурирование программного продукта
                    if (job.ConsoleCommandType == ConsoleCommandType.WinReconfigureProduct)
                    {
                        if (job.Parameter as WinReconfigureProductParameter is WinReconfigureProductParameter param)
                        {
                            // A product counts as given when either the code is not Guid.Empty or
                            // the name is set.
                            if (param.ProductCode == Guid.Empty && string.IsNullOrEmpty(param.ProductName))
                                selData.errorsm.Add("Не задан продукт");
                            else
                            {
                                selData.filter = string.Empty;
                                // ищем продукт в списке установленного ПО
                                StorageItem? item = await selData.GetInstalledProduct(workSpace, job, param.ProductCode.ToString(), param.ProductName, param.ProductVersion, session.pgEngine);
                                if (item == null)
                                {
                                    param.NotFound = true;
                                    param.NotFoundFilePath = param.Description;
                                    // очищаем неразборчивый фрагмент
                                    if (!ReadOnly)
                                    {
                                        param.Clear();
                                    }
                                    else
                                    if (!param.Description.Empty())
                                    {
                                        item = new StorageItem() { Type = StorageItemType.Product, Name = param.Description };
                                    }
                                    selData.errorsm.Add($"Продукт не найден в списке установленного ПО: {param.Description} Код продукта {param.ProductCode}");
                                    // The snackbar appears only when session.Chummy is true. The
                                    // error is recorded either way.
                                    if (session.Chummy)
                                        Snackbar.Add($"Продукт НЕ найден: {param.ProductCode}", Severity.Error);
                                }
                                else
                                if (session.Chummy)
                                    Snackbar.Add($"Продукт найден: {item.ProductCode}({item.Name})", Severity.Info);
                                selData.Package.Item = item;

                                // The selected features are rebuilt from the parameter on every
                                // parse. If there are no components to add and none to remove, an
                                // error is reported, but parsing goes on.
                                selData.ADDLOCAL.Clear();
                                selData.REMOVE.Clear();
                                if (param.ADDLOCAL.Count == 0 && param.REMOVE.Count == 0)
                                    selData.errorsm.Add("Не заданы добавляемые/удаляемые компоненты");
                                // Features are resolved only when an item exists, either found or
                                // a view-mode placeholder. In edit mode a missing product leaves
                                // both lists empty.
                                if (selData.Package.Item != null)
                                { // анализируем продукт
                                    ProductInfo pi = new(selData.Package.Item);
                                    ProductTreeItem tree_item = new(pi, InstallTreeIcon.Product, false);
                                    tree_item.GetFeatures(0, session.pgEngine, null);
                                    List<ProductTreeItem> fulllist = tree_item.GetFullList(null);
                                    if (param.ADDLOCAL.Count() > 0)
                                    {
                                        foreach (var s in param.ADDLOCAL)
                                        {
                                            // A feature matches by StructName or by the text of
                                            // its code, ignoring case. A name with no match is
                                            // dropped in edit mode and kept as a stub in view
                                            // mode. A name listed twice is added twice.
                                            ProductTreeItem? value = fulllist.Find(x => x.Value is ProductFeature && (((ProductFeature)x.Value).StructName.Equals(s, ignoreCase) || ((ProductFeature)x.Value).Name.Equals(s, ignoreCase)));
                                            if (value != null && value.Value is ProductFeature PF)
                                                selData.ADDLOCAL.Add(PF);
                                            else if (ReadOnly)
                                                selData.ADDLOCAL.Add(new ProductFeature() { Name = s, StructName = s, DisplayName = s });
                                        }
                                    }
                                    if (param.REMOVE.Count() > 0)
                                    {
                                        foreach (var s in param.REMOVE)
                                        {
                                            ProductTreeItem? value = fulllist.Find(x => x.Value is ProductFeature && (((ProductFeature)x.Value).StructName.Equals(s, ignoreCase) || ((ProductFeature)x.Value).Name.Equals(s, ignoreCase)));
                                            if (value != null && value.Value is ProductFeature PF)
                                                selData.REMOVE.Add(PF);
                                            else if (ReadOnly)
                                                selData.REMOVE.Add(new ProductFeature() { Name = s, StructName = s, DisplayName = s });
                                        }
                                    }
                                }
                            }

                            ParseWinScriptParameter(param.BeforeScriptParameter, selData.ScriptBefore, ReadOnly);
                            ParseWinScriptParameter(param.AfterScriptParameter, selData.ScriptAfter, ReadOnly);
                        }
                    }

                    // установка обновлений
                    if (job.ConsoleCommandType == ConsoleCommandType.WinInstallPatch)
                    {
                        if (job.Parameter as WinInstallPatchParameter is WinInstallPatchParameter param)
                        {
                            if (param.Empty())
                                selData.errorsm.Add("Не задан пакет установки обновлений");
                            else
                            {
                                GetWinRepoItem(selData.Package, param.HotfixFilePath, StorageItemType.Msp);
                                if (selData.Package.Item == null)
                                {
                                    param.NotFound = true;
                                    param.NotFoundFilePath = param.HotfixFilePath;
                                    selData.errorsm.Add($"Не найден пакет установки обновлений  {param.HotfixFilePath}");
                                    // очищаем неразборчивый фрагмент
                                    if (!ReadOnly)
                                    {
                                        param.Clear();
                                    }
                                    else
                                    if (!param.Description.Empty())
                                    {
                                        selData.Package.Item = new StorageItem() { Type = StorageItemType.Msp, Name = param.Description };
                                    }
                                }
                            }

                            ParseWinScriptParameter(param.BeforeScriptParameter, selData.ScriptBefore, ReadOnly);
                            ParseWinScriptParameter(param.AfterScriptParameter, selData.ScriptAfter, ReadOnly);
                        }
                    }

                    #endregion

                    #region Linux

                    // установка нового програмного продукта. Linux
                    if (job.ConsoleCommandType == ConsoleCommandType.LinInstall)
                    {
                        if (job.Parameter as InstallProductParameter is InstallProductParameter param)
                        {
                            // For Linux install and uninstall only the before and after scripts
                            // are parsed. No repository lookup happens.
                            ParseLinuxScriptParameter(param.BeforeScriptParameter, selData.ScriptBefore, ReadOnly);
                            ParseLinuxScriptParameter(param.AfterScriptParameter, selData.ScriptAfter, ReadOnly);
                        }
                    }

                    // исполнение скрипта
                    if (job.ConsoleCommandType == ConsoleCommandType.LinRunScript)
                    {
                        if (job.Parameter as RunScriptParameter is RunScriptParameter param)
                        {
                            if (!param.ScriptAddress.Empty())
                            {
                                // строим путь к скрипту на сервере
                                var _par = ConsoleFileRepo.GetRelativePathFromAddress(param.ScriptAddress);
                            }
                        }
                    }

                    // удаление програмного продукта. Linux
                    if (job.ConsoleCommandType == ConsoleCommandType.LinUninstall)
                    {
                        if (job.Parameter as UninstallProductParameter is UninstallProductParameter param)
                        {
                            ParseLinuxScriptParameter(param.BeforeScriptParameter, selData.ScriptBefore, ReadOnly);
                            ParseLinuxScriptParameter(param.AfterScriptParameter, selData.ScriptAfter, ReadOnly);
                        }
                    }

                    #endregion

                    // Parsed is set only after every branch has run without throwing, and only
                    // when the job has a parameter. An exception or a missing parameter leaves it
                    // false, so the next call parses again.
                    job.Parsed = true;
                }
            }
            finally
            {
                ParseJobProcessing = false;
                await RefreshAsync();
            }
        }

#if STEPS_COMPOSITE_DIALOG // another version: CompositeTaskStep.target/arg, WinRunExeArguments and DialogRun exist in no file; nothing calls it
        /// <summary>
        /// Shows one dialog per scenario step and follows the chosen next target recursively until
        /// a step is final or the user cancels. Each level awaits the next, so the first call
        /// completes only when the whole chain ends.
        /// </summary>
        async Task StepsCompositeDialog(CompositeTaskStep step)
        {
            // Without a step or a target there is nothing to show, so the dialog flag is lowered
            // and the method returns.
            if (step == null || step.target == null)
            {
                compositeDialogShow = false;
                return;
            }

            var parameters = new DialogParameters
            {
                { nameof(WinRunExeArguments.stepArg), step.arg },
            };

            // Escape closes the dialog as canceled, which ends the chain below.
            var opt = new DialogOptions { CloseOnEscapeKey = true };
            var dialogTask = DialogRun(selData.ScriptStepTitle, typeof(WinRunExeArguments), parameters, opt);
            IDialogReference dialog = await dialogTask;
            DialogResult result = await dialog.Result;
            // This is lowered after every dialog closes, whether it was confirmed or canceled.
            compositeDialogShow = false;
            if (result == null ||  result.Canceled)
                return;

            // This is set as soon as one step is confirmed, even if a later step is canceled.
            selData.Package.Flag = true;

            // The dialog must return CompositeNextStepConditions as its data, because the direct
            // cast throws otherwise.
            var stepArg = (CompositeNextStepConditions)result.Data;
            // если указан следующий шаг, то переходим к нему. Иначе - конечный шаг сценария, выполнение сценария окончено
            if (stepArg.goToNextTarget)
            {
                // The step object is changed in place, so after the chain the caller's step points
                // at the last target chosen.
                step.target = stepArg.target;
                await StepsCompositeDialog(step);
            }
        }
#endif
    }
}

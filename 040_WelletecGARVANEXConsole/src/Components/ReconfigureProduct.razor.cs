/*
 * Lets a user pick a product, shows its features as a tree, and records which features a
 * reconfiguration job should add or remove. OnSelectProduct builds FeatureTree. For an unlocked
 * job whose parameter is a WinReconfigureProductParameter, it also opens the feature-definition
 * mode tracked by defineReconfigFeatures. Each feature's SelectedState holds the choice: true
 * adds, false removes and null keeps, and the checkbox shows these values through a rotated
 * mapping. GetReconfiguredFeatures validates the tree, copies the choices into both selData and
 * the job parameter, closes the mode and raises OnParameterChanged, while
 * DefineReconfiguredFeatures rebuilds a missing tree and restores earlier choices from selData.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Console.Shared;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.WinRepo;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class ReconfigureProduct : ComponentPlus
    {
        /// <summary>
        /// The job being edited; choices reach its parameter only when it is a
        /// WinReconfigureProductParameter, and a new product is taken over only while the job is
        /// not Locked.
        /// </summary>
        [Parameter]
        public TaskModel? job { get; set; }
        /// <summary>
        /// Holds the ADDLOCAL and REMOVE lists of feature objects and the package item that
        /// DefineReconfiguredFeatures reselects when it rebuilds the tree.
        /// </summary>
        [Parameter]
        public LauncherData? selData { get; set; }
        /// <summary>
        /// Raised after GetReconfiguredFeatures has finished, so the parent can react to the
        /// changed job.
        /// </summary>
        [Parameter]
        public EventCallback OnParameterChanged { get; set; }
        /// <summary>
        /// Top-level nodes for the product in ProductCode; null while no product is loaded, which
        /// DefineReconfiguredFeatures takes as the cue to rebuild it.
        /// </summary>
        private List<ProductTreeItem> FeatureTree { get; set; } = null;
        /// <summary>
        /// Guid.Empty means no product; OnSelectProduct compares against this value, so reselecting
        /// the same product keeps the current tree and its choices.
        /// </summary>
        private Guid ProductCode { get; set; } = Guid.Empty;
        /// <summary>
        /// Conflict messages from the latest validation run in GetReconfiguredFeatures; emptied at
        /// the start of each run.
        /// </summary>
        private List<string> fails = new List<string>();
        /// <summary>
        /// True while feature choices are being edited; set by product selection or
        /// DefineReconfiguredFeatures, cleared on success, cancel or TotalReconfigureFeatures.
        /// </summary>
        private bool defineReconfigFeatures { get; set; } = false;
        [Inject]
        private IDialogService DialogService { get; set; } = null;
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
        }
        protected override async Task OnParametersSetAsync()
        {
            base.OnParametersSet();

            Refresh();
        }

        /// <summary>
        /// Цвет в зависимости от состояния
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public Color GetStateColor(bool? state)
        {
            // true gives Info, a missing value Dark, false Secondary.
            if (state == true) return Color.Info;

            if (!state.HasValue) return Color.Dark;

            return Color.Secondary;
        }

        /// <summary>
        /// Заполняем дерево компонент
        /// </summary>
        /// <param name="productInfo"></param>
        private void FillTree(ProductInfo productInfo)
        {
            // The previous tree is replaced, so any SelectedState choices made in it are lost.
            FeatureTree = ProductTreeItem.GetProductFeatures(
                session.pgEngine, productInfo);
        }


        /// <summary>
        /// Выбор продукта - ГРИД - handler
        /// </summary>
        /// <param name="product"></param>
        public async Task OnSelectProduct(StorageItem? product)
        {
            if (product == null)
            {
                //Очищаем текущее состояние выбора
                FeatureTree?.Clear();
                // Clearing the tree together with ProductCode means the next selection of any
                // product, even the same one, rebuilds it.
                FeatureTree = null;

                ProductCode = Guid.Empty;
                defineReconfigFeatures = false;
            }
            else
            {
                // A repeated selection of the product already shown changes nothing, so choices
                // made in the tree survive it.
                if (ProductCode != product.ProductCode)
                {
                    ProductCode = product.ProductCode;

                    ProductInfo? productInfo = new ProductInfo(product);
                    FillTree(productInfo);

                    // Only an unlocked reconfiguration job takes the new product code and opens
                    // the definition mode; otherwise the tree is only shown.
                    if (job != null && !job.Locked &&
                        job.Parameter is WinReconfigureProductParameter param)
                    {
                        defineReconfigFeatures = true;

                        param.ProductCode = ProductCode;

                        // For a job not built from a source, the earlier lists belong to the
                        // previous product, so both are emptied.
                        if (!job.FromSource)
                        {
                            selData.ADDLOCAL.Clear();
                            selData.REMOVE.Clear();
                        }

                    }
                }
            }

            Refresh();
        }

        /// <summary>
        /// Определяем цвет строки features
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private string FeatureRowStyleFunc(ProductFeature item)
        {

            // null (keep) rows stay white, true (add) rows light blue, false (remove) rows light
            // purple.
            if (item.SelectedState == null)
                return $"background-color:white;";
            if (item.SelectedState.Value == true)
                return $"background-color:{MudBlazor.Colors.Blue.Lighten5};";
            return $"background-color:{MudBlazor.Colors.DeepPurple.Lighten4};";
        }

        /// <summary>
        /// Переключаем выбор элемента дерева
        /// </summary>
        /// <param name="item"></param>
        protected void FeatureCheckedChanged(ProductTreeItem item)
        {
            // This toggles Selected on the tree item, not the feature's SelectedState that drives
            // add and remove.
            item.Selected = !item.Selected;

            Refresh();
        }




        /// <summary>
        /// Запрос перед формированием списка выбора
        /// </summary>
        /// <returns></returns>
        private async Task DefineReconfiguredFeatures()
        {
            defineReconfigFeatures = true;
            await RefreshAsync();



            // An existing tree is kept with its current choices; only a missing one is rebuilt.
            if (FeatureTree == null)
            {
                //заново вызываем выбор продукта
                ProductCode = Guid.Empty;
                // ProductCode is reset first because OnSelectProduct rebuilds only when the code
                // differs. When job.FromSource is false, this call empties selData.ADDLOCAL and
                // REMOVE, so the restore below then finds nothing to apply.
                await OnSelectProduct(selData.Package.Item);

                if (job != null &&
                    FeatureTree != null &&
                    job.Parameter is WinReconfigureProductParameter param)
                {
                    //устанавливаем состояние фич в зависимости от задания
                    foreach (ProductTreeItem featureItem in FeatureTree)
                    {
                        // A top-level node is expanded when it or any descendant received a
                        // restored state, which leaves the earlier choices visible.
                        if (RestoreFeaturesSelectedState(featureItem))
                            featureItem.Expanded = true;
                    }
                }

            }

            Refresh();


        }

        private bool RestoreFeaturesSelectedState(ProductTreeItem featureItem)
        {
            bool hasSelectedItems = false;

            if (job != null &&
                featureItem.Value is ProductFeature fea
                &&
                job.Parameter is WinReconfigureProductParameter param)
            {
                // With both lists empty, the node keeps the state from the freshly built tree and
                // its children are not visited.
                if (selData.ADDLOCAL.Count > 0 || selData.REMOVE.Count > 0)
                {
                    // Features are matched by Name. A name present in both lists ends up false,
                    // because the REMOVE check runs second.
                    if (selData.ADDLOCAL.Any(f => fea.Name.Equals(f.Name)))
                    {
                        hasSelectedItems = true;
                        fea.SelectedState = true;
                    }

                    if (selData.REMOVE.Any(f => fea.Name.Equals(f.Name)))
                    {
                        hasSelectedItems = true;
                        fea.SelectedState = false;
                    }

                    // Recursion goes only below ProductFeature nodes, and each child is cast to
                    // ProductTreeItem.
                    if (featureItem.HasChildren)
                    {
                        foreach (TreeItemData<ProductComponent?> child in featureItem.Children!)
                        {
                            if (RestoreFeaturesSelectedState((ProductTreeItem)child))
                            {
                                // Children are expanded on the way back up, so the path to every
                                // restored feature is open.
                                child.Expanded = true;
                                hasSelectedItems = true;
                            }
                        }
                    }
                }
            }

            // True when this feature or any descendant matched either list.
            return hasSelectedItems;
        }

        /// <summary>
        /// Выходим из режима выбора компонентов
        /// </summary>
        private void TotalReconfigureFeatures(bool ready)
        {
            defineReconfigFeatures = false;
            // Without ready, the mode flag is cleared but no Refresh is requested.
            if (ready)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Обработка состояния Expanded в FeatureTreeItem
        /// </summary>
        /// <param name="featureItem"></param>
        /// <param name="exp"></param>
        private void OnFeatureExpandChange(ProductTreeItem featureItem, bool exp)
        {
            featureItem.Expanded = exp;
            Refresh();
        }

        /// <summary>
        /// Отказываемся от переопределения компонентов
        /// </summary>
        public void CancelReconfigutedFeatures()
        {
            defineReconfigFeatures = false;

            Refresh();
        }

        private void OnSelectedStateChanged(bool? check, ProductFeature fea)
        {
            // The checkbox value is rotated back to the stored state: true stays true (add), false
            // becomes null (keep), null becomes false (remove).
            if (check == true) fea.SelectedState = true;
            else if (check == false) fea.SelectedState = null;
            else fea.SelectedState = false;

            Refresh();
        }

        private bool? SelectedStateConvert(bool? SelectedState)
        {
            // Inverse of OnSelectedStateChanged; for example, a feature marked for removal (false)
            // is shown to the checkbox as null.
            if (SelectedState == true) return true;
            else if (SelectedState == false) return null;
            return false;
        }
        public async Task GetReconfiguredFeatures()
        {
            if (job != null &&
                job.Parameter is WinReconfigureProductParameter param)
            {
                if (FeatureTree != null)
                {
                    // Validation covers the whole tree before anything changes, so a conflict
                    // leaves all four lists as they were.
                    fails.Clear();
                    foreach (ProductTreeItem fItem in FeatureTree)
                    {
                        FailSelectState(fItem, ref fails);
                    }
                    if (fails.Count > 0)
                    {
                        // The mode stays open so the conflicting choices can be corrected;
                        // OnParameterChanged is not raised.
                        await RefreshAsync();
                        return;
                    }

                    // All four lists are cleared and refilled from the current tree. selData keeps
                    // the feature objects, which DefineReconfiguredFeatures later matches by Name,
                    // while param receives DisplayName strings.
                    selData.ADDLOCAL.Clear();
                    selData.REMOVE.Clear();
                    param.ADDLOCAL.Clear();
                    param.REMOVE.Clear();

                    foreach (ProductTreeItem fItem in FeatureTree)
                    {
                        GetReconfiguredFeatures(fItem, param);
                    }
                }

                // Also reached when FeatureTree is null: the mode closes and the parent is
                // notified with the lists untouched.
                defineReconfigFeatures = false;
                Refresh();

                await OnParameterChanged.InvokeAsync();
            }

        }


        private void GetReconfiguredFeatures(
            ProductTreeItem featureItem,
            WinReconfigureProductParameter param)
        {
            // Only ProductFeature nodes are collected and descended into. A feature whose state is
            // null lands in neither list, but its children are still visited.
            if (featureItem.Value != null &&
                featureItem.Value is ProductFeature f)
            {
                if (f.SelectedState == true)
                {
                    selData.ADDLOCAL.Add(f);
                    param.ADDLOCAL.Add(f.DisplayName);
                }
                else if (f.SelectedState == false)
                {
                    selData.REMOVE.Add(f);
                    param.REMOVE.Add(f.DisplayName);
                }


                if (featureItem.HasChildren)
                {
                    foreach (TreeItemData<ProductComponent?> fi in featureItem.Children!)
                    {
                        GetReconfiguredFeatures((ProductTreeItem)fi, param);
                    }
                }

            }

        }

        private void FailSelectState(
            ProductTreeItem featureItem,
            ref List<string> fails)
        {
            // Only direct parent–child pairs are compared. Example: parent A false and child B
            // true add one message naming B to add and A to remove, while a grandchild under a
            // null child is checked only against that child.
            if (featureItem.Value is ProductFeature fea_parent && featureItem.HasChildren)
            {
                foreach (TreeItemData<ProductComponent?> item in featureItem.Children)
                {
                    if (item.Value is ProductFeature f)
                    {
                        if (f.SelectedState == true && fea_parent.SelectedState == false)
                        {
                            fails.Add($"Компонент {f.Name} добавить, {fea_parent.Name} - удалить");
                        }

                        // Recursion continues only into children that are features.
                        FailSelectState((ProductTreeItem)item, ref fails);
                    }
                }
            }
        }

        /// <summary>
        /// Checkbox converter using the same rotation as SelectedStateConvert and
        /// OnSelectedStateChanged.
        /// </summary>
        public class TriStateBoolToRightTriStateBoolConverter : BoolConverter<bool?>
        {
            public TriStateBoolToRightTriStateBoolConverter()
            {

                // Read direction: true shows as true, false as null, null as false.
                TrueValue = true;
                FalseValue = null;
                NullValue = false;

                SetFunc = OnSet;
                GetFunc = OnGet;
            }

            public bool? TrueValue;
            public bool? FalseValue;
            public bool? NullValue;

            private bool? OnGet(bool? value)
            {
                if (value == null)
                {
                    return NullValue;
                }

                return value.Value switch
                {
                    true => TrueValue,
                    _ => FalseValue,
                };
            }

            private bool? OnSet(bool? arg)
            {
                try
                {
                    // Write direction inverts it: true gives true, null gives false because null
                    // equals FalseValue under lifted bool? comparison, and false gives null.
                    if (arg == TrueValue)
                    {
                        return true;
                    }

                    if (arg == FalseValue)
                    {
                        return false;
                    }

                    return null;
                }
                catch (FormatException e)
                {
                    UpdateSetError("Conversion error: " + e.Message);
                    return null;
                }
            }




        }
    }
}

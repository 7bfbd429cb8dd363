/*
 * Lets the user browse, filter and tick products from the session's search model and turn a chosen
 * product into an install or remove task. GetProducts rebuilds the shown product list from the
 * model and the filter fields, and it runs on every filter change and whenever the search model or
 * workspace raises a notification handled by RefreshRequired. Those handlers are subscribed in
 * OnInitializedAsync and removed in Dispose. Ticking a product, patch or feature marks the owning
 * product installed and expanded, then pushes the selection into the model through UpdateCriteria.
 */
using CommonExtensions = Welletec.GARVANEX.Common.CommonExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.PGSQL;

using Grpc.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components;

public partial class SearchProducts : ComponentPlus
{
	/// <summary>
	/// Assigned by the validators only when the text parses, so an empty or invalid entry keeps the
	/// previous set.
	/// </summary>
	private CommonExtensions.NumberSet versionBuildNumberSet;
	private CommonExtensions.NumberSet versionRevisionNumberSet;

	private MudTreeView<ProductInfo> productTree;
	/// <summary>
	/// True while a tree reload is pending after an OS or flag switch; cleared by the timer
	/// callback or by RefreshRequired.
	/// </summary>
	private bool WaitTreeReload { get; set; } = false;
	string ProductContains { get; set; } = "";
	string ProductVersion { get; set; } = "";
	string VersionCompare { get; set; } = "";
	bool FilterSet { get; set; } = false;
	bool ConditionsDetail { get; set; } = false;
	private HashSet<ProductInfo> ProductsWithConditions { get; set; } = [];

	private RenderFragment<ProductInfo> rf;

	private MudTextField<string> versionBuild;
	private MudTextField<string> versionRevision;
	private MudTextField<string> productFilter;
	private MudTextField<string> productVersionFilter;

	private bool versionBuildError = false;
	private bool versionRevisionError = false;


	/// <summary>
	/// Empty input gives no suggestions; otherwise it returns a case-insensitive substring match on
	/// product names, or nothing if the model has no product list.
	/// </summary>
	async Task<IEnumerable<string>> ProductAutoComplete(string value)
	{
		if (string.IsNullOrEmpty(value))
			return [];
		var names = session.area.searchModel.SearchProduct.Products?.Select(p => p.Name) ?? Enumerable.Empty<string>();
		return names.Where(x => x.Contains(value, StringComparison.InvariantCultureIgnoreCase));
	}

	private void OnWaitProductTreeReloadTimer()
	{
		WaitTreeReload = false;
		Refresh();
	}

	private void SetWaitProductTreeReloadTimer()
	{
		// The timer calls OnWaitProductTreeReloadTimer, which clears the wait state and renders
		// again.
		var waitTimer = new SimpleTimer("WaitProductTreeReload", 15, OnWaitProductTreeReloadTimer);
	}

	private async Task LoadProducts(bool welletecOnly)
	{
		if (session.area?.searchModel != null)
		{
			// Acts only on a real change. The wait state is rendered before the model flag is
			// assigned, so the user sees it while the model reacts.
			if (session.area.searchModel.WelletecOnly != welletecOnly)
			{
				WaitTreeReload = true;
				await RefreshAsync();
				SetWaitProductTreeReloadTimer();
				session.area.searchModel.WelletecOnly = welletecOnly;

			}
		}
	}

	private async Task LoadProducts(OSEnum? os)
	{
		if (session.area.searchModel != null)
		{
			// A null OS means no OS is selected, as OSCheckedChanged sets null when the current OS
			// is unticked.
			if (CommonFunc.NotEqvail(os, session.area.searchModel.SearchedOS))
			{
				WaitTreeReload = true;
				await RefreshAsync();
				SetWaitProductTreeReloadTimer();
				session.area.searchModel.SearchedOS = os;
			}
		}
	}

	private void FilterProductTree()
	{
		// Only the name text turns filtering on. A version typed with empty name text is ignored,
		// because GetProducts then takes the unfiltered branch.
		FilterSet = !string.IsNullOrEmpty(ProductContains);

		GetProducts();
		Refresh();
	}

	private void FilterProductTreeReset()
	{
		// Clearing all three fields and reapplying shows the whole product list again.
		ProductContains = "";
		ProductVersion = "";
		VersionCompare = "";
		FilterProductTree();
	}

	public async void Enter(KeyboardEventArgs e)
	{
		if (e.Code == "Enter" || e.Code == "NumpadEnter")
		{
			FilterProductTree();

		}
	}

	/// <summary>
	/// Converts the join flag into the AND or OR label shown to the user.
	/// </summary>
	private Func<bool, string> joinConverter = p => p ? "И" : "ИЛИ";

	private void UpdateCriteria()
	{
		session.area.searchModel?.SearchProduct.UpdateCriteria();
	}

	private bool? HasProducts { get; set; }

	private List<ProductTreeItem> Products { get; set; } = null;

	/// <summary>
	/// Each space-separated word must appear in the name, ignoring case and order. For example,
	/// "sql server" keeps only names that contain both "sql" and "server". Two spaces in a row give
	/// an empty word, which matches every name.
	/// </summary>
	private void GetProducts()
	{
		HasProducts = false;
		if (!FilterSet)
		{
			Products = session.area?.searchModel?.SearchProduct.Products;
		}
		else
		{
			// If the model has no product list, Products keeps its previous value, and HasProducts
			// is computed from that value.
			if (session.area.searchModel?.SearchProduct?.Products != null)
			{
				string[] parts = ProductContains.Split(" ");
				var products = session.area.searchModel.SearchProduct.Products?.Where(p => p.Name.ToLower().Contains(
					parts[0].ToLower()))
					.ToList();

				if (parts.Count() > 1)
				{
					int i = 1;
					for (; i < parts.Count(); i++)
					{

						if (products != null)
							products = products.Where(p => p.Name.ToLower().Contains(parts[i].ToLower()))
							.ToList();
						else
							break;

					}

				}
				// VersionCompare may be ">=", "<=" or "="; when it is empty, only an exact version
				// match is kept. Any other value leaves the list unfiltered by version.
				if (!string.IsNullOrEmpty(ProductVersion))
				{
					var vers = CommonFunc.ParseVersion(ProductVersion);

					if (!string.IsNullOrEmpty(VersionCompare))
					{
						if (VersionCompare == ">=")
							products = products.Where(p => p.ProductVersion >= vers).ToList();

						if (VersionCompare == "<=")
							products = products.Where(p => p.ProductVersion <= vers).ToList();

						if (VersionCompare == "=")
							products = products.Where(p => p.ProductVersion == vers).ToList();


					}
					else
					{
						products = products.Where(p => p.ProductVersion == vers).ToList();
					}
				}

				Products = products;
			}
		}
		// A null list counts as having no products.
		HasProducts = Products?.Any() ?? false;
	}

	private ProductTask GetProductTask(ProductInfo product, ConsoleCommandType command)
	{
		// Copies the product's identity and version into the task; the Linux packet type is always
		// Tgz here.
		ProductTask productTask = new ProductTask(command)
		{
			Name = product.DisplayName,
			Unix = product.IsUnix,
			LinuxPacket = LinuxPacket.Tgz,
			IsX64 = product.IsX64,
			ProductCode = product.ProductCode,
			PackageCode = product.PackageCode,
			UpgradeCode = product.UpgradeCode,
			OriginalVersion = product.OriginalVersion,
			Version = product.ProductVersion,

		};
		return productTask;
	}

	private void RemoveTask(ProductInfo remove)
	{
		// Unix products get the Linux variant of the command. The task reaches the area as a
		// NEED_TASK event carrying the current user name.
		ConsoleCommandType command = remove.IsUnix ? ConsoleCommandType.RemoveLinux : ConsoleCommandType.Remove;
		ProductTask productTask = GetProductTask(remove, command);
		session.area.NotifyPlease(command,
			new DataEventArgs(INTERNAL_EVENT.NEED_TASK, productTask, session.Username, false, false));
	}

	private void InstallTask(ProductInfo install)
	{
		ConsoleCommandType command = install.IsUnix ? ConsoleCommandType.InstallLinux : ConsoleCommandType.Install;
		ProductTask productTask = GetProductTask(install, command);

		session.area.NotifyPlease(command,
				new DataEventArgs(INTERNAL_EVENT.NEED_TASK, productTask, session.Username, false, false));

	}

	private List<TreeItemData<ProductConditions>> GetProductConditions()
	{
		var productConditions = new List<TreeItemData<ProductConditions>>();
		// Wraps each model condition in a tree item so the conditions tree can render it.
		foreach (var pCond in session.area.searchModel.SearchProduct.Conditions)
		{
			productConditions.Add(new TreeItemData<ProductConditions>
			{
				Value = pCond
			});
		}
		return productConditions;
	}

	protected override async Task OnInitializedAsync()
	{
		if (session.area?.searchModel != null)
		{
			// The product list is loaded from the database only once the host filter is loaded.
			if (session.area.manager.HostFilterLoaded && session.area.searchModel.SearchProduct != null)
			{
				await UpdateFormDB();

			}
			session.area.searchModel.ProductModelUpdatedNotify += RefreshRequired;
			session.area.searchModel.ConditionsUpdatedNotify += RefreshRequired;
			session.area.searchModel.SearchProduct.FromDBUpdatedNotify += RefreshRequired;
		}

		// Subscribed even when there is no search model, matching the unconditional unsubscribe in
		// Dispose.
		workSpace.ReadAllProductsNotify += RefreshRequired;

		// Builds the first product list using the current, usually empty, filter.
		FilterProductTree();

		OnInitialized();
	}

	public override void Dispose()
	{
		base.Dispose();

		// Model handlers are removed only while the area is still running and has a search model.
		if ((session?.area?.IsRunning ?? false) && session.area.searchModel != null)
		{
			session.area.searchModel.ProductModelUpdatedNotify -= RefreshRequired;
			session.area.searchModel.ConditionsUpdatedNotify -= RefreshRequired;
			session.area.searchModel.SearchProduct.FromDBUpdatedNotify -= RefreshRequired;
		}

		workSpace.ReadAllProductsNotify -= RefreshRequired;

	}

	private bool ReadAllProductsProcessing { get; set; }

	private async Task UpdateFormDB(bool force = false)
	{
		// The flag is rendered first so the progress state is visible during the database read.
		ReadAllProductsProcessing = true;
		await RefreshAsync();

		// A load is forced when no product list exists yet, even if the caller did not ask for
		// one.
		force = force || session.area?.searchModel?.SearchProduct.Products == null;
		await session.area.searchModel?.SearchProduct.UpdateFromDB(force);
		GetProducts();

		ReadAllProductsProcessing = false;
		await RefreshAsync();
	}

	private bool dense = true;
	private bool hover = true;
	private bool striped = false;
	private bool bordered = true;

	private bool fixed_header = true;
	private bool fixed_footer = true;


	/// <summary>
	/// Pager placeholders for the first item, last item and total count, with the word "of" between
	/// them.
	/// </summary>
	private string infoFormat = "{first_item}-{last_item} из {all_items}";


	[Inject] IDialogService DialogService { get; set; } = null;

	private int rowsPerPage { get; set; } = 20;

	/// <summary>
	/// Selected rows are tinted light blue; the product, feature and patch row styles differ only
	/// in the background and alignment of unselected rows.
	/// </summary>
	private string PatchRowStyleFunc(ProductTreeItem item, int index)
	{
		if (item.Selected)
			return $"background-color:{Colors.Blue.Lighten5};";
		return "background-color:white;";
	}

	private string FeatureRowStyleFunc(ProductTreeItem item)
	{
		if (item.Selected)
			return $"background-color:{Colors.Blue.Lighten5};align-self:center;";
		return "background-color:transparent;align-self:center;";
	}

	private string ProductRowStyleFunc(ProductTreeItem item)
	{
		if (item.Selected)
			return $"background-color:{Colors.Blue.Lighten5}; line-height: 1rem;";
		return "background-color:white;  line-height: 1rem;";
	}

	private async Task OSCheckedChanged(bool check, OSEnum os)
	{
		if (session.area?.searchModel != null)
		{
			// Run through InvokeAsync so the model changes on the component's dispatcher. Ticking
			// an OS makes it the only one selected, and unticking clears the selection only if
			// that OS is the current one.
			await InvokeAsync(() =>
			{
				if (check)
					session.area.searchModel.SearchedOS = os;
				else if (session.area.searchModel.SearchedOS == os)
					session.area.searchModel.SearchedOS = null;
			});
		}
	}

	/// <summary>
	/// MudBlazor treats any yielded string as a validation error, so yielding one empty string
	/// marks the field invalid without showing text. Blank input is valid.
	/// </summary>
	private IEnumerable<string> VersionBuildValidate(string part)
	{
		versionBuildError = false;
		if (string.IsNullOrWhiteSpace(part))
		{
			versionBuildError = false;
			yield break;
		}

		if (CommonExtensions.NumberSet.TryParse(part, out var set))
		{
			versionBuildNumberSet = set;
			versionBuildError = false;
			yield break;

		}
		versionBuildError = true;
		yield return "";

	}

	private IEnumerable<string> VersionRevisionValidate(string part)
	{
		versionRevisionError = false;
		if (string.IsNullOrWhiteSpace(part))
		{
			versionRevisionError = false;
			yield break;
		}
		if (CommonExtensions.NumberSet.TryParse(part, out var set))
		{
			versionRevisionNumberSet = set;
			versionRevisionError = false;
			yield break;

		}
		else
		{
			versionRevisionError = true;
			yield return "";
		}

	}

	/// <summary>
	/// Selecting marks the product installed and expands its conditions. Deselecting leaves those
	/// flags as they are.
	/// </summary>
	protected void ProductCheckedChanged(ProductTreeItem item, bool check)
	{
		item.Selected = check;
		if (item.Selected)
		{
			item.Installed = true;
			item.ConditionsExpanded = true;
		}
		UpdateCriteria();
		Refresh();
	}

	protected void PatchCheckedChanged(ProductTreeItem patchItem, ProductTreeItem productItem)
	{
		// A patch toggles its own state instead of taking the checkbox value.
		patchItem.Selected = !patchItem.Selected;
		if (patchItem.Selected)
		{
			productItem.Installed = true;
			productItem.ConditionsExpanded = true;
		}
		UpdateCriteria();
		Refresh();
	}

	public IReadOnlyCollection<ProductComponent> SelectedFeatures { get; set; }

	protected void FeatureCheckedChanged(ProductTreeItem featureItem, ProductTreeItem productItem, bool sel)
	{
		featureItem.Selected = sel;
		if (featureItem.Selected)
		{
			productItem.Installed = true;
			productItem.ConditionsExpanded = true;
		}
		UpdateCriteria();
		Refresh();
	}

	private void DeleteProductConditions(ProductConditions pCond)
	{
		session.area.searchModel.SearchProduct.RemoveProductConditions(pCond);
	}

	private void ProductConditionsExpandChange(TreeItemData<ProductConditions> productItem, bool exp)
	{
		productItem.Value.IsExpanded = exp;
		productItem.Expanded = exp;
		Refresh();
	}

	private void OnFeatureExpandChange(ProductTreeItem feature, bool exp)
	{
		feature.Expanded = exp;
		Refresh();
	}

	/// <summary>
	/// Features and patches are loaded lazily on expand, and only the kind whose count is still
	/// zero is loaded. Both loads share one connection. A product with no features or patches is
	/// queried again each time it is expanded.
	/// </summary>
	private void OnExpandChange(ProductTreeItem product, bool exp)
	{
		product.Expanded = exp;
		if (product.Expanded)
		{
			if (product.FeaturesCount == 0 || product.PatchesCount == 0)
			{
				using var cr = session.pgEngine.GetConnection(nameof(OnExpandChange));
				if (!cr.IsSuccess)
				{
					// On connection failure it returns before Refresh, and the product stays
					// marked as expanded.
					NoConnect();
					return;
				}
				if (product.FeaturesCount == 0)
				{
					product.GetFeatures(0, session.pgEngine, null, cr.Connection);
				}
				if (product.PatchesCount == 0)
				{
					product.GetPatches(0, session.pgEngine, cr.Connection);
				}
			}
		}
		Refresh();
	}

	private void OnExpandSectionChange(ProductTreeItem item, bool exp)
	{
		item.Expanded = exp;
		Refresh();
	}

	/// <summary>
	/// Handler for the model and workspace notifications. It drops any pending wait state and
	/// rebuilds the list with the current filter.
	/// </summary>
	public override void RefreshRequired(object sender, EventArgs args)
	{
		WaitTreeReload = false;
		GetProducts();
		Refresh();
	}
}

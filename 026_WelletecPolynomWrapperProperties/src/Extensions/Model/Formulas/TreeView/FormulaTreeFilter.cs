/*
 * Declares which data members each filter option searches, for each runtime class in the formula
 * tree. Catalogs match on name only and groups on name and description. Formulas match on name,
 * description and code, but they are registered only if the tree shows formulas when the filter is
 * built.
 */
using Welletec.Polynom.Wrapper.Common;
using System.Collections.Generic;

using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.TreeView
{
	class FormulaTreeFilter : CoreVirtualTreeFilter
	{
		/// <summary>
		/// Keyed by runtime class, then by filter option, giving the member names that option
		/// applies to for that class.
		/// </summary>
		private readonly Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> _supportedTypesWithFilteringMemberNames = new Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>>();

		public FormulaTreeFilter(IPropertiesModelRegistry modelRegistry, FormulaTree tree)
			: base(modelRegistry, tree)
		{
			_supportedTypesWithFilteringMemberNames.Add(FormulaCatalogData.RunTimeClass(),
				new Dictionary<TreeFilterOptions, IList<string>>() { { TreeFilterOptions.Name, new List<string> { nameof(IBaseGroupData.Name) } } });

			_supportedTypesWithFilteringMemberNames.Add(FormulaGroupData.RunTimeClass(),
				new Dictionary<TreeFilterOptions, IList<string>>() 
				{
					{ TreeFilterOptions.Name, new List<string> { nameof(IBaseGroupData.Name) } },
					{ TreeFilterOptions.Description, new List<string> { nameof(IBaseGroupData.Description) } }
				});

			// Read once here, so switching ShowFormulas later neither adds nor removes the formula
			// entry.
			if (tree.ShowFormulas)
			{
				_supportedTypesWithFilteringMemberNames.Add(FormulaData.RunTimeClass(),
					new Dictionary<TreeFilterOptions, IList<string>>()
					{
						{ TreeFilterOptions.Name, new List<string> { nameof(IFormulaData.Name) } },
						{ TreeFilterOptions.Description, new List<string> { nameof(IFormulaData.Description) } },
						{ TreeFilterOptions.Code, new List<string> { nameof(IFormulaData.Code) } }
					});
			}
		}

		public override Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames => _supportedTypesWithFilteringMemberNames;

		public override IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions()
		{
			// All three options are returned whatever ShowFormulas is, although only the formula
			// entry lists a member for Code.
			return new List<TreeFilterOptions>() { TreeFilterOptions.Name, TreeFilterOptions.Description, TreeFilterOptions.Code };
		}
	}
}

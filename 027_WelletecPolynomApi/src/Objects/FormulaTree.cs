/*
 * Adds a cached options value to the base tree. Options reads it through RequestData, and SetValue
 * stores an incoming value when its index matches the options descriptor.
 */
#region

using System.ComponentModel;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

#endregion

namespace Welletec.Polynom.Api.Objects;

internal class FormulaTree : Tree, IFormulaTree, ITree, IApiObject, IApiEntity, INotifyPropertyChanged
{
	private FormulaTreeOptions _options;

	#region Constructors

	public FormulaTree(ApiObjectMeta apiObjectMeta, int objectId)
        : base(apiObjectMeta, objectId)
	{
	}

	#endregion

	#region Properties

	public FormulaTreeOptions Options
	{
		get { return RequestData(Meta.FormulaTree.Options, ref _options); }
	}

	/// <summary>
	/// Base indexes take precedence, and the cast expects a FormulaTreeOptions for this index.
	/// </summary>
	protected override bool SetValue(byte index, object value)
	{
		if (base.SetValue(index, value))
		{
			return true;
		}
		else if (Meta.FormulaTree.Options.Match(index))
		{
			_options = (FormulaTreeOptions)value;
			return true;
		}

		return false;
	}

	#endregion
}

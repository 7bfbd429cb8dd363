 /*
  * Exposes a tree whose Options value is read through RequestData into a private field and written
  * by the SetValue override. Both paths are keyed by the same
  * Meta.ConceptClassificationTree.Options descriptor.
  */
 using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using System.ComponentModel;

namespace Welletec.Polynom.Api.Objects
{
	internal class ConceptClassificationTree : Tree, IConceptClassificationTree, ITree, IApiObject, IApiEntity, INotifyPropertyChanged
	{
		private ConceptClassificationTreeOptions _options;

		public ConceptClassificationTree(ApiObjectMeta apiObjectMeta, int objectId)
			: base(apiObjectMeta, objectId)
		{
		}

		public ConceptClassificationTreeOptions Options
		{
			get
			{
				return RequestData(Meta.ConceptClassificationTree.Options, ref this._options);
			}
		}

		protected override bool SetValue(byte index, object value)
		{
			// Base-class indexes are tried first, so a base match returns early and the Options
			// check never runs for it.
			if (base.SetValue(index, value))
				return true;

			if (Meta.ConceptClassificationTree.Options.Match(index))
			{
				this._options = (ConceptClassificationTreeOptions)value;
				return true;
			}
			return false;
		}
	}
}

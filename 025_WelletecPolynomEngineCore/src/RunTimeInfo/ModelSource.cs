using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Core.RunTimeInfo
{
    /// <summary>
    /// Base of a model source: the models it opened, kept as xml text by model id.
    /// </summary>
    public abstract class ModelSource : IModelSource
    {
        protected Dictionary<Guid, string> ModelContentDictionary { get; } = new Dictionary<Guid, string>();

        public abstract Guid Hash { get; }

        public abstract void Open();

        public abstract void Close();

        public abstract IList<object> GetDeployers();

        public abstract void SetModel(Guid id, string data);

        public virtual string GetModel(Guid id)
        {
            return ModelContentDictionary.TryGetValue(id, out var data) ? data : null;
        }

        public virtual IList<ModelInfo> GetModelInfos()
        {
            return ModelContentDictionary.Values.Select(data => new ModelInfo(data)).ToList();
        }
    }
}

/*
 * Store that is opened and closed, reads and writes model text by Guid id, and lists model infos
 * and deployers.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IModelSource
{
   Guid Hash { get; }

   void Close();

   string GetModel(Guid id);

   IList<ModelInfo> GetModelInfos();

   void SetModel(Guid id, string xmlData);

   void Open();

   IList<object> GetDeployers();
}

/*
 * Writer that turns a model into a string.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IModelSaver
{
   string Save(IModel model);
}

/*
 * Persisted form of a display item, holding its data, its completion date and the user task it
 * refers to.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;

public interface IBusinessProcessDisplayItemStored: IModelObject
{
    IBusinessProcessDisplayItemData Data { get; }
    DateTime DateOfCompletion { get; }
    IUserTask UserTask { get; }
}

/*
 * Data contract for a displayed item: a user task and its completion date.
 */
using System;

using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Tickets
{
  public interface IBusinessProcessDisplayItemData : ICoreObject
  {
    DateTime DateOfCompletion { get; set; }
    IUserTaskData UserTask { get; set; }
  }
}

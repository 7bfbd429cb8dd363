/*
 * A model is a package that lists the models it uses directly and in total, a namespace, and two
 * settable MethodInfo slots, DeployMethod and OpenObjectSpaceMethod.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeModel : IRunTimePackage
  {
    IList<IRunTimeModel> UsedModels { get; }
    IList<IRunTimeModel> AllUsedModels { get; }
    string NameSpace { get; }
    MethodInfo DeployMethod { get; set; }
    MethodInfo OpenObjectSpaceMethod { get; set; }
  }
}

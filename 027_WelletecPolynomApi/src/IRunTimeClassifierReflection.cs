/*
 * Reports a classifier's object type at run time, with change notification.
 */
using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  public interface IRunTimeClassifierReflection: IApiObject, INotifyPropertyChanged
  {
    ObjectType RunTimeType { get; }
  }
}

/*
 * Hook registered through PrepareDeleterRegistration that receives one core object to prepare for
 * deletion.
 */
namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface IPrepareDeleter
  {
    void PrepareDelete(ICoreObject coreObject);
  }
}

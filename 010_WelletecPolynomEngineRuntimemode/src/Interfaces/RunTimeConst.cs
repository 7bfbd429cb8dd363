/*
 * EmptyClassId and EmptyObjectId are writable static fields rather than constants, so any code can
 * reassign them.
 */
namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public static class RunTimeConst
  {
    public static int EmptyClassId;
    public static int EmptyObjectId;

  }
}

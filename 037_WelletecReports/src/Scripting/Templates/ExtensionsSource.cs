{Usings}
namespace {Namespace}
{
    /// <summary>Extension methods the template scripts may declare here.</summary>
    public static partial class ScriptExtensions
    {
    }
}

{Usings}
namespace {Namespace}
{
    public static class {ClassName}
    {
{ClassVariables}
{ClassMemebers}
    }
}

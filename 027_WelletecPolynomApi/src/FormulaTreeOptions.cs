namespace Welletec.Polynom.Api
{
    [Flags]
    public enum FormulaTreeOptions
    {
        None = 0,
        ShowFormulas = 1,
        Default = ShowFormulas
    }
}

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation
{
    /// <summary>
    /// Любые объекты, которые могут содержать свойство Name
    /// </summary>
    public interface IAbleToHaveName : IModelObject
    {
        /// <summary>
        /// Имя
        /// </summary>        
        string Name { get; }
    }
}

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Член базовой группы
    /// </summary>
    public interface IBaseGroupMember : IApiObject
    {
        /// <summary>
        /// Группа или каталог классификации, владеющий группой верхнего уровня иерархии, которая содержит данный член группы
        /// </summary>
        IBaseGroup OwnerBaseGroup { get; set; }
    }
}

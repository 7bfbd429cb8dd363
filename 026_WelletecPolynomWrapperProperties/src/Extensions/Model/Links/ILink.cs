namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
    using System.Collections.Generic;

    /// <summary>
    /// Link instance acting as a scope; it connects linkable items through a link definition end,
    /// with source and destination links.
    /// </summary>
    public interface ILink : IOwnerScope, IPropertyOwnerScope, IDeleteable
    {
        ILinkData Data { get; }

        /// <summary>
        /// The name of the link's definition.
        /// </summary>
        string Name { get; }

        IModelCollection<ILinkable> LinkedItems { get; }

        IModelCollection<ILink> DstLink { get; }

        ILinkDefinitionEnd LinkDefinitionEnd { get; set; }

        ILinkable SourceLinkedItem { get; set; }

        /// <summary>
        /// Contains more than LinkedItems alone.
        /// </summary>
        IModelCollection<ILinkable> AllLinkedItems { get; }

        IModelCollection<ILinkInstance> LinkedInstances { get; }

        IModelCollection<ILinkInstance> LinkedInstancesSrcLink { get; }

        IModelCollection<ILinkInstance> LinkedInstancesDstLink { get; }

        IModelCollection<ILink> SrcLink { get; }

        /// <summary>
        /// Добавляет объект к роли назначения ссылки DstLink
        /// </summary>
        /// <param name="obj">Объект добавляемый в назначения ссылки DstLink</param>
        /// <remarks>Протокол создания</remarks>
        ILinkInstance EnsureRoleDstLink(ILink obj);

        /// <summary>
        /// Получает элемент роли назначения ссылки DstLink
        /// </summary>
        /// <param name="obj">Объект назначения ссылки DstLink</param>
        ILinkInstance GetRoleDstLink(ILink obj);

        /// <summary>
        /// Удаляет объект из назначения ссылки DstLink
        /// </summary>
        /// <param name="obj">Объект удаляемый из назначения ссылки DstLink</param>
        /// /// <returns>Был ли действительно удалён объект</returns>
        /// <remarks>Протокол удаления</remarks>
        bool RemoveRoleDstLink(ILink obj);

        /// <summary>
        /// Добавляет объект к роли назначения ссылки SrcLink
        /// </summary>
        /// <param name="obj">Объект добавляемый в назначения ссылки SrcLink</param>
        /// <remarks>Протокол создания</remarks>
        ILinkInstance EnsureRoleSrcLink(ILink obj);

        /// <summary>
        /// Получает элемент роли назначения ссылки SrcLink
        /// </summary>
        /// <param name="obj">Объект назначения ссылки SrcLink</param>
        /// <remarks>Протокол получения</remarks>
        ILinkInstance GetRoleSrcLink(ILink obj);

        /// <summary>
        /// Удаляет объект из назначения ссылки SrcLink
        /// </summary>
        /// <param name="obj">Объект удаляемый из назначения ссылки SrcLink</param>
        /// /// <returns>Был ли действительно удалён объект</returns>
        /// <remarks>Протокол удаления</remarks>
        bool RemoveRoleSrcLink(ILink obj);

        /// <summary>
        /// References to the linked items.
        /// </summary>
        IEnumerable<ILinkable> GetLinkedItemsReferences();
        /// <summary>
        /// Link instance for the given linked element.
        /// </summary>
        ILinkInstance GetLinkInstance(IElement linkedElement);
    }
}

using System;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <inheritdoc/>
	public partial interface ICatalogConceptRightStorableData:  IStructureConceptRightData, ICoreObject
    {
        /// <summary> Большой хэш</summary>
        Guid BigHash{ get;set;}
        
        /// <summary> Хэш</summary>
        Int32 Hash{ get;set;}
        
        /// <summary> Чтение</summary>
        Boolean Read{ get;set;}
        
        /// <summary> Чтение-запись</summary>
        Boolean ReadWrite{ get;set;}
        
        /// <summary> Контейнер (ограничение на доступ к конструкции )</summary>
        new IStructureConceptSecurityData Security{ get;set;}
        
        /// <summary> Субьект доступа</summary>
        new IRoleData Subject{ get;set;}
        
    }
}

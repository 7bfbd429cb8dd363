using System;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Фабрика объектов модели данных.
    /// </summary>
    public interface IModelObjectsFactory : IDisposable
    {
        /// <summary>
        /// Создать объект.
        /// </summary>
        IModelObject Create(ICoreObject coreObject);

	    /// <summary>
	    /// Освободить объекты.
	    /// </summary>
	    void FreeObjects();
    }
}

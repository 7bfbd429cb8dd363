using Welletec.Polynom.Common.Threads;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections.Generic;
namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    /// <summary>
    /// Класс информации о классификаторе типа "перечисление" времени исполнения.
    /// </summary>
    internal class RunTimeEnumeration : RunTimeClassifier, IRunTimeEnumeration
    {
        private readonly ConcurrentList<IRunTimeEnumerationItem> _items = [];

        #region Constructors

        /// <summary>
        /// Создает новый экземпляр информации о классификаторе типа "перечисление" времени исполнения.
        /// </summary>
        /// <param name="package">Пакет времени исполнения.</param>
        /// <param name="source">Описание в метамодели.</param>
        public RunTimeEnumeration(IRunTimePackage package, IEnumeration source) : base(package, source)
        {
            AreFlags = source.AreFlags;
            // Registration happens in the constructor so that attributes built later can find this
            // enumeration by id.
            RunTimeModelManagerFactory.SetRunTimeEnumeration(Id, this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Признак того, что все элементы перечисления используются в качестве битовых флагов.
        /// </summary>
        public bool AreFlags { get; }

        /// <summary>
        /// Элементы перечисления.
        /// </summary>
        public IReadOnlyList<IRunTimeEnumerationItem> Items => _items.Items;

        #endregion

        #region Methods

        /// <summary>
        /// Первая фаза постройки классификатора.
        /// </summary>
        /// <param name="manager">Менеджер времени исполнения.</param>
        /// <param name="source">Схемный объект метамодели.</param>
        internal override void Prepare(RunTimeModelManager manager, IClassifier source)
        {
            base.Prepare(manager, source);

            IEnumeration item = (IEnumeration)source;

            // The return value is ignored; if the lookup fails, items get a null owner.
            RunTimeModelManager.TryGetEnumeration(source.Id, out var clas);

            // Items are appended in the order of the metamodel, so Items keeps that order; calling
            // Prepare twice would add them twice.
            foreach (IEnumerationItem value in item.Items)
            {
                _items.Add(new RunTimeEnumerationItem(clas, value));
            }
        }

        #endregion
    }
}

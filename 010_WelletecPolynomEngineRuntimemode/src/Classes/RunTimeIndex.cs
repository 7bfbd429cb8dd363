using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    /// <summary>
    /// Класс реализации описания индекса атрибута времени исполнения.
    /// </summary>
    public class RunTimeIndex : IRunTimeIndex
    {
        /// <summary>
        /// Создает новый экземпляр описания атрибута времени исполнения.
        /// </summary>
        /// <param name="classifier">Владелец элемента атрибута времени исполнения.</param>
        /// <param name="members">Атрибуты индекса.</param>
        /// <param name="isPrimary">Является ли индекс первичным.</param>
        /// <param name="isUnique">Является ли индекс уникальным.</param>
        /// <param name="isCustom">Создан ли индекс вручную разработчиком схемы.</param>
        /// <param name="isClustered">Индекс сгруппированный.</param>
        public RunTimeIndex(IRunTimeClassifier classifier, IReadOnlyList<IRunTimeClassifierMember> members, bool isPrimary, bool isUnique, bool isCustom, bool isClustered)
        {
            Classifier = classifier;
            Members = members;
            IsPrimary = isPrimary;
            IsUnique = isUnique;
            IsCustom = isCustom;
            IsClustered = isClustered;
            // Every index gets a new random id, so the same index built twice gets two different
            // ids.
            Id = Guid.NewGuid();
        }

        // Классификатор атрибута
        public IRunTimeClassifier Classifier { get; }
        // Атрибуты индекса
        public IReadOnlyList<IRunTimeClassifierMember> Members { get; }
 
        // Является ли индекс первичным
        public bool IsPrimary { get; }

        // Является ли индекс уникальным
        public bool IsUnique { get; }
    
        // Создан ли индекс вручную разработчиком схемы
        public bool IsCustom { get; }
        
        // Сгруппированный ли индекс
        public bool IsClustered { get; }
        
        // Внутренний числовой идентификатор типа в СУБД
        public int ObjectId { get; }
        // Внутренний числовой идентификатор типа в СУБД
        public short TypeId { get; }
        // Глобальный (межбазный) идентификатор
        public Guid Id { get; }
    }
}

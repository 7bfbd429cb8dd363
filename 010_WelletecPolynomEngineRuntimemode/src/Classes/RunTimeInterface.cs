/*
 * Registers each runtime interface with the factory under its Id as soon as it is constructed. The
 * Id comes either from a metamodel interface or from a hash of a qualified name. During the first
 * build phase (Prepare), it collects implementing classes, including those of its sub-interfaces,
 * and records its super-interfaces. In the second phase (Create), it sets the upper-cased
 * persistent name.
 */
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Engine.Metamodel.Extensions;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    /// <summary>
    /// Класс информации о классификаторе типа "интерфейс" времени исполнения.
    /// </summary>
    internal class RunTimeInterface : RunTimeClassifier, IRunTimeInterface
    {
        #region ctor

        /// <summary>
        /// Создает новый экземпляр интерфейса времени исполнения.
        /// </summary>
        /// <param name="package">Пакет объявления классификатора.</param>
        /// <param name="source">Описание в метамодели.</param>
        public RunTimeInterface(IRunTimePackage package, IInterface source) : base(package, source)
        {
            // The Id used here was set by the base constructor from the source element.
            RunTimeModelManagerFactory.SetRunTimeInterface(Id, this);
        }

        public RunTimeInterface(IRunTimePackage package, string name, string qualifiedName, string fullname) : base(package, name)
        {
            // The Guid is an MD5 hash of the qualified name, so the same qualified name always
            // produces the same Id and the same registration key.
            Id = FastMd5.CalculateToGuid(qualifiedName);
            QualifiedName = qualifiedName;
            FullName = fullname;
            RunTimeModelManagerFactory.SetRunTimeInterface(Id, this);
        }

        /// <summary>
        /// Вторая фаза постройки классификатора.
        /// </summary>
        /// <param name="manager">Менеджер времени исполнения.</param>
        /// <param name="source">Схемный объект метамодели.</param>
        internal override void Create(RunTimeModelManager manager, IClassifier source)
        {
            base.Create(manager, source);
            // Runs after the base build; quotes are stripped and the name is upper-cased, as for
            // members.
            PersistentName = source.GetPersistentName().Replace("\"", "").ToUpper();
        }

        /// <summary>
        /// Первая фаза постройки классификатора.
        /// </summary>
        /// <param name="manager">Менеджер времени исполнения.</param>
        /// <param name="source">Схемный объект метамодели.</param>
        internal override void Prepare(RunTimeModelManager manager, IClassifier source)
        {
            base.Prepare(manager, source);
            // Implementors are filled before super-interfaces; both read the same source cast to
            // IInterface.
            FillImplementors(manager, (IInterface)source);
            FillSuperInterfaces(manager, (IInterface)source);

        }

        private void FillImplementors(RunTimeModelManager manager, IInterface source)
        {
            // Local to each call; only its values are copied into InnerImplementors at the end.
            Dictionary<Guid, IRunTimeClass> innerImplementors = [];

            // Recursion into sub-interfaces runs first, so their classes are added to this
            // instance's InnerImplementors before this interface's own classes.
            foreach (var item in source.SubInterfaces)
            {
                FillImplementors(manager, item);
            }

            foreach (var item in source.Classes)
            {
                // Passed by ref so the helper can fill the same dictionary for every class of this
                // interface.
                FillImplementorSubClass(manager, item, ref innerImplementors);

            }

            foreach (var item in innerImplementors.Values)
            {
                InnerImplementors.Add(item);
            }
        }

        private void FillSuperInterfaces(RunTimeModelManager manager, IInterface source)
        {
            // With no source, both super-interface lists stay empty.
            if (source == null)
            {
                return;
            }      
            // Transitive super-interfaces go to one list and direct ones to another, each resolved
            // through the manager by Id.
            foreach (var item in source.AllSuperInterfaces)
            {
                InnerAllSuperInterfaces.Add(manager.GetInterface(item.Id));
            }
            foreach (var item in source.SuperInterfaces)
            {
                InnerSuperInterfaces.Add(manager.GetInterface(item.Id));
            }
        }
        #endregion
    }
}

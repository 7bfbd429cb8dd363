/*
 * Builds the runtime description of a classifier member from either a bare name or a metamodel
 * property. It derives the member's storage name, its persistence and derivation flags, and its
 * index settings from the property's persistent-mapping stereotype. The name-only constructor
 * marks the member both persistent and derived. The property constructor takes the derived flag
 * from the source and treats every non-derived member as persistent. The member's position in its
 * owner's AllMembers list is looked up on the first read of Index and then cached.
 */
using System;
using System.Reflection;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.Extensions;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    /// <summary>
    /// Абстрактный класс элемента классификатора времени исполнения.
    /// </summary>
    internal abstract class RunTimeClassifierMember : RunTimeElement, IRunTimeClassifierMember
    {
        #region Fields

        /// <summary>
        /// Cached position in the owner's member list; stays null until Index is first read.
        /// </summary>
        private short? _index;

        #endregion

        #region ctor

        /// <summary>
        /// Создает новый экземпляр элемента классификатора времени исполнения.
        /// </summary>
        /// <param name="owner">Владелец элемента класса времени исполнения.</param>
        /// <param name="name">Имя атрибута.</param>
        protected RunTimeClassifierMember(IRunTimeClassifier owner, string name) : base(owner, name)
        {
            IsPersistent = true;
            IsDerived = true;
            IsReverseDerived = false;
            // The storage name is the given name upper-cased, so "code" becomes "CODE".
            PersistentName = name.ToUpper();

        }

        /// <summary>
        /// Создает новый экземпляр элемента классификатора времени исполнения.
        /// </summary>
        /// <param name="owner">Владелец элемента класса времени исполнения.</param>
        /// <param name="source">Описание элемента в метамодели.</param>
        protected RunTimeClassifierMember(IRunTimeClassifier owner, IProperty source) : base(owner, source)
        {
            // Double quotes are removed before upper-casing, so a quoted persistent name like Name
            // in quotes becomes NAME.
            PersistentName = source.GetPersistentName().Replace("\"", "").ToUpper();
            // Name was already set by the base constructor from the source, so the full name reads
            // like Owner.Member.
            FullName = $"{owner.Name}.{Name}";
            IsPersistent = !source.IsDerived;
            IsDerived = source.IsDerived;
            IsReverseDerived = false;

            PersistentIsIndexed = source.GetStereoTypeValue<bool>(typeof(PersistentMappingAttribute), nameof(PersistentMappingAttribute.IsIndexed), false);
            PersistentIsUnique = source.GetStereoTypeValue<bool>(typeof(PersistentMappingAttribute), nameof(PersistentMappingAttribute.IsUnique), false);

            // IndexGroup packs two numbers into one integer, and it defaults to 0 when the
            // stereotype gives no value.
            var indexGroup = source.GetStereoTypeValue<int>(typeof(PersistentMappingAttribute), nameof(PersistentMappingAttribute.IndexGroup), 0);
            // The hundreds give the group: 205 yields group 2 and position 5, and 0 yields group
            // 0, position 0.
            PersistentIndexGroup = indexGroup / 100;
            PersistentIndexGroupPosition = indexGroup % 100;

        }

        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The constructors accept only IRunTimeClassifier owners, so this cast of the base owner
        /// holds.
        /// </summary>
        public new IRunTimeClassifier Owner => (IRunTimeClassifier)base.Owner;

        public short Index
        {
            get
            {
                if (_index != null)
                {
                    return _index.Value;
                }

                // Computed once and then frozen, so members added to AllMembers later do not move
                // this value.
                _index = (short)Owner.AllMembers.IndexOf(this);
                return _index.Value;
            }
        }

        public bool IsPersistent { get; protected set; }

        public bool IsDerived { get; internal set; }

        public bool IsReverseDerived { get; }

        public String PersistentName { get; internal set; }

        public bool PersistentIsIndexed { get; }

        public bool PersistentIsUnique { get; }

        public int PersistentIndexGroup { get; }

        public int PersistentIndexGroupPosition { get; }

        /// <summary>
        /// Explicit implementation, reachable only through IRunTimeClassifierMember and assigned
        /// from outside this class.
        /// </summary>
        PropertyInfo IRunTimeClassifierMember.PropertyInfo { get; set; }
        #endregion
    }
}

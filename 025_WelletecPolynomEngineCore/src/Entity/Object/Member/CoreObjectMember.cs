using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;
using System;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
    using ObjectCore = CoreObject;

    /// <summary>
    /// Base for object members: it holds the owner, the member index, per-member flags and cached
    /// rights.
    /// </summary>
    internal abstract class CoreObjectMember : ICoreObjectMember
    {
        /// <summary>
        /// Half the object's lifetime, so cached members are given up before their owner.
        /// </summary>
        public static readonly TimeSpan DefaultCacheTimeSpan = ObjectCore.DefaultCacheTimeSpan / 2;
        private readonly short _memberIndex;
        private Right _right;
        /// <summary>
        /// A new member starts needing a fetch, with rights not yet calculated and not modified.
        /// </summary>
        protected CoreObjectMemberFlag MemberFlags = new(CoreObjectMemberFlags.NeedFetchFlag | CoreObjectMemberFlags.NeedFetchToSourceFlag | CoreObjectMemberFlags.SynchronizationFlag);

        protected CoreObjectMember(ICoreObject owner, IRunTimeClassifierMember typeInfo)
        {
            Owner = owner;
            // Only the index is kept; TypeInfo is looked up through the owner each time.
            _memberIndex = typeInfo.Index;
            Init();
        }

        /// <summary>
        /// Владелец свойства.
        /// </summary>
        public ICoreObject Owner { get; }

        /// <summary>
        /// Ключ свойства.
        /// </summary>
        public DataObjectMemberKey MemberKey => new(Owner.Identifier, _memberIndex);

        /// <summary>
        /// Возвращает тип свойства.
        /// </summary>
        public IRunTimeClassifierMember TypeInfo => Owner.TypeInfo[_memberIndex];

        /// <summary>
        /// Assumes the owner is a CoreObject; any other ICoreObject throws InvalidCastException.
        /// </summary>
        protected CoreObjectManager Manager => ((ObjectCore)Owner).Manager;

        protected bool IsTransient => !TypeInfo.IsPersistent;

        public virtual bool IsModified => MemberFlags.Modified;

        /// <summary>
        /// Проверяет возможно ли установить значение свойства.
        /// </summary>
        protected void CheckAccessWrite()
        {
            if (!AccessWrite)
                throw new AccessWriteDeniedException();
        }

        public override string ToString()
        {
            return $"[{Owner}].{((IRunTimeElement)TypeInfo).Name}";
        }

        /// <summary>
        /// Проверяет возможно ли установить значения свойств объекта.
        /// </summary>
        protected void CheckChangeValue()
        {
            // Changes are refused only in Deleted or Disconnected; Disconnecting and Deleting
            // still allow them.
            if (!Owner.IsDeleted && !Owner.IsDisconnected)
                return;
            Logger.Current.Error($"[CheckChangeValue] {Owner} State = {Owner.State}");
            throw new InvalidOperationException();
        }

        #region Access

        /// <summary>
        /// Возвращает фактические права.
        /// </summary>
        public virtual Right Right => Owner.GetMemberRight(TypeInfo);

        /// <summary>
        /// Возвращает value, указывающее, имеется ли у пользователя право доступа на чтение к атрибуту, ассоциации или коллекции ассоциаций объекта.
        /// </summary>
        protected bool AccessRead => ((ObjectCore)Owner).GetMemberAccessRead(TypeInfo);

        /// <summary>
        /// Возвращает value, указывающее, имеется ли у пользователя право доступа на запись к атрибуту, ассоциации или коллекции ассоциаций объекта.
        /// </summary>
        private bool AccessWrite => ((ObjectCore)Owner).GetMemberAccessWrite(TypeInfo);

        /// <summary>
        /// Обновляет признак CalculateRight.
        /// </summary>
        public void NeedCalculateRight()
        {
            // Only the flag is cleared; the cached _right stays until GetRight recomputes it.
            MemberFlags.CalculateRight = false;
        }
        #endregion

        #region [ICoreObjectMember Members]
        /// <summary>
        /// Возвращает true, если необходима загрузка свойства.
        /// </summary>
        public virtual bool NeedFetch { get => MemberFlags.NeedFetch; protected set => MemberFlags.NeedFetch = value; }

        /// <summary>
        /// Устраняет действие метода SetFetched, в результате чего свойство требует повторной загрузки.
        /// </summary>
        public void ResetNeedFetch()
        {
            NeedFetch = true;
        }

        /// <summary>
        /// Состояние свойства приводится в соответствие с состоянием в базе данных.
        /// </summary>
        public virtual void SetFetched()
        {
            NeedFetch = false;
        }

        /// <summary>
        /// Инициализирует состояние свойства, при котором требуется загрузка из базы.
        /// </summary>
        public void Init()
        {
            // Resets all member flags, including Modified, CalculateRight and CancelNotifications,
            // to the starting set.
            MemberFlags = new CoreObjectMemberFlag(CoreObjectMemberFlags.NeedFetchFlag | CoreObjectMemberFlags.NeedFetchToSourceFlag | CoreObjectMemberFlags.SynchronizationFlag);
        }

        /// <summary>
        /// Возвращает признак, что права доступа свойства уже вычислены.
        /// </summary>
        public bool CalculateRight => MemberFlags.CalculateRight;

        public Right GetRight(CalculateRight calculateRight,ICoreObject objectPrivate)
        {
            if (CalculateRight)
                return _right;
            // With no delegate, default rights are returned and not cached, so the next call tries
            // again.
            if (calculateRight != null)
            {
                _right = calculateRight(objectPrivate, TypeInfo);
                MemberFlags.CalculateRight = true;
            }
            else
                return Right.Create();
            return _right;
        }

        /// <summary>
        /// Устанавливает права свойства.
        /// </summary>
        public void SetRight(Right right)
        {
            // Does not set CalculateRight, so unless that flag is already set, GetRight will
            // replace this value.
            _right = right;
        }

        /// <summary>
        /// Устанавливает состояние свойства, как модифицированное.
        /// </summary>
        public void SetModified()
        {
            MemberFlags.Modified = true;
        }

        /// <summary>
        /// Устанавливает состояние свойства, как немодифицированное.
        /// </summary>
        public void ResetModified()
        {
            MemberFlags.Modified = false;
        }
        #endregion
    }
}

/*
 * Wraps one event-log record as a core object whose fields live in runtime-model members instead
 * of C# fields. Static accessors look up the runtime class registered for this type and pick
 * members by their position in its AllMembers list. Each instance property passes one of those
 * members to the base class's GetMemberValue or SetMemberValue. The order 0 to 6 (type, message,
 * date, logged object id, logged type id, reference id, records group) must match the runtime
 * model's member order, since nothing here checks names.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.EventLogRecords
{
    /// <summary>
    /// Запись журнала событий.
    /// </summary>
    public class EventRecordData : CoreObject, IEventRecordData
    {
        /// <summary>
        /// Гарантирует создание экземпляра интерфейса только одним способом - через Core
        /// </summary>
        protected EventRecordData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, 
            CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Polynom.Engine.Common.Interfaces.ObjectState state = Polynom.Engine.Common.Interfaces.ObjectState.Saved)
            : base(objectManager, cls, identifier, storageType, state) { }
            
        /// <summary>
        /// Removal goes through the base class's PrivateDelete, which this public method exposes.
        /// </summary>
        public void Delete()
        {
            PrivateDelete();
        }
        public static IRunTimeClass RunTimeClass()
        {
            // Resolves by CLR type on every call and casts with as, so a classifier that is not an
            // IRunTimeClass gives null, and every static accessor below then throws a
            // NullReferenceException.
            return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EventRecordData)) as IRunTimeClass;
        }
        public static IRunTimeAttribute AttributeType
        {
            // Position 0 holds the record type; the cast to IRunTimeAttribute throws
            // InvalidCastException if the member at that position is a role instead.
            get{ return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[0]); }
        }
        public static IRunTimeAttribute AttributeMessage
        {
            get{ return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[1]); }
        }
        public static IRunTimeAttribute AttributeDateTime
        {
            get{ return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[2]); }
        }
        public static IRunTimeAttribute AttributeLoggedObjectId
        {
            get{ return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[3]); }
        }
        public static IRunTimeAttribute AttributeLoggedTypeId
        {
            get{ return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[4]); }
        }
        public static IRunTimeAttribute AttributeReferenceId
        {
            get{ return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[5]); }
        }
        public static IRunTimeRole RoleRecordsGroup
        {
            // Position 6 is the only role among these accessors and links the record to a records
            // group.
            get{ return (IRunTimeRole)(((IRunTimeClassifier)RunTimeClass()).AllMembers[6]); }
        }
				public DateTime DateTime
        { 
            // Unboxes the member value directly to DateTime, so a null value throws instead of
            // giving a default.
            get { return (DateTime)GetMemberValue((IRunTimeClassifierMember)AttributeDateTime); }
            set { SetMemberValue((IRunTimeClassifierMember)AttributeDateTime, (DateTime)value); }
        }
				public Int32 LoggedObjectId
        { 
            get { return (Int32)GetMemberValue((IRunTimeClassifierMember)AttributeLoggedObjectId); }
            set { SetMemberValue((IRunTimeClassifierMember)AttributeLoggedObjectId, (Int32)value); }
        }
				public Int32 LoggedTypeId
        { 
            get { return (Int32)GetMemberValue((IRunTimeClassifierMember)AttributeLoggedTypeId); }
            set { SetMemberValue((IRunTimeClassifierMember)AttributeLoggedTypeId, (Int32)value); }
        }
				public String Message
        { 
            get { return (String)GetMemberValue((IRunTimeClassifierMember)AttributeMessage); }
            set { SetMemberValue((IRunTimeClassifierMember)AttributeMessage, (String)value); }
        }
				public Guid ReferenceId
        { 
            get { return (Guid)GetMemberValue((IRunTimeClassifierMember)AttributeReferenceId); }
            set { SetMemberValue((IRunTimeClassifierMember)AttributeReferenceId, (Guid)value); }
        }
				public EventRecordTypes Type
        { 
            // The member holds a boxed Int32, which is unboxed as Int32, reinterpreted as UInt32
            // and then cast to the enum. The setter reverses this, so in the default unchecked
            // context an enum value of 3000000000 is stored as -1294967296 and read back as
            // 3000000000.
            get { return (EventRecordTypes)(UInt32)(Int32)GetMemberValue((IRunTimeClassifierMember)AttributeType); }
            set { SetMemberValue((IRunTimeClassifierMember)AttributeType, (Int32)(UInt32)value); }
        }
				public IRecordsGroupData RecordsGroup
        { 
            // Casts whatever the role yields to IRecordsGroupData, so a null value passes through
            // as null.
            get { return (IRecordsGroupData)GetMemberValue((IRunTimeClassifierMember)RoleRecordsGroup); }
            set { SetMemberValue((IRunTimeClassifierMember)RoleRecordsGroup, (IRecordsGroupData)value); }
        }
    }
}

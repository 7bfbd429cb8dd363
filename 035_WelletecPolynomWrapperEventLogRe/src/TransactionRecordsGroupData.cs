/*
 * Wraps a transaction, which is a timed records group with one added result attribute. Its static
 * accessors redeclare the inherited members against its own runtime class. They keep positions 0
 * to 4 for children, event records, opening time, closing time and parent, and add the result at
 * position 5. The TransactionResult property stores its enum through the same Int32 and UInt32
 * conversion that EventRecordData uses for the record type.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.EventLogRecords
{
    /// <summary>
    /// Транзакция. Группа записей.
    /// </summary>
    public class TransactionRecordsGroupData : TimedRecordsGroupData, ITransactionRecordsGroupData
    {
        /// <summary>
        /// Гарантирует создание экземпляра интерфейса только одним способом - через Core
        /// </summary>
        protected TransactionRecordsGroupData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, 
            CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Polynom.Engine.Common.Interfaces.ObjectState state = Polynom.Engine.Common.Interfaces.ObjectState.Saved)
            : base(objectManager, cls, identifier, storageType, state) { }
            
        /// <summary>
        /// Declared with new to hide the base RunTimeClass. Calls made from base-class code still
        /// bind to the base version, and only calls through this type reach the transaction class.
        /// </summary>
        public static new IRunTimeClass RunTimeClass()
        {
            return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TransactionRecordsGroupData)) as IRunTimeClass;
        }
        public static IRunTimeRole RoleChildren
        {
            // Resolves against the transaction class instead of RecordsGroupData, so the returned
            // role object comes from a different classifier even though the position is the same.
            get{ return (IRunTimeRole)(((IRunTimeClassifier)RunTimeClass()).AllMembers[0]); }
        }
        public static IRunTimeRole RoleEventRecords
        {
            get{ return (IRunTimeRole)(((IRunTimeClassifier)RunTimeClass()).AllMembers[1]); }
        }
        public static IRunTimeAttribute AttributeOpeningDateTime
        {
            get{ return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[2]); }
        }
        public static IRunTimeAttribute AttributeClosingDateTime
        {
            get{ return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[3]); }
        }
        public static IRunTimeRole RoleParent
        {
            get{ return (IRunTimeRole)(((IRunTimeClassifier)RunTimeClass()).AllMembers[4]); }
        }
        public static IRunTimeAttribute AttributeTransactionResult
        {
            get{ return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeClass()).AllMembers[5]); }
        }
				public TransactionResultTypes TransactionResult
        { 
            // For example, a stored Int32 of -1 is read as UInt32 4294967295 before the enum cast,
            // and the setter maps that enum value back to -1 in the default unchecked context.
            get { return (TransactionResultTypes)(UInt32)(Int32)GetMemberValue((IRunTimeClassifierMember)AttributeTransactionResult); }
            set { SetMemberValue((IRunTimeClassifierMember)AttributeTransactionResult, (Int32)(UInt32)value); }
        }
    }
}

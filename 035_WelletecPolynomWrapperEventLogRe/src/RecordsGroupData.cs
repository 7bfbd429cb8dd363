/*
 * Abstract base wrapper for a group of event-log records that exposes two collection-valued roles
 * of its runtime class: nested timed groups and the group's event records. Static accessors find
 * the roles at positions 0 and 1 in the class's AllMembers. The instance properties read them
 * through the base class's GetMemberValue and cast the result to a typed wrapper collection.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.EventLogRecords
{
    /// <summary>
    /// Группа записей.
    /// </summary>
    public abstract class RecordsGroupData : CoreObject, IRecordsGroupData
    {
        /// <summary>
        /// Гарантирует создание экземпляра интерфейса только одним способом - через Core
        /// </summary>
        protected RecordsGroupData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, 
            CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Polynom.Engine.Common.Interfaces.ObjectState state = Polynom.Engine.Common.Interfaces.ObjectState.Saved)
            : base(objectManager, cls, identifier, storageType, state) { }
            
        public void Delete()
        {
            PrivateDelete();
        }
        public static IRunTimeClass RunTimeClass()
        {
            // Looks up the classifier registered for RecordsGroupData itself, not for the
            // instance's runtime type. That is why derived classes declare their own RunTimeClass
            // and accessors.
            return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(RecordsGroupData)) as IRunTimeClass;
        }
        public static IRunTimeRole RoleChildren
        {
            get{ return (IRunTimeRole)(((IRunTimeClassifier)RunTimeClass()).AllMembers[0]); }
        }
        public static IRunTimeRole RoleEventRecords
        {
            get{ return (IRunTimeRole)(((IRunTimeClassifier)RunTimeClass()).AllMembers[1]); }
        }
				public ICoreObjectWrapperCollection<ITimedRecordsGroupData> Children
        { 
            // Get-only, so callers work with the collection the role returns instead of assigning
            // a new one.
            get { return (ICoreObjectWrapperCollection<ITimedRecordsGroupData>)GetMemberValue((IRunTimeClassifierMember)RoleChildren); }
        }
				public ICoreObjectWrapperCollection<IEventRecordData> EventRecords
        { 
            get { return (ICoreObjectWrapperCollection<IEventRecordData>)GetMemberValue((IRunTimeClassifierMember)RoleEventRecords); }
        }
    }
}

/*
 * Gives interface-level access to the event-log runtime model. Each proxy resolves one runtime
 * interface by a fixed GUID and exposes that interface's attributes and roles by their position in
 * AllMembers. The positions line up with the class wrappers: the event-record proxy uses the same
 * indices 0 to 6 as EventRecordData, and the transaction result sits at 5 in both. Proxies for
 * derived interfaces skip the low positions, which on the class side hold the inherited members.
 * Nothing is cached, so every accessor parses the GUID and resolves the interface again through
 * the factory.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.EventLogRecords
{
    [IsModelClass]
    public static class ModelEventLogRecords
    {
        public static void Deploy(ICoreObjectManager objectManager)
        { }

        public static void OpenObjectSpace(ICoreObjectManager objectManager)
        { }
    }
    
		/// <summary>
		/// Рекорд запись с результатом.
		/// Предок.
		/// </summary>
    public static class IRecordWithResultDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            // No members are exposed for this interface here, only the interface itself.
            return Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("3a2c272a-049e-438c-8aa7-14109af87f8f"));
        }
        
    }
		/// <summary>
		/// Рекорд запись пользователя.
		/// Предок.
		/// </summary>
    public static class IRecordWithUserDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            // Like the result-record proxy, this one exposes only the interface and has no member
            // accessors.
            return Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("75136ebd-4441-439f-8b26-63864922368a"));
        }
        
    }
    
		/// <summary>
		/// Транзакция. Группа записей.
		/// </summary>
    public static class ITransactionRecordsGroupDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("be6e5891-3c83-f13f-8e1c-2e5fa1210839"));
        }
        public static IRunTimeAttribute AttributeTransactionResult
        {
            // Index 5 matches AttributeTransactionResult on TransactionRecordsGroupData. On that
            // class, positions 0 to 4 hold children, event records, opening time, closing time and
            // parent.
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[5]); }
        }
        
    }
		/// <summary>
		/// Запись журнала событий.
		/// </summary>
    public static class IEventRecordDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("a96e6862-6cba-e94f-563f-5397109cd082"));
        }
        public static IRunTimeAttribute AttributeType
        {
            // Indices 0 to 6 mirror EventRecordData's static accessors one for one, so reordering
            // the runtime members means changing both lists together.
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[0]); }
        }
        public static IRunTimeAttribute AttributeMessage
        {
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[1]); }
        }
        public static IRunTimeAttribute AttributeDateTime
        {
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[2]); }
        }
        public static IRunTimeAttribute AttributeLoggedObjectId
        {
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[3]); }
        }
        public static IRunTimeAttribute AttributeLoggedTypeId
        {
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[4]); }
        }
        public static IRunTimeAttribute AttributeReferenceId
        {
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[5]); }
        }
        public static IRunTimeRole RoleRecordsGroup
        {
            // Cast to IRunTimeRole instead of IRunTimeAttribute because position 6 is the link to
            // the records group; a member of the other kind at that position throws
            // InvalidCastException.
            get { return (IRunTimeRole)(RunTimeInterface().AllMembers[6]); }
        }
        
    }
		/// <summary>
		/// Группа записей.
		/// </summary>
    public static class IRecordsGroupDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("7547bcdb-ff6f-7ea7-ad48-64e8084f485a"));
        }
        public static IRunTimeRole RoleChildren
        {
            // Positions 0 and 1 are the two roles shared by records groups; RecordsGroupData and
            // TransactionRecordsGroupData use the same positions for children and event records.
            get { return (IRunTimeRole)(RunTimeInterface().AllMembers[0]); }
        }
        public static IRunTimeRole RoleEventRecords
        {
            get { return (IRunTimeRole)(RunTimeInterface().AllMembers[1]); }
        }
        
    }
		/// <summary>
		/// Группа записей заданной длительности.
		/// Предок.
		/// </summary>
    public static class ITimedRecordsGroupDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("b6c66a0b-bb45-8a17-64e0-17701b9d7541"));
        }
        public static IRunTimeAttribute AttributeOpeningDateTime
        {
            // Starts at position 2 because 0 and 1 are the group roles shown in
            // IRecordsGroupDataProxy. Opening time, closing time and parent sit at 2, 3 and 4, as
            // on TransactionRecordsGroupData.
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[2]); }
        }
        public static IRunTimeAttribute AttributeClosingDateTime
        {
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[3]); }
        }
        public static IRunTimeRole RoleParent
        {
            get { return (IRunTimeRole)(RunTimeInterface().AllMembers[4]); }
        }
        
    }
		/// <summary>
		/// Сеанс . Группа записей.
		/// </summary>
    public static class ISessionRecordsGroupDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("bad08587-c6a1-97c7-daf7-159469d8d18f"));
        }
        public static IRunTimeAttribute AttributeSessionResult
        {
            // Session-specific members start at 5, after the five timed-group positions, and run
            // up to 9 for the machine name.
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[5]); }
        }
        public static IRunTimeAttribute AttributeCurrentUserId
        {
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[6]); }
        }
        public static IRunTimeAttribute AttributeSessionId
        {
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[7]); }
        }
        public static IRunTimeAttribute AttributeModuleName
        {
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[8]); }
        }
        public static IRunTimeAttribute AttributeMachineName
        {
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[9]); }
        }
        
    }
		/// <summary>
		/// Корень журнала событий.
		/// </summary>
    public static class IEventLogRootDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("02f57dc3-df6f-083b-ba2b-db1f8d408bdd"));
        }
        public static IRunTimeAttribute AttributeIsEventLogEnabledGlobal
        {
            // Root members start at position 2; positions 0 and 1 of this interface have no
            // accessor here.
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[2]); }
        }
        public static IRunTimeAttribute AttributeAutoClear
        {
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[3]); }
        }
        public static IRunTimeAttribute AttributeHistoryStorageTimeInDays
        {
            get { return (IRunTimeAttribute)(RunTimeInterface().AllMembers[4]); }
        }
        
    }
}

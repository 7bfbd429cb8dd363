/*
 * Exposes an integer-valued enumeration property definition as a typed wrapper over an engine
 * object whose members are described by a runtime class. The static accessors resolve that runtime
 * class from this wrapper's own type and pick attributes and roles out of its AllMembers list by
 * fixed position. The Items property reads its value through the base GetMemberValue, using one of
 * those roles. Each accessor hides the base member of the same name with new, so the positions
 * used here apply to this class's runtime model and not to the base's.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class EnumIntPropertyDefinitionData : EnumWithDescriptionPropertyDefinitionData, IEnumIntPropertyDefinitionData
    {
        /// <summary>
        /// The constructor is protected, so instances are built only by this class or code derived
        /// from it. Storage type defaults to Persistent and object state to Original, and all five
        /// arguments are handed to the base constructor unchanged.
        /// </summary>
        protected EnumIntPropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Original) 
            : base(objectManager, cls, identifier, storageType, state){}
        /// <summary>
        /// Looks up the classifier for this exact type on every call, with no caching here, and
        /// casts it to IRunTimeClass. The cast throws if the returned classifier does not implement
        /// that interface.
        /// </summary>
        public new static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EnumIntPropertyDefinitionData));
        }
        public new static IRunTimeAttribute AttributeId
        {
            // Each accessor below takes one slot of AllMembers by index, so indices 0 to 19 must
            // match the member order of the runtime class. Inserting a member there shifts every
            // later index, and a slot holding a role where an attribute is expected, or the
            // reverse, makes the cast throw.
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
        }
        public new static IRunTimeAttribute AttributeAbsoluteCode
        {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
        }
        public new static IRunTimeRole RolePersistentSubscribers
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; }
        }
        public new static IRunTimeRole RolePersistentSubscriptionData
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
        }
        public new static IRunTimeAttribute AttributeDescription
        {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[4]; }
        }
        public new static IRunTimeRole RoleStringAttributes
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
        }
        public new static IRunTimeRole RoleOwnerNode
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; }
        }
        public new static IRunTimeRole RoleComparingConditionDefinitionEnd
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; }
        }
        public new static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[8]; }
        }
        public new static IRunTimeRole RolePropValueOwnerImpl
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[9]; }
        }
        public new static IRunTimeRole RolePropertyImplementationData
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[10]; }
        }
        public new static IRunTimeRole RoleStructureItemTableSettings
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[11]; }
        }
        public new static IRunTimeRole RoleTableColumnDefinitionData
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[12]; }
        }
        public new static IRunTimeAttribute AttributeName
        {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[13]; }
        }
        public new static IRunTimeRole RolePropValues
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[14]; }
        }
        public new static IRunTimeRole RoleInPropertySources
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[15]; }
        }
        public new static IRunTimeRole RoleInSearchConditions
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[16]; }
        }
        public new static IRunTimeRole RoleDirectOwner
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[17]; }
        }
        public new static IRunTimeRole RoleDirectPropValueData
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[18]; }
        }
        public new static IRunTimeRole RoleItems
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[19]; }
        }
        /// <summary>
        /// Read-only collection of the items belonging to this definition, fetched through
        /// RoleItems at index 19. If the stored member value is null, the cast lets it through as
        /// null.
        /// </summary>
        public new ICoreObjectWrapperCollection<IEnumIntItemData> Items
        {
            get { return (ICoreObjectWrapperCollection<IEnumIntItemData>)base.GetMemberValue(RoleItems); }
        }
    }
}

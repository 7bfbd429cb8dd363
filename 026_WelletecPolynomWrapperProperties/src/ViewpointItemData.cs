/*
 * Wraps a viewpoint item as a CoreObject that pairs one element with one viewpoint. Elements and
 * Viewpoint each read and write a single reference through GetMemberValue and SetMemberValue.
 * Their role descriptors come from positions 0 and 1 of the runtime class's AllMembers, so both
 * properties depend on that order.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Объект реализует интерфейс IViewpointItemData.
    /// </summary>
    public class ViewpointItemData : CoreObject, IViewpointItemData
    {
        /// <summary>
        /// Protected, so only derived types can call it. By default it describes a Persistent,
        /// Commited object, and every argument is passed unchanged to CoreObject.
        /// </summary>
        protected ViewpointItemData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Commited) : base(objectManager, cls, identifier, storageType, state) { }
        #region IViewpointItemData Members
        /// <summary>
        /// Hides the inherited Delete with new, so this version runs only when called through this
        /// type. It forwards to PrivateDelete.
        /// </summary>
        public new void Delete() { PrivateDelete(); }
        /// <summary>
        /// Получить IRunTimeClass объекта.
        /// </summary>
        public new static IRunTimeClass RunTimeClass() { return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ViewpointItemData)); }
        /// <summary>
        /// Доступ к IRunTimeElement - Elements объекта.
        /// </summary>
        public static IRunTimeRole RoleElements { get { return (IRunTimeRole)RunTimeClass().AllMembers[0]; ; } }
        /// <summary>
        /// Доступ к IRunTimeElement - Viewpoint объекта.
        /// </summary>
        public static IRunTimeRole RoleViewpoint { get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; ; } }
        /// <summary>
        /// Holds a single IElementData, not a collection, stored under the role at position 0.
        /// </summary>
        public IElementData Elements
        {
            get { return (IElementData)GetMemberValue(RoleElements); }
            set { SetMemberValue(RoleElements, value); }
        }
        /// <summary>
        /// Holds the owning viewpoint reference, stored under the role at position 1.
        /// </summary>
        public IViewpointData Viewpoint
        {
            get { return (IViewpointData)GetMemberValue(RoleViewpoint); }
            set { SetMemberValue(RoleViewpoint, value); }
        }
        #endregion
    }
}

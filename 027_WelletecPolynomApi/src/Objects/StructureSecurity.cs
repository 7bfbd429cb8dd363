/*
 * Holds the security settings of one structure item: its rights, two permission flags for the
 * current user, the owning item and per-concept security entries. The read-only getters pass a
 * metadata descriptor and a ref to the backing field to RequestData, or to EnsureManagedCollection
 * for the two collections. SetValue fills the two flags and the item field when the base class
 * does not claim the index. AddSecurityFor and RemoveSecurityFor forward a concept to
 * ProxyClient.Execute with this object as the first argument. AddSecurityFor's result is typed as
 * IStructureConceptSecurity, the same interface that SecurityConcepts lists.
 */
namespace Welletec.Polynom.Api.Objects
{
    #region Usings

    using Welletec.Polynom.Api.Collections;
    using Welletec.Polynom.Api.Metadata;
    using Welletec.Polynom.Api.Metadata.Metas;
    using Welletec.Polynom.Api.Metadata.Meta;

    #endregion

    /// <summary>
    /// Права на структуру и состав элемента дерева.
    /// </summary>
    internal class StructureSecurity : ApiObject, IStructureSecurity
    {
        #region Constructor

        public StructureSecurity(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        #endregion

        #region Fields

        private ManagedApiCollection _rights;
        /// <summary>
        /// Backing fields for the two permission flags, false by language default, which SetValue
        /// overwrites from boxed bool values.
        /// </summary>
        private bool _currentUserCanEditSecuritySettings;
        private bool _currentUserCanCreateAndDeleteChildItems;
        private IStructureItemWithSecurity _structureItem;
        /// <summary>
        /// Like _rights, this field is filled only through EnsureManagedCollection in its getter,
        /// since SetValue has no branch for either collection.
        /// </summary>
        private ManagedApiCollection _securityConcepts;

        #endregion

        #region Properties

        /// <summary>
        /// Клиентско-серверный общий код.
        /// </summary>
        public IApiReadOnlyCollection<IStructureRight> Rights => EnsureManagedCollection<IStructureRight>(Metadata.Meta.Meta.StructureSecurity.Rights, ref _rights);

        /// <summary>
        /// Клиентско-серверный общий код.
        /// </summary>
        public bool CurrentUserCanEditSecuritySettings => RequestData(Metadata.Meta.Meta.StructureSecurity.CurrentUserCanEditSecuritySettings, ref _currentUserCanEditSecuritySettings);

        /// <summary>
        /// Клиентско-серверный общий код.
        /// </summary>
        public bool CurrentUserCanCreateAndDeleteChildItems => RequestData(Metadata.Meta.Meta.StructureSecurity.CurrentUserCanCreateAndDeleteChildItems, ref _currentUserCanCreateAndDeleteChildItems);

        /// <summary>
        /// Объект дерева.
        /// </summary>
        public IStructureItemWithSecurity StructureItem => RequestData(Metadata.Meta.Meta.StructureSecurity.StructureItem, ref _structureItem);

        /// <summary>
        /// Права на объекты домена для всех классов структуры.
        /// </summary>
        public IApiReadOnlyCollection<IStructureConceptSecurity> SecurityConcepts => EnsureManagedCollection<IStructureConceptSecurity>(Metadata.Meta.Meta.StructureSecurity.SecurityConcepts, ref _securityConcepts);

        #endregion

        #region Methods

        /// <summary>
        /// Добавление контекста безопасности для класса объекта домена.
        /// </summary>
        /// <param name="concept">Класс объекта домена.</param>
        public IStructureConceptSecurity AddSecurityFor(IConcept concept)
        {
            // Returns whatever ProxyClient.Execute yields, typed as IStructureConceptSecurity. The
            // concept is the only argument after the AddSecurityForByConcept descriptor.
            return ProxyClient.Execute<IStructureConceptSecurity, IStructureSecurity>(this, Metadata.Meta.Meta.StructureSecurity.AddSecurityForByConcept, concept);
        }
        /// <summary>
        /// Удаление контекста безопасности класса объекта домена.
        /// <param name="concept">Класс объекта домена.</param>
        /// </summary>
        public void RemoveSecurityFor(IConcept concept)
        {
            // Uses the overload with one type argument, and any result is discarded. The concept
            // is the only argument after the RemoveSecurityForByConcept descriptor.
            ProxyClient.Execute<IStructureSecurity>(this, Metadata.Meta.Meta.StructureSecurity.RemoveSecurityForByConcept, concept);
        }

        #endregion

        #region ApiObject members

        /// <summary>
        /// Клиентско-серверный код.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // Base indices win, so only indices the base leaves unclaimed reach the three branches
            // below.
            if (base.SetValue(index, value))
                return true;
            if (Metadata.Meta.Meta.StructureSecurity.CurrentUserCanEditSecuritySettings.Match(index))
            {
                // This is unboxing: a value that is not a boxed bool throws InvalidCastException,
                // and a null value throws NullReferenceException.
                _currentUserCanEditSecuritySettings = (bool)value;
                return true;
            }
            if (Metadata.Meta.Meta.StructureSecurity.CurrentUserCanCreateAndDeleteChildItems.Match(index))
            {
                _currentUserCanCreateAndDeleteChildItems = (bool)value;
                return true;
            }
            if (Metadata.Meta.Meta.StructureSecurity.StructureItem.Match(index))
            {
                // A reference cast, so null is stored as null while a mismatched type throws
                // InvalidCastException.
                _structureItem = (IStructureItemWithSecurity)value;
                return true;
            }
            // False means the index is unknown here, which covers the Rights and SecurityConcepts
            // indices as well.
            return false;
        }

        #endregion
    }
}

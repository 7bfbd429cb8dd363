/*
 * Exposes one domain concept's rights within a structure's security settings, with values held in
 * private fields. Each property getter passes a metadata descriptor and a reference to its backing
 * field to RequestData or EnsureManagedCollection. SetValue stores incoming values by matching the
 * byte index against those same descriptors. The Rights collection is reached only through
 * EnsureManagedCollection, and SetValue has no branch for it.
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
    /// Права на объекты домена для конкретной структуры.
    /// </summary>
    internal class StructureConceptSecurity : ApiObject, IStructureConceptSecurity
    {
        #region Constructor

        /// <summary>
        /// Both arguments go straight to ApiObject, and this class adds no construction logic of
        /// its own.
        /// </summary>
        public StructureConceptSecurity(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

        #endregion

        #region Fields

        private ManagedApiCollection _rights;
        private IConcept _concept;
        private IStructureSecurity _structureSecurity;

        #endregion

        #region Properties

        /// <summary>
        /// Клиентско-серверный общий код.
        /// </summary>
        public IApiReadOnlyCollection<IStructureConceptRight> Rights => EnsureManagedCollection<IStructureConceptRight>(Metadata.Meta.Meta.StructureConceptSecurity.Rights, ref _rights);

        /// <summary>
        /// Объект домена.
        /// </summary>
        public IConcept Concept => RequestData(Metadata.Meta.Meta.StructureConceptSecurity.Concept, ref _concept);

        /// <summary>
        /// Объект настроек безопасности структуры.
        /// </summary>
        public IStructureSecurity StructureSecurity => RequestData(Metadata.Meta.Meta.StructureConceptSecurity.StructureSecurity, ref _structureSecurity);

        #endregion

        #region ApiObject members

        /// <summary>
        /// Клиентско-серверный код.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // The base class gets the first chance at every index, so an index it handles never
            // reaches the field branches below.
            if (base.SetValue(index, value))
                return true;
            if (Metadata.Meta.Meta.StructureConceptSecurity.Concept.Match(index))
            {
                // This is a reference cast: a null value stores null, and an object of another
                // type throws InvalidCastException.
                _concept = (IConcept)value;
                return true;
            }
            if (Metadata.Meta.Meta.StructureConceptSecurity.StructureSecurity.Match(index))
            {
                _structureSecurity = (IStructureSecurity)value;
                return true;
            }
            // False tells the caller that neither the base nor this class owns the index, and that
            // includes the Rights index.
            return false;
        }

        #endregion
    }
}

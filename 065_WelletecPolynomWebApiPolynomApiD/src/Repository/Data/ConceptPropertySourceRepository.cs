/*
 * Serves create, read, edit and delete requests for concept property sources, the links between a
 * concept and a property source, by fetching objects from the shared Polynom API Session and
 * mapping each result to a NewCps model. Each public method except UpdateAsync, which hands off to
 * EditAsync, runs its work through Run with the caller's cancellation token. The methods that
 * change data do their lookups and edits inside a Transaction callback on Session and return a
 * model captured in a local. Objects are found by numeric id plus object type, by absolute code,
 * by code within a concept, or by Guid. A missing object raises a DataNotFoundException.
 */
using System.Linq.Expressions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Microsoft.Extensions.Logging;
using IConcept = Welletec.Polynom.Api.IConcept;
using IMeasureUnit = Welletec.Polynom.Api.IMeasureUnit;
using IPropertyOwner = Welletec.Polynom.Api.IPropertyOwner;
using IPropertyValue = Welletec.Polynom.Api.IPropertyValue;
using ISession = Welletec.Polynom.Api.ISession;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource;
using ICps = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.IConceptPropertySource;
using NewCps = Welletec.Polynom.Web.Api.Data.Models.Properties.ConceptPropertySource;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
/// Session and Mapper come from the Repository base, which receives the same mapper and session
/// that the constructor is given.
/// </summary>
public class ConceptPropertySourceRepository : Repository<ConceptPropertySource>, IConceptPropertySourceDataService
{
    #region Private fields
    private readonly ILogger<ConceptPropertySourceRepository> _logger;
    private readonly IPolynomApiMapper                        _mapper;
    #endregion

    #region Constructors
    public ConceptPropertySourceRepository( 
        ILogger<ConceptPropertySourceRepository> logger, 
        IPolynomApiMapper                        mapper,
        ISession                                 session )
        : base( mapper, session )
    {
        _logger = logger;
        _mapper = mapper;
    }
    #endregion

    #region Repository members
    /// <summary>
    /// Adds a new property source for the given property definition to the given concept, then
    /// returns the mapped link between the two.
    /// </summary>
    public async Task<ICps> CreateAsync( ICreateConceptPropertySourceRequest request, CancellationToken cancellationToken = default ) 
        => await Run( () => 
        {
            // The ids are read from the request before the transaction starts. The definition's
            // object type comes from the request's TypeId, not from a fixed ObjectType as the
            // concept's does.
            int conceptId = request.Concept.ObjectId, propertyDefinitionId = request.PropertyDefinition.ObjectId, propertyDefinitionType = (int)request.PropertyDefinition.TypeId;
            // This local is assigned inside the Transaction callback and read after Transaction
            // returns, so the callback's result can leave the lambda.
            NewCps? conceptPropertySourceModel = null;
            Transaction( Session, () => 
            {
                var concept = Session.Objects.Get<IConcept>( ApiObjectIdentifier.Create( conceptId, ObjectType.Concept ) );
                if( concept == null ) throw Exceptions.DataNotFoundException.Concept();
                var propertyDefinition = Session.Objects.Get<IPropertyDefinition>( ApiObjectIdentifier.Create( propertyDefinitionId, propertyDefinitionType ) );
                if( propertyDefinition == null ) throw Exceptions.DataNotFoundException.PropertyDefinition();
                // The concept creates the property source. Looking up its link with
                // GetConceptPropertySource next gives the concept property source object that is
                // mapped and returned.
                var propertySource = concept.CreatePropertySource( propertyDefinition );
                if( propertySource == null ) throw Exceptions.DataNotFoundException.PropertySource();
                var cps = concept.GetConceptPropertySource( propertySource );
                if( cps == null ) throw Exceptions.DataNotFoundException.ConceptPropertySource();
                conceptPropertySourceModel = Mapper.Map<IConceptPropertySource, NewCps>( cps );
            } );
            // The null-forgiving operator assumes the callback reached its last line; any earlier
            // not-found check throws instead of returning.
            return conceptPropertySourceModel!;
        }
        ,cancellationToken );

    /// <summary>
    /// Deleting by concept property source id removes the underlying property source from its
    /// concept, so the caller never supplies the concept or property source ids directly.
    /// </summary>
    public async Task DeleteAsync( IDeleteRequest request, CancellationToken cancellationToken = default ) 
        => await Run( () => 
            {
                var conceptpropertySourceId = request.ObjectId;
                // This first lookup runs outside the transaction and is used only to learn the
                // owning concept's id and the property source's id.
                var conceptPropertySource = Session.Objects.Get<IConceptPropertySource>( ApiObjectIdentifier.Create( conceptpropertySourceId, ObjectType.ConceptPropertySource ) );
                if( conceptPropertySource == null ) throw Exceptions.DataNotFoundException.ConceptPropertySource();
                var conceptId = conceptPropertySource.Concept.ObjectId;
                var propertySourceId = conceptPropertySource.PropertySource.ObjectId;
                // Both objects are fetched again by id inside the transaction, and the deletion
                // acts on those fetched objects.
                Transaction( Session, () => 
                {
                    var concept = Session.Objects.Get<IConcept>( ApiObjectIdentifier.Create( conceptId, ObjectType.Concept ) );
                    if( concept == null ) throw Exceptions.DataNotFoundException.Concept();
                    var propertySource = Session.Objects.Get<IPropertySource>( ApiObjectIdentifier.Create( propertySourceId, ObjectType.PropertySource ) );
                    if( propertySource == null ) throw Exceptions.DataNotFoundException.PropertySource();
                    concept.DeletePropertySource( propertySource ); 
                        } );
            }
            ,cancellationToken );

    /// <summary>
    /// Applies a partial edit in which each null argument leaves its property unchanged. Most flags
    /// are also applied only when the object's matching Enabled flag is true; a disabled flag is
    /// skipped without an error, and the returned model shows the old value.
    /// </summary>
    public async Task<ICps> EditAsync( int conceptPropertySourceId, bool? isMandatory, bool? isHidden, bool? isSpecial, bool? isUnique, bool? isIndexable,bool? isDynamic,
        bool? isDisplayedForSelection, bool? isSetBeforeApplying, bool? isReadOnly, int? position, bool? isDefaultIfEmpty, int? defaultMeasureUnitId, int? DefaultPropertyValueId,bool? isNameManuallySet,bool? isUsedInModelFamiliesDefault,CancellationToken cancellationToken = default ) 
        => await Run( () => 
        {
            NewCps? conceptPropertySource = null;
            Transaction( Session, () => 
            {
                var oConceptPropertySource = Session.Objects.Get<IConceptPropertySource>( ApiObjectIdentifier.Create( conceptPropertySourceId, ObjectType.ConceptPropertySource ) );
                if( oConceptPropertySource == null ) throw Exceptions.DataNotFoundException.ConceptPropertySource();
                // Example: isMandatory = true with IsMandatoryEnabled false leaves IsMandatory as
                // it was, while isMandatory = null skips the assignment whatever the Enabled flag
                // says.
                if( oConceptPropertySource.IsMandatoryEnabled && isMandatory != null ) 
                    oConceptPropertySource.IsMandatory = isMandatory.Value;
                if( oConceptPropertySource.IsHiddenEnabled && isHidden != null )
                    oConceptPropertySource.IsHidden = isHidden.Value;
                if( oConceptPropertySource.IsSpecialEnabled && isSpecial != null )
                    oConceptPropertySource.IsSpecial = isSpecial.Value;
                if( oConceptPropertySource.IsUniqueEnabled && isUnique != null )
                    oConceptPropertySource.IsUnique = isUnique.Value;
                if( oConceptPropertySource.IsIndexableEnabled  && isIndexable != null)
                    oConceptPropertySource.IsIndexable = isIndexable.Value;
                if( oConceptPropertySource.IsDynamicEnabled && isDynamic != null )
                    oConceptPropertySource.IsDynamic = isDynamic.Value;
                if( oConceptPropertySource.IsDisplayedForSelectionEnabled && isDisplayedForSelection != null )
                    oConceptPropertySource.IsDisplayedForSelection = isDisplayedForSelection.Value;
                if( oConceptPropertySource.IsSetBeforeApplyingEnabled && isSetBeforeApplying != null )
                    oConceptPropertySource.IsSetBeforeApplying = isSetBeforeApplying.Value;
                if( oConceptPropertySource.IsReadOnlyEnabled && isReadOnly != null )
                    oConceptPropertySource.IsReadOnly = isReadOnly.Value;
                // Position has no Enabled flag, so any non-null position is written.
                if( position != null )
                    oConceptPropertySource.Position = position.Value;
                if( oConceptPropertySource.IsDefaultIfEmptyEnabled && isDefaultIfEmpty != null )
                    oConceptPropertySource.IsDefaultIfEmpty = isDefaultIfEmpty.Value;
                // The lookup result is checked for not-found before it is assigned, like the other
                // lookups in this class.
                if( defaultMeasureUnitId != null )
                {
                    // The measure unit is looked up only after the flag assignments above have
                    // been made on the object.
                    var measureUnit = Session.Objects.Get<IMeasureUnit>( ApiObjectIdentifier.Create( defaultMeasureUnitId.Value, ObjectType.MeasureUnit ) );
                    if( measureUnit == null ) throw Exceptions.DataNotFoundException.MeasureUnit();
                    oConceptPropertySource.DefaultMeasureUnit = measureUnit;
                }
                // A null DefaultPropertyValueId skips the assignment, so this method never clears
                // the current default value; it only replaces it with a value that resolves.
                if( DefaultPropertyValueId != null )
                {
                    var propertyValue = Session.Objects.Get<IPropertyValue>( ApiObjectIdentifier.Create( DefaultPropertyValueId.Value, ObjectType.PropertyValue ) );
                    // An id that resolves to no property value throws the general not-found
                    // exception, not one of the typed factory methods used elsewhere.
                    if( propertyValue == null ) throw new Welletec.Polynom.Web.Exceptions.DataNotFoundException();
                    oConceptPropertySource.DefaultPropertyValue = propertyValue;
                }
                // IsNameManuallySet has no Enabled flag, so any non-null value is written.
                if( isNameManuallySet != null )
                    oConceptPropertySource.IsNameManuallySet = isNameManuallySet.Value;
                if( oConceptPropertySource.IsUsedInModelFamiliesDefaultEnabled && isUsedInModelFamiliesDefault != null )
                    oConceptPropertySource.IsUsedInModelFamiliesDefault = isUsedInModelFamiliesDefault.Value;
                // Mapping comes after every assignment, so the returned model reflects the edited
                // state of the object.
                conceptPropertySource = Mapper.Map<IConceptPropertySource, NewCps>( oConceptPropertySource );
                        } );
            return conceptPropertySource!;
            }
        , cancellationToken );

    /// <summary>
    /// Turns each Optional request field into a nullable argument for EditAsync: an absent field
    /// becomes null and leaves the property unchanged. For the measure unit and the property value,
    /// a field that is present but holds null also becomes null, so this path does not clear either
    /// default.
    /// </summary>
    public Task<ICps> UpdateAsync( IUpdateConceptPropertySourceRequest request, CancellationToken cancellationToken = default )
        => EditAsync( request.ConceptPropertySource.ObjectId, Nullable( request.IsMandatory ), Nullable( request.IsHidden ), Nullable( request.IsSpecial ),
            Nullable( request.IsUnique ), Nullable( request.IsIndexable ), Nullable( request.IsDynamic ), Nullable( request.IsDisplayedForSelection ),
            Nullable( request.IsSetBeforeApplying ), Nullable( request.IsReadOnly ), Nullable( request.Position ), Nullable( request.IsDefaultIfEmpty ),
            request.DefaultMeasureUnit.HasValue ? request.DefaultMeasureUnit.Value?.ObjectId : null,
            request.DefaultPropertyValue.HasValue ? request.DefaultPropertyValue.Value?.ObjectId : null,
            Nullable( request.IsNameManuallySet ), Nullable( request.IsUsedInModelFamiliesDefault ), cancellationToken );

    /// <summary>
    /// Converts an Optional&lt;T&gt; to T?. Example: an Optional&lt;int&gt; Position holding 3
    /// gives 3, and one with no value gives null.
    /// </summary>
    private static T? Nullable<T>( Optional<T> value ) where T : struct => value.HasValue ? value.Value : null;

    /// <summary>
    /// Looks up by absolute code through the Get overload that takes a string, with no transaction
    /// because nothing is changed.
    /// </summary>
    public async Task<ICps> GetConceptPropertySourceByAbsoluteCodeAsync( IGetByAbsoluteCodeRequest request, CancellationToken cancellationToken = default ) 
        => await Run( () => 
        {
            var absoluteCode = request.AbsoluteCode;
            IConceptPropertySource? conceptPropertySource = Session.Objects.Get<IConceptPropertySource>( absoluteCode );
            if( conceptPropertySource == null )
                throw Exceptions.DataNotFoundException.ConceptPropertySource();
            return Mapper.Map<IConceptPropertySource, NewCps>( conceptPropertySource! );
        }
        , cancellationToken: cancellationToken );
    /// <summary>
    /// The code is resolved within the given concept. A missing concept throws the concept-specific
    /// not-found exception, while a code the concept does not know throws the general one.
    /// </summary>
    public async Task<ICps> GetConceptPropertySourceByCodeAsync( IGetByCodeConceptPropertySourceRequest request, CancellationToken cancellationToken = default ) 
        => await Run( () => 
        {
            int conceptId = request.Concept.ObjectId; string propDefCode = request.Code;
            var concept = Session.Objects.Get<IConcept>( ApiObjectIdentifier.Create( conceptId, ObjectType.Concept ) );
            if( concept == null ) 
                throw Exceptions.DataNotFoundException.Concept();

            IConceptPropertySource? conceptPropertySource = concept.GetConceptPropertySource( propDefCode );
            if( conceptPropertySource != null ) 
                return Mapper.Map<IConceptPropertySource, NewCps>( conceptPropertySource! );
            throw new Welletec.Polynom.Web.Exceptions.DataNotFoundException();
        }
        , cancellationToken );

    public async Task<ICps> GetConceptPropertySourceByUidAsync( IGetByUidRequest request, CancellationToken cancellationToken = default ) 
        => await Run( () => 
        {
            var uid = request.Id;
            // Guid.Parse throws a FormatException for a malformed id before any lookup takes
            // place.
            Guid guid = Guid.Parse( uid );
            // The object is fetched as any IAbleToHaveId and then cast with as. A Guid that
            // belongs to some other kind of object therefore gives null and is reported as a
            // missing concept property source.
            IConceptPropertySource? oConceptPropertySource = Session.Objects.Get<IAbleToHaveId>( guid ) as IConceptPropertySource;
            if( oConceptPropertySource == null )
                throw Exceptions.DataNotFoundException.ConceptPropertySource();
            return Mapper.Map<IConceptPropertySource, NewCps>( oConceptPropertySource );
        }
        , cancellationToken );

    /// <summary>
    /// Plain lookup by numeric id and the ConceptPropertySource object type, with no transaction.
    /// </summary>
    public async Task<ICps> GetConceptPropertySourceByIdAsync( IGetByIdRequest request, CancellationToken cancellationToken = default ) 
        => await Run( () => 
        {
            var conceptPropertySourceId = request.ObjectId;
            var concPropertySource = Session.Objects.Get<IConceptPropertySource>( ApiObjectIdentifier.Create( conceptPropertySourceId, ObjectType.ConceptPropertySource ) );
            if( concPropertySource == null ) throw Exceptions.DataNotFoundException.ConceptPropertySource();
            return Mapper.Map<IConceptPropertySource, NewCps>( concPropertySource );
        }
        ,cancellationToken );

    /// <summary>
    /// A concept with no property sources returns an empty list, not an exception; only a missing
    /// concept throws.
    /// </summary>
    public async Task<List<ICps>> GetConceptPropertySourcesByConceptIdAsync( IIdentifierRequest request, CancellationToken cancellationToken = default ) 
        => await Run( () => 
        {
            var conceptId = request.ObjectId;
            var concept = Session.Objects.Get<IConcept>( ApiObjectIdentifier.Create( conceptId, ObjectType.Concept ) );
            if( concept == null ) throw Exceptions.DataNotFoundException.Concept();
            // Each mapped NewCps is cast to ICps so the result can be built directly as a
            // List<ICps>.
            return concept.ConceptPropertySources.Select( c => (ICps)Mapper.Map<IConceptPropertySource, NewCps>( c ) ).ToList();
        }
        , cancellationToken );

    /// <summary>
    /// Returns the name the object would generate for itself, as text, without changing anything,
    /// so no transaction is used.
    /// </summary>
    public async Task<string> GetAutoGeneratedNamePreviewAsync( IIdentifierRequest request, CancellationToken cancellationToken = default ) 
        => await Run( () => 
        {
            var conceptPropertySourceId = request.ObjectId;
            var model = Session.Objects.Get<IConceptPropertySource>( ApiObjectIdentifier.Create( conceptPropertySourceId, ObjectType.ConceptPropertySource ) );
            if( model == null ) throw Exceptions.DataNotFoundException.ConceptPropertySource();
            return model.GetAutoGeneratedNamePreview();
        }
        , cancellationToken );

    /// <summary>
    /// Sets the display name inside a transaction, then maps the object so the result carries the
    /// new name.
    /// </summary>
    public async Task<ICps> SetDisplayNameAsync( ISetDisplayNameConceptPropertySourceRequest request, CancellationToken cancellationToken = default ) 
        => await Run( () => 
        {
            int conceptPropertySourceId = request.ConceptPropertySource.ObjectId; string newDisplayName = request.NewDisplayName;
            NewCps? conceptPropertySource = null;
            Transaction( Session, () => 
            {
                var oConceptPropertySource = Session.Objects.Get<IConceptPropertySource>( ApiObjectIdentifier.Create( conceptPropertySourceId, ObjectType.ConceptPropertySource ) );
                if( oConceptPropertySource == null ) throw Exceptions.DataNotFoundException.ConceptPropertySource();
                oConceptPropertySource.SetDisplayName( newDisplayName );
                conceptPropertySource = Mapper.Map<IConceptPropertySource, NewCps>( oConceptPropertySource );
                        } );
            return conceptPropertySource!;
            }
        , cancellationToken );

        /// <summary>
        /// Calls SetDefaultMeasureUnitForAllValues on the object with no other input, then returns
        /// it mapped after the change.
        /// </summary>
        public async Task<ICps> SetDefaultMeasureUnitForAllValuesAsync( ISetDefaultMeasureUnitForAllValuesConceptPropertySourceRequest request, CancellationToken cancellationToken = default ) 
        => await Run( () => 
            {
                var conceptPropertySourceId = request.ConceptPropertySource.ObjectId;
                NewCps? conceptPropertySource = null;
                Transaction( Session, () => 
                {
                    var oConceptPropertySource = Session.Objects.Get<IConceptPropertySource>( ApiObjectIdentifier.Create( conceptPropertySourceId, ObjectType.ConceptPropertySource ) );
                    if( oConceptPropertySource == null ) throw Exceptions.DataNotFoundException.ConceptPropertySource();
                    oConceptPropertySource.SetDefaultMeasureUnitForAllValues();
                    conceptPropertySource = Mapper.Map<IConceptPropertySource, NewCps>( oConceptPropertySource );
                            } );
                return conceptPropertySource!;
            }
            ,cancellationToken );  

    /// <summary>
    /// Sets a formula on the concept property source for a given property owner. The owner's object
    /// type comes from the request's TypeId, because the owner can be of more than one type.
    /// </summary>
    public async Task<ICps> SetFormulaAsync( ISetFormulaConceptPropertySourceRequest request, CancellationToken cancellationToken = default ) 
        => await Run( () => 
            {
                int conceptPropertySourceId = request.ConceptPropertySource.ObjectId, propertyOwnerId = request.PropertyOwner.ObjectId,
                    propertyOwnerType = (int)request.PropertyOwner.TypeId, formulaId = request.Formula.ObjectId;
                NewCps? conceptPropertySource = null;
                Transaction( Session, () => 
                {
                    var oConceptPropertySource = Session.Objects.Get<IConceptPropertySource>( ApiObjectIdentifier.Create( conceptPropertySourceId, ObjectType.ConceptPropertySource ) );
                    if( oConceptPropertySource == null ) throw Exceptions.DataNotFoundException.ConceptPropertySource();
                    // The three lookups run in a fixed order: source, owner, then formula. The
                    // first one missing throws, and SetFormula is reached only when all three
                    // resolve.
                    IPropertyOwner? propertyOwner = Session.Objects.Get<IPropertyOwner>( ApiObjectIdentifier.Create( propertyOwnerId, propertyOwnerType ) );
                    if( propertyOwner == null ) throw Exceptions.DataNotFoundException.PropertyOwner();
                    var formula = Session.Objects.Get<IFormula>( ApiObjectIdentifier.Create( formulaId, ObjectType.Formula ) );        
                    if( formula == null ) throw Exceptions.DataNotFoundException.Formula();
                    oConceptPropertySource.SetFormula( propertyOwner, formula );                
                    conceptPropertySource = Mapper.Map<IConceptPropertySource, NewCps>( oConceptPropertySource );
                            } );
                return conceptPropertySource!;
            }
        , cancellationToken );

    /// <summary>
    /// A single request flag picks between setting and resetting uniqueness, so the same endpoint
    /// handles both directions.
    /// </summary>
    public async Task<ICps> SetIsUniqueAsync( ISetIsUniqueConceptPropertySourceRequest request, CancellationToken cancellationToken = default ) 
        => await Run( () => 
            {
                var conceptPropertySourceId = request.ConceptPropertySource.ObjectId;
                NewCps? conceptPropertySource = null;
                Transaction( Session, () => 
                {
                    var oConceptPropertySource = Session.Objects.Get<IConceptPropertySource>( ApiObjectIdentifier.Create( conceptPropertySourceId, ObjectType.ConceptPropertySource ) );
                    if( oConceptPropertySource == null ) throw Exceptions.DataNotFoundException.ConceptPropertySource();
                    // Called synchronously inside the transaction, and its return value is not
                    // used. A request for a non-unique source resets the uniqueness.
                    if( request.IsUnique ) oConceptPropertySource.SetIsUniqueAsync();
                    else oConceptPropertySource.ResetIsUniqueAsync();
                    // The object is mapped after the uniqueness call returns, inside the same
                    // transaction callback.
                    conceptPropertySource = Mapper.Map<IConceptPropertySource, NewCps>( oConceptPropertySource );
                            } );
                return conceptPropertySource!;
            }
            , cancellationToken );

    /// <summary>
    /// Takes a raw id instead of a request object and always resets uniqueness, whatever the
    /// current value is.
    /// </summary>
    public async Task<ICps> ResetIsUniqueAsync( int conceptPropertySourceId, CancellationToken cancellationToken = default ) 
        => await Run( () => 
            {
                NewCps? conceptPropertySource = null;
                Transaction( Session, () => 
                {
                    var oConceptPropertySource = Session.Objects.Get<IConceptPropertySource>( ApiObjectIdentifier.Create( conceptPropertySourceId, ObjectType.ConceptPropertySource ) );
                    if( oConceptPropertySource == null ) throw Exceptions.DataNotFoundException.ConceptPropertySource();
                    // Called the same way as in SetIsUniqueAsync: synchronously, with its return
                    // value ignored, before the object is mapped.
                    oConceptPropertySource.ResetIsUniqueAsync();
                    conceptPropertySource = Mapper.Map<IConceptPropertySource, NewCps>( oConceptPropertySource );
                            } );
                return conceptPropertySource!;
            }
            , cancellationToken );
    #endregion
}

/*
 * Reads, assigns, removes and evaluates formulas in the Polynom API session, returning them as
 * data models or as web-facing models. Most operations run inside Run, fetch API objects from
 * Session.Objects by object and type id, throw DataNotFoundException when a lookup returns null,
 * and map results through Mapper. Session changes are wrapped in Transaction, and after an
 * assignment the appointer's whole formula list is rebuilt and returned. Appointed formulas are
 * grouped per contract, with nested items as sub-groups. The groups are then ordered by the
 * appointer's appointed concepts and numbered by each concept's property sources. The
 * IFormulaDataService region turns request objects into identifiers for these methods and converts
 * the results through PropertyModels.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Calculation;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using static Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Repository;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces;
using Welletec.Polynom.Web.Localization.Resources;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Formula;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using IWebFormula = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas.IFormula;
using IWebContractAppointedFormula = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas.IContractAppointedFormula;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IWebNamedObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.INamedObject;
using IWebPaginatedList = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IPaginatedList<Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.INamedObject>;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
	/// <summary>
	/// Репозиторий по работе с формулами
	/// </summary>
	public class FormulaRepository : BaseRepository<Formula>, IFormulaDataService
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="logger"></param>
		/// <param name="mapper"></param>
		/// <param name="session"></param>
		public FormulaRepository(ILogger<FormulaRepository> logger, IPolynomApiMapper mapper, ISession session) : base(mapper, session)
		{
			Logger = logger;
		}

		/// <summary>
		/// Журнал регистрации для <see cref="FormulaRepository"/>.
		/// </summary>
		public ILogger<FormulaRepository> Logger { get; }


		/// <summary>
		/// Получить формулу по ID
		/// </summary>
		/// <param name="identifier"></param>
		/// <param name="cancellationToken"></param>
		public override async Task<Formula> GetByIdAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default)
		{
			// The lambda passed here has an empty body, so nothing is added to what the base
			// identifier lookup returns.
			return await GetByIdentifierAsync<Welletec.Polynom.Api.IFormula>(identifier, (source, destination) =>
			{
			}, cancellationToken);
		}

		/// <summary>
		/// Получить формулу по UID
		/// </summary>
		/// <param name="uid">UID</param>
		/// <param name="cancellationToken"></param>
		public async Task<Formula> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
		{
			return await Run(() =>
			{
				// Guid.Parse throws FormatException for a uid that is not in GUID form, so a
				// malformed uid fails before any lookup rather than as not-found.
				var guid = Guid.Parse(uid);
				var apiFormula = Session.Objects.Get<Welletec.Polynom.Api.IFormula>(guid);
				if (apiFormula is null)
				{
					throw new DataNotFoundException();
				}
				return Map<Welletec.Polynom.Api.IFormula, Formula>(apiFormula);
			}, cancellationToken);
		}

		/// <summary>
		/// Получить формулу по коду
		/// </summary>
		/// <param name="code">Код</param>
		/// <param name="cancellationToken"></param>
		public async Task<Formula> GetByCodeAsync(string code, CancellationToken cancellationToken = default)
		{
			return await Run(() =>
			{
				var apiFormula = Session.Objects.GetByCode<Welletec.Polynom.Api.IFormula>(code);
				if (apiFormula is null)
				{
					throw new DataNotFoundException();
				}
				return Map<Welletec.Polynom.Api.IFormula, Formula>(apiFormula);
			}, cancellationToken);
		}

		/// <summary>
		/// Получить список назначенных формул
		/// </summary>
		/// <param name="formulaAppointer">формулодержатель</param>
		/// <param name="cancellationToken"></param>
		public async Task<IReadOnlyList<ContractAppointedFormulas>> GetByFormulaAppointerAsync(IdentifiableObject formulaAppointer, CancellationToken cancellationToken = default)
		{
			return await Run(() =>
			{
				// A missing appointer ends the call with the FormulaAppointer not-found error
				// before any grouping starts.
				var apiFormulaAppointer = Session.Objects.Get<IFormulaAppointer>(CreateIdentifier(formulaAppointer.ObjectId, formulaAppointer.TypeId));
				if (apiFormulaAppointer == null)
				{
					throw DataNotFoundException.FormulaAppointer();
				}

				// Groups are kept in order of first appearance, and each contract ObjectId gets
				// exactly one group because both branches below search before adding.
				var contractAppointedFormulas = new List<ContractAppointedFormulas>();
				foreach (var appointedFormula in apiFormulaAppointer.AllAppointedFormulas)
				{
					var appointedFormulaToAdd = Mapper.Map<IAppointedFormula, AppointedFormula>(appointedFormula);
					// For an inherited concept property source, the mapped qualifier also gets the
					// owner contract of the underlying property source.
					if (appointedFormula.FormulaTargetQualifier is IConceptPropertySource { IsInherited: true })
					{
						appointedFormulaToAdd.FormulaTargetQualifier.OwnerContract = Mapper.Map<IContract, Contract>((appointedFormula.FormulaTargetQualifier as IConceptPropertySource)!.PropertySource.OwnerContract);
					}

					var apiFormulaAppointerToAdd = Mapper.Map<IFormulaAppointer, ClassifiableObject>(appointedFormula.FormulaAppointer);

					// FormulaAppointer is filled in, with its icon code, only when the formula
					// comes from a different object than the one requested. For example, a request
					// for appointer 10 that meets a formula appointed on object 12 gets object 12
					// attached, while formulas on 10 keep what the mapper produced.
					if (apiFormulaAppointerToAdd.ObjectId != formulaAppointer.ObjectId || apiFormulaAppointerToAdd.TypeId != formulaAppointer.TypeId)
					{
						apiFormulaAppointerToAdd.IconCode = Mapper.MapIconCode(appointedFormula.FormulaAppointer);
						appointedFormulaToAdd.FormulaAppointer = apiFormulaAppointerToAdd;
					}

					var formulaTargetQualifier = appointedFormula.FormulaTargetQualifier;
					// Nested targets are grouped twice: first under the contract of the containing
					// item, then under one NestedItem per containing item ObjectId.
					if (formulaTargetQualifier is INestedContractPropertySourceWrapper nestedFormula)
					{
						var contractAppointedFormula = contractAppointedFormulas
							.FirstOrDefault(x => x.ObjectId == nestedFormula.ContainingItem.Contract.ObjectId);

						if (contractAppointedFormula == null)
						{
							contractAppointedFormula = Mapper.Map<IContract, ContractAppointedFormulas>(nestedFormula.ContainingItem.Contract);
							contractAppointedFormulas.Add(contractAppointedFormula);
						}

						// NestedItems can be null after mapping, so it is created the first time a
						// nested formula reaches this group. OrderFormulas uses ?. for groups that
						// never get one.
						if (contractAppointedFormula.NestedItems == null)
							contractAppointedFormula.NestedItems = new List<NestedItem>();
						var nestedItem = contractAppointedFormula.NestedItems
							.FirstOrDefault(x => x.ObjectId == nestedFormula.ContainingItem.ObjectId);

						if (nestedItem == null)
						{
							nestedItem = new NestedItem
							{
								Name = nestedFormula.ContainingItem.DisplayName,
								ObjectId = nestedFormula.ContainingItem.ObjectId,
								TypeId = (IdentifiableObjectType)nestedFormula.ContainingItem.ObjectType,
								Type = (PropertyDataType)nestedFormula.ContainingItem.PropertySource.Definition.Type
							};
							contractAppointedFormula.NestedItems.Add(nestedItem);
						}
						// The qualifier's type is taken from the nested item's own definition, not
						// from the containing item's definition used for the NestedItem above.
						appointedFormulaToAdd.FormulaTargetQualifier.Type = (PropertyDataType)nestedFormula.NestedItem.PropertySource.Definition.Type;

						nestedItem.AppointedFormulas.Add(appointedFormulaToAdd);
					}
					else
					{
						// A non-nested target goes straight into the AppointedFormulas of its
						// contract's group.
						var contractAppointedFormula = contractAppointedFormulas
							.FirstOrDefault(x => x.ObjectId == appointedFormula.FormulaTargetQualifier.Contract.ObjectId);

						if (contractAppointedFormula == null)
						{
							contractAppointedFormula = Mapper.Map<IContract, ContractAppointedFormulas>(appointedFormula.FormulaTargetQualifier.Contract);
							contractAppointedFormulas.Add(contractAppointedFormula);
						}

						contractAppointedFormula.AppointedFormulas.Add(appointedFormulaToAdd);
					}
				}
				// The appointer's ids are reused as a concept appointer. If no concept appointer
				// exists under those ids, the ConceptAppointer not-found error is thrown after all
				// formulas have been gathered.
				return OrderContracts(formulaAppointer, contractAppointedFormulas);
			}, cancellationToken);
		}

		/// <summary>
		/// Отсортировать контракты назначенных формул
		/// </summary>
		/// <param name="conceptAppointer">Концептодержатель</param>
		/// <param name="notOrderContracts">Не отсортирванные назначенные формулы</param>
		/// <exception cref="DataNotFoundException"></exception>
		private IReadOnlyList<ContractAppointedFormulas> OrderContracts(IdentifiableObject conceptAppointer, List<ContractAppointedFormulas> notOrderContracts)
		{
			var apiConceptAppointer = Session.Objects.Get<IConceptAppointer>(CreateIdentifier(conceptAppointer.ObjectId, conceptAppointer.TypeId));
			if (apiConceptAppointer == null)
			{
				throw DataNotFoundException.ConceptAppointer();
			}

			var ordered = new List<ContractAppointedFormulas>();
			// Groups matched to appointed concepts come first, in AllAppointedConcepts order,
			// matched on ObjectId alone. SingleOrDefault finds at most one group, because grouping
			// already keeps contract ids distinct.
			foreach (var appointedConcept in apiConceptAppointer.AllAppointedConcepts)
			{
				var contractAppointedFormula = notOrderContracts.SingleOrDefault(x => x.ObjectId == appointedConcept.Concept.ObjectId);
				if (contractAppointedFormula != null)
				{
					ordered.Add(contractAppointedFormula);
					// Removing each matched group changes the caller's list, so only groups
					// without an appointed concept remain for the step below.
					notOrderContracts.Remove(contractAppointedFormula);
				}
			}

			// The remaining groups are appended after the matched ones.
			var orderedRest = notOrderContracts.OrderBy(x => (x.Name, StringComparison.InvariantCultureIgnoreCase));
			ordered.AddRange(orderedRest);

			// Every ordered group is numbered next. A group whose concept cannot be found stops
			// the whole call with the Concept not-found error.
			foreach (var contractAppointedFormula in ordered)
			{
				OrderFormulas(contractAppointedFormula);
			}

			return ordered;
		}

		/// <summary>
		/// Numbers the group's entries in the order of the concept's property sources. For example,
		/// with sources A, B and C, a formula on A, a nested item for B and a formula on C receive
		/// positions 0, 1 and 2. A source with neither takes no number, so positions have no gaps.
		/// Formulas inside a nested item take the nested item's own position instead of the
		/// counter.
		/// </summary>
		private void OrderFormulas(ContractAppointedFormulas contractAppointedFormulas)
		{
			// The group's ids, which come from the mapped contract, are looked up here as a
			// concept.
			var conceptPropertySource = Session.Objects.Get<IConcept>(CreateIdentifier(contractAppointedFormulas.ObjectId, contractAppointedFormulas.TypeId));
			if (conceptPropertySource == null)
			{
				throw DataNotFoundException.Concept();
			}

			int position = 0;
			foreach (var source in conceptPropertySource.ConceptPropertySources)
			{
				// A match needs both the object id and the type id. A second formula on the same
				// source in one group would make SingleOrDefault throw InvalidOperationException.
				var appointedPropertyFormula =
					contractAppointedFormulas.AppointedFormulas.SingleOrDefault(x => x.FormulaTargetQualifier.ObjectId == source.ObjectId
						 && x.FormulaTargetQualifier.TypeId == (IdentifiableObjectType)source.ObjectType);
				if (appointedPropertyFormula != null)
				{
					appointedPropertyFormula.Position = position;
					position++;
					// A source that already carries a direct formula is not checked for nested
					// items.
					continue;
				}
				// The ?. is needed because NestedItems stays null when the group received no
				// nested formulas.
				var nestedProperty = contractAppointedFormulas.NestedItems?.SingleOrDefault(x => x.ObjectId == source.ObjectId
					&& x.TypeId == (IdentifiableObjectType)source.ObjectType);

				if (nestedProperty != null)
				{
					nestedProperty.Position = position;
					position++;
					foreach (var nestedWrapper in source.NestedContractPropertySourceWrappers)
					{
						var appointedNestedFormula = nestedProperty.AppointedFormulas
							.SingleOrDefault(x => x.FormulaTargetQualifier.ObjectId == nestedWrapper.ObjectId
								 && x.FormulaTargetQualifier.TypeId == (IdentifiableObjectType)nestedWrapper.ObjectType);
						if (appointedNestedFormula != null)
						{
							// The position comes from the nested item definition, so nested
							// formulas follow their own ordering rather than the counter of the
							// outer sources.
							appointedNestedFormula.Position = nestedWrapper.NestedItem.Position;
						}
					}
					continue;
				}
			}
		}

		/// <summary>
		/// Назначить формулуы
		/// </summary>
		/// <param name="formulaAppointer">формулодержатель</param>
		/// <param name="formulaTargetQualifier">квалификатор формулы</param>
		/// <param name="formulaId">идентификатор формулы</param>
		/// <param name="cancellationToken"></param>
		public async Task<IReadOnlyList<ContractAppointedFormulas>> AddAppointedFormulaAsync(IdentifiableObject formulaAppointer, IdentifiableObject formulaTargetQualifier, int formulaId, CancellationToken cancellationToken = default)
		{
			// The checks run in order (appointer, target, table type, formula), and each can fail
			// before anything in the session is changed.
			var apiFormulaAppointer = Session.Objects.Get<IFormulaAppointer>(CreateIdentifier(formulaAppointer.ObjectId, formulaAppointer.TypeId));
			if (apiFormulaAppointer == null)
			{
				throw DataNotFoundException.FormulaAppointer();
			}

			var apiFormulaTargetQualifier = Session.Objects.Get<IFormulaTargetQualifier>(CreateIdentifier(formulaTargetQualifier.ObjectId, formulaTargetQualifier.TypeId));
			if (apiFormulaTargetQualifier == null)
			{
				throw DataNotFoundException.FormulaTargetQualifier();
			}

			// A concept property source whose definition is a table is rejected with
			// InvalidObjectTypeException, and no formula is appointed.
			if (apiFormulaTargetQualifier is IConceptPropertySource cpr
				&& cpr.GetPropertyDefinition().Type == PropertyType.Table)
			{
				throw new InvalidObjectTypeException(ErrorStrings.TablePropertyEvaluation);
			}

			// The formula id is always looked up with the Formula type, whatever type the caller
			// had in mind.
			var apiFormula = Session.Objects.Get<IFormula>(CreateIdentifier(formulaId, IdentifiableObjectType.Formula));
			if (apiFormula == null)
			{
				throw DataNotFoundException.Formula();
			}

			// The value returned by AddAppointedFormula is not used; the caller gets the reloaded
			// list instead.
			Transaction(Session, () =>
			{
				return apiFormulaAppointer.AddAppointedFormula(apiFormulaTargetQualifier, apiFormula);
			});

			// The reload groups and orders every appointed formula again, the new one included.
			return await GetByFormulaAppointerAsync(formulaAppointer, cancellationToken);
		}

		/// <summary>
		/// Удалить назначенную формулу
		/// </summary>
		/// <param name="appointedFormulaId">идентификатор назначенной формулы</param>
		/// <param name="cancellationToken"></param>
		public async Task RemoveAppointedFormulaAsync(int appointedFormulaId, CancellationToken cancellationToken = default)
		{
			await Run(() =>
			{
				// The id is looked up as an appointed formula, and Delete runs inside a
				// transaction.
				var apiAppointedFormula = Session.Objects.Get<IAppointedFormula>(CreateIdentifier(appointedFormulaId, IdentifiableObjectType.AppointedFormula));
				if (apiAppointedFormula == null)
				{
					throw DataNotFoundException.AppointedFormula();
				}
				Transaction(Session, () =>
				{
					apiAppointedFormula.Delete();
				});
			}, cancellationToken);
		}

		/// <summary>
		/// Получить последные формулы
		/// </summary>
		/// <param name="formulaTargetQualifier">Квалификатор формулы</param>
		/// <param name="cancellationToken"></param>
		public async Task<IReadOnlyList<Formula>> RecentFormulas(IdentifiableObject formulaTargetQualifier, CancellationToken cancellationToken = default)
		{
			return await Run(() =>
			{
				var formulas = new List<Formula>();
				// The target is fetched as a plain IApiObject so that the switch can choose where
				// its formulas come from.
				var apiFormulaTarget = Session.Objects.Get<IApiObject>(CreateIdentifier(formulaTargetQualifier.ObjectId, formulaTargetQualifier.TypeId));
				IApiReadOnlyCollection<IFormula> allFormulas;
				switch (apiFormulaTarget)
				{
					case IConceptPropertySource cps:
						// For a concept property source, the formulas are taken from the property
						// source as bound to the source's own contract.
						allFormulas = cps.PropertySource.GetContractPropertySource(cps.Contract).AllFormulas;
						break;
					case INestedContractPropertySourceWrapper nest:
						allFormulas = nest.NestedItem.AllFormulas;
						break;
					case ITablePropertyDefinitionColumn tableCol:
						allFormulas = tableCol.AllFormulas;
						break;
					// A missing object gets the FormulaTargetQualifier not-found error. An object
					// of any other type gets a DataNotFoundException with its own message.
					case null:
						throw DataNotFoundException.FormulaTargetQualifier();
					default:
						throw new DataNotFoundException("Целевое свойство формулы не преобразуется в ConceptPropertySource, NestedContractPropertySourceWrapper и tablePropertyDefinitionColumn");
				}
				// Formulas are mapped in collection order, and an empty collection gives an empty
				// list.
				foreach (var apiFormula in allFormulas)
				{
					var formula = Mapper.Map<IFormula, Formula>(apiFormula);
					formulas.Add(formula);
				}
				return formulas;

			}, cancellationToken);
		}

	
		#region IFormulaDataService

		/// <summary>
		/// A null identifier becomes ObjectId 0 and TypeId 0, so the lookup receives zero ids
		/// instead of this line throwing.
		/// </summary>
		private static IdentifiableObject ToIdentifier(IWebIdentifiable? identifier)
			=> IdentifiableObject.Create(identifier?.ObjectId ?? 0, (IdentifiableObjectType)(identifier?.TypeId ?? 0));

		/// <summary>
		/// Each contract group is converted on its own, and the list order set by OrderContracts is
		/// kept.
		/// </summary>
		private static List<IWebContractAppointedFormula> ToModels(IReadOnlyList<ContractAppointedFormulas> formulas)
			=> formulas.Select(PropertyModels.ToContractAppointedFormula).ToList();

		/// <inheritdoc />
		public async Task<IWebFormula> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
			=> PropertyModels.ToFormula(await GetByIdAsync(ToIdentifier(request), cancellationToken));

		/// <inheritdoc />
		public async Task<IWebFormula> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default)
			=> PropertyModels.ToFormula(await GetByUidAsync(request.Id, cancellationToken));

		/// <inheritdoc />
		public async Task<IWebFormula> GetByCodeAsync(IGetByCodeRequest request, CancellationToken cancellationToken = default)
			=> PropertyModels.ToFormula(await GetByCodeAsync(request.Code, cancellationToken));

		/// <inheritdoc />
		public async Task<List<IWebContractAppointedFormula>> GetByFormulaAppointerAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
			=> ToModels(await GetByFormulaAppointerAsync(ToIdentifier(request), cancellationToken));

		/// <inheritdoc />
		public async Task<List<IWebContractAppointedFormula>> AddToFormulaAppointerAsync(IAddAppointedFormulaRequest request, CancellationToken cancellationToken = default)
			=> ToModels(await AddAppointedFormulaAsync(ToIdentifier(request.FormulaAppointer), ToIdentifier(request.FormulaTargetQualifier), request.Formula?.ObjectId ?? 0, cancellationToken));

		/// <inheritdoc />
		public async Task<List<IWebFormula>> GetRecent(IIdentifierRequest request, CancellationToken cancellationToken = default)
			=> (await RecentFormulas(ToIdentifier(request), cancellationToken)).Select(PropertyModels.ToFormula).ToList();

		/// <inheritdoc />
		public async Task<IWebPaginatedList> GetRecentListAsync(IGetRecentPaginatedRequest request, CancellationToken cancellationToken = default)
		{
			// A null or empty filter keeps every formula. Otherwise the Name must contain the
			// filter, ignoring case, and a null Name counts as empty.
			var formulas = (await RecentFormulas(ToIdentifier(request.EvaluatedAttribute), cancellationToken))
				.Where(f => string.IsNullOrEmpty(request.FilterString) || (f.Name ?? string.Empty).Contains(request.FilterString, StringComparison.InvariantCultureIgnoreCase))
				.ToList();
			// For example, PageSize 10 and PageNumber 3 skip 20 and take 10. If either value is
			// zero or negative, every filtered formula is returned.
			var page = request.PageSize > 0 && request.PageNumber > 0
				? formulas.Skip(request.PageSize * (request.PageNumber - 1)).Take(request.PageSize)
				: formulas;
			// The ! asserts that ToNamed gives a value for each formula.
			var items = page.Select(f => (IWebNamedObject)PropertyModels.ToNamed(f)!).ToList();
			// The total count is taken from the filtered list before paging, so it can be larger
			// than the number of items on the page.
			return new Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base.PaginatedList<IWebNamedObject>(items, formulas.Count, request.PageNumber, request.PageSize);
		}

		/// <inheritdoc />
		public async Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default)
		{
			// An appointed formula is taken off its appointer; a formula itself is deleted.
			if ((IdentifiableObjectType)request.TypeId == IdentifiableObjectType.AppointedFormula)
			{
				// The return stops appointed-formula ids from also being looked up as formulas
				// below.
				await RemoveAppointedFormulaAsync(request.ObjectId, cancellationToken);
				return;
			}

			await Run(() =>
			{
				// Only an object of Formula type is fetched, and it is deleted inside a
				// transaction.
				var apiFormula = Session.Objects.Get<Welletec.Polynom.Api.IFormula>(CreateIdentifier(request.ObjectId, IdentifiableObjectType.Formula)) ?? throw DataNotFoundException.Formula();
				Transaction(Session, apiFormula.Delete);
			}, cancellationToken);
		}

		/// <inheritdoc />
		public async Task<string> EvaluatePropertyAsync(IEvaluatePropertyFormulaRequest request, CancellationToken cancellationToken)
		{
			return await Run(() =>
			{
				// Any part missing from the request is sent as id 0 and type 0. If that lookup
				// returns null, the matching not-found error is thrown.
				var owner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(request.PropertyOwner?.ObjectId ?? 0, (int)(request.PropertyOwner?.TypeId ?? 0))) ?? throw DataNotFoundException.PropertyOwner();
				var source = Session.Objects.Get<IApiObject>(CreateIdentifier(request.ConceptPropertySource?.ObjectId ?? 0, (int)(request.ConceptPropertySource?.TypeId ?? 0))) ?? throw DataNotFoundException.FormulaTargetQualifier();
				var apiFormula = Session.Objects.Get<Welletec.Polynom.Api.IFormula>(CreateIdentifier(request.Formula?.ObjectId ?? 0, (int)(request.Formula?.TypeId ?? 0))) ?? throw DataNotFoundException.Formula();
				// The property is matched by comparing its ContractPropertySource with the fetched
				// source through Equals. If none matches, the Property not-found error is thrown.
				var property = owner.Properties.FirstOrDefault(p => Equals(p.ContractPropertySource, source)) ?? throw DataNotFoundException.Property();

				// The value the formula gives is read and the change undone: the formula is not kept on the property.
				var transaction = Session.Objects.StartTransaction();
				try
				{
					property.EvaluationPropertyInfo.Formula = apiFormula;
					property.EvaluationPropertyInfo.UsePropertyValue = false;
					// The owner evaluates its formula properties (a property's own Evaluate only refreshes its value).
					owner.Evaluate();
					// The value is mapped into a new AblePropertyValues, and its Value property is
					// read by reflection and turned into a string. A null at any step gives an
					// empty string.
					var value = Mapper.Map(property.Value, new Welletec.Polynom.Web.Api.Data.PropertyContainer.AblePropertyValues(), null, null);
					return value?.GetType().GetProperty("Value")?.GetValue(value)?.ToString() ?? string.Empty;
				}
				finally
				{
					// Rollback runs after the return value has been computed and also when
					// evaluation throws, so the property is left unchanged in both cases.
					transaction.Rollback();
				}
			}, cancellationToken);
		}

		#endregion
}
}

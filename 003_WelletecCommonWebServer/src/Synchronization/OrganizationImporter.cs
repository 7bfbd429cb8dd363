/*
 * Loads an organization description (attributes, roles, users, units, posts and the links between
 * them) into the repository, or only reports what such a load would do. Both public entry points
 * follow the same path. They read the stored attributes, fill in missing ids, and run the
 * validators, which prune the incoming DTOs in place and log skipped items to a validation report.
 * They then run six steps in a fixed order through RunStep. Each step matches incoming items
 * against stored ones by case-insensitive name (users by login), records an ExternalId-to-Guid
 * mapping in the shared ImportData and logs to an import report; the links step needs those maps,
 * so it runs last. Both reports are combined into the returned string.
 */
using System.Text.Json;
using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Common.Web.Repositories;
using AttributeDto = Welletec.Common.Web.DataModels.AttributeDto;
using AttributeValueDto = Welletec.Common.Web.DataModels.AttributeValueDto;
using Welletec.Common.Web.Repositories.DataModels;
using Microsoft.AspNetCore.Mvc.ModelBinding;

using AttributeValue = Welletec.Common.Web.Repositories.DataModels.AttributeValue;

namespace Welletec.Common.Web.Server.Synchronization;

/// <summary>
/// Класс перемещения данных в организационную структуру.
/// </summary>
internal class OrganizationImporter
{
    /// <summary>
    /// Storage used for every read and write; in validation-only mode it is still read, to decide
    /// whether each item would be added or updated.
    /// </summary>
    private readonly IRepository _Repository;
    /// <summary>
    /// Checks a single DTO against its model rules; the result is keyed by field name, and a result
    /// with no entries lets the item pass.
    /// </summary>
    private readonly IDataModelValidator _DataValidator;

    /// <summary>
    /// Takes the repository and the validator; the step labels are fixed here and do not change
    /// afterwards.
    /// </summary>
    public OrganizationImporter(IRepository repository, IDataModelValidator dataValidator)
    {
        _Repository = repository;
        _DataValidator = dataValidator;

        // Stays empty until the first step starts; RunStep then sets it to the label of the
        // running step, so the public property shows progress while an import runs.
        CurrentStep = string.Empty;
        // The order of these labels matches the indexes 0 to 5 passed to RunStep, from attributes
        // through links; reordering one list without the other mislabels the progress.
        Steps = new List<string>()
        {
            "Атрибуты",
            "Роли",
            "Пользователи",
            "Подразделения",
            "Должности",
            "Связи элементов"
        };
    }


    /// <summary>
    /// Хранилище данных.
    /// </summary>
    public IRepository Repository => _Repository;

    /// <summary>
    /// Текущий шаг.
    /// </summary>
    public string CurrentStep { get; private set; }

    /// <summary>
    /// Шаги импорта.
    /// </summary>
    public IReadOnlyList<string> Steps { get; }

    /// <summary>
    /// Per-call state shared by every validator and import step: the incoming organization, the id
    /// maps, the attribute list used for applicability checks, and the two reports combined at the
    /// end.
    /// </summary>
    private sealed class ImportData
    {
        public ImportData(OrganizationDto organization)
        {
            // Validators remove items from this object's collections, and import steps write
            // stored Ids back into its DTOs.
            Organization = organization;

            IdsMaps = new EntitiesIdsMaps();
            KnownAttributes = new List<AttributeDto>();
            ValidationReport = new ImportReport();
            ImportReport = new ImportReport();
            // False for ImportAsync; ValidateAsync sets it to true, which keeps every step from
            // writing to the repository while reports and id maps are still filled.
            ValidationOnly = false;
        }

        /// <summary>
        /// Данные для заполнения в БД.
        /// </summary>
        public OrganizationDto Organization { get; }

        /// <summary>
        /// Мап идентификаторов элементов.
        /// </summary>
        public EntitiesIdsMaps IdsMaps { get; }

        /// <summary>
        /// Коллекция атрибутов.
        /// </summary>
        public List<AttributeDto> KnownAttributes { get; }

        /// <summary>
        /// Отчет по верификации.
        /// </summary>
        public ImportReport ValidationReport { get; }

        /// <summary>
        /// Отчет по импорту.
        /// </summary>
        public ImportReport ImportReport { get; }

        /// <summary>
        /// Включен только режим валидации.
        /// </summary>
        public bool ValidationOnly { get; set; }
    }

    /// <summary>
    /// Maps each item's ExternalId to the Guid it has, or would have, in storage. The import steps
    /// fill these maps, and ImportPosts and ImportLinks read them to resolve references.
    /// </summary>
    private sealed class EntitiesIdsMaps
    {
        public Dictionary<string, Guid> Roles { get; set; } = new();

        public Dictionary<string, Guid> Users { get; set; } = new();

        public Dictionary<string, Guid> Units { get; set; } = new();

        public Dictionary<string, Guid> Posts { get; set; } = new();
    }

    /// <summary>
    /// Node of the unit hierarchy that ImportUnis builds from ExternalParentId references, so that
    /// parents are stored before their children.
    /// </summary>
    private sealed class UnitsTreeItem
    {
        public UnitsTreeItem(UnitDto unit)
        {
            Unit = unit;
        }

        public UnitDto Unit { get; }

        public List<UnitsTreeItem> Children { get; } = new();
    }

    /// <summary>
    /// Провалидировать данные.
    /// </summary>
    /// <param name="organization">Данные для заполнения в БД.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    /// <returns>Возвращает строку с отчетом по верификации.</returns>
    public async Task<string> ValidateAsync(OrganizationDto organization, CancellationToken cancellationToken)
    {
        // Same path as ImportAsync, but the flag makes every step skip repository writes and makes
        // ImportLinks return at once; the DTOs are still pruned and given ids.
        var importData = new ImportData(organization){ ValidationOnly = true };
        // Must run before Validate, because the attribute applicability checks in the validators
        // look up stored attributes in KnownAttributes.
        await PrepareImportData(importData, cancellationToken);
        // Runs before Validate because the validators and their removal code compare ExternalId
        // values that this call may rebuild from Ids.
        NormalizeEntitiesIds(importData);

        // Validation removes invalid items and the references to them, so the import steps below
        // only see data that passed.
        Validate(importData);

        // Order matters. Attributes come first, before any entity attribute values are written.
        // Units come before posts so that ImportPosts can resolve a post's unit in IdsMaps.Units.
        // Links come last since they need all four id maps.
        await RunStep(0, async () => await ImportAttributes(importData, cancellationToken), cancellationToken);
        await RunStep(1, async () => await ImportRoles(importData, cancellationToken), cancellationToken);
        await RunStep(2, async () => await ImportUsers(importData, cancellationToken), cancellationToken);
        await RunStep(3, async () => await ImportUnis(importData, cancellationToken), cancellationToken);
        await RunStep(4, async () => await ImportPosts(importData, cancellationToken), cancellationToken);
        await RunStep(5, async () => await ImportLinks(importData, cancellationToken), cancellationToken);

        // Both reports go to the builder: the skipped items from validation and the added or
        // updated items from the steps.
        return ImportReportBuilder.Build(importData.ValidationReport, importData.ImportReport);
    }

    /// <summary>
    /// Выполнить запуск перемещения данных.
    /// </summary>
    /// <param name="organization">Данные для заполнения в БД.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    public async Task<string> ImportAsync(OrganizationDto organization, CancellationToken cancellationToken)
    {
        // Runs the full pipeline with ValidationOnly left false, so each step writes to the
        // repository.
        var importData = new ImportData(organization);
        await PrepareImportData(importData, cancellationToken);
        NormalizeEntitiesIds(importData);

        Validate(importData);

        await RunStep(0, async () => await ImportAttributes(importData, cancellationToken), cancellationToken);
        await RunStep(1, async () => await ImportRoles(importData, cancellationToken), cancellationToken);
        await RunStep(2, async () => await ImportUsers(importData, cancellationToken), cancellationToken);
        await RunStep(3, async () => await ImportUnis(importData, cancellationToken), cancellationToken);
        await RunStep(4, async () => await ImportPosts(importData, cancellationToken), cancellationToken);
        await RunStep(5, async () => await ImportLinks(importData, cancellationToken), cancellationToken);

        return ImportReportBuilder.Build(importData.ValidationReport, importData.ImportReport);
    }

    /// <summary>
    /// Выполнить шаг.
    /// </summary>
    /// <param name="index">Индекс шага.</param>
    /// <param name="func">Функция шага.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    private async Task RunStep(int index, Func<Task> func, CancellationToken cancellationToken)
    {
        // Cancellation is checked here only between steps; inside a step the token is only seen by
        // the repository calls it is passed to.
        cancellationToken.ThrowIfCancellationRequested();

        // Set before the step runs, so if the step throws, CurrentStep still names the step that
        // failed.
        CurrentStep = Steps[index];
        await func();
    }


    /// <summary>
    /// Подготовить данные к перемещению в БД.
    /// </summary>
    /// <param name="data">Данные для перемещения.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    private async Task PrepareImportData(ImportData data, CancellationToken cancellationToken)
    {
        // Инициализируем список известных атрибутов данными из БД
        data.KnownAttributes.AddRange((await _Repository.Attributes.ReadAllAsync(cancellationToken))
            .Select(item => new AttributeDto(){ Name = item.Name, Description = item.Description, Applicability = item.Applicability }));
    }

    /// <summary>
    /// Выполнить обработку идентификаторов элементов.
    /// </summary>
    /// <param name="data">Данные для перемещения.</param>
    private void NormalizeEntitiesIds(ImportData data)
    {
        // Example: Roles null, and Users, Units and Posts each non-empty with ExternalId (and
        // ExternalOrgUnitId for posts) set on every item, give four true flags, so the first
        // branch below only fills missing Ids.
        var emptyRolesIds = data.Organization.Roles is null
                            || (data.Organization.Roles.Count > 0 && data.Organization.Roles.All(item => !string.IsNullOrEmpty(item.ExternalId)));

        var emptyUsersIds = data.Organization.Users is null
                            || (data.Organization.Users.Count > 0 && data.Organization.Users.All(item => !string.IsNullOrEmpty(item.ExternalId)));

        var emptyUnitsIds = data.Organization.Units is null
                            || (data.Organization.Units.Count > 0 && data.Organization.Units.All(item => !string.IsNullOrEmpty(item.ExternalId)));

        // A post passes only if both its own ExternalId and the ExternalOrgUnitId that ties it to
        // a unit are set, since both are used as references later.
        var emptyPostsIds = data.Organization.Posts is null
                            || (data.Organization.Posts.Count > 0 && data.Organization.Posts.All(item =>
                                !string.IsNullOrEmpty(item.ExternalId) && !string.IsNullOrEmpty(item.ExternalOrgUnitId)));

        // The flags are true when a collection is null or when every item has a non-empty
        // ExternalId (posts also need ExternalOrgUnitId); an empty list gives false. If all four
        // are true, only missing Ids are filled. If all four are false, ExternalIds are rebuilt
        // from Ids; a null collection counts for either case. A mix of true and false leaves the
        // data unchanged.
        if (emptyRolesIds && emptyUsersIds && emptyUnitsIds && emptyPostsIds)
        {
            // Если ни у кого нет Id, нужно их сформировать
            foreach (var role in data.Organization.Roles ?? new List<RoleDto>())
            {
                // Existing Ids are kept; only an empty Guid gets a fresh one, and ExternalIds stay
                // as given.
                if (role.Id == Guid.Empty)
                    role.Id = Guid.NewGuid();
            }
            foreach (var user in data.Organization.Users ?? new List<UserDto>())
            {
                if (user.Id == Guid.Empty)
                    user.Id = Guid.NewGuid();
            }
            foreach (var unit in data.Organization.Units ?? new List<UnitDto>())
            {
                if (unit.Id == Guid.Empty)
                    unit.Id = Guid.NewGuid();
            }
            foreach (var post in data.Organization.Posts ?? new List<PostDto>())
            {
                if (post.Id == Guid.Empty)
                    post.Id = Guid.NewGuid();
            }
        }
        else if ((data.Organization.Roles is null || !emptyRolesIds) && (data.Organization.Users is null || !emptyUsersIds)
                 && (data.Organization.Units is null || !emptyUnitsIds) && (data.Organization.Posts is null || !emptyPostsIds))
        {
            // Если у всех есть Id, нужно сформировать ExternalId из них
            foreach (var role in data.Organization.Roles ?? new List<RoleDto>())
            {
                // In this branch ExternalIds are overwritten with Ids in the hyphenated "D"
                // format, so references between items must match these Id strings.
                if (role.Id == Guid.Empty)
                    role.Id = Guid.NewGuid();

                role.ExternalId = role.Id.ToString("D");
            }
            foreach (var user in data.Organization.Users ?? new List<UserDto>())
            {
                if (user.Id == Guid.Empty)
                    user.Id = Guid.NewGuid();

                user.ExternalId = user.Id.ToString("D");
            }
            foreach (var unit in data.Organization.Units ?? new List<UnitDto>())
            {
                if (unit.Id == Guid.Empty)
                    unit.Id = Guid.NewGuid();

                unit.ExternalId = unit.Id.ToString("D");
                // The parent reference is rebuilt from ParentId; a null ParentId gives a null
                // ExternalParentId, which later makes the unit a root of the tree.
                unit.ExternalParentId = unit.ParentId?.ToString("D");
            }
            foreach (var post in data.Organization.Posts ?? new List<PostDto>())
            {
                if (post.Id == Guid.Empty)
                    post.Id = Guid.NewGuid();

                post.ExternalId = post.Id.ToString("D");
                // UnitId is converted the same way, so the post's unit reference matches the unit
                // ExternalIds set just above.
                post.ExternalOrgUnitId = post.UnitId.ToString("D");
            }
        }
    }

    /// <summary>
    /// Выполнить валидацию данных.
    /// </summary>
    /// <param name="data">Данные для перемещения.</param>
    private void Validate(ImportData data)
    {
        // Attributes go first, so that rejected attributes are stripped from roles, users, units
        // and posts before those are checked. Units precede posts because dropping a unit also
        // drops its posts before ValidatePosts runs.
        ValidateAttributes(data);
        ValidateRoles(data);
        ValidateUsers(data);
        ValidateUnits(data);
        ValidatePosts(data);
    }

    /// <summary>
    /// Выполнить валидацию атрибутов.
    /// </summary>
    /// <param name="data">Данные для перемещения.</param>
    private void ValidateAttributes(ImportData data)
    {
        // With no attribute list nothing is checked here; entity attribute values are still
        // filtered later against KnownAttributes.
        if (data.Organization.Attributes is null)
            return;

        var invalidAttrs = new List<AttributeDto>();

        // Проверка на дубликаты по Name
        var duplicates = data.Organization.Attributes
            .GroupBy(item => item.Name.ToLower())
            .Where(item => item.Count() > 1);

        // Grouping is by lower-cased name, so "Code" and "code" collide; the first item of each
        // group stays, and every later one is removed and reported as skipped.
        foreach (var duplicate in duplicates)
        {
            foreach (var item in duplicate.Skip(1)) // Пропустить первый
            {
                // Removing from the list inside this loop works because GroupBy reads the whole
                // list into its groups before the first group is returned.
                data.Organization.Attributes.Remove(item);
                var reportEntry = new ImportReportEntry()
                {
                    Result = ImportEntityResult.Skipped,
                    EntityName = item.Name,
                    EntityData = item
                };
                reportEntry.Messages.Add("Является дубликатом.");
                data.ValidationReport.Attributes.Add(reportEntry);
            }
        }

        // Отбраковываем атрибуты, которые не соответствуют модели
        foreach (var attribute in data.Organization.Attributes ?? new List<AttributeDto>())
        {
            // Failing attributes are only collected here and removed after the loop, because the
            // list is being enumerated.
            var modelValidationResult = _DataValidator.Validate(attribute);
            if (modelValidationResult.Any())
            {
                invalidAttrs.Add(attribute);
                var reportEntry = new ImportReportEntry()
                {
                    Result = ImportEntityResult.Skipped,
                    EntityName = attribute.Name,
                    EntityData = attribute
                };
                // Each message is the failing field key in italic markup, followed by its errors
                // passed through ToSeparatedString with a semicolon separator.
                reportEntry.Messages.AddRange(modelValidationResult.Select(item => $"<i>{item.Key}</i>: {item.Value.ToSeparatedString(";")}"));
                data.ValidationReport.Attributes.Add(reportEntry);
            }
        }

        // Исключаем атрибуты, случай их вхождения в другими
        // сущностями согласно модели и применимости
        foreach (var invalidAttr in invalidAttrs)
        {
            // A rejected attribute is also stripped, by case-insensitive name, from the attribute
            // values of every user, role, unit and post, so no entity keeps a value for it.
            data.Organization.Attributes.Remove(invalidAttr);
            data.Organization.Users?.ForEach(item => item.Attributes?.RemoveAll(attr =>
                string.Equals(attr.Name, invalidAttr.Name, StringComparison.OrdinalIgnoreCase)));
            data.Organization.Roles?.ForEach(item => item.Attributes?.RemoveAll(attr =>
                string.Equals(attr.Name, invalidAttr.Name, StringComparison.OrdinalIgnoreCase)));
            data.Organization.Units?.ForEach(item => item.Attributes?.RemoveAll(attr =>
                string.Equals(attr.Name, invalidAttr.Name, StringComparison.OrdinalIgnoreCase)));
            data.Organization.Posts?.ForEach(item => item.Attributes?.RemoveAll(attr =>
                string.Equals(attr.Name, invalidAttr.Name, StringComparison.OrdinalIgnoreCase)));
        }
    }

    /// <summary>
    /// Выполнить импорт атрибутов.
    /// </summary>
    /// <param name="data">Данные для перемещения в БД.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    private async Task ImportAttributes(ImportData data, CancellationToken cancellationToken)
    {
        // Runs on the list that ValidateAttributes has already pruned of duplicates and invalid
        // items.
        if (data.Organization.Attributes is null)
            return;

        foreach (var attribute in data.Organization.Attributes)
        {
            var reportEntry = new ImportReportEntry()
            {
                EntityName = attribute.Name,
                EntityData = attribute
            };

            // Matched case-insensitively by name against KnownAttributes, which holds the stored
            // attributes plus those added earlier in this loop.
            var knownAttribute = data.KnownAttributes
                .Find(item => string.Equals(item.Name, attribute.Name, StringComparison.OrdinalIgnoreCase));

            if (knownAttribute is not null)
            {
                reportEntry.Result = ImportEntityResult.Updated;
                knownAttribute.Description = attribute.Description;
                // Applicability is merged with a bitwise OR, so it only gains bits: stored 1 with
                // incoming 8 becomes 9, and incoming 0 leaves it unchanged.
                knownAttribute.Applicability = (byte)(knownAttribute.Applicability | attribute.Applicability);

                // In validation mode only the in-memory entry changes; the repository keeps the
                // old values.
                if (!data.ValidationOnly)
                    await _Repository.Attributes.UpdateAsync(knownAttribute.ToEntity(), cancellationToken);
            }
            else
            {
                reportEntry.Result = ImportEntityResult.Added;
                knownAttribute = new AttributeDto()
                {
                    Name = attribute.Name,
                    Description = attribute.Description,
                    Applicability = attribute.Applicability
                };

                if (!data.ValidationOnly)
                    await _Repository.Attributes.CreateAsync(knownAttribute.ToEntity(), cancellationToken);

                // Added even in validation mode, so a later item with the same name in this loop
                // is treated as an update.
                data.KnownAttributes.Add(knownAttribute);
            }

            data.ImportReport.Attributes.Add(reportEntry);
        }
    }

    /// <summary>
    /// Выполнить валидацию ролей.
    /// </summary>
    /// <param name="data">Данные для перемещения в БД.</param>
    private void ValidateRoles(ImportData data)
    {
        // With no role list, the role references held by users and posts stay as given;
        // ImportLinks then finds no mapping for them and skips those links.
        if (data.Organization.Roles is null)
            return;

        var invalidRoles = new List<RoleDto>();

        // Проверка на дубликаты по Name
        var duplicates = data.Organization.Roles
            .GroupBy(item => item.Name.ToLower())
            .Where(item => item.Count() > 1);

        // The first role of each case-insensitive name group is kept. Later ones are only
        // collected here and removed after the model checks, so they are model-checked too and can
        // get a second report entry.
        foreach (var duplicate in duplicates)
        {
            foreach (var item in duplicate.Skip(1)) // Пропустить первый
            {
                invalidRoles.Add(item);

                var reportEntry = new ImportReportEntry()
                {
                    Result = ImportEntityResult.Skipped,
                    EntityName = item.Name,
                    EntityData = item
                };
                reportEntry.Messages.Add("Является дубликатом.");
                data.ValidationReport.Roles.Add(reportEntry);
            }
        }

        // Отбраковываем роли, которые не соответствуют модели
        foreach (var role in data.Organization.Roles.ToList())
        {
            // Roles that fail the model check are collected alongside the duplicates, and all of
            // them are removed in one pass below.
            var modelValidationResult = _DataValidator.Validate(role);
            if (modelValidationResult.Any())
            {
                invalidRoles.Add(role);

                var reportEntry = new ImportReportEntry()
                {
                    Result = ImportEntityResult.Skipped,
                    EntityName = role.Name,
                    EntityData = role
                };
                reportEntry.Messages.AddRange(modelValidationResult.Select(item => $"<i>{item.Key}</i>: {item.Value.ToSeparatedString(";")}"));
                data.ValidationReport.Roles.Add(reportEntry);
            }
        }

        // Исключаем роли, случай их вхождения в другими
        // сущностями согласно модели
        foreach (var invalidRole in invalidRoles)
        {
            // A role collected twice is removed once, because the second Remove finds nothing. Its
            // ExternalId is also taken out of every user's and post's role list; Remove drops only
            // the first matching entry in each list.
            data.Organization.Roles.Remove(invalidRole);
            data.Organization.Users?.Where(item => item.Roles is not null)
                .ToList().ForEach(item => item.Roles!.Remove(invalidRole.ExternalId!));
            data.Organization.Posts?.Where(item => item.Roles is not null)
                .ToList().ForEach(item => item.Roles!.Remove(invalidRole.ExternalId!));
        }

        // Исключаем из ролей атрибуты, случай их вхождения
        // в другими сущностями согласно модели и применимости
        foreach (var role in data.Organization.Roles.Where(item => item.Attributes is not null).ToList())
        {
            // A value is kept only if its attribute is known and its Applicability has bit 2
            // (value 4) set. The role, user, unit and post checks use bits 2, 3, 0 and 1, so
            // Applicability 5 keeps a value on roles and units. Stored attributes are searched
            // first, so a stored one is judged by its stored bits, without what ImportAttributes
            // will OR in later.
            role.Attributes!.RemoveAll(item =>
            {
                var currentAttr = data.KnownAttributes
                    .FirstOrDefault(attr => string.Equals(attr.Name, item.Name, StringComparison.OrdinalIgnoreCase));
                if (currentAttr is null)
                    currentAttr = data.Organization.Attributes?
                        .FirstOrDefault(attr => string.Equals(attr.Name, item.Name, StringComparison.OrdinalIgnoreCase));
                if (currentAttr is null)
                    return true;

                return (currentAttr.Applicability >> 2 & 1) == 0;
            });
        }
    }

    /// <summary>
    /// Выполнить импорт ролей.
    /// </summary>
    /// <param name="data">Данные для перемещения в БД.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    private async Task ImportRoles(ImportData data, CancellationToken cancellationToken)
    {
        // Stored roles are read once; ValidateRoles has already removed name duplicates, so each
        // incoming name is matched at most once in this loop.
        if (data.Organization.Roles is null)
            return;

        var knownRoles = await _Repository.Roles.ReadAllAsync(cancellationToken);

        foreach (var role in data.Organization.Roles)
        {
            var reportEntry = new ImportReportEntry()
            {
                EntityName = role.Name,
                EntityData = role
            };

            // Matched only by case-insensitive name; the payload's ExternalId and Id play no part
            // in finding the stored role.
            var knownRole = knownRoles.Find(item => string.Equals(item.Name, role.Name, StringComparison.OrdinalIgnoreCase));

            if (knownRole is not null)
            {
                reportEntry.Result = ImportEntityResult.Updated;
                // Only the description of a stored role is updated; its name and Id stay.
                knownRole.Description = role.Description;

                if (!data.ValidationOnly)
                    await _Repository.Roles.UpdateAsync(knownRole, cancellationToken);
            }
            else
            {
                reportEntry.Result = ImportEntityResult.Added;
                knownRole = new Role()
                {
                    Id = Guid.NewGuid(),
                    Name = role.Name,
                    Description = role.Description
                };

                if (!data.ValidationOnly)
                    await _Repository.Roles.CreateAsync(knownRole, cancellationToken);
            }

            // Attribute values are written for both added and updated roles, under the stored or
            // new Id.
            if (!data.ValidationOnly)
                await ImportEntityAttributesValues(knownRole.Id, role.Attributes, cancellationToken);

            // Dictionary.Add throws if two roles share an ExternalId. The mapping lets ImportLinks
            // turn user and post role references into stored Ids.
            data.IdsMaps.Roles.Add(role.ExternalId!, knownRole.Id);
            // The DTO gets the stored Id, or in validation mode the Id a new role would have; the
            // report entry holds this same DTO.
            role.Id = knownRole.Id;

            data.ImportReport.Roles.Add(reportEntry);
        }
    }

    /// <summary>
    /// Выполнить валидацию пользователей.
    /// </summary>
    /// <param name="data">Данные для перемещения в БД.</param>
    private void ValidateUsers(ImportData data)
    {
        if (data.Organization.Users is null)
            return;

        var invalidUsers = new List<UserDto>();

        // Проверка на дубликаты по Login
        var duplicates = data.Organization.Users
            .GroupBy(item => item.Login.ToLower())
            .Where(item => item.Count() > 1);

        // Duplicates are found by lower-cased Login; the first user of each group stays and later
        // ones are rejected.
        foreach (var duplicate in duplicates)
        {
            foreach (var item in duplicate.Skip(1)) // Пропустить первый
            {
                invalidUsers.Add(item);
                var reportEntry = new ImportReportEntry()
                {
                    Result = ImportEntityResult.Skipped,
                    EntityName = item.Login,
                    EntityData = item
                };
                reportEntry.Messages.Add("Является дубликатом.");
                data.ValidationReport.Users.Add(reportEntry);
            }
        }

        // Отбраковываем пользователей, которые не соответствуют модели
        foreach (var user in data.Organization.Users.ToList())
        {
            var modelValidationResult = _DataValidator.Validate(user);

            // Игнорируем эти проверки (в существующих системах могут
            // хранится значения, которые не соответствуют правилам,
            // но их нужно перемещать в систему, вместе с прочими
            // данными о сотрудниках)
            if (modelValidationResult.ContainsKey(nameof(user.FirstName)))
                modelValidationResult.Remove(nameof(user.FirstName));
            if (modelValidationResult.ContainsKey(nameof(user.MiddleName)))
                modelValidationResult.Remove(nameof(user.MiddleName));
            if (modelValidationResult.ContainsKey(nameof(user.LastName)))
                modelValidationResult.Remove(nameof(user.LastName));

            // Only errors on fields other than the three name fields reject a user.
            if (modelValidationResult.Any())
            {
                invalidUsers.Add(user);

                var reportEntry = new ImportReportEntry()
                {
                    Result = ImportEntityResult.Skipped,
                    EntityName = user.Login,
                    EntityData = user
                };
                reportEntry.Messages.AddRange(modelValidationResult.Select(item => $"<i>{item.Key}</i>: {item.Value.ToSeparatedString(";")}"));
                data.ValidationReport.Users.Add(reportEntry);
            }
        }

        // Исключаем пользователей, случай их вхождения в другими
        // сущностями согласно модели
        foreach (var invalidUser in invalidUsers)
        {
            // Rejected users are only dropped from the user list; links are read from the users
            // themselves, so no other list needs cleaning.
            data.Organization.Users.Remove(invalidUser);
        }

        // Исключаем из пользователей атрибуты, случай их вхождения
        // в другими сущностями согласно модели и применимости
        foreach (var user in data.Organization.Users.Where(item => item.Attributes is not null).ToList())
        {
            // Here the incoming attribute list is searched before KnownAttributes, so an incoming
            // attribute's Applicability counts over the stored one; the value is kept only if bit
            // 3 (value 8) is set.
            user.Attributes!.RemoveAll(item =>
            {
                var currentAttr = data.Organization.Attributes?
                    .FirstOrDefault(attr => string.Equals(attr.Name, item.Name, StringComparison.OrdinalIgnoreCase));
                if (currentAttr is null)
                    currentAttr = data.KnownAttributes
                        .FirstOrDefault(attr => string.Equals(attr.Name, item.Name, StringComparison.OrdinalIgnoreCase));
                if (currentAttr is null)
                    return true;

                return (currentAttr.Applicability >> 3 & 1) == 0;
            });
        }
    }

    /// <summary>
    /// Выполнить импорт пользователей.
    /// </summary>
    /// <param name="data">Данные для перемещения в БД.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    private async Task ImportUsers(ImportData data, CancellationToken cancellationToken)
    {
        if (data.Organization.Users is null)
            return;

        // Stored users are read once and matched by case-insensitive login.
        var knownUsers = await _Repository.Users.ReadAllAsync(cancellationToken);

        foreach (var user in data.Organization.Users)
        {
            var reportEntry = new ImportReportEntry()
            {
                EntityName = user.Login,
                EntityData = user
            };

            var knownUser = knownUsers.Find(item => string.Equals(item.Login, user.Login, StringComparison.OrdinalIgnoreCase));
            
            if (knownUser is not null)
            {
                reportEntry.Result = ImportEntityResult.Updated;
                knownUser.FirstName = user.FirstName;
                knownUser.MiddleName = user.MiddleName;
                knownUser.LastName = user.LastName;
                knownUser.Description = user.Description;
                knownUser.Email = user.Email;
                knownUser.Phone = user.Phone;
                knownUser.Photo = user.Photo;
                // A default Status in the payload keeps the stored status, and any other value
                // replaces it; every other field, including empty ones, overwrites the stored
                // value.
                knownUser.Status = user.Status != default ? user.Status : knownUser.Status;
                knownUser.IsExternal = user.IsExternal;

                if (!data.ValidationOnly)
                {
                    await _Repository.Users.UpdateAsync(knownUser, cancellationToken);
                    // The password of an existing user is rewritten only when the payload carries
                    // one; PasswordData is then stored as JSON or null.
                    if (user.Password is not null)
                        await _Repository.Users.UpdatePasswordAsync(knownUser.Id, 
                            user.Password, 
                            user.PasswordData is not null ? JsonSerializer.Serialize(user.PasswordData) : null, 
                            cancellationToken);
                }
            }
            else
            {
                reportEntry.Result = ImportEntityResult.Added;
                // A new user without a password is stored with an empty string; PasswordData is
                // serialized to JSON text when present.
                knownUser = new User()
                {
                    Id = Guid.NewGuid(),
                    Login = user.Login,
                    Password = user.Password ?? string.Empty,
                    PasswordData = user.PasswordData is not null ? JsonSerializer.Serialize(user.PasswordData) : null,
                    FirstName = user.FirstName,
                    MiddleName = user.MiddleName,
                    LastName = user.LastName,
                    Description = user.Description,
                    Email = user.Email,
                    Phone = user.Phone,
                    Photo = user.Photo,
                    Status = user.Status,
                    IsExternal = user.IsExternal
                };

                if (!data.ValidationOnly)
                    await _Repository.Users.CreateAsync(knownUser, cancellationToken);
            }

            if (!data.ValidationOnly)
                await ImportEntityAttributesValues(knownUser.Id, user.Attributes, cancellationToken);

            // The mapping and the Id are recorded before the sensitive fields are cleared below.
            data.IdsMaps.Users.Add(user.ExternalId!, knownUser.Id);
            user.Id = knownUser.Id;
            // These run after the repository calls, which already used the real values. The report
            // entry holds this same DTO as EntityData, so masking the password and clearing the
            // password data and photo keeps them out of the returned report.
            if (user.Password != null)
                user.Password = "***";
            if (user.PasswordData != null)
                user.PasswordData = null;
            if (user.Photo != null)
                user.Photo = null;

            data.ImportReport.Users.Add(reportEntry);
        }
    }

    /// <summary>
    /// Выполнить валидацию организационных.
    /// </summary>
    /// <param name="data">Данные для перемещения в БД.</param>
    private void ValidateUnits(ImportData data)
    {
        if (data.Organization.Units is null)
            return;

        var invalidUnits = new List<UnitDto>();

        // Проверка на дубликаты по Name и ExternalParentId
        var duplicates = data.Organization.Units
            .GroupBy(item => (item.Name.ToLower(), item.ExternalParentId))
            .Where(item => item.Count() > 1);

        // Units count as duplicates when their lower-cased names match under the same
        // ExternalParentId. Each later duplicate is rejected together with its whole subtree from
        // GetUnitsBrunch, since its children refer to it as their parent.
        foreach (var duplicate in duplicates)
        {
            foreach (var item in duplicate.Skip(1)) // Пропустить первый
            {
                invalidUnits.AddRange(GetUnitsBrunch(data.Organization.Units, item));
                var reportEntry = new ImportReportEntry()
                {
                    Result = ImportEntityResult.Skipped,
                    EntityName = item.Name,
                    EntityData = item
                };
                // The message names the parent ExternalId, which is null for root-level duplicates
                // and then leaves an empty place in the text.
                reportEntry.Messages.Add($"Является дубликатом в {duplicate.Key.ExternalParentId}.");
                data.ValidationReport.Units.Add(reportEntry);
            }
        }

        // Проверка на самоссылки или ссылки на несуществующие подразделения
        foreach (var unit in data.Organization.Units)
        {
            var reportEntry = new ImportReportEntry();
            // Checked before the parent-existence and model checks, so each unit gets at most one
            // report entry from this loop.
            if (unit.ExternalId == unit.ExternalParentId)
            {
                invalidUnits.AddRange(GetUnitsBrunch(data.Organization.Units, unit));
                reportEntry.Result = ImportEntityResult.Skipped;
                reportEntry.EntityName = unit.Name;
                reportEntry.EntityData = unit;
                reportEntry.Messages.Add("Ссылается само на себя.");
                data.ValidationReport.Units.Add(reportEntry);
            }
            else if (!string.IsNullOrEmpty(unit.ExternalParentId) && data.Organization.Units.TrueForAll(item => item.ExternalId != unit.ExternalParentId))
            {
                // Reached when a non-empty parent ExternalId names no unit in the incoming list;
                // stored units are not searched, and a null or empty parent marks a root and
                // passes.
                invalidUnits.AddRange(GetUnitsBrunch(data.Organization.Units, unit));
                reportEntry.Result = ImportEntityResult.Skipped;
                reportEntry.EntityName = unit.Name;
                reportEntry.EntityData = unit;
                reportEntry.Messages.Add("Ссылается на не существующее подразделение.");
                data.ValidationReport.Units.Add(reportEntry);
            }
            else
            {
                // Отбраковываем подразделения, которые не соответствуют модели
                var modelValidationResult = _DataValidator.Validate(unit);
                // Only units whose references pass reach the model check, and a failure also
                // rejects the unit's subtree.
                if (modelValidationResult.Any())
                {
                    invalidUnits.AddRange(GetUnitsBrunch(data.Organization.Units, unit));
                    reportEntry.Result = ImportEntityResult.Skipped;
                    reportEntry.EntityName = unit.Name;
                    reportEntry.EntityData = unit;
                    reportEntry.Messages.AddRange(modelValidationResult.Select(item => $"<i>{item.Key}</i>: {item.Value.ToSeparatedString(";")}"));
                    data.ValidationReport.Units.Add(reportEntry);
                }
            }
        }

        // Исключаем подразделения, случай их вхождения в другими
        // сущностями согласно модели
        foreach (var invalidUnit in invalidUnits.ToHashSet())
        {
            // ToHashSet above drops repeats, since overlapping subtrees can put one unit in the
            // list several times. Posts attached to the removed unit are dropped without a report
            // entry, and their ExternalIds are taken out of other posts' deputies and users' post
            // lists.
            data.Organization.Units.Remove(invalidUnit);
            
            // Исключаем должности, которые привязаны к подразделениям
            var rmUnitPosts = data.Organization.Posts?
                .Where(item => item.ExternalOrgUnitId == invalidUnit.ExternalId).ToList() ?? new List<PostDto>();
            foreach(var rmUnitPost in rmUnitPosts)
            {
                data.Organization.Posts?.Remove(rmUnitPost);
            }

            // После исключения должности из подразделений, исключаем их из других сущностей имеющих на них ссылку
            var remainingUnitPost = data.Organization.Posts?.ToList() ?? new List<PostDto>();
            foreach (var remainingPost in remainingUnitPost)
            {
                foreach (var rmUnitPost in rmUnitPosts)
                    remainingPost.Deputies?.Remove(rmUnitPost.ExternalId!);
            }

            data.Organization.Users?.Where(item => item.Posts is not null).ToList()
                .ForEach(item =>
                {
                    foreach (var rmUnitPost in rmUnitPosts)
                        item.Posts?.Remove(rmUnitPost.ExternalId!);
                });
        }

        // Исключаем из подразделений атрибуты, случай их вхождения
        // в другими сущностями согласно модели и применимости
        foreach (var unit in data.Organization.Units.Where(item => item.Attributes is not null).ToList())
        {
            // Unit attribute values need bit 0 (value 1) of Applicability; as for roles, stored
            // attributes are searched before incoming ones.
            unit.Attributes!.RemoveAll(item =>
            {
                var currentAttr = data.KnownAttributes
                    .FirstOrDefault(attr => string.Equals(attr.Name, item.Name, StringComparison.OrdinalIgnoreCase));
                if (currentAttr is null)
                    currentAttr = data.Organization.Attributes?
                        .FirstOrDefault(attr => string.Equals(attr.Name, item.Name, StringComparison.OrdinalIgnoreCase));
                if (currentAttr is null)
                    return true;

                return (currentAttr.Applicability & 1) == 0;
            });
        }
    }

    /// <summary>
    /// Выполнить импорт организационных.
    /// </summary>
    /// <param name="data">Данные для перемещения в БД.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    private async Task ImportUnis(ImportData data, CancellationToken cancellationToken)
    {
        // Импорт организационных единиц
        async Task ImportUnit(UnitsTreeItem treeItem, List<Unit> orgUnits, Guid? parentUnitId)
        {
            // Imports one unit and then its children, depth first, so each parent is stored before
            // its children and its Id can be given to them as ParentId.
            var reportEntry = new ImportReportEntry()
            {
                EntityName = treeItem.Unit.Name,
                EntityData = treeItem.Unit
            };

            // Matched by case-insensitive name within orgUnits, the list read for the parent being
            // processed, so equal names under different parents stay separate.
            var knownUnit = orgUnits.Find(item => string.Equals(item.Name, treeItem.Unit.Name, StringComparison.OrdinalIgnoreCase));

            if (knownUnit is not null)
            {
                reportEntry.Result = ImportEntityResult.Updated;
                // An updated unit keeps its stored parent; only the description, phone, code and
                // web page are overwritten.
                knownUnit.Description = treeItem.Unit.Description;
                knownUnit.Phone = treeItem.Unit.Phone;
                knownUnit.Code = treeItem.Unit.Code;
                knownUnit.WebPage = treeItem.Unit.WebPage;

                if (!data.ValidationOnly)
                    await _Repository.Units.UpdateAsync(knownUnit, cancellationToken);
            }
            else
            {
                reportEntry.Result = ImportEntityResult.Added;
                knownUnit = new Unit()
                {
                    Id = Guid.NewGuid(),
                    ParentId = parentUnitId,
                    Name = treeItem.Unit.Name,
                    Description = treeItem.Unit.Description,
                    Phone = treeItem.Unit.Phone,
                    Code = treeItem.Unit.Code,
                    WebPage = treeItem.Unit.WebPage
                };

                if (!data.ValidationOnly)
                    await _Repository.Units.CreateAsync(knownUnit, cancellationToken);
            }

            if (!data.ValidationOnly)
                await ImportEntityAttributesValues(knownUnit.Id, treeItem.Unit.Attributes, cancellationToken);

            // Kept in IdsMaps.Units so that ImportPosts can resolve each post's ExternalOrgUnitId;
            // the DTO also gets the stored Id and parent Id.
            data.IdsMaps.Units.Add(treeItem.Unit.ExternalId!, knownUnit.Id);
            treeItem.Unit.Id = knownUnit.Id;
            treeItem.Unit.ParentId = parentUnitId;

            data.ImportReport.Units.Add(reportEntry);

            // Reassigning the parameter only affects this call, so sibling units still match
            // against their parent's list while this unit's children match against its own. In
            // validation mode a new unit is not stored, so this read is made for an Id storage
            // does not hold.
            orgUnits = await _Repository.Units.ReadAllChildUnitsAsync(knownUnit.Id, cancellationToken);

            foreach (var child in treeItem.Children)
            {
                await ImportUnit(child, orgUnits, knownUnit.Id);
            }
        }

        if (data.Organization.Units is null)
            return;

        // Each unit DTO gets one tree node. Root units have a null ExternalParentId and are keyed
        // by the empty string, since a dictionary cannot hold a null key.
        var unitsTreeItems = data.Organization.Units.Select(item => new UnitsTreeItem(item)).ToList();
        var unitsGroup = unitsTreeItems
            .GroupBy(item => item.Unit.ExternalParentId)
            .ToDictionary(group => group.Key ?? string.Empty, group => group.ToList());

        foreach (var unitGroup in unitsGroup)
        {
            // Each non-root group becomes the children of the node whose ExternalId equals the
            // key; ValidateUnits has already removed units whose parent is missing.
            if (unitGroup.Key != string.Empty)
            {
                var rootUnit = unitsTreeItems.Find(item => item.Unit.ExternalId == unitGroup.Key);
                rootUnit?.Children.AddRange(unitGroup.Value);
            }
        }

        // После добавления всех дочерних, оставляем только root
        unitsTreeItems = unitsTreeItems.Where(item => string.IsNullOrEmpty(item.Unit.ExternalParentId)).ToList();
        // Stored top-level units are read with Guid.Empty as the parent argument, and roots are
        // imported with a null parent.
        var orgUnits = await _Repository.Units.ReadAllChildUnitsAsync(Guid.Empty, cancellationToken);

        foreach (var unit in unitsTreeItems)
        {
            await ImportUnit(unit, orgUnits, null);
        }
    }

    /// <summary>
    /// Выполнить валидацию должностей.
    /// </summary>
    /// <param name="data">Данные для перемещения в БД.</param>
    private void ValidatePosts(ImportData data)
    {
        if (data.Organization.Posts is null)
            return;

        var invalidPosts = new List<PostDto>();

        // Проверка на дубликаты по Name и ExternalOrgUnitId
        var duplicates = data.Organization.Posts
            .GroupBy(item => (item.Name.ToLower(), item.ExternalOrgUnitId));

        // Grouped by lower-cased name and ExternalOrgUnitId; single-item groups yield nothing
        // after Skip(1), so only the later duplicates within the same unit are rejected.
        foreach (var duplicate in duplicates)
        {
            foreach (var item in duplicate.Skip(1)) // Пропустить первый
            {
                invalidPosts.Add(item);
                var reportEntry = new ImportReportEntry()
                {
                    Result = ImportEntityResult.Skipped,
                    EntityName = item.Name,
                    EntityData = item
                };
                reportEntry.Messages.Add($"Является дубликатом в {duplicate.Key.ExternalOrgUnitId}.");
                data.ValidationReport.Posts.Add(reportEntry);
            }
        }

        // Проверка на не уникальные по ExternalOrgUnitId должности с IsManagerial == true
        var managerials = data.Organization.Posts
            .Where(item => item.IsManagerial)
            .GroupBy(item => item.ExternalOrgUnitId);

        // Within each unit only the first managerial post is kept; for example, three managerial
        // posts in one unit reject the second and third. A post can be collected both here and as
        // a duplicate.
        foreach (var managerial in managerials)
        {
            foreach (var item in managerial.Skip(1)) // Пропустить первый
            {
                invalidPosts.Add(item);
                var reportEntry = new ImportReportEntry()
                {
                    Result = ImportEntityResult.Skipped,
                    EntityName = item.Name,
                    EntityData = item
                };
                reportEntry.Messages.Add($"Является не первой руководящей в {item.ExternalOrgUnitId}.");
                data.ValidationReport.Posts.Add(reportEntry);
            }
        }

        // Проверка на ссылки должностей на несуществующее подразделение
        foreach (var post in data.Organization.Posts)
        {
            var reportEntry = new ImportReportEntry();
            // A post with no unit reference is rejected outright, since ImportPosts places every
            // post in a unit.
            if (string.IsNullOrEmpty(post.ExternalOrgUnitId))
            {
                invalidPosts.Add(post);
                reportEntry.Result = ImportEntityResult.Skipped;
                reportEntry.EntityName = post.Name;
                reportEntry.EntityData = post;
                reportEntry.Messages.Add("Не связана с подразделением");
                data.ValidationReport.Posts.Add(reportEntry);
            }
            else if (data.Organization.Units?.TrueForAll(item => item.ExternalId != post.ExternalOrgUnitId) ?? false)
            {
                // With a null unit list, the ?? false lets the post pass this check; ImportPosts
                // then finds no unit mapping for it and skips it.
                invalidPosts.Add(post);
                reportEntry.Result = ImportEntityResult.Skipped;
                reportEntry.EntityName = post.Name;
                reportEntry.EntityData = post;
                reportEntry.Messages.Add("Ссылается на несуществующее подразделение.");
                data.ValidationReport.Posts.Add(reportEntry);
            }
            else
            {
                // Отбраковываем должности, которые не соответствуют модели
                var modelValidationResult = _DataValidator.Validate(post);
                if (modelValidationResult.Any())
                {
                    invalidPosts.Add(post);
                    reportEntry.Result = ImportEntityResult.Skipped;
                    reportEntry.EntityName = post.Name;
                    reportEntry.EntityData = post;
                    reportEntry.Messages.AddRange(modelValidationResult.Select(item => $"<i>{item.Key}</i>: {item.Value.ToSeparatedString(";")}"));
                    data.ValidationReport.Posts.Add(reportEntry);
                }
            }
        }

        // Исключаем должности, случай их вхождения в другими
        // сущностями согласно модели
        foreach (var invalidPost in invalidPosts)
        {
            // A post collected twice is removed once. Its ExternalId is also taken out of users'
            // post lists and other posts' deputy lists, so no link to it is attempted.
            data.Organization.Posts.Remove(invalidPost);
            data.Organization.Users?.Where(item => item.Posts is not null).ToList()
                .ForEach(item => item.Posts!.Remove(invalidPost.ExternalId!));
            data.Organization.Posts?.Where(item => item.Deputies is not null).ToList()
                .ForEach(item => item.Deputies!.Remove(invalidPost.ExternalId!));
        }

        // Исключаем из должностей атрибуты, случай их вхождения
        // в другими сущностями согласно модели и применимости
        foreach (var post in data.Organization.Posts.Where(item => item.Attributes is not null).ToList())
        {
            // Post attribute values need bit 1 (value 2) of Applicability; stored attributes are
            // searched before incoming ones.
            post.Attributes!.RemoveAll(item =>
            {
                var currentAttr = data.KnownAttributes
                    .FirstOrDefault(attr => string.Equals(attr.Name, item.Name, StringComparison.OrdinalIgnoreCase));
                if (currentAttr is null)
                    currentAttr = data.Organization.Attributes?
                        .FirstOrDefault(attr => string.Equals(attr.Name, item.Name, StringComparison.OrdinalIgnoreCase));
                if (currentAttr is null)
                    return true;

                return (currentAttr.Applicability >> 1 & 1) == 0;
            });
        }
    }

    /// <summary>
    /// Выполнить импорт должностей.
    /// </summary>
    /// <param name="data">Данные для перемещения в БД.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    private async Task ImportPosts(ImportData data, CancellationToken cancellationToken)
    {
        if (data.Organization.Posts is null)
            return;

        // Stored posts are read once; a match needs both a case-insensitive name and the same
        // stored unit Id, so equal post names in different units stay separate.
        var knownPosts = await _Repository.Posts.ReadAllAsync(cancellationToken);

        foreach (var post in data.Organization.Posts)
        {
            // The post's unit must have been imported in this run; a post whose unit has no entry
            // in IdsMaps.Units gets no report entry and no id mapping.
            if (data.IdsMaps.Units.TryGetValue(post.ExternalOrgUnitId!, out Guid orgUnitId))
            {
                var reportEntry = new ImportReportEntry()
                {
                    EntityName = post.Name,
                    EntityData = post
                };

                var knownPost = knownPosts.Find(item =>
                    string.Equals(item.Name, post.Name, StringComparison.OrdinalIgnoreCase) && item.OrgUnitId == orgUnitId);

                if (knownPost is not null)
                {
                    reportEntry.Result = ImportEntityResult.Updated;
                    knownPost.Description = post.Description;
                    knownPost.Code = post.Code;
                    // The managerial and deputy flags can only be turned on by the payload: a
                    // false incoming value keeps the stored one, so a stored true never becomes
                    // false here.
                    knownPost.IsManagerial = post.IsManagerial ? post.IsManagerial : knownPost.IsManagerial;
                    knownPost.CanHaveDeputies = post.CanHaveDeputies ? post.CanHaveDeputies : knownPost.CanHaveDeputies;

                    if (!data.ValidationOnly)
                        await _Repository.Posts.UpdateAsync(knownPost, cancellationToken);
                }
                else
                {
                    reportEntry.Result = ImportEntityResult.Added;
                    knownPost = new Post()
                    {
                        Id = Guid.NewGuid(),
                        OrgUnitId = orgUnitId,
                        Name = post.Name,
                        Description = post.Description,
                        Code = post.Code,
                        IsManagerial = post.IsManagerial,
                        CanHaveDeputies = post.CanHaveDeputies
                    };

                    if (!data.ValidationOnly)
                        await _Repository.Posts.CreateAsync(knownPost, cancellationToken);
                }

                if (!data.ValidationOnly)
                    await ImportEntityAttributesValues(knownPost.Id, post.Attributes, cancellationToken);

                // Mapped by ExternalId for ImportLinks; the DTO gets the stored post Id and the
                // resolved unit Id.
                data.IdsMaps.Posts.Add(post.ExternalId!, knownPost.Id);
                post.Id = knownPost.Id;
                post.UnitId = orgUnitId;

                data.ImportReport.Posts.Add(reportEntry);
            }
        }
    }


    /// <summary>
    /// Выполнить перемещение атрибутов сущности в БД.
    /// </summary>
    /// <param name="id">Идентификатор сущности.</param>
    /// <param name="attrs">Спискок атрибутов.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    private async Task ImportEntityAttributesValues(Guid id, List<AttributeValueDto>? attrs, CancellationToken cancellationToken)
    {
        // A null list leaves the stored values untouched, while an empty list is still passed on
        // to SetEntityAttributesValues.
        if (attrs is null)
            return;

        // Each incoming name and value pair becomes an AttributeValue owned by the entity Id
        // passed in.
        var aValues = attrs.Select(item => new AttributeValue()
            {
                Name = item.Name,
                Value = item.Value,
                OwnerId = id
            })
            .ToList();

        // All values for the entity are handed to the repository in one call, together with the
        // owner Id.
        await _Repository.OrgStructure.SetEntityAttributesValues(id, aValues, cancellationToken);
    }

    /// <summary>
    /// Выполнить перемещение связей в БД.
    /// </summary>
    /// <param name="data">Данные для перемещения в БД.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    private async Task ImportLinks(ImportData data, CancellationToken cancellationToken)
    {
        // Nothing is read or linked in validation mode, so that report carries no link messages.
        if (data.ValidationOnly)
            return;

        // Пользователи с ролями
        foreach (var user in data.Organization.Users ?? new())
        {
            // Users that were rejected or not imported have no mapping and are passed over;
            // unknown role or post ExternalIds are ignored in the same way.
            if (data.IdsMaps.Users.TryGetValue(user.ExternalId!, out Guid userId))
            {
                // С ролями
                foreach (var roleExtId in user.Roles ?? new())
                {
                    if (data.IdsMaps.Roles.TryGetValue(roleExtId, out Guid roleId))
                    {
                        // An existing link is left alone and not reported; only a new link adds a
                        // message to the user's report entry.
                        var hasLink = await _Repository.OrgStructure.ReadLinkUserWithRoleAsync(userId, roleId, cancellationToken);
                        if (!hasLink)
                        {
                            await _Repository.OrgStructure.LinkUserWithRoleAsync(userId, roleId, cancellationToken);

                            // The report entry is found by reference to the same DTO that
                            // ImportUsers set as EntityData.
                            var reportEntry = data.ImportReport.Users.FirstOrDefault(item => item.EntityData == user);
                            reportEntry?.Messages.Add($"Назначен на роль {roleId}.");
                        }
                    }
                }

                // Со должностями
                var primaryPost = await _Repository.OrgStructure.ReadUserPrimaryPostAsync(userId, cancellationToken);

                // The stored primary post was read once per user, before any new links are added.
                var userPostsIds = user.Posts ?? new();
                foreach (var postExtId in userPostsIds)
                {
                    if (data.IdsMaps.Posts.TryGetValue(postExtId, out Guid postId))
                    {
                        bool isPrimary;
                        // If the user already has a primary post, only that post is linked as
                        // primary; otherwise the first ExternalId in the user's list is. Example:
                        // Posts ["p1", "p2"] with no stored primary makes p1 primary and p2 not;
                        // if p1 has no mapping, no post becomes primary.
                        if (primaryPost is not null)
                            isPrimary = primaryPost.Id == postId;
                        else
                            isPrimary = userPostsIds.IndexOf(postExtId) == 0;

                        // The primary flag only matters when a link is created; an existing link
                        // is not changed.
                        var hasLink = await _Repository.OrgStructure.ReadLinkUserWithPostAsync(userId, postId, cancellationToken);
                        if (!hasLink)
                        {
                            await _Repository.OrgStructure.LinkUserWithPostAsync(userId, postId, isPrimary, cancellationToken);
                            
                            var reportEntry = data.ImportReport.Users.FirstOrDefault(item => item.EntityData == user);
                            reportEntry?.Messages.Add($"Назначен на должность {postId}.");
                        }
                    }
                }
            }
        }

        // Должности с ролями
        foreach (var post in data.Organization.Posts ?? new())
        {
            // Posts are linked after users, using the same maps; unmapped posts, roles and
            // deputies are skipped.
            if (data.IdsMaps.Posts.TryGetValue(post.ExternalId!, out Guid postId))
            {
                // С ролями
                foreach (var roleExtId in post.Roles ?? new())
                {
                    if (data.IdsMaps.Roles.TryGetValue(roleExtId, out Guid roleId))
                    {
                        var hasLink = await _Repository.OrgStructure.ReadLinkPostWithRoleAsync(postId, roleId, cancellationToken);
                        if (!hasLink)
                        {
                            await _Repository.OrgStructure.LinkPostWithRoleAsync(postId, roleId, cancellationToken);

                            var reportEntry = data.ImportReport.Posts.FirstOrDefault(item => item.EntityData == post);
                            reportEntry?.Messages.Add($"Назначена на роль {roleId}.");
                        }
                    }
                }

                // Со должностями
                foreach (var deputyExtId in post.Deputies ?? new())
                {
                    // A deputy ExternalId must map to a post imported in this run.
                    if (data.IdsMaps.Posts.TryGetValue(deputyExtId, out Guid deputyId))
                    {
                        var hasLink = await _Repository.OrgStructure.ReadLinkPostWithDeputyPostAsync(postId, deputyId, cancellationToken);
                        if (!hasLink)
                        {
                            await _Repository.OrgStructure.LinkPostWithDeputyPostAsync(postId, deputyId, cancellationToken);

                            var reportEntry = data.ImportReport.Posts.FirstOrDefault(item => item.EntityData == post);
                            reportEntry?.Messages.Add($"Назначен заместитель {deputyId}.");
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Получить все элементы ветки.
    /// </summary>
    /// <param name="units">Коллекция организационных единиц.</param>
    /// <param name="rootUnit">Корневая организационная единица.</param>
    private List<UnitDto> GetUnitsBrunch(List<UnitDto> units, UnitDto rootUnit)
    {
        // Collects the unit and, recursively, every incoming unit whose ExternalParentId equals
        // its ExternalId, each parent before its children; separate calls can return the same unit
        // more than once.
        var brunch = new List<UnitDto>() { rootUnit };
        foreach (var child in units.Where(item => item.ExternalParentId == rootUnit.ExternalId))
        {
            brunch.AddRange(GetUnitsBrunch(units, child));
        }
        return brunch;
    }

    /// <summary>
    /// Получить путь подразделения.
    /// </summary>
    /// <param name="data">Данные для перемещения в БД.</param>
    /// <param name="unit">Организационная единица.</param>
    private string GetUnitPath(ImportData data, UnitDto unit)
    {
        if (string.IsNullOrEmpty(unit.ExternalParentId))
            return unit.Name;

        var path = new List<string>() { unit.Name };
        var parent = data.Organization.Units!.Find(item => item.ExternalId == unit.ExternalParentId);

        while(parent is not null)
        {
            path.Add(parent.Name);
            parent = data.Organization.Units!.Find(item => item.ExternalId == parent.ExternalParentId);
        }

        path.Reverse();
        return string.Join('\\', path);
    }

    /// <summary>
    /// Получить путь должности.
    /// </summary>
    /// <param name="data">Данные для перемещения в БД.</param>
    /// <param name="post">Должность.</param>
    private string GetPostPath(ImportData data, PostDto post)
    {
        if (string.IsNullOrEmpty(post.ExternalOrgUnitId))
            return post.Name;

        var path = new List<string>() { post.Name };
        var parent = data.Organization.Units!.Find(item => item.ExternalId == post.ExternalOrgUnitId);

        while (parent is not null)
        {
            path.Add(parent.Name);
            parent = data.Organization.Units!.Find(item => item.ExternalId == parent.ExternalParentId);
        }

        path.Reverse();
        return string.Join('\\', path);
    }
}

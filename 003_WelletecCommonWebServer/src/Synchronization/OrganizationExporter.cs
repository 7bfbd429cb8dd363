/*
 * Builds a complete snapshot of the organization structure as DTOs. ExportAllAsync loads
 * attributes, users, posts and roles concurrently, then loads units and orders them parents-first
 * with a breadth-first walk from the root units. It then queues per-entity detail reads
 * (credentials, attribute values, role, post and deputy links) as deferred delegates. It runs them
 * five at a time, and each continuation writes into the DTO it captured. The ConvertDto overloads
 * copy repository models into DTOs field by field.
 */
using System.Text.Json;
using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Common.Web.Repositories;
using AttributeDto = Welletec.Common.Web.DataModels.AttributeDto;
using AttributeValueDto = Welletec.Common.Web.DataModels.AttributeValueDto;

namespace Welletec.Common.Web.Server.Synchronization
{
    internal class OrganizationExporter
    {
        /// <summary>
        /// Source of every read in ExportAllAsync, both the bulk lists and the per-entity detail
        /// queries.
        /// </summary>
        private readonly IRepository _Repository;

        /// <summary>
        /// Создаёт экземпляр класса <see cref="OrganizationExporter"/>.
        /// </summary>
        /// <param name="repository">Репозиторий.</param>
        public OrganizationExporter(IRepository repository)
        {
            _Repository = repository;
        }

        /// <summary>
        /// Выгружает всю структуру.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены.</param>
        public async Task<OrganizationDto> ExportAllAsync(CancellationToken cancellationToken)
        {
            // The four reads are started without awaiting so they run concurrently; their Result
            // properties are only read after the WhenAll below, so they no longer block.
            Task<List<Repositories.DataModels.Attribute>> attrsTask = _Repository.Attributes
                .ReadAllAsync(cancellationToken);

            Task<List<Repositories.DataModels.User>> usersTask = _Repository.Users
                .ReadAllAsync(cancellationToken);

            Task<List<Repositories.DataModels.Post>> postsTask = _Repository.Posts
                .ReadAllAsync(cancellationToken);

            Task<List<Repositories.DataModels.Role>> rolesTask = _Repository.Roles
                .ReadAllAsync(cancellationToken);

            await Task.WhenAll(attrsTask, usersTask, postsTask, rolesTask);

            // Units are read only after the other four lists have finished, then mapped to DTOs
            // before being ordered.
            List<UnitDto> tempUnits = (await _Repository.Units
                .ReadAllAsync(cancellationToken))
                .Select(ConvertDto).ToList();

            // Root units (no ParentId) seed the ordered list.
            List<UnitDto> units = tempUnits.Where(item => !item.ParentId.HasValue).ToList();

            List<Guid> unitsId = units.Select(item => item.Id).ToList();
            // unitsId grows inside the loop, so Count is re-checked each pass and the walk is
            // breadth-first: root A, child B of A, grandchild C of B gives [A] then [A,B] then
            // [A,B,C], and i=2 finds no children. Children always land after their parent. A unit
            // whose parent chain never reaches a root is never added.
            for (int i = 0; i < unitsId.Count; i++)
            {
                var temp = tempUnits.Where(item => item.ParentId == unitsId[i]).ToList();
                units.AddRange(temp);
                unitsId.AddRange(temp.Select(unit => unit.Id).ToList());
            }

            // Units uses the ordered list, not tempUnits, so unreachable units are left out of the
            // export.
            OrganizationDto result = new OrganizationDto()
            {
                Attributes = attrsTask.Result.Select(ConvertDto).ToList(),
                Users = usersTask.Result.Select(ConvertDto).ToList(),
                Posts = postsTask.Result.Select(ConvertDto).ToList(),
                Roles = rolesTask.Result.Select(ConvertDto).ToList(),
                Units = units
            };

            // Delegates rather than started tasks, so a query begins only when its batch invokes
            // it; storing tasks would fire every request at once.
            List<Func<Task>> tasks = new List<Func<Task>>();

            // Пользователи
            foreach (UserDto user in result.Users)
            {
                // Looks the user up again by login to get credentials; Password is overwritten
                // here, becoming null when no record is returned.
                Func<Task> userCredentialsTask = () =>
                    _Repository.Users.ReadMinimumByLoginAsync(user.Login, cancellationToken).ContinueWith(task =>
                    {
                        // PasswordData is stored as JSON text and is deserialized only when
                        // non-empty, otherwise the DTO keeps its default.
                        if (!string.IsNullOrEmpty(task.Result?.PasswordData))
                        {
                            user.PasswordData = JsonSerializer.Deserialize<PasswordDataDto>(task.Result.PasswordData);
                        }

                        user.Password = task.Result?.Password;
                    }, cancellationToken);

                // The assignment inside the continuation fills the captured user DTO; a null
                // repository result leaves Attributes null.
                Func<Task<List<AttributeValueDto>?>> userAttributesTask = () =>
                    _Repository.OrgStructure.ReadAllEntityAttributesValues(user.Id, cancellationToken)
                    .ContinueWith(task => user.Attributes = task.Result?.Select(ConvertDto).ToList(), cancellationToken);

                // Role links are exported as id strings, not as full role objects.
                Func<Task<List<string>?>> userRolesTask = () =>
                    _Repository.OrgStructure.ReadAllUserRolesAsync(user.Id, cancellationToken)
                    .ContinueWith(task => user.Roles = task.Result?.Select(role => role.Id.ToString()).ToList(), cancellationToken);

                // Post links are likewise exported as id strings.
                Func<Task<List<string>?>> postsPoststrTask = () =>
                    _Repository.OrgStructure.ReadAllUserPostsAsync(user.Id, cancellationToken)
                    .ContinueWith(task => user.Posts = task.Result?.Select(post => post.Id.ToString()).ToList(), cancellationToken);

                // Four delegates per user, added in this order, so one user's queries usually
                // share a batch.
                tasks.Add(userCredentialsTask);
                tasks.Add(userAttributesTask);
                tasks.Add(userRolesTask);
                tasks.Add(postsPoststrTask);
            }

            // Роли
            foreach (RoleDto role in result.Roles)
            {
                // Roles only need their attribute values.
                Func<Task<List<AttributeValueDto>?>> roleAttributesTask = () =>
                    _Repository.OrgStructure.ReadAllEntityAttributesValues(role.Id, cancellationToken)
                    .ContinueWith(task => role.Attributes = task.Result?.Select(ConvertDto).ToList(), cancellationToken);

                tasks.Add(roleAttributesTask);
            }

            // Должности
            foreach (PostDto post in result.Posts)
            {
                // Posts need attribute values, linked roles and deputies, giving three delegates
                // each.
                Func<Task<List<AttributeValueDto>?>> postAttributesTask = () =>
                    _Repository.OrgStructure.ReadAllEntityAttributesValues(post.Id, cancellationToken)
                    .ContinueWith(task => post.Attributes = task.Result?.Select(ConvertDto).ToList(), cancellationToken);

                Func<Task<List<string>?>> postRolesTask = () =>
                    _Repository.OrgStructure.ReadAllPostRolesAsync(post.Id, cancellationToken)
                    .ContinueWith(task => post.Roles = task.Result?.Select(item => item.Id.ToString()).ToList(), cancellationToken);

                // Deputies are stored as id strings of the returned items.
                Func<Task<List<string>?>> postDeputiesTask = () =>
                    _Repository.OrgStructure.ReadAllPostDeputiesAsync(post.Id, cancellationToken)
                    .ContinueWith(task => post.Deputies = task.Result?.Select(item => item.Id.ToString()).ToList(), cancellationToken);

                tasks.Add(postAttributesTask);
                tasks.Add(postRolesTask);
                tasks.Add(postDeputiesTask);
            }

            // Узлы орг. структуры
            foreach (UnitDto unit in result.Units)
            {
                // Units contribute one delegate each, for their attribute values.
                Func<Task<List<AttributeValueDto>?>> unitAttributesTask = () =>
                    _Repository.OrgStructure.ReadAllEntityAttributesValues(unit.Id, cancellationToken)
                    .ContinueWith(task => unit.Attributes = task.Result?.Select(ConvertDto).ToList(), cancellationToken);

                tasks.Add(unitAttributesTask);
            }

            // Выполняем запросы с ограничением в 5 тасков за раз.
            int batchesCount = (int)Math.Ceiling(tasks.Count / (double)5);
            // Batch count is the ceiling of delegates over five: 3 users (12) plus 2 roles (2)
            // gives 14, so ceil(2.8)=3 batches of 5, 5 and 4.
            for (int i = 0; i < batchesCount; i++)
            {
                // Skip/Take pick the slice first, so only that slice's delegates are invoked, and
                // the next batch waits for the slowest query of this one.
                await Task.WhenAll(tasks.Skip(i * 5).Take(5).Select(func => func()));
            }

            // By now every continuation has written into the DTOs held by result, so the returned
            // graph is complete.
            return result;
        }

        /// <summary>
        /// Copies Password from the bulk read; ExportAllAsync later replaces it with the value from
        /// the login lookup.
        /// </summary>
        private UserDto ConvertDto(Repositories.DataModels.User from)
        {
            return new UserDto()
            {
                Id = from.Id,
                Login = from.Login,
                Password = from.Password,
                FirstName = from.FirstName,
                MiddleName = from.MiddleName,
                LastName = from.LastName,
                Description = from.Description,
                Email = from.Email,
                Phone = from.Phone,
                Photo = from.Photo,
                Status = from.Status,
                IsExternal = from.IsExternal
            };
        }

        /// <summary>
        /// No identifier is copied for attributes, only name, description and applicability.
        /// </summary>
        private AttributeDto ConvertDto(Repositories.DataModels.Attribute from)
        {
            return new AttributeDto()
            {
                Applicability = from.Applicability,
                Description = from.Description,
                Name = from.Name
            };
        }

        private AttributeValueDto ConvertDto(Repositories.DataModels.AttributeValue from)
        {
            return new AttributeValueDto()
            {
                Name = from.Name,
                Value = from.Value
            };
        }

        /// <summary>
        /// OrgUnitId maps to UnitId, linking the post to its unit in the export.
        /// </summary>
        private PostDto ConvertDto(Repositories.DataModels.Post from)
        {
            return new PostDto()
            {
                Code = from.Code,
                Description = from.Description,
                CanHaveDeputies = from.CanHaveDeputies,
                Id = from.Id,
                Name = from.Name,
                IsManagerial = from.IsManagerial,
                UnitId = from.OrgUnitId
            };
        }

        private RoleDto ConvertDto(Repositories.DataModels.Role from)
        {
            return new RoleDto()
            {
                Description = from.Description,
                Id = from.Id,
                Name = from.Name
            };
        }

        /// <summary>
        /// ParentId is copied so ExportAllAsync can order units from roots to leaves.
        /// </summary>
        private UnitDto ConvertDto(Repositories.DataModels.Unit from)
        {
            return new UnitDto()
            {
                Description = from.Description,
                Id = from.Id,
                Name = from.Name,
                Code = from.Code,
                ParentId = from.ParentId,
                Phone = from.Phone,
                WebPage = from.WebPage
            };
        }
    }
}

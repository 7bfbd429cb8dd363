/*
 * Converts between repository entities and web DTOs in both directions, adds list forms of every
 * ToDto and clones an action log DTO. ToDto builds a new DTO from an entity by copying fields one
 * to one. ToEntity does the same from a DTO. Each pair has to be edited together when a field is
 * added. A few mappings do more than copy: role IsSystem is computed, profile parameter values
 * switch between text and bytes, and action log request and response become JSON text in the
 * entity. The ToDtoList methods reuse the single-item ToDto and build the list at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories.DataModels;
using Welletec.Common.Web.Server.Logging;
using DbAttribute = Welletec.Common.Web.Repositories.DataModels.Attribute;

namespace Welletec.Common.Web.Server;

/// <summary>
/// Расширения для всех моделей данных серверной части.
/// </summary>
internal static class DataModelsExtensions
{
	public static UserDto ToDto(this User user)
	{
		UserDto dto = new()
		{
			Id = user.Id,
			Login = user.Login,
			Password = user.Password,
			FirstName = user.FirstName,
			MiddleName = user.MiddleName,
			LastName = user.LastName,
			Description = user.Description,
			Email = user.Email,
			Phone = user.Phone,
			Photo = user.Photo,
			Status = user.Status,
			IsExternal = user.IsExternal,
			Mfa = user.Mfa
		};
		return dto;
	}

	public static PostDto ToDto(this Post post)
	{
		// The entity field OrgUnitId becomes UnitId in the DTO, and ToEntity for Post maps it back
		// the other way.
		PostDto dto = new()
		{
			Id = post.Id,
			UnitId = post.OrgUnitId,
			Name = post.Name,
			Description = post.Description,
			Code = post.Code,
			IsManagerial = post.IsManagerial,
			CanHaveDeputies = post.CanHaveDeputies,
		};
		return dto;
	}

	public static RoleDto ToDto(this Role role)
	{
		// IsSystem is not read from the role but computed from its Id by
		// SystemElements.IsSystemRoleId. ToEntity for Role sets no counterpart, so the flag does
		// not travel back.
		RoleDto dto = new()
		{
			Id = role.Id,
			Name = role.Name,
			Description = role.Description,
			IsSystem = SystemElements.IsSystemRoleId(role.Id)
		};
		return dto;
	}

	public static UnitDto ToDto(this Unit unit)
	{
		UnitDto dto = new()
		{
			Id = unit.Id,
			Name = unit.Name,
			Description = unit.Description,
			ParentId = unit.ParentId,
			Code = unit.Code,
			Phone = unit.Phone,
			WebPage = unit.WebPage,
		};
		return dto;
	}

	/// <summary>
	/// DbAttribute is the repository Attribute type under an alias, needed because System is also
	/// imported and has its own Attribute. No Id is copied, only Name, Description and
	/// Applicability.
	/// </summary>
	public static AttributeDto ToDto(this DbAttribute attr)
	{
		AttributeDto dto = new()
		{
			Name = attr.Name,
			Description = attr.Description,
			Applicability = attr.Applicability,
		};
		return dto;
	}

	/// <summary>
	/// Only Name and Value are copied and the owner is not carried over, which is why ToEntity for
	/// AttributeValue takes ownerId as a separate parameter.
	/// </summary>
	public static AttributeValueDto ToDto(this AttributeValue attrValue)
	{
		AttributeValueDto valueDto = new()
		{
			Name = attrValue.Name,
			Value = attrValue.Value
		};
		return valueDto;
	}

	public static ProductWebServerDto ToDto(this ProductWebServer server)
	{
		ProductWebServerDto dto = new()
		{
			Id = server.Id,
			ProductId = server.ProductId,
			Name = server.Name,
			Identifier = server.Identifier,
			RemoteAddress = server.RemoteAddress,
		};
		return dto;
	}

	public static ProductDatabaseDto ToDto(this ProductDatabase database)
	{
		ProductDatabaseDto dto = new()
		{
			Id = database.Id,
			ProductId = database.ProductId,
			Name = database.Name,
			Configuration = database.Configuration,
		};
		return dto;
	}

	public static ProductAppServerDto ToDto(this ProductAppServer server)
	{
		ProductAppServerDto dto = new()
		{
			Id = server.Id,
			ProductId = server.ProductId,
			Name = server.Name,
			Host = server.Host,
			Port = server.Port,
		};
		return dto;
	}

	public static ProductDto ToDto(this Product product)
	{
		ProductDto dto = new()
		{
			Id = product.Id,
			Name = product.Name,
			Description = product.Description,
		};
		return dto;
	}

	public static ProfileParameterDto ToDto(this ProfileParameter parameter)
	{
		// The entity holds the value as bytes, and ParameterValueConverter renders it as text
		// according to ValueType. ToEntity goes back with ConvertToByteArray and the same
		// ValueType, so a round trip relies on the two conversions matching.
		string value = ParameterValueConverter.ConvertToString(parameter.Value, parameter.ValueType);
		ProfileParameterDto dto = new()
		{
			Name = parameter.Name,
			ValueType = parameter.ValueType,
			Value = value
		};
		return dto;
	}

	public static ProductsKitDto ToDto(this ProductsKit config)
	{
		ProductsKitDto dto = new()
		{
			Id = config.Id,
			Name = config.Name,
		};
		return dto;
	}

	public static ActionsLogEntryDto ToDto(this ActionsLogEntry entry)
	{
		// Request and Response are stored as JSON strings. A null or empty string yields a fresh
		// empty DTO instead of a deserialization call, while a stored literal null would still
		// deserialize to null. Text is read with the serializer defaults, whereas ToEntity writes
		// it with Globals.DefaultJsonSerializerOptions. User is not filled here.
		ActionsLogEntryDto dto = new()
		{
			Timestamp = entry.Timestamp,
			Action = entry.Action,
			IsSucceed = entry.IsSucceed,
			UserId = entry.UserId,
			Request = !string.IsNullOrEmpty(entry.Request) ? JsonSerializer.Deserialize<ActionsLogEntryRequestDto>(entry.Request) : 
				new ActionsLogEntryRequestDto(),
			Response = !string.IsNullOrEmpty(entry.Response) ? JsonSerializer.Deserialize<ActionsLogEntryResponseDto>(entry.Response) :
				new ActionsLogEntryResponseDto()
		};
		return dto;
	}

	public static SynchronizationErrorDto ToDto(this SynchronizationError error)
	{
		SynchronizationErrorDto dto = new()
		{
			Timestamp = error.Timestamp,
			Code = error.Code,
			Description = error.Description,
			Queue = error.Queue,
			Data = error.Data,
		};
		return dto;
	}

	/// <summary>
	/// Projects each element through the matching ToDto and calls ToList at once, so the source is
	/// enumerated a single time during this call. An empty sequence gives an empty list, and a null
	/// element fails in ToDto when its members are read.
	/// </summary>
	public static List<UserDto> ToDtoList(this IEnumerable<User> users)
	{
		var usersDto = users.Select(item => item.ToDto())
			.ToList();
		return usersDto;
	}

	public static List<PostDto> ToDtoList(this IEnumerable<Post> posts)
	{
		var postsDto = posts.Select(item => item.ToDto())
			.ToList();
		return postsDto;
	}

	public static List<RoleDto> ToDtoList(this IEnumerable<Role> roles)
	{
		var rolesDto = roles.Select(item => item.ToDto())
			.ToList();
		return rolesDto;
	}

	public static List<UnitDto> ToDtoList(this IEnumerable<Unit> units)
	{
		var groupsDto = units.Select(item => item.ToDto())
			.ToList();
		return groupsDto;
	}

	public static List<AttributeDto> ToDtoList(this IEnumerable<DbAttribute> attrs)
	{
		var attrsDto = attrs.Select(item => item.ToDto())
			.ToList();
		return attrsDto;
	}

	public static List<AttributeValueDto> ToDtoList(this IEnumerable<AttributeValue> attrsValues)
	{
		var attrsValuesDto = attrsValues.Select(item => item.ToDto())
			.ToList();
		return attrsValuesDto;
	}

	public static List<ProductDto> ToDtoList(this IEnumerable<Product> products)
	{
		var products2Dto = products.Select(item => item.ToDto())
			.ToList();
		return products2Dto;
	}

	public static List<ProductWebServerDto> ToDtoList(this IEnumerable<ProductWebServer> servers)
	{
		var serversDto = servers.Select(item => item.ToDto())
			.ToList();
		return serversDto;
	}

	public static List<ProductDatabaseDto> ToDtoList(this IEnumerable<ProductDatabase> databases)
	{
		var databasesDto = databases.Select(item => item.ToDto())
			.ToList();
		return databasesDto;
	}

	public static List<ProductAppServerDto> ToDtoList(this IEnumerable<ProductAppServer> servers)
	{
		var serversDto = servers.Select(item => item.ToDto())
			.ToList();
		return serversDto;
	}

	public static List<ProfileParameterDto> ToDtoList(this IEnumerable<ProfileParameter> profiles)
	{
		var profilesDto = profiles.Select(item => item.ToDto())
			.ToList();

		return profilesDto;
	}

	public static List<ProductsKitDto> ToDtoList(this IEnumerable<ProductsKit> configs)
	{
		var configsDto = configs.Select(item => item.ToDto())
			.ToList();
		return configsDto;
	}

	/// <summary>
	/// Every entry parses its stored request and response JSON, so malformed text in any one entry
	/// raises from JsonSerializer and no list is returned.
	/// </summary>
	public static List<ActionsLogEntryDto> ToDtoList(this IEnumerable<ActionsLogEntry> profiles)
	{
		var profilesDto = profiles.Select(item => item.ToDto())
			.ToList();

		return profilesDto;
	}

	public static List<SynchronizationErrorDto> ToDtoList(this IEnumerable<SynchronizationError> errors)
	{
		var errorsDto = errors.Select(item => item.ToDto())
			.ToList();
		return errorsDto;
	}

	/// <summary>
	/// Mirrors ToDto for User field for field, Id included, so an entity built here carries the
	/// same identity as the DTO.
	/// </summary>
	public static User ToEntity(this UserDto user)
	{
		User entity = new()
		{
			Id = user.Id,
			Login = user.Login,
			Password = user.Password,
			FirstName = user.FirstName,
			MiddleName = user.MiddleName,
			LastName = user.LastName,
			Description = user.Description,
			Email = user.Email,
			Phone = user.Phone,
			Photo = user.Photo,
			Status = user.Status,
			IsExternal = user.IsExternal,
			Mfa = user.Mfa
		};
		return entity;
	}

	public static Post ToEntity(this PostDto post)
	{
		Post entity = new()
		{
			Id = post.Id,
			OrgUnitId = post.UnitId,
			Name = post.Name,
			Description = post.Description,
			Code = post.Code,
			IsManagerial = post.IsManagerial,
			CanHaveDeputies = post.CanHaveDeputies,
		};
		return entity;
	}
	public static Role ToEntity(this RoleDto role)
	{
		Role entity = new()
		{
			Id = role.Id,
			Name = role.Name,
			Description = role.Description,
		};
		return entity;
	}

	public static Unit ToEntity(this UnitDto user)
	{
		Unit entity = new()
		{
			Id = user.Id,
			Name = user.Name,
			Description = user.Description,
			ParentId = user.ParentId,
			Code = user.Code,
			Phone = user.Phone,
			WebPage = user.WebPage,
		};
		return entity;
	}

	public static DbAttribute ToEntity(this AttributeDto attr)
	{
		DbAttribute entity = new()
		{
			Name = attr.Name,
			Description = attr.Description,
			Applicability= attr.Applicability,
		};
		return entity;
	}

	/// <summary>
	/// ownerId supplies the OwnerId that the DTO does not carry; converting several values of one
	/// owner passes the same ownerId to each call.
	/// </summary>
	public static AttributeValue ToEntity(this AttributeValueDto attrValue, Guid ownerId)
	{
		AttributeValue entity = new()
		{
			Name = attrValue.Name,
			OwnerId = ownerId,
			Value = attrValue.Value
		};
		return entity;
	}

	public static Product ToEntity(this ProductDto product)
	{
		Product entity = new()
		{
			Id = product.Id,
			Name = product.Name,
			Description = product.Description,
		};
		return entity;
	}

	public static ProductWebServer ToEntity(this ProductWebServerDto webServer)
	{
		ProductWebServer entity = new()
		{
			Id = webServer.Id,
			ProductId = webServer.ProductId,
			Name = webServer.Name,
			Identifier = webServer.Identifier,
			RemoteAddress = webServer.RemoteAddress,
		};
		return entity;
	}

	public static ProductDatabase ToEntity(this ProductDatabaseDto database)
	{
		ProductDatabase entity = new()
		{
			Id = database.Id,
			ProductId = database.ProductId,
			Name = database.Name,
			Configuration = database.Configuration,
		};
		return entity;
	}

	public static ProductAppServer ToEntity(this ProductAppServerDto webServer)
	{
		ProductAppServer entity = new()
		{
			Id = webServer.Id,
			ProductId = webServer.ProductId,
			Name = webServer.Name,
			Host = webServer.Host,
			Port = webServer.Port,
		};
		return entity;
	}

	public static ProfileParameter ToEntity(this ProfileParameterDto parameter)
	{
		// The DTO's text is turned back into bytes by the converter keyed by ValueType before the
		// entity is built, so ValueType must match the type the text was written for.
		byte[] value = ParameterValueConverter.ConvertToByteArray(parameter.Value, parameter.ValueType);
		ProfileParameter entity = new()
		{
			Name = parameter.Name,
			ValueType = parameter.ValueType,
			Value = value
		};
		return entity;
	}

	public static ProductsKit ToEntity(this ProductsKitDto config)
	{
		ProductsKit entity = new()
		{
			Id = config.Id,
			Name = config.Name,
		};
		return entity;
	}

	public static ActionsLogEntry ToEntity(this ActionsLogEntryDto entry)
	{
		// Request and Response are written as JSON text with Globals.DefaultJsonSerializerOptions.
		// Only UserId is kept, and the DTO's User is not stored.
		ActionsLogEntry actionsLogEntry = new()
		{
			Timestamp = entry.Timestamp,
			Action = entry.Action,
			IsSucceed = entry.IsSucceed,
			UserId= entry.UserId,
			Request = JsonSerializer.Serialize(entry.Request, Globals.DefaultJsonSerializerOptions), 
			Response = JsonSerializer.Serialize(entry.Response, Globals.DefaultJsonSerializerOptions), 
		};
		return actionsLogEntry;
	}

	public static ActionsLogFilter ToEntity(this ActionsLogFilterDto filter)
	{
		// Filter fields, Actions and Users included, are assigned as they are with no conversion.
		ActionsLogFilter entity = new()
		{
			Result = filter.Result,
			FromTimestamp = filter.FromTimestamp,
			ToTimestamp = filter.ToTimestamp,
			Actions = filter.Actions,
			Users = filter.Users,
		};
		return entity;
	}

	/// <summary>
	/// Takes the synchronization ErrorMessageDto, named in full, and copies its five fields into a
	/// SynchronizationError. The reverse direction here is ToDto, which yields a
	/// SynchronizationErrorDto rather than an ErrorMessageDto.
	/// </summary>
	public static SynchronizationError ToEntity(this Welletec.Common.Web.DataModels.Synchronization.ErrorMessageDto error)
	{
		SynchronizationError entity = new()
		{
			Timestamp = error.Timestamp,
			Code = error.Code,
			Description = error.Description,
			Queue = error.Queue,
			Data = error.Data,
		};
		return entity;
	}

	public static ActionsLogEntryDto Clone(this ActionsLogEntryDto entry)
	{
		// New Request and Response objects are built instead of sharing the originals, so setting
		// their members on the copy leaves the source alone. Their member values, such as Body,
		// are assigned directly and not cloned further. entry.Request and entry.Response must not
		// be null, because their members are read without a check.
		ActionsLogEntryDto dto = new()
		{
			Timestamp = entry.Timestamp,
			Action = entry.Action,
			IsSucceed = entry.IsSucceed,
			UserId = entry.UserId,
			User = entry.User,
			Request = new ActionsLogEntryRequestDto()
			{
				From = entry.Request.From,
				Token = entry.Request.Token,
				Path = entry.Request.Path,
				Method = entry.Request.Method,
				ContentType = entry.Request.ContentType,
				Body = entry.Request.Body,
			}, 
			Response = new ActionsLogEntryResponseDto()
			{
				Status = entry.Response.Status,
				ContentType =entry.Response.ContentType,
				Body = entry.Response.Body,
			}
		};
		return dto;
	}
}

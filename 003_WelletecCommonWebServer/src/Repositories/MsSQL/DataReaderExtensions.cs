using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories.DataModels;
using Microsoft.Data.SqlClient;
using Attribute = Welletec.Common.Web.Repositories.DataModels.Attribute;

namespace Welletec.Common.Web.Repositories.MsSQL;

/// <summary> Методы-расширения для SqlDataReader  </summary>
internal static class DataReaderExtensions
{
	/// <summary> Прочитать текущую запись SqlDataReader как Unit. </summary>
	public static Unit ReadOrgUnit(this SqlDataReader reader)
	{
		// Columns are read by position, so the query must return Id, Name, Description, ParentId,
		// Code, Phone, WebPage in this order.
		Unit result = new()
		{
			Id = reader.GetGuid(0),
			Name = reader.GetString(1),
			Description = reader.IsDBNull(2) ? null : reader.GetString(2),
			ParentId = reader.IsDBNull(3) ? null : reader.GetGuid(3),
			Code = reader.IsDBNull(4) ? null : reader.GetString(4),
			Phone = reader.IsDBNull(5) ? null : reader.GetString(5),
			WebPage = reader.IsDBNull(6) ? null : reader.GetString(6)
		};
		return result;
	}

	/// <summary> Прочитать текущую запись SqlDataReader как Role. </summary>
	public static Role ReadRole(this SqlDataReader reader)
	{
		Role result = new()
		{
			Id = reader.GetGuid(0),
			Name = reader.GetString(1),
			Description = reader.IsDBNull(2) ? null : reader.GetString(2)
		};
		return result;
	}

	/// <summary> Прочитать текущую запись SqlDataReader как Post. </summary>
	public static Post ReadPost(this SqlDataReader reader)
	{
		// Here OrgUnitId comes second, before Name, unlike the other readers where Name follows
		// Id.
		Post result = new()
		{
			Id = reader.GetGuid(0),
			OrgUnitId = reader.GetGuid(1),
			Name = reader.GetString(2),
			Description = reader.IsDBNull(3) ? null : reader.GetString(3),
			Code = reader.IsDBNull(4) ? null : reader.GetString(4),
			IsManagerial = reader.GetBoolean(5),
			CanHaveDeputies = reader.GetBoolean(6)
		};
		return result;
	}

	/// <summary> Прочитать текущую запись SqlDataReader как User. </summary>
	public static User ReadUser(this SqlDataReader reader)
	{
		// Columns are read by name, so their order does not matter. The password is always left
		// null here, so a full user read never carries it; only ReadUserMinimum loads it.
		User result = new()
		{
			Id = reader.GetColumnValue<Guid>("Id"),
			Login = reader.GetColumnValue<string>("Login") ?? string.Empty,
			Password = null,
			FirstName = reader.GetColumnValue<string>("FirstName") ?? string.Empty,
			MiddleName = reader.GetColumnValue<string>("MiddleName") ?? string.Empty,
			LastName = reader.GetColumnValue<string>("LastName") ?? string.Empty,
			Description = reader.GetColumnValue<string>("Description"),
			Email = reader.GetColumnValue<string>("Email"),
			Phone = reader.GetColumnValue<string>("Phone"),
			Photo = reader.GetColumnValue<byte[]>("Photo"),
			Status = (UserStatus)reader.GetColumnValue<byte>("Status"),
			Mfa = reader.GetColumnValue<byte>("Mfa"),
			IsExternal = reader.GetColumnValue<bool>("IsExternal")
		};
		return result;
	}

	/// <summary>
	/// Прочитать текущую запись SqlDataReader как User,
	/// получив минимальный набор полей, необходимый для авторизации.
	/// </summary>
	public static User ReadUserMinimum(this SqlDataReader reader)
	{
		// Only the fields needed to authorize are filled. Flac is read here and not in ReadUser.
		User result = new()
		{
			Id = reader.GetColumnValue<Guid>("Id"),
			Login = reader.GetColumnValue<string>("Login") ?? string.Empty,
			Password = reader.GetColumnValue<string>("Password"),
			PasswordData = reader.GetColumnValue<string>("PasswordData") ?? null,
			Status = (UserStatus)reader.GetColumnValue<byte>("Status"),
			Flac = reader.GetColumnValue<byte>("Flac"),
			Mfa = reader.GetColumnValue<byte>("Mfa"),
			IsExternal = reader.GetColumnValue<bool>("IsExternal")
		};
		return result;
	}

	/// <summary> Прочитать текущую запись SqlDataReader как Product. </summary>
	public static Product ReadProduct(this SqlDataReader reader)
	{
		Product result = new()
		{
			Id = reader.GetGuid(0),
			Name = reader.GetString(1),
			Description = reader.IsDBNull(2) ? null : reader.GetString(2)
		};
		return result;
	}

	/// <summary> Прочитать текущую запись SqlDataReader как ProductComponent. </summary>
	public static ProductComponent ReadProductComponent(this SqlDataReader reader)
	{
		// The Type byte is cast to ProductComponentType unchecked, so a value with no matching
		// enum member still goes through.
		ProductComponent result = new()
		{
			Id = reader.GetGuid(0),
			ProductId = reader.GetGuid(1),
			Type = (ProductComponentType)reader.GetByte(2),
			Name = reader.GetString(3),
			Configuration = reader.GetString(4)
		};
		return result;
	}

	/// <summary> Прочитать текущую запись SqlDataReader как Session. </summary>
	public static Session ReadSession(this SqlDataReader reader)
	{
		Session result = new()
		{
			Id = reader.GetGuid(0),
			UserId = reader.GetGuid(1),
			ProductsKitId = reader.IsDBNull(2) ? null : reader.GetGuid(2)
		};
		return result;
	}

	/// <summary> Прочитать текущую запись SqlDataReader как AccessToken. </summary>
	public static AccessToken ReadAccessToken(this SqlDataReader reader)
	{
		AccessToken result = new()
		{
			Id = reader.GetGuid(0),
			SessionId = reader.GetGuid(1),
			RefreshToken = reader.GetGuid(2),
			CreationTime = reader.GetDateTime(3),
			ExpirationTime = reader.GetDateTime(4)
		};
		return result;
	}

	/// <summary> Прочитать текущую запись SqlDataReader как Attribute. </summary>
	public static Attribute ReadAttribute(this SqlDataReader reader)
	{
		Attribute result = new()
		{
			Name = reader.GetString(0),
			Description = reader.IsDBNull(1) ? null : reader.GetString(1),
			Applicability = reader.GetByte(2)
		};
		return result;
	}

	/// <summary> Прочитать текущую запись SqlDataReader как AttributeValue. </summary>
	public static AttributeValue ReadAttributeValue(this SqlDataReader reader)
	{
		AttributeValue result = new()
		{
			Name = reader.GetString(0),
			OwnerId = reader.GetGuid(1),
			Value = reader.GetString(2)
		};
		return result;
	}

	/// <summary> Прочитать текущую запись SqlDataReader как Profile. </summary>
	public static Profile ReadProfile(this SqlDataReader reader)
	{
		// Column 0 is skipped. The profile's own key, if the table has one, is not mapped.
		Profile result = new()
		{
			ProductId = reader.GetGuid(1),
			UserId = reader.IsDBNull(2) ? null : reader.GetGuid(2)
		};
		return result;
	}

	/// <summary> Прочитать текущую запись SqlDataReader как ProductsKit. </summary>
	public static ProductsKit ReadProductsKit(this SqlDataReader reader)
	{
		ProductsKit result = new()
		{
			Id = reader.GetGuid(0),
			Name = reader.GetString(1)
		};
		return result;
	}

	/// <summary> Прочитать текущую запись SqlDataReader как ActionsLogEntry. </summary>
	public static ActionsLogEntry ReadActionsLogEntry(this SqlDataReader reader)
	{
		// Column 0 is skipped. Timestamp is read as a 64-bit integer, not a date, and Action is an
		// unchecked cast from int.
		ActionsLogEntry result = new()
		{
			Timestamp = reader.GetInt64(1),
			UserId = reader.IsDBNull(2) ? null : reader.GetGuid(2),
			Action = (ActionType)reader.GetInt32(3),
			IsSucceed = reader.GetBoolean(4),
			Request = reader.GetString(5),
			Response = reader.GetString(6)
		};
		return result;
	}

	/// <summary> Прочитать текущую запись SqlDataReader как SynchronizationError. </summary>
	public static SynchronizationError ReadSynchronizationError(this SqlDataReader reader)
	{
		// Column 0 is skipped here as well. Unlike the log entry, Timestamp is read as a DateTime.
		SynchronizationError result = new()
		{
			Timestamp = reader.GetDateTime(1),
			Code = reader.GetInt32(2),
			Description = reader.GetString(3),
			Queue = reader.GetString(4),
			Data = reader.GetString(5)
		};
		return result;
	}

	/// <summary>
	/// Returns default(T) for a NULL column: null for references, and 0 or false for value types
	/// such as Guid, byte and bool.
	/// </summary>
	private static T? GetColumnValue<T>(this SqlDataReader reader, string name)
	{
		// GetOrdinal throws IndexOutOfRangeException for an unknown column, so a missing column
		// fails here and is not read as a default value.
		int i = reader.GetOrdinal(name);
		if (i < 0 || reader.IsDBNull(i)) return default;
		return reader.GetFieldValue<T>(i);
	}
}

/*
 * Turns the current row of an IDataReader into the repository data models. Each Read method builds
 * one model from a row the caller has already moved to, and takes every column by the name of the
 * matching model property through nameof. Plain columns are copied as they are and enum columns
 * are cast from small integers. Some text columns are decoded on the way: JSON for key, session,
 * component and user data, and XML for the stored configuration. The methods keep no state and
 * never advance the reader, so the caller runs the query, calls Read, then calls the matching
 * method once per row.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;
using System.Data;
using System.Text.Json;
using System.Xml.Serialization;

namespace Welletec.Common.Web.Server.Repositories
{
	internal static class DataReaderExtensions
	{
		#region client connections

		/// <summary>
		/// Reads a whole number of seconds by column position rather than by name, so the caller
		/// must know the column order. A stored 90 becomes one minute thirty seconds, a negative
		/// count gives a negative span, and a count beyond TimeSpan's range throws
		/// OverflowException.
		/// </summary>
		public static TimeSpan GetTimeSpanSeconds(this IDataReader reader, int ordinal)
		{
			return TimeSpan.FromSeconds(reader.GetInt64(ordinal));
		}


		public static ClientConnection ReadClientConnection(this IDataReader reader)
		{
			return new ClientConnection()
			{
				AddedDateTime = reader.GetDateTime(nameof(ClientConnection.AddedDateTime)),
				RemoteEndpoint = reader.GetString(nameof(ClientConnection.RemoteEndpoint)),
				LocalEndpoint = reader.GetString(nameof(ClientConnection.LocalEndpoint)),
				LastReceiveDateTime = reader.GetDateTime(nameof(ClientConnection.LastReceiveDateTime)),
				LastSendDateTime = reader.GetDateTime(nameof(ClientConnection.LastSendDateTime))
			};
		}

		#endregion

		#region products

		/// <summary>
		/// Every property is fetched by its own name, so renaming a Product property changes the
		/// column that is looked up and needs a matching column name in the query result.
		/// </summary>
		public static Product ReadProduct(this IDataReader reader)
		{
			return new Product()
			{
				CreationDateTime = reader.GetDateTime(nameof(Product.CreationDateTime)),
				ModificationDateTime = reader.GetDateTime(nameof(Product.ModificationDateTime)),
				Id = reader.GetGuid(nameof(Product.Id)),
				Name = reader.GetString(nameof(Product.Name)),
				Description = reader.GetString(nameof(Product.Description))
			};
		}


		/// <summary>
		/// Type is read as a byte and cast without a range check, so a byte with no
		/// ProductComponentType member gives an undefined enum value rather than an error.
		/// Configuration is kept as raw text here.
		/// </summary>
		public static ProductComponent ReadProductComponent(this IDataReader reader)
		{
			return new ProductComponent()
			{
				CreationDateTime = reader.GetDateTime(nameof(ProductComponent.CreationDateTime)),
				ModificationDateTime = reader.GetDateTime(nameof(ProductComponent.ModificationDateTime)),
				Id = reader.GetGuid(nameof(ProductComponent.Id)),
				ProductId = reader.GetGuid(nameof(ProductComponent.ProductId)),
				Type = (ProductComponentType)reader.GetByte(nameof(ProductComponent.Type)),
				Name = reader.GetString(nameof(ProductComponent.Name)),
				Configuration = reader.GetString(nameof(ProductComponent.Configuration))
			};
		}

		#endregion

		#region kits

		public static Kit ReadKit(this IDataReader reader)
		{
			return new Kit()
			{
				CreationDateTime = reader.GetDateTime(nameof(Kit.CreationDateTime)),
				ModificationDateTime = reader.GetDateTime(nameof(Kit.ModificationDateTime)),
				Id = reader.GetGuid(nameof(Kit.Id)),
				ProductId = reader.GetGuid(nameof(Kit.ProductId)),
				Name = reader.GetString(nameof(Kit.Name)),
				Description = reader.GetString(nameof(Kit.Description)),
				ConnectionsLimit = reader.GetInt32(nameof(Kit.ConnectionsLimit))
			};
		}


		public static KitComponent ReadKitComponent(this IDataReader reader)
		{
			return new KitComponent()
			{
				CreationDateTime = reader.GetDateTime(nameof(KitComponent.CreationDateTime)),
				ModificationDateTime = reader.GetDateTime(nameof(KitComponent.ModificationDateTime)),
				Id = reader.GetGuid(nameof(KitComponent.Id)),
				KitId = reader.GetGuid(nameof(KitComponent.KitId)),
				ComponentId = reader.GetGuid(nameof(KitComponent.ComponentId))
			};
		}

		#endregion

		#region keys

		/// <summary>
		/// Status is a 16-bit integer cast to KeyStatus unchecked. ValidPeriod and LicenseData hold
		/// JSON text that is deserialized here: a stored null literal gives a null property, and
		/// malformed JSON throws JsonException, so no Key is returned. Data stays a raw string.
		/// </summary>
		public static Key ReadKey(this IDataReader reader)
		{
			return new Key()
			{
				CreationDateTime = reader.GetDateTime(nameof(Key.CreationDateTime)),
				ModificationDateTime = reader.GetDateTime(nameof(Key.ModificationDateTime)),
				Id = reader.GetGuid(nameof(Key.Id)),
				KitId = reader.GetGuid(nameof(Key.KitId)),
				Status = (KeyStatus)reader.GetInt16(nameof(Key.Status)),
				ValidPeriod = JsonSerializer.Deserialize<ValidPeriod>(reader.GetString(nameof(Key.ValidPeriod))),
				Password = reader.GetString(nameof(Key.Password)),
				Guid = reader.GetGuid(nameof(Key.Guid)),
				Number = reader.GetInt64(nameof(Key.Number)),
				LicenseData = JsonSerializer.Deserialize<KeyLicenseData>(reader.GetString(nameof(Key.LicenseData))),
				Data = reader.GetString(nameof(Key.Data))
			};
		}

		#endregion

		#region sessions

		/// <summary>
		/// UserAccountEmails is stored as a JSON array of strings, so ["first","second"] becomes a
		/// two-item sequence and [] an empty one. Every other column is copied through its typed
		/// getter.
		/// </summary>
		public static Session ReadSession(this IDataReader reader)
		{
			return new Session()
			{
				KeyExpiredDateTime = reader.GetDateTime(nameof(Session.KeyExpiredDateTime)),
				AddedDateTime = reader.GetDateTime(nameof(Session.AddedDateTime)),
				RemovedDateTime = reader.GetDateTime(nameof(Session.RemovedDateTime)),
				LastUpdateDateTime = reader.GetDateTime(nameof(Session.LastUpdateDateTime)),
				Id = reader.GetInt64(nameof(Session.Id)),
				ProductsKitId = reader.GetGuid(nameof(Session.ProductsKitId)),
				KeyId = reader.GetGuid(nameof(Session.KeyId)),
				UserAccountEmails = JsonSerializer.Deserialize<IEnumerable<string>>(reader.GetString(nameof(Session.UserAccountEmails))),
				MachineHardwareInfo = reader.GetString(nameof(Session.MachineHardwareInfo)),
				IPAddress = reader.GetString(nameof(Session.IPAddress)),
				MachineName = reader.GetString(nameof(Session.MachineName)),
				UserName = reader.GetString(nameof(Session.UserName))
			};
		}

		#endregion

		#region components

		/// <summary>
		/// Maps a row that joins component, product, kit and key columns. Configuration is
		/// JSON-decoded as a single string, so the column must hold a quoted JSON string, not bare
		/// text. LicenseData is decoded into KeyLicenseData, while LicenseDataText is copied as a
		/// plain string.
		/// </summary>
		public static Component ReadComponent(this IDataReader reader)
		{
			return new Component()
			{
				CreationDateTime = reader.GetDateTime(nameof(Component.CreationDateTime)),
				ModificationDateTime = reader.GetDateTime(nameof(Component.ModificationDateTime)),
				Id = reader.GetGuid(nameof(Component.Id)),
				ProductId = reader.GetGuid(nameof(Component.ProductId)),
				Type = (ProductComponentType)reader.GetByte(nameof(Component.Type)),
				Name = reader.GetString(nameof(Component.Name)),
				Configuration = JsonSerializer.Deserialize<string>(reader.GetString(nameof(Component.Configuration))),
				ProductName = reader.GetString(nameof(Component.ProductName)),
				KitId = reader.GetGuid(nameof(Component.KitId)),
				KitName = reader.GetString(nameof(Component.KitName)),
				ConnectionsLimit = reader.GetInt32(nameof(Component.ConnectionsLimit)),
				KeyId = reader.GetGuid(nameof(Component.KeyId)),
				Guid = reader.GetGuid(nameof(Component.Guid)),
				Number = reader.GetInt64(nameof(Component.Number)),
				LicenseData = JsonSerializer.Deserialize<KeyLicenseData>(reader.GetString(nameof(Component.LicenseData))),
				LicenseDataText = reader.GetString(nameof(Component.LicenseDataText))
			};
		}

		#endregion

		#region key history

		/// <summary>
		/// KeyState is kept as text rather than cast to KeyStatus.
		/// </summary>
		public static KeyHistory ReadKeyHistory(this IDataReader reader)
		{
			return new KeyHistory()
			{
				AddedDateTime = reader.GetDateTime(nameof(KeyHistory.AddedDateTime)),
				Id = reader.GetInt64(nameof(KeyHistory.Id)),
				KeyId = reader.GetGuid(nameof(KeyHistory.KeyId)),
				KitId = reader.GetGuid(nameof(KeyHistory.KitId)),
				KeyName = reader.GetString(nameof(KeyHistory.KeyName)),
				KeyState = reader.GetString(nameof(KeyHistory.KeyState)),
				Description = reader.GetString(nameof(KeyHistory.Description)),
				UserName = reader.GetString(nameof(KeyHistory.UserName))
			};
		}

		#endregion

		#region process fund

		/// <summary>
		/// Type is a 16-bit integer cast unchecked to ProcessType. Data is returned undecoded for
		/// the caller to interpret.
		/// </summary>
		public static ProcessFund ReadProcessFund(this IDataReader reader)
		{
			return new ProcessFund()
			{
				AddedDateTime = reader.GetDateTime(nameof(ProcessFund.AddedDateTime)),
				Id = reader.GetInt64(nameof(ProcessFund.Id)),
				Type = (ProcessType)reader.GetInt16(nameof(ProcessFund.Type)),
				Data = reader.GetString(nameof(ProcessFund.Data))
			};
		}

		#endregion

		#region users

		/// <summary>
		/// Status stays a raw short instead of an enum. Roles is a JSON string literal decoded to
		/// plain text. EmailIsValid is read as a decimal and converted, so 0 gives false and any
		/// other value, such as 1, gives true.
		/// </summary>
		public static User ReadUser(this IDataReader reader)
		{
			return new User
			{
				Id = reader.GetInt32(nameof(User.Id)),
				Name = reader.GetString(nameof(User.Name)),
				Email = reader.GetString(nameof(User.Email)),
				DSSThumbprint = reader.GetString(nameof(User.DSSThumbprint)),
				Status = reader.GetInt16(nameof(User.Status)),
				CreatedDate = reader.GetDateTime(nameof(User.CreatedDate)),
				UpdatedDate = reader.GetDateTime(nameof(User.UpdatedDate)),
				Roles = JsonSerializer.Deserialize<string>(reader.GetString(nameof(User.Roles))),
				EmailIsValid = Convert.ToBoolean(reader.GetDecimal(nameof(User.EmailIsValid)))
		};
		}
		#endregion

		#region config

		/// <summary>
		/// Parses the Data column as XML into the settings Configuration type first, then reads the
		/// id and timestamps and wraps them together.
		/// </summary>
		public static Configuration ReadYamlConfig(this IDataReader reader)
		{
			string data = reader.GetString(nameof(Configuration.Data));
			using StringReader xmlReader = new StringReader(data);
			// The serializer targets the settings Configuration type, which shares its simple name
			// with the data model returned below; the full names keep the two apart.
			XmlSerializer serializer = new XmlSerializer(typeof(Welletec.Common.Web.Server.Settings.Configuration));
			// Malformed XML makes Deserialize throw InvalidOperationException. A null result is
			// replaced by a default settings object, so Data is never null.
			var configuration = (Welletec.Common.Web.Server.Settings.Configuration)serializer.Deserialize(xmlReader) ??
				new Welletec.Common.Web.Server.Settings.Configuration();

			return new Configuration()
			{
				CreationDateTime = reader.GetDateTime(nameof(Configuration.CreationDateTime)),
				ModificationDateTime = reader.GetDateTime(nameof(Configuration.ModificationDateTime)),
				Id = reader.GetInt64(nameof(Configuration.Id)),
				Data = configuration
			};
		}

		#endregion
	}
}

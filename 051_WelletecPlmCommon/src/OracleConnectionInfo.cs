using System.Runtime.Serialization;

namespace Welletec.Plm.Common
{
	[DataContract]
	public class OracleConnectionInfo : DbConnectionInfo
	{
		[IgnoreDataMember]
		public override DbServerType DbType => DbServerType.Oracle;
		[DataMember]
		public string TNSName { get; set; }
		[DataMember]
		public string SchemaName { get; set; }
		[DataMember]
		public string RoleName { get; set; }

		[IgnoreDataMember]
		public override string ServerName => TNSName;

		/// <summary>
		/// Equality compares database, TNS alias, schema and role; the type check makes null and
		/// other connection kinds unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is OracleConnectionInfo info))
			{
				return false;
			}

			return this.DatabaseName == info.DatabaseName
				&& this.TNSName == info.TNSName
				&& this.SchemaName == info.SchemaName
				&& this.RoleName == info.RoleName;
		}

		/// <summary>
		/// Hashes the same four values Equals compares, so equal instances hash alike. A null
		/// value among them hashes as zero.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCodeCombiner.Combine(
				this.DatabaseName?.GetHashCode() ?? 0,
				this.TNSName?.GetHashCode() ?? 0,
				this.SchemaName?.GetHashCode() ?? 0,
				this.RoleName?.GetHashCode() ?? 0);
		}
	}
}

using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
	/// <summary>
	/// Rights on the metadata (definitions); WriteAccess changes are published.
	/// </summary>
	public interface IMetadataSecurity : IPublisher
	{
		bool WriteAccess { get; }
	}

	/// <summary>
	/// Something departments can be placed under: the security manager (root) or a department.
	/// </summary>
	public interface IDepartmentOwner
	{
	}
}

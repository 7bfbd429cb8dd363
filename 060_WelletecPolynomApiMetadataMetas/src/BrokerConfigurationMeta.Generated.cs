/*
 * Builds member metadata with five plain attributes, Host, Login, Password, Port and QueueName,
 * all registered as MemberTypes.Attribute, with no roles, collections or operations.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BrokerConfigurationMeta : ApiObjectMeta
	{
		public BrokerConfigurationMeta(ObjectType objectType)
			: base(objectType)
		{
			Host = RegisterAttributeMeta("Host", MemberTypes.Attribute);
			Login = RegisterAttributeMeta("Login", MemberTypes.Attribute);
			Password = RegisterAttributeMeta("Password", MemberTypes.Attribute);
			Port = RegisterAttributeMeta("Port", MemberTypes.Attribute);
			QueueName = RegisterAttributeMeta("QueueName", MemberTypes.Attribute);
		}

		public AttributeMeta Host { get; }
		public AttributeMeta Login { get; }
		public AttributeMeta Password { get; }
		public AttributeMeta Port { get; }
		public AttributeMeta QueueName { get; }
	}
}

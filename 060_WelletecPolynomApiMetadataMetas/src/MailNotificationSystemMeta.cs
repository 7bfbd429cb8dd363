/*
 * Sets up the metadata for a mail notification system: the object type goes to ApiObjectMeta, then
 * nine attributes are registered by name with MemberTypes.Attribute, plus one operation. Each
 * returned meta object is kept in a get-only property. Such properties can be assigned only during
 * construction, so the member set is fixed once the constructor returns.
 */
using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.MailNotificationSystem"/>.
	/// </summary>
	public class MailNotificationSystemMeta : ApiObjectMeta
	{
		public MailNotificationSystemMeta(ObjectType objectType)
			: base(objectType)
		{
			// Each string literal repeats its property's name. Renaming one without the other
			// makes the registered name and the property name differ.
			this.Host = this.RegisterAttributeMeta("Host", MemberTypes.Attribute);
			this.Port = this.RegisterAttributeMeta("Port", MemberTypes.Attribute);
			this.AuthenticationMechanism = this.RegisterAttributeMeta("AuthenticationMechanism", MemberTypes.Attribute);
			this.Login = this.RegisterAttributeMeta("Login", MemberTypes.Attribute);
			this.Password = this.RegisterAttributeMeta("Password", MemberTypes.Attribute);
			this.SecureSocketOptions = this.RegisterAttributeMeta("SecureSocketOptions", MemberTypes.Attribute);
			this.From = this.RegisterAttributeMeta("From", MemberTypes.Attribute);
			this.BodyEncoding = this.RegisterAttributeMeta("BodyEncoding", MemberTypes.Attribute);
			this.SslProtocols = this.RegisterAttributeMeta("SslProtocols", MemberTypes.Attribute);

			// TestConnection is the only operation here and is registered with
			// OperationOptions.Unsafe rather than None.
			this.TestConnection = this.RegisterOperationMeta("TestConnection", OperationOptions.Unsafe);
		}

		public AttributeMeta Host { get; }
		public AttributeMeta Port { get; }
		public AttributeMeta AuthenticationMechanism { get; }
		public AttributeMeta Login { get; }
		public AttributeMeta Password { get; }
		public AttributeMeta SecureSocketOptions { get; }
		public AttributeMeta From { get; }
		public AttributeMeta BodyEncoding { get; }
		public AttributeMeta SslProtocols { get; }

		public OperationMeta TestConnection { get; }
	}
}

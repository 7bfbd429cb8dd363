/*
 * Sets up the notification system metadata by passing the object type to ApiObjectMeta and
 * registering two plain attributes, MailNotificationSystem and NotificationTypes, with
 * MemberTypes.Attribute. It registers no interfaces or operations.
 */
using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="NotificationSystem"/>.
	/// </summary>
	public class NotificationSystemMeta : ApiObjectMeta
	{
		public NotificationSystemMeta(ObjectType objectType)
			: base(objectType)
		{
			this.MailNotificationSystem = this.RegisterAttributeMeta("MailNotificationSystem", MemberTypes.Attribute);
			this.NotificationTypes = this.RegisterAttributeMeta("NotificationTypes", MemberTypes.Attribute);
		}

		public AttributeMeta MailNotificationSystem { get; }
		public AttributeMeta NotificationTypes { get; }
	}
}

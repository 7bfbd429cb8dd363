/*
 * Describes a RabbitMQ broker configuration as metadata. It adds two attributes, one role and one
 * operation to what BrokerConfigurationMeta registers, and keeps each handle in a get-only
 * property.
 */
namespace Welletec.Polynom.Api.Metadata.Metas;

using Welletec.Polynom.Api.Metadata.Base;

/// <summary>
/// MetadataClass "RabbitMqConfiguration" - конфигурация для RabbitMq брокера.
/// </summary>
public class RabbitMqConfigurationMeta : BrokerConfigurationMeta
{
    
    /// <summary>
    /// Метаклассный конструктор.
    /// </summary>
    public RabbitMqConfigurationMeta(ObjectType objectType): base(objectType)
    {
        // Attributes and roles
        VirtualHost = RegisterAttributeMeta("VirtualHost", MemberTypes.Attribute);
        UseSsl = RegisterAttributeMeta("UseSsl", MemberTypes.Attribute);
        // SslConfiguration is registered as a role, while UseSsl just above is a plain attribute.
        SslConfiguration = RegisterAttributeMeta("SslConfiguration", MemberTypes.Role);
        
        // Operations
        CheckConnection = RegisterOperationMeta("CheckConnection", OperationOptions.Unsafe);
    }
    #region Attributes and roles
    public AttributeMeta VirtualHost { get; }
    public AttributeMeta UseSsl { get; }
    public AttributeMeta SslConfiguration { get; }
    #endregion
    
    #region Operations
    /// <summary>
    /// CheckConnection is the only operation added here, and it is flagged OperationOptions.Unsafe.
    /// </summary>
    public OperationMeta CheckConnection { get; }
    #endregion
}

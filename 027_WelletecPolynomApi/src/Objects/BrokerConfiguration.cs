/*
 * Abstract base for message-broker connection settings: host, login, password, port and queue
 * name. Each property reads through RequestData and writes through SendData against its own
 * backing field, and SetValue and GetValue map the same five metadata indexes onto those fields,
 * so adding a setting needs a field, a property and matching branches in both methods.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

internal abstract class BrokerConfiguration : ApiObject, IBrokerConfiguration
{
    protected BrokerConfiguration( ApiObjectMeta apiObjectMeta, int objectId ) : base( apiObjectMeta, objectId )
    {
    }

    /// <summary>
    /// Each backing field is shared by its property accessors, which pass it by ref, and by the
    /// SetValue and GetValue branches below.
    /// </summary>
    private string _host;
    public string Host
    {
        get => RequestData( Meta.BrokerConfiguration.Host, ref _host );
        set => SendData( Meta.BrokerConfiguration.Host, ref _host, value );
    }
    private string _login;
    public string Login
    {
        get => RequestData(Meta.BrokerConfiguration.Login, ref _login);
        set => SendData(Meta.BrokerConfiguration.Login, ref _login, value);
    }
    private string _password;
    public string Password
    {
        get => RequestData(Meta.BrokerConfiguration.Password, ref _password);
        set => SendData(Meta.BrokerConfiguration.Password, ref _password, value);
    }
    private int _port;
    public int Port
    {
        get => RequestData(Meta.BrokerConfiguration.Port, ref _port);
        set => SendData(Meta.BrokerConfiguration.Port, ref _port, value);
    }
    private string _queueName;
    public string QueueName
    {
        get => RequestData(Meta.BrokerConfiguration.QueueName, ref _queueName);
        set => SendData(Meta.BrokerConfiguration.QueueName, ref _queueName, value);
    }

    protected override bool SetValue( byte index, object value )
    {
        // Base-class indexes are resolved first; a matching index fills exactly one field, and
        // false means none of the five settings matched.
        if( base.SetValue( index, value ) ) 
            return true;
        if(Meta.BrokerConfiguration.Host.Match( index ))
        {
            _host = (string) value;
            return true;
        }
        if(Meta.BrokerConfiguration.Login.Match( index ))
        {
            _login = (string) value;
            return true;
        }
        if(Meta.BrokerConfiguration.Password.Match( index ))
        {
            _password = (string) value;
            return true;
        }
        if(Meta.BrokerConfiguration.Port.Match( index ))
        {
            // Unboxing to int throws if value is null or not a boxed int, unlike the string casts,
            // which accept null.
            _port = (int) value;
            return true;
        }
        if( Meta.BrokerConfiguration.QueueName.Match( index ) )
        {
            _queueName = (string)value;
            return true;
        }
        return false;
    }

    protected override bool GetValue( byte index, out object value )
    {
        // Mirrors SetValue: each of the same five indexes yields its backing field's current
        // value, and false leaves value as the base call set it.
        if(base.GetValue( index, out value ))
            return true;
        if(Meta.BrokerConfiguration.Host.Match( index ))
        {
            value = _host;
            return true;
        }
        if(Meta.BrokerConfiguration.Login.Match( index ))
        {
            value = _login;
            return true;
        }
        if(Meta.BrokerConfiguration.Password.Match( index ))
        {
            value = _password;
            return true;
        }
        if(Meta.BrokerConfiguration.Port.Match( index ))
        {
            value = _port;
            return true;
        }
        if(Meta.BrokerConfiguration.QueueName.Match( index ))
        {
            value = _queueName;
            return true;
        }
        return false;
    }
}

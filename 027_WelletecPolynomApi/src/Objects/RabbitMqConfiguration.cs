/*
 * Proxies a RabbitMQ broker configuration. VirtualHost and UseSsl are read through RequestData and
 * written through SendData against their metadata entries, while SslConfiguration is only read.
 * CheckConnection asks the proxy client to execute the connection check for this object and
 * returns its Boolean result. SetValue and GetValue extend the BrokerConfiguration versions, so
 * values moving by metadata index reach the matching backing fields.
 */
using System;

using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal sealed class RabbitMqConfiguration : BrokerConfiguration, IRabbitMqConfiguration
    {
        public RabbitMqConfiguration(ApiObjectMeta apiObjectMeta, Int32 objectId)
			:base(apiObjectMeta, objectId)
		{}

        private String _virtualHost;
        public String VirtualHost
        {
            get
            {
                return RequestData(Meta.RabbitMqConfiguration.VirtualHost, ref _virtualHost);
            }
            set
            {
                SendData(Meta.RabbitMqConfiguration.VirtualHost, ref _virtualHost, value);
            }
        }
        private Boolean _useSsl;
        public Boolean UseSsl
        {
            get
            {
                return RequestData(Meta.RabbitMqConfiguration.UseSsl, ref _useSsl);
            }
            set
            {
                SendData(Meta.RabbitMqConfiguration.UseSsl, ref _useSsl, value);
            }
        }
        private ISslConfiguration _sslConfiguration;
        public ISslConfiguration SslConfiguration
        {
            get
            {
                return RequestData(Meta.RabbitMqConfiguration.SslConfiguration, ref _sslConfiguration);
            }
        }

        /// <summary>
        /// The result is whatever the remote CheckConnection operation, invoked with this
        /// configuration, returns.
        /// </summary>
        public Boolean CheckConnection()
        {
            return ProxyClient.Execute<Boolean, IRabbitMqConfiguration>(this, Meta.RabbitMqConfiguration.CheckConnection);
        }

        /// <summary>
        /// Base fields are tried first, then unmatched indexes fall through to the three RabbitMQ
        /// fields. False means none of them matched, and a value of the wrong type at a matching
        /// index throws on the cast.
        /// </summary>
        protected override Boolean SetValue(Byte index, Object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.RabbitMqConfiguration.VirtualHost.Match(index))
            {
                this._virtualHost = (String)value;
                return true;
            }
            if (Meta.RabbitMqConfiguration.UseSsl.Match(index))
            {
                this._useSsl = (Boolean)value;
                return true;
            }
            if (Meta.RabbitMqConfiguration.SslConfiguration.Match(index))
            {
                this._sslConfiguration = (ISslConfiguration)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only VirtualHost and UseSsl are reported here, the two values that have setters. For any
        /// other index the base call has declined, value stays as the base left it and false is
        /// returned.
        /// </summary>
        protected override Boolean GetValue(Byte index, out Object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.RabbitMqConfiguration.VirtualHost.Match(index))
            {
                value = this._virtualHost;
                return true;
            }
            if (Meta.RabbitMqConfiguration.UseSsl.Match(index))
            {
                value = this._useSsl;
                return true;
            }

            return false;
        }
    }
}

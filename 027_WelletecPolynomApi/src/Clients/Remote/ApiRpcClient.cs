/*
 * Wraps an RpcClient to open a versioned session with a remote service and to pass package streams
 * through. Connect opens the link, writes a handshake carrying the service GUID and this library's
 * version, sends it and awaits the reply. It then demands that the server report the identical
 * version. After that, callers fill GetStream, call WritePackage and await ReadPackage for each
 * exchange.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Welletec.Polynom.Api.Resources;
using Welletec.Polynom.Common.VerInfo;
using Welletec.Polynom.Remote.Client;

namespace Welletec.Polynom.Api.Clients.Remote
{
    internal class ApiRpcClient : IDisposable
    {
        /// <summary>
        /// Filled on the first read of VersionString and then shared by all instances.
        /// </summary>
        private static string _versionString;
        private readonly RpcClient _rpcClient;

        /// <param name="rpcClient">Экземпляр класса RPC клиента</param>
        public ApiRpcClient(RpcClient rpcClient)
        {
            // Rejecting null here lets every later member use _rpcClient without checks.
            _rpcClient = rpcClient ?? throw new ArgumentNullException(nameof(rpcClient));
        }

        private static string VersionString => _versionString ?? (_versionString =
            typeof(IApiObject).Assembly.GetShortFileVersionInfo(2));

        public bool Connected => _rpcClient.Connected;

        public void Dispose()
        {
            _rpcClient?.Dispose();
        }

        public MemoryStream GetStream()
        {
            return _rpcClient.GetStream();
        }

        public async Task Connect(Guid serviceId)
        {
            _rpcClient.Connect();
            var serviceClass = serviceId.ToString("D");
            // The payload is the 36-character hyphenated GUID, a ';', then the local version text.
            var versionString = string.Join(";", serviceClass, VersionString);
            var ms = _rpcClient.GetStream();

            ms.WriteClientHeader(RemoteOperation.HandShake);
            using (var writer = new BinaryWriter(ms, Encoding.UTF8, true))
            {
                RemoteHelper.SafeWriteString(writer, versionString);
            }

            ms.WriteClientHeader(RemoteOperation.HandShake);
            // Nothing is sent until this call; only then can ReadPackage await the reply.
            WritePackage();
            string receivedVersionString;
            using (var reader = new BinaryReader(await ReadPackage(), Encoding.UTF8, true))
            {
                receivedVersionString = RemoteHelper.SafeReadString(reader);
            }

            // Takes the second ';'-separated field; a reply without ';' makes this index throw
            // IndexOutOfRangeException.
            var receivedVersion = receivedVersionString.Split(';')[1];
            // Ordinal comparison, so any difference in case or text fails the connection.
            if (!string.Equals(VersionString, receivedVersion, StringComparison.Ordinal))
            {
                throw new InvalidOperationException(string.Format(ErrorStrings.WrongVersion, VersionString,
                   receivedVersion));
            }
        }

        public void WritePackage()
        {
            _rpcClient.WritePackage();
        }

        /// <summary>
        /// Awaits the next package from the server and returns it as a stream.
        /// </summary>
        public async Task<MemoryStream> ReadPackage()
        {
            return await _rpcClient.ReadPackage();
        }
    }
}

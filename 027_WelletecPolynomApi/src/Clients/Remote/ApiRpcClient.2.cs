/*
 * Wraps an RpcClient to add a version handshake. Connect opens the link, sends the service id and
 * this library's short file version joined by a semicolon, then reads the reply and throws when
 * the service reports a different version. All other members pass straight through to the wrapped
 * client, which this class disposes.
 */
using Welletec.Polynom.Api.Resources;
using Welletec.Polynom.Common.VerInfo;
using Welletec.Polynom.Remote.Client;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace Welletec.Polynom.Api.Clients.Remote
{
    internal class ApiRpcClient : IDisposable
    {
        /// <summary>
        /// Filled lazily by VersionString and shared by every instance.
        /// </summary>
        private static string _versionString = null;
        readonly RpcClient _rpcClient;

        public ApiRpcClient(RpcClient rpcClient)
        {
            _rpcClient = rpcClient ?? throw new ArgumentNullException(nameof(rpcClient));  
        }

        private static string VersionString => _versionString ??= Assembly.GetAssembly(typeof(IApiObject)).GetShortFileVersionInfo(2);

        public bool Connected => _rpcClient.Connected;

        public void Dispose() => _rpcClient?.Dispose();

        public MemoryStream GetStream() => _rpcClient.GetStream();

        public async Task Connect(Guid serviceId)
        {
            _rpcClient.Connect();

            string guid = serviceId.ToString("D");

            // The guid uses the hyphenated "D" format, giving "guid;version".
            string outVersionString = string.Join(";", guid, VersionString);

            var initStream = _rpcClient.GetStream();

            initStream.WriteClientHeader(RemoteOperation.HandShake);

            using (var writer = new BinaryWriter(initStream, Encoding.UTF8, true))
            {
                writer.SafeWriteString(outVersionString);
            }

            initStream.WriteClientHeader(RemoteOperation.HandShake);
            WritePackage();

            string answer;
            using (var reader = new BinaryReader(await ReadPackage(), Encoding.UTF8, true))
            {
                answer = reader.SafeReadString();
            }

            // Takes the second semicolon-separated field of the reply and compares it ordinally,
            // so case or spacing differences count as a mismatch.
            string versionFromService = answer.Split(';')[1];
            if (!string.Equals(VersionString, versionFromService, StringComparison.Ordinal))
                throw new InvalidOperationException(string.Format(ErrorStrings.WrongVersion, VersionString, versionFromService));
        }

        public void WritePackage() => _rpcClient.WritePackage();

        public async Task<MemoryStream> ReadPackage() => await _rpcClient.ReadPackage();
    }
}

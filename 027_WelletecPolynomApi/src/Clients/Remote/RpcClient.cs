/*
 * Performs the handshake shared by the pipe and TCP clients. It sends the requested service id
 * with the client assembly version, then waits for the server's reply. The reply must carry the
 * same version, and the Guid it names is returned. Subclasses assign Stream before calling
 * base.Connect.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api.Clients.Remote.Tcp;
using Welletec.Polynom.Common.VerInfo;

namespace Welletec.Polynom.Api.Clients.Remote
{
	/// <summary>
	/// Апи сервера.
	/// </summary>
	internal abstract class RpcClient : RemoteClientBase
	{
        public static readonly TimeSpan ConnectionResponseTimeout = TimeSpan.FromSeconds(30);

		public abstract void Disconnect();

		public virtual Guid Connect(Guid serviceId)
		{
			// Format "D" writes the 32 hex digits with hyphens. The message then becomes
			// "guid;version".
			var serviceMagicWord = serviceId.ToString("D");
		    var clientVersionInfo = Assembly.GetAssembly(typeof(IApiObject)).GetShortFileVersionInfo();
            var connectionMessage = string.Join(";", serviceMagicWord, clientVersionInfo);

            using (var memoryStream = new MemoryStream())
		    {
		        using (var binaryWriter = new BinaryWriter(memoryStream, Encoding.UTF8, true))
		        {
                    // The request is one message-id byte followed by the string. The whole request
                    // is sent as one framed package.
                    binaryWriter.Write((byte)PipeMessageId.GetApiVersion);
                    binaryWriter.SafeWriteString(connectionMessage);
		        }
		        WritePackage(memoryStream.ToArray());
		    }


            // Runs the read on a worker thread so the wait can be bounded. The spin loop waits
            // until the task has actually started, so the 30-second limit counts from the start of
            // the read.
            var task = Task.Run(() => ReadPackage());

            while (task.Status == TaskStatus.WaitingForActivation || task.Status == TaskStatus.WaitingToRun)
            {
                Thread.Sleep(1);
            }

            // If no reply arrives within ConnectionResponseTimeout, a TimeoutException is thrown.
            if (!task.Wait(ConnectionResponseTimeout))
		    {
                throw new TimeoutException($"Не удалось выполнить чтение из потока за отведенный период времени {ConnectionResponseTimeout}.");
		    }
            string response;
            using (var memoryStream = new MemoryStream(task.Result))
		    {
		        using (var binaryReader = new BinaryReader(memoryStream, Encoding.UTF8))
		        {
		            response = binaryReader.SafeReadString();
		        }
		    }

		    // The reply has the form "guid;version". Part 1 is the server's version and part 0 is
		    // the Guid returned to the caller.
		    var receivedMessage = response.Split(';');
		    var serviceVersionInfo = receivedMessage[1];
		    // Versions must match exactly, compared ordinally; otherwise connecting fails with
		    // InvalidOperationException.
		    if (!string.Equals(clientVersionInfo, serviceVersionInfo, StringComparison.Ordinal))
		    {
		        throw new InvalidOperationException("Версия сборки " + clientVersionInfo + " приложения не соответствует версии сборки " + serviceVersionInfo + " серверной части.");
		    }
		    return new Guid(receivedMessage[0]);
		}
	}
}

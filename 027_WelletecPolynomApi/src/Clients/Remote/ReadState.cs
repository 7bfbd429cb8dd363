/*
 * Bundles one read: the stream being read, how many bytes are still wanted, any exception caught,
 * and an event that starts unsignaled.
 */
using System;
using System.IO;
using System.Threading;

namespace Welletec.Polynom.Api.Clients.Remote
{
    public class ReadState
    {
        public Stream ReadStream { get; }

        public Exception Exception { get; set; }

        public readonly ManualResetEventSlim Slim = new ManualResetEventSlim(false);

        public int BytesToRead;

        public ReadState(Stream readStream, int bytesToRead)
        {
            BytesToRead = bytesToRead;
            ReadStream = readStream;
        }
    }
}

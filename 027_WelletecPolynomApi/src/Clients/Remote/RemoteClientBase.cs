/*
 * Frames byte packages over whatever Stream a subclass assigns. Each package is a 4-byte length
 * followed by the payload, and a length of -1 stands for null. Reads pass through one shared
 * 8192-byte buffer. All reads and writes lock on that buffer, so a write waits while a read is
 * blocked.
 */
using System;
using System.IO;

namespace Welletec.Polynom.Api.Clients.Remote
{ 
    /// <summary>
    /// Класс, представляющий собой вырожденный вариант сервиса, позволяющий обмениваться исключительно сообщениями между клиентом и сервисом.
    /// </summary>
    public abstract class RemoteClientBase : IDisposable
    {
        /// <summary>
        /// Sets the size of the shared read buffer and the largest chunk requested from Stream in
        /// one call.
        /// </summary>
        private const int MaxBufferLength = 8192;
        protected static readonly TimeSpan InfiniteTimeout = TimeSpan.FromMilliseconds(-1);
        protected static readonly TimeSpan FiniteTimeout = TimeSpan.FromSeconds(1);
        protected Stream Stream;
        private readonly byte[] _buffer = new byte[MaxBufferLength];

        private int _position;
        private int _length;

        public abstract bool Connected { get; }

        public virtual void Dispose()
        {
            Stream?.Dispose();
        }

        /// <summary>
        /// Collects exactly bytesToRead bytes. Bytes still left in the buffer are used first, then
        /// Stream is read again while the connection reports Connected. It returns null if the
        /// stream ends (Read returns 0) or the connection drops before enough bytes arrive. For
        /// example, asking for 10000 bytes reads 8192 bytes and then 1808.
        /// </summary>
        private byte[] InnerReadBytes(int bytesToRead)
        {
            using (var bytes = new MemoryStream(Math.Min(bytesToRead, MaxBufferLength)))
            {
                var count = 0;
                while (Connected)
                {                
                    var needToRead = bytesToRead - count;
                    if (_length > 0)
                    {
                        var maxBytesToRead = Math.Min(_length, needToRead);
                        bytes.Write(_buffer, _position, maxBytesToRead);
                        _position += maxBytesToRead;
                        _length -= maxBytesToRead;
                        count += maxBytesToRead;
                        // Rewinds the buffer once it is empty or fully consumed, so the next Read
                        // fills it from offset 0.
                        if (_length == 0 || _position == MaxBufferLength)
                        {
                            _position = 0;
                        }
                    }
                    if (count == bytesToRead)
                    {
                        return bytes.ToArray();
                    }
                    // A single Read never asks for more than the bytes still needed, nor for more
                    // than fits after _position.
                    var stepToRead = Math.Min(MaxBufferLength - _position, bytesToRead - count);
                    var read = Stream.Read(_buffer, _position, stepToRead);
                    if (read <= 0)
                    {
                        break;
                    }
                    _length += read;
                }
                return count != bytesToRead ? null : bytes.ToArray();
            }
        }

        private byte[] ReadBytes(int bytesToRead)
        {
            // The lock is re-entrant, so ReadPackage can hold it across its two ReadBytes calls
            // and keep the header and the body together.
            lock (_buffer)
            {
                return InnerReadBytes(bytesToRead);
            }
        }

        private void WriteBytes(byte[] bytes)
        {
            lock (_buffer)
            {
                Stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Prefixes the payload with its length, using BitConverter's machine byte order. A 3-byte
        /// payload goes out as 7 bytes, and null is sent as the 4 bytes of -1.
        /// </summary>
        public virtual void WritePackage(byte[] bytes)
        {
            if (bytes == null)
            {
                WriteBytes(BitConverter.GetBytes(-1));
                return;
            }
            using (var memoryStream = new MemoryStream(4 + bytes.Length))
            {
                memoryStream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
                memoryStream.Write(bytes, 0, bytes.Length);
                WriteBytes(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Reads the 4-byte length, then exactly that many bytes. A length of -1, or a header cut
        /// short by a closed stream, gives null. Any length below -1 throws InvalidDataException.
        /// </summary>
        public byte[] ReadPackage()
        {
            lock (_buffer)
            {
                var countBytes = ReadBytes(4);
                var count = countBytes != null && countBytes.Length == 4 ? BitConverter.ToInt32(countBytes, 0) : -1;
                if (count < -1)
                {
                    throw new InvalidDataException($"Некорректная длина пакета: {count}.");
                }
                return count == -1 ? null : ReadBytes(count);
            }
        }
    }
}

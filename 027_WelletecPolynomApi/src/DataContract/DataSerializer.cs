/*
 * Wraps ApiDataSerializer and keeps running totals of bytes sent and received. Serialize adds to
 * the sent total and Deserialize adds to the received total. Each update swaps in a new immutable
 * statistic under one lock, so concurrent calls do not lose counts. The totals can be logged per
 * session.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Api.DataContract
{
    /// <summary>
    /// Holds immutable byte totals. When Count is 0 the averages return the totals unchanged, so
    /// there is no division by zero.
    /// </summary>
    public struct ApiSerializationStatistic
    {
        public readonly UInt64 BytesRecieved;
        public readonly UInt64 BytesSend;
        public readonly UInt64 Count;

        public ApiSerializationStatistic(ulong bytesRecieved, ulong bytesSend)
        {
            BytesRecieved = bytesRecieved;
            BytesSend = bytesSend;
            Count = 0;
        }

        public ApiSerializationStatistic(UInt64 bytesRecieved, UInt64 bytesSend, UInt64 count)
        {
            BytesRecieved = bytesRecieved;
            BytesSend = bytesSend;
            Count = count;
        }

        public double AvgBytesRecieved
        {
            get { return Count <= 0 ? BytesRecieved : (double)BytesRecieved / Count; }
        }

        public double AvgBytesSend
        {
            get { return Count <= 0 ? BytesSend : (double)BytesSend / Count; }
        }
    }

    public class DataSerializer
    {
        private readonly object _serializationLocker = new object();
        private readonly Dictionary<UInt16, ApiSerializationStatistic> _operationStatistics = new Dictionary<UInt16, ApiSerializationStatistic>();

        public Guid SessionId { get; set; }

        public ApiSerializationStatistic Statistic { get; private set; }

        public byte[] Serialize(object data)
        {
            // A null result is passed back and is not counted.
            var bytes = ApiDataSerializer.Serialize(data);
            if (bytes == null)
            {
                return null;
            }
            lock (_serializationLocker)
            {
                Statistic = new ApiSerializationStatistic(Statistic.BytesRecieved, Statistic.BytesSend + (UInt64)bytes.Length);
            }
            return bytes;
        }

        public object Deserialize(byte[] bytes)
        {
            if (bytes == null)
            {
                return null;
            }
            lock (_serializationLocker)
            {
                // Bytes are counted before decoding, so a payload that decodes to a fault still
                // counts as received.
                Statistic = new ApiSerializationStatistic(Statistic.BytesRecieved + (UInt64)bytes.Length, Statistic.BytesSend);
            }
            var data = ApiDataSerializer.Deserialize(bytes);
            // A FaultException sent by the other side is thrown here instead of being returned as
            // data.
            var fault = data as FaultException;
            if (fault != null)
            {
                throw fault;
            }
            return data;
        }

        /// <summary>
        /// Delegates to Serialize, so the operation's bytes go into the same totals.
        /// </summary>
        public byte[] SerializeOperationData(ApiObjectData operationData, OperationMeta operationMeta)
        {
            return Serialize(operationData);
        }

        public object DeserializeOperationData(byte[] bytes, OperationMeta operationMeta)
        {
            return Deserialize(bytes);
        }

        public void LogSerializationStatistic(Logger logger, string prefix)
        {
            ApiSerializationStatistic statistic;
            // Copies the statistic under the lock so the sent and received values come from the
            // same moment.
            lock (_serializationLocker)
            {
                statistic = Statistic;
            }
            if (SessionId != Guid.Empty)
            {
                // Logs only once a session id is set. "#,##0" groups thousands, so 1234567 becomes
                // 1,234,567 in a culture that uses comma separators.
                logger.Info(string.Format("[{0}] [{1}]: {2:#,##0} byte(s) send, {3:#,##0} byte(s) recieved.", prefix, SessionId, statistic.BytesSend, statistic.BytesRecieved));
            }
        }
    }
}

/*
 * Holds one SHORT_INFO object, starting with LastState 100, LastTaskId -1 and IsBusy false, and
 * guards access to it with a non-recursive reader-writer lock. Writes go through reflection by
 * property name.
 */
using System;
using System.Reflection;
using System.Threading;

namespace Welletec.GARVANEX.DCTX
{
    public class ShortInfoWrapper
    {
        private Grpc.SHORT_INFO _shortInfo = new()
        {
            LastState = 100,
            LastTaskId = -1,
            IsBusy = false,
        };

        private ReaderWriterLockSlim _lock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

        public Grpc.SHORT_INFO GetShortInfo()
        {
            try
            {
                _lock.EnterReadLock();
                return _shortInfo;
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// The name lookup and writability check run before the lock is taken, and an unknown or
        /// read-only name throws ArgumentException. Convert.ChangeType adapts the value, turning
        /// the string "3" into 3 for an int property, for example; a failed conversion throws after
        /// finally releases the lock.
        /// </summary>
        public void SetPropertyByName(string propertyName, object value)
        {
            var property = _shortInfo.GetType().GetProperty(propertyName);
            if (property == null)
                throw new ArgumentException($"Property '{propertyName}' not found");

            if (property.CanWrite==false)
                throw new ArgumentException($"Property '{propertyName}' is read-only");

            try
            {
                _lock.EnterWriteLock();
                var convertedValue = Convert.ChangeType(value, property.PropertyType);
                property.SetValue(_shortInfo, convertedValue);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }
    }
}

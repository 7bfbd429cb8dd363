/*
 * Flattens a DefaultRightCollection, nested as class key, then object key, then Right, into one
 * row per object for a BulkCopyReader. Each row holds the class, the object and the Right's Value
 * in CurrentRecord positions 0 to 2. Each Read moves the object cursor forward, and loads the next
 * class when the current one runs out. The reader closes itself once every class has been read.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Tools.Log;

using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

#endregion

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers.DataReaders
{
    internal class DefaultRightDataReader : BulkCopyReader
    {
        private int _indexByClass = -1;
        private int _indexByObject = -1;
        private List<KeyValuePair<short, Dictionary<int, Right>>> _dataByClass;
        private List<KeyValuePair<int, Right>> _dataByObject;
        /// <summary>
        /// Starts false, so the first Read finds _dataByObject null and pulls class 0 in from below
        /// rather than loading it up front.
        /// </summary>
        private bool _needNextByClass;

        public DefaultRightDataReader(ITable table)
            : base(table)
        {
        }

        /// <summary>
        /// Number of rows the data yields: objects summed over all classes, or 0 when no data is
        /// set.
        /// </summary>
        public override int Count
        {
            get
            {
                if (_dataByClass == null)
                {
                    return 0;
                }

                int count = 0;
                foreach (var dataByClassKeyValuePair in _dataByClass)
                {
                    count += dataByClassKeyValuePair.Value.Count;
                    
                }

                return count;
            }
        }

        public override void SetData(object data)
        {
            var dataCollection = (DefaultRightCollection)data;
            // Only the class level is copied to a list here; each class's objects are copied when
            // that class is reached.
            _dataByClass = dataCollection.ToList();
            IsClosed = false;
        }

        private bool NextDataByClass()
        {
            if (!_needNextByClass)
            {
                return true;
            }

            _indexByClass++;
            if (_dataByClass != null && _indexByClass < _dataByClass.Count)
            {
                var item = _dataByClass[_indexByClass];
                CurrentRecord[0] = item.Key;
                _dataByObject = item.Value.ToList();
                _indexByObject = -1;
                _needNextByClass = false;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Example: class 1 holding objects 10 and 11 yields rows (1, 10, …) and (1, 11, …). Next,
        /// index 2 is past the end, so class 2 is loaded, the index is reset to -1, and the loop
        /// retries at 0. A class with no objects is passed over this way.
        /// </summary>
        private bool NextDataByObject()
        {
            do
            {
                _indexByObject++;
                if (_dataByObject != null && _indexByObject < _dataByObject.Count)
                {
                    var item = _dataByObject[_indexByObject];
                    CurrentRecord[1] = item.Key;
                    CurrentRecord[2] = item.Value.Value;
                    return true;
                }

                _needNextByClass = true;
            }
            while (NextDataByClass());

            return false;
        }

        public override bool Read()
        {
            try
            {
                // NextDataByClass returns true without moving while its flag is clear; the
                // advancing happens in NextDataByObject.
                if (NextDataByClass() && NextDataByObject())
                {
                    return true;
                }
            }
            catch (Exception exc)
            {
                Logger.Current.Error(exc);
                // throw; rethrows the same exception after logging, keeping its stack trace.
                throw;
            }

            // Running out resets all state and drops the data, so reading again needs a new
            // SetData.
            Close();
            return false;
        }

        public override void Close()
        {
            IsClosed = true;
            _dataByClass = null;
            _dataByObject = null;
            _indexByClass = -1;
            _indexByObject = -1;
            _needNextByClass = false;
        }

        /// <summary>
        /// Only drops the list references; IsClosed and the cursors are left unchanged.
        /// </summary>
        public override void Dispose()
        {
            _dataByClass = null;
            _dataByObject = null;
        }
    }
}

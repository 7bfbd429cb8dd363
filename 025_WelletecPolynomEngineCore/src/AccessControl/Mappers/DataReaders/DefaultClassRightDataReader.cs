/*
 * Streams a DefaultClassRightCollection into a bulk copy as one row per entry, with the class key
 * in column 0 and the right's value in column 1. SetData takes a list snapshot of the collection.
 * Each Read advances a single index, and the first Read past the end closes the reader, which
 * clears the list and resets the index.
 */
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers.DataReaders
{
    internal class DefaultClassRightDataReader : BulkCopyReader
    {
        public DefaultClassRightDataReader(ITable table) : base(table) { }

        private List<KeyValuePair<int, Right>> _dataByClass;

        private int _indexByObject = -1;

        public override int Count => _dataByClass?.Count ?? 0;

        public override void SetData(object data)
        {
            var sourceData = (DefaultClassRightCollection)data;
            _dataByClass = sourceData.ToList();
            IsClosed = false;
        }

        private bool NextDataByClass()
        {
            // The index starts at -1, so the first call reads entry 0.
            _indexByObject++;

            if (_dataByClass != null && _indexByObject < _dataByClass.Count)
            {
                var current = _dataByClass[_indexByObject];

                CurrentRecord[0] = current.Key;
                CurrentRecord[1] = current.Value.Value;
            }
            else
            {
                return false;
            }

            return true;
        }

        public override bool Read()
        {
            try
            {
                if (NextDataByClass())
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error(e);
                throw;
            }

            // Reached only when the list is exhausted or null. Close puts the index back to -1, so
            // reading can start from the first entry after a later SetData.
            Close();
            return false;
        }

        public override void Close()
        {
            IsClosed = true;
            _dataByClass = null;
            _indexByObject = -1;
        }

        public override void Dispose()
        {
            _dataByClass = null;
        }
    }
}

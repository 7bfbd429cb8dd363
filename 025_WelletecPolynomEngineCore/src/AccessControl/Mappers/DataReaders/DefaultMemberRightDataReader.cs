/*
 * Flattens a DefaultMemberRightCollection, nested as class key, then object key, then member name,
 * then Right, into one row per member for a BulkCopyReader. Each row fills CurrentRecord positions
 * 0 to 3 with the class, the object, the member and the Right's Value. Each Read moves the member
 * cursor forward. When a level runs out, it asks the level above to move on, which loads the next
 * list below and resets that list's cursor. Empty inner dictionaries yield no rows, and the reader
 * closes itself once every class has been read.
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
    internal class DefaultMemberRightDataReader : BulkCopyReader
    {
        /// <summary>
        /// Cursors start at -1 so the first increment selects element 0; Close returns them to -1.
        /// </summary>
        private int _indexByClass = -1;
        private int _indexByMember = -1;
        private int _indexByObject = -1;
        private List<KeyValuePair<short, Dictionary<int, Dictionary<string, Right>>>> _dataByClass;
        private List<KeyValuePair<string, Right>> _dataByMember;
        private List<KeyValuePair<int, Dictionary<string, Right>>> _dataByObject;
        /// <summary>
        /// Both flags start false, so the first Read loads nothing from the top down. Instead the
        /// member level finds _dataByMember null, and the request climbs upward until class 0 and
        /// its first object are loaded.
        /// </summary>
        private bool _needNextByClass;
        private bool _needNextByObject;

        public DefaultMemberRightDataReader(ITable table)
            : base(table)
        {
        }

        /// <summary>
        /// Sums member entries over all classes and objects. For example, two objects holding 2 and
        /// 1 members give 3. Returns 0 when no data is set, including after Close.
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
                    foreach (var dataByObjectKeyValuePair in dataByClassKeyValuePair.Value)
                    {
                        count += dataByObjectKeyValuePair.Value.Count;
                    }
                }

                return count;
            }
        }

        public override void SetData(object data)
        {
            var dataCollection = (DefaultMemberRightCollection)data;
            // Only the class level is copied to a list here; deeper levels are copied as the
            // cursor reaches them.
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
        /// Returns true at once while the current object still has members. Otherwise it takes the
        /// next object; if the object list is used up or not yet loaded, it loads the next class
        /// and retries.
        /// </summary>
        private bool NextDataByObject()
        {
            do
            {
                if (!_needNextByObject)
                {
                    return true;
                }

                _indexByObject++;
                if (_dataByObject != null && _indexByObject < _dataByObject.Count)
                {
                    var item = _dataByObject[_indexByObject];
                    CurrentRecord[1] = item.Key;
                    _dataByMember = item.Value.ToList();
                    _indexByMember = -1;
                    _needNextByObject = false;
                    return true;
                }

                _needNextByClass = true;
            }
            while (NextDataByClass());

            return false;
        }

        /// <summary>
        /// Takes the next member as the row. When none is left, the loop fetches the next object
        /// and class and retries; NextDataByObject resets the index to -1, so the retry starts at
        /// member 0. Returns false only after every class is used up.
        /// </summary>
        private bool NextDataByMember()
        {
            do
            {
                _indexByMember++;
                if (_dataByMember != null && _indexByMember < _dataByMember.Count)
                {
                    var item = _dataByMember[_indexByMember];
                    CurrentRecord[2] = item.Key;
                    CurrentRecord[3] = item.Value.Value;
                    return true;
                }

                _needNextByObject = true;
            }
            while (NextDataByObject());

            return false;
        }

        public override bool Read()
        {
            try
            {
                // The class and object calls return true without moving while their flags are
                // clear; all advancing runs from NextDataByMember.
                if (NextDataByClass() && NextDataByObject() && NextDataByMember())
                {
                    return true;
                }
            }
            catch (Exception exc)
            {
                Logger.Current.Error(exc);
                throw;
            }

            // Running out closes the reader and drops its data, so reading again needs a new
            // SetData.
            Close();
            return false;
        }

        public override void Close()
        {
            IsClosed = true;
            _dataByClass = null;
            _dataByObject = null;
            _dataByMember = null;
            _indexByClass = -1;
            _indexByObject = -1;
            _indexByMember = -1;
            _needNextByClass = false;
            _needNextByObject = false;
        }

        /// <summary>
        /// Unlike Close, this leaves IsClosed, the cursors and the flags as they are.
        /// </summary>
        public override void Dispose()
        {
            _dataByClass = null;
            _dataByObject = null;
            _dataByMember = null;
        }
    }
}

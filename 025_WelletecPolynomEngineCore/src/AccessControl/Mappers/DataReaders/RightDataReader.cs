/*
 * Flattens a RightCollection, nested as subject, then class key, then object key, then Right, into
 * one row per object for a BulkCopyReader. A row holds the subject's ObjectId and TypeId, the
 * class, the object and the Right's Value in CurrentRecord positions 0 to 4. Each Read moves the
 * object cursor forward. When a class runs out, the next class is loaded, and when a subject runs
 * out, the next subject is loaded. Each load copies the next list down and resets the cursor below
 * it. The reader closes itself after the last subject.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Tools.Log;

using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

#endregion

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers.DataReaders
{
    internal class RightDataReader : BulkCopyReader
    {
        private int _indexByClass = -1;
        private int _indexByObject = -1;
        private int _indexBySubject = -1;
        private List<KeyValuePair<short, Dictionary<int, Right>>> _dataByClass;
        private List<KeyValuePair<int, Right>> _dataByObject;
        private List<KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Right>>>> _dataBySubject;
        private bool _needNextByClass;
        /// <summary>
        /// Both flags start false, so the first Read finds _dataByObject null and pulls subject 0
        /// and its first class in from below.
        /// </summary>
        private bool _needNextBySubject;

        public RightDataReader(ITable table)
            : base(table)
        {
        }

        /// <summary>
        /// Objects summed over every subject and class, or 0 when no data is set.
        /// </summary>
        public override int Count
        {
            get
            {
                if (_dataBySubject == null)
                {
                    return 0;
                }

                int count = 0;
                foreach (var dataBySubjectKeyValuePair in _dataBySubject)
                {
                    foreach (var dataByClassKeyValuePair in dataBySubjectKeyValuePair.Value)
                    {
                        count += dataByClassKeyValuePair.Value.Count;
                    }
                }

                return count;
            }
        }

        public override void SetData(object data)
        {
            var dataCollection = (RightCollection)data;
            // Only the subject level becomes a list here; classes and objects are copied when
            // reached.
            _dataBySubject = dataCollection.ToList();
            IsClosed = false;
        }

        /// <summary>
        /// SetData must have run first, since _dataBySubject is dereferenced without a null check.
        /// Loading a subject writes both subject columns, which then serve all its rows.
        /// </summary>
        private bool NextDataBySubject()
        {
            if (!_needNextBySubject)
            {
                return true;
            }

            _indexBySubject++;
            if (_indexBySubject < _dataBySubject.Count)
            {
                var item = _dataBySubject[_indexBySubject];
                CurrentRecord[0] = item.Key.ObjectId;
                CurrentRecord[1] = item.Key.TypeId;

                _dataByClass = item.Value.ToList();
                _indexByClass = -1;
                _indexByObject = -1;
                _needNextBySubject = false;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true while the current class has objects left. Otherwise it takes the next
        /// class; past the last one it loads the next subject and retries from that subject's class
        /// 0.
        /// </summary>
        private bool NextDataByClass()
        {
            do
            {
                if (!_needNextByClass)
                {
                    return true;
                }

                _indexByClass++;
                if (_dataByClass != null && _indexByClass < _dataByClass.Count)
                {
                    var item = _dataByClass[_indexByClass];
                    CurrentRecord[2] = item.Key;
                    _dataByObject = item.Value.ToList();
                    _indexByObject = -1;
                    _needNextByClass = false;
                    return true;
                }

                _needNextBySubject = true;
            }
            while (NextDataBySubject());

            return false;
        }

        /// <summary>
        /// Example: subject (5, 2), class 1, objects 10 and 11 yield rows (5, 2, 1, 10, …) and (5,
        /// 2, 1, 11, …), giving Count 2. Index 2 then sends the request up a level, and empty
        /// classes or subjects yield no rows.
        /// </summary>
        private bool NextDataByObject()
        {
            do
            {
                _indexByObject++;
                if (_dataByObject != null && _indexByObject < _dataByObject.Count)
                {
                    var item = _dataByObject[_indexByObject];
                    CurrentRecord[3] = item.Key;
                    CurrentRecord[4] = item.Value.Value;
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
                // While their flags are clear, the subject and class calls return true without
                // moving, and NextDataByObject drives the advance.
                if (NextDataBySubject() && NextDataByClass() && NextDataByObject())
                {
                    return true;
                }
            }
            catch (Exception exc)
            {
                Logger.Current.Error(exc);
                throw;
            }

            // Running out resets the reader and drops its data, so reading again needs a new
            // SetData.
            Close();
            return false;
        }

        public override void Close()
        {
            IsClosed = true;
            _dataBySubject = null;
            _dataByClass = null;
            _dataByObject = null;
            _indexBySubject = -1;
            _indexByClass = -1;
            _indexByObject = -1;
            _needNextBySubject = false;
            _needNextByClass = false;
        }

        /// <summary>
        /// Clears the lists only; IsClosed and the cursors are not reset.
        /// </summary>
        public override void Dispose()
        {
            _dataBySubject = null;
            _dataByClass = null;
            _dataByObject = null;
        }
    }
}

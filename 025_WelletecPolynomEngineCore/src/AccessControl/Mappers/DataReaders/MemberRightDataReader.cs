/*
 * Flattens a MemberRightCollection, nested four levels as subject, then class, then object, then
 * member, into one row per member for a BulkCopyReader. A row holds the subject's ObjectId and
 * TypeId, the class, the object, the member and the Right's Value in CurrentRecord positions 0 to
 * 5. Each Read moves the member cursor forward. When a level runs out, it asks the level above for
 * the next entry, which copies the next list below and resets that list's cursor. Empty
 * dictionaries at any level yield no rows, and the reader closes itself once every subject has
 * been read.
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
    internal class MemberRightDataReader : BulkCopyReader
    {
        private int _indexByClass = -1;
        private int _indexByMember = -1;
        private int _indexByObject = -1;
        private int _indexBySubject = -1;
        private List<KeyValuePair<short, Dictionary<int, Dictionary<string, Right>>>> _dataByClass;
        private List<KeyValuePair<string, Right>> _dataByMember;
        private List<KeyValuePair<int, Dictionary<string, Right>>> _dataByObject;
        private List<KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Dictionary<string, Right>>>>> _dataBySubject;
        private bool _needNextByClass;
        private bool _needNextByObject;
        /// <summary>
        /// All three flags start false, so the first Read loads nothing top-down. Instead the
        /// member level finds no list, and the request climbs through object and class to subject
        /// 0, then loads downward again.
        /// </summary>
        private bool _needNextBySubject;

        public MemberRightDataReader(ITable table)
            : base(table)
        {
        }

        /// <summary>
        /// Counts member entries across every subject, class and object; returns 0 when no data is
        /// set.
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
                        foreach (var dataByObjectKeyValuePair in dataByClassKeyValuePair.Value)
                        {
                            count += dataByObjectKeyValuePair.Value.Count;
                        }
                    }
                }

                return count;
            }
        }

        public override void SetData(object data)
        {
            var dataCollection = (MemberRightCollection)data;
            // Only the subject level is copied to a list here; lower levels are copied on demand.
            _dataBySubject = dataCollection.ToList();
            IsClosed = false;
        }

        /// <summary>
        /// SetData must have run first, since _dataBySubject is dereferenced here without a null
        /// check. A new subject sets both subject columns once; they stay in place for every row
        /// below it.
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
        /// Returns true while the current class still has objects. Otherwise it takes the next
        /// class; past the last one it loads the next subject, whose class cursor is -1, and
        /// retries from class 0.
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
        /// Same pattern one level down: the next object, or else the next class (and subject, if
        /// needed) and a retry.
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
                    CurrentRecord[3] = item.Key;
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
        /// Example: subject (ObjectId 5, TypeId 2), class 1, object 10, members "A" and "B" yield
        /// rows (5, 2, 1, 10, "A", …) and (5, 2, 1, 10, "B", …). Index 2 then runs past the end and
        /// sends the request upward for the next object.
        /// </summary>
        private bool NextDataByMember()
        {
            do
            {
                _indexByMember++;
                if (_dataByMember != null && _indexByMember < _dataByMember.Count)
                {
                    var item = _dataByMember[_indexByMember];
                    CurrentRecord[4] = item.Key;
                    CurrentRecord[5] = item.Value.Value;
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
                // While their flags are clear, the first three calls return true without moving;
                // NextDataByMember does the advancing.
                if (NextDataBySubject() && NextDataByClass() && NextDataByObject() && NextDataByMember())
                {
                    return true;
                }
            }
            catch (Exception exc)
            {
                Logger.Current.Error(exc);
                throw;
            }

            // Running out resets every cursor and flag and drops the data; reading again needs a
            // new SetData.
            Close();
            return false;
        }

        public override void Close()
        {
            IsClosed = true;
            _dataBySubject = null;
            _dataByClass = null;
            _dataByObject = null;
            _dataByMember = null;
            _indexBySubject = -1;
            _indexByClass = -1;
            _indexByObject = -1;
            _indexByMember = -1;
            _needNextBySubject = false;
            _needNextByClass = false;
            _needNextByObject = false;
        }

        /// <summary>
        /// Drops the lists only; IsClosed, the cursors and the flags are left as they are.
        /// </summary>
        public override void Dispose()
        {
            _dataBySubject = null;
            _dataByClass = null;
            _dataByObject = null;
            _dataByMember = null;
        }
    }
}

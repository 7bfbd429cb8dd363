/*
 * Streams a DefaultClassMemberRightCollection into a bulk copy as flat rows of class key, member
 * name and right value. It walks an outer list of classes and, for each class, an inner list of
 * its members. SetData takes a list snapshot of the collection and resets the cursors. Each Read
 * then advances through NextDataByClass and NextDataByMember, which share the index fields and the
 * _needNextByClass flag. When the rows run out, Read closes the reader, which drops both lists.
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
    internal class DefaultClassMemberRightDataReader : BulkCopyReader
    {
        public DefaultClassMemberRightDataReader(ITable table) : base(table) { }

        private List<KeyValuePair<int, Dictionary<string, Right>>> _dataByClass;
        private List<KeyValuePair<string, Right>> _dataByMember;

        /// <summary>
        /// Set by NextDataByMember when the current class has no more members, so that the next
        /// NextDataByClass call moves to another class instead of returning at once.
        /// </summary>
        private bool _needNextByClass;
        private int _indexByClass = -1;
        private int _indexByMember = -1;

        /// <summary>
        /// Counts member rows, not classes: a collection of {1: two members, 2: three members}
        /// gives 5.
        /// </summary>
        public override int Count => _dataByClass?.Sum(e => e.Value.Count) ?? 0;

        public override void SetData(object data)
        {
            var sourceData = (DefaultClassMemberRightCollection)data;
            _dataByClass = sourceData.ToList();
            _indexByClass = -1;
            _indexByMember = -1;
            _needNextByClass = false;
            IsClosed = false;
        }

        private bool NextDataByClass()
        {
            if (!_needNextByClass) return true; // не переходим к следующему классу

            _indexByClass++;

            if (_dataByClass != null && _indexByClass < _dataByClass.Count)
            {
                var current = _dataByClass[_indexByClass];

                // The class key is written once per class and stays in column 0 for every member
                // row that follows it.
                CurrentRecord[0] = current.Key;

                _dataByMember = current.Value.ToList();
                _indexByMember = -1;

                _needNextByClass = false;
            }
            else
            {
                return false;
            }

            return true;
        }

        private bool NextDataByMember()
        {
            do // проверяем, если дошли до последнего члена, то переходим к следующему классу и выходим из цикла
            {
                _indexByMember++;

                if (_dataByMember != null && _indexByMember < _dataByMember.Count)
                {
                    var current = _dataByMember[_indexByMember];

                    CurrentRecord[1] = current.Key;
                    CurrentRecord[2] = current.Value.Value;
                    return true;
                }

                // Before any class is loaded, _dataByMember is null, so the first Read comes here
                // to load class 0 before it yields a row. A class with an empty member dictionary
                // is passed over the same way.
                _needNextByClass = true;
            } while (NextDataByClass());

            return false;
        }

        public override bool Read()
        {
            try
            {
                // Example with {5: {a, b}}: the first call loads class 5 and yields (5, a); the
                // second yields (5, b); the third finds no member and no further class, so the
                // reader closes and returns false.
                if (NextDataByClass() && NextDataByMember())
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Current.Error(e);
                throw;
            }

            Close();

            return false;
        }

        public override void Close()
        {
            IsClosed = true;
            _dataByClass = null;
            _dataByMember = null;
            _indexByClass = -1;
            _indexByMember = -1;
            _needNextByClass = false;
        }

        public override void Dispose()
        {
            _dataByClass = null;
            _dataByMember = null;
        }
    }
}

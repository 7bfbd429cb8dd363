/*
 * Feeds a SourceLinkRightCollection to a bulk copy as flat rows, one row per right. The collection
 * nests four levels: subject, type id, Guid tag and member id. Each level has its own list
 * snapshot, index and need-next flag, and the Next methods advance the innermost level, pulling
 * the next entry from the level above whenever one runs out. Each row fills six slots of
 * CurrentRecord: subject ObjectId and TypeId, type id, tag, member id and the right's Value.
 * SetData must come before Read, and Read closes the reader once the data is exhausted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers.DataReaders
{
    internal class SourceLinkRightDataReader : BulkCopyReader
    {
        #region Constructors

        public SourceLinkRightDataReader(ITable table)
            : base(table)
        {
        }

        #endregion
        
        #region Fields


        /// <summary>
        /// Each field holds a snapshot of one level's entries, taken with ToList when the level
        /// above moves, so that level can be walked by integer index.
        /// </summary>
        private List<KeyValuePair<Int16, Dictionary<Guid, Dictionary<Int32, Right>>>> _dataByClass;
        
        private List<KeyValuePair<Int32, Right>> _dataByObject;


        private List<KeyValuePair<CoreObjectIdentifier, Dictionary<Int16, Dictionary<Guid, Dictionary<Int32, Right>>>>> _dataBySubject;

        private List<KeyValuePair<Guid, Dictionary<Int32, Right>>> _dataByTag;

        
        /// <summary>
        /// Indices start at -1 so the first increment lands on 0; Close sets them back to -1.
        /// </summary>
        private Int32 _indexByClass        = -1;
        
        private Int32 _indexByObject       = -1;
        
        private Int32 _indexBySubject      = -1;
        
        private Int32 _indexByTag          = -1;

        
        /// <summary>
        /// The flags start false, so on the first Read the outer Next methods return at once.
        /// NextDataByMember then finds no member list and cascades outward to load every level.
        /// </summary>
        private Boolean _needNextByClass;
        
        private Boolean _needNextBySubject;
        
        private Boolean _needNextByTag;

        #endregion
        
        #region Properties

        /// <summary>
        /// Counts rights, not subjects: it sums the member-dictionary sizes over every subject,
        /// type and tag, which matches the number of rows Read yields. It is zero when no data is
        /// set or after Close.
        /// </summary>
        public override Int32 Count
        {
            get
            {
                if (_dataBySubject == null)
                {
                    return 0;
                }

                Int32 c = 0;

                foreach (KeyValuePair<CoreObjectIdentifier, Dictionary<Int16, Dictionary<Guid, Dictionary<Int32, Right>>>> i in _dataBySubject)
                {
                    foreach (KeyValuePair<Int16, Dictionary<Guid, Dictionary<Int32, Right>>> q in i.Value)
                    {
                        foreach (KeyValuePair<Guid, Dictionary<Int32, Right>> p in q.Value)
                        {
                            c += p.Value.Count;
                        }
                    }
                }

                return c;
            }
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// A non-null value of any other type throws InvalidCastException. Indices and flags are
        /// not reset here, so a new data set starts cleanly only from the initial state or after
        /// Close.
        /// </summary>
        public override void SetData(Object data)
        {
            SourceLinkRightCollection c = (SourceLinkRightCollection)data;
            
            _dataBySubject = c.ToList();
            
            IsClosed = false;
        }

        /// <summary>
        /// Returns true without moving while the current subject still has data. When asked to
        /// move, it writes the subject's ObjectId and TypeId to slots 0 and 1 and resets the class
        /// and tag indices. Past the last subject it returns false, which ends the whole cascade.
        /// </summary>
        private Boolean NextDataBySubject()
        {
            // Следующая запись по фильтру:
            if (!_needNextBySubject)
            {
                return true;
            }
            
            _indexBySubject++;
            
            if (_indexBySubject < _dataBySubject.Count)
            {
                KeyValuePair<CoreObjectIdentifier, Dictionary<Int16, Dictionary<Guid, Dictionary<Int32, Right>>>> i = _dataBySubject[_indexBySubject];
                ((Object[])CurrentRecord)[0] = i.Key.ObjectId;
                ((Object[])CurrentRecord)[1] = i.Key.TypeId;

                _dataByClass = i.Value.ToList();
                
                _indexByClass = -1;
                _indexByTag   = -1;
                
                _needNextBySubject = false;
            }
            else
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// The loop skips subjects whose type dictionary is empty. When the class list is
        /// exhausted, it moves to the next subject and retries with its own need-next flag still
        /// set.
        /// </summary>
        private Boolean NextDataByClass()
        {
            while (true)
            {
                if (!_needNextByClass)
                {
                    return true;
                }
                
                _indexByClass++;
                
                if (_dataByClass != null && _indexByClass < _dataByClass.Count)
                {
                    KeyValuePair<Int16, Dictionary<Guid, Dictionary<Int32, Right>>> i = _dataByClass[_indexByClass];
                    ((Object[])CurrentRecord)[2] = i.Key;

                    _dataByTag = i.Value.ToList();
                    
                    _indexByTag = -1;
                    
                    _needNextByClass = false;
                    
                    break;
                }
                else
                {
                    _needNextBySubject = true;
                    if (!NextDataBySubject())
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same pattern one level down: it writes the tag to slot 3 and resets the member index.
        /// When the tags run out, it moves the class level, which may in turn move the subject.
        /// </summary>
        private Boolean NextDataByTag()
        {
            while (true)
            {
                if (!_needNextByTag)
                {
                    return true;
                }
                
                _indexByTag++;
                
                if (_dataByTag != null && _indexByTag < _dataByTag.Count)
                {
                    KeyValuePair<Guid, Dictionary<Int32, Right>> i = _dataByTag[_indexByTag];
                    ((Object[])CurrentRecord)[3] = i.Key;

                    _dataByObject = i.Value.ToList();
                    
                    _indexByObject = -1;
                    
                    _needNextByTag = false;
                    
                    break;
                }
                else
                {
                    _needNextByClass = true;
                    if (!NextDataByClass())
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// Always advances, since each Read must produce a new row. Example: a subject with type 5,
        /// tag G and members 7 and 9 gives two rows that differ only in slots 4 and 5, first for
        /// member 7 and then for member 9.
        /// </summary>
        private Boolean NextDataByMember()
        {
            while (true)
            {
                _indexByObject++;
                
                if (_dataByObject != null && _indexByObject < _dataByObject.Count)
                {
                    KeyValuePair<Int32, Right> i = _dataByObject[_indexByObject];
                    ((Object[])CurrentRecord)[4] = i.Key;
                    ((Object[])CurrentRecord)[5] = i.Value.Value;
                    
                    break;
                }
                else
                {
                    _needNextByTag = true;
                    if (!NextDataByTag())
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        
        /// <summary>
        /// The conditions run left to right; after the first Read, the outer three return true at
        /// once and only NextDataByMember does work. Exceptions are logged and rethrown unchanged,
        /// and a normal end of data closes the reader before returning false.
        /// </summary>
        public override Boolean Read()
        {
            try
            {
                if(NextDataBySubject() && NextDataByClass() && NextDataByTag() && NextDataByMember())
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

        /// <summary>
        /// Returns the reader to its constructed state, except that IsClosed is true, so SetData
        /// can be called again.
        /// </summary>
        public override void Close()
        {
            IsClosed = true;
            
            _dataBySubject = null;
            _dataByClass = null;
            _dataByTag = null;
            _dataByObject = null;
            
            _indexBySubject = -1;
            _indexByClass = -1;
            _indexByTag = -1;
            _indexByObject = -1;
            
            _needNextBySubject = false;
            _needNextByClass = false;
            _needNextByTag = false;
        }

        /// <summary>
        /// Only drops the list references; IsClosed, the indices and the flags are left as they
        /// are.
        /// </summary>
        public override void Dispose()
        {
            _dataBySubject = null;
            _dataByClass = null;
            _dataByTag = null;
            _dataByObject = null;
        }   

        #endregion
    }
}

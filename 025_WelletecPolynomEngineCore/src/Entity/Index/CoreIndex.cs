/*
 * Maps the key values of one runtime index to object identifiers through a B-tree. BuildIndex
 * fills the tree from the cached objects of the index's own classifier. For each other
 * implementor, it asks the object manager for a separate index over the same member names and
 * keeps it in _indexes. Find and FindRange query their own tree, then recurse into those
 * sub-indexes and concatenate the results. Insert, Remove and Update keep the tree in step with
 * object values.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Engine.Core.Entity.Index
{
    using Manager;
    using Object;

    internal class CoreIndex : ICoreIndex
    {
        #region fields

        private CoreObjectManager _coreObjectManager;
		/// <summary>
		/// The tree is also the lock object for every read and write of it in this class.
		/// </summary>
		private readonly BTree<CoreIndexValues, CoreObjectIdentifier> _bTree;

		private readonly Dictionary<IRunTimeClass, CoreIndex> _indexes;

		#endregion

		#region constructors

		public CoreIndex(CoreObjectManager coreObjectManager, IRunTimeIndex runTimeIndex)
		{
            _coreObjectManager = coreObjectManager;
			_bTree = new BTree<CoreIndexValues, CoreObjectIdentifier>(127, true);
			_indexes = new Dictionary<IRunTimeClass, CoreIndex>();

			RunTimeIndex = runTimeIndex;
		}

		#endregion

		#region properties

		public IRunTimeIndex RunTimeIndex { get; }

		#endregion

		#region methods

		#region build

		public void BuildIndex()
		{
			foreach (var runTimeClass in RunTimeIndex.Classifier.Implementors)
			{
				// Only the classifier itself is indexed in this tree; each implementor gets its
				// own index, looked up by member name.
				if (runTimeClass == RunTimeIndex.Classifier)
				{
					InnerBuildIndex(runTimeClass);
				}
				else
				{
					var memberNames = RunTimeIndex.Members.Select(t => t.Name).ToArray();
					var index = runTimeClass.GetIndex(memberNames);
					var coreIndex = _coreObjectManager.GetOrCreateIndex(index);
					// Dictionary.Add throws on a repeated class, so a second BuildIndex call on
					// the same instance fails here.
					_indexes.Add(runTimeClass, coreIndex);
				}
			}
		}

		private void InnerBuildIndex(IRunTimeClass runTimeClass)
		{
			foreach (var coreObject in _coreObjectManager.Repository.ObjectCache.GetCache(runTimeClass))
			{
				Insert(coreObject);
			}
		}

		#endregion

        public IEnumerable<CoreObjectIdentifier> FindRange(IRunTimeClassifierMember[] members, object[] values)
		{
			var results = new List<CoreObjectIdentifier>();

			lock(_bTree)
			{
				results.AddRange(_bTree.FindRange(new CoreIndexValues(members, values)));
				// Without sub-indexes the result returns early. Otherwise the sub-indexes are
				// queried after the lock is released, each one locking its own tree. An
				// implementor missing from _indexes makes the indexer throw KeyNotFoundException.
				if(_indexes.Count == 0) return results;
			}

			// Subclass indexes are queried by the same range.
			results.AddRange(RunTimeIndex.Classifier.Implementors.Where(t => t != RunTimeIndex.Classifier)
				.Select(runTimeClass => _indexes[runTimeClass]).SelectMany(coreIndex => coreIndex.FindRange(members, values)));

			return results;
		}

		public IEnumerable<CoreObjectIdentifier> Find(IReadOnlyList<object> values)
		{
			var results = new List<CoreObjectIdentifier>();

			lock(_bTree)
			{
				// The values must line up one to one with RunTimeIndex.Members, because this
				// constructor takes its members from the index.
				results.AddRange(_bTree.Find(new CoreIndexValues(this, values)));
				if(_indexes.Count == 0) return results;
			}

			results.AddRange(RunTimeIndex.Classifier.Implementors.Where(t=> t != RunTimeIndex.Classifier)
				.Select(runTimeClass => _indexes[runTimeClass]).SelectMany(coreIndex => coreIndex.Find(values)));

			return results;
		}

		#region update

		public void Update(ICoreObject coreObject, IRunTimeClassifierMember member, object oldValue, object newValue)
		{
            // Rebuilds the key the object had before the change: the old value sits in the changed
            // member's slot, and the current values fill the other slots.
            var values = new object[this.RunTimeIndex.Members.Count];
			int index = 0;
			for(var i = 0; i < this.RunTimeIndex.Members.Count; i++)
			{
				var indexMember = this.RunTimeIndex.Members[i];
				// Members are matched by their Index number, not by reference, because the
				// object's type may supply a different member instance for the same slot.
				if(member.Index == indexMember.Index)
				{
					index = i;
					values[i] = oldValue;
				}
				else
				{
					// Each member is resolved against the object's own type before its value is
					// read.
					values[i] = ((CoreObject)coreObject).GetMemberValueDirect(coreObject.TypeInfo.GetValidRunTimeClassifierMember(indexMember));
				}
			}

			lock(_bTree)
			{
				var indexValues = new CoreIndexValues(this, values);
				_bTree.Delete(indexValues, coreObject.Identifier);

				// The first key refers to this same array, so the array may only be overwritten
				// after Delete has used it.
				values[index] = newValue;
				indexValues = new CoreIndexValues(this, values);
				_bTree.Insert(indexValues, coreObject.Identifier);
			}
		}
		
		#endregion

        /// <summary>
        /// Reads the object's current value for each index member, in member order, so the result
        /// can serve directly as a tree key.
        /// </summary>
        private object[] GetObjectValues(ICoreObject coreObject)
        {
            var values = new object[RunTimeIndex.Members.Count];
			for(var i = 0; i < RunTimeIndex.Members.Count; i++)
			{
				var member = RunTimeIndex.Members[i];
				var validMember = coreObject.TypeInfo.GetValidRunTimeClassifierMember(member);
				var value = ((CoreObject)coreObject).GetMemberValueDirect(validMember);
				values[i] = value;
			}

			return values;
        }
		
		#region insert

		public void Insert(ICoreObject coreObject)
		{
            var values = GetObjectValues(coreObject);

			lock(_bTree)
			{
                var val = new CoreIndexValues(this, values);
                _bTree.Insert(val, coreObject.Identifier);
            }
		}
		#endregion

		#region remove

		public void Remove(ICoreObject coreObject)
		{
            // The key is built from the object's current values, so Remove matches only while the
            // object still holds the values it was inserted with.
            var values = GetObjectValues(coreObject);

            lock (_bTree)
			{
                var val = new CoreIndexValues(this, values);
                _bTree.Delete(val, coreObject.Identifier);
            }
		}

		#endregion

		#endregion
	}
}

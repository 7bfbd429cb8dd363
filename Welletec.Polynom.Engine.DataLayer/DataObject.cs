using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.DataLayer
{
    /// <summary>
    /// The stored data of one object: the values read so far, keyed by member index (attributes
    /// hold their value, one-end roles the identifier of the linked object). A member absent from
    /// the values has not been loaded. A fill (reading a row into the object) runs between
    /// TryFill and CompleteFill; only one fill runs at a time.
    /// </summary>
    public class DataObject : IIdentificable
    {
        private readonly object _lock = new object();
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        private int _filling;

        public DataObject(IRunTimeClass runTimeClass, int objectId)
        {
            RunTimeClass = runTimeClass ?? throw new ArgumentNullException(nameof(runTimeClass));
            Identifier = CoreObjectIdentifier.Create(runTimeClass.TypeId, objectId);
        }

        /// <summary>
        /// A copy of the source's class, identifier, flag and loaded values.
        /// </summary>
        public DataObject(DataObject source)
            : this(source.RunTimeClass, source.ObjectId)
        {
            IsPermanent = source.IsPermanent;
            foreach (var pair in source.LoadedValues)
            {
                _values[pair.Key.Index] = pair.Value;
            }
        }

        public IRunTimeClass RunTimeClass { get; }

        public CoreObjectIdentifier Identifier { get; }

        public short TypeId => Identifier.TypeId;

        public int ObjectId => Identifier.ObjectId;

        /// <summary>
        /// The object lives outside transactions (its data never expires from the vault).
        /// </summary>
        public bool IsPermanent { get; set; }

        public bool IsFilling => Volatile.Read(ref _filling) != 0;

        /// <summary>
        /// The loaded members with their values, in member order.
        /// </summary>
        public IReadOnlyList<KeyValuePair<IRunTimeClassifierMember, object>> LoadedValues
        {
            get
            {
                lock (_lock)
                {
                    return _values.OrderBy(pair => pair.Key)
                        .Select(pair => new KeyValuePair<IRunTimeClassifierMember, object>(RunTimeClass[pair.Key], pair.Value))
                        .ToList();
                }
            }
        }

        public bool IsLoadedValue(int index)
        {
            lock (_lock) return _values.ContainsKey(index);
        }

        public bool IsLoaded(IEnumerable<IRunTimeClassifierMember> members)
        {
            lock (_lock) return members.All(member => _values.ContainsKey(member.Index));
        }

        /// <summary>
        /// The value of a loaded member; null when it is not loaded.
        /// </summary>
        public object GetValue(int index)
        {
            lock (_lock) return _values.TryGetValue(index, out var value) ? value : null;
        }

        public object GetValue(IRunTimeClassifierMember member) => GetValue(member.Index);

        public bool TryGetValue(IRunTimeClassifierMember member, out object value)
        {
            lock (_lock) return _values.TryGetValue(member.Index, out value);
        }

        public void SetValue(IRunTimeClassifierMember member, object value)
        {
            lock (_lock) _values[member.Index] = value;
        }

        /// <summary>
        /// Forgets a loaded value, so the next read goes to storage again.
        /// </summary>
        public bool ResetValue(IRunTimeClassifierMember member)
        {
            lock (_lock) return _values.Remove(member.Index);
        }

        /// <summary>
        /// Starts a fill; false when another fill of this object is running.
        /// </summary>
        public bool TryFill() => Interlocked.CompareExchange(ref _filling, 1, 0) == 0;

        public void CompleteFill() => Volatile.Write(ref _filling, 0);

        public override string ToString() => $"{RunTimeClass?.Name} {Identifier}";
    }
}

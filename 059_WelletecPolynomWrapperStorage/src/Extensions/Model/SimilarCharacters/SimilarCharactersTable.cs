/*
 * Model object for the similar-character table, backed by ISimilarCharactersTableData. Its pairs
 * come from the data's AllSimilarCharacters collection through a stored collection member. Values
 * is a calculated member that builds a source-to-similar dictionary from those pairs, with
 * GetPublishersValues supplying what it depends on. AddSimilarCharacters checks a new pair against
 * Values before asking the registry to create it, and DeleteSimilarCharacters finds the stored
 * pair by its source.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters
{
    public class SimilarCharactersTable : ModelObject, ISimilarCharactersTable
    {
        /// <summary>
        /// The registry is kept for creating pairs, and the common members factory is cached
        /// because every member below is built through it.
        /// </summary>
        public SimilarCharactersTable(ISimilarCharactersTableData data, IStorageModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _membersFactory = registry.CommonModelRegistry.MembersFactory;
        }

        #region ISimilarCharactersTable

        public ISimilarCharactersTableData Data => (ISimilarCharactersTableData)base.Data;

        public IReadOnlyDictionary<char, char> Values { get { return ValuesMember.Value; } }

        /// <summary>
        /// The checks keep three rules: no pair maps a character to itself, each source appears
        /// once, and no character is both a source and a similar. With 'a'→'а' stored, adding
        /// 'x'→'a' fails at the third check, and adding 'а'→'x' fails at the fourth.
        /// </summary>
        public void AddSimilarCharacters(char source, char similar)
        {
            // object.Equals boxes both chars and compares their values, so this is a plain
            // equality test.
            if (object.Equals(source, similar))
            {
                throw new System.Exception(StorageStringExceptionResources.SimilarCharactersAddRowEqualsException);
            }

            if (Values.ContainsKey(source))
            {
                throw new System.Exception(string.Format(StorageStringExceptionResources.SimilarCharactersExistSourceSymbolException, source));
            }

            // A character already used as the source of some pair is refused as a new similar.
            if (Values.ContainsKey(similar))
            {
                throw new System.Exception(string.Format(StorageStringExceptionResources.SimilarCharactersExistSourceSymbolException, similar));
            }

            if (Values.Values.Any(item => item == source))
            {
                throw new System.Exception(string.Format(StorageStringExceptionResources.SimilarCharactersExistSimilarSymbolException, source));
            }

            _registry.CreateSimilarCharacters(this, source, similar);
        }

        /// <summary>
        /// When source is not a key, nothing happens. Otherwise the first stored pair with that
        /// source is deleted; under the add rules, that pair is the only one with that source.
        /// </summary>
        public void DeleteSimilarCharacters(char source)
        {
            if (Values.ContainsKey(source))
            {
                AllSimilarCharactersStored.FirstOrDefault(item => Equals(item.SourceSymbol, source))?.Delete();
            }
        }

        /// <summary>
        /// UseTable reads and writes the data record directly, with no cached member; the change
        /// notice is raised in ProcessMemberChangedEvent.
        /// </summary>
        public bool UseTable 
        { 
            get => Data.UseTable; 
            set => Data.UseTable = value; 
        }

        /// <summary>
        /// A calculated collection over the stored pairs that shares its publishers with Values.
        /// The member is held through a weak reference field passed by ref.
        /// </summary>
        public IModelCollection<ISimilarCharacters> SimilarCharactersItems { get => _membersFactory.EnsureCalculatedCollectionMember(ref _similarCharactersItems, this, CalculateSimilarCharacterItems, GetPublishersValues, nameof(SimilarCharactersItems)).Collection; }

        /// <summary>
        /// The base signing runs first. Subscribing ValuesMember also creates it on first use
        /// through its lazy getter.
        /// </summary>
        public override void SignAllDerived()
        {
            base.SignAllDerived();

            ValuesMember.SubscribeValue();
        }

        /// <summary>
        /// ToDictionary throws if two stored pairs share a source, and the add checks keep sources
        /// unique. For example, pairs 'e'→'е' and 'o'→'о' give two entries keyed 'e' and 'o'.
        /// </summary>
        private IReadOnlyDictionary<char, char> CalculateValues()
        {
            return AllSimilarCharactersStored.ToDictionary(k => k.SourceSymbol, v => v.SimilarSymbol);
        }

        /// <summary>
        /// The list is built from the pairs present at call time: the collection itself, plus one
        /// proxy for each pair's SourceSymbol and one for its SimilarSymbol, making 1 + 2n entries.
        /// The fourteen deployed pairs give 29.
        /// </summary>
        private IList<IPublisher> GetPublishersValues()
        {
            var publishers = new List<IPublisher>() { AllSimilarCharactersStored };
            publishers.AddRange(AllSimilarCharactersStored.Select(symbol => new MemberProxy(symbol, nameof(ISimilarCharacters.SourceSymbol))));
            publishers.AddRange(AllSimilarCharactersStored.Select(symbol => new MemberProxy(symbol, nameof(ISimilarCharacters.SimilarSymbol))));

            return publishers;
        }

        private IEnumerable<ISimilarCharacters> CalculateSimilarCharacterItems()
        {
            return AllSimilarCharactersStored;
        }

        #endregion ISimilarCharactersTable

        #region ModelObject

        /// <summary>
        /// After base handling, a change to the UseTable data member is passed on as a property
        /// change of the same name.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            if (memberName == nameof(UseTable))
            {
                OnPropertyChanged(nameof(UseTable));
            }
        }

        #endregion ModelObject

        /// <summary>
        /// Created once and then held by a strong reference, unlike the two collection members,
        /// which are held weakly.
        /// </summary>
        private ICalculatedMember<IReadOnlyDictionary<char, char>> ValuesMember { get => _valuesMember ?? (_valuesMember = _membersFactory.CreateCalculatedMember(this, CalculateValues, nameof(ValuesMember), GetPublishersValues)); }

        private IModelCollection<ISimilarCharacters> AllSimilarCharactersStored { get => _membersFactory.EnsureStoredCollectionMember(ref _allSimilarCharactersStoredMember, Data.AllSimilarCharacters, this, nameof(AllSimilarCharactersStored)).Collection; }

        private readonly IMembersFactory _membersFactory;
        private readonly IStorageModelRegistry _registry;

        /// <summary>
        /// Weak references to the collection members; the Ensure calls receive them by ref.
        /// </summary>
        private System.WeakReference<IStoredCollectionMember<ISimilarCharacters>> _allSimilarCharactersStoredMember;
        private System.WeakReference<ICalculatedCollectionMember<ISimilarCharacters>> _similarCharactersItems;
        private ICalculatedMember<IReadOnlyDictionary<char, char>> _valuesMember;
    }
}

/*
 * Loads a profile's tree of settings nodes from a repository and acts as the IDataSource that
 * nodes, node collections and parameters call back into for reads, creation, updates and deletion.
 * The constructor reads every node of the profile, caches it and picks out two top-level sections:
 * the common section (the first blank-named node) and the current user's section (the node named
 * after Environment.UserName). It creates either section if it is missing. Writes go to the
 * repository first, and the in-memory caches change only after that call returns. The explicit
 * IDataSource members wrap repository failures in ProfileException, and node deletions prune
 * cached descendants and their parameters through ClearCaches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Profiles.Repositories;

namespace Welletec.Profiles;

/// <summary>
///     Профиль настроек.
/// </summary>
public class Profile : IDataSource
{
    /// <summary>
    /// Maps a node id to its single ProfileNode instance, so GetNode and GetChildNodes hand out the
    /// same object for the same id. Entries are added on read or create and dropped on delete.
    /// </summary>
    private readonly Dictionary<int, ProfileNode> _NodesCache;
    /// <summary>
    /// Maps a parameter id to the parameter and its last known value. A null Item2 means the value
    /// has not been loaded yet: GetParameterValue fills it lazily and SetParameterValue overwrites
    /// it.
    /// </summary>
    private readonly Dictionary<int, Tuple<ProfileParameter, object>> _ParametersCache;
    private readonly IRepository _Repository;
    /// <summary>
    /// Filled only with the nodes the constructor reads or creates. Nodes created later through
    /// AddNode or loaded through GetChildNodes or GetNode go into _NodesCache but not into this
    /// collection.
    /// </summary>
    private readonly ProfileSectionCollection _Sections;
    private string _Name;

    internal Profile(ProfileModel data, IRepository repository)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        Id          = data.Id;
        _Name       = data.Name;

        _NodesCache      = [];
        _ParametersCache = [];
        _Sections        = new ProfileSectionCollection(this);
        // Each stored node is wrapped and cached. Dictionary.Add throws if the repository returns
        // the same id twice.
        foreach (var nodeModel in _Repository.ReadProfileNodes(Id))
        {
            var node = new ProfileNode(nodeModel, this);
            // Only the first blank-named node becomes CommonSection, and any later blank-named
            // node is treated as an ordinary node. If several nodes carry the current user name,
            // the last one read becomes UserSection.
            if (string.IsNullOrWhiteSpace(nodeModel.Name) && CommonSection == null)
                CommonSection = node;
            else if (nodeModel.Name == Environment.UserName) UserSection = node;

            _NodesCache.Add(node.Id, node);
            _Sections.Add(node);
        }

        if (CommonSection == null)
        {
            var nodeModel = new ProfileNodeModel
            {
                ParentId  = 0,
                ProfileId = Id
            };
            // This call is not inside a try block, so repository exceptions escape the constructor
            // unwrapped rather than as ProfileException.
            repository.CreateNode(nodeModel);
            CommonSection = new ProfileNode(nodeModel, this);
            _Sections.Add(CommonSection);
            _NodesCache.Add(nodeModel.Id, CommonSection);
        }

        // Runs after the common-section check, so a brand-new profile gets two repository inserts:
        // the common section first, then the user section.
        if (UserSection == null)
        {
            var nodeModel = new ProfileNodeModel
            {
                Name      = Environment.UserName,
                ParentId  = 0,
                ProfileId = Id
            };
            repository.CreateNode(nodeModel);
            UserSection = new ProfileNode(nodeModel, this);
            _Sections.Add(UserSection);
            _NodesCache.Add(nodeModel.Id, UserSection);
        }
    }

    /// <summary>
    ///     Идентификатор.
    /// </summary>
    public Guid Id { get; }


    /// <summary>
    ///     Имя.
    /// </summary>
    /// <exception cref="ArgumentException">Задаваемое имя пустое.</exception>
    /// <exception cref="ProfileException">При попытке задать имя произошла какая-либо ошибка.</exception>
    public string Name
    {
        get => _Name;
        set
        {
            // The equality check uses the untrimmed value. For example, with the name "A",
            // assigning " A " trims to "A" and still calls UpdateProfile.
            if (_Name == value)
                return;

            value = value?.Trim();
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException(Resources.ApplicationProfileNameMustNotBeEmpty);

            var model = new ProfileModel
            {
                Id   = Id,
                Name = value
            };
            // The repository is updated before _Name is assigned, so a failed update leaves the
            // in-memory name unchanged.
            try
            {
                _Repository.UpdateProfile(model);
            }
            catch (Exception ex)
            {
                throw new ProfileException(Resources.FailedToModifyProfileName, ex);
            }

            _Name = value;
        }
    }

    /// <summary>
    ///     Узел "Общие настройки".
    /// </summary>
    public ProfileNode CommonSection { get; }

    /// <summary>
    ///     Узел "Пользовательские настройки". Корневой узел для настроек текущего пользователя.
    /// </summary>
    public ProfileNode UserSection { get; }

    /// <summary>
    /// Explicit interface members are not reachable through a Profile reference, so nodes and
    /// parameters reach them through this property.
    /// </summary>
    internal IDataSource DataSource => this;

    /// <summary>
    ///     Создать, если отсутствует, узел, найденный по указанному пути.
    /// </summary>
    /// <param name="rootNode">Корневой узел, относительно которого осуществляется поиск. Не может быть null.</param>
    /// <param name="path">Относительный путь к узлу в формате: имя1/имя2/имя3.</param>
    /// <returns>Найденный (или созданный) узел.</returns>
    /// <exception cref="ArgumentNullException"><see cref="rootNode" /> равен null.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Узел <see cref="rootNode" /> не принадлежит текущему экземпляру.</exception>
    public ProfileNode EnsureNode(ProfileNode rootNode, string path)
    {
        if (rootNode == null)
            throw new ArgumentNullException(nameof(rootNode));

        if (rootNode.Profile != this)
            throw new ArgumentOutOfRangeException(nameof(rootNode), Resources.RootNodeDoesNotBelongToTheCurrentProfile);

        // Both null and empty paths return rootNode unchanged.
        if (string.IsNullOrEmpty(path))
            return rootNode;

        // A newline is treated as another separator, and leading and trailing slashes are dropped.
        // For example, "/a/b/" becomes ["a","b"]. A doubled slash such as "a//b" yields an empty
        // segment, which reaches ChildNodes.Add and raises ArgumentException.
        path = path.Replace(Environment.NewLine, "/");
        path = path.Trim('/');

        return EnsureNode(rootNode, path.Split('/'));
    }

    /// <summary>
    ///     Создать, если отсутствует, узел, найденный по указанному пути.
    /// </summary>
    /// <param name="rootNode">Корневой узел, относительно которого осуществляется поиск. Не может быть null.</param>
    /// <param name="path">Путь к узлу в виде объектединения имен подразделов IEnumerable&lt;string&gt;.</param>
    /// <returns>Найденный (или созданный) узел.</returns>
    /// <exception cref="ArgumentNullException"><see cref="rootNode" /> равен null.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Узел <see cref="rootNode" /> не принадлежит текущему экземпляру.</exception>
    public ProfileNode EnsureNode(ProfileNode rootNode, IEnumerable<string> path)
    {
        if (rootNode == null)
            throw new ArgumentNullException(nameof(rootNode));

        if (rootNode.Profile != this)
            throw new ArgumentOutOfRangeException(nameof(rootNode), Resources.RootNodeDoesNotBelongToTheCurrentProfile);

        if (path == null)
            return rootNode;

        var node = rootNode;
        // Name matching is case-insensitive through the ChildNodes indexer. Each missing segment
        // is persisted immediately through AddNode, so nodes created before a failing segment stay
        // in the store.
        foreach (var nodeName in path)
            if (node.ChildNodes.Contains(nodeName))
                node = node.ChildNodes[nodeName];
            else
                node = node.ChildNodes.Add(nodeName);

        return node;
    }

    /// <summary>
    ///     Найти узел, с указанным путем.
    /// </summary>
    /// <param name="rootNode">Корневой узел, относительно которого осуществляется поиск. Не может быть null.</param>
    /// <param name="path">Относительный путь к узлу в формате: имя1/имя2/имя3.</param>
    /// <returns>Найденный узел, либо null, если узел не найден.</returns>
    /// <exception cref="ArgumentNullException"><see cref="rootNode" /> равен null.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Узел <see cref="rootNode" /> не принадлежит текущему экземпляру.</exception>
    public ProfileNode FindNode(ProfileNode rootNode, string path)
    {
        if (rootNode == null)
            throw new ArgumentNullException(nameof(rootNode));

        if (rootNode.Profile != this)
            throw new ArgumentOutOfRangeException(nameof(rootNode), Resources.RootNodeDoesNotBelongToTheCurrentProfile);

        if (string.IsNullOrEmpty(path))
            return rootNode;

        // Uses the same normalisation as EnsureNode, but nothing is created. A segment that does
        // not match any child makes the overload below return null.
        path = path.Replace(Environment.NewLine, "/");
        path = path.Trim('/');

        return FindNode(rootNode, path.Split('/'));
    }

    /// <summary>
    ///     Найти узел, с указанным путем.
    /// </summary>
    /// <param name="rootNode">Корневой узел, относительно которого осуществляется поиск. Не может быть null.</param>
    /// <param name="path">Путь к узлу в виде объектединения имен подразделов IEnumerable&lt;string&gt;.</param>
    /// <returns>Найденный узел, либо null, если узел не найден.</returns>
    /// <exception cref="ArgumentNullException"><see cref="rootNode" /> равен null.</exception>
    /// <exception cref="ArgumentOutOfRangeException">Узел <see cref="rootNode" /> не принадлежит текущему экземпляру.</exception>
    public ProfileNode FindNode(ProfileNode rootNode, IEnumerable<string> path)
    {
        if (rootNode == null)
            throw new ArgumentNullException(nameof(rootNode));

        if (rootNode.Profile != this)
            throw new ArgumentOutOfRangeException(nameof(rootNode), Resources.RootNodeDoesNotBelongToTheCurrentProfile);

        if (path == null)
            return rootNode;

        var node = rootNode;
        foreach (var nodeName in path)
        {
            // The indexer returns null for an unknown name, which ends the walk at the first
            // missing segment.
            node = node.ChildNodes[nodeName];
            if (node == null)
                return null;
        }

        return node;
    }

    /// <summary>
    /// Returns the live collection, not a copy.
    /// </summary>
    internal ProfileSectionCollection GetAllSections() => _Sections;

    ProfileNode IDataSource.AddNode(string name, ProfileNode parentNode)
    {
        var model = new ProfileNodeModel
        {
            Name      = name,
            ParentId  = parentNode?.Id ?? 0,
            ProfileId = Id
        };
        try
        {
            // Dictionary.Add sits inside the try block, so a duplicate id coming back from
            // CreateNode also surfaces as ProfileException.
            _Repository.CreateNode(model);

            var node = new ProfileNode(model, this);
            _NodesCache.Add(model.Id, node);
            return node;
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToCreateProfileNode, ex);
        }
    }

    ProfileParameter IDataSource.AddParameter(string name, ProfileParameterValueType valueType, ProfileNode node)
    {
        var model = new ProfileParameterModel
        {
            Name      = name,
            NodeId    = node.Id,
            ValueType = valueType
        };
        try
        {
            _Repository.CreateParameter(model);

            var param = new ProfileParameter(model, this);
            // The value slot starts as null, so the first non-binary read of the new parameter
            // goes to the repository.
            _ParametersCache.Add(model.Id, new Tuple<ProfileParameter, object>(param, null));
            return param;
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToCreateProfileParameter, ex);
        }
    }

    void IDataSource.DeleteNode(int id)
    {
        try
        {
            // ClearCaches sits outside the try block and runs only after the repository delete
            // succeeds. This line removes the node itself from the cache, and ClearCaches removes
            // its descendants.
            _Repository.DeleteNode(id);
            _NodesCache.Remove(id);
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToDeleteProfileNode, ex);
        }

        ClearCaches(id);
    }

    void IDataSource.DeleteChildNodes(int id)
    {
        try
        {
            // The node itself stays cached. ClearCaches still drops cache entries for its
            // descendants and for parameters whose NodeId equals id.
            _Repository.DeleteChildNodes(id);
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToDeleteProfileNode, ex);
        }

        ClearCaches(id);
    }

    void IDataSource.DeleteParameter(int id)
    {
        try
        {
            _Repository.DeleteParameter(id);
            _ParametersCache.Remove(id);
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToDeleteProfileParameter, ex);
        }
    }

    void IDataSource.DeleteAllParameters(int nodeId)
    {
        try
        {
            _Repository.DeleteAllParameters(nodeId);
            // Each cached parameter resolves its node through GetNode, which can read the
            // repository for uncached nodes. Entries whose node resolves to null are kept. ToList
            // materialises the matches before any removal, so the dictionary is not changed while
            // it is being enumerated.
            var items = _ParametersCache.Values.Where(item =>
            {
                var node = item.Item1.Node;
                if (node == null)
                    return false;

                return node.Id == nodeId;
            }).ToList();

            foreach (var item in items) _ParametersCache.Remove(item.Item1.Id);
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToDeleteProfileParameter, ex);
        }
    }

    List<ProfileNode> IDataSource.GetChildNodes(int id)
    {
        var result = new List<ProfileNode>();
        try
        {
            var nodesModels = _Repository.ReadChildNodes(id);
            // Ids already in the cache reuse the existing instance, so callers share one object
            // per node id.
            foreach (var nodeModel in nodesModels)
                if (_NodesCache.ContainsKey(nodeModel.Id))
                {
                    result.Add(_NodesCache[nodeModel.Id]);
                }
                else
                {
                    var node = new ProfileNode(nodeModel, this);
                    _NodesCache.Add(nodeModel.Id, node);
                    result.Add(node);
                }
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToReadProfileNodeChildNodes, ex);
        }

        return result;
    }

    ProfileNode IDataSource.GetNode(int id)
    {
        // A cache hit never touches the repository. When the repository returns null, nothing is
        // cached, so a missing id is queried again on every call.
        if (_NodesCache.ContainsKey(id))
            return _NodesCache[id];

        try
        {
            var nodeModel = _Repository.ReadNode(id);
            if (nodeModel != null)
            {
                var node = new ProfileNode(nodeModel, this);
                _NodesCache.Add(nodeModel.Id, node);
                return node;
            }
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToReadProfileNode, ex);
        }

        return null;
    }

    List<ProfileParameter> IDataSource.GetNodeParameters(int nodeId)
    {
        var result = new List<ProfileParameter>();
        try
        {
            var paramsModels = _Repository.ReadNodeParameters(nodeId);
            foreach (var paramModel in paramsModels)
                if (_ParametersCache.ContainsKey(paramModel.Id))
                {
                    result.Add(_ParametersCache[paramModel.Id].Item1);
                }
                else
                {
                    var param = new ProfileParameter(paramModel, this);
                    _ParametersCache.Add(paramModel.Id, new Tuple<ProfileParameter, object>(param, null));
                    result.Add(param);
                }
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToReadProfileNodeParameters, ex);
        }

        return result;
    }

    ProfileParameter IDataSource.GetParameter(int id)
    {
        if (_ParametersCache.ContainsKey(id))
            return _ParametersCache[id].Item1;

        try
        {
            var param = _Repository.ReadParameter(id);
            if (param != null)
            {
                var result = new ProfileParameter(param, this);
                _ParametersCache.Add(param.Id, new Tuple<ProfileParameter, object>(result, null));
                return result;
            }
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToReadProfileParameter, ex);
        }

        return null;
    }

    object IDataSource.GetParameterValue(int id, ProfileParameterValueType valueType)
    {
        try
        {
            // There are three cases. An uncached parameter is read from the repository without
            // caching. A Binary parameter is always read from the repository. Any other type is
            // read once and then served from Item2.
            if (!_ParametersCache.ContainsKey(id))
                return _Repository.ReadParameterValue(id, valueType);

            if (valueType == ProfileParameterValueType.Binary)
                return _Repository.ReadParameterValue(id, valueType);

            // Because null marks "not loaded", a value the repository returns as null is re-read
            // on every call. For example, an Int parameter read once as 5 is then served as 5 from
            // the cache until SetParameterValue changes it.
            if (_ParametersCache[id].Item2 == null)
            {
                var param = _ParametersCache[id].Item1;
                var value = _Repository.ReadParameterValue(id, valueType);
                _ParametersCache[id] = new Tuple<ProfileParameter, object>(param, value);
                return value;
            }

            return _ParametersCache[id].Item2;
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToReadProfileParameterValue, ex);
        }
    }

    void IDataSource.SetParameterValue(int id, ProfileParameterValueType valueType, object value)
    {
        try
        {
            // The cache is touched only when the repository write succeeds and the parameter is
            // already cached. The value is stored as passed, so the next non-binary read returns
            // it without a repository call.
            _Repository.UpdateParameterValue(id, valueType, value);
            if (_ParametersCache.ContainsKey(id))
            {
                var param = _ParametersCache[id].Item1;
                _ParametersCache[id] = new Tuple<ProfileParameter, object>(param, value);
            }
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToWriteProfileParameterValue, ex);
        }
    }

    void IDataSource.UpdateNode(ProfileNode node)
    {
        try
        {
            // Persists a snapshot of the node's current id, parent, name and profile id. The
            // cached instance is the same object, so the cache needs no update.
            _Repository.UpdateNode(node.ToDataModel());
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToWriteProfileNode, ex);
        }
    }

    void IDataSource.UpdateParameter(ProfileParameter param)
    {
        try
        {
            // Persists a snapshot of the parameter's id, node id, name and value type. The cached
            // value in _ParametersCache is left as it is.
            _Repository.UpdateParameter(param.ToDataModel());
        }
        catch (Exception ex)
        {
            throw new ProfileException(Resources.FailedToWriteProfileParameter, ex);
        }
    }

    /// <summary>
    /// Collects every cached descendant of removedNodeId by following ParentId links recursively
    /// through fn, removes those nodes, then removes parameters that have a null Item1 or belong to
    /// the removed node or any descendant. For example, with cached nodes 5 (parent 1) and 7
    /// (parent 5), ClearCaches(1) collects {5,7} and drops parameters whose NodeId is 1, 5 or 7.
    /// Only descendants present in _NodesCache can be found.
    /// </summary>
    private void ClearCaches(int removedNodeId)
    {
        // This query is lazy and is enumerated by fn before any node is removed from the cache.
        var removedChildNodesNames = _NodesCache.Values.Where(item => item.ParentId == removedNodeId);
        var removedChildNodesIds = new HashSet<int>();

        void fn(IEnumerable<ProfileNode> parentNodes)
        {
            foreach (var parentNode in parentNodes)
            {
                removedChildNodesIds.Add(parentNode.Id);
                // Each level runs a fresh scan over all cached nodes, so the cost grows with the
                // number of cached nodes times the number of descendants.
                fn(_NodesCache.Values.Where(item => item.ParentId == parentNode.Id));
            }
        }

        fn(removedChildNodesNames);

        // Removal waits until the traversal has finished, so fn never enumerates _NodesCache while
        // it is being modified.
        foreach (var id in removedChildNodesIds)
            _NodesCache.Remove(id);

        var removedParameters = _ParametersCache.Where(item =>
            item.Value.Item1 == null ||
            removedChildNodesIds.Contains(item.Value.Item1.NodeId) ||
            item.Value.Item1.NodeId == removedNodeId).Select(item => item.Key);
        foreach (var id in removedParameters.ToList())
            _ParametersCache.Remove(id);
    }
}

using System;

namespace Welletec.Profiles;

/// <summary>
///     Узел профиля, который может содержать дочерние узлы и параметры.
/// </summary>
public class ProfileNode
{
    private ProfileNodeCollection _ChildNodes;
    private string _Name;
    private ProfileParameterCollection _Parameters;

    internal ProfileNode(ProfileNodeModel data, Profile profile)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        Profile = profile ?? throw new ArgumentNullException(nameof(profile));

        Id       = data.Id;
        _Name    = data.Name;
        ParentId = data.ParentId;

        // Children and parameters are loaded lazily on first access, so each node touches the
        // repository only when needed.
        _ChildNodes = null;
        _Parameters = null;
    }

    /// <summary>
    ///     Коллекция дочерних узлов.
    /// </summary>
    public ProfileNodeCollection ChildNodes { get => _ChildNodes ?? (_ChildNodes = new ProfileNodeCollection(this)); }

    /// <summary>
    ///     Имя.
    /// </summary>
    /// <exception cref="ArgumentException">Задаваемое имя пустое.</exception>
    /// <exception cref="InvalidOperationException">
    ///     Выбрасывается, если задается имя для узлов <see cref="Profile.CommonSection" />,
    ///     <see cref="Profile.UserSection" />.
    /// </exception>
    /// <exception cref="ProfileException">При попытке задать имя произошла какая-либо ошибка.</exception>
    public string Name
    {
        get => _Name;
        set
        {
            if (_Name == value)
                return;

            value = value?.Trim();
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException(Resources.NodeNameMustNotBeEmpty);

            // The root sections are found by their name, blank for common and the user name for
            // the user section, so renaming them would break that lookup on the next load.
            if (Profile.CommonSection.Id == Id)
                throw new InvalidOperationException(Resources.CommonNodeNameChangingIsNotSupported);

            if (Profile.UserSection.Id == Id)
                throw new InvalidOperationException(Resources.UserNodeNameChangingIsNotSupported);

            var parentNode = ParentNode;
            // The check is case-insensitive, so renaming "Foo" to "foo" counts as a duplicate
            // because the node finds itself.
            if (parentNode != null && parentNode.ChildNodes.Contains(value))
                throw new DuplicatedItemException(Resources.NodeWithSomeNameAlreadyExists);

            // The name is changed in memory before the repository write; if UpdateNode throws, the
            // new name stays in memory.
            _Name = value;
            Profile.DataSource.UpdateNode(this);
        }
    }

    /// <summary>
    ///     Полный путь к узлу.
    /// </summary>
    public string Path
    {
        get
        {
            // Resolving ParentNode may read the repository on each level; a root yields its bare
            // name, so the common section path is blank.
            if (ParentNode == null)
                return _Name;

            return $"{ParentNode.Path}/{_Name}";
        }
    }

    /// <summary>
    ///     Коллекция параметров.
    /// </summary>
    public ProfileParameterCollection Parameters
    {
        get
        {
            if (_Parameters == null)
                _Parameters = new ProfileParameterCollection(this);

            return _Parameters;
        }
    }

    /// <summary>
    ///     Родительский узел.
    /// </summary>
    public ProfileNode ParentNode => Profile.DataSource.GetNode(ParentId);

    /// <summary>
    ///     Профиль, к которому относится узел.
    /// </summary>
    public Profile Profile { get; }

    internal int Id { get; }
    internal int ParentId { get; }

    internal ProfileNodeModel ToDataModel()
    {
        var model = new ProfileNodeModel
        {
            Id        = Id,
            ParentId  = ParentId,
            Name      = _Name,
            ProfileId = Profile.Id
        };

        return model;
    }
}

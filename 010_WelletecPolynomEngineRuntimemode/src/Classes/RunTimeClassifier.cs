using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Threads;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Metamodel.Extensions;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes;

/// <summary>
/// Абстрактный рантаймовый тип.
/// </summary>
internal abstract class RunTimeClassifier : RunTimeElement, IRunTimeClassifier
{
    protected readonly ConcurrentList<IRunTimeInterface> InnerAllSuperInterfaces = new();
    protected readonly ConcurrentList<IRunTimeInterface> InnerSuperInterfaces = new();
    private readonly ConcurrentList<IRunTimeIndex> _indexes = new();
    protected readonly ConcurrentSet<IRunTimeClass> InnerImplementors = new();
    private readonly Dictionary<string, IRunTimeClassifierMember> _membersDictionary = new();
    private readonly ConcurrentList<IRunTimeClassifierMember> _members = new();
    private readonly ConcurrentList<IRunTimeClassifierMember> _inheritedMembers = new();
    private readonly ConcurrentList<IRunTimeClassifierMember> _allMembers = new();
    private readonly ConcurrentList<IRunTimeAttribute> _attributes = new();
    private readonly ConcurrentList<IRunTimeAttribute> _inheritedAttributes = new();
    private readonly ConcurrentList<IRunTimeAttribute> _allAttributes = new();
    private readonly Dictionary<IRunTimeAssociationEnd, IRunTimeRole> _rolesDictionary = new();
    private readonly ConcurrentList<IRunTimeRole> _inheritedRoles = new();
    private readonly ConcurrentList<IRunTimeRole> _roles = new();
    private readonly ConcurrentList<IRunTimeRole> _allRoles = new();
    private short? _shortClassId;

    public IReadOnlyList<IRunTimeIndex> Indexes => _indexes.Items;

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="package">Пакет.</param>
    /// <param name="source">Метаклассификатор.</param>
    protected RunTimeClassifier(IRunTimePackage package, IClassifier source)
        : base(package, source)
    {
        FullName = source.FullName();
        QualifiedName = source.QualifiedName();
        NameSpace = source.Model.GetNameSpace();
    }

    protected RunTimeClassifier(IRunTimePackage package, string name) : base(package, name)
    {
    }

    /// <inheritdoc />
    public IReadOnlyList<IRunTimeInterface> AllSuperInterfaces => InnerAllSuperInterfaces.Items;

    /// <inheritdoc />
    public IReadOnlyList<IRunTimeInterface> SuperInterfaces => InnerSuperInterfaces.Items;

    /// <summary>
    /// Короткий идентификатор типа, используемый
    /// при формировании ссылки объекта.
    /// </summary>
    public short ShortClassId
    {
        get
        {
            // Takes the 16-bit value from bytes 14 and 15 of the Guid's byte array, so two types
            // whose Ids share those last two bytes get the same short id. The result is cached on
            // first read and is not reset when the Id changes.
            _shortClassId ??= BitConverter.ToInt16(Id.ToByteArray(), 14);
            return _shortClassId.Value;
        }
    }

    /// <summary>
    /// Получить член классификатора.
    /// </summary>
    /// <param name="memberName">Имя члена.</param>
    /// <returns>Возвращает член классификатора.</returns>
    /// <exception cref="Exception">Классификатор не содержит член с таким именем.</exception>
    public IRunTimeClassifierMember this[string memberName]
    {
        get
        {
            try
            {
                // The dictionary is locked here, but TryGetMember, ContainsMember and TryGetRole
                // read it without this lock.
                lock (_membersDictionary) return _membersDictionary[memberName];
            }
            catch
            {
                // Any lookup failure, including a missing key, is turned into this message, and
                // the original exception is not kept as the inner exception.
                throw new Exception($"Классификатор \"{FullName}\" не содержит \"{memberName}\". Возможно требуется перегенерация кода.");
            }
        }
    }

    public IRunTimeClassifierMember this[int memberIndex]
    {
        get
        {
            try
            {
                // The index counts positions in AllMembers, which holds only members added through
                // AddMember. The ObjectId, TypeId and Identifier members written directly to the
                // dictionary in Create are not in this list.
                return _allMembers[memberIndex];
            }
            catch
            {
                throw new Exception($"Классификатор \"{FullName}\" не содержит \"{memberIndex}\". Возможно требуется перегенерация кода.");
            }
        }
    }

    /// <summary>
    /// Идентификатор класса.
    /// </summary>
    public override short TypeId => ShortClassId;

    protected override void UpdateShortClassId()
    {
        // Computes the same value as the ShortClassId getter, but if it equals the TypeId of
        // CoreObjectIdentifier.Empty it is replaced by 1, so a type id never matches the empty
        // identifier's type id.
        var tid = BitConverter.ToInt16(Id.ToByteArray(), 14);
        _shortClassId = tid != CoreObjectIdentifier.Empty.TypeId
            ? tid
            : (short)1;
    }

    /// <summary>
    /// Пакет классификатора.
    /// </summary>
    public new IRunTimePackage Owner => (IRunTimePackage)base.Owner;

    /// <summary>
    /// Признак того, что конструкция является временной.
    /// Такие конструкции не хранятся в БД yms.
    /// </summary>
    public virtual bool IsTransient => false;

    /// <inheritdoc />
    public string QualifiedName { get; protected init; }

    /// <summary>
    /// Имя хранения, используемое при формировании
    /// представлений и запрсов/обновления в БД.
    /// </summary>
    public string PersistentName { get; protected set; }

    /// <summary>
    /// Проверяет содержится ли среди реализаций данный рантаймовый класс.
    /// </summary>
    /// <param name="runTimeClass">Рантаймовый тип для проверки.</param>
    /// <returns>Возвращает true в случае если содержится.</returns>
    public bool ContainsImplementor(IRunTimeClass runTimeClass) => InnerImplementors.Contains(runTimeClass);

    /// <summary>
    /// Добавить реализацию к типу.
    /// </summary>
    /// <param name="runTimeClass">Реализатор.</param>
    public void AddImplementor(IRunTimeClass runTimeClass) => InnerImplementors.Add(runTimeClass);

    /// <summary>
    /// Возвращает пространство имен.
    /// </summary>
    public string NameSpace { get; }

    /// <summary>
    /// Возвращает члены данного классификатора включая переопределенные.
    /// Кэшируется.
    /// </summary>
    public IReadOnlyList<IRunTimeClassifierMember> Members => _members.Items;

    /// <summary>
    /// Возвращает все члены данного классификатора с защитой от ситуации переопределения свойств.
    /// В данный момент <see cref="Members"/> не обрабатывает добавление в коллекцию свойств с
    /// одинаковым именем, что приводит к исключению при добавлении в словарь всех свойств.
    /// Кэшируется.
    /// </summary>
    public IReadOnlyList<IRunTimeClassifierMember> AllMembers => _allMembers.Items;

    /// <summary>
    /// Возвращает роли.
    /// </summary>
    public IReadOnlyList<IRunTimeRole> Roles => _roles.Items;

    /// <summary>
    /// Возвращает коллекцию включающую все роли.
    /// </summary>
    public IReadOnlyList<IRunTimeRole> AllRoles => _allRoles.Items;

    /// <summary>
    /// Возвращает атрибуты.
    /// </summary>
    public IReadOnlyList<IRunTimeAttribute> Attributes => _attributes.Items;

    /// <summary>
    /// Возвращает унаследованные атрибуты.
    /// </summary>
    public IReadOnlyList<IRunTimeAttribute> InheritedAttributes => _inheritedAttributes.Items;

    /// <summary>
    /// Возвращает коллекцию включающую все атрибуты.
    /// </summary>
    public IReadOnlyList<IRunTimeAttribute> AllAttributes => _allAttributes.Items;

    /// <summary>
    /// Тип в пользовательской реализации.
    /// </summary>
    public Type ClassifierType { get; set; }

    /// <summary>
    /// Тип коллекции в пользовательской реализации.
    /// </summary>
    public Type ClassifierCollectionType { get; set; }

    /// <summary>
    /// Возвращает классы-реализаторы данного типа.
    /// </summary>
    public IReadOnlyCollection<IRunTimeClass> Implementors => InnerImplementors.Items;

    /// <summary>
    /// Trys to return a member with the name "memberName".
    /// </summary>
    /// <param name="memberName">Member name.</param>
    /// <param name="member">Member with the given name.</param>
    /// <returns>True if there is a member with such name.</returns>
    public bool TryGetMember(string memberName, out IRunTimeClassifierMember member) => _membersDictionary.TryGetValue(memberName, out member);

    /// <summary>
    /// _rolesDictionary is filled only in PostPrepare, so before that this always returns false.
    /// </summary>
    public bool TryGetRole(IRunTimeAssociationEnd associationEnd, out IRunTimeRole role) => _rolesDictionary.TryGetValue(associationEnd, out role);

    public IRunTimeRole GetRole(IRunTimeAssociationEnd associationEnd) => TryGetRole(associationEnd, out var role) ? role : null;

    public bool TryGetRole(string name, out IRunTimeRole role)
    {
        // Succeeds only when the member with this name is a role. An attribute with the same name
        // gives false.
        if (_membersDictionary.TryGetValue(name, out var member) && member is IRunTimeRole result)
        {
            role = result;
            return true;
        }
        role = null;
        return false;
    }

    /// <summary>
    /// Содержит ли типа член с именем memberName.
    /// </summary>
    /// <param name="memberName">Имя члена.</param>
    /// <returns>Возвращает true в случае если содержит.</returns>
    public bool ContainsMember(string memberName) => _membersDictionary.ContainsKey(memberName);

    public bool ContainsMember(IRunTimeClassifierMember member) => _membersDictionary.ContainsKey(member.Name);

    public bool IsImplements(IRunTimeClassifier classifier)
    {
        // Only a runtime class can implement something. When this is an interface, the method
        // always returns false.
        if (this is IRunTimeClass rt)
        {
            if (rt == classifier) return true;
            if (classifier is IRunTimeClass i) return rt.IsSubClassOf(i);
            // For an interface target the answer comes from that interface's Implementors set, so
            // it depends on AddImplementor having been called for this class.
            if (classifier is IRunTimeInterface t) return t.Implementors.Contains(rt);
        }
        return false;
    }

    /// <summary>
    /// Создать рантайм типа.
    /// </summary>
    /// <param name="manager">Менеджер рантайм модели.</param>
    /// <param name="source">Исходный тип целераного приложения из метамодели.</param>
    internal virtual void Create(RunTimeModelManager manager, IClassifier source)
    {
        // The three system members are written straight into the dictionary so their names are
        // reserved first. A model property with the same name is then skipped by AddMember and
        // never shows up in AllMembers.
        Visibility = source.Visibility;
        var objectId = RunTimePrimitiveAttribute.CreateObjectId(this);
        _membersDictionary.Add(objectId.Name, objectId);
        var typeId = RunTimePrimitiveAttribute.CreateTypeId(this);
        _membersDictionary.Add(typeId.Name, typeId);
        var ident = RunTimePrimitiveAttribute.CreateIdentifier(this);
        _membersDictionary.Add(ident.Name, ident);

        // Inherited properties are the full ordered list minus the classifier's own. They are
        // created before the own properties, so AllMembers lists inherited members first.
        CreateMembers(source, source.AllOrderedProperties().Except(source.OrderedProperties()), _inheritedMembers,
            _inheritedAttributes, _inheritedRoles);

        // не наследованные атрибуты и роли, определенные непосредственно в классификаторе
        CreateMembers(source, source.OrderedProperties(), _members, _attributes, _roles);
    }

    public void AddMember(IRunTimeClassifierMember member)
    {
        // The first member added under a name wins. A later one with the same name is not added to
        // AllMembers or the dictionary, but callers still add it to their own lists, so Members
        // and Attributes can hold duplicates that AllMembers does not.
        if (_membersDictionary.ContainsKey(member.Name)) return;

        _allMembers.Add(member);
        _membersDictionary.Add(member.Name, member);
    }

    protected virtual void IncludeAttrubute(IList<IRunTimeClassifierMember> memberCollection, IList<IRunTimeAttribute> attributeCollection, IRunTimeAttribute attribute)
    {
        // The attribute goes into the given list and into AllAttributes before the name check in
        // AddMember, so an attribute whose name is already taken still appears in AllAttributes.
        attributeCollection.Add(attribute);
        _allAttributes.Add(attribute);
        AddMember(attribute);
        memberCollection.Add(attribute);
    }

    protected virtual void IncludeRole(IList<IRunTimeClassifierMember> memberCollection, IList<IRunTimeRole> roleCollection, IRunTimeRole role)
    {
        // Same ordering as for attributes: AllRoles gets the role even when AddMember skips it
        // because of a duplicate name.
        roleCollection.Add(role);
        _allRoles.Add(role);
        AddMember(role);
        memberCollection.Add(role);
    }

    private void CreateMembers(IClassifier classifier, IEnumerable<IProperty> members, IList<IRunTimeClassifierMember> memberCollection, 
        IList<IRunTimeAttribute> attributeCollection, IList<IRunTimeRole> roleCollection)
    {
        foreach (var property in members)
        {
            var attribute = property as IClassAttribute;
            if (attribute != null)
            {
                IRunTimeAttribute runtimeAttribute = attribute.TypeClassifier is IEnumeration
                    ? new RunTimeEnumeratedAttribute(this, attribute)
                    : new RunTimePrimitiveAttribute(this, attribute);

                IncludeAttrubute(memberCollection, attributeCollection, runtimeAttribute);

                // Если свойство присутствует в индексе, 
                // необходимо для свойства-поля дополнительно создать два свойства хэш-функций
                // и реализовать парное сравнение вместо сравнения полей 
                if (runtimeAttribute is IRunTimePrimitiveAttribute { IsBigDataType: true } primitive && runtimeAttribute.PersistentIsIndexed)
                {
                    // The two hash members are named after the attribute with the suffixes "_H1"
                    // and "_H2", for example "Text_H1" and "Text_H2". Both go into HashAttributes
                    // and the member lists, so they are stored and indexed like ordinary
                    // attributes.
                    RunTimePrimitiveAttribute runtimePrimitiveHash1 = new(this, runtimeAttribute.Name + "_H1")
                    {
                        DataType = RunTimePrimitiveDataType.Integer,
                        IsDerived = false,
                    };
                    runtimeAttribute.HashAttributes.Add(runtimePrimitiveHash1);
                    IncludeAttrubute(memberCollection, attributeCollection, runtimePrimitiveHash1);
                    RunTimePrimitiveAttribute runtimePrimitiveHash2 = new(this, runtimeAttribute.Name + "_H2")
                    {
                        DataType = RunTimePrimitiveDataType.Guid,
                        IsDerived = false,
                    };
                    IncludeAttrubute(memberCollection, attributeCollection, runtimePrimitiveHash2);
                    runtimeAttribute.HashAttributes.Add(runtimePrimitiveHash2);
                }
            }
            else if (property is IAssociationEnd associationEnd)
            {
                // вложенность классов друг в друга происходит в 1C.
                // Получение реального хоста атрибута или роли, если они определены в классе, имеет вложенность в метамодели
                var association = (classifier as IClass)?.Association;
                // An end that belongs to the association this class represents is not turned into
                // a role here. Any other association end becomes a role.
                if (association == null || !association.AssociationEnds.Contains(associationEnd))
                {
                    RunTimeRole role = new(this, associationEnd);
                    IncludeRole(memberCollection, roleCollection, role);
                }
            }
        }
    }

    /// <summary>
    /// Подготовка структуры рантаймового типа. 
    /// Заполнение полного списка атрибутов типа (включая атрибуты родительских типов),
    /// заполнение доп. информации по атрибутам.
    /// </summary>
    /// <param name="manager">Менеджер рантайм моделей.</param>
    /// <param name="source">Классификатор из метамодели.</param>
    internal virtual void Prepare(RunTimeModelManager manager, IClassifier source)
    {
        foreach (var runTimeRole in _allRoles.Items.OfType<RunTimeRole>())
        {
            // The role Id must match a property in the source's AllProperties that is an
            // association end. Otherwise the method throws, leaving the remaining roles
            // unprepared.
            if (source.AllProperties[runTimeRole.Id] is IAssociationEnd umllAendEnd)
                runTimeRole.Prepare(manager, umllAendEnd.GetInheritedFromClassifier());
            else
                throw new ArgumentException("umlRole");
        }
    }

    /// <summary>
    /// Выполняется после <see cref="Prepare"/>, после Prepare для всех классификаторов, 
    /// сделано для того, чтобы выстроить зависимости типов между собой в рантайм.
    /// </summary>
    /// <param name="manager"></param>
    /// <param name="source"></param>
    internal virtual void PostPrepare(RunTimeModelManager manager, IClassifier source)
    {
        // Cast, unlike the OfType used in Prepare, throws if AllRoles contains a role that is not
        // a RunTimeRole.
        foreach (var runTimeRole in _allRoles.Items.Cast<RunTimeRole>())
        {
            if (source.AllProperties[runTimeRole.Id] is IAssociationEnd umllAendEnd)
            {
                runTimeRole.PostPrepare(manager, umllAendEnd);
                // Dictionary.Add throws if two roles share the same association end.
                _rolesDictionary.Add(runTimeRole.AssociationEnd, runTimeRole);
            }
            else
                throw new ArgumentException("umlRole");
        }
        // Indexes are built only after every role has been post-prepared, because the reference
        // indexes read each role's Association.
        BuildRuntimeIndexes();
    }

    protected void FillImplementorSubClass(RunTimeModelManager manager, IClass umlClass, ref Dictionary<Guid, IRunTimeClass> dictionary)
    {
        if (umlClass == null) return;
        // Only non-abstract classes are added to the dictionary. An abstract class is still
        // created through EnsureClass, and its subclasses are still walked.
        if (!dictionary.ContainsKey(umlClass.Id))
        {
            var rp = manager.GetPackage(umlClass.Owner.Id);
            var rc = manager.EnsureClass(rp, umlClass);
            if (!rc.IsAbstract) dictionary.Add(umlClass.Id, rc);
        }
        foreach (var i in umlClass.SubClasses)
        {
            if (!dictionary.ContainsKey(i.Id))
            {
                var rp = manager.GetPackage(i.Owner.Id);
                var rc = manager.EnsureClass(rp, i);
                if (!rc.IsAbstract) dictionary.Add(i.Id, rc);
            }
            // Recursion goes down the whole subclass tree. A class reached by more than one path
            // is added once, because the ContainsKey check guards each add.
            FillImplementorSubClass(manager, i, ref dictionary);
        }
    }

    public void AddIndex(IRunTimeIndex index) { _indexes.Add(index); }

    public IRunTimeIndex GetIndex(params string[] memberNames)
    {
        // Matches only when the names are equal and in the same order, so a request for (A, B)
        // does not find an index on (B, A).
        return _indexes.Items.FirstOrDefault(i => i.Members.Select(m => m.Name).SequenceEqual(memberNames));
    }

    public IRunTimeIndex GetIndex(params IRunTimeClassifierMember[] members)
    {
        return _indexes.Items.FirstOrDefault(i => i.Members.SequenceEqual(members));
    }

    private void BuildRuntimeIndexes()
    {
        // Объявляем свойство "ObjectId" индексом и сразу уникальным по типу и так по объекту уникально.
        if (TryGetMember("ObjectId", out var objectId)) 
            AddIndex(new RunTimeIndex(this, [objectId], true, true, false, true));

        if(this is IRunTimeClass rtClass && rtClass.IsAssociation)
        {
            // Both association ends are looked up by name through the throwing indexer, so the
            // ends must already be members.
            var endA = rtClass[rtClass.Association.EndA.Name];
            var endB = rtClass[rtClass.Association.EndB.Name];
            // The pair index covers end A together with end B and is marked unique. The index on
            // end B alone lets lookups start from B, since A is already the leading column of the
            // pair.
            AddIndex(new RunTimeIndex(this, [endA, endB], false, true, false, false));
            AddIndex(new RunTimeIndex(this, [endB], false, false, false, false));
        }

        // для всех ref
        foreach (var item in AllRoles)
            if (!item.IsMultiple && !item.Association.IsTransient && item.Association.Type == RunTimeAssociationType.Normal)
                AddIndex(new RunTimeIndex(this, [item], false, false, false, false));

        // Поиск индексов, определенных непосредственно в классификаторе (не в родительском). 
        // Создаем отдельный индекс lt даже если сформированный индекс с таким же составом свойств уже есть 
        // из-за необходимости максимально точного сравнения для копирования
        var members = AllMembers.Where(m => m.PersistentIsIndexed);
        // Members are grouped by their index group; a member with no group (0) gets an index of
        // its own. The index is unique only if every member in the group is marked unique. It is
        // built even when an index on the same members already exists.
        foreach (var groupedMembers in members.GroupBy(m => m.PersistentIndexGroup == 0 ? (object)m : m.PersistentIndexGroup))
        {
            var membersList = groupedMembers.OrderBy(m => m.PersistentIndexGroupPosition).ToList();
            var isUnique = membersList.All(m => m.PersistentIsUnique);
            AddIndex(new RunTimeIndex(this, membersList, false, isUnique, true, false));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Collections;
using Model = Welletec.Reports.DataModels;

namespace Welletec.Reports;

/// <summary>
/// Атрибут.
/// </summary>
public abstract class Attribute :
    StatefulElement
{
    /// <summary>
    /// Инициализация сущности <see cref="Attribute"/>.
    /// </summary>
    /// <param name="name">Имя атрибута.</param>
    /// <param name="valueType">Тип значения.</param>
    /// <param name="owner">Владелец.</param>
    /// <exception cref="ArgumentException"/>
    /// <exception cref="ArgumentNullException"/>
    protected Attribute(string name, AttributeValueType valueType, StatefulElement owner)
        : base(StatefulElementState.New)
    {
        // Rejects null, empty and whitespace-only names.
        if (string.IsNullOrWhiteSpace(name))
            throw new ArgumentException("Value cannot be null or whitespace.", nameof(name));

        // Interned so every attribute with the same name shares one string instance.
        Name = string.Intern(name);
        ValueType = valueType;
        // A null owner throws before any field is set.
        Owner = owner ?? throw new ArgumentNullException(nameof(owner));

        _DisplayName = string.Empty;
        _IsReadOnly = false;
        _IsSystem = false;
    }

    /// <summary>
    /// Инициализация сущности <see cref="Attribute"/> может осуществляться только библиотекой.
    /// </summary>
    /// <param name="data">Данные атрибута.</param>
    /// <param name="owner">Владелец.</param>
    /// <exception cref="ArgumentNullException"/>
    private protected Attribute(Model.Attribute data, StatefulElement owner) : base(StatefulElementState.Normal)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        Owner = owner ?? throw new ArgumentNullException(nameof(owner));

        // The name is not checked here, unlike the public constructor; a null Name in the data
        // fails inside string.Intern.
        Name = string.Intern(data.Name!);
        ValueType = data.ValueType;
        _DisplayName = data.DisplayName!;
        _IsReadOnly = data.IsReadOnly;
        _IsSystem = data.IsSystem;
    }

    /// <summary>
    /// Наименование атрибута.
    /// </summary>
    public string DisplayName
    {
        get => _DisplayName;
        // Null, empty or whitespace-only input is stored as an empty string, so DisplayName is
        // never null.
        set => this.SetField(ref _DisplayName, string.IsNullOrWhiteSpace(value) ? string.Empty : value,
            () => AvailabilityChecker.Check(this));
    }

    /// <summary>
    /// Имя атрибута.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Элемент, в котором содержится свойство.
    /// </summary>
    public StatefulElement Owner { get; }

    /// <summary>
    /// Тип значения.
    /// </summary>
    public AttributeValueType ValueType { get; }

    /// <summary>
    /// Значение.
    /// </summary>
    public abstract object? Value { get; set; }

    /// <summary>
    /// Является ли атрибут доступным только для чтения.
    /// </summary>
    public bool IsReadOnly
    {
        get => _IsReadOnly;
        set => this.SetField(ref _IsReadOnly, value, () => AvailabilityChecker.Check(this));
    }

    /// <summary>
    /// Является ли атрибут системным.
    /// </summary>
    public bool IsSystem
    {
        get => _IsSystem;
        set => this.SetField(ref _IsSystem, value, () => AvailabilityChecker.Check(this));
    }

    /// <summary>
    /// Попытка установить значение для атрибута из текстового представления.
    /// </summary>
    /// <param name="value">Текстовое представление значения.</param>
    /// <exception cref="InvalidOperationException"/>
    public void ParseValue(string value)
    {
        try
        {
            switch (ValueType)
            {
                case AttributeValueType.None:
                    // The None type takes the text as is; NullAttribute discards anything written
                    // to Value, so parsing never fails here.
                    Value = value;
                    break;

                case AttributeValueType.Boolean:
                    // The Convert calls here use the current culture, so "1,5" and "1.5" parse
                    // differently on different machines.
                    Value = System.Convert.ToBoolean(value);
                    break;

                case AttributeValueType.Integer:
                    Value = System.Convert.ToInt32(value);
                    break;

                case AttributeValueType.Double:
                    Value = System.Convert.ToDouble(value);
                    break;

                case AttributeValueType.String:
                    Value = value;
                    break;

                case AttributeValueType.Binary:
                    // Binary text is stored as its UTF-16 bytes, two per character: "AB" becomes 4
                    // bytes.
                    Value = System.Text.Encoding.Unicode.GetBytes(value);
                    break;
            }
        }
        catch (Exception e)
        {
            // Any parse or type failure, including from a Value setter, is rethrown with the text
            // and attribute name.
            throw new InvalidOperationException(string.Format(Resources.FailedToSetValueToAttribute, value, Name), e);
        }
    }

    internal virtual Model.Attribute ToDataModel()
    {
        return new Model.Attribute
        {
            Name = Name,
            ValueType = ValueType,
            DisplayName = _DisplayName,
            Value = Value,
            IsReadOnly = _IsReadOnly,
            IsSystem = _IsSystem,
        };
    }

    /// <summary>
    /// Событие, вызываемое при изменении состояния объекта.
    /// </summary>
    protected override void OnStateChangedOverride()
    {
        // Only the Changed state is passed up, so editing an attribute marks its owner changed;
        // other states stay on the attribute.
        if (State == StatefulElementState.Changed)
            Owner.SetState(StatefulElementState.Changed);
    }

    private string _DisplayName;
    private bool _IsReadOnly;
    private bool _IsSystem;
}

/// <summary>
/// Коллекция атрибутов.
/// </summary>
public class AttributeCollection : ProtectedObservableCollection<Attribute>
{
    /// <summary>
    /// Инициализация коллекции.
    /// </summary>
    /// <param name="owner">Владелец.</param>
    /// <exception cref="ArgumentNullException"/>
    internal AttributeCollection(StatefulElement owner)
    {
        if (owner == null)
            throw new ArgumentNullException(nameof(owner));

        Owner = owner;

        Owner.StateChanged += OnOwnerStateChanged;
    }

    /// <summary>
    /// Инициализация коллекции может осуществляться только библиотекой.
    /// </summary>
    /// <param name="data">Список атрибутов.</param>
    /// <param name="owner">Владелец.</param>
    /// <exception cref="ArgumentNullException"/>
    internal AttributeCollection(List<Model.Attribute> data, StatefulElement owner)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        if (owner == null)
            throw new ArgumentNullException(nameof(owner));

        Owner = owner;

        foreach (var item in data)
        {
            // The check is exact and case-sensitive, so the first entry of a name wins and later
            // exact duplicates are skipped; names that differ only in case are both loaded.
            if (!Contains(item.Name!))
                Add(AttributeFactory.Create(item, owner));
        }

        // The handler is attached after loading, so no owner state change occurs while the
        // collection is being filled.
        Owner.StateChanged += OnOwnerStateChanged;
    }

    /// <summary>
    /// Владелец коллекции.
    /// </summary>
    public StatefulElement Owner { get; }

    /// <summary>
    /// Обращение к атрибуту по наименованию.
    /// </summary>
    /// <param name="name">Наименование.</param>
    /// <returns>Атрибут или <see langword="null"/>.</returns>
    /// <exception cref="ArgumentNullException"/>
    public Attribute? this[string name]
    {
        get
        {
            // An empty name throws ArgumentNullException, not ArgumentException; lookup itself is
            // case-sensitive.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            return this.FirstOrDefault(item => item.Name == name);
        }
    }

    /// <summary>
    /// Добавление атрибута.
    /// </summary>
    /// <param name="name">Имя атрибута.</param>
    /// <param name="valueType">Тип данных значения атрибута.</param>
    /// <returns>Созданный атрибут.</returns>
    /// <exception cref="ArgumentException"/>
    /// <exception cref="ArgumentNullException"/>
    /// <exception cref="DuplicatedItemException"/>
    /// <exception cref="ElementDestroyedException"/>
    public Attribute Add(string name, AttributeValueType valueType)
    {
        if (string.IsNullOrEmpty(name))
            throw new ArgumentNullException(nameof(name));

        if (Owner.State == StatefulElementState.Destroyed)
            throw new ElementDestroyedException();

        // Duplicates are checked ignoring case, while the indexer and Contains match exact case.
        if (this.Any(item => string.Compare(item.Name, name, StringComparison.OrdinalIgnoreCase) == 0))
            throw new DuplicatedItemException(name);

        Attribute result = AttributeFactory.Create(name, valueType, Owner);

        Add(result);

        // The owner is marked changed only after the new attribute is in the collection.
        Owner.SetState(StatefulElementState.Changed);

        return result;
    }

    /// <summary>
    /// Проверка наличия атрибута в коллекции по его имени.
    /// </summary>
    /// <param name="name">Имя.</param>
    /// <returns><see langword="true"/>, если атрибут есть; иначе <see langword="false"/>.</returns>
    public bool Contains(string name)
    {
        if (string.IsNullOrEmpty(name))
            return false;

        return this.FirstOrDefault(item => item.Name == name) != null;
    }

    /// <summary>
    /// Перемещение атрибута в коллекции.
    /// </summary>
    /// <param name="oldIndex">Старый индекс.</param>
    /// <param name="newIndex">Новый индекс.</param>
    public new void Move(int oldIndex, int newIndex)
    {
        if (Owner.State == StatefulElementState.Destroyed)
            throw new ElementDestroyedException();

        base.Move(oldIndex, newIndex);

        Owner.SetState(StatefulElementState.Changed);
    }

    /// <summary>
    /// Удаление атрибута.
    /// </summary>
    /// <param name="item">Удаляемый атрибут.</param>
    /// <returns><see langword="true"/>, если атрибут удалён; иначе - <see langword="false"/>.</returns>
    public new bool Remove(Attribute? item)
    {
        if (item == null)
            return false;

        if (Owner.State == StatefulElementState.Destroyed)
            throw new ElementDestroyedException();

        bool result = base.Remove(item);

        // A failed removal leaves the owner state unchanged.
        if (result)
            Owner.SetState(StatefulElementState.Changed);

        return result;
    }

    /// <summary>
    /// Добавление атрибута может осуществляться только библиотекой.
    /// </summary>
    /// <param name="item">Добавляемый атрибут.</param>
    /// <exception cref="ArgumentNullException"/>
    internal new void Add(Attribute item)
    {
        // Internal Add performs no destroyed or duplicate checks and does not mark the owner
        // changed; callers that need these go through the public Add.
        if (item == null)
            throw new ArgumentNullException(nameof(item));

        base.Add(item);
    }

    /// <summary>
    /// Обработчик события, вызываемого при изменении состояния владельца коллекции.
    /// </summary>
    /// <param name="sender">Владелец, в котором произошло событие.</param>
    /// <param name="args">Аргументы.</param>
    private void OnOwnerStateChanged(object? sender, EventArgs args)
    {
        if (Owner.State == StatefulElementState.Destroyed)
        {
            // On destruction, CollectionChanged subscribers are removed first, so the Clear that
            // follows raises no notifications.
            Globals.ClearEventInvocations(this, nameof(CollectionChanged));
            Clear();
        }
    }
}

/// <summary>
/// Бинарный атрибут.
/// </summary>
public class BinaryAttribute : Attribute
{
    /// <summary>
    /// Инициализация сущности <see cref="BinaryAttribute"/>.
    /// </summary>
    /// <param name="name">Имя атрибута.</param>
    /// <param name="owner">Владелец.</param>
    internal BinaryAttribute(string name, StatefulElement owner) : base(name, AttributeValueType.Binary, owner)
    {
        _Value = [];
    }

    /// <summary>
    /// Инициализация сущности <see cref="BinaryAttribute"/>.
    /// </summary>
    /// <param name="data">Данные атрибута.</param>
    /// <param name="owner">Владелец.</param>
    /// <exception cref="ArgumentException"/>
    /// <exception cref="ArgumentNullException"/>
    internal BinaryAttribute(Model.Attribute data, StatefulElement owner) : base(data, owner)
    {
        if (data.ValueType != AttributeValueType.Binary)
            throw new ArgumentOutOfRangeException(nameof(data));

        // Any non-byte[] stored value loads as an empty array, so Value is never null.
        _Value = data is { Value: byte[] } ? (byte[])data.Value : [];
    }

    /// <summary>
    /// Значение.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException"/>
    public override object? Value
    {
        get => _Value;
        set
        {
            // Null is stored as an empty array; any other non-byte[] value throws.
            value ??= Array.Empty<byte>();

            if (value is not byte[] raw)
                throw new ArgumentOutOfRangeException(nameof(value));

            this.SetField(ref _Value, raw, () => AvailabilityChecker.Check(this));
        }
    }

    internal override Model.Attribute ToDataModel()
    {
        return base.ToDataModel();
    }

    private byte[] _Value;
}

/// <summary>
/// Атрибут логического типа данных.
/// </summary>
public class BooleanAttribute : Attribute
{
    /// <summary>
    /// Инициализация сущности <see cref="BooleanAttribute"/>.
    /// </summary>
    /// <param name="name">Имя атрибута.</param>
    /// <param name="owner">Владелец.</param>
    internal BooleanAttribute(string name, StatefulElement owner)
        : base(name, AttributeValueType.Boolean, owner)
    {
    }

    /// <summary>
    /// Инициализация сущности <see cref="BooleanAttribute"/>.
    /// </summary>
    /// <param name="data">Данные атрибута.</param>
    /// <param name="owner">Владелец.</param>
    /// <exception cref="ArgumentException"/>
    /// <exception cref="ArgumentNullException"/>
    internal BooleanAttribute(Model.Attribute data, StatefulElement owner) : base(data, owner)
    {
        if (data.ValueType != AttributeValueType.Boolean)
            throw new ArgumentOutOfRangeException(nameof(data));

        // A missing or non-bool stored value loads as false.
        _Value = data is { Value: bool } ? (bool)data.Value : false;
    }

    /// <summary>
    /// Значение.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException"/>
    public override object? Value
    {
        get => _Value;
        set
        {
            bool b;

            if (value is bool valueBoolean)
                b = valueBoolean;
            else
                throw new ArgumentOutOfRangeException(nameof(value));

            this.SetField(ref _Value, b, () => AvailabilityChecker.Check(this));
        }
    }

    internal override Model.Attribute ToDataModel()
    {
        return base.ToDataModel();
    }

    private bool _Value;
}

/// <summary>
/// Атрибут вещественного типа данных.
/// </summary>
public class DoubleAttribute : Attribute
{
    /// <summary>
    /// Инициализация сущности <see cref="DoubleAttribute"/>.
    /// </summary>
    /// <param name="name">Имя атрибута.</param>
    /// <param name="owner">Владелец.</param>
    internal DoubleAttribute(string name, StatefulElement owner) : base(name, AttributeValueType.Double, owner)
    {
        _MinValue = double.MinValue;
        _MaxValue = double.MaxValue;
        AllowableValues = [];
    }

    /// <summary>
    /// Инициализация сущности <see cref="DoubleAttribute"/>.
    /// </summary>
    /// <param name="data">Данные атрибута.</param>
    /// <param name="owner">Владелец.</param>
    /// <exception cref="ArgumentNullException"/>
    /// <exception cref="ArgumentOutOfRangeException"/>
    internal DoubleAttribute(Model.Attribute data, StatefulElement owner) : base(data, owner)
    {
        if (data.ValueType != AttributeValueType.Double)
            throw new ArgumentOutOfRangeException(nameof(data));

        // Only a boxed double is accepted; a stored int or other numeric type loads as 0, and min
        // and max fall back to the full double range the same way.
        if (data.Value is double valueDouble)
            _Value = valueDouble;
        else
            _Value = 0;

        if (data.MinValue is double minDouble)
            _MinValue = minDouble;
        else
            _MinValue = double.MinValue;

        if (data.MaxValue is double maxDouble)
            _MaxValue = maxDouble;
        else
            _MaxValue = double.MaxValue;

        AllowableValues = [];
        AllowableValues.AddRange(data.AllowableValues.OfType<double>());
    }

    /// <summary>
    /// Значение.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException"/>
    public override object? Value
    {
        get => _Value;
        set
        {
            double d;

            // Only a boxed double is accepted; a boxed int such as 5 throws rather than
            // converting.
            if (value is double valueDouble)
                d = valueDouble;
            else
                throw new ArgumentOutOfRangeException(nameof(value));

            this.SetField(ref _Value, d, () => AvailabilityChecker.Check(this));
        }
    }

    public double MinValue
    {
        get => _MinValue;
        set
        {
            if (!this.SetField(ref _MinValue, value, () => AvailabilityChecker.Check(this)))
                return;

            // Lowering the value to fit is a direct field write, so it skips SetField and its
            // checks; the value is not clamped when the constructor loads it.
            if (_Value < _MinValue)
                _Value = _MinValue;
        }
    }

    public double MaxValue
    {
        get => _MaxValue;
        set
        {
            if (!this.SetField(ref _MaxValue, value, () => AvailabilityChecker.Check(this)))
                return;

            // With max lowered from 100 to 50 and value 80, the value becomes 50 without going
            // through the Value setter.
            if (_Value > _MaxValue)
                _Value = _MaxValue;
        }
    }

    public List<double> AllowableValues { get; }

    internal override Model.Attribute ToDataModel()
    {
        var result = base.ToDataModel();

        result.MinValue = _MinValue;
        result.MaxValue = _MaxValue;
        // Allowable values are not checked against min or max, or against the value.
        result.AllowableValues.AddRange(AllowableValues.Cast<object>());

        return result;
    }

    private double _Value;
    private double _MinValue;
    private double _MaxValue;
}

/// <summary>
/// Атрибут целочисленного типа данных.
/// </summary>
public class IntegerAttribute : Attribute
{
    /// <summary>
    /// Инициализация сущности <see cref="IntegerAttribute"/>.
    /// </summary>
    /// <param name="name">Имя атрибута.</param>
    /// <param name="owner">Владелец.</param>
    internal IntegerAttribute(string name, StatefulElement owner) : base(name, AttributeValueType.Integer, owner)
    {
        _MinValue = int.MinValue;
        _MaxValue = int.MaxValue;
        AllowableValues = [];
    }

    /// <summary>
    /// Инициализация сущности <see cref="IntegerAttribute"/>.
    /// </summary>
    /// <param name="data">Данные атрибута.</param>
    /// <param name="owner">Владелец.</param>
    /// <exception cref="ArgumentNullException"/>
    /// <exception cref="ArgumentOutOfRangeException"/>
    internal IntegerAttribute(Model.Attribute data, StatefulElement owner) : base(data, owner)
    {
        if (data.ValueType != AttributeValueType.Integer)
            throw new ArgumentOutOfRangeException(nameof(data));

        // Only a boxed int is accepted; a stored long or double loads as 0, and min and max fall
        // back to the full int range.
        if (data.Value is int valueInt)
            _Value = valueInt;
        else
            _Value = 0;

        if (data.MinValue is int minInt)
            _MinValue = minInt;
        else
            _MinValue = int.MinValue;

        if (data.MaxValue is int maxInt)
            _MaxValue = maxInt;
        else
            _MaxValue = int.MaxValue;

        AllowableValues = [];
        AllowableValues.AddRange(data.AllowableValues.OfType<int>());
    }

    /// <summary>
    /// Значение.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException"/>
    public override object? Value
    {
        get => _Value;
        set
        {
            int i;

            if (value is int valueInt)
                i = valueInt;
            else
                throw new ArgumentOutOfRangeException(nameof(value));

            this.SetField(ref _Value, i, () => AvailabilityChecker.Check(this));
        }
    }

    public int MinValue
    {
        get => _MinValue;
        set
        {
            if (!this.SetField(ref _MinValue, value, () => AvailabilityChecker.Check(this)))
                return;

            // Lowering the value to fit is a direct field write, so it skips SetField and its
            // checks.
            if (_Value < _MinValue)
                _Value = _MinValue;
        }
    }

    public int MaxValue
    {
        get => _MaxValue;
        set
        {
            if (!this.SetField(ref _MaxValue, value, () => AvailabilityChecker.Check(this)))
                return;

            // With max set to 10 and value 25, the value becomes 10 without going through the
            // Value setter.
            if (_Value > _MaxValue)
                _Value = _MaxValue;
        }
    }

    public List<int> AllowableValues { get; }

    internal override Model.Attribute ToDataModel()
    {
        var result = base.ToDataModel();

        result.MinValue = _MinValue;
        result.MaxValue = _MaxValue;
        result.AllowableValues.AddRange(AllowableValues.Cast<object>());

        return result;
    }

    private int _Value;
    private int _MinValue;
    private int _MaxValue;
}

/// <summary>
/// Атрибут без типа данных.
/// </summary>
public class NullAttribute : Attribute
{
    /// <summary>
    /// Инициализация сущности <see cref="NullAttribute"/>.
    /// </summary>
    /// <param name="name">Имя атрибута.</param>
    /// <param name="owner">Владелец.</param>
    internal NullAttribute(string name, StatefulElement owner) : base(name, AttributeValueType.None, owner)
    {
    }

    /// <summary>
    /// Инициализация сущности <see cref="NullAttribute"/>.
    /// </summary>
    /// <param name="data">Данные атрибута.</param>
    /// <param name="owner">Владелец.</param>
    /// <exception cref="ArgumentException"/>
    /// <exception cref="ArgumentNullException"/>
    internal NullAttribute(Model.Attribute data, StatefulElement owner) : base(data, owner)
    {
        if (data.ValueType != AttributeValueType.None)
            throw new ArgumentOutOfRangeException(nameof(data));
    }

    /// <summary>
    /// Значение.
    /// </summary>
    public override object? Value
    {
        // Always returns null; anything assigned is discarded.
        get => null;
        set
        {
        }
    }
}

/// <summary>
/// Атрибут строкового типа данных.
/// </summary>
public class StringAttribute : Attribute
{
    /// <summary>
    /// Инициализация сущности <see cref="StringAttribute"/>.
    /// </summary>
    /// <param name="name">Имя атрибута.</param>
    /// <param name="owner">Владелец.</param>
    internal StringAttribute(string name, StatefulElement owner) : base(name, AttributeValueType.String, owner)
    {
        AllowableValues = [];
        _Value = string.Empty;
    }

    /// <summary>
    /// Инициализация сущности <see cref="StringAttribute"/>.
    /// </summary>
    /// <param name="data">Данные атрибута.</param>
    /// <param name="owner">Владелец.</param>
    /// <exception cref="ArgumentException"/>
    /// <exception cref="ArgumentNullException"/>
    internal StringAttribute(Model.Attribute data, StatefulElement owner) : base(data, owner)
    {
        if (data.ValueType != AttributeValueType.String)
            throw new ArgumentOutOfRangeException(nameof(data));

        // A non-string stored value loads as an empty string.
        if (data.Value is string valueString)
            _Value = valueString;
        else
            _Value = string.Empty;

        AllowableValues = [];
        AllowableValues.AddRange(data.AllowableValues.OfType<string>());
    }

    /// <summary>
    /// Значение.
    /// </summary>
    public override object? Value
    {
        get => _Value;
        set
        {
            // Null is stored as an empty string; any other non-string value throws.
            value ??= string.Empty;

            if (value is not string str)
                throw new ArgumentOutOfRangeException(nameof(value));

            this.SetField(ref _Value, str, () => AvailabilityChecker.Check(this));
        }
    }

    public List<string> AllowableValues { get; }

    internal override Model.Attribute ToDataModel()
    {
        var result = base.ToDataModel();

        result.AllowableValues.AddRange(AllowableValues);

        return result;
    }

    private string _Value;
}

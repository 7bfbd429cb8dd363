/*
 * Exposes typed handles to attributes and roles of runtime interfaces from the engine's runtime
 * model, through four static proxy classes. Each class finds its interface by a fixed Guid in
 * RunTimeInterface(). Every property calls that method again, reads one entry of AllMembers at a
 * fixed position and casts it to IRunTimeAttribute or IRunTimeRole. The classes keep no state of
 * their own, so no call order is needed beyond what the runtime model needs to answer
 * GetRunTimeInterface. Each getter is correct only while its hard-coded index matches the member
 * order of the interface in the model.
 */
using System;

namespace Welletec.Polynom.Wrapper.Properties
{  
  /// <summary>
  /// DataProxy интерфейса Ограниченные списки и вариантов пользовательских настроек
  /// Подпись без вложенных проекций: Subject~0~AHDAAAAAAACB5gQAAJCAIIBOAPAAA~1~Assource~2~RootGuid~3~899d212d-f7ad-f267-b292-d6c982b91976~4~RU~5~baseinterface0~6~intf-base-restricted-list-user-op~7~True~8~Interface~9~1~10~2~11~False~12~True~13~~14~~15~baseinterface0~16~intf-base-restricted-list-user-op~17~2025-04-16 08:33:45~18~2023-10-13 15:08:29~19~ucProperties.ConstructProperties(this, null);~20~~21~~22~~29~False~31~0001-01-01 00:00:00~32~0001-01-01 00:00:00~17698~~
  /// </summary>
  public static class IRestrictedListUserOptionsDataProxy
  {
    /// <summary>
    /// Looks up this proxy's runtime interface by passing a constant Guid to the runtime model
    /// factory. The string is parsed on every call, and Guid.Parse throws FormatException for
    /// malformed text, so the literal must stay a valid Guid.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
    {
      return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("899d212d-f7ad-f267-b292-d6c982b91976"));
    }
    
    /// <summary>
    /// Атрибут "Разрешить использование для всех"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute  AttributeIsSuitableForAllRestrictedLists
    {
      // The first index read here is 1, and this class does not expose index 0 of AllMembers. Each
      // get repeats the interface lookup, so reading several properties costs one lookup per read.
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[1]; }
    }
    /// <summary>
    /// Атрибут "Исключить из использования для всех"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute  AttributeIsWithoutAllRestrictedLists
    {
      // If the model reorders its members, this returns a different attribute. If the entry at
      // index 2 is not an IRunTimeAttribute, the explicit cast throws InvalidCastException.
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[2]; }
    }
    /// <summary>
    /// Роль "Ролевой доступ к настройке"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole  RoleRestrictedListRoles
    {
      // Attributes sit at indices 1 and 2 and roles at 3 and 4, so the cast type at each position
      // must follow the interface's own member layout.
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[3]; }
    }
    /// <summary>
    /// Роль "Ролевой доступ к пользовательским настройкам"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole  RoleAdditionalUserOptionsRestrictedListRolesData
    {
      // This is the highest index this class reads, and there is no bounds check, so the interface
      // must expose at least five members for this getter to succeed.
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[4]; }
    }
  }
}

namespace Welletec.Polynom.Wrapper.Properties
{  
  /// <summary>
  /// DataProxy интерфейса Ролевой доступ к пользовательским настройкам набора ограниченных списков
  /// Подпись без вложенных проекций: Subject~0~AHDAAAAAAAC1dQQAAJCAOIBPAPAAA~1~Assource~2~RootGuid~3~81160496-c05b-92d3-e583-5248ad6bdcfd~4~RU~5~intf-restrict-list-user-options-role-baseobject0~6~intf-restrict-list-user-options-role-baseobject~7~True~8~ProjectionInterface~9~154~10~1~11~False~12~True~13~~14~~15~intf-restrict-list-user-options-role-baseobject0~16~intf-restrict-list-user-options-role-baseobject~17~2025-04-16 08:23:40~18~2023-10-13 15:08:29~19~~20~~21~~22~~29~False~31~0001-01-01 00:00:00~32~0001-01-01 00:00:00~17698~~
  /// </summary>
  public static class IAdditionalUserOptionsRestrictedListRolesDataProxy
  {
    /// <summary>
    /// This is a separate lookup with its own Guid, so the members below are indexed against this
    /// interface, not the one in the previous class.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
    {
      return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("81160496-c05b-92d3-e583-5248ad6bdcfd"));
    }
    
    /// <summary>
    /// Роль "Пользовательские опции"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole  RoleAdditionalUserOptions
    {
      // Members of this proxy start at index 0, unlike the previous proxy, which begins at 1.
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[0]; }
    }
    /// <summary>
    /// Роль "Ролевой доступ к настройке"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole  RoleRestrictedListRoles
    {
      // The name RoleRestrictedListRoles also appears in IRestrictedListUserOptionsDataProxy, but
      // this one reads index 1 of a different interface, so the two can return different role
      // objects. Qualify the class name when calling.
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[1]; }
    }
  }
}

namespace Welletec.Polynom.Wrapper.Properties
{  
  /// <summary>
  /// DataProxy интерфейса Номер и Владелец номера
  /// Подпись без вложенных проекций: Subject~0~AHDAAAAAAACa8QIAAJCAAIBOAPAAA~1~Assource~2~RootGuid~3~2e7b6dab-1045-4c36-bbdd-6daa60e08f7f~4~RU~5~baseinterface41~6~intf_serialnumberowner~7~True~8~Interface~9~1~10~2~11~False~12~True~13~~14~~15~baseinterface41~16~intf_serialnumberowner~17~2024-10-25 13:08:39~18~2024-10-25 13:08:39~19~serialNumber.GetTypedData<ISerialNumberOwnerData>();~20~~21~~22~~29~False~31~0001-01-01 00:00:00~32~0001-01-01 00:00:00~17698~~
  /// </summary>
  public static class ISerialNumberOwnerDataProxy
  {
    /// <summary>
    /// Looks up the interface behind this proxy, from which only index 0 is read.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
    {
      return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("2e7b6dab-1045-4c36-bbdd-6daa60e08f7f"));
    }
    
    /// <summary>
    /// Роль "Номера учетных единиц"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole  RoleSerialNumbers
    {
      // The entry at index 0 is a role here, so the cast to IRunTimeRole must match the first
      // member of this interface.
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[0]; }
    }
  }
}

namespace Welletec.Polynom.Wrapper.Properties
{  
  /// <summary>
  /// DataProxy интерфейса Коды и номера УЕ
  /// Подпись без вложенных проекций: Subject~0~AHDAAAAAAADHeAIAAJCAAIBOAPAAA~1~Assource~2~RootGuid~3~3d969fd9-a2a2-5177-7d21-689791a01a77~4~RU~5~baseinterface11~6~intf_security_serialnumber~7~True~8~Interface~9~4~10~6~11~False~12~True~13~~14~~15~baseinterface11~16~intf_security_serialnumber~17~2024-10-25 13:08:39~18~2024-10-25 13:08:39~19~serialNumber.GetTypedData<ISerialNumbersData>();~20~~21~~22~~29~False~31~0001-01-01 00:00:00~32~0001-01-01 00:00:00~17698~~
  /// </summary>
  public static class ISerialNumbersDataProxy
  {
    /// <summary>
    /// Looks up the largest member set used in this file: four attributes at indices 0 to 3,
    /// followed by four roles at indices 4 to 7.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
    {
      return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("3d969fd9-a2a2-5177-7d21-689791a01a77"));
    }
    
    /// <summary>
    /// Атрибут "Шифр документа"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute  AttributeVaultNumber
    {
      // Attribute positions 0 to 3 come before any role, so inserting a member ahead of them in
      // the model shifts every getter below by one.
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[0]; }
    }
    /// <summary>
    /// Атрибут "Обозначение документа"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute  AttributeReferenceNumber
    {
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[1]; }
    }
    /// <summary>
    /// Атрибут "Код классификации"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute  AttributeCatalogNumber
    {
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[2]; }
    }
    /// <summary>
    /// Атрибут "Код вида документа"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute  AttributeGroupNumber
    {
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[3]; }
    }
    /// <summary>
    /// Роль "Владелец номера"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole  RoleSerialNumberOwner
    {
      // This is the first role position, and from here on the casts switch from IRunTimeAttribute
      // to IRunTimeRole.
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[4]; }
    }
    /// <summary>
    /// Роль "Классификация"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole  RoleCatalog
    {
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[5]; }
    }
    /// <summary>
    /// Роль "Вид документа"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole  RoleGroup
    {
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[6]; }
    }
    /// <summary>
    /// Роль "Номенклатура дел"
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole  RoleReference
    {
      // This is the highest index in this file, so the interface must expose at least eight
      // members or this getter fails when accessed.
      get { return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[7]; }
    }
  }
}

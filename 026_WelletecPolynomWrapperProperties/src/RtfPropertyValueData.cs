/*
 * Gives typed access to an Rtf value object's runtime-model metadata and data. RunTimeClass looks
 * up the classifier registered for this type, and each static accessor picks one member of that
 * classifier's AllMembers list by fixed position. The instance properties RtfValue, Signature and
 * TextValue read and write through the inherited GetMemberValue and SetMemberValue, keyed by those
 * accessors. So every get or set first resolves the class and then the member.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary> Описатель Rtf содержимого документа.</summary>
  public class RtfPropertyValueData
    : Wrapper.Properties.PropValueData,
        Wrapper.Properties.IRtfPropertyValueData
    {
        /// <summary> Конструктор.</summary>
        protected RtfPropertyValueData(Engine.Core.Interfaces.ICoreObjectManager objectManager, Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier, Engine.Core.Entity.CoreObjectStorageType storageType = Engine.Core.Entity.CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Existent) : base(objectManager, cls, identifier, storageType, state) {}

        /// <summary> Класс данного объекта в информационной модели.</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
        {
          // The lookup key is typeof(RtfPropertyValueData), fixed at compile time, so this static
          // method returns the same classifier even when reached through a derived type.
          return (Engine.Runtimemodel.Interfaces.IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(RtfPropertyValueData));
        }

        /// <summary> Атрибут "Хеш-код значения Rtf.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeHash
        {
          // Members are found by position, not by name: index 0 must be the hash attribute. If the
          // model's member order changes, this returns a different member, or the cast throws
          // InvalidCastException when that member is a role.
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
        }

        /// <summary> Роль "Описатель свойства, которому назначается значение.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropDef
        {
          // Index 1 must be a role, because the cast is to IRunTimeRole.
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[1]; }
        }

        /// <summary> Роль "Прямое значение свойства текущего объекта.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectPropValues
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[2]; }
        }

        /// <summary> Роль "Договорное значение свойства текущего объекта.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractPropValues
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[3]; }
        }

        /// <summary> Атрибут "Значение.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeRtfValue
        {
          // Index 4 is the attribute that RtfValue reads and writes.
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[4]; }
        }

        /// <summary> Атрибут "Значение для поиска и упорядочивания.".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeTextValue
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[5]; }
        }

        /// <summary> Атрибут "Сигнатура".</summary>
        static public Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeSignature
        {
          get { return (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[6]; }
        }

    
//--------------------------------------------------------------
// Свойства для удобства назначения:
         
    /// <summary>
    /// Значение.
    /// </summary>
    public string RtfValue
    {
      get
      {
        // The cast to string lets a stored null come back as null, while a non-string value throws
        // InvalidCastException.
        return (string) GetMemberValue(AttributeRtfValue);
      }

      set
      {
        SetMemberValue(AttributeRtfValue, value);
      }
    }

    /// <summary>
    /// Сигнатура.
    /// </summary>
    public System.Guid Signature
    {
      get
      {
        // Unboxing to Guid needs a boxed Guid: a stored null throws NullReferenceException, and
        // any other type throws InvalidCastException.
        return (System.Guid) GetMemberValue(AttributeSignature);
      }

      set
      {
        SetMemberValue(AttributeSignature, value);
      }
    }

    /// <summary>
    /// Значение для поиска и упорядочивания.
    /// </summary>
    public string TextValue
    {
      get
      {
        // The attribute at index 5 is read here, not the one at index 4 that RtfValue uses.
        return (string) GetMemberValue(AttributeTextValue);
      }

      set
      {
        SetMemberValue(AttributeTextValue, value);
      }
    }

  }
}

/*
 * Exposes an image property value as a typed wrapper over engine member storage. The static
 * accessors find this class's runtime metadata and pick members from AllMembers by fixed position.
 * The instance properties Signature, Size and Value pass those metadata members to GetMemberValue
 * and SetMemberValue, which come from the base class, and cast what comes back. Every index used
 * here must match the member order of the runtime class.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using System;

using Welletec.Polynom.Calc;

using Welletec.Polynom.Common.Subscriptions;

using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;

using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Sequences.Interfaces;

using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// ImagePropertyValueData Class
	/// </summary>
	public class ImagePropertyValueData : PropValueData, IImagePropertyValueData
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="objectManager">Менеджер CoreObject'ов</param>
		/// <param name="cls">Класс</param>
		/// <param name="identifier">Идентификатор объекта в системе</param>
		/// <param name="storageType">Тип хранения объекта</param>
		/// <param name="state">Состояние</param>
		protected ImagePropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Loaded) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <summary>
		/// Метакласс
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			// Looks up the classifier again on every call, keyed by this CLR type, and casts it to
			// IRunTimeClass.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ImagePropertyValueData));
		}




		/// <summary>
		/// Хеш значения
		/// </summary>
		public static IRunTimeAttribute AttributeHash
		{
			// Position 0 in this class's member list; a different member order at that position
			// makes the cast throw InvalidCastException.
			get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
		}

		/// <summary>
		/// Определение параметра
		/// </summary>
		public static IRunTimeRole RolePropDef
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; }
		}
		
		
		/// <summary>
		/// Прямые значения
		/// </summary>
		public static IRunTimeRole RoleDirectPropValues
		{
			// Position 2; each static accessor resolves the metadata again rather than caching it.
			get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; }
		}

		/// <summary>
		/// Договорные значения
		/// </summary>
		public static IRunTimeRole RoleContractPropValues
		{
			get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
		}

		/// <summary>
		/// Значение
		/// </summary>
		public static IRunTimeAttribute AttributeValue
		{
			get { return (IRunTimeAttribute)RunTimeClass().AllMembers[4]; }
		}

		/// <summary>
		/// Размер
		/// </summary>
		public static IRunTimeAttribute AttributeSize
		{
			get { return (IRunTimeAttribute)RunTimeClass().AllMembers[5]; }
		}
		
		/// <summary>
		/// Сигнатура
		/// </summary>
		public static IRunTimeAttribute AttributeSignature
		{
			// Position 6; the Signature property below reads and writes through this attribute.
			get { return (IRunTimeAttribute)RunTimeClass().AllMembers[6]; }
		}
		
		
		
		/// <summary>
		/// Сигнатура
		/// </summary>
		public new Guid Signature
		{
			// The stored object is unboxed to Guid, so a null or non-Guid value throws instead of
			// returning a default; the new keyword hides an inherited Signature member.
			get { return (Guid)GetMemberValue(AttributeSignature); }
			set { SetMemberValue(AttributeSignature, value); }
		}

		/// <summary>
		/// Размер
		/// </summary>
		public Int32 Size
		{
			// Unboxing needs a boxed Int32 exactly; a stored value of another numeric type would
			// throw.
			get { return (Int32)GetMemberValue(AttributeSize); }
			set { SetMemberValue(AttributeSize, value); }
		}		

		/// <summary>
		/// Значение
		/// </summary>
		public Byte[] Value
		{
			// Returns whatever array object the storage holds, cast without conversion.
			get { return (Byte[])GetMemberValue(AttributeValue); }
			set { SetMemberValue(AttributeValue, value); }
		}
	}
}

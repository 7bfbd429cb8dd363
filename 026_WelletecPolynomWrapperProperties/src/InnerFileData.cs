using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
	public class InnerFileData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, Welletec.Polynom.Wrapper.Properties.IInnerFileData
	{
		protected InnerFileData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Original )
			: base(objectManager, cls, identifier, storageType, state)
		{
		}
		
		public void Delete()
		{
			PrivateDelete();
		}
				
		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.InnerFileData));
		}
		
		public static IRunTimeAttribute AttributeBody
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
		}
		
		public static IRunTimeAttribute AttributeHash
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
		}
		
		public static IRunTimeAttribute AttributeSize
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[2];
			}
		}
		
		public static IRunTimeRole RoleFiles
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[3];
			}
		}
		
		/// <summary>
		/// Содержимое файла.
		/// </summary>
		public byte[] Body
		{
			get
			{
				return (byte[])GetMemberValue(AttributeBody);
			}
			set
			{
				SetMemberValue(AttributeBody, value);
			}
		}
		
		/// <summary>
		/// Hash-сумма содержимого файла.
		/// </summary>
		public int Hash
		{
			get
			{
				// This is an unboxing cast, so the stored value must be a boxed int. A null value
				// throws NullReferenceException, and any other boxed type throws
				// InvalidCastException.
				return (int)GetMemberValue(AttributeHash);
			}
			set
			{
				SetMemberValue(AttributeHash, value);
			}
		}
		
		/// <summary>
		/// Размер содержимого файла.
		/// </summary>
		public int Size
		{
			get
			{
				// Same unboxing rule as Hash. Nothing here derives Size or Hash from Body, so
				// callers must set all three consistently.
				return (int)GetMemberValue(AttributeSize);
			}
			set
			{
				SetMemberValue(AttributeSize, value);
			}
		}
		
		/// <summary>
		/// Файлы.
		/// </summary>
		public ICoreObjectWrapperCollection<IFileData> Files
		{
			get
			{
				// There is no setter, so the role value cannot be replaced through this wrapper.
				return (ICoreObjectWrapperCollection<IFileData>)GetMemberValue(RoleFiles);
			}
		}
	}
}

/*
 * Resolves a runtime interface by a fixed identifier and exposes its first five members, four as
 * attribute handles and the last as a role handle. Each property repeats both the lookup and the
 * index access.
 */
using System;

using Welletec.Polynom.Engine;
using Welletec.Polynom.Wrapper;


using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
	/// <summary>
	/// Данный класс предоставляет статический доступ к объектам RunTime-модели, специфичным для интерфейса IStringAttribute.
	/// </summary>
	public static class IStringAttributeDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("BE5D82AC-263A-E1D5-E664-FD99AC083064")); }
		/// <summary>
		/// Positions 0 to 3 must hold attributes and position 4 a role, or the explicit cast throws
		/// InvalidCastException.
		/// </summary>
		public static IRunTimeAttribute AttributeHash => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0];
		public static IRunTimeAttribute AttributeBigHash => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
		public static IRunTimeAttribute AttributeValue => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2];
		public static IRunTimeAttribute AttributeAttributeName => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3];
		public static IRunTimeRole RoleStringAttributeOwner => (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4];
	}
}

/*
 * Looks up a runtime interface by a fixed GUID and exposes three of its members as attributes.
 * Each property repeats the lookup and nothing is cached.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
	public static class IEnumWithDescriptionItemDataProxy
	{
		/// <summary>
		/// Members are read by position 1 to 3 and cast to attributes, so the model's member order
		/// decides which attribute each property returns.
		/// </summary>
		public static IRunTimeAttribute AttributeDescription => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1];
		public static IRunTimeAttribute AttributeHash => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2];
		public static IRunTimeAttribute AttributeBigHash => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3];

		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("4d73b107-1624-11a0-9e50-fd4406525f5c"));
		}
	}
}

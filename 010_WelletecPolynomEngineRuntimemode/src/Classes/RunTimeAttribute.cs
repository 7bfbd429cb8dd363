/*
 * Serves as the abstract base for runtime attributes. The metamodel constructor reads the
 * persistence flag and the always-fetch and delayed-fetch stereotypes; the name-only constructor
 * leaves both fetch flags false. IsIdentifier is set within the assembly, HashAttributes starts
 * empty, and subclasses assign TargetType.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Metamodel.Extensions;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Reflection.PortableExecutable;
using System.Linq.Expressions;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
	internal abstract class RunTimeAttribute : RunTimeClassifierMember, IRunTimeAttribute
	{
		protected RunTimeAttribute(IRunTimeClassifier? owner, string name) : base(owner, name)
		{
		}

		protected RunTimeAttribute(IRunTimeClassifier? owner, IClassAttribute source) : base(owner, source)
		{
			IsPersistent = source.IsPersistent;
			IsAlwaysFetch = source.GetStereoTypeInstance<IsAlwaysFetch>() != null;
			IsDelayedFetch = source.GetStereoTypeInstance<IsDelayedFetch>() != null;
		}

		public bool IsAlwaysFetch { get; }
		public bool IsDelayedFetch { get; }
		public bool IsIdentifier { get; internal set; }
		public IList<IRunTimeAttribute> HashAttributes { get; } = [];
		public bool HasHashAttributes => HashAttributes.Count > 0;
		public Type TargetType { get; protected set; } = null!;
	}
}

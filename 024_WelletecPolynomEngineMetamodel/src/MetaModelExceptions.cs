/*
 * Defines an abstract base exception for the metamodel and two concrete kinds that only pass their
 * message to it.
 */
using System;

namespace Welletec.Polynom.Engine.Metamodel
{
	public abstract class MetaModelException : Exception
	{
		protected MetaModelException(string message) : base(message) { }
	}

	public class InvalidArgument : MetaModelException
	{
		public InvalidArgument(string message) : base(message) { }
	}

	public class InvalidOperation : MetaModelException
	{
		public InvalidOperation(string message) : base(message) { }
	}
}

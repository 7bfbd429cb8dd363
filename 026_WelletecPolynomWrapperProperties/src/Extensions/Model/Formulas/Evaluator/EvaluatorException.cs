/*
 * An exception type whose single constructor passes a message to Exception.
 */
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator
{
	class EvaluatorException : Exception
	{
		public EvaluatorException(string message) : base(message)
		{
		}
	}
}

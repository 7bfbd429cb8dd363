/*
 * Exception tied to one core object, whose message names the object's runtime class, its ObjectId
 * and an optional extra note.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
	public class CoreObjectException : CoreException
	{
		private string _additional;
		public CoreObjectException(ICoreObject coreObject, string additional) { CoreObject = coreObject; Additional = additional; }
		public CoreObjectException(ICoreObject coreObject, string additional, System.Exception innerException)
			: base(string.Empty, innerException)
		{
			CoreObject = coreObject; Additional = additional;
		}
		public ICoreObject CoreObject { get; }
		/// <summary>
		/// A non-empty note gets a leading dot, so "locked" reads ".locked", while an empty note
		/// adds nothing.
		/// </summary>
		public string Additional { get => _additional != string.Empty ? "." + _additional : string.Empty; private set => _additional = value; }
		public override string Message => string.Format("Class: \"{0}\" Id: {1} {2}", CoreObject.GetType().Name, CoreObject.ObjectId, Additional);
	}
}

/*
 * Interns strings through a soft-reference internator using the default string comparer; null
 * returns null and the empty string returns string.Empty without being stored.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Common.Internator
{
    public sealed class StringInternator : Internator<string>
    {
        /// <summary>
        /// A shared instance is offered, but the public constructor also allows separate instances,
        /// each with its own store.
        /// </summary>
        public static StringInternator Instance { get; } = new();
        #region Implementation of Internator<string>

        public override string Add(string str)
        {
            return str switch
            {
                null => null,
                "" => string.Empty,
                _ => _internator.Add(str, 0)
            };
        }

        #endregion

        private readonly SoftReferenceInternator<string, byte> _internator;
        public StringInternator()
        {
            _internator = new SoftReferenceInternator<string, byte>(EqualityComparer<string>.Default, null);
        }

    }
}

/*
 * Pairs a Guid tag with a source object identifier as a serializable value. Object equality
 * rejects null and non-LinkRight arguments and otherwise delegates to the IEquatable<LinkRight>
 * overload.
 */
using System;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
    [Serializable]
    public partial class LinkRight : IEquatable<LinkRight>
    {
        #region Public fields

        public readonly CoreObjectIdentifier SourceIdentifier;
        public readonly Guid Tag;

        #endregion Public fields

        #region Constructors

        /// <summary>
        /// Leaves Tag as Guid.Empty and SourceIdentifier at its default value.
        /// </summary>
        public LinkRight() { }

        public LinkRight(Guid tag, CoreObjectIdentifier sourceIdentifier)
        {
            Tag = tag;
            SourceIdentifier = sourceIdentifier;
        }

        #endregion Constructors

        #region Operator overrides

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            var linkRight = obj as LinkRight;
            return linkRight != null && Equals(linkRight);
        }

        #endregion Operator overrides
    }
}

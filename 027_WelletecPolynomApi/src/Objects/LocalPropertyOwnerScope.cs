/*
 * Base for scopes that exist only on the client. Each one gets a fresh Guid when created, and it
 * counts as existing only while its state is Current.
 */
using System;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Objects
{
    internal abstract class LocalPropertyOwnerScope : PropertyOwnerScope
    {
        protected LocalPropertyOwnerScope()
        {
            InnerSetId(Guid.NewGuid());
        }

        protected override bool IsExists
        {
            get { return State == ObjectState.Current; }
        }
    }
}

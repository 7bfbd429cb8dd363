using System;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Composite;
using Welletec.Polynom.Api.Primitives;
using Welletec.Polynom.Api.Properties;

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

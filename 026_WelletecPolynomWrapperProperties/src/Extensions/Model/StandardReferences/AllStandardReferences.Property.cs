/*
 * Exposes the identifier of the all-standard-references object, reading and writing it straight
 * through to the Id of its data object.
 */
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public partial class AllStandardReferences : IAbleToHaveId
    {
        public Guid Id
        {
            get
            {
                return Data.Id;
            }
            set
            {
                Data.Id = value;
            }
        }
    }
}

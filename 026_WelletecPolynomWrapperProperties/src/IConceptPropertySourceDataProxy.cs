/*
 * Gives static access to the runtime interface identified by a fixed GUID, and to one role among
 * its members. RunTimeInterface parses the GUID and queries the model manager factory on every
 * call, with nothing cached. RoleInPropertySources reads that interface's member list at a fixed
 * position.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Wrapper.Properties;

#nullable enable
namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Заместитель для IConceptPropertySourceData
    /// Интерфейс
    /// </summary>
    public static class IConceptPropertySourceDataProxy
    {
        /// <summary>
        /// интерфейс IConceptPropertySourceData
        /// </summary>
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("6d7ebdac-9f9b-092f-9ffb-dd674033a225"));
        }
        /// <summary>
        /// Членство In property sources
        /// </summary>
        public static IRunTimeRole RoleInPropertySources
        {
            get
            {
                // Position 37 must match the interface's member order. The cast to
                // IRunTimeClassifier assumes the returned interface object also implements that
                // type.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[37];
            }
        }
    }
}

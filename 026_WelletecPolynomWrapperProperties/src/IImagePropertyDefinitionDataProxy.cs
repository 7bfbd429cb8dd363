/*
 * Resolves one runtime-model interface description through the runtime-model manager factory,
 * keyed by a hard-coded GUID, and hands it to callers without adding any state of its own.
 */
using System;
using System.Runtime.InteropServices;
using CommonPM = Welletec.Polynom.Common;
using RuntimemodelPM = Welletec.Polynom.Engine.Runtimemodel;
using MetamodelPM = Welletec.Polynom.Engine.Metamodel;
using CalcPM = Welletec.Polynom.Calc;
using EnginePM = Welletec.Polynom.Engine;
using EngineCommonPM = Welletec.Polynom.Engine.Common;
using EngineCorePM = Welletec.Polynom.Engine.Core;
using EngineOrmPM = Welletec.Polynom.Engine.Orm;
using EngineDataLayerPM = Welletec.Polynom.Engine.DataLayer;
using EngineSequencesPM = Welletec.Polynom.Engine.Sequences;
using EngineConcurrencyPM = Welletec.Polynom.Engine.Concurrency;
using StoragePM = Welletec.Polynom.Wrapper.Storage;
using CommonWPM = Welletec.Polynom.Wrapper.Common;
using MeasurementsWPM = Welletec.Polynom.Wrapper.Measurements;
using SecurityWPM = Welletec.Polynom.Wrapper.Security;
namespace Welletec.Polynom.Wrapper.Properties {
    /// <summary>
    /// Exposes only the interface lookup and, unlike the image value proxy, no attribute accessors.
    /// </summary>
    public static class IImagePropertyDefinitionDataProxy {
        public static RuntimemodelPM::Interfaces.IRunTimeInterface RunTimeInterface() {
            // Every caller of this method depends on this GUID literal matching an interface that
            // the factory can resolve.
            return RuntimemodelPM::Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("069f9d92-7be2-dfcc-2eca-7b03c247a115"));
        }
    }
}

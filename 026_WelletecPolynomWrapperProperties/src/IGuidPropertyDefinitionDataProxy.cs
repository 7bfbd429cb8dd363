/*
 * Gives callers one static entry point to a runtime-model interface description, which it fetches
 * from the runtime-model manager factory by a fixed GUID.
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
    /// The class holds no fields, so nothing is cached here and every caller goes through the
    /// factory.
    /// </summary>
    public static class IGuidPropertyDefinitionDataProxy {
        public static RuntimemodelPM::Interfaces.IRunTimeInterface RunTimeInterface() {
            // The GUID literal is the only key, so changing it points every caller at a different
            // interface.
            return RuntimemodelPM::Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("65a6896a-8dcc-bff9-b25a-abbd1d90005f"));
        }
    }
}

/*
 * Looks up a runtime-model interface by a fixed GUID and exposes one of its members as a typed
 * attribute, so callers can name the attribute by property instead of by its position in the
 * member list.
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
    public static class IGuidPropertyValueDataProxy {
        public static RuntimemodelPM::Interfaces.IRunTimeInterface RunTimeInterface() {
            // Each call parses a new Guid from the literal, and this class keeps no result.
            return RuntimemodelPM::Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("0ef4f14c-75a6-6704-3fca-605669ebbcd6"));
        }
        public static RuntimemodelPM::Interfaces.IRunTimeAttribute AttributeValue {
            get {
                // Each read calls RunTimeInterface() again and takes the fifth entry of AllMembers
                // (zero-based index 4). The explicit cast throws InvalidCastException if that
                // entry is not an IRunTimeAttribute.
                return (RuntimemodelPM::Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[4];
            }
        }
    }
}

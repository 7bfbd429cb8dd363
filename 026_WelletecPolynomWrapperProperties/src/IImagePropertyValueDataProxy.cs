/*
 * Resolves a runtime-model interface by a fixed GUID and exposes three of its members as typed
 * attributes, each tied to a fixed position in AllMembers: 4, 5 and 6. The properties share no
 * state, and each one repeats the factory lookup when it is read.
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
    public static class IImagePropertyValueDataProxy {
        public static RuntimemodelPM::Interfaces.IRunTimeInterface RunTimeInterface() {
            return RuntimemodelPM::Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("1f059f7b-c542-343e-43bb-b764a20ae978"));
        }
        public static RuntimemodelPM::Interfaces.IRunTimeAttribute AttributeValue {
            get {
                // Index 4 is the same slot that the Guid value proxy uses for its AttributeValue.
                return (RuntimemodelPM::Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[4];
            }
        }
        public static RuntimemodelPM::Interfaces.IRunTimeAttribute AttributeSize {
            get {
                // Positions are zero-based, so this is the sixth member. If the interface's
                // members were reordered, this getter would return a different attribute, or the
                // cast would fail.
                return (RuntimemodelPM::Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[5];
            }
        }
        public static RuntimemodelPM::Interfaces.IRunTimeAttribute AttributeSignature {
            get {
                // Index 6 comes right after Size, and a failed cast here throws
                // InvalidCastException from the getter.
                return (RuntimemodelPM::Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[6];
            }
        }
    }
}

/*
 * Wraps one runtime-model object as a typed record linking a formula to a formula appointer and a
 * formula target qualifier. Each property gets its role descriptor from a static accessor, which
 * fetches the classifier registered for this type from the runtime model factory and picks a
 * member by position in AllMembers. The inherited GetMemberValue and SetMemberValue then read or
 * write that role on this instance, so no state is kept in this class itself.
 */
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Metamodel;
namespace Welletec.Polynom.Wrapper.Properties
{
    public class AppointedFormulaData : CoreObject,IAppointedFormulaData
    {
        /// <summary>
        /// Passes every argument straight to CoreObject; by default the object is persistent and in
        /// the New state.
        /// </summary>
        protected AppointedFormulaData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
           : base(objectManager, cls, identifier, storageType, state)
        {
        }
        public  void Delete()
        {
            // Deletion is handed to the inherited PrivateDelete with no check of its own.
            PrivateDelete();
        }

        public static IRunTimeClass RunTimeClass()
        {
            // The classifier is looked up again on every call, since each role accessor below
            // calls this method rather than caching it.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(AppointedFormulaData));
        }
        public static IRunTimeRole RoleFormulaAppointer
        {
            get
            {
                // Positions 0, 1 and 2 map to appointer, target qualifier and formula; if the
                // registered classifier orders its members differently, these accessors return the
                // wrong member or the casts throw.
                return  (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
            }
        }
        public static IRunTimeRole RoleFormulaTargetQualifier
        {
            get
            {
                return  (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
            }
        }
        public static IRunTimeRole RoleFormula
        {
            get
            {
                return  (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
            }
        }
          public IFormulaData Formula
        {
            get
            {
                // The cast to IFormulaData throws InvalidCastException if the stored value is of
                // another type.
                return (IFormulaData)GetMemberValue(RoleFormula);
            }
            set
            {
                SetMemberValue(RoleFormula, value);
            } 
        }
        public IFormulaAppointerData FormulaAppointer
        {
            get
            {

                return (IFormulaAppointerData)GetMemberValue(RoleFormulaAppointer);
            }
            set
            {
    
                SetMemberValue(RoleFormulaAppointer, value);
            }
        }
        public IFormulaTargetQualifierData FormulaTargetQualifier
        {
            get
            {

                return (IFormulaTargetQualifierData)GetMemberValue(RoleFormulaTargetQualifier);
            }
            set
            {
    
                SetMemberValue(RoleFormulaTargetQualifier, value);
            }
        }
    }
}

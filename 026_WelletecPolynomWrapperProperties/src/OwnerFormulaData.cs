/*
 * Wraps one runtime-model object as a typed record that links a property value owner to a formula,
 * a direct formula source and a UsePropValue flag. Static accessors resolve each member by its
 * position in the AllMembers list of the classifier that the runtime model factory registers for
 * this type. The typed properties pass those descriptors to the inherited GetMemberValue and
 * SetMemberValue, so all values live in the base object. The member positions here do not follow
 * the order in which the properties are declared, so each accessor's index must be checked against
 * the classifier.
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
    public class OwnerFormulaData : CoreObject,IOwnerFormulaData
    {
        /// <summary>
        /// Passes every argument straight to CoreObject; by default the object is persistent and in
        /// the New state.
        /// </summary>
        protected OwnerFormulaData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.New)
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
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(OwnerFormulaData));
        }
        public static IRunTimeRole RoleFormulaOwner
        {
            get
            {
                // Positions 0, 1 and 3 hold roles and position 2 holds the only attribute, so
                // reordering the classifier's members breaks these casts.
                return  (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
            }
        }
        public static IRunTimeRole RoleDirectFormulaSource
        {
            get
            {
                return  (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
            }
        }
        public static IRunTimeAttribute AttributeUsePropValue
        {
            get
            {
                // The cast to IRunTimeAttribute throws if the member at position 2 is a role
                // instead.
                return  (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
            }
        }
        public static IRunTimeRole RoleFormula
        {
            get
            {
                return  (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
            }
        }
          public bool UsePropValue
        {
            get
            {
                // The stored value is unboxed to bool, so a null member value throws
                // NullReferenceException rather than yielding false.
                return (bool)GetMemberValue(AttributeUsePropValue);
            }
            set
            {
                SetMemberValue(AttributeUsePropValue, value);
            } 
        }
        public IContractPropertySourceData DirectFormulaSource
        {
            get
            {
                return (IContractPropertySourceData)GetMemberValue(RoleDirectFormulaSource);
            }
            set
            {
                SetMemberValue(RoleDirectFormulaSource, value);
            } 
        }
          public IFormulaData Formula
        {
            get
            {
                return (IFormulaData)GetMemberValue(RoleFormula);
            }
            set
            {
                SetMemberValue(RoleFormula, value);
            } 
        }
        public IPropertyValueOwnerData FormulaOwner
        {
            get
            {
                // The cast to IPropertyValueOwnerData fails with InvalidCastException if the role
                // holds an object of another type.
                return (IPropertyValueOwnerData)GetMemberValue(RoleFormulaOwner);
            }
            set
            {
                SetMemberValue(RoleFormulaOwner, value);
            } 
        }
    }
}

/*
 * Wraps a runtime-model object of class AllStandardReferencesData as a typed C# object, marked
 * with the metamodel's singleton stereotype. Static accessors find the class's runtime descriptor
 * by its type, then pick attribute and role descriptors by their position in AllMembers. The
 * instance properties pass those descriptors to the inherited GetMemberValue and SetMemberValue,
 * so values live in the CoreObject member store and not in fields. Indexes 0 to 4 must match the
 * member order of the runtime classifier.
 */
using System;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;

namespace Welletec.Polynom.Wrapper.Properties
{
    [Welletec.Polynom.Engine.Metamodel.StandardStereotypes.IsSingleton()]
    public class AllStandardReferencesData : CoreObject, IAllStandardReferencesData
    {
        /// <summary>
        /// The defaults describe an object that already exists and is stored persistently. Being
        /// protected, the constructor cannot be reached with new from outside derived types.
        /// </summary>
        protected AllStandardReferencesData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Exist)
            : base(objectManager, cls, identifier, storageType, state)
        {
        }

        // Class AllStandardReferencesData.
        public static IRunTimeClass RunTimeClass()
        {
            // The class is resolved again on every call, so each member accessor below repeats
            // this factory lookup.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(AllStandardReferencesData));
        }

        // Attribute Name.
        public static IRunTimeAttribute AttributeName
        {
            get
            {
                // This picks position 2 in AllMembers. If the model's members are reordered, this
                // returns a different member, and the cast fails when that member is not an
                // attribute.
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2]; // 'Name'.
            }
        }

        // Strong role ScopeStoredCondition.
        public static IRunTimeRole RoleScopeStoredCondition
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[1]; // 'ScopeStoredCondition'.
            }
        }

        public string Name
        {
            get
            {
                return (string)GetMemberValue(AttributeName);
            }
            set
            {
                SetMemberValue(AttributeName, value);
            }
        }

        public IStoredConditionData ScopeStoredCondition
        {
            get
            {
                return (IStoredConditionData)GetMemberValue(RoleScopeStoredCondition);
            }
            set
            {
                SetMemberValue(RoleScopeStoredCondition, value);
            }
        }

        public static IRunTimeAttribute AttributeId
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0]; // 'Id'.
            }
        }

        // Strong multiple role UsersSource.
        public static IRunTimeRole RoleUsersSource
        {
            get
            {
                // The multiple roles at indexes 3 and 4 have only descriptors here; this class
                // declares no typed properties for them.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3]; // 'UsersSource'.
            }
        }

        // Strong multiple role UsersInfoStorage.
        public static IRunTimeRole RoleUsersInfoStorage
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4]; // 'UsersInfoStorage'.
            }
        }

        public Guid Id
        {
            get
            {
                // The unboxing cast needs a boxed Guid, so a null member value throws here.
                return (Guid)GetMemberValue(AttributeId);
            }
            set
            {
                SetMemberValue(AttributeId, value);
            }
        }
    }
}

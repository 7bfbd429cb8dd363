/*
 * Resolves runtime model interfaces by fixed GUIDs and hands out their attributes and roles by
 * fixed position in each interface's AllMembers. Each property calls RunTimeInterface() afresh,
 * casts the result to IRunTimeClassifier, indexes AllMembers and casts the entry to IRunTimeRole
 * or IRunTimeAttribute. No state is kept between calls.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Properties
{
    public static class IEnumBoolPropertyDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            // The GUID string is parsed anew on each call, and nothing here caches the returned
            // interface.
            return RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("4c43fb3c-9212-a35c-d402-a7794c7111fb"));
        }
        
        public static IRunTimeRole RoleItems
        {
            get
            {
                // Index 19 relies on the member order of the resolved interface; if that order
                // changes, this returns another member or the cast fails.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[19];
            }
        }
    }
    
    /// <summary>
    /// AttributeValue, RolePropertyDefinition and RolePropValueEnum sit at consecutive indices 4, 5
    /// and 6 of one AllMembers list.
    /// </summary>
    public static class IEnumBoolItemDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("3ae7ea70-8943-dbd3-a4fa-0aed94df7b88"));
        }
        
        public static IRunTimeAttribute AttributeValue
        {
            get
            {
                // A direct cast throws InvalidCastException when the entry is not an
                // IRunTimeAttribute, instead of yielding null as an as-cast would.
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4];
            }
        }
        
        public static IRunTimeRole RolePropertyDefinition
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[5];
            }
        }
        
        public static IRunTimeRole RolePropValueEnum
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[6];
            }
        }
    }
    
    public static class IEnumBoolPropertyValueDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("fa42c390-d7b0-d718-a179-1f581848aba0"));
        }
        
        /// <summary>
        /// This index 4 belongs to a different interface than the item proxies' index 4, so equal
        /// numbers name different members.
        /// </summary>
        public static IRunTimeRole RoleValue
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4];
            }
        }
    }
    
    /// <summary>
    /// Same shape and indices as IEnumBoolItemDataProxy, resolved through its own GUID.
    /// </summary>
    public static class IEnumDoubleItemDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("b0cf32a0-946d-ca54-c598-4b52db6e1907"));
        }
        
        public static IRunTimeAttribute AttributeValue
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4];
            }
        }
        
        public static IRunTimeRole RolePropertyDefinition
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[5];
            }
        }
        
        public static IRunTimeRole RolePropValueEnum
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[6];
            }
        }
    }
    
    /// <summary>
    /// Reads its items role at index 19 of its own interface, as the Bool definition proxy does.
    /// </summary>
    public static class IEnumDoublePropertyDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("2568a9b8-4bb2-781c-a3e3-0daf873229a4"));
        }
        
        public static IRunTimeRole RoleItems
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[19];
            }
        }
    }
    
    /// <summary>
    /// One role at index 4, looked up by a separate GUID.
    /// </summary>
    public static class IEnumDoublePropertyValueDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("20418f30-d446-fd00-dc17-e80390547234"));
        }
        
        public static IRunTimeRole RoleValue
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4];
            }
        }
    }
}

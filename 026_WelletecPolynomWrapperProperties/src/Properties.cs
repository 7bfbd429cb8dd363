/*
 * Static proxies fetch runtime interfaces for color and date-time property definitions and values,
 * each through the factory by a fixed Guid. The value proxies also expose attributes picked by
 * position from that interface's member list. Each call goes back to the factory, since nothing is
 * cached here.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Definition proxies expose only the interface, with no attribute accessors.
    /// </summary>
    public static class IColorPropertyDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("df441c94-dea3-9d8c-b253-c7f66a5b8da4"));
        }
    }
    
    public static class IColorPropertyValueDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("56a79208-09ba-1fc3-16ae-71e7a756cbf6"));
        }
        
        public static IRunTimeAttribute AttributeValue
        {
            get
            {
                // The interface must also be an IRunTimeClassifier or the cast throws
                // InvalidCastException, and the attribute is found only by its position 4, so
                // reordering members changes what this returns.
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4];
            }
        }
    }
    
    public static class IDateTimePropertyDefinitionDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("febd0a0d-2aa8-f765-20f7-291f57161332"));
        }
    }
    
    public static class IDateTimePropertyValueDataProxy
    {
        public static IRunTimeInterface RunTimeInterface()
        {
            return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("11eec1cc-5be0-f7d0-4091-0623e8b3149e"));
        }
        
        public static IRunTimeAttribute AttributeValue
        {
            get
            {
                // Same lookup as the color value proxy, reading position 4 of this interface's
                // members.
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4];
            }
        }
        
        public static IRunTimeAttribute AttributeUseTime
        {
            get
            {
                // Position 5 sits right after the value attribute, with the same casts and fresh
                // lookup.
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[5];
            }
        }
    }
}

using System;
using ND=Welletec.Polynom.Engine.Runtimemodel;
using C=Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Класс интерфейса IOpticPropertyValue для руководства доступом постановки к данным.
    /// </summary>
    public static class IOpticPropertyValueDataProxy
    {
        /// <summary>
        /// Получение исполняемого объекта.
        /// </summary>
        public static ND::Interfaces.IRunTimeInterface RunTimeInterface()
        {
            // Each attribute property below calls this again, so every access repeats the GUID
            // parse and lookup. The properties read AllMembers by fixed positions 4 through 9, in
            // the order Ambient, Diffuse, Specularity, Shininess, Transparency, Emission.
            // Reordering, inserting or removing members there shifts these indices, so they would
            // then return the wrong attribute or fail the cast.
            return ND::Classes.RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("5516E36C-EFEE-7323-6E73-0F173D823C27"));
        }

        /// <summary>
        /// Получение атрибута Ambient.
        /// </summary>
        public static ND::Interfaces.IRunTimeAttribute AttributeAmbient => (ND::Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[4];

        /// <summary>
        /// Получение атрибута Diffuse.
        /// </summary>
        public static ND::Interfaces.IRunTimeAttribute AttributeDiffuse => (ND::Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[5];

        /// <summary>
        /// Получение атрибута Specularity.
        /// </summary>
        public static ND::Interfaces.IRunTimeAttribute AttributeSpecularity => (ND::Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[6];

        /// <summary>
        /// Получение атрибута Shininess.
        /// </summary>
        public static ND::Interfaces.IRunTimeAttribute AttributeShininess => (ND::Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[7];

        /// <summary>
        /// Получение атрибута Transparency.
        /// </summary>
        public static ND::Interfaces.IRunTimeAttribute AttributeTransparency => (ND::Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[8];

        /// <summary>
        /// Получение атрибута Emission.
        /// </summary>
        public static ND::Interfaces.IRunTimeAttribute AttributeEmission => (ND::Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[9];

    }
}

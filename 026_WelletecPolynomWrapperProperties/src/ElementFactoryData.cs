using System;
using System.Runtime.InteropServices;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

using Welletec.Polynom.Common.Subscriptions;





using Welletec.Polynom.Wrapper.Properties;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Wrapper with no fields of its own: every property reads and writes through GetMemberValue
    /// and SetMemberValue against members of the runtime class, so the runtime model holds all
    /// state.
    /// </summary>
    public class ElementFactoryData: CoreObject, IElementFactoryData
    {
        /// <summary>Code, read and written by the member name (the class has no positional Code attribute).</summary>
        public string Code { get => (string)GetMemberValue("Code"); set => SetMemberValue("Code", value); }
        /// <summary>
        /// Protected constructor (for creating an entity)
        /// </summary>
        /// <param name="objectManager">Core object manager</param>
        /// <param name="cls">Class</param>
        /// <param name="identifier">Object identifier (must be unique)</param>
        /// <param name="storageType">Storage type</param>
      
        protected ElementFactoryData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Existent) : base(objectManager, cls, identifier, storageType, state) { }

        /// <summary>
        /// Deleting an entity
        /// </summary>
        public new void Delete()
        {
            // The new modifier only hides the base Delete. A call through a CoreObject-typed
            // reference runs the base method, and only a call typed as this class reaches
            // PrivateDelete here.
            base.PrivateDelete();
        }
        
        /// <summary>
        /// Get the runtime model class
        /// </summary>
        /// <returns></returns>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
        {
            // The classifier is looked up by CLR type on every call; each member accessor below
            // repeats this lookup rather than caching it.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ElementFactoryData));
        }
        
        /// <summary>
        /// Get the runtime model attribute 'Id'
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId
        {
            get
            {
                // Members are bound by position in AllMembers (0 to 7 in this class), not by name.
                // The indexes must follow the member order of the runtime class. If a member is
                // added or reordered there, these casts throw InvalidCastException where an
                // attribute and a role swap, or bind to a different member of the same kind.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[0];
            }
        }
        
        /// <summary>
        /// Get the runtime model attribute 'AbsoluteCode'
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeAbsoluteCode
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeClass().AllMembers[1];
            }
        }
        
        /// <summary>
        /// Get the runtime model role 'StringAttributes'
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStringAttributes
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[2];
            }
        }
        
        /// <summary>
        /// Get the runtime model role 'ElementFactoryTables'
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactoryTables
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[3];
            }
        }
        
        /// <summary>
        /// Get the runtime model role 'TemplateViewpointTableDefinitions'
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTemplateViewpointTableDefinitions
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[4];
            }
        }

        /// <summary>
        /// Get/set for property 'Group'
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.IGroupData Group
        {
            get
            {
                return (Welletec.Polynom.Wrapper.Properties.IGroupData)GetMemberValue(RoleGroup);
            }

            set
            {
                SetMemberValue(RoleGroup, value);
            }
        }
        
        /// <summary>
        /// Get the runtime model role 'Group'
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleGroup
        {
            get
            {
                // Group is index 5, between the role members, so the indexes follow AllMembers and
                // not the order of properties in this file.
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[5];
            }
        }
        
        /// <summary>
        /// Get the runtime model role 'LocationContractPropertySource'
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleLocationContractPropertySource
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[6];
            }
        }

        /// <summary>
        /// Get the runtime model role 'ElementFactoryContractPropertySource'
        /// </summary>
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactoryContractPropertySource
        {
            get
            {
                return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeClass().AllMembers[7];
            }
        }

        /// <summary>
        /// Get/set for attribute 'Id'
        /// </summary>
        public Guid Id
        {
            get
            {
                // Unboxing to Guid throws NullReferenceException when the member holds null; it
                // does not yield Guid.Empty.
                return (Guid)GetMemberValue(AttributeId);
            }
            set
            {
                SetMemberValue(AttributeId, value);
            }
        }
        
        /// <summary>
        /// Get/set for attribute 'AbsoluteCode'
        /// </summary>
        public string AbsoluteCode
        {
            get
            {
                return (string)GetMemberValue(AttributeAbsoluteCode);
            }
            set
            {
                SetMemberValue(AttributeAbsoluteCode, value);
            }
        }

        /// <summary>
        /// Get the set of role objects 'ElementFactoryContractPropertySource'
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IElementFactoryContractPropertySource> ElementFactoryContractPropertySource
        {
            get
            {
                // The role collections have no setter. Their contents change only through the
                // returned collection or through the Ensure and Remove methods.
                return (ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IElementFactoryContractPropertySource>)GetMemberValue(RoleElementFactoryContractPropertySource);
            }
        }
        
        /// <summary>
        /// Get the set of role objects 'ElementFactoryTables'
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IElementFactoryTableData> ElementFactoryTables
        {
            get
            {
                return (ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IElementFactoryTableData>)GetMemberValue(RoleElementFactoryTables);
            }
        }

        /// <summary>
        /// Get the set of role objects 'LocationContractPropertySource'
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData> LocationContractPropertySource
        {
            get
            {
                return (ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData>)GetMemberValue(RoleLocationContractPropertySource);
            }
        }

        /// <summary>
        /// Get or create the link object for role 'LocationContractPropertySource'
        /// </summary>
        public IElementFactoryContractPropertySource EnsureRoleLocationContractPropertySource(Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
        {
            // Returns the link between this record and obj as
            // IElementFactoryContractPropertySource; the cast throws if the role yields any other
            // type.
            return (IElementFactoryContractPropertySource)EnsureByRole(RoleLocationContractPropertySource, obj);
        }

        /// <summary>
        /// Get the link object for role 'LocationContractPropertySource'
        /// </summary>
        public IElementFactoryContractPropertySource GetRoleLocationContractPropertySource(Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
        {
            // Unlike the Ensure method, this never creates a link; a null result means obj is not
            // linked through this role.
            return (IElementFactoryContractPropertySource)GetByRole(RoleLocationContractPropertySource, obj);
        }

        /// <summary>
        /// Remove the link object for role 'LocationContractPropertySource'
        /// </summary>
        public bool RemoveRoleLocationContractPropertySource(Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
        {
            // Lookup only: when no link exists for obj, nothing is created and false is returned.
            // When a link exists, the link object is deleted, not obj itself.
            var result = (IElementFactoryContractPropertySource)GetByRole(RoleLocationContractPropertySource, obj);
            if (result == null)
            {
                return false;
            }
            ((ICoreObject)result).PrivateDelete();
            return true;
        }


        /// <summary>
        /// Get the set of role objects 'StringAttributes'
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Common.IStringAttributeData> StringAttributes
        {
            get
            {
                return (ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Common.IStringAttributeData>)GetMemberValue(RoleStringAttributes);
            }
        }

        /// <summary>
        /// Get the set of role objects 'TemplateViewpointTableDefinitions'
        /// </summary>
        public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IViewpointTableDefinitionData> TemplateViewpointTableDefinitions
        {
            get
            {
                return (ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IViewpointTableDefinitionData>)GetMemberValue(RoleTemplateViewpointTableDefinitions);
            }
        }




    }
}

/*
 * Gives client access to an element factory whose data is reached through ProxyClient. Each
 * property getter passes a meta descriptor and its backing field by ref to RequestData or
 * EnsureManagedCollection, and the Code setter goes through SendData. Each operation becomes a
 * ProxyClient.Execute call that names a meta method and passes this object. SetValue and GetValue
 * map a byte member index onto the same backing fields, and they try the base class first.
 */
using System;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;


namespace Welletec.Polynom.Api.Objects
{
    #region ApiObject Implementation

    internal class ElementFactory : ApiObject, IElementFactory
    {
        #region fields region

        /// <summary>
        /// Backing fields are passed by ref to the request helpers. SetValue writes only the scalar
        /// ones, so the three collection fields are reached only through EnsureManagedCollection.
        /// </summary>
        private IGroup _group;
        private ManagedApiCollection _elementFactoryTables;
        private ManagedApiCollection _templateViewpointTableDefinitions;
        private ManagedApiCollection _locationContractPropertySources;
        private string _absoluteCode;
        private string _code;

        #endregion

        public ElementFactory(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }
        #region properties region

        public IGroup Group
        {
            get { return RequestData(Meta.ElementFactory.Group, ref _group); }
        }
          
        public IApiReadOnlyCollection<IElementFactoryTable> ElementFactoryTables
        {
            get { return EnsureManagedCollection<IElementFactoryTable>(Meta.ElementFactory.ElementFactoryTables, ref _elementFactoryTables); }
        }
          
        public IApiReadOnlyCollection<IViewpointTableDefinition> TemplateViewpointTableDefinitions
        {
            get { return EnsureManagedCollection<IViewpointTableDefinition>(Meta.ElementFactory.TemplateViewpointTableDefinitions, ref _templateViewpointTableDefinitions); }
        }
          
        public IApiReadOnlyCollection<IContractPropertySource> LocationContractPropertySources
        {
            get { return EnsureManagedCollection<IContractPropertySource>(Meta.ElementFactory.LocationContractPropertySources, ref _locationContractPropertySources); }
        }
          
        public string AbsoluteCode
        {
            // AbsoluteCode belongs to an interface meta, so the class meta is passed alongside the
            // member meta. The property has no setter.
            get { return RequestData(Meta.ElementFactory, Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode, ref _absoluteCode); }
        }
          
        public string Code
        {
            get { return RequestData(Meta.ElementFactory, Meta.IntfCodeableApiObject.Code, ref _code); }
            // Code is the only writable property here, and it is also the only member that
            // GetValue hands back.
            set { SendData(Meta.ElementFactory, Meta.IntfCodeableApiObject.Code, ref _code, value); }
        }

        #endregion
        #region methods region

        public IElementFactoryTable CreateElementFactoryTable(string nameTable)
        {
            // The table name is the single argument, and Execute's first type argument types the
            // result as IElementFactoryTable.
            return ProxyClient.Execute<IElementFactoryTable, IElementFactory>(this, Meta.ElementFactory.CreateElementFactoryTableByNameTable, nameTable);
        }

        /// <summary>
        /// Declared with new, so a call through a reference of the base type does not reach this
        /// body.
        /// </summary>
        public new void Delete()
        {
            DeleteThis();
        }

        public IViewpointTableDefinition CreateTemplateViewpointTableDefinition(Guid? id = null)
        {
            // The optional id defaults to null and is forwarded exactly as given.
            return ProxyClient.Execute<IViewpointTableDefinition, IElementFactory>(this, Meta.ElementFactory.CreateTemplateViewpointTableDefinitionById, id);
        }

        public void AddLocationContractPropertySource(IContractPropertySource cps)
        {
            // The single-type Execute overload returns nothing, so no outcome of adding or
            // removing is reported to the caller.
            ProxyClient.Execute<IElementFactory>(this, Meta.ElementFactory.AddLocationContractPropertySourceByCps, cps);
        }

        public void RemoveLocationContractPropertySource(IContractPropertySource cps)
        {
            ProxyClient.Execute<IElementFactory>(this, Meta.ElementFactory.RemoveLocationContractPropertySourceByCps, cps);
        }

        #endregion
        /// <summary>
        /// The base class gets the first chance, then the checks run in order and the first match
        /// assigns its field. The class's own members match on the index alone, while interface
        /// members match against the ElementFactory meta. Returns false when nothing matches.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;
            if (Meta.ElementFactory.Group.Match(index))
            {
                _group = (IGroup)value;
                return true;
            }
            else if (Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.ElementFactory, index))
            {
                _absoluteCode = (string)value;
                return true;
            }
            else if (Meta.IntfCodeableApiObject.Code.Match(Meta.ElementFactory, index))
            {
                _code = (string)value;
                return true;
            }
            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            // Any index other than Code returns false once the base check fails.
            if (base.GetValue(index, out value)) return true;
            else if (Meta.IntfCodeableApiObject.Code.Match(Meta.ElementFactory, index))
            {
                value = _code;
                return true;
            }
            return false;
        }
    }

    #endregion
}

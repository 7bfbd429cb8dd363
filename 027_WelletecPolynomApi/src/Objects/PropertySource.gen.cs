namespace Welletec.Polynom.Api.Objects
{
    using System;
    using Welletec.Polynom.Api.Metadata;
    using Welletec.Polynom.Api.Metadata.Metas;
    using Meta = Welletec.Polynom.Api.Metadata.Meta;
    
    #region Interface IPropertySource
    
    /// <summary>
    /// Источник свойства.
    /// </summary>
    internal class PropertySource: ApiObject, IPropertySource
    {
        //ВНИМАНИЕ! Этот код сгенерирован автоматически! Не редактируйте его вручную. Щелкните правой кнопкой в файле модели на диаграмме и выберите свойство "Generate code..."
        
        #region Fields
        
        /// <summary>
        /// Кэш значения свойства Definition
        /// </summary>
        private IPropertyDefinition _definition;

        /// <summary>
        /// Кэш значения свойства OwnerContract
        /// </summary>
        private IContract _ownerContract;

        /// <summary>
        /// Кэш значения свойства LinkDefinitionEnd
        /// </summary>
        private ILinkDefinitionEnd _linkDefinitionEnd;

        /// <summary>
        /// Кэш значения свойства LinkedConceptPropertySource
        /// </summary>
        private IConceptPropertySource _linkedConceptPropertySource;

        /// <summary>
        /// Кэш значения свойства AbsoluteCode
        /// </summary>
        private string _absoluteCode;

        /// <summary>
        /// Кэш значения свойства IsLinked
        /// </summary>
        private bool _isLinked;

        /// <summary>
        /// Кэш значения свойства Id
        /// </summary>
        private Guid _id;
        #endregion
        /// <summary>
        /// экземпляр класса PropertySource с заданной метой и id объекта
        /// </summary>
        public PropertySource(ApiObjectMeta apiObjectMeta, int objectId): base(apiObjectMeta, objectId)
        {
        }
        #region IPropertySource properties
        
        /// <summary>
        /// Свойство
        /// </summary>
        public IPropertyDefinition Definition
        {
            // Every property of the source is read-only here. The cached fields change only
            // through SetValue.
            get
            {
                return RequestData<IPropertyDefinition>(Meta.Meta.PropertySource.Definition, ref _definition);
            }
        }

        /// <summary>
        /// Контракт владелец
        /// </summary>
        public IContract OwnerContract
        {
            get
            {
                return RequestData<IContract>(Meta.Meta.PropertySource.OwnerContract, ref _ownerContract);
            }
        }

        /// <summary>
        /// Конец определения связи
        /// </summary>
        public ILinkDefinitionEnd LinkDefinitionEnd
        {
            get
            {
                return RequestData<ILinkDefinitionEnd>(Meta.Meta.PropertySource.LinkDefinitionEnd, ref _linkDefinitionEnd);
            }
        }

        /// <summary>
        /// Источник свойства из стандартного контракта.
        /// </summary>
        public IConceptPropertySource LinkedConceptPropertySource
        {
            get
            {
                return RequestData<IConceptPropertySource>(Meta.Meta.PropertySource.LinkedConceptPropertySource, ref _linkedConceptPropertySource);
            }
        }

        /// <summary>
        /// Полный код, включающий полный код группы, которой принадлежит объект
        /// </summary>
        public string AbsoluteCode
        {
            get
            {
                return RequestData<string>(Meta.Meta.PropertySource, Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode, ref _absoluteCode);
            }
        }

        /// <summary>
        /// Является связанным из базового контракта
        /// </summary>
        public bool IsLinked
        {
            get
            {
                // A null value for IsLinked throws when SetValue unboxes it. The bool cache starts
                // as false until SetValue or RequestData fills it.
                return RequestData<bool>(Meta.Meta.PropertySource.IsLinked, ref _isLinked);
            }
        }

        /// <summary>
        /// Идентификатор источника свойства
        /// </summary>
        public System.Guid Id
        {
            get
            {
                return RequestData<Guid>(Meta.Meta.PropertySource, Meta.Meta.IntfAbleToHaveId.Id, ref _id);
            }
        }
        #endregion
        #region IPropertySource methods
        /// <summary>
        /// Обновить источник свойства по определению конца связи и непривязанной компоненте исходного контракта.
        /// </summary>
        public void Update(ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource)
        {
            ProxyClient.Execute<IPropertySource>(
                this,
                Meta.Meta.PropertySource.UpdateByLinkDefinitionEndAndLinkedConceptPropertySource,
                linkDefinitionEnd,
                linkedConceptPropertySource);
        }

        /// <summary>
        /// Обновить источник свойства по определению конца связи и определению свойства
        /// </summary>
        public void Update(ILinkDefinitionEnd linkDefinitionEnd, IPropertyDefinition propertyDefinition)
        {
            ProxyClient.Execute<IPropertySource>(
                this,
                Meta.Meta.PropertySource.UpdateByLinkDefinitionEndAndPropertyDefinition,
                linkDefinitionEnd,
                propertyDefinition);
        }

        /// <summary>
        /// Обновить определенным определением свойства
        /// </summary>
        public void Update(IPropertyDefinition propertyDefinition)
        {
            // This overload sends only the definition. Which link end is kept is decided by the
            // server.
            ProxyClient.Execute<IPropertySource>(
                this,
                Meta.Meta.PropertySource.UpdateByPropertyDefinition,
                propertyDefinition);
        }

        /// <summary>
        /// Получить определение свойства
        /// </summary>
        public Welletec.Polynom.Api.IPropertyDefinition GetPropertyDefinition()
        {
            // This makes a server call each time rather than reading the _definition cache used by
            // the Definition property.
            return ProxyClient.Execute<IPropertyDefinition, IPropertySource>(
                this,
                Meta.Meta.PropertySource.GetPropertyDefinition);
        }

        /// <summary>
        /// Получить источник свойства в контракте.
        /// </summary>
        public Welletec.Polynom.Api.IContractPropertySource GetContractPropertySource(Welletec.Polynom.Api.IContract contract)
        {
            // The contract is passed as a call parameter. The result is whatever the server
            // resolves for that contract.
            return ProxyClient.Execute<IContractPropertySource, IPropertySource>(
                this,
                Meta.Meta.PropertySource.GetContractPropertySourceByContract,
                contract);
        }
        #endregion
    
        #region IModelObject members
    
        /// <summary>
        /// The base class is tried first. An unmatched index returns false. Reference fields accept
        /// null, but a null for IsLinked or Id throws when unboxed, and a value of the wrong type
        /// throws InvalidCastException.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;
            if (Meta.Meta.PropertySource.Definition.Match(index))
            {
                _definition = (IPropertyDefinition)value;
                return true;
            }
            if (Meta.Meta.PropertySource.OwnerContract.Match(index))
            {
                _ownerContract = (IContract)value;
                return true;
            }
            if (Meta.Meta.PropertySource.LinkDefinitionEnd.Match(index))
            {
                _linkDefinitionEnd = (ILinkDefinitionEnd)value;
                return true;
            }
            if (Meta.Meta.PropertySource.LinkedConceptPropertySource.Match(index))
            {
                _linkedConceptPropertySource = (IConceptPropertySource)value;
                return true;
            }
            // AbsoluteCode and Id are matched through their shared interface metas with
            // PropertySource as the owner, unlike the other fields, which use PropertySource's own
            // metas.
            if (Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.Meta.PropertySource, index))
            {
                _absoluteCode = (string)value;
                return true;
            }
            if (Meta.Meta.PropertySource.IsLinked.Match(index))
            {
                _isLinked = (bool)value;
                return true;
            }
            if (Meta.Meta.IntfAbleToHaveId.Id.Match(Meta.Meta.PropertySource, index))
            {
                _id = (Guid)value;
                return true;
            }
            return false;
        }
    
        #endregion
    }
    #endregion
}

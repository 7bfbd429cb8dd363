namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// Members that the server reads on in-process API objects beyond the client API interfaces:
    /// each is the wrapper member of the same name, its wrapper objects shown as API objects.
    /// </summary>
    public static class ApiObjectMembers
    {
        extension(global::Welletec.Polynom.Api.IAbleToHaveClassId apiObject)
        {
            public string GetEffectiveClassId() => apiObject.CallWrapper<string>("GetEffectiveClassId");
        }

        extension(global::Welletec.Polynom.Api.IAccountableSecurityElementsContainer apiObject)
        {
            public bool AddSecurityElement(global::Welletec.Polynom.Api.ISecurityElement securityElement) => apiObject.CallWrapper<bool>("AddSecurityElement", securityElement);

            public bool CanAddSecurityElement(global::Welletec.Polynom.Api.ISecurityElement securityElement) => apiObject.CallWrapper<bool>("CanAddSecurityElement", securityElement);

            public bool CanRemoveSecurityElement(global::Welletec.Polynom.Api.ISecurityElement securityElement) => apiObject.CallWrapper<bool>("CanRemoveSecurityElement", securityElement);

            public bool RemoveSecurityElement(global::Welletec.Polynom.Api.ISecurityElement securityElement) => apiObject.CallWrapper<bool>("RemoveSecurityElement", securityElement);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ISecurityElement> SecurityElements
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ISecurityElement>>("SecurityElements");
            }
        }

        extension(global::Welletec.Polynom.Api.IAsyncOperation apiObject)
        {
            public void Execute(global::System.Threading.CancellationToken cancellationToken) => apiObject.CallWrapper<object>("Execute", cancellationToken);
        }

        extension(global::Welletec.Polynom.Api.ICatalog apiObject)
        {
            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkDefinitionEnd> LinkDefinitionEnds
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkDefinitionEnd>>("LinkDefinitionEnds");
            }
        }

        extension(global::Welletec.Polynom.Api.IComparingConditionDefinitionMetadata apiObject)
        {
            public global::System.Collections.Generic.IList<global::Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.ComparisonOperation> ComparisonOperations
            {
                get => apiObject.GetWrapperValue<global::System.Collections.Generic.IList<global::Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.ComparisonOperation>>("ComparisonOperations");
            }
        }

        extension(global::Welletec.Polynom.Api.IConcept apiObject)
        {
            public global::System.Guid Id
            {
                get => apiObject.GetWrapperValue<global::System.Guid>("Id");
            }

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkDefinitionEnd> LinkDefinitionEnds
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkDefinitionEnd>>("LinkDefinitionEnds");
            }
        }

        extension(global::Welletec.Polynom.Api.IDepartment apiObject)
        {
            public void Delete() => apiObject.CallWrapper<object>("Delete");
        }

        extension(global::Welletec.Polynom.Api.IDocument apiObject)
        {
            public bool IsInRestrictedList(global::Welletec.Polynom.Api.IRestrictedList restrictedList) => apiObject.CallWrapper<bool>("IsInRestrictedList", restrictedList);
        }

        extension(global::Welletec.Polynom.Api.IDocumentGroup apiObject)
        {
            public string Name
            {
                get => apiObject.GetWrapperValue<string>("Name");
                set => apiObject.SetWrapperValue("Name", value);
            }
        }

        extension(global::Welletec.Polynom.Api.IElement apiObject)
        {
            public string GetElementFactoryLocation() => apiObject.CallWrapper<string>("GetElementFactoryLocation");

            public global::Welletec.Polynom.Api.ILinkInstance GetLinkInstance(global::Welletec.Polynom.Api.ILink link) => apiObject.CallWrapper<global::Welletec.Polynom.Api.ILinkInstance>("GetLinkInstance", link);

            public global::Welletec.Polynom.Api.ILinkInstance GetLinkInstance(global::Welletec.Polynom.Api.ILinkable otherLinkable, global::Welletec.Polynom.Api.ILinkDefinitionEnd linkDefinitionEnd) => apiObject.CallWrapper<global::Welletec.Polynom.Api.ILinkInstance>("GetLinkInstance", otherLinkable, linkDefinitionEnd);

            public bool IsInRestrictedList(global::Welletec.Polynom.Api.IRestrictedList restrictedList) => apiObject.CallWrapper<bool>("IsInRestrictedList", restrictedList);
        }

        extension(global::Welletec.Polynom.Api.IElementFactoryTableRow apiObject)
        {
            public global::Welletec.Polynom.Api.ILinkInstance GetLinkInstance(global::Welletec.Polynom.Api.ILink link) => apiObject.CallWrapper<global::Welletec.Polynom.Api.ILinkInstance>("GetLinkInstance", link);

            public global::Welletec.Polynom.Api.ILinkInstance GetLinkInstance(global::Welletec.Polynom.Api.ILinkable otherLinkable, global::Welletec.Polynom.Api.ILinkDefinitionEnd linkDefinitionEnd) => apiObject.CallWrapper<global::Welletec.Polynom.Api.ILinkInstance>("GetLinkInstance", otherLinkable, linkDefinitionEnd);
        }

        extension(global::Welletec.Polynom.Api.IEnumBoolPropertyDefinition apiObject)
        {
            public global::Welletec.Polynom.Api.IEnumBoolItem FindItem(bool value) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IEnumBoolItem>("FindItem", value);

            public global::Welletec.Polynom.Api.IEnumBoolItem FindItem(bool value, string description) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IEnumBoolItem>("FindItem", value, description);
        }

        extension(global::Welletec.Polynom.Api.IEnumDoublePropertyDefinition apiObject)
        {
            public global::Welletec.Polynom.Api.IEnumDoubleItem FindItem(double value) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IEnumDoubleItem>("FindItem", value);

            public global::Welletec.Polynom.Api.IEnumDoubleItem FindItem(double value, string description) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IEnumDoubleItem>("FindItem", value, description);
        }

        extension(global::Welletec.Polynom.Api.IEnumIntPropertyDefinition apiObject)
        {
            public global::Welletec.Polynom.Api.IEnumIntItem? FindItem(int value) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IEnumIntItem?>("FindItem", value);

            public global::Welletec.Polynom.Api.IEnumIntItem? FindItem(int value, string description) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IEnumIntItem?>("FindItem", value, description);
        }

        extension(global::Welletec.Polynom.Api.IEnumStringPropertyDefinition apiObject)
        {
            public global::Welletec.Polynom.Api.IEnumStringItem? FindItem(string value) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IEnumStringItem?>("FindItem", value);

            public global::Welletec.Polynom.Api.IEnumStringItem? FindItem(string value, string description) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IEnumStringItem?>("FindItem", value, description);
        }

        extension(global::Welletec.Polynom.Api.IFormula apiObject)
        {
            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IFormulaAppointer> AllAppointers
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IFormulaAppointer>>("AllAppointers");
            }

            public bool CanMoveTo(global::Welletec.Polynom.Api.IFormulaGroup formulaGroup) => apiObject.CallWrapper<bool>("CanMoveTo", formulaGroup);

            public object Evaluate(global::Welletec.Polynom.Api.IPropertyOwner owner, global::Welletec.Polynom.Api.IPropertyDefinition propDef) => apiObject.CallWrapper<object>("Evaluate", owner, propDef);

            public object Evaluate(object property) => apiObject.CallWrapper<object>("Evaluate", property);

            public void MoveTo(global::Welletec.Polynom.Api.IFormulaGroup formulaGroup) => apiObject.CallWrapper<object>("MoveTo", formulaGroup);

            public global::Welletec.Polynom.Api.IFormulaGroup OwnerGroup
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IFormulaGroup>("OwnerGroup");
                set => apiObject.SetWrapperValue("OwnerGroup", value);
            }

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IFormulaParameter> Parameters
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IFormulaParameter>>("Parameters");
            }
        }

        extension(global::Welletec.Polynom.Api.IFormulaAppointer apiObject)
        {
            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedFormula> AppointedFormulas
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedFormula>>("AppointedFormulas");
            }

            public bool CanAddAppointedFormula(global::Welletec.Polynom.Api.IFormulaTargetQualifier formulaTargetQualifier, global::Welletec.Polynom.Api.IFormula formula) => apiObject.CallWrapper<bool>("CanAddAppointedFormula", formulaTargetQualifier, formula);
        }

        extension(global::Welletec.Polynom.Api.IFormulaCatalog apiObject)
        {
            public global::Welletec.Polynom.Api.IFormulaGroup CreateFormulaGroup(string name) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IFormulaGroup>("CreateFormulaGroup", name);

            public global::Welletec.Polynom.Api.IFormulaGroup CreateFormulaGroup(global::System.Guid id, string name) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IFormulaGroup>("CreateFormulaGroup", id, name);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IFormulaGroup> FormulaGroups
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IFormulaGroup>>("FormulaGroups");
            }
        }

        extension(global::Welletec.Polynom.Api.IFormulaGroup apiObject)
        {
            public bool CanMoveTo(global::Welletec.Polynom.Api.IBaseGroup parentNode) => apiObject.CallWrapper<bool>("CanMoveTo", parentNode);

            public global::Welletec.Polynom.Api.IFormulaGroup CreateFormulaGroup(string name) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IFormulaGroup>("CreateFormulaGroup", name);

            public global::Welletec.Polynom.Api.IFormulaGroup CreateFormulaGroup(global::System.Guid id, string name) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IFormulaGroup>("CreateFormulaGroup", id, name);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IFormulaGroup> FormulaGroups
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IFormulaGroup>>("FormulaGroups");
            }

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IFormula> Formulas
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IFormula>>("Formulas");
            }

            public bool MoveTo(global::Welletec.Polynom.Api.IBaseGroup parentNode) => apiObject.CallWrapper<bool>("MoveTo", parentNode);

            public string Name
            {
                get => apiObject.GetWrapperValue<string>("Name");
                set => apiObject.SetWrapperValue("Name", value);
            }
        }

        extension(global::Welletec.Polynom.Api.IFormulaParameter apiObject)
        {
            public string Body
            {
                get => apiObject.GetWrapperValue<string>("Body");
                set => apiObject.SetWrapperValue("Body", value);
            }

            public global::Welletec.Polynom.Api.IFormula Formula
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IFormula>("Formula");
                set => apiObject.SetWrapperValue("Formula", value);
            }

            public int Position
            {
                get => apiObject.GetWrapperValue<int>("Position");
                set => apiObject.SetWrapperValue("Position", value);
            }
        }

        extension(global::Welletec.Polynom.Api.IFormulaTargetQualifier apiObject)
        {
            public global::Welletec.Polynom.Api.IAppointedFormula AddAppointedFormula(global::Welletec.Polynom.Api.IFormulaAppointer formulaAppointer, global::Welletec.Polynom.Api.IFormula formula) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IAppointedFormula>("AddAppointedFormula", formulaAppointer, formula);

            public global::Welletec.Polynom.Api.IAppointedFormula GetAppointedFormula(global::Welletec.Polynom.Api.IFormulaAppointer formulaAppointer) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IAppointedFormula>("GetAppointedFormula", formulaAppointer);
        }

        extension(global::Welletec.Polynom.Api.IFullMetaInformation apiObject)
        {
            public global::System.Collections.Generic.ISet<global::Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyDefinitionType> GetAvailableForMixedComparingTypes(global::Welletec.Polynom.Api.PropertyMixedComparisonType mixedComparisonType) => apiObject.CallWrapper<global::System.Collections.Generic.ISet<global::Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyDefinitionType>>("GetAvailableForMixedComparingTypes", mixedComparisonType);
        }

        extension(global::Welletec.Polynom.Api.IGroup apiObject)
        {
            public bool CanMoveTo(global::Welletec.Polynom.Api.ICatalog destinationCatalog) => apiObject.CallWrapper<bool>("CanMoveTo", destinationCatalog);

            public bool CanMoveTo(global::Welletec.Polynom.Api.IBaseGroup parentNode) => apiObject.CallWrapper<bool>("CanMoveTo", parentNode);

            public global::Welletec.Polynom.Api.IElement CreateElement(global::System.Guid id, string name, byte protection) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IElement>("CreateElement", id, name, protection);

            public global::Welletec.Polynom.Api.IElement CreateElement(string name, byte protection) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IElement>("CreateElement", name, protection);

            public global::Welletec.Polynom.Api.IGroup CreateGroup(global::System.Guid id, string name) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IGroup>("CreateGroup", id, name);

            public global::Welletec.Polynom.Api.IGroup CreateGroup(string name) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IGroup>("CreateGroup", name);

            public bool MoveTo(global::Welletec.Polynom.Api.ICatalog destinationCatalog) => apiObject.CallWrapper<bool>("MoveTo", destinationCatalog);

            public bool MoveTo(global::Welletec.Polynom.Api.IBaseGroup parentNode) => apiObject.CallWrapper<bool>("MoveTo", parentNode);

            public global::System.Collections.Generic.IReadOnlyList<global::Welletec.Polynom.Api.IStatisticItem> Statistic
            {
                get => apiObject.GetWrapperValue<global::System.Collections.Generic.IReadOnlyList<global::Welletec.Polynom.Api.IStatisticItem>>("Statistic");
            }
        }

        extension(global::Welletec.Polynom.Api.IGroupWithSecurity apiObject)
        {
            public global::Welletec.Polynom.Api.IGroupSecurity Security
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IGroupSecurity>("Security");
            }
        }

        extension(global::Welletec.Polynom.Api.IJoinPointsCount apiObject)
        {
            public bool IsMaxValueInfinity
            {
                get => apiObject.GetWrapperValue<bool>("IsMaxValueInfinity");
                set => apiObject.SetWrapperValue("IsMaxValueInfinity", value);
            }

            public bool IsMinValueInfinity
            {
                get => apiObject.GetWrapperValue<bool>("IsMinValueInfinity");
                set => apiObject.SetWrapperValue("IsMinValueInfinity", value);
            }

            public bool IsRange
            {
                get => apiObject.GetWrapperValue<bool>("IsRange");
                set => apiObject.SetWrapperValue("IsRange", value);
            }

            public bool IsValueInfinity
            {
                get => apiObject.GetWrapperValue<bool>("IsValueInfinity");
                set => apiObject.SetWrapperValue("IsValueInfinity", value);
            }

            public int MaxValue
            {
                get => apiObject.GetWrapperValue<int>("MaxValue");
                set => apiObject.SetWrapperValue("MaxValue", value);
            }

            public int MinValue
            {
                get => apiObject.GetWrapperValue<int>("MinValue");
                set => apiObject.SetWrapperValue("MinValue", value);
            }

            public int Value
            {
                get => apiObject.GetWrapperValue<int>("Value");
                set => apiObject.SetWrapperValue("Value", value);
            }
        }

        extension(global::Welletec.Polynom.Api.ILane apiObject)
        {
            public void AddAvailableUser(global::Welletec.Polynom.Api.IUser user) => apiObject.CallWrapper<object>("AddAvailableUser", user);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IUser> AvailableUsers
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IUser>>("AvailableUsers");
            }

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IBusinessProcessItem> BusinessProcessItems
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IBusinessProcessItem>>("BusinessProcessItems");
            }
        }

        extension(global::Welletec.Polynom.Api.ILaneDefinition apiObject)
        {
            public global::Welletec.Polynom.Api.LaneDefinitionType LaneDefinitionType
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.LaneDefinitionType>("LaneDefinitionType");
            }

            public string Nature
            {
                get => apiObject.GetWrapperValue<string>("Nature");
            }

            public global::Welletec.Polynom.Api.LanePermissions Permissions
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.LanePermissions>("Permissions");
            }
        }

        extension(global::Welletec.Polynom.Api.ILink apiObject)
        {
            public global::Welletec.Polynom.Api.ILinkInstance GetLinkInstance(global::Welletec.Polynom.Api.IElement linkedElement) => apiObject.CallWrapper<global::Welletec.Polynom.Api.ILinkInstance>("GetLinkInstance", linkedElement);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkInstance> LinkedInstances
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkInstance>>("LinkedInstances");
            }
        }

        extension(global::Welletec.Polynom.Api.ILinkable apiObject)
        {
            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILink> Links
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILink>>("Links");
            }

            public global::Welletec.Polynom.Api.IGroup OwnerGroup
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IGroup>("OwnerGroup");
            }
        }

        extension(global::Welletec.Polynom.Api.ILinkDefGroup apiObject)
        {
            public bool CanMoveTo(global::Welletec.Polynom.Api.IBaseGroup parentNode) => apiObject.CallWrapper<bool>("CanMoveTo", parentNode);

            public global::Welletec.Polynom.Api.ILinkDefinition CreateLinkDefinition(global::System.Guid id, string code = default) => apiObject.CallWrapper<global::Welletec.Polynom.Api.ILinkDefinition>("CreateLinkDefinition", id, code);

            public global::Welletec.Polynom.Api.ILinkDefinition CreateLinkDefinition(string code = default) => apiObject.CallWrapper<global::Welletec.Polynom.Api.ILinkDefinition>("CreateLinkDefinition", code);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkDefinition> LinkDefinitions
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkDefinition>>("LinkDefinitions");
            }

            public bool MoveTo(global::Welletec.Polynom.Api.IBaseGroup parentNode) => apiObject.CallWrapper<bool>("MoveTo", parentNode);
        }

        extension(global::Welletec.Polynom.Api.ILinkDefGroupOwner apiObject)
        {
            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkDefGroup> LinkDefGroups
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkDefGroup>>("LinkDefGroups");
            }
        }

        extension(global::Welletec.Polynom.Api.ILinkDefinition apiObject)
        {
            public bool CanMoveTo(global::Welletec.Polynom.Api.ILinkDefGroup defGroup) => apiObject.CallWrapper<bool>("CanMoveTo", defGroup);

            public global::Welletec.Polynom.Api.CompatibilityDirection CompatibilityDirection
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.CompatibilityDirection>("CompatibilityDirection");
                set => apiObject.SetWrapperValue("CompatibilityDirection", value);
            }

            public void MoveTo(global::Welletec.Polynom.Api.ILinkDefGroup defGroup) => apiObject.CallWrapper<object>("MoveTo", defGroup);

            public global::Welletec.Polynom.Api.ILinkDefGroup OwnerGroup
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.ILinkDefGroup>("OwnerGroup");
                set => apiObject.SetWrapperValue("OwnerGroup", value);
            }

            public global::System.Collections.Generic.IReadOnlyList<global::Welletec.Polynom.Api.IStatisticItem> Statistic
            {
                get => apiObject.GetWrapperValue<global::System.Collections.Generic.IReadOnlyList<global::Welletec.Polynom.Api.IStatisticItem>>("Statistic");
            }
        }

        extension(global::Welletec.Polynom.Api.ILinkDefinitionEnd apiObject)
        {
            public bool CanAddScope(global::Welletec.Polynom.Api.ILinkScope linkScope) => apiObject.CallWrapper<bool>("CanAddScope", linkScope);

            public bool CanCreateLinkInstance(global::Welletec.Polynom.Api.ILinkable otherEndLinkable, global::Welletec.Polynom.Api.ILinkable thisEndLinkable, global::Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ScopeTemporaryCacheInformation scopeTemporaryCacheInformation = null, bool checkScopes = true) => apiObject.CallWrapper<bool>("CanCreateLinkInstance", otherEndLinkable, thisEndLinkable, scopeTemporaryCacheInformation ?? new global::Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ScopeTemporaryCacheInformation(), checkScopes);

            public bool CanCreateLinkInstances(global::Welletec.Polynom.Api.ILinkable otherEndElement, global::System.Collections.Generic.IEnumerable<global::Welletec.Polynom.Api.ILinkable> fewThisEndElements, bool checkScopes = true) => apiObject.CallWrapper<bool>("CanCreateLinkInstances", otherEndElement, fewThisEndElements, checkScopes);

            public bool CanRemoveScope(global::Welletec.Polynom.Api.ILinkScope linkScope) => apiObject.CallWrapper<bool>("CanRemoveScope", linkScope);

            public global::Welletec.Polynom.Api.ILinkInstance CreateLinkInstance(global::Welletec.Polynom.Api.ILinkable otherEndLinkable, global::Welletec.Polynom.Api.ILinkable thisEndLinkable, global::Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ScopeTemporaryCacheInformation scopeTemporaryCacheInformation = null, bool checkScopes = true) => apiObject.CallWrapper<global::Welletec.Polynom.Api.ILinkInstance>("CreateLinkInstance", otherEndLinkable, thisEndLinkable, scopeTemporaryCacheInformation ?? new global::Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ScopeTemporaryCacheInformation(), checkScopes);

            public void CreateLinkInstances(global::Welletec.Polynom.Api.ILinkable otherEndElement, global::System.Collections.Generic.IEnumerable<global::Welletec.Polynom.Api.ILinkable> fewThisEndElements, bool checkScopes = true) => apiObject.CallWrapper<object>("CreateLinkInstances", otherEndElement, fewThisEndElements, checkScopes);

            public void DeleteLinkInstance(global::Welletec.Polynom.Api.ILinkable otherEndLinkableItem, global::Welletec.Polynom.Api.ILinkable thisEndElement) => apiObject.CallWrapper<object>("DeleteLinkInstance", otherEndLinkableItem, thisEndElement);

            public void DeleteLinkInstances(global::Welletec.Polynom.Api.ILinkable otherEndLinkableItem, global::System.Collections.Generic.IEnumerable<global::Welletec.Polynom.Api.ILinkable> thisEndLinkableItems) => apiObject.CallWrapper<object>("DeleteLinkInstances", otherEndLinkableItem, thisEndLinkableItems);

            public global::Welletec.Polynom.Api.ILink GetLink(global::Welletec.Polynom.Api.IElement element) => apiObject.CallWrapper<global::Welletec.Polynom.Api.ILink>("GetLink", element);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILink> Links
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILink>>("Links");
            }

            public bool RemoveScope(global::Welletec.Polynom.Api.ILinkScope linkScope) => apiObject.CallWrapper<bool>("RemoveScope", linkScope);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkScope> Scopes
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkScope>>("Scopes");
            }
        }

        extension(global::Welletec.Polynom.Api.ILinkedPropertyInfo apiObject)
        {
            public global::Welletec.Polynom.Api.ILinkDefinitionEnd LinkDefinitionEnd
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.ILinkDefinitionEnd>("LinkDefinitionEnd");
            }
        }

        extension(global::Welletec.Polynom.Api.ILinkScope apiObject)
        {
            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkDefinitionEnd> LinkDefinitionEnds
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILinkDefinitionEnd>>("LinkDefinitionEnds");
            }
        }

        extension(global::Welletec.Polynom.Api.IMailNotificationSystem apiObject)
        {
            public void TestConnection() => apiObject.CallWrapper<object>("TestConnection");
        }

        extension(global::Welletec.Polynom.Api.IMeasureEntity apiObject)
        {
            public double Convert(global::Welletec.Polynom.Api.IMeasureUnit srcUnit, global::Welletec.Polynom.Api.IMeasureUnit dstUnit, double value) => apiObject.CallWrapper<double>("Convert", srcUnit, dstUnit, value);

            public global::Welletec.Polynom.Api.IMeasureUnit CreateMeasureUnit(global::System.Guid id, string name) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IMeasureUnit>("CreateMeasureUnit", id, name);

            public global::Welletec.Polynom.Api.IMeasureUnit CreateMeasureUnit(string name) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IMeasureUnit>("CreateMeasureUnit", name);
        }

        extension(global::Welletec.Polynom.Api.IMultiCatalogedItem apiObject)
        {
            public bool CanMoveTo(global::Welletec.Polynom.Api.IFavoritesStructureItem favoritesStructureItem) => apiObject.CallWrapper<bool>("CanMoveTo", favoritesStructureItem);

            public global::Welletec.Polynom.Api.ILinkInstance GetLinkInstance(global::Welletec.Polynom.Api.ILink link) => apiObject.CallWrapper<global::Welletec.Polynom.Api.ILinkInstance>("GetLinkInstance", link);

            public global::Welletec.Polynom.Api.ILinkInstance GetLinkInstance(global::Welletec.Polynom.Api.ILinkable otherLinkable, global::Welletec.Polynom.Api.ILinkDefinitionEnd linkDefinitionEnd) => apiObject.CallWrapper<global::Welletec.Polynom.Api.ILinkInstance>("GetLinkInstance", otherLinkable, linkDefinitionEnd);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILink> Links
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.ILink>>("Links");
            }

            public void MoveTo(global::Welletec.Polynom.Api.IFavoritesStructureItem favoritesStructureItem) => apiObject.CallWrapper<object>("MoveTo", favoritesStructureItem);
        }

        extension(global::Welletec.Polynom.Api.IMultiGroup apiObject)
        {
            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedFormula> AppointedFormulas
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedFormula>>("AppointedFormulas");
            }

            public bool CanAddAppointedFormula(global::Welletec.Polynom.Api.IFormulaTargetQualifier formulaTargetQualifier, global::Welletec.Polynom.Api.IFormula formula) => apiObject.CallWrapper<bool>("CanAddAppointedFormula", formulaTargetQualifier, formula);

            public string GetEffectiveClassId() => apiObject.CallWrapper<string>("GetEffectiveClassId");

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IMultiCatalogedItem> MultiCatalogedItems
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IMultiCatalogedItem>>("MultiCatalogedItems");
            }

            public string Name
            {
                get => apiObject.GetWrapperValue<string>("Name");
                set => apiObject.SetWrapperValue("Name", value);
            }

            public bool RemoveMultiCatalogedItem(global::Welletec.Polynom.Api.IMultiCatalogedItem multiCatalogedItem) => apiObject.CallWrapper<bool>("RemoveMultiCatalogedItem", multiCatalogedItem);
        }

        extension(global::Welletec.Polynom.Api.INamedPropertyOwnerScope apiObject)
        {
            public string Name
            {
                get => apiObject.GetWrapperValue<string>("Name");
            }
        }

        extension(global::Welletec.Polynom.Api.INestedContractPropertySourceWrapper apiObject)
        {
            public global::Welletec.Polynom.Api.IAppointedFormula AddAppointedFormula(global::Welletec.Polynom.Api.IFormulaAppointer formulaAppointer, global::Welletec.Polynom.Api.IFormula formula) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IAppointedFormula>("AddAppointedFormula", formulaAppointer, formula);

            public global::Welletec.Polynom.Api.IAppointedFormula GetAppointedFormula(global::Welletec.Polynom.Api.IFormulaAppointer formulaAppointer) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IAppointedFormula>("GetAppointedFormula", formulaAppointer);
        }

        extension(global::Welletec.Polynom.Api.INotificationSystem apiObject)
        {
            public global::Welletec.Polynom.Api.IMailNotificationSystem MailNotificationSystem
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IMailNotificationSystem>("MailNotificationSystem");
            }

            public global::Welletec.Polynom.Api.NotificationTypes NotificationTypes
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.NotificationTypes>("NotificationTypes");
                set => apiObject.SetWrapperValue("NotificationTypes", value);
            }
        }

        extension(global::Welletec.Polynom.Api.INumerator apiObject)
        {
            public ulong Counter
            {
                get => apiObject.GetWrapperValue<ulong>("Counter");
            }

            public ulong CounterStartNumber
            {
                get => apiObject.GetWrapperValue<ulong>("CounterStartNumber");
                set => apiObject.SetWrapperValue("CounterStartNumber", value);
            }

            public string NumberTemplate
            {
                get => apiObject.GetWrapperValue<string>("NumberTemplate");
                set => apiObject.SetWrapperValue("NumberTemplate", value);
            }

            public global::Welletec.Polynom.Api.INumeratorOwner Owner
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.INumeratorOwner>("Owner");
            }

            public void ResetCounter() => apiObject.CallWrapper<object>("ResetCounter");
        }

        extension(global::Welletec.Polynom.Api.IPosition apiObject)
        {
            public void AddRole(global::Welletec.Polynom.Api.IRole role) => apiObject.CallWrapper<object>("AddRole", role);

            public void AddUser(global::Welletec.Polynom.Api.IUser user) => apiObject.CallWrapper<object>("AddUser", user);

            public bool CanMoveTo(global::Welletec.Polynom.Api.IDepartment targetDepartment) => apiObject.CallWrapper<bool>("CanMoveTo", targetDepartment);

            public void MoveTo(global::Welletec.Polynom.Api.IDepartment department) => apiObject.CallWrapper<object>("MoveTo", department);

            public bool RemoveRole(global::Welletec.Polynom.Api.IRole role) => apiObject.CallWrapper<bool>("RemoveRole", role);

            public bool RemoveUser(global::Welletec.Polynom.Api.IUser user) => apiObject.CallWrapper<bool>("RemoveUser", user);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IRole> Roles
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IRole>>("Roles");
            }

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IUser> Users
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IUser>>("Users");
            }
        }

        extension(global::Welletec.Polynom.Api.IPropertyOwner apiObject)
        {
            public object GetOwnerProperties(bool ignoreEvents) => apiObject.CallWrapper<object>("GetOwnerProperties", ignoreEvents);

            public object GetOwnerProperties(global::Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.OwnerPropertiesOptions options, bool ignoreEvents) => apiObject.CallWrapper<object>("GetOwnerProperties", options, ignoreEvents);

            public bool IsAlive
            {
                get => apiObject.GetWrapperValue<bool>("IsAlive");
            }

            public global::Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager SubscriptionsManager
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager>("SubscriptionsManager");
            }
        }

        extension(global::Welletec.Polynom.Api.IPropertyOwnerScope apiObject)
        {
            public bool FastContains
            {
                get => apiObject.GetWrapperValue<bool>("FastContains");
            }
        }

        extension(global::Welletec.Polynom.Api.IRole apiObject)
        {
            public void Delete() => apiObject.CallWrapper<object>("Delete");
        }

        extension(global::Welletec.Polynom.Api.IViewpoint apiObject)
        {
            public string GetElementFactoryLocation() => apiObject.CallWrapper<string>("GetElementFactoryLocation");

            public void MoveTo(global::Welletec.Polynom.Api.IViewpointGroup value) => apiObject.CallWrapper<object>("MoveTo", value);

            public string UniqueId
            {
                get => apiObject.GetWrapperValue<string>("UniqueId");
                set => apiObject.SetWrapperValue("UniqueId", value);
            }
        }

        extension(global::Welletec.Polynom.Api.IViewpointCatalog apiObject)
        {
            public global::Welletec.Polynom.Api.IAppointedFormula AddAppointedFormula(global::Welletec.Polynom.Api.IFormulaTargetQualifier formulaTargetQualifier, global::Welletec.Polynom.Api.IFormula formula) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IAppointedFormula>("AddAppointedFormula", formulaTargetQualifier, formula);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedConcept> AllAppointedConcepts
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedConcept>>("AllAppointedConcepts");
            }

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedFormula> AllAppointedFormulas
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedFormula>>("AllAppointedFormulas");
            }

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedConcept> AppointedConcepts
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedConcept>>("AppointedConcepts");
            }

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedFormula> AppointedFormulas
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedFormula>>("AppointedFormulas");
            }

            public bool CanAddAppointedFormula(global::Welletec.Polynom.Api.IFormulaTargetQualifier formulaTargetQualifier, global::Welletec.Polynom.Api.IFormula formula) => apiObject.CallWrapper<bool>("CanAddAppointedFormula", formulaTargetQualifier, formula);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IConcept> Concepts
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IConcept>>("Concepts");
            }

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedConcept> EffectiveAppointedConcepts
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IAppointedConcept>>("EffectiveAppointedConcepts");
            }

            public global::Welletec.Polynom.Api.IPropertyOwnerScope Except(global::Welletec.Polynom.Api.IPropertyOwnerScope inputScope) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IPropertyOwnerScope>("Except", inputScope);

            public global::Welletec.Polynom.Api.IAppointedConcept GetAppointedConcept(global::Welletec.Polynom.Api.IConcept concept) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IAppointedConcept>("GetAppointedConcept", concept);

            public string GetEffectiveClassId() => apiObject.CallWrapper<string>("GetEffectiveClassId");

            public global::Welletec.Polynom.Api.IOverlappedAppointedConcept GetOverlappedAppointedConcept(global::Welletec.Polynom.Api.IAppointedConcept obj) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IOverlappedAppointedConcept>("GetOverlappedAppointedConcept", obj);

            public global::Welletec.Polynom.Api.IPropertyOwnerScope Intersect(global::Welletec.Polynom.Api.IPropertyOwnerScope inputScope) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IPropertyOwnerScope>("Intersect", inputScope);

            public global::Welletec.Polynom.Api.IPropertyOwnerScope LinkedWith(global::Welletec.Polynom.Api.IPropertyOwnerScope inputScope, global::Welletec.Polynom.Api.LinkedWithOptions options) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IPropertyOwnerScope>("LinkedWith", inputScope, options);

            public void RecalculateUniqueIdForInheritors() => apiObject.CallWrapper<object>("RecalculateUniqueIdForInheritors");

            public bool RemoveConceptAndItsOwnRealizations(global::Welletec.Polynom.Api.IConcept concept) => apiObject.CallWrapper<bool>("RemoveConceptAndItsOwnRealizations", concept);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IConceptAppointer> SubAppointers
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IConceptAppointer>>("SubAppointers");
            }

            public global::Welletec.Polynom.Api.IPropertyOwnerScope Union(global::Welletec.Polynom.Api.IPropertyOwnerScope inputScope) => apiObject.CallWrapper<global::Welletec.Polynom.Api.IPropertyOwnerScope>("Union", inputScope);

            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IUser> UsersWithOwnTableSettings
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IUser>>("UsersWithOwnTableSettings");
            }
        }

        extension(global::Welletec.Polynom.Api.IViewpointGroup apiObject)
        {
            public global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IUser> UsersWithOwnTableSettings
            {
                get => apiObject.GetWrapperValue<global::Welletec.Polynom.Api.IApiReadOnlyCollection<global::Welletec.Polynom.Api.IUser>>("UsersWithOwnTableSettings");
            }
        }
    }
}

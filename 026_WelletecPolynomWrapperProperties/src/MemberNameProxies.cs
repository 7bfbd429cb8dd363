namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Names of model members, by the interface that declares them, for access rules set by member
    /// name (the same interfaces' member accessors live in the I*StorableDataProxy classes).
    /// </summary>
    public static class ICatalogConceptRightProxy
    {
        public const string HashRTEName = "Hash";
        public const string BigHashRTEName = "BigHash";
    }

    public static class ICatalogRightProxy
    {
        public const string HashRTEName = "Hash";
        public const string BigHashRTEName = "BigHash";
    }

    public static class IGroupConceptRightProxy
    {
        public const string HashRTEName = "Hash";
        public const string BigHashRTEName = "BigHash";
    }

    public static class IGroupRightProxy
    {
        public const string HashRTEName = "Hash";
        public const string BigHashRTEName = "BigHash";
    }

    public static class IEntityReferenceRightProxy
    {
        public const string HashRTEName = "Hash";
        public const string BigHashRTEName = "BigHash";
    }

    public static class IEntityReferenceProxy
    {
        public const string EntryRTEName = "Entry";
    }

    public static class IStructureItemWithCustomizableTableDataProxy
    {
        public const string SecurityRTEName = "Security";
        public const string StandardReferenceRTEName = "StandardReference";
        public const string TableSettingsRTEName = "TableSettings";
        public const string UserRTEName = "User";
        public const string UserTableSettingsDataRTEName = "UserTableSettingsData";
    }

    public static class IContractPropertyDefinitionDataProxy
    {
        public const string DirectOwnerRTEName = "DirectOwner";
        public const string InSearchConditionsRTEName = "InSearchConditions";
        public const string PropValuesRTEName = "PropValues";
    }

    public static class IRestrictedListPropOwnerDataProxy
    {
        public const string RestrictedListGroupPropertyOwnerDataRTEName = "RestrictedListGroupPropertyOwnerData";
    }
}

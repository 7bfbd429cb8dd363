namespace Welletec.Polynom.Api.Metadata.Metas
{
    /// <summary>
    /// Load groups an attribute's member types may carry, in the bits above the MemberTypes flags.
    /// A Regular or Enterprise attribute is fetched together with the whole default (or, for a
    /// client, maximal) attribute mask of its object.
    /// </summary>
    public static class MetaAttributeType
    {
        public const MemberTypes Base = (MemberTypes)0x80;
        public const MemberTypes Regular = (MemberTypes)0x100;
        public const MemberTypes Enterprise = (MemberTypes)0x200;
    }
}

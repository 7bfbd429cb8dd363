namespace Welletec.Polynom.Engine.Concurrency.Package
{
    public partial class LinkRight
    {
        /// <summary> Two link rights are the same when they carry the same tag from the same source. </summary>
        public bool Equals(LinkRight other)
        {
            return other is not null && Tag == other.Tag && SourceIdentifier == other.SourceIdentifier;
        }

        public override int GetHashCode() => HashCode.Combine(Tag, SourceIdentifier);
    }
}

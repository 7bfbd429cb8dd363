/*
 * Presents, as a boolean, whether an entry holds the role entry in its derived reference. Reading
 * and writing go through the entry's DerivedReference, and subscribers are pointed at the entry's
 * EntryReference publisher.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public class ReferenceEntryBehavior : IReferenceEntryBehavior
    {
        private readonly IReferenceEntry _entry;

        public ReferenceEntryBehavior( IReferenceEntry entry)
        {
            _entry = entry;
        }

        public bool GetIsEntry()
        {
            // With no derived reference, the null-conditional makes this return false instead of
            // throwing.
            return _entry.DerivedReference?.GetRoleEntry(_entry) != null;
        }
        public void SetIsEntry(bool value)
        {
            var reference = _entry.DerivedReference;
            // With no derived reference there is nowhere to store the role, so the value passed in
            // is dropped.
            if ( reference == null )
                return;

            if ( value )
                reference.EnsureRoleEntry(_entry);
            else
                reference.RemoveRoleEntry(_entry);
        }

        public IPublisher SubscribeIsEntry()
        {
            return _entry.EntryReference;
        }
    }
}

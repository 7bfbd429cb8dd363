/*
 * Persistent event argument that names the single property that changed. The name is set once at
 * construction and is read through PropertyName.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions
{
    public class PersistentPropertyChangedEventArgs : IPersistentEventArgs
    {
        public PersistentPropertyChangedEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }
}

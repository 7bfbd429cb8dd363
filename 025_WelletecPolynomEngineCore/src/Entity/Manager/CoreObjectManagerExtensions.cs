/*
 * Resolves a runtime role by looking up the type's classifier through the object manager's model
 * manager, then the named member on that classifier.
 */
namespace Welletec.Polynom.Engine.Core.Entity.Manager {
    
    public static class CoreObjectManagerExtensions {
        
        public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole GetRole(this Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, System.Type type, string memberName) {
            Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier classifier;
            if ((objectManager.ModelManager.TryGetClassifier(type, out classifier) == false)) {
                // An unregistered type fails here, before any member lookup.
                throw new System.ArgumentException("type");
            }
            Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifierMember member;
            if ((classifier.TryGetMember(memberName, out member) == false)) {
                throw new System.ArgumentException("memberName");
            }
            // A member that exists but is not a role yields null instead of an exception.
            return (member as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole);
        }
    }
}

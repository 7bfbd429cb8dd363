/*
 * Groups the core-object, access-control and sequence sub-bodies into one serializable body. The
 * constructor fills all three with new empty bodies, so none is null unless a caller sets it so.
 */
using System;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
    [Serializable]
    public class ObjectSpaceUpdatePackageBody : IUpdatePackageBody
    {
        public ObjectSpaceUpdatePackageBody()
        {
            Version = "1.0.0.0";
            CoreObjectBody = new CoreObjectUpdatePackageBody();
            AccessControlBody = new AccessControlUpdatePackageBody();
            SequenceBody = new SequenceUpdatePackageBody();
        }

        public CoreObjectUpdatePackageBody CoreObjectBody { get; set; }
        public AccessControlUpdatePackageBody AccessControlBody { get; set; }
        public SequenceUpdatePackageBody SequenceBody { get; set; }

        public string Version { get; set; }
    }
}

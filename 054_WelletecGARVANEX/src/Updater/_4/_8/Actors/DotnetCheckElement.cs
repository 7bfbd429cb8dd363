/*
 * Immutable pair of a runtime kind and its required major version, used by DotNetChecker for the
 * folder check and the installer mask.
 */
namespace Welletec.GARVANEX.Updater._4._8.Actors
{
	public class DotnetCheckElement
    {

        public DotnetType dotnetType { get; private set; }
        public int version { get; private set; }   

		public DotnetCheckElement(DotnetType dotnetType, int version) 
        { 
            this.dotnetType = dotnetType;
            this.version = version; 
        }  
    }
}

/*
 * Describes an interface with two operations: the constructor registers each by name with the
 * base, and the returned OperationMeta is kept in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class IntfFullTextIndexMeta : InterfaceMeta
    {
		public IntfFullTextIndexMeta() : base()
        {
            // Both registrations pass OperationOptions.None, the same options for each.
            CheckIsLoaded = RegisterOperationMeta("CheckIsLoaded", OperationOptions.None);
            SearchBySearchText = RegisterOperationMeta("SearchBySearchText", OperationOptions.None);
        }
        
        public OperationMeta CheckIsLoaded { get; }
        
        /// <summary>
        /// Поиск объектов по строке
        /// </summary>
        public OperationMeta SearchBySearchText { get; }
        
    }
}

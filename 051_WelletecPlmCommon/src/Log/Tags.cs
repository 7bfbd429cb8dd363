/*
 * Predefined tags arranged in dotted hierarchies, so a filter entry "trace" selects trace.scope,
 * trace.dbcall.dataset and the other trace tags, and "log.info" covers both Info and Startup.
 */
namespace Welletec.Plm.Common.Log
{
	public static class Tags
	{
		public static Tag Startup = "log.info.startup";
		public static Tag Info = "log.info";
		public static Tag Error = "log.error";
		public static Tag Critical = "log.critical";
		public static Tag License = "log.license";

		public static Tag TraceScope = "trace.scope";
		public static Tag TraceScopeResult = "trace.scope.result";
		public static Tag TraceDbCall = "trace.dbcall";
		public static Tag TraceDbCallDataset = "trace.dbcall.dataset";
		public static Tag TraceException = "trace.exception";

		public static Tag TraceOsaInfo = "trace.osa.info";
		public static Tag TraceOsaResult = "trace.osa.result";
		public static Tag TraceOsaException = "trace.osa.exception";
		public static Tag Debug = "debug";
	}
}

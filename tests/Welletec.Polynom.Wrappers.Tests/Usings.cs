global using Xunit;
global using Welletec.Polynom.Engine;
global using Welletec.Polynom.Tools.Extensions;

// The tests share the process-wide Polynom data folder (Environment.DataPath): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

global using Xunit;

// The tests share the process-wide Polynom data folder (Environment.DataPath): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

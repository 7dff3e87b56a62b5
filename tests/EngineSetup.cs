using Xunit;

// The engine stand-in keeps its objects in one place, as the engine does, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

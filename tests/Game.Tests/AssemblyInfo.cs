using Xunit;

// The engine stand-in keeps its state in statics (time, input, objects), so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

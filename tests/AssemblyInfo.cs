using Xunit;

// The engine stand-in keeps its frame state (time, live behaviours) in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

using Xunit;

// The game keeps static state (managers, events, the engine's clock), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

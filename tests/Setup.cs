using Xunit;

// The tests share one engine world: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

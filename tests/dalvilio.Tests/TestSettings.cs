using Xunit;

// The process tests start the suite's programs under Mono and look for each other's processes by name
// (ClearContent waits while a data manager runs), so the tests of this assembly run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

using Xunit;

// The engine stand-in is static, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

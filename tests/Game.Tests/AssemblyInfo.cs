using Xunit;

// The engine stand-in is one world per process: tests that run frames must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

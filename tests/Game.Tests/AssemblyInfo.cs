// The engine stand-in is one process-wide world, as the engine is: tests take turns in it.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// The engine's frame loop and the backend stand-in are process-wide, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

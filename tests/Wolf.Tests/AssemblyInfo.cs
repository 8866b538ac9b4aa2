// The engine stand-in and DataManager are static: test classes run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

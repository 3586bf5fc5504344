/*
 * The engine stand-in keeps one scene and one save folder per process: the tests run one at a time.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

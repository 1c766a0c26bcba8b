// The object model keeps process-wide state (the IVI.NET type cache) that tests of several parts
// load and clear: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

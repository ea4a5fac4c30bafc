using Xunit;

// The stand-in client is one per process, as SAP's is: tests that use it run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

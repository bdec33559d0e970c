using Xunit;

// The app and its modules keep static state (accounts, cultures), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

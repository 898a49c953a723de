using Xunit;

// Tests read the console and share the admin pipe's name, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

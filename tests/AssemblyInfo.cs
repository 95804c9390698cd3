using Xunit;

// The window tests share one display, one thread and the settings; they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

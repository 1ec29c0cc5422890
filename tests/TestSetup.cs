using Xunit;

// The device stand-in listens on one port and the GUI tests share one display and Settings
// instance, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

using Xunit;

// The module and the stand-ins hold static state (IControl, Time, Input, InputManager), so the tests
// run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

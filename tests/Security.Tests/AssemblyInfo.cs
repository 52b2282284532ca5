// The tests drive Windows Forms windows, which Mono runs one message loop at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

using Xunit;

// The programs under test keep static state (the open logbook, WinForms on Mono): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

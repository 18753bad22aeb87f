// The engine keeps process-wide state (PreferenceManager settings, the MainProcess singleton,
// the FileConverter IPC channel): the test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

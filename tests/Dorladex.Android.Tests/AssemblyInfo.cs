// The app keeps static state (its application, client and navigator): one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

using Xunit;

// Unity の代役は静的な状態を持つので、テストは一つずつ走らせる
[assembly: CollectionBehavior(DisableTestParallelization = true)]

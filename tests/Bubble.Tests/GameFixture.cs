using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bubble.Tests
{
    /// <summary>
    /// A fresh data folder for one game; the engine stand-in is static, so tests run one at a time.
    /// </summary>
    public static class TestData
    {
        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "bubble-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}

/*
 * Checks that values TINI writes persist in the file, so a new instance on the same path reads
 * them back with the last write to a key winning, and that an absent key or section yields text
 * that Convert.ToInt32 rejects.
 */
using System;
using System.IO;
using SPdriver;
using Xunit;

namespace SPdriver.Tests
{
    public class TINITests
    {
        [Fact]
        public void ValueWrittenIsReadBackAfterReopeningAndMissingKeyFailsConversion()
        {
            // A GUID name gives each run its own file, so no leftover file can supply values.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            try
            {
                using (TINI ini = new TINI(path))
                {
                    ini.setKeyValue("location", "X1", "120");
                    ini.setKeyValue("defaults", "Threshold", "46");
                    ini.setKeyValue("location", "X1", "125");
                }
                using (TINI ini = new TINI(path))
                {
                    Assert.Equal(125, Convert.ToInt32(ini.getKeyValue("location", "X1")));
                    Assert.Equal(46, Convert.ToInt32(ini.getKeyValue("defaults", "Threshold")));
                    // RMreadPositionsFromINI falls back to default positions on this exception.
                    Assert.ThrowsAny<FormatException>(() => Convert.ToInt32(ini.getKeyValue("location", "Y1")));
                    Assert.ThrowsAny<FormatException>(() => Convert.ToInt32(ini.getKeyValue("missing", "X1")));
                }
            }
            finally
            {
                // Removes the temp file whether the assertions pass or fail.
                File.Delete(path);
            }
        }
    }
}

/*
 * Checks that an assembly name with no match still throws FileNotFoundException while an
 * UpdaterForm exists.
 */
using System.IO;
using System.Reflection;
using TORRIVAN;
using Xunit;

public class UpdaterFormTests
{
    [Fact]
    public void AssemblyWithoutEmbeddedResourceStaysUnresolved()
    {
        using (new UpdaterForm(null, new ComConnectionManager()))
        {
            Assert.Throws<FileNotFoundException>(() => Assembly.Load("EUCC.NoSuchAssembly"));
        }
    }
}

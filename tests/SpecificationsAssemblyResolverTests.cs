/*
 * Checks that SpecificationsAssemblyResolver loads the one dll in the specifications folder only
 * while it is undisposed, only when it was given that folder, and only for the file's exact name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Program.Tests
{
    public class SpecificationsAssemblyResolverTests
    {
        /// <summary>
        /// One test in a fixed order, since an assembly once loaded stays loaded in the domain.
        /// </summary>
        [Fact]
        public void ResolverLoadsOnlyTheExactSpecificationsAssemblyFromItsFolder()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "specifications");
            // Single throws unless the folder holds exactly one dll.
            string file = Directory.GetFiles(folder, "*.dll").Single();
            AssemblyName name = AssemblyName.GetAssemblyName(file);
            AssemblyName otherVersion = (AssemblyName)name.Clone();
            otherVersion.Version = new Version(2, 0, 0, 0);

            using (new SpecificationsAssemblyResolver(AppDomain.CurrentDomain.BaseDirectory))
            {
                // Given the base directory instead of the specifications folder, the resolver is
                // expected not to supply the assembly, so the load fails.
                Assert.Throws<FileNotFoundException>(() => Assembly.Load(name.FullName));
            }

            new SpecificationsAssemblyResolver(folder).Dispose();
            // Once disposed, the resolver should no longer answer, so the same load fails again.
            Assert.Throws<FileNotFoundException>(() => Assembly.Load(name.FullName));

            using (new SpecificationsAssemblyResolver(folder))
            {
                Assert.Throws<FileNotFoundException>(() => Assembly.Load(otherVersion.FullName));
                Assert.Equal(file, Assembly.Load(name.FullName).Location);
            }
        }
    }
}

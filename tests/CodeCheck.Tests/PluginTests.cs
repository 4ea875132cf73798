/*
 * Loads the plugin through Host.Server and checks the registrations: one library named CodeCheck,
 * icons and symbol letters for the CodeCheck and priroNex tabs, 45 objects with 24-pixel icons,
 * and only those two tab names among the objects.
 */
using System.Linq;
using Grasshopper.Kernel;
using Xunit;

namespace CodeCheck.Tests
{
    public class PluginTests
    {
        [Fact]
        public void LoadingRegistersBothTabsAndCreatesEveryObjectWithItsIcon()
        {
            GH_ComponentServer server = Host.Server;

            Assert.Equal("CodeCheck", Assert.Single(server.Libraries).Name);
            Assert.NotNull(server.GetCategoryIcon("CodeCheck"));
            Assert.NotNull(server.GetCategoryIcon("priroNex"));
            Assert.Equal('C', server.GetCategorySymbolName("CodeCheck"));
            Assert.Equal('M', server.GetCategorySymbolName("priroNex"));
            Assert.Equal(45, server.ObjectProxies.Count);
            Assert.All(server.ObjectProxies, obj => Assert.Equal(24, obj.Icon_24x24.Width));
            Assert.Equal(new[] { "CodeCheck", "priroNex" }, server.ObjectProxies.Select(obj => obj.Category).Distinct().OrderBy(c => c));
        }
    }
}

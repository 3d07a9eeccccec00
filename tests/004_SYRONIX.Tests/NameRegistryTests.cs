using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using SYRONIX.GH.ABB_Types;
using Xunit;

namespace SYRONIX.Tests
{
    /// <summary>
    /// A RAPID name must be unique within one document. A repeat is warned about until the other
    /// declaration is gone.
    /// </summary>
    public class NameRegistryTests
    {
        private static Define_TriggData Declare(GH_Document doc, string name)
        {
            var component = new Define_TriggData();
            ((Param_String)component.Params.Input[0]).SetPersistentData(name);
            doc.AddObject(component, true);
            return component;
        }

        [Fact]
        public void ARapidNameDeclaredTwiceInADocumentIsWarnedUntilTheOtherDeclarationIsDeleted()
        {
            Plugin.Load();
            var doc = new GH_Document();
            var first = Declare(doc, "trigg1");
            var second = Declare(doc, "trigg1");
            var other = Declare(doc, "trigg2");

            Assert.True(first.IsUnique);
            Assert.True(other.IsUnique);
            // The first declaration keeps the name, and only the later one is flagged.
            Assert.False(second.IsUnique);
            Assert.Contains(second.RuntimeMessages(GH_RuntimeMessageLevel.Warning), m => m.Contains("trigg1"));

            doc.RemoveObject(first, false);
            // The second declaration is solved again so its name is checked after the removal.
            second.ExpireSolution(true);
            Assert.True(second.IsUnique);
            Assert.Empty(second.RuntimeMessages(GH_RuntimeMessageLevel.Warning));

            // Another document keeps its own names.
            Assert.True(Declare(new GH_Document(), "trigg2").IsUnique);
        }
    }
}

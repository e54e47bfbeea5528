/*
 * Checks that a ProjectCommand keeps the ProjectCommandManager it is built with, using a manager
 * given an empty Project in the test class constructor.
 */
namespace GALRERIO.Cad.Tests;

using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.Commands;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.Dxf;
using SOLSAREL.Models;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Assert = Microsoft.VisualStudio.TestTools.UnitTesting.Assert;

[TestClass]
public class ProjectCommandTests : CADTestBase
{
    private ProjectCommandManager? manager;

    /// <summary>
    /// MSTest creates a new instance for each test method, so every test gets its own manager and
    /// Project.
    /// </summary>
    public ProjectCommandTests()
    {
        this.manager = new ProjectCommandManager();
        this.manager.Project = new Project();
    }

    [ClassInitialize]
    public static void Init(TestContext testContext)
    {
        InitCadTests(testContext);
    }

    [TestMethod]
    [TestCategory("Project")]
    public void TestCreate()
    {
        Assert.IsNotNull(this.manager, "manager");
        Assert.IsNotNull(this.manager.Project, "manager.Project");

        ProjectCommand pc = new ProjectCommand(this.manager);
        Assert.IsNotNull(pc, "new ProjectCommand()");
        Assert.AreEqual(pc.Manager, this.manager, "manager");
    }
}

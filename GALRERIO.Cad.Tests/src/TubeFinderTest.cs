/*
 * Checks TubeFinder's handling of null input and that TubeFinder and StraightTube can be built.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Tests.Resources;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.Tests
{
    [TestClass]
    public class TubeFinderTest
    {
        public TestContext TestContext { get; set; }
        [TestMethod()]
        [TestCategory("Tubes")]
        public void FindEmptyConnectedTubesTest()
        {
            Tube[] tubes = null;
            var connectors = new List<TubeEnd>();
            var possible= new List<Tube>();
            // With a null first argument and a null tube array, the call must return without
            // throwing and leave the connectors list empty.
            TubeFinder.FindEndConnectedTubes(null, tubes, connectors, possible);
            Assert.AreEqual(0,connectors.Count);
        }
        [TestMethod()]
        [TestCategory("Tubes")]
        public void TubeFinderConstructorTest()
        {
            Assert.IsNotNull(new TubeFinder());
        }
        [TestMethod()]
        [TestCategory("Tubes")]
        public void TubeConstructorTest()
        {
            // StraightTube is built from a single string argument and held as its Tube base type.
            Tube target = new StraightTube("1");
            Assert.IsNotNull(target);
        }
    }
}

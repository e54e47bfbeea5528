/*
 * Tests for the OpenCascade .NET wrapper: vector magnitude, signed angles about a reference axis,
 * building a point from a scaled direction, the wrapper assembly's company attribute, and how an
 * indexed shape map treats located copies of one edge. Each test builds its own objects, so they
 * share no state and need no order.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GALRERIO.Cad.Tests {
  [TestClass]
  public class OpenCascadeTests {
    public TestContext TestContext { get; set; }

    [TestMethod]
    [TestCategory("OCC")]
    public void TestMagnitude() {
      OCgp_Vec vec = new OCgp_Vec( new OCgp_Dir( 1, 0, 0 ) );
      Assert.AreEqual( 1, vec.Magnitude() );
    }


    [TestMethod]
    [TestCategory( "OCC" )]
    public void TestAngleWithRef() {
      OCgp_Dir dx = OCgp.DX();
      OCgp_Dir dy = OCgp.DY();
      OCgp_Dir dz = OCgp.DZ();

      // Turning DX onto DY about DZ is counterclockwise, so the signed angle is positive (pi/2).
      // Swapping the pair flips the sign.
      Assert.IsTrue( dx.AngleWithRef( dy, dz ) > 0, "Expect angle between DX and DY with respect to DZ > 0" );
      Assert.IsTrue( dy.AngleWithRef( dx, dz ) < 0, "Expect angle between DY and DX with respect to DZ < 0" );
    }

    [TestMethod]
    [TestCategory( "OCC" )]
    public void TestPointOnAxis() {
      OCgp_Dir dir = new OCgp_Dir( 1, 0, 0 );
      OCgp_Pnt pnt = new OCgp_Pnt( 0, 0, 0 );
      // The origin plus the X direction scaled by 1 is (1,0,0), magnitude 1. Scaled by 10 it is
      // (10,0,0), magnitude 10.
      OCgp_Vec vec = new OCgp_Vec( pnt.XYZ().Added( dir.XYZ().Multiplied( 1 ) ) );
      Assert.AreEqual( 1, vec.Magnitude() );

      double factor = 10;
      vec = new OCgp_Vec( pnt.XYZ().Added( dir.XYZ().Multiplied( factor ) ) );
      Assert.AreEqual( factor, vec.Magnitude() );
    }


    [TestMethod]
    [TestCategory( "OCC" )]
    public void TestVersion() {
      System.Reflection.Assembly asm = System.Reflection.Assembly.GetAssembly( typeof( OCgp_Pnt ) );
      Assert.IsNotNull( asm );
      object[] attributes = asm.GetCustomAttributes( typeof( System.Reflection.AssemblyCompanyAttribute ), true );
      Assert.IsNotNull( attributes );
      Assert.IsTrue( attributes.Length > 0 );
      System.Reflection.AssemblyCompanyAttribute attrib = attributes[0] as System.Reflection.AssemblyCompanyAttribute;
      Assert.IsNotNull( attrib );
      Assert.AreEqual( "GALRERIO-Software", attrib.Company );
    }


    [TestMethod]
    [TestCategory( "OCC" )]
    public void TestShapeMap() {
      OCgp_Pnt p1 = new OCgp_Pnt( 0, 0, 0 );
      OCgp_Pnt p2 = new OCgp_Pnt( 1000, 0, 0 );
      OCTopoDS_Edge edge = p1.MakeEdgeTo( p2 );

      OCgp_Trsf trsf = new OCgp_Trsf();
      trsf.SetTranslation( new OCgp_Vec( 0, 10, 0 ) );
      OCTopLoc_Location lo1 = new OCTopLoc_Location( trsf );
      OCTopoDS_Shape e1 = edge.Located( lo1 );

      // The translated copy keeps the edge's underlying shape but has a new location, so it is a
      // partner but not equal.
      Assert.IsTrue( edge.IsPartner( e1 ), "Expect partner" );
      Assert.IsFalse( edge.IsEqual( e1 ), "Expect not equal" );

      OCTopTools_IndexedMapOfShape map = new OCTopTools_IndexedMapOfShape();
      int index1 = map.Add( edge );
      Assert.AreEqual( 1, index1, "Expect index 1" );

      // FindIndex gives 0 for an absent shape and indices start at 1, so the map keys on location
      // as well as the shape.
      int index2 = map.FindIndex( e1 );
      Assert.AreEqual( 0, index2, "Expect index 0" );

      index2 = map.Add( e1 );
      Assert.AreEqual( 2, index2, "Expect index 2" );

      Assert.AreNotEqual( index1, index2, "Expect not equal index" );
      Assert.AreEqual( 2, map.Extent(), "Expect 2 items" );

      // A compound of both edges likewise yields two distinct entries.
      map = OCIt.MapEdges( OCCBuilder.MakeCompound( new OCTopoDS_Shape[] { edge, e1 } ) );
      Assert.AreEqual( 2, map.Extent(), "Expect 2 items" );

      map = new OCTopTools_IndexedMapOfShape();
      index1 = map.Add( edge );
      // Adding the same shape again returns its existing index and leaves the map size unchanged.
      index2 = map.Add( edge );
      Assert.AreEqual( index1, index2, "Expect equal index" );
      Assert.AreEqual( 1, map.Extent(), "Expect 1 items" );
    }

  }
}

/*
 * Adds the vertices and edges of the selected items' shapes to the model as separate shapes,
 * optionally with points that define their tube parts, and shows a live preview first. Three check
 * boxes decide what the generator methods yield. UpdatePreview and Apply walk the selected FEItem
 * objects through the same generators, so the preview shows what Apply adds. The preview is
 * rebuilt whenever a check box or the selection changes. Apply collects one add command per
 * generated shape into a single batch command, then removes the preview visuals.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.View;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelView;
using SOLSAREL.Models;
using SOLSAREL.UI.Utils;
using BELTETRA.OCDotNet;
using VelviZa.FrameEditor.Tools;

namespace SOLSAREL.FrameEditor
{
  /// <summary>
  /// Tool whose panel holds the three geometry check boxes and an Apply button; the generators read
  /// the check box states each time they are enumerated.
  /// </summary>
  class AddTopoGeometry : FETool
  {
    CheckBox checkVertices;
    CheckBox checkEdges;
    CheckBox checkTubes;
    Button buttonApply;

    /// <summary>
    /// Initializes a new instance of the <see cref="AddTopoGeometry" /> class.
    /// </summary>
    /// <param name="context">The tool context.</param>
    public AddTopoGeometry(IViewToolContext context) : base(context)
    {
      this.Name = TR.Translate("Add geometry of shapes");
      this.Id = "AddTopoGeometry";
      ToolCategory.TabName = CategoryNames.Geometry;
      ToolCategory.PanelName = CategoryNames.ShapeGeometry;
      ToolCategory.ImageIndex = ImageIndices.CategoryTubeTool;
      ImageIndex = ImageIndices.AddEdgesOfShape;
      InitPanel();
    }

    /// <summary>
    /// Each check box calls UpdatePreview when toggled. Vertices and edges start checked, tube
    /// geometry starts unchecked.
    /// </summary>
    private void InitPanel()
    {
      MakeToolPanel(AppContext.Images);
      checkVertices = uiBuilder.AddCheckbox("Add vertices", true, UpdatePreview);
      checkEdges = uiBuilder.AddCheckbox("Add edges", true, UpdatePreview);
      checkTubes = uiBuilder.AddCheckbox("Add tube geometry", false, UpdatePreview);
      buttonApply = uiBuilder.AddButton("Apply", Apply, ImageIndices.Apply);
    }

    protected override void OnSelectionManagerChanged()
    {
      base.OnSelectionManagerChanged();
      // Keeps the preview in step with the current selection.
      UpdatePreview();
    }

    void Apply()
    {
      // Every generated shape goes into this one batch command, so all of them are executed
      // together.
      var batchCmd = new BatchCommand("Add geometry of shapes");
      foreach (var item in SelectionMgr.ItemsOfType<FEItem>())
      {
        // Tube points come from the item itself, so they are added even when the item has no
        // shape.
        foreach (var tubeGeom in GetTubeGometry(item))
          batchCmd.AddCommand(MakeAddShapeCmd(tubeGeom));
        var shape = item.Shape;
        if(!(shape is null))
        {
          foreach (var vertex in GetVertices(shape))
            batchCmd.AddCommand(MakeAddShapeCmd(vertex));
          foreach (var edge in GetEdges(shape))
            batchCmd.AddCommand(MakeAddShapeCmd(edge));
        }
      }
      // With nothing generated (no selected items or every box unchecked), no command runs and the
      // preview is left in place.
      if (batchCmd.Count > 0)
      {
        ExecuteCommand(batchCmd);
        RemoveAllVisuals();
      }
    }

    /// <summary>
    /// Yields nothing unless the tube box is checked and the item is an FEFrame; otherwise yields
    /// the frame's definition points as vertices.
    /// </summary>
    IEnumerable<OCTopoDS_Shape> GetTubeGometry(FEItem item)
    {
      if (checkTubes.Checked)
      {
        var frame = item as FEFrame;
        if(!(frame is null))
        {
          foreach (var def in GetDefPoints(frame))
            yield return def;            
        }
      }
    }


    IEnumerable<OCTopoDS_Vertex> GetVertices(OCTopoDS_Shape shape)
    {
      if (checkVertices.Checked)
      {
        // The map holds the shape's distinct vertices with 1-based keys, hence i runs from 1 up to
        // and including Extent().
        var vertices = OCIt.MapVertex(shape);
        for (int i = 1; i <= vertices.Extent(); i++)
        {
          OCTopoDS_Vertex vertex = OCTopoDS.Vertex(vertices.FindKey(i));
          yield return vertex;
        }
      }
    }

    IEnumerable<OCTopoDS_Edge> GetEdges(OCTopoDS_Shape shape)
    {
      if (checkEdges.Checked)
      {
        // Same 1-based walk over the shape's distinct edges.
        var edges = OCIt.MapEdges(shape);
        for (int i = 1; i <= edges.Extent(); i++)
        {
          OCTopoDS_Edge edge = OCTopoDS.Edge(edges.FindKey(i));
          yield return edge;
        }
      }
    }

    void UpdatePreview()
    {
      // The preview lives in the visual group named PREVIEW, which is reused and emptied on every
      // call.
      var visuals = GetOrCreateVisuals("PREVIEW");
      visuals.Clear();
      // Returns before BeginUpdate, so there is no EndUpdate to pair; the emptied group stays as
      // it is.
      if (!SelectionMgr.HasSelected) return;
      View.BeginUpdate();
      foreach (var item in SelectionMgr.ItemsOfType<FEItem>())
      {
        var shape = item.Shape;
        foreach (var tubeGeom in GetTubeGometry(item))
        {
          // Tube geometry is drawn by kind: vertices as black rings, edges as black lines of width
          // 2, anything else as a black shape.
          if(tubeGeom.IsVertex())
            visuals.AddVertex(tubeGeom.AsVertex(), ASPECT_RING);
          else if(tubeGeom.IsEdge())
            visuals.AddEdge(tubeGeom.AsEdge(), Color.Black, 2);
          else
            visuals.AddShape(tubeGeom, Color.Black);
        }
        if(!(shape is null))
        {
          foreach (var vertex in GetVertices(shape))
            visuals.AddVertex(vertex, ASPECT_RING);
          foreach (var edge in GetEdges(shape))
            visuals.AddEdge(edge, Color.Black, 2);
        }
      }
      visuals.Show();
      View.EndUpdate();
    }

    /// <summary>
    /// Searches the frame's whole subtree. Each bend part yields both end points and the middle
    /// point on the bend; each straight part yields both end points and its midpoint P1 + dir * 0.5
    /// * length, e.g. P1 (0,0,0), direction X and length 10 give (5,0,0).
    /// </summary>
    IEnumerable<OCTopoDS_Vertex> GetDefPoints(FEFrame frame)
    {
      foreach (var part in frame.ItemsOfTypeDeep<FETubeBendPart>())
      {
        yield return part.P1.ToVertex();
        yield return part.P2.ToVertex();
        yield return part.GetMidOnBend().ToVertex();
      }
      foreach (var part in frame.ItemsOfTypeDeep<FETubeStraightPart>())
      {
        yield return part.P1.ToVertex();
        yield return part.P2.ToVertex();
        yield return part.P1.Translated(part.GetDir().ToVec(0.5 * part.Lenght())).ToVertex();
      }
    }

    /// <summary>
    /// Shared marker aspect for preview vertices: black ring at scale 1.
    /// </summary>
    protected static OCPrs3d_PointAspect ASPECT_RING = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_RING1, GALRERIO.Cad.CCUtils.OCColors.GetOCCColor(Color.Black), 1);
  }
}

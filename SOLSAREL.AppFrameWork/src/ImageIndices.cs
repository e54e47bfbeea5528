/*
 * Named integer indices, one for each tool, category or action name, fixed when the class
 * initializes. They are static readonly ints rather than const, so they cannot appear in switch
 * case labels or attribute arguments. Many names share a value, so a value alone does not identify
 * one name, and changing one field leaves the others that had the same value unchanged.
 */
namespace SOLSAREL.AppFrameWork
{
    public static class ImageIndices
    {
        /// <summary>
        /// No field uses 0; the values run from 1 up to 55.
        /// </summary>
        public static readonly int Corner = 1;
        public static readonly int HLineToolU = 2;
        public static readonly int HLineToolUImg = 3;
        public static readonly int LinePP = 4;
        public static readonly int MidOfLine = 5;
        public static readonly int RectangleCornerTool = 6;
        public static readonly int VLineTool = 7;
        public static readonly int VLineToolU = 8;
        public static readonly int WorkPlaneToolDirX = 9;
        public static readonly int WorkPlaneToolDirY = 10;
        public static readonly int WorkPlaneToolDirZ = 11;
        /// <summary>
        /// The sequence skips 12 here. Further down, 12 is reused by DeleteLines, TubeWitGridTool,
        /// SelectAll, DevideLine, SelectFont and SelectPoint1.
        /// </summary>
        public static readonly int Command = 13;
        public static readonly int TubeTool = 14;
        public static readonly int CategoryRectangleTool = 15;
        public static readonly int CategoryWorkPlaneTool = 16;
        public static readonly int CategoryTubeTool = 17;
        public static readonly int CategoryLineTools = 18;
        public static readonly int CutTubeTool = 19;
        public static readonly int TubeMitterTool = 20;
        public static readonly int DeleteTool = 21;
        /// <summary>
        /// Same value as DeleteTool just above; both resolve to 21.
        /// </summary>
        public static readonly int CategoryPointTool = 21;
        public static readonly int PointTool = 22;
        public static readonly int PointRelativeTool = 23;
        public static readonly int PointFromStart = 24;
        public static readonly int BreakLineTool = 25;
        public static readonly int WorkPlaneToolOffset = 26;
        public static readonly int CategoryTransform = 27;
        public static readonly int RotateTool = 28;
        /// <summary>
        /// CategoryVisible, HideItems, ShowItems and BendedTubeTool all use 39, as does Contours
        /// further down.
        /// </summary>
        public static readonly int CategoryVisible = 39;
        public static readonly int HideItems=39;
        public static readonly int ShowItems=39;
        public static readonly int BendedTubeTool=39;
        /// <summary>
        /// From here on the values no longer ascend; each name reuses a value, often one already
        /// shared by several others.
        /// </summary>
        public static readonly int LineAngle=22;
        public static readonly int ProjectOnWorkPlane=29;
        public static readonly int LineOffset=23;

        public static readonly int MirrorTool=25;
        public static readonly int CircleTool=26;
        public static readonly int CategoryCircleTools=3;

        public static readonly int CategoryVisuals=25;
        public static readonly int Visuals=27;
        public static readonly int SingleStraightTubeTool=15;
        public static readonly int ChangeProfileTool=24;

        public static readonly int DeleteLines=12;
        public static readonly int DeletePoints=14;
        public static readonly int ShowAll=35;
        /// <summary>
        /// 34 is also used by AddEdgesOfShape, UnJoinTubes and Update, and 35 by DXF and Post.
        /// </summary>
        public static readonly int HideAll=34;
        public static readonly int InsertBend=27;
        public static readonly int TubeWitGridTool=12;
        public static readonly int AddEdgesOfShape=34;
        public static readonly int DragTube=28;
        public static readonly int HideOthers=16;
        public static readonly int HideSelected=22;
        public static readonly int DeleteSelected=36;
        public static readonly int SelectAll=12;
        public static readonly int JoinTubes=6;
        public static readonly int UnJoinTubes=34;
        public static readonly int MiterTubes=17;
        public static readonly int AddIntersectionPoints=22;
        public static readonly int DoBendSelected=25;
        public static readonly int CutSelectedWithOthers=19;

        public static readonly int Mirror=3;
        public static readonly int Move=8;
        public static readonly int WorkPlaneToTube=14;
        public static readonly int ToolMeasure=19;
        public static readonly int RectanglePlane=28;
        public static readonly int Apply=50;
        public static readonly int Delete=41;

        public static readonly int DXF=35;

        public static readonly int SplitTool=23;

        public static readonly int DevideLine=12;
        public static readonly int ProfileDetect=36;

        public static readonly int  BlueRound =3;
        public static readonly int Contours=39;
        public static readonly int OrderContours=25;
        /// <summary>
        /// Down is 51 and Up 52, Back 53 and Forward 54, each used by only one field.
        /// </summary>
        public static readonly int Up=52;
        public static readonly int Down = 51;
        public static readonly int Forward = 54;
        public static readonly int Back = 53;
        public static readonly int SplitContour =27;
        public static readonly int Update =34;

        public static readonly int TextOnTube=22;
        public static readonly int SelectFont=12;
        public static readonly int CenterX=8;
        public static readonly int Select=28;
        public static readonly int SelectPoint1=12;
        public static readonly int SelectPoint2=14;
        public static readonly int SelectPlane=26;
        public static readonly int SelectTubes=28;
        public static readonly int Grid = 32;
        public static readonly int AddLayer = 16;
        public static readonly int XDir = 7;
        public static readonly int YDir = 8;
        public static readonly int ZDir = 9;
        public static readonly int Help = 8;
        public static readonly int PlateNesting = 36;
        public static readonly int AddNestPlate = 49;
        public static readonly int ReplacePoint = 18;
        public static readonly int Info = 55;
        public static readonly int Copy = 24;
        public static readonly int Modify = 36;
        public static readonly int ChangeOrigin = 18;
        public static readonly int Save = 26;
        public static readonly int Post = 35;
        /// <summary>
        /// Undo and Redo use 43 and 42, values no other field shares.
        /// </summary>
        public static readonly int Undo = 43;
        public static readonly int Redo = 42;
        public static readonly int SelectOrigin = 18;
        public static readonly int EditPlate = 25;
        public static readonly int EditParts = 33;
        public static readonly int PlateArray = 25;
        /// <summary>
        /// 22 is shared by six names: PointTool, LineAngle, HideSelected, AddIntersectionPoints,
        /// TextOnTube and this one.
        /// </summary>
        public static readonly int ExportToStepfile=22;
        public static readonly int ReverseTube = 18;



    }
}

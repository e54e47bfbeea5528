/*
 * Pairs each model type with a string name and hands every pair to TypeRegister.Register, doing so
 * at most once per run through the isInit flag. The type and the name are passed separately, so
 * the string, not the class name, is what gets registered with each type. Most names repeat their
 * class name exactly, but a few differ, and those are marked below. A new model type is only
 * paired with a name once a line is added to the list in Register.
 */
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    public static class RegisterModelItems
    {
        /// <summary>
        /// This flag is set only after the last registration line below has run. If any call throws
        /// partway through, it stays false, and the next call to Register starts the whole list
        /// again from the top, passing the earlier pairs to TypeRegister.Register a second time.
        /// </summary>
        private static bool isInit;
        /// <summary>
        /// Can be called any number of times. Only the first call that gets through the whole list
        /// registers anything; every later call finds isInit true and returns at once.
        /// </summary>
        public static void Register()
        {
            if(!isInit)
            {
                // The registered name here differs from the class name: JD2Node is paired with
                // "JD2Item". Renaming either the class or the string does not change the other.
                TypeRegister.Register(typeof(JD2Node), "JD2Item");
                TypeRegister.Register(typeof(FEDocument), "FEDocument");
                TypeRegister.Register(typeof(FEItem), "FEItem");
                TypeRegister.Register(typeof(FEBendedTube), "FEBendedTube");
                TypeRegister.Register(typeof(FEBendedTubeParts), "FEBendedTubeParts");
                TypeRegister.Register(typeof(FERefTransformation), "FERefTransformation");
                TypeRegister.Register(typeof(FEPlate), "FEPlate");
                TypeRegister.Register(typeof(FECutWedgeParameters), "FECutWedgeParameters");
                TypeRegister.Register(typeof(FEWedgeParamLib), "FEWedgeParamLib");
                TypeRegister.Register(typeof(BendTool), "BendTool");
                TypeRegister.Register(typeof(BendToolsLibrary), "BendToolsLibrary");
                TypeRegister.Register(typeof(FEGridData), "FEGridData");
                TypeRegister.Register(typeof(FEGridDataList), "FEGridDataList");
                TypeRegister.Register(typeof(FECutInfos), "FECutInfos");
                TypeRegister.Register(typeof(FECutInfo), "FECutInfo");
                TypeRegister.Register(typeof(FERefInfo), "FERefInfo");
                TypeRegister.Register(typeof(FERefInfos), "FERefInfos");
                TypeRegister.Register(typeof(FETubeBendPart), "FETubeBendPart");
                TypeRegister.Register(typeof(FEFrame), "FEFrame");
                TypeRegister.Register(typeof(FETubeBaseParts), "FETubeBaseParts");
                TypeRegister.Register(typeof(FETubeWedgePart), "FETubeWedgePart");
                TypeRegister.Register(typeof(FECutPartInfo), "FECutPartInfo");
                TypeRegister.Register(typeof(FECutPartInfos), "FECutPartInfos");
                TypeRegister.Register(typeof(FEMarkerWire), "FEMarkerWire");
                TypeRegister.Register(typeof(FEMarkerWires), "FEMarkerWires");
                TypeRegister.Register(typeof(FETubePart), "FETubePart");
                TypeRegister.Register(typeof(FETubeStraightPart), "FETubeStraightPart");
                TypeRegister.Register(typeof(FERefPoint), "FERefPoint");
                TypeRegister.Register(typeof(FEXYZComp), "FEXYZComp");
                TypeRegister.Register(typeof(FEXZYRow), "FEXZYRow");
                TypeRegister.Register(typeof(FEXYZPoint), "FEXYZPoint");
                TypeRegister.Register(typeof(FEXYZPointsList), "FEXYZPointsList");
                TypeRegister.Register(typeof(FEXYZPoints), "FEXYZPoints");
                TypeRegister.Register(typeof(FEXYZRefPointData), "FEXYZRefPointData");
                TypeRegister.Register(typeof(TubeItem), "TubeItem");
                TypeRegister.Register(typeof(FrameItem), "FrameItem");
                TypeRegister.Register(typeof(ImportItem), "ImportItem");
                TypeRegister.Register(typeof(PlateItem), "PlateItem");
                TypeRegister.Register(typeof(UnknownShape), "UnknownShape");
                TypeRegister.Register(typeof(ImportModel), "ImportModel");
                // The casing of the name differs from the class: the class is JD2Project, but the
                // string is "Jd2Project", exactly as written.
                TypeRegister.Register(typeof(JD2Project), "Jd2Project");
                TypeRegister.Register(typeof(BendedTubeModel), "BendedTubeModel");
                // This is the only name with a dotted suffix. The class TubeCamModel is paired
                // with "TubeCamModel.V5", not with its own name.
                TypeRegister.Register(typeof(TubeCamModel), "TubeCamModel.V5");
                TypeRegister.Register(typeof(Layers), "Layers");
                TypeRegister.Register(typeof(Layer), "Layer");
                TypeRegister.Register(typeof(TubeCamItem), "TubeCamItem");
                TypeRegister.Register(typeof(TubeCamItems), "TubeCamItems");
                TypeRegister.Register(typeof(MachineTool), "MachineTool");
                TypeRegister.Register(typeof(PlateCamItem), "PlateCamItem");
                TypeRegister.Register(typeof(PlateCamItems), "PlateCamItems");
                TypeRegister.Register(typeof(PlateCamModel), "PlateCamModel");
                TypeRegister.Register(typeof(PlateCamItemNestRef), "PlateCamItemNestRef");
                TypeRegister.Register(typeof(PlateCamNesting), "PlateCamNesting");
                TypeRegister.Register(typeof(PlateCamNestings), "PlateCamNestings");
                TypeRegister.Register(typeof(PlateSize), "PlateSize");
                TypeRegister.Register(typeof(PlateSizes), "PlateSizes");
                TypeRegister.Register(typeof(Operation), "Operation");
                TypeRegister.Register(typeof(Operations), "Operations");
                TypeRegister.Register(typeof(ContourItem), "ContourItem");
                TypeRegister.Register(typeof(ContoursItems), "ContoursItems");
                TypeRegister.Register(typeof(ContourParameters), "ContourParameters");
                TypeRegister.Register(typeof(ContourSource), "ContourSource");
                TypeRegister.Register(typeof(ContourSources), "ContourSources");
                TypeRegister.Register(typeof(TubeCamNestTube), "TubeCamNestTube");
                TypeRegister.Register(typeof(TubeCamNestTubes), "TubeCamNestTubes");
                TypeRegister.Register(typeof(TubeCamItemNestRef), "TubeCamItemNestRef");
                TypeRegister.Register(typeof(SplitTubeInfo), "SplitTubeInfo");
                TypeRegister.Register(typeof(CamRule), "CamRule");
                TypeRegister.Register(typeof(CamRuleSmall), "CamRuleSmall");
                TypeRegister.Register(typeof(CamRuleSmallShape), "CamRuleSmallShape");
                TypeRegister.Register(typeof(CamRuleSmallCircle), "CamRuleSmallCircle");
                TypeRegister.Register(typeof(CamRuleSmallArcs), "CamRuleSmallArcs");
                TypeRegister.Register(typeof(CamRulesSet), "CamRulesSet");
                TypeRegister.Register(typeof(CamRulesLibrary), "CamRulesLibrary");

                // This runs only after every Register call above has returned, so a true value
                // means a complete pass of the list.
                isInit = true;
            }
        }
    }
}

/*
 * Reads a DSTV (.nc1) text file into a DSTVFile. ReadFile loads every line and then calls
 * ParseForBlock repeatedly. ParseForBlock reads a two-letter block code and hands the indented
 * data lines that follow to the header, hole, text or contour parser. All parsers share one
 * DSTVParserState whose CurrentLine each of them advances, so a block parser stops at the first
 * line that is not indented data and leaves CurrentLine there for the next block code. Each data
 * line is upper-cased, stripped of its two leading spaces and trimmed. Small helpers then walk it
 * field by field, each returning a value, a success flag and the index where the next field
 * starts.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.DSTV
{
    /// <summary>
    /// A DSTV (.nc1) File Reader
    /// </summary>
    public class DSTVReader
    {
        #region constants

        //These are the names that we expect to find in the DSTV Files
        private const int DSTV_HEADER_LENGTH = 24;
        /// <summary>
        /// Each code goes through ToUpperInvariant once, when the type loads, and every lookup
        /// upper-cases the file's characters the same way. Block codes, profile codes and
        /// single-letter flags therefore match in either case: a hole flag written "g" or "G" both
        /// equal HOLE_TYPE_THREAD.
        /// </summary>
        private static readonly string BLOCK_TYPE_NAME_START = "ST".ToUpperInvariant();
        private static readonly string BLOCK_TYPE_NAME_END = "EN".ToUpperInvariant();
        private static readonly string BLOCK_TYPE_NAME_HOLE = "BO".ToUpperInvariant();
        private static readonly string BLOCK_TYPE_NAME_TEXT = "SI".ToUpperInvariant();
        private static readonly string BLOCK_TYPE_NAME_EXT_CONTOUR = "AK".ToUpperInvariant();
        private static readonly string BLOCK_TYPE_NAME_INT_CONTOUR = "IK".ToUpperInvariant();
        private static readonly string BLOCK_TYPE_NAME_POWDER = "PU".ToUpperInvariant();
        private static readonly string BLOCK_TYPE_NAME_MARK = "KO".ToUpperInvariant();
        private static readonly string BLOCK_TYPE_NAME_CUT = "SC".ToUpperInvariant();
        private static readonly string BLOCK_TYPE_NAME_TOLERANCE = "TO".ToUpperInvariant();
        private static readonly string BLOCK_TYPE_NAME_CAMBER = "UE".ToUpperInvariant();
        private static readonly string BLOCK_TYPE_NAME_PROFILE = "PR".ToUpperInvariant();
        private static readonly string BLOCK_TYPE_NAME_BENDING = "KA".ToUpperInvariant();
        private static readonly string BLOCK_TYPE_NAME_COMMENT = "**".ToUpperInvariant();
        private static readonly string PROFILE_CODE_I = "I".ToUpperInvariant();
        private static readonly string PROFILE_CODE_U = "U".ToUpperInvariant();
        private static readonly string PROFILE_CODE_L = "L".ToUpperInvariant();
        private static readonly string PROFILE_CODE_M = "M".ToUpperInvariant();
        private static readonly string PROFILE_CODE_RO = "RO".ToUpperInvariant();
        private static readonly string PROFILE_CODE_RU = "RU".ToUpperInvariant();
        private static readonly string PROFILE_CODE_B = "B".ToUpperInvariant();
        private static readonly string PROFILE_CODE_C = "C".ToUpperInvariant();
        private static readonly string PROFILE_CODE_T = "T".ToUpperInvariant();
        private static readonly string PROFILE_CODE_SO = "SO".ToUpperInvariant();
        /// <summary>
        /// These one-character flags are compared with a single character of an upper-cased data
        /// line, and the same letter means different things by position. "S" right after an X value
        /// is the Axis reference but right after a Y value is a Counter hole. "L" after Y is a left
        /// thread, while after the depth it is the slot flag. A space is a valid flag in its own
        /// right: Previous, no tool, no modifier, a full hole or no slot.
        /// </summary>
        private static readonly string DIMENSION_REFERENCE_TOP = "o".ToUpperInvariant();
        private static readonly string DIMENSION_REFERENCE_PREV = " ".ToUpperInvariant();
        private static readonly string DIMENSION_REFERENCE_AXIS = "s".ToUpperInvariant();
        private static readonly string DIMENSION_REFERENCE_BOT = "u".ToUpperInvariant();
        private static readonly string CONTOUR_NOTCH_TOOL_TANGENTIAL = "t".ToUpperInvariant();
        private static readonly string CONTOUR_NOTCH_TOOL_NONE = " ".ToUpperInvariant();
        private static readonly string CONTOUR_NOTCH_TOOL_HOLE = "w".ToUpperInvariant();
        private static readonly string TEXT_MODIFIER_ROTATE = "r".ToUpperInvariant();
        private static readonly string TEXT_MODIFIER_NONE = " ".ToUpperInvariant();
        private static readonly string TEXT_MODIFIER_FORCE_PARAM = "z".ToUpperInvariant();
        private static readonly string HOLE_TYPE_FULL = " ".ToUpperInvariant();
        private static readonly string HOLE_TYPE_THREAD = "g".ToUpperInvariant();
        private static readonly string HOLE_TYPE_LEFT_THREAD = "l".ToUpperInvariant();
        private static readonly string HOLE_TYPE_MARK = "m".ToUpperInvariant();
        private static readonly string HOLE_TYPE_COUNTER = "s".ToUpperInvariant();
        private static readonly string HOLE_SLOTTED_MODIFIER = "l".ToUpperInvariant();
        private static readonly string HOLE_NOT_SLOTTED_MODIFIER = " ".ToUpperInvariant();

        /// <summary>
        /// Maps the first two upper-cased characters of a line to a block type. Codes that map but
        /// have no branch in ParseForBlock, such as KO, SC or PR, only consume their code line.
        /// Their indented data lines then reach GetBlockType, whose first two characters are
        /// spaces, so each comes back as None and is stepped over one line at a time.
        /// </summary>
        static readonly Dictionary<string, DSTVBlockType> dstvBlockMap_ = new Dictionary<string, DSTVBlockType>()
        {
            { BLOCK_TYPE_NAME_START, DSTVBlockType.Start },
            { BLOCK_TYPE_NAME_END, DSTVBlockType.End },
            { BLOCK_TYPE_NAME_HOLE, DSTVBlockType.Hole },
            { BLOCK_TYPE_NAME_TEXT, DSTVBlockType.Text },
            { BLOCK_TYPE_NAME_EXT_CONTOUR, DSTVBlockType.ExternalContour },
            { BLOCK_TYPE_NAME_INT_CONTOUR, DSTVBlockType.InternalContour },
            { BLOCK_TYPE_NAME_POWDER, DSTVBlockType.Powder },
            { BLOCK_TYPE_NAME_MARK, DSTVBlockType.Mark },
            { BLOCK_TYPE_NAME_CUT, DSTVBlockType.Cut },
            { BLOCK_TYPE_NAME_TOLERANCE, DSTVBlockType.Tolerance },
            { BLOCK_TYPE_NAME_CAMBER, DSTVBlockType.Camber },
            { BLOCK_TYPE_NAME_PROFILE, DSTVBlockType.Profile },
            { BLOCK_TYPE_NAME_BENDING, DSTVBlockType.Bending },
            { BLOCK_TYPE_NAME_COMMENT, DSTVBlockType.Comment },
        };

        /// <summary>
        /// GetProfileCode looks this up with the whole trimmed, upper-cased profile-type line. A
        /// line reading "RO" matches, but "RO 12" does not, and DSTVProfileType.None is stored
        /// instead.
        /// </summary>
        static readonly Dictionary<string, DSTVProfileType> dstvProfileMap_ = new Dictionary<string, DSTVProfileType>()
        {
            { PROFILE_CODE_I, DSTVProfileType.I },
            { PROFILE_CODE_U, DSTVProfileType.U },
            { PROFILE_CODE_L, DSTVProfileType.L },
            { PROFILE_CODE_M, DSTVProfileType.M },
            { PROFILE_CODE_RO, DSTVProfileType.RO },
            { PROFILE_CODE_RU, DSTVProfileType.RU },
            { PROFILE_CODE_B, DSTVProfileType.B },
            { PROFILE_CODE_C, DSTVProfileType.C },
            { PROFILE_CODE_T, DSTVProfileType.T },
            { PROFILE_CODE_SO, DSTVProfileType.SO },
        };

        /// <summary>
        /// Keyed by the single character directly after the X value of a hole, text or contour
        /// line. A space means the point keeps the last explicit reference edge of its block.
        /// </summary>
        static readonly Dictionary<string, DSTVPointDimensionReferenceType> dstvPointDimensionReferenceMap_ = new Dictionary<string, DSTVPointDimensionReferenceType>()
        {
            { DIMENSION_REFERENCE_TOP, DSTVPointDimensionReferenceType.TopEdge },
            { DIMENSION_REFERENCE_BOT, DSTVPointDimensionReferenceType.BottomEdge },
            { DIMENSION_REFERENCE_AXIS, DSTVPointDimensionReferenceType.Axis },
            { DIMENSION_REFERENCE_PREV, DSTVPointDimensionReferenceType.Previous },
        };

        /// <summary>
        /// The character directly after the Y value of a hole line is looked up here, and a space
        /// reads as a full hole. Any character missing from this map makes GetHoleType fail, and
        /// the hole line is dropped.
        /// </summary>
        static readonly Dictionary<string, DSTVHoleType> dstvHoleTypeMap_ = new Dictionary<string, DSTVHoleType>()
        {
            { HOLE_TYPE_FULL, DSTVHoleType.Full },
            { HOLE_TYPE_THREAD, DSTVHoleType.RightThread },
            { HOLE_TYPE_LEFT_THREAD, DSTVHoleType.LeftThread },           
            { HOLE_TYPE_MARK, DSTVHoleType.Mark },
            { HOLE_TYPE_COUNTER, DSTVHoleType.Counter },            
        };

        #endregion

        /// <summary>
        /// Returns null when the name is blank or no file exists at that path. Otherwise it returns
        /// a DSTVFile even when parsing stops without an EN block. File.ReadAllLines can still
        /// throw for a file it cannot read, and ParseHeaderBlock throws when an ST block has too
        /// few lines after it.
        /// </summary>
        public DSTVFile ReadFile(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename) || !File.Exists(filename))
            {
                return null;
            }

            DSTVFile dstvFile = new DSTVFile
            {
                FileName = filename,
                RawContents = File.ReadAllLines(filename)
            };

            // CurrentLine is shared by every helper. Each ParseForBlock call consumes at least the
            // code line, plus whatever data lines its block parser reads, so the loop below
            // advances on every pass.
            DSTVParserState dstvParseState = new DSTVParserState();

            //Keep parsing each block until you reach the end of the document
            while (dstvParseState.CurrentLine < dstvFile.RawContents.Length)
            {
                ParseForBlock(dstvFile, dstvParseState);

                //Found the end of the file
                if (dstvFile.EndFound)
                {
                    break;
                }
            }

            return dstvFile;
        }

        /// <summary>
        /// Parses the file for the next block type. Sets the parserState.CurrentBlock to the parsed block type.
        /// </summary>
        private void ParseForBlock(DSTVFile dstvFile, DSTVParserState parserState)
        {
            // GetBlockType looks only at the first two characters. An indented data line, a blank
            // line or an unknown code is None and is simply stepped over.
            DSTVBlockType blockType = GetBlockType(dstvFile.RawContents[parserState.CurrentLine]);

            // The code line is consumed before dispatch, so each block parser starts on its first
            // data line.
            parserState.CurrentLine++;

            if (blockType == DSTVBlockType.None
                || blockType == DSTVBlockType.Comment)
            {
                parserState.CurrentBlock = null;
                return;
            }
            else
            {
                // EN only raises the flag. ReadFile checks it once this call returns and stops, so
                // nothing after the EN line is read.
                if (blockType == DSTVBlockType.End)
                {
                    dstvFile.EndFound = true;
                }
                else if (blockType == DSTVBlockType.Start)
                {
                    // The header is kept on its own property and never added to Blocks. A second
                    // ST block would replace it.
                    dstvFile.HeaderBlock = new DSTVHeaderBlock();
                    parserState.CurrentBlock = dstvFile.HeaderBlock;
                    ParseHeaderBlock(dstvFile, parserState);
                }
                else if (blockType == DSTVBlockType.Powder)
                {
                    // Powder marks, internal contours and external contours share DSTVContourBlock
                    // and ParseContourBlock. The block type passed here decides whether weld
                    // preparation fields are read.
                    parserState.CurrentBlock = AddNewBlock(dstvFile, new DSTVContourBlock(DSTVBlockType.Powder));
                    ParseContourBlock(dstvFile, parserState);
                }
                else if (blockType == DSTVBlockType.InternalContour)
                {
                    parserState.CurrentBlock = AddNewBlock(dstvFile, new DSTVContourBlock(DSTVBlockType.InternalContour));
                    ParseContourBlock(dstvFile, parserState);
                }
                else if (blockType == DSTVBlockType.ExternalContour)
                {
                    parserState.CurrentBlock = AddNewBlock(dstvFile, new DSTVContourBlock(DSTVBlockType.ExternalContour));
                    ParseContourBlock(dstvFile, parserState);
                }
                else if (blockType == DSTVBlockType.Text)
                {
                    parserState.CurrentBlock = AddNewBlock(dstvFile, new DSTVTextBlock());
                    ParseTextBlock(dstvFile, parserState);
                }
                else if (blockType == DSTVBlockType.Hole)
                {
                    parserState.CurrentBlock = AddNewBlock(dstvFile, new DSTVHoleBlock());
                    ParseHoleBlock(dstvFile, parserState);
                }

                // Every parser reaches its target block through parserState.CurrentBlock. It is
                // therefore set just before the parse call and cleared afterwards, leaving nothing
                // attached between blocks.
                parserState.CurrentBlock = null;
            }
        }

        /// <summary>
        /// Appends in file order and returns the same instance, so the caller can add the block and
        /// make it current in one statement.
        /// </summary>
        private static DSTVBlock AddNewBlock(DSTVFile dstvFile, DSTVBlock dstvBlock)
        {
            //We already know what kind of block we need by the time this method is called. We have already factored
            //out unsupported blocks.
            dstvFile.Blocks.Add(dstvBlock);
            return dstvBlock;
        }

        /// <summary>
        /// BO block type
        /// </summary>
        private void ParseHoleBlock(DSTVFile dstvFile, DSTVParserState parserState)
        {            
            // prevReferenceType starts as None. A first hole whose reference flag is a space is
            // therefore stored with None.
            DSTVHoleBlock dstvHoleBlock = parserState.CurrentBlock as DSTVHoleBlock;
            DSTVPointDimensionReferenceType prevReferenceType = DSTVPointDimensionReferenceType.None;

            // Each pass reads one hole line. A line that fails a required field sets BlockHasError
            // and is dropped, but later holes in the same block are still read.
            while (parserState.CurrentLine < dstvFile.RawContents.Length)
            {
                // Comment lines before the data are skipped, advancing CurrentLine. A line not
                // indented by two spaces, or one that is blank, ends the block. CurrentLine then
                // still points at that line, so ReadFile reads it as the next block code.
                string IndividualHoleBlockRaw = GetNextNormalizedBlockContentsFromLine(dstvFile, parserState);
                DSTVPlane referencePlane = null;

                if (string.IsNullOrEmpty(IndividualHoleBlockRaw))
                {
                    return;
                }

                // Advanced only once the line is known to be data, so the code line that ends the
                // block is not consumed here.
                parserState.CurrentLine++;

                // A leading letter is consumed as a plane name. When no plane in dstvFile.Planes
                // has that name, the result is null and the block's current plane stays in force,
                // so an unknown letter neither fails the line nor changes the plane.
                DSTVBlockParsingResult<DSTVPlane> referencePlaneResult = GetReferencePlaneIfPresent(IndividualHoleBlockRaw, dstvFile.Planes);

                //The parsing didnt go well. Skip this line.
                if (!referencePlaneResult.ParseSuccessful)
                {
                    dstvHoleBlock.BlockHasError = true;
                    continue;
                }

                //We found a new reference plane
                if (referencePlaneResult.ResultValue != null)
                {
                    //This individual hole is using another reference plane
                    referencePlane = referencePlaneResult.ResultValue;
                    //Subsequent holes should be referencing either this plane
                    dstvHoleBlock.ReferencePlane = referencePlaneResult.ResultValue;
                }
                else
                {
                    //Looks like we are using the reference plane that was already defined
                    referencePlane = dstvHoleBlock.ReferencePlane;
                }

                // Trace of the upper-cased line "V 150.00S 45.00 22.00". V is the plane. X reads
                // 150.00 and stops at S, which gives Axis. Y reads 45.00 and stops at the space,
                // which gives a full hole. The diameter is 22.00, and the depth runs off the end
                // of the line and defaults to 0.
                DSTVBlockParsingResult<double> holePositionXResult = GetBlockDouble(IndividualHoleBlockRaw, referencePlaneResult.NextCharIndex);

                //The parsing didnt go well. Skip this line.
                if (!holePositionXResult.ParseSuccessful)
                {
                    dstvHoleBlock.BlockHasError = true;
                    continue;
                }

                //Now we get the Dimension A Reference Type
                DSTVBlockParsingResult<DSTVPointDimensionReferenceType> holePositionAReferenceResult = GetReferenceEdge(IndividualHoleBlockRaw, holePositionXResult.NextCharIndex);

                //The parsing didnt go well. Skip this line.
                if (!holePositionAReferenceResult.ParseSuccessful)
                {
                    dstvHoleBlock.BlockHasError = true;
                    continue;
                }

                // A space (Previous) does not overwrite the stored type, so the point inherits the
                // last explicit edge. For example, O on one hole and a space on the next both
                // store TopEdge.
                if (holePositionAReferenceResult.ResultValue != DSTVPointDimensionReferenceType.Previous)
                {
                    prevReferenceType = holePositionAReferenceResult.ResultValue;
                }

                DSTVBlockParsingResult<double> holePositionYResult = GetBlockDouble(IndividualHoleBlockRaw, holePositionAReferenceResult.NextCharIndex);

                //The parsing didnt go well. Skip this line.
                if (!holePositionYResult.ParseSuccessful)
                {
                    dstvHoleBlock.BlockHasError = true;
                    continue;
                }

                DSTVBlockParsingResult<DSTVHoleType> holeTypeResult = GetHoleType(IndividualHoleBlockRaw, holePositionYResult.NextCharIndex);

                //The parsing didnt go well. Skip this line.
                if (!holeTypeResult.ParseSuccessful)
                {
                    dstvHoleBlock.BlockHasError = true;
                    continue;
                }

                DSTVBlockParsingResult<double> holeDiameterResult = GetBlockDouble(IndividualHoleBlockRaw, holeTypeResult.NextCharIndex);

                //The parsing didnt go well. Skip this line.
                if (!holeDiameterResult.ParseSuccessful)
                {
                    dstvHoleBlock.BlockHasError = true;
                    continue;
                }

                DSTVBlockParsingResult<double> holeDepthResult = GetBlockDouble(IndividualHoleBlockRaw, holeDiameterResult.NextCharIndex);

                // A failed depth parse still leaves NextCharIndex on the first character it could
                // not read. A slot flag standing where the depth would be is therefore still
                // found. After the diameter, " L10.00 5.00" gives depth 0, a slotted hole, width
                // 10 and height 5.
                if (!holeDepthResult.ParseSuccessful)
                {
                    //It is valid for this to be empty
                    holeDepthResult.ResultValue = 0.0;
                }

                // At the end of the line this reports not slotted and succeeds. An unknown
                // character also gives false, and that failure is not checked. Either way, the
                // three numeric fields that follow are read from the next index.
                DSTVBlockParsingResult<bool> holeSlottedModifierResult = GetHoleIsSlotted(IndividualHoleBlockRaw, holeDepthResult.NextCharIndex);

                DSTVBlockParsingResult<double> holeSlotWidthResult = GetBlockDouble(IndividualHoleBlockRaw, holeSlottedModifierResult.NextCharIndex);

                DSTVBlockParsingResult<double> holeSlotHeightResult = GetBlockDouble(IndividualHoleBlockRaw, holeSlotWidthResult.NextCharIndex);

                DSTVBlockParsingResult<double> holeCountersinkAngleResult = GetBlockDouble(IndividualHoleBlockRaw, holeSlotHeightResult.NextCharIndex);

                // The slot flag counts only when a slot width was also read, so a lone L with
                // nothing after it gives an unslotted hole. Missing slot sizes and a missing
                // countersink angle fall back to 0.
                DSTVHolePoint dstvHolePoint = new DSTVHolePoint
                {
                    HoleType = holeTypeResult.ResultValue,
                    DimensionReferenceType = prevReferenceType,
                    Point = new OCgp_Pnt2d(holePositionXResult.ResultValue, holePositionYResult.ResultValue),
                    Diameter = holeDiameterResult.ResultValue,
                    Depth = holeDepthResult.ResultValue,
                    IsSlotted = holeSlotWidthResult.ParseSuccessful ? holeSlottedModifierResult.ResultValue : false,
                    SlotWidth = holeSlotWidthResult.ParseSuccessful ? holeSlotWidthResult.ResultValue : 0,
                    SlotHeight = holeSlotHeightResult.ParseSuccessful ? holeSlotHeightResult.ResultValue : 0,
                    CountersinkAngle = holeCountersinkAngleResult.ParseSuccessful ? holeCountersinkAngleResult.ResultValue : 0,
                    ReferencePlane = referencePlane
                };

                dstvHoleBlock.HolePoints.Add(dstvHolePoint);
            }
        }

        /// <summary>
        /// SI block type
        /// </summary>
        private void ParseTextBlock(DSTVFile dstvFile, DSTVParserState parserState)
        {
            DSTVTextBlock dstvTextBlock = parserState.CurrentBlock as DSTVTextBlock; 
            // Unlike hole points, text points never have their reference plane overwritten by a
            // line-local null: each line takes either the newly named plane or the block's current
            // one.
            DSTVPointDimensionReferenceType prevReferenceType = DSTVPointDimensionReferenceType.None;
            DSTVPlane referencePlane = null;

            while (parserState.CurrentLine < dstvFile.RawContents.Length)
            {
                // Same end-of-block rule as for holes: a non-indented or blank line returns with
                // CurrentLine still on it.
                string textBlockRaw = GetNextNormalizedBlockContentsFromLine(dstvFile, parserState);

                if (string.IsNullOrEmpty(textBlockRaw))
                {
                    return;
                }

                //We need the raw string (rather than the normalized string not the normalized string) that was passed in for a particular line. We will need the raw string
                //in the abslute worst case, at the very end of the parsing to get the text that will get printed on the file. I dont need to normalize it
                //because the text that we are interested in is at the very end. And I dont want to normalize it because uppercase letters might
                //not show their descenders.
                string textBlockRawOriginalText = dstvFile.RawContents[parserState.CurrentLine];
                // This copy comes from RawContents, so its case is kept. A non-empty textBlockRaw
                // means the line began with two spaces, so Substring(2) stays inside the line. The
                // label is later cut from this copy at the index where parsing of the upper-cased
                // line stopped.
                textBlockRawOriginalText = textBlockRawOriginalText.Substring(2);    //the first two characters are always the leading spaces, we dont need to keep them
                // Advanced only after both copies of the line are taken, because each reads
                // RawContents at CurrentLine.
                parserState.CurrentLine++;

                // The plane handling matches the hole parser: an unknown letter is consumed, but
                // the block keeps its current plane.
                DSTVBlockParsingResult<DSTVPlane> referencePlaneResult = GetReferencePlaneIfPresent(textBlockRaw, dstvFile.Planes);

                //The parsing didnt go well. Skip this line.
                if (!referencePlaneResult.ParseSuccessful)
                {
                    dstvTextBlock.BlockHasError = true;
                    continue;
                }

                //We found a new reference plane
                if (referencePlaneResult.ResultValue != null)
                {
                    //This point is using another reference plane
                    referencePlane = referencePlaneResult.ResultValue;
                    //Subsequent points should be referencing either this plane
                    dstvTextBlock.ReferencePlane = referencePlaneResult.ResultValue;
                }
                else
                {
                    referencePlane = dstvTextBlock.ReferencePlane;
                }

                DSTVBlockParsingResult<double> textPointXResult = GetBlockDouble(textBlockRaw, referencePlaneResult.NextCharIndex);

                //The parsing didnt go well. Skip this line.
                if (!textPointXResult.ParseSuccessful)
                {
                    dstvTextBlock.BlockHasError = true;
                    continue;
                }

                //Now we get the Dimension A Reference Type
                DSTVBlockParsingResult<DSTVPointDimensionReferenceType> textPointAReferenceResult = GetReferenceEdge(textBlockRaw, textPointXResult.NextCharIndex);

                //The parsing didnt go well. Skip this line.
                if (!textPointAReferenceResult.ParseSuccessful)
                {
                    dstvTextBlock.BlockHasError = true;
                    continue;
                }

                // A space leaves the stored reference edge unchanged, so the text point takes the
                // last explicit edge given in this block.
                if (textPointAReferenceResult.ResultValue != DSTVPointDimensionReferenceType.Previous)
                {
                    prevReferenceType = textPointAReferenceResult.ResultValue;
                }

                DSTVBlockParsingResult<double> textPointYResult = GetBlockDouble(textBlockRaw, textPointAReferenceResult.NextCharIndex);

                //The parsing didnt go well. Skip this line.
                if (!textPointYResult.ParseSuccessful)
                {
                    dstvTextBlock.BlockHasError = true;
                    continue;
                }

                // Angle and height are both required. A text line that ends before them is dropped
                // with BlockHasError.
                DSTVBlockParsingResult<double> textAngleResult = GetBlockDouble(textBlockRaw, textPointYResult.NextCharIndex);

                //The parsing didnt go well. Skip this line.
                if (!textAngleResult.ParseSuccessful)
                {
                    dstvTextBlock.BlockHasError = true;
                    continue;
                }

                DSTVBlockParsingResult<double> textHeightResult = GetBlockDouble(textBlockRaw, textAngleResult.NextCharIndex);

                //The parsing didnt go well. Skip this line.
                if (!textHeightResult.ParseSuccessful)
                {
                    dstvTextBlock.BlockHasError = true;
                    continue;
                }

                //This is optional.
                DSTVBlockParsingResult<DSTVTextModifierType> textModifierResult = GetTextModifierIfPresent(textBlockRaw, textHeightResult.NextCharIndex);

                //The parsing didnt go well. Skip this line.
                if (!textModifierResult.ParseSuccessful)
                {
                    dstvTextBlock.BlockHasError = true;
                    continue;
                }

                //The NextCharIndex after parsing the specific information is now out of bounds
                if (textModifierResult.NextCharIndex >= textBlockRaw.Length)
                {
                    dstvTextBlock.BlockHasError = true;
                    continue;
                }

                // Trace: the raw line "  10.00o 20.00 0.00 10.00r Part7" normalizes to "10.00O
                // 20.00 0.00 10.00R PART7". Parsing stops at index 24, the space after R.
                // Substring(24).Trim() on the raw copy yields "Part7", case intact.
                string actualTextString = textBlockRawOriginalText.Substring(textModifierResult.NextCharIndex).Trim();

                // A line whose text is blank is dropped instead of being stored as an empty label.
                if (string.IsNullOrEmpty(actualTextString))
                {
                    dstvTextBlock.BlockHasError = true;
                    continue;
                }

                DSTVTextPoint dstvTextPoint = new DSTVTextPoint
                {
                    DimensionReferenceType = prevReferenceType,
                    Point = new OCgp_Pnt2d(textPointXResult.ResultValue, textPointYResult.ResultValue),
                    Angle = textAngleResult.ResultValue,
                    Height = textHeightResult.ResultValue,
                    ModifierType = textModifierResult.ResultValue,
                    Text = actualTextString,
                    ReferencePlane = referencePlane
                };

                dstvTextBlock.TextPoints.Add(dstvTextPoint);
            }
        }

        /// <summary>
        /// AK, IK, PU block types
        /// </summary>
        private void ParseContourBlock(DSTVFile dstvFile, DSTVParserState parserState)
        {
            DSTVContourBlock dstvContourBlock = parserState.CurrentBlock as DSTVContourBlock;

            DSTVPointDimensionReferenceType prevReferenceType = DSTVPointDimensionReferenceType.None;
            // These values carry over between lines: the reference edge works as it does for
            // holes, and the point type and radius are those the next plain point will receive.
            // Every block starts from StartEnd with radius 0.
            DSTVContourPointType prevPointType = DSTVContourPointType.StartEnd;
            double prevRadius = 0;

            while (parserState.CurrentLine < dstvFile.RawContents.Length)
            {
                string contourBlockRaw = GetNextNormalizedBlockContentsFromLine(dstvFile, parserState);

                // Same end-of-block rule as the other block parsers: CurrentLine is left on the
                // line that is not data.
                if (string.IsNullOrEmpty(contourBlockRaw))
                {
                    //We are at the end
                    return;
                }

                parserState.CurrentLine++;

                //Determine the new reference plane (if any)

                DSTVBlockParsingResult<DSTVPlane> referencePlaneResult = GetReferencePlaneIfPresent(contourBlockRaw, dstvFile.Planes);

                //The parsing didn't go well. Bail out now.
                if (!referencePlaneResult.ParseSuccessful)
                {
                    // Unlike hole and text blocks, a bad contour line ends the whole block. Its
                    // remaining indented lines then reach ReadFile's loop and are skipped as None
                    // lines, so only the points read before the bad line stay in the block.
                    dstvContourBlock.BlockHasError = true;
                    return;
                }

                //We found a new reference plane
                if (referencePlaneResult.ResultValue != null)
                {
                    // The plane is kept only on the block. Contour points themselves carry no
                    // plane.
                    dstvContourBlock.ReferencePlane = referencePlaneResult.ResultValue;
                }


                //Determine the point's X position

                DSTVBlockParsingResult<double> pointPositionXResult = GetBlockDouble(contourBlockRaw, referencePlaneResult.NextCharIndex);

                //The parsing didn't go well. Bail out now.
                if (!pointPositionXResult.ParseSuccessful)
                {
                    dstvContourBlock.BlockHasError = true;
                    return;
                }


                //Determine the Dimension A Reference Type

                DSTVBlockParsingResult<DSTVPointDimensionReferenceType> pointPositionReferenceResult = GetReferenceEdge(contourBlockRaw, pointPositionXResult.NextCharIndex);

                //The parsing didn't go well. Bail out now.
                if (!pointPositionReferenceResult.ParseSuccessful)
                {
                    dstvContourBlock.BlockHasError = true;
                    return;
                }

                if (pointPositionReferenceResult.ResultValue != DSTVPointDimensionReferenceType.Previous)
                {
                    prevReferenceType = pointPositionReferenceResult.ResultValue;
                }


                //Determine the point's Y position

                DSTVBlockParsingResult<double> pointPositionYResult = GetBlockDouble(contourBlockRaw, pointPositionReferenceResult.NextCharIndex);

                //The parsing didn't go well. Bail out now.
                if (!pointPositionYResult.ParseSuccessful)
                {
                    dstvContourBlock.BlockHasError = true;
                    return;
                }


                //Determine the point's type

                DSTVBlockParsingResult<DSTVContourPointType> pointToolResult = GetPointToolIfPresent(contourBlockRaw, pointPositionYResult.NextCharIndex);

                //The parsing didn't go well. Bail out now.
                if (!pointToolResult.ParseSuccessful)
                {
                    dstvContourBlock.BlockHasError = true;
                    return;
                }

                //Determine the point's radius

                DSTVBlockParsingResult<double> pointRadiusResult = GetBlockDouble(contourBlockRaw, pointToolResult.NextCharIndex);

                //The parsing didn't go well. Bail out now.
                if (!pointRadiusResult.ParseSuccessful)
                {
                    dstvContourBlock.BlockHasError = true;
                    return;
                }

                //This is only for external contour (curved weld prep)

                DSTVContourWeldPrepPair[] dstvWeldPreps = null;

                // Only external contours read weld preparation values. For powder and internal
                // contours, any numbers after the radius are ignored.
                if (dstvContourBlock.BlockType == DSTVBlockType.ExternalContour)
                {
                    DSTVBlockParsingResult<double> pointWeldPrepAngleLeft = GetBlockDouble(contourBlockRaw, pointRadiusResult.NextCharIndex);

                    if (pointWeldPrepAngleLeft.ParseSuccessful)
                    {
                        DSTVBlockParsingResult<double> pointWeldPrepVerticalOffsetLeft = GetBlockDouble(contourBlockRaw, pointWeldPrepAngleLeft.NextCharIndex);

                        if (pointWeldPrepVerticalOffsetLeft.ParseSuccessful)
                        {
                            // The array is created once the left angle and left offset both parse.
                            // Element 1 stays at its default unless the right angle and offset
                            // also parse. With no left pair, WeldPreparations stays null.
                            dstvWeldPreps = new DSTVContourWeldPrepPair[2];
                            dstvWeldPreps[0] = new DSTVContourWeldPrepPair
                            {
                                Angle = pointWeldPrepAngleLeft.ResultValue,
                                VerticalOffset = pointWeldPrepVerticalOffsetLeft.ResultValue,
                                IsValid = true,
                            };

                            DSTVBlockParsingResult<double> pointWeldPrepAngleRight = GetBlockDouble(contourBlockRaw, pointWeldPrepVerticalOffsetLeft.NextCharIndex);

                            if (pointWeldPrepAngleRight.ParseSuccessful)
                            {
                                DSTVBlockParsingResult<double> pointWeldPrepVerticalOffsetRight = GetBlockDouble(contourBlockRaw, pointWeldPrepAngleRight.NextCharIndex);

                                if (pointWeldPrepVerticalOffsetRight.ParseSuccessful)
                                {
                                    dstvWeldPreps[1] = new DSTVContourWeldPrepPair
                                    {
                                        Angle = pointWeldPrepAngleRight.ResultValue,
                                        VerticalOffset = pointWeldPrepVerticalOffsetRight.ResultValue,
                                        IsValid = true,
                                    };
                                }
                            }
                        }
                    }
                }

                // A plain point (tool None) stores the type and radius carried from the previous
                // plain point, not those of its own line; the first such point gets StartEnd and
                // 0. Notch points store their own tool type and their own radius.
                DSTVContourPoint contourPoint = new DSTVContourPoint
                {
                    DimensionReferenceType = prevReferenceType,
                    PointType = pointToolResult.ResultValue == DSTVContourPointType.None ? prevPointType : pointToolResult.ResultValue,
                    Point = new OCgp_Pnt2d(pointPositionXResult.ResultValue, pointPositionYResult.ResultValue),
                    WeldPreparations = dstvWeldPreps,
                    Radius = pointToolResult.ResultValue == DSTVContourPointType.None ? prevRadius : pointRadiusResult.ResultValue
                };

                dstvContourBlock.ContourPoints.Add(contourPoint);

                // Notch points leave the carried values alone. Trace with plain radii 0, 50, 0:
                // the points store StartEnd/0, Line/0 and Arc/50, and after the last line the
                // carried state is Line/0.
                if (pointToolResult.ResultValue != DSTVContourPointType.TangentialNotch
                    && pointToolResult.ResultValue != DSTVContourPointType.HoleNotch)
                {
                    // When OCUtils.EqualValue reports the radius equal to 0.0 with the 1e-06
                    // argument, the next plain point becomes a Line. Any other radius, negative
                    // ones included, makes it an Arc.
                    if (OCUtils.EqualValue(0.0, pointRadiusResult.ResultValue, 1e-06))
                    {
                        prevPointType = DSTVContourPointType.Line;
                    }
                    else
                    {
                        prevPointType = DSTVContourPointType.Arc;
                    }

                    prevRadius = pointRadiusResult.ResultValue;
                }
            }
        }

        /// <summary>
        /// ST Block Type
        /// </summary>
        private void ParseHeaderBlock(DSTVFile dstvFile, DSTVParserState parserState)
        {
            DSTVHeaderBlock dstvHeader = parserState.CurrentBlock as DSTVHeaderBlock;

            // The 24 header fields use 24 lines starting at CurrentLine, so this check also
            // demands at least one line after them. Comment lines inside the header are counted
            // here but skipped by the readers, which then take fields from later lines.
            if ((parserState.CurrentLine + DSTV_HEADER_LENGTH) >= dstvFile.RawContents.Length)
            {
                throw new Exception("Invalid DSTV file, missing header information");
            }

            // Each reader works on the line at CurrentLine, and the increments between calls step
            // to the next field. Dropping or reordering one call shifts every later field by a
            // line.
            dstvHeader.OrderIdentification = GetBlockUserString(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.DrawingIdentification = GetBlockUserString(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.PhaseIdentification = GetBlockUserString(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.PieceIdentification = GetBlockUserString(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.SteelQuality = GetBlockUserString(dstvFile, parserState);
            parserState.CurrentLine++;
            // Quantity and the numeric fields fall back to 0 when their line is missing, not
            // indented, or does not start with a number.
            dstvHeader.Quantity = GetIntFromEntireLine(dstvFile, parserState);
            parserState.CurrentLine++;
            // Profile is taken from the upper-cased contents. The identification and text fields
            // come from GetBlockUserString and keep their original case.
            dstvHeader.Profile = GetNextNormalizedBlockContentsFromLine(dstvFile, parserState);
            parserState.CurrentLine++;
            // Only the value is kept. An unrecognised code stores DSTVProfileType.None.
            dstvHeader.ProfileType = GetProfileCode(dstvFile, parserState).ResultValue;
            parserState.CurrentLine++;

            string lengthLine = GetNextNormalizedBlockContentsFromLine(dstvFile, parserState) ?? string.Empty;
            parserState.CurrentLine++;

            // For "1500.00,1498.50", Length reads 1500 and stops at the comma. SawLength is then
            // parsed from the character after the first comma, giving 1498.5. Without a comma,
            // SawLength keeps whatever value the header block already had.
            DSTVBlockParsingResult<double> profileLengthResult = GetBlockDouble(lengthLine, 0);
            dstvHeader.Length = profileLengthResult.ResultValue;

            // lengthLine is empty, not null, when that line is missing or has fewer than two leading
            // spaces, so IndexOf finds no comma.
            int sawLengthPosition = lengthLine.IndexOf(',');

            if (sawLengthPosition >= 0)
            {
                dstvHeader.SawLength = GetBlockDouble(lengthLine, sawLengthPosition + 1).ResultValue;
            }

            // These lines use GetDoubleFromEntireLine, so a missing or non-numeric field reads as
            // 0, the same as an explicit zero.
            dstvHeader.ProfileHeight = GetDoubleFromEntireLine(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.FlangeWidth = GetDoubleFromEntireLine(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.FlangeThickness = GetDoubleFromEntireLine(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.WebThickness = GetDoubleFromEntireLine(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.Radius = GetDoubleFromEntireLine(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.WeightByMeter = GetDoubleFromEntireLine(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.PaintingSurfaceByMeter = GetDoubleFromEntireLine(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.WebStartCutAngle = GetDoubleFromEntireLine(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.WebEndCutAngle = GetDoubleFromEntireLine(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.FlangeStartCutAngle = GetDoubleFromEntireLine(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.FlangeEndCutAngle = GetDoubleFromEntireLine(dstvFile, parserState);
            parserState.CurrentLine++;
            // The four text fields keep their case. A blank field or a lone "-" gives
            // string.Empty, and a non-indented line gives null.
            dstvHeader.TextInfo1 = GetBlockUserString(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.TextInfo2 = GetBlockUserString(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.TextInfo3 = GetBlockUserString(dstvFile, parserState);
            parserState.CurrentLine++;
            dstvHeader.TextInfo4 = GetBlockUserString(dstvFile, parserState);
            parserState.CurrentLine++;
        }

        /// <summary>
        /// Gets a reference plane from a block when the block supports multiple planes
        /// </summary>
        private DSTVBlockParsingResult<DSTVPlane> GetReferencePlaneIfPresent(string input, IEnumerable<DSTVPlane> planes)
        {
            // Every caller here passes a trimmed, non-empty line, so input[0] exists and is not
            // whitespace. The skip loop below matters only for untrimmed input.
            int nextCharIndex = 0;
            char nextChar = input[nextCharIndex];

            //End of file or no reference plane
            while (char.IsWhiteSpace(nextChar))
            {
                nextCharIndex++;

                // An input of whitespace only is the one case that reports failure.
                if (nextCharIndex >= input.Length)
                {
                    return new DSTVBlockParsingResult<DSTVPlane>
                    {
                        ResultValue = null,
                        NextCharIndex = input.Length,

                        //Parsing failed, this just means that the plane wasn't found
                        ParseSuccessful = false
                    };
                }

                nextChar = input[nextCharIndex];
            }

            //Lets see if we find the reference plane
            DSTVPlane plane = null;

            // Only a letter can name a plane. A digit, sign or point leaves the index at 0, so the
            // X value is read from the start.
            if (char.IsLetter(nextChar))
            {
                //Single-character references (most of the time)
                var codestr = new string(nextChar, 1).ToUpperInvariant();
                // Plane names are compared with the upper-cased character using ordinal string
                // equality. A plane is therefore found only when its Name is that single
                // upper-case letter.
                plane = planes.FirstOrDefault(x => x.Name == codestr);
                nextCharIndex++;
            }

            //Whatever the result, we found the reference plane denomination
            return new DSTVBlockParsingResult<DSTVPlane>
            {
                ResultValue = plane,
                NextCharIndex = nextCharIndex,
                ParseSuccessful = true
            };
        }

        /// <summary>
        /// Get contour point tool if present from a single block line
        /// </summary>
        private DSTVBlockParsingResult<DSTVContourPointType> GetPointToolIfPresent(string input, int index)
        {
            // Running off the end fails here. The contour parser treats that as an error, not as a
            // missing tool.
            if (index >= input.Length)
            {
                return new DSTVBlockParsingResult<DSTVContourPointType>
                {
                    ResultValue = DSTVContourPointType.None,
                    NextCharIndex = input.Length,
                    ParseSuccessful = false
                };
            }

            char nextChar = input[index];

            DSTVContourPointType pointType = DSTVContourPointType.None;
            bool parseSuccessful = false;

            var codestr = new string(nextChar, 1).ToUpperInvariant();

            if (codestr == CONTOUR_NOTCH_TOOL_TANGENTIAL)
            {
                pointType = DSTVContourPointType.TangentialNotch;
                parseSuccessful = true;
            }
            else if (codestr == CONTOUR_NOTCH_TOOL_HOLE)
            {
                pointType = DSTVContourPointType.HoleNotch;
                parseSuccessful = true;
            }
            else if (codestr == CONTOUR_NOTCH_TOOL_NONE)
            {
                pointType = DSTVContourPointType.None;
                parseSuccessful = true;
            }

            // The index moves past the character even on failure. Callers stop on failure anyway.
            index++;

            return new DSTVBlockParsingResult<DSTVContourPointType>
            {
                ResultValue = pointType,
                NextCharIndex = index,
                ParseSuccessful = parseSuccessful
            };
        }

        /// <summary>
        /// Get text point type if present from a single block line
        /// </summary>
        private DSTVBlockParsingResult<DSTVTextModifierType> GetTextModifierIfPresent(string input, int index)
        {
            // Same pattern as the contour tool: past the end of the line fails, and any character
            // other than r, z or a space fails.
            if (index >= input.Length)
            {
                return new DSTVBlockParsingResult<DSTVTextModifierType>
                {
                    ResultValue = DSTVTextModifierType.None,
                    NextCharIndex = input.Length,
                    ParseSuccessful = false
                };
            }

            char nextChar = input[index];

            DSTVTextModifierType pointType = DSTVTextModifierType.None;
            bool parseSuccessful = false;

            var codestr = new string(nextChar, 1).ToUpperInvariant();

            if (codestr == TEXT_MODIFIER_ROTATE)
            {
                pointType = DSTVTextModifierType.Rotate;
                parseSuccessful = true;
            }
            else if (codestr == TEXT_MODIFIER_FORCE_PARAM)
            {
                pointType = DSTVTextModifierType.ForceAllParameters;
                parseSuccessful = true;
            }
            else if (codestr == TEXT_MODIFIER_NONE)
            {
                pointType = DSTVTextModifierType.None;
                parseSuccessful = true;
            }

            index++;

            return new DSTVBlockParsingResult<DSTVTextModifierType>
            {
                ResultValue = pointType,
                NextCharIndex = index,
                ParseSuccessful = parseSuccessful
            };
        }

        /// <summary>
        /// Gets the reference type from a SI block or AK/IK/PU block
        /// </summary>
        private DSTVBlockParsingResult<DSTVPointDimensionReferenceType> GetReferenceEdge(string input, int index)
        {
            // Running off the end, or any character not in the map, fails. NextCharIndex is still
            // one past the index in both cases.
            if (index < input.Length)
            {
                var codestr = new string(input[index], 1).ToUpperInvariant();
                DSTVPointDimensionReferenceType specialType;

                if (dstvPointDimensionReferenceMap_.TryGetValue(codestr, out specialType))
                {
                    return new DSTVBlockParsingResult<DSTVPointDimensionReferenceType>
                    {
                        ResultValue = specialType,
                        ParseSuccessful = true,
                        NextCharIndex = index + 1
                    };
                }
            }

            return new DSTVBlockParsingResult<DSTVPointDimensionReferenceType>
            {
                ResultValue = DSTVPointDimensionReferenceType.None,
                NextCharIndex = index + 1,
                ParseSuccessful = false
            };
        }

        /// <summary>
        /// Gets whether a hole is slotted from a BO block
        /// </summary>
        private DSTVBlockParsingResult<bool> GetHoleIsSlotted(string input, int index)
        {
            bool slottedType = false;
            bool parseSuccess = false;

            // The slot flag sits at the end of the hole's required fields. Reaching the end of the
            // line is therefore a success meaning not slotted, while an unknown character gives
            // failure with value false.
            if (index < input.Length)
            {
                var codestr = new string(input[index], 1).ToUpperInvariant();

                if (codestr == HOLE_SLOTTED_MODIFIER)
                {
                    slottedType = true;
                    parseSuccess = true;
                }
                else if (codestr == HOLE_NOT_SLOTTED_MODIFIER)
                {
                    slottedType = false;
                    parseSuccess = true;
                }
            }
            else
            {
                slottedType = false;
                parseSuccess = true;
            }

            return new DSTVBlockParsingResult<bool>
            {
                ResultValue = slottedType,
                NextCharIndex = index + 1,
                ParseSuccessful = parseSuccess,
            };
        }

        /// <summary>
        /// Get this hole's type in detail
        /// </summary>
        private DSTVBlockParsingResult<DSTVHoleType> GetHoleType(string input, int index)
        {
            if (index < input.Length)
            {
                var codestr = new string(input[index], 1).ToUpperInvariant();
                DSTVHoleType specialType;

                if (dstvHoleTypeMap_.TryGetValue(codestr, out specialType))
                {
                    return new DSTVBlockParsingResult<DSTVHoleType>
                    {
                        ResultValue = specialType,
                        ParseSuccessful = true,
                        NextCharIndex = index + 1
                    };
                }
            }


            // On failure the value is Full, but ParseHoleBlock drops the line whenever this fails.
            return new DSTVBlockParsingResult<DSTVHoleType>
            {
                ResultValue = DSTVHoleType.Full,
                NextCharIndex = index + 1,
                ParseSuccessful = false
            };

        }

        /// <summary>
        /// Gets the block type from a single block line
        /// </summary>
        private DSTVBlockType GetBlockType(string line)
        {
            // Lines that are blank, or one character long once trailing whitespace is removed, are
            // None. The upper-casing here does not change the length.
            if (line.TrimEnd().ToUpperInvariant().Length < 2)
            {
                return DSTVBlockType.None;
            }

            //The first two characters tell us the block type
            string blockType = line.Substring(0, 2).ToUpperInvariant();

            DSTVBlockType mappedResult;

            if (dstvBlockMap_.TryGetValue(blockType, out mappedResult))
            {
                return mappedResult;
            }

            return DSTVBlockType.None;
        }

        /// <summary>
        /// Finds the next character that is not a white space after the desired white space. The desiredWhiteSpace argument counts how many whitespace
        /// characters you expect, and if there are any additional whitespace characters beyond the whitespace that you expect (desiredWhiteSpace argument) then
        /// the function returns the first character beyond the desiredWhiteSpace number. If the number of whitespaces are exactly the amount you desire (desiredWhiteSpace argument) then the 
        /// funtion returns the line length if the line ends before encountering any characters.
        /// All returns in this function are character indices.
        /// </summary>
        private int CountWhiteSpace(string line, int index, int desiredWhiteSpace)
        {
            //Only go as far as desired
            int lineLengthIndex = index + desiredWhiteSpace;

            //Adjust if necessary
            if (lineLengthIndex > line.Length)
            {
                // The clamp keeps the scan inside short lines. A line of one space scans only
                // index 0, counts 1 and returns -1.
                lineLengthIndex = line.Length;
            }

            //Are all characters before index whitespace?
            int numberspaces = 0;

            // Only ' ' counts, not tabs. With index 0 and desiredWhiteSpace 2, as every caller
            // uses, it returns 2 exactly when the first two characters are spaces and -1
            // otherwise. A non-space character does not stop the loop, but the scan never goes
            // past index + desiredWhiteSpace.
            for (int i = index; i < lineLengthIndex; i++)
            {
                if (line[i] == ' ')
                {
                    numberspaces++;

                    if (numberspaces >= desiredWhiteSpace)
                    {
                        //All the clear after here
                        return i + 1;
                    }
                }
            }

            //Only white space found, signal end
            if (numberspaces == desiredWhiteSpace)
            {
                // With a positive desiredWhiteSpace, a full count already returns inside the loop.
                // This match therefore happens only when desiredWhiteSpace is 0, and it returns
                // index clamped to the line length.
                return lineLengthIndex;
            }

            return -1;
        }

        private DSTVBlockParsingResult<DSTVProfileType> GetProfileCode(DSTVFile dstvFile, DSTVParserState parserState)
        {
            // Comment lines before the profile-type line are skipped, advancing CurrentLine. The
            // line itself is read but not stepped past; ParseHeaderBlock does that.
            string profileBlockLine = GetNextNormalizedBlockContentsFromLine(dstvFile, parserState);
            DSTVProfileType dstvProfileType;

            if (!string.IsNullOrEmpty(profileBlockLine))
            {
                if (dstvProfileMap_.TryGetValue(profileBlockLine, out dstvProfileType))
                {
                    return new DSTVBlockParsingResult<DSTVProfileType>
                    {
                        ResultValue = dstvProfileType,
                        ParseSuccessful = true,
                        NextCharIndex = profileBlockLine.Length
                    };
                }
            }

            return new DSTVBlockParsingResult<DSTVProfileType>
            {
                ResultValue = DSTVProfileType.None,
                ParseSuccessful = false,
                NextCharIndex = profileBlockLine?.Length ?? 0
            };
        }

        private DSTVBlockParsingResult<int> GetBlockInt(string normalline, int startIndex)
        {
            int endIndex;
            // Reading stops at the first non-digit after an optional sign. For "12O", the value is
            // 12 and NextCharIndex points at O, where the next field starts.
            string number = ParseIntToken(normalline, startIndex, out endIndex);

            int result;

            if (!string.IsNullOrEmpty(number) && int.TryParse(number, out result))
            {
                return new DSTVBlockParsingResult<int>
                {
                    ResultValue = result,
                    ParseSuccessful = true,
                    NextCharIndex = endIndex
                };
            }

            return new DSTVBlockParsingResult<int>
            {
                ResultValue = 0,
                ParseSuccessful = false,
                NextCharIndex = endIndex
            };
        }

        /// <summary>
        /// Both token parsers of this instance write into this 16-character buffer. A longer number
        /// is cut off and endIndex is left inside it. Twenty digits give a 16-digit token that
        /// int.TryParse rejects as too large, and the next field starts at digit 17.
        /// </summary>
        readonly char[] numparseBuffer_ = new char[16];

        private string ParseIntToken(string input, int index, out int endIndex)
        {
            int charIndex = 0;
            int i = index;
            if (i >= input.Length)
            {
                endIndex = i;
                return string.Empty;
            }

            // endIndex is updated on each step. A tail of whitespace only therefore returns empty
            // with endIndex equal to input.Length.
            while (char.IsWhiteSpace(input[i]))
            {
                i++;
                endIndex = i;
                if (i >= input.Length)
                {
                    return string.Empty;
                }
            }

            char c = input[i];
            // A sign is accepted only in the first position. A lone "-" yields "-", which
            // int.TryParse rejects, so the field fails.
            if (c != '+' && c != '-' && !char.IsDigit(c))
            {
                endIndex = i;
                return string.Empty;
            }

            numparseBuffer_[charIndex++] = c;
            i++;

            // Only digits follow. endIndex is left on the first character that is not one, so the
            // caller's next field starts there.
            for (; i < input.Length && charIndex < numparseBuffer_.Length; ++i)
            {
                c = input[i];
                if (!char.IsDigit(c))
                {
                    break;
                }

                numparseBuffer_[charIndex++] = c;
            }

            endIndex = i;
            return new string(numparseBuffer_, 0, charIndex);
        }

        private DSTVBlockParsingResult<double> GetBlockDouble(string normalline, int startIndex)
        {
            int endIndex;
            // On failure, ResultValue is 0.0 and NextCharIndex is where reading stopped. Callers
            // with optional fields, such as hole depth, continue from that index.
            string number = ParseDoubleToken(normalline, startIndex, out endIndex);

            double result;

            // double.TryParse uses the invariant culture here, so the point is always read as the
            // decimal separator. The token itself is built only from digits, one point and a
            // leading sign.
            if (!string.IsNullOrEmpty(number) && double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return new DSTVBlockParsingResult<double>
                {
                    ResultValue = result,
                    ParseSuccessful = true,
                    NextCharIndex = endIndex
                };
            }

            return new DSTVBlockParsingResult<double>
            {
                ResultValue = 0.0,
                ParseSuccessful = false,
                NextCharIndex = endIndex
            };
        }

        private string ParseDoubleToken(string input, int index, out int endIndex)
        {
            int charIndex = 0;
            int i = index;
            if (i >= input.Length)
            {
                endIndex = i;
                return string.Empty;
            }

            while (char.IsWhiteSpace(input[i]))
            {
                i++;
                endIndex = i;
                if (i >= input.Length)
                {
                    return string.Empty;
                }
            }

            char c = input[i];
            // The first character may be a sign, a digit or a point. Anything else returns empty
            // with endIndex on that character.
            if (c != '+' && c != '-' && c != '.' && !char.IsDigit(c))
            {
                endIndex = i;
                return string.Empty;
            }

            numparseBuffer_[charIndex++] = c;
            i++;
            bool decimalPoint = false;

            for (; i < input.Length && charIndex < numparseBuffer_.Length; ++i)
            {
                c = input[i];
                if (char.IsDigit(c))
                {
                    numparseBuffer_[charIndex++] = c;
                }
                else
                {
                    // A second point, or any other non-digit, ends the token. "1.5.2" reads "1.5"
                    // and leaves endIndex on the second point.
                    if (decimalPoint || c != '.')
                    {
                        break;
                    }

                    numparseBuffer_[charIndex++] = c;
                    decimalPoint = true;
                }
            }

            endIndex = i;
            return new string(numparseBuffer_, 0, charIndex);
        }

        private string GetBlockUserString(DSTVFile dstvFile, DSTVParserState parserState)
        {
            // Past the last line the field is null, the same as a non-indented line.
            if (dstvFile.RawContents.Length <= parserState.CurrentLine)
            {
                return null;
            }

            //As long as we find a comment line, skip the line
            while (GetNormalizedLine(dstvFile, parserState.CurrentLine).StartsWith(BLOCK_TYPE_NAME_COMMENT))
            {
                // Skipped comment lines advance CurrentLine, so the caller's next increment moves
                // past the field line, not the comment.
                parserState.CurrentLine++;
            }

            // Read from RawContents rather than the normalized line, so user strings keep their
            // case.
            string userStringLine = dstvFile.RawContents[parserState.CurrentLine];

            //Ignore the first 0-1 white space. Make sure that we have at least two spaces.
            if (CountWhiteSpace(userStringLine, 0, 2) == 2)
            {
                //Make sure that we aren't empty once we remove all the whitespace at the end
                string text = userStringLine.Substring(2).Trim();

                // An empty field or a lone "-" is returned as string.Empty. Only a line without
                // two leading spaces gives null, so callers can tell a blank field from a
                // misformatted line.
                if (text.Length == 0 || (text.Length == 1 && text[0] == '-'))
                {
                    return string.Empty;
                }

                return text;
            }

            return null;
        }

        private string GetNextNormalizedBlockContentsFromLine(DSTVFile dstvFile, DSTVParserState parserState)
        {
            string contentsLine;

            //As long as we find a comment line, skip the line
            while ((contentsLine = GetNormalizedLine(dstvFile, parserState.CurrentLine)).StartsWith(BLOCK_TYPE_NAME_COMMENT))
            {
                // Comment lines inside a block are consumed here, so block parsers never see them
                // and CurrentLine ends on the first line that is not a comment.
                parserState.CurrentLine++;
            }

            //Ignore the first 0-1 white space. Make sure that we have at least two spaces.
            if (!string.IsNullOrEmpty(contentsLine) && CountWhiteSpace(contentsLine, 0, 2) == 2)
            {
                // The result is upper-cased and trimmed after the two spaces are removed. "  v
                // 150.00" becomes "V 150.00", and every index a parser reports counts from that
                // first V.
                return contentsLine.Substring(2).Trim();
            }

            // An empty line or one without two leading spaces gives null. A line of spaces only
            // gives an empty string from the branch above; callers treat both as the end of the
            // block.
            return null;
        }

        private string GetNormalizedLine(DSTVFile dstvFile, int line)
        {
            if (dstvFile.RawContents.Length > line)
            {
                // Upper-casing whole lines lets comment detection and all field parsing compare
                // against the upper-cased constants.
                return dstvFile.RawContents[line].ToUpperInvariant();
            }

            return null;
        }

        private double GetDoubleFromEntireLine(DSTVFile dstvFile, DSTVParserState parserState)
        {
            string dstvLine = GetNextNormalizedBlockContentsFromLine(dstvFile, parserState);
            // A missing or non-numeric line yields 0, so the caller cannot tell it apart from an
            // explicit zero.
            return GetBlockDouble(dstvLine ?? string.Empty, 0).ResultValue;
        }

        private int GetIntFromEntireLine(DSTVFile dstvFile, DSTVParserState parserState)
        {
            string dstvLine = GetNextNormalizedBlockContentsFromLine(dstvFile, parserState);
            // Same as for doubles: a missing line, a non-numeric line or an int overflow all give
            // 0.
            return GetBlockInt(dstvLine ?? string.Empty, 0).ResultValue;
        }
    }
}

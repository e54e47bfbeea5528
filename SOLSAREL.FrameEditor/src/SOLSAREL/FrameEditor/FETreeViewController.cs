using System.Collections.Generic;
using System.Linq;
using GALRERIO.Cad.Translator;
using SOLSAREL.ModelView;
using SOLSAREL.Models;

namespace SOLSAREL.FrameEditor
{
    /// <summary>
    /// What the frame editor's tree and context menu do with frames: edit, miter and cut them. Each
    /// change replaces the frames in the document as one undoable command.
    /// </summary>
    public class FETreeViewController
    {
        private readonly FEFrameUpdater frameUpdater;
        private readonly IViewToolContext toolContext;
        private readonly ToolsManager toolsManager;

        public FETreeViewController(FEFrameUpdater frameUpdater, IViewToolContext toolContext, ToolsManager toolsManager)
        {
            this.frameUpdater = frameUpdater;
            this.toolContext = toolContext;
            this.toolsManager = toolsManager;
        }

        public FEDocument Document { get; set; }

        /// <summary>
        /// The edit tool takes the selected frame or point when it becomes active.
        /// </summary>
        public void EditSelected()
        {
            toolContext.SetActiveTool(toolsManager.GetToolByType<FEToolFrameEditEx>());
        }

        /// <summary>
        /// Miters the frames at all their shared points; clones are mitered and replace the frames
        /// of the same ID.
        /// </summary>
        public void MitterFramesAll(IEnumerable<FEFrame> frames)
        {
            var oldFrames = frames.ToList();
            if (Document == null || oldFrames.Count == 0)
                return;
            var newFrames = oldFrames.Clone();
            FEXYZMitterFrames.Miter(newFrames);
            frameUpdater.UpdateDocument(Document, new FEXYZItemUpdateResult(oldFrames, newFrames), TR.Translate("Miter tubes"));
        }

        public void CutWithOthers(IEnumerable<FEFrame> frames)
        {
            var toCut = frames.ToList();
            if (Document == null || toCut.Count == 0)
                return;
            frameUpdater.CutWithOthers(Document, toCut);
        }
    }
}

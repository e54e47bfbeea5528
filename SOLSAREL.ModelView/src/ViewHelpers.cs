/*
 * Opens the bend view for a bended tube. It reuses a project model that already holds the tube, or
 * else builds a new model from a copy of the tube behind a wait form.
 */
using System;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using GALRERIO.Cad.Translator;

namespace SOLSAREL.ModelView
{
    public static class ViewHelpers
    {
        public static void ShowBendView(this JD2ViewManager viewManager, JD2Project project,FEBendedTube bendTube)
        {
            BendedTubeModel model = null;
            model = project.FindModelContainsItem<BendedTubeModel>(bendTube.ID);
            if (model != null)
            {
                viewManager.ActivateView(model);
                return;
            }
            var title = $"{TR.Translate("Calculating bends's")} {bendTube.Name}";
            // Both closures share model: the first builds it from a clone of the tube, and the
            // second adds it to the project and activates it.
            Action act = () => model = new BendedTubeModel(bendTube.Clone() as FEBendedTube);
            Action after = () =>
            {
                project.AddChild<BendedTubeModel>(model);
                viewManager.ActivateView(model);
            };
            VelviZa.FormWait.RunAsync(title, act, after);
        }
    }
}

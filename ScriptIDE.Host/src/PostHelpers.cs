using SOLSAREL.Models;
using System.Collections.Generic;

namespace ScriptIDE
{
    public static class PostHelpers
    {
        /// <summary>
        /// Runs the selected post processor over every nesting of the model, one after another.
        /// The file name is given to each job; the caller asks for one only when there is a single
        /// nesting. Nestings whose trajectory cannot be made are left out.
        /// </summary>
        public static void StartPost(Dictionary<string, object> parameters, CamModelBase model, PostStarter postStarter, string fileName)
        {
            var items = new List<PostInfo>();
            foreach (CamNesting nesting in model.Nestings().Children)
            {
                var postInfo = ModelConvert.MakePostInfo(parameters, nesting, model);
                if (postInfo != null)
                {
                    postInfo.FileName = fileName;
                    items.Add(postInfo);
                }
            }
            postStarter.StartBatch(items);
        }
    }
}

/*
 * Runs a post-processor's G-code writing on a thread-pool task and reports the start and the
 * finish through events raised on that task.
 */
using SOLSAREL.Models;
using SOLSAREL.NCCode;
using log4net;
using System;
using System.Threading.Tasks;

namespace ScriptIDE
{
    public class ScriptExecuter
    {
        static ILog Log = LogManager.GetLogger(typeof(ScriptExecuter));
        public event Action<IGCodePostProcessor, PostPResult, PostStartInfo> ScriptExecuteFinish;
        public event Action<IGCodePostProcessor, PostStartInfo> ScriptStarted;
        /// <summary>
        /// Returns at once; Execute and both events run on the background task.
        /// </summary>
        public void Start(PostStartInfo info, IGCodePostProcessor postP)
        {

            Task.Factory.StartNew(() =>
            {
                Execute(info, postP);
            });
        }

        /// <summary>
        /// The finish event is raised in finally, so it fires after success, failure, or an
        /// exception thrown by a ScriptStarted handler. In the failure cases the result passed is
        /// null.
        /// </summary>
        void Execute(PostStartInfo info, IGCodePostProcessor post)
        {
            PostPResult result = null;
            try
            {
                if (ScriptStarted != null)
                {
                    ScriptStarted(post, info);
                }

                result = info.PostRunner.WriteGCode(info.PostData, post);
            }
            catch (Exception e)
            {
                Log.Error(e.Message, e);
                result = null;
            }
            finally
            {
                if (ScriptExecuteFinish != null)
                {
                    ScriptExecuteFinish(post, result, info);
                }
            }
        }




    }
}

/*
 * Pairs the data of one post with the runner that executes it; both are fixed at construction.
 */
using SOLSAREL.Models;
using SOLSAREL.NCCode;

namespace ScriptIDE
{
    public class PostStartInfo
    {
        public PostInfo PostData { get; }

        public JD2PostRunner PostRunner { get; }

        public PostStartInfo(PostInfo postData, JD2PostRunner postRunner)
        {
            this.PostData = postData;
            this.PostRunner = postRunner;
        }
    }
}

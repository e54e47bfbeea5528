/*
 * Bundles the post-processor parameters with the trajectory being posted, plus an output file name
 * set separately after construction.
 */
using System.Collections.Generic;

namespace SOLSAREL.Models
{
    public class PostInfo
    {


        public Dictionary<string, object> PostParameters { get; private set; }

        public PostInfo(Dictionary<string, object> parameters, CamTraject camTraject)
        {
            this.CamTraject = camTraject;
            PostParameters = parameters;
        }

        public CamTraject CamTraject { get; }
        /// <summary>
        /// Read through CamTraject on every access, so it follows that object's current nesting.
        /// </summary>
        public CamNesting Nesting { get { return CamTraject.Nesting; } }
        public string FileName { get; set; }
    }
}

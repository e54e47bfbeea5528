using System.Windows.Forms;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;

namespace VelviZa
{
    public partial class FormGlobalTubeList
    {
        /// <summary>
        /// The list view group of the tube's profile, made on first use.
        /// </summary>
        private ListViewGroup GetOrCreateGroup(JD2Node node, ListView listView)
        {
            return groups.Get(((FETubeBase)node).GetProfile(), listView);
        }
    }
}

/*
 * Keeps an ImageList of tube images at one fixed size, creating each tube's image on first request
 * and caching its index.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SOLSAREL.Models;


namespace SOLSAREL.CamView
{
    class TubeImageList
    {
        public ImageList ImageList { get; private set; }
        public TubeImageList(Size size)
        {
            ImageList = new ImageList();
            ImageList.ImageSize = size;           
        }

        Dictionary<TubeCamItem, int> itemIndices = new Dictionary<TubeCamItem, int>();
        /// <summary>
        /// The first request for a tube makes its image and records its position, which is the
        /// image count before the add. Later calls return the cached index. Images are never
        /// removed, so cached indexes stay valid.
        /// </summary>
        public int GetImageIndex(TubeCamItem tube)
        {
            if (!itemIndices.ContainsKey(tube))
            {
                Image img = TubeImageMaker.Instance.MakeImage(tube, ImageList.ImageSize);
                int index = ImageList.Images.Count;
                ImageList.Images.Add(img);
                itemIndices.Add(tube, index);
            }

            return itemIndices[tube];
        }
    }
}

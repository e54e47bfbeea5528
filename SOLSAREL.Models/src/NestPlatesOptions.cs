/*
 * Keeps the available stock plate sizes in a lazily loaded singleton, stored as bytes under a
 * resource key, with one size marked active. Sizes are compared through Match, so Add skips a
 * width and height already present and Remove finds the first match; both make the last child
 * active. The active size is archived by its node ID and resolved back to a child on load.
 */
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Config;
using System;
using System.Linq;
using System.Text;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class PlateSizes : JD2ModelSameChildType<PlateSize>
    {
        public PlateSize ActiveSize { get; set; }
        private static string RESOURCE_ID = "PlateSizes.V2";
        public PlateSizes()
        {

        }

        /// <summary>
        /// Base loading runs first so the children exist when GetFirstById looks up the stored ID;
        /// without the key, ActiveSize keeps its current value.
        /// </summary>
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            var dic = folder.LoadDataDictionary("PlateSizes");
            if (dic.Contains("ActiveSize"))
            {
                var id = dic.GetString("ActiveSize");
                this.ActiveSize = GetFirstById(id);
            }
        }
        /// <summary>
        /// Writes the ActiveSize key only when a size is active, which is why loading checks for it
        /// first.
        /// </summary>
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var dic = new DataDictionary();
            if (ActiveSize != null)
            {
                dic.AddValue("ActiveSize", ActiveSize.ID);
            }
            folder.StoreDataDictionary("PlateSizes", dic);
        }
        /// <summary>
        /// Does nothing when only one size remains or no size matches. After a removal the last
        /// remaining child becomes active, whichever size was active before.
        /// </summary>
        public void Remove(double width, double height)
        {
            // dont remove the last one
            if (this.Count > 1)
            {
                var size = Get(width, height);
                if (size != null)
                {
                    RemoveChild(size);
                    this.ActiveSize = this.Children.LastOrDefault();
                }
               
            }
            
        }
        /// <summary>
        /// Ignores a size that matches an existing child; a new size is appended and becomes
        /// active.
        /// </summary>
        public void Add(double width, double height)
        {
            if(!this.Contains(width, height))
            {
                this.AddChild(new PlateSize(width, height));           
                this.ActiveSize = this.Children.LastOrDefault();
            }          
        }

        private PlateSize Get(double width, double height)
        {
            return this.Children.FirstOrDefault(size => size.Match(width, height));
        }
        public bool Contains(double width, double height)
        {
            return this.Children.Any(size => size.Match(width, height));
        }
        static PlateSizes instance;

        public static void Store()
        {
            var bytes = Instance.ToByteArray();
            // This will store the stuff next time whenever a setting is used. 
            ResourceManager.StoreObject(RESOURCE_ID, bytes);
        }
        /// <summary>
        /// On first use with nothing stored, the two defaults are added, the first is made active
        /// and the result is stored at once. Store reads Instance again, which works because
        /// instance is already assigned.
        /// </summary>
        public static PlateSizes Instance
        {
            get
            {
                if (instance == null)
                {
                    var xBytes = ResourceManager.GetTypedObject<byte[]>(RESOURCE_ID);
                    if (xBytes != null)
                    {
                        instance = (xBytes as byte[]).NodeFromByteArray() as PlateSizes;
                    }
                    else
                    {
                        instance = new PlateSizes();
                        instance.AddDefault();
                        instance.ActiveSize = instance.FirstChild();
                        // Store in memory the new sizes
                        Store();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Lengths are in millimeters: 4 by 8 feet is 1219.2 by 2438.4 and 5 by 10 feet is 1524 by
        /// 3048. Each Add makes its size active, so the caller picks the active size afterwards.
        /// </summary>
        private void AddDefault()
        {
            // 4' x 8'
            Add(ConvertExtensions.InchToMM(4.0 * 12.0),
                ConvertExtensions.InchToMM(8.0 * 12.0));

            // 5' x 10'
            Add(ConvertExtensions.InchToMM(5.0 * 12.0),
                ConvertExtensions.InchToMM(10.0 * 12.0));
        }
    }

    /// <summary>
    /// One plate size in millimeters; Width and Height are set only by the constructor or when
    /// loading from the archive.
    /// </summary>
    public class PlateSize : JD2Node
    {
        public double Width { get; private set; }
        public double Height { get; private set; }
        public PlateSize()
        {

        }
        public PlateSize(double width, double height)
        {
            Width = width;
            Height = height;
        }
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);

            var dic = folder.LoadDataDictionary("PlateSize");
            Width = dic.GetDouble("Width");
            Height = dic.GetDouble("Height");
        }
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var dic = new DataDictionary();
            dic.AddValue("Width", Width);
            dic.AddValue("Height", Height);
            folder.StoreDataDictionary("PlateSize", dic);
        }

        /// <summary>
        /// Compares both dimensions with EqualValue; a width and height given in swapped order do
        /// not match.
        /// </summary>
        public bool Match(double width, double height)
        {
            return Width.EqualValue(width) && Height.EqualValue(height);
        }
    }

}

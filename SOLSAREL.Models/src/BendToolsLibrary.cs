/*
 * Keeps one process-wide library of bend tools, loaded by the static constructor from stored
 * resources and written back only when Store is called. Tools are matched by GetHash rather than
 * by reference, so Add, Contains and the GetOrCreate lookups treat tools with equal hashes as one
 * and hand back the stored instance. One tool may be Selected, and its ID also travels through
 * archives. ToolAdded, ToolRemoved and SelectedChanged fire directly on the thread that built the
 * library, and are posted to its SynchronizationContext when raised from another thread.
 */
using SOLSAREL.AppFrameWork;
using SOLSAREL.Config;
using System.Collections.Generic;
using System.Linq;
using System;
using CoreLib = GALRERIO.Cad.CoreLib;
using WindMill.Archive;
using GALRERIO.Cad.CoreLib;
using System.Threading;

namespace SOLSAREL.Models
{
    /// <summary>
    /// JD2的弯管工具数据库
    /// </summary>
    public class BendToolsLibrary : JD2ModelSameChildType<BendTool>
    {
        public event Action<BendTool> ToolAdded;
        public event Action<BendTool> ToolRemoved;
        public event Action SelectedChanged;

        /// <summary>
        /// V2 holds the whole library serialized to bytes. V1 holds a plain tool list, with the
        /// selected ID kept apart under RESOURCE_ID_SELECTED, and is read only when no V2 resource
        /// exists.
        /// </summary>
        static string RESOURCE_ID_V1 = "BendToolsLibrary.14";
        static string RESOURCE_ID_V2 = "BendToolsLibrary.15";
        static string RESOURCE_ID_SELECTED = "BendToolsLibrary.Selected.1";
        static string DEFAULT_MAT_NAME = "Mild Steel";

        /// <summary>
        /// 获取所有弯管工具
        /// </summary>
        public IEnumerable<BendTool> BendTools => Children;

        static BendToolsLibrary instance = null;
        System.Threading.SynchronizationContext context;

        public BendToolsLibrary()
        {
            context = SynchronizationContext.Current;
        }

        static BendToolsLibrary()
        {
            Init();
        }

        /// <summary>
        /// Builds the instance once; later calls do nothing while it exists. With nothing stored,
        /// the library is seeded with one round tool given in inches (1.5 OD, 0.2 wall, 5 CLR) and
        /// converted to millimetres. The first tool becomes Selected if no selection was restored.
        /// </summary>
        public static void Init()
        {
            if (instance == null)
            {
                instance = LoadBendTools();
                if (instance == null)
                {
                    instance = new BendToolsLibrary();
                    instance.GetOrCreateRoundTool(ToMM(1.5), ToMM(0.2), ToMM(5));
                }

                if (instance.Selected == null) instance.Selected = instance.BendTools.FirstOrDefault();
                // Every tool, loaded or newly made, runs its own EnsureCornerRadius before the
                // instance is used.
                instance.EnsureCornerRadius();
            }
        }

        void EnsureCornerRadius()
        {
            foreach (var t in BendTools)
            {
                t.EnsureCornerRadius();
            }
        }

        static double ToMM(double inchValue)
        {
            return SOLSAREL.Units.Converter.ConvertLength(inchValue, Units.LengthUnit.Inch, Units.LengthUnit.Milimeter);
        }

        static double ToInch(double mmValue)
        {
            return SOLSAREL.Units.Converter.ConvertLength(mmValue, Units.LengthUnit.Milimeter, Units.LengthUnit.Inch);
        }

        /// <summary>
        /// 获取JD2的弯管工具数据库全局实例
        /// </summary>
        public static BendToolsLibrary Instance => instance;

        /// <summary>
        /// 追加rhs数组到数量Instance中
        /// </summary>
        public static void AddToolsToLibrary(IEnumerable<BendTool> tools)
        {
            foreach (BendTool t in tools)
            {
                // Both this check and Add compare hashes, so adding the same list twice leaves the
                // library unchanged.
                if (!Instance.Contains(t)) Instance.Add(t);
            }
        }

        /// <summary>
        /// 是否存在 给定的hash相同的工具
        /// </summary>
        public bool ContainsByHash(BendTool tool)
        {
            return Children.Any(t => t.GetHash() == tool.GetHash());
        }

        /// <summary>
        /// 判断是否存在目标工具
        /// </summary>
        public bool Contains(BendTool tool)
        {
            return ContainsByHash(tool);
        }

        BendTool FindById(string id)
        {
            return BendTools.FirstOrDefault(b => b.ID == id);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            // The base class restores the children first, so FindById can resolve the stored ID;
            // an ID with no matching tool leaves the selection null. The field is set directly, so
            // SelectedChanged is not raised on load.
            base.LoadFromArchive(folder, context);
            var dd = folder.LoadDataDictionary("BendToolsLibrary.dd");
            if(dd.Contains("Selected"))
            {
                var id = dd.GetString("Selected");
                selected = FindById(id);
            }
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var dd = new DataDictionary();
            if(selected != null)
            {
                dd.AddValue("Selected", selected.ID);
            }
            folder.StoreDataDictionary("BendToolsLibrary.dd", dd);
        }

        void StoreBendTools()
        {
            // Always writes the V2 format, so after the first Store, LoadBendTools reads V2 and no
            // longer consults V1.
            ResourceManager.StoreObject(RESOURCE_ID_V2, this.ToByteArray());
        }

        static BendToolsLibrary LoadBendTools()
        {
            if (ResourceManager.Exist(RESOURCE_ID_V2))
            {
                return Load_V2();
            }
            else if (ResourceManager.Exist(RESOURCE_ID_V1))
            {
                return Load_V1();
            }
            return null;
        }

        static BendToolsLibrary Load_V2()
        {
            var data = ResourceManager.GetTypedObject<byte[]>(RESOURCE_ID_V2);
            if (data != null)
            {
                // If the node is not a BendToolsLibrary, the cast yields null and Init builds the
                // seeded default library. A missing byte array instead gives an empty library,
                // which receives no seed tool.
                return data.NodeFromByteArray() as BendToolsLibrary;
            }
            return new BendToolsLibrary();
        }

        static BendToolsLibrary Load_V1()
        {
            var lib = new BendToolsLibrary();
            var tools = ResourceManager.GetTypedObject<List<BendTool>>(RESOURCE_ID_V1);
            if (tools != null)
            {
                //自从1.0.117修改，因为通过计算k因数计算伸长量的算法对于极小弯有问题，先按照原有算法计算伸长量
                //k>1 大于1=1 ； k<0 =-1；等问题，统一如果计算的k不是合理的因数则替换拉伸因数为原值

                foreach (var bendTool in tools)
                {
                    // The stretch factor is converted to a k factor and clamped into 0 to 1. A k
                    // at or below 0 becomes the stretch factor for k = 0, and a k above 1 becomes
                    // the one for k = 1.
                    var kFactor = KFactorConvert.StretchFactorToKactor(bendTool);
                    //如果小于等于零
                    if (kFactor <= 0.0)
                    {
                        //设置回原值
                        bendTool.StrechFactor = KFactorConvert.KFactorToStretchFactor(bendTool, 0);
                    }

                    //如果K大于1
                    if (kFactor > 1)
                    {
                        bendTool.StrechFactor = KFactorConvert.KFactorToStretchFactor(bendTool, 1.0);
                    }
                }

                lib.AddChilds(tools);
                // The selected ID is resolved only after the tools are added. An unknown ID leaves
                // Selected unset, and Init then picks the first tool.
                var selectedId = ResourceManager.GetTypedObject<string>(RESOURCE_ID_SELECTED);
                if (selectedId != null && !string.IsNullOrEmpty(selectedId))
                {
                    var selected = lib.FindById(selectedId);
                    if (selected != null)
                    {
                        lib.Selected = selected;
                    }
                }
            }
            return lib;
        }

        private BendTool selected = null;

        /// <summary>
        /// 获取或设置默认选中的管工具
        /// </summary>
        public BendTool Selected
        {
            get { return selected; }
            set
            {
                if (value != selected)
                {
                    selected = value;
                    OnSelectionChanged();
                }
            }
        }

        void OnSelectionChanged()
        {
            if (InvokeRequired())
            {
                // Posting is asynchronous, so handlers on the constructing thread run after this
                // setter has returned.
                context.Post(o =>
                {
                    SelectedChanged?.Invoke();
                }, null);
            }
            else SelectedChanged?.Invoke();
        }

        /// <summary>
        /// 保存当前数据库到本地
        /// </summary>
        public static void Store()
        {
            if (Instance != null) Instance.StoreBendTools();
        }

        bool InvokeRequired()
        {
            // True whenever the caller's current context differs from the one captured in the
            // constructor, including when exactly one of them is null.
            return context != SynchronizationContext.Current;
        }

        /// <summary>
        /// 按照此profile和clr获取或者创建一个弯管工具
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="clr"></param>
        /// <returns></returns>
        internal BendTool GetOrCreateToolByProfile(Profile2D profile, double clr)
        {
            // The new tool exists only to compute a hash. If an equal tool is stored, that stored
            // instance is returned and the new one is dropped; otherwise the new one is added and
            // returned.
            var tool = new BendTool(profile, clr);
            BendTool tmp = LookupByHash(tool);
            if (tmp == null)
            {
                tmp = tool;
                Add(tmp);
            }
            return tmp;
        }

        /// <summary>
        /// 按照此profile和clr查找一个弯管工具
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="clr"></param>
        /// <returns></returns>
        public BendTool FindToolByProfileHash(Profile2D profile, double clr)
        {
            var tool = new BendTool(profile, clr);
            return LookupByHash(tool);
        }

       

        BendTool LookupByHash(BendTool tool)
        {
            // The selected tool is tried first, before scanning all children; null when nothing
            // matches.
            if (Selected != null && Selected.GetHash() == tool.GetHash()) return Selected;
            return Children.FirstOrDefault(t => t.GetHash() == tool.GetHash());
        }

        /// <summary>
        /// 拉伸因数使用目前RPS使用长度伸长的百分比数据，初始化时采用原来k因数，以后修改
        /// </summary>
        /// <param name="od"></param>
        /// <param name="wall"></param>
        /// <param name="clr"></param>
        /// <returns></returns>
        public BendTool GetOrCreateRoundTool(double od, double wall, double clr)
        {
            var tool = new BendTool(od, wall, clr, null);
            BendTool tmp = LookupByHash(tool);
            if (tmp == null)
            {
                Add(tool);
                tmp = tool;
            }
            return tmp;
        }

        /// <summary>
        /// 向数据库中指定位置插入一个已知的弯管工具
        /// </summary>
        /// <param name="index"></param>
        /// <param name="b"></param>
        public void Insert(int index, BendTool b)
        {
            this.InsertChild(index, b);
            OnToolAdded(b);
        }

        void OnToolAdded(BendTool b)
        {
            // With no subscriber nothing is posted. When posting, the tool travels as the post
            // state and is cast back in the callback.
            if (ToolAdded != null)
            {
                if (InvokeRequired())
                {
                    context.Post(o =>
                    {
                        ToolAdded?.Invoke(o as BendTool);
                    }, b);
                }
                else ToolAdded?.Invoke(b);
            }
        }

        /// <summary>
        /// 向数据库中添加一个已知的弯管工具
        /// </summary>
        /// <param name="b"></param>
        public void Add(BendTool b)
        {
            if (!ContainsByHash(b))
            {
                AddChild(b);
                OnToolAdded(b);
            }
        }

        /// <summary>
        /// 从数据库中移除一个已知的弯管工具
        /// </summary>
        /// <param name="tool"></param>
        public void Remove(BendTool tool)
        {
            // Membership here uses the base class test, not the hash comparison of this class's
            // Contains.
            if (base.Contains(tool))
            {
                // The selected index is read before removal, so the selection can move to
                // whichever tool then sits at that position. Example: A, B, C with B selected
                // (index 1); removing B leaves A, C and selects C. With C selected (index 2),
                // removing C leaves A, B, and index 2 clamps to 1, selecting B.
                int foundSelectedIndex = 0;
                if (Selected != null)
                {
                    foundSelectedIndex = IndexOf(Selected);
                }
                RemoveChild(tool);
                OnToolRemoved(tool);
                if (Selected == tool)
                {
                    Selected = GetByIndexSafe(foundSelectedIndex);
                }
            }
        }

        BendTool GetByIndexSafe(int index)
        {
            // Returns null only for an empty library; other indexes are clamped into 0 to Count-1.
            if (Count == 0)
            {
                return null;
            }
            if (index < 0)
            {
                index = 0;
            }
            if (index > Count - 1)
            {
                index = Count - 1;
            }
            return this[index];
        }

        void OnToolRemoved(BendTool tool)
        {
            if (InvokeRequired())
            {
                context.Post(o =>
                {
                    ToolRemoved?.Invoke(tool);
                }, tool);
            }
            else ToolRemoved?.Invoke(tool);
        }

        /// <summary>
        /// 查找弯管工具在数据库中的位置
        /// </summary>
        public int IndexOfTool(BendTool bendTool)
        {
            // The index is that of the stored tool whose hash matches, which may be a different
            // object than the argument; -1 when none matches.
            BendTool result = LookupByHash(bendTool);
            if (result == null) return -1;
            return IndexOf(result);
        }
    }
}

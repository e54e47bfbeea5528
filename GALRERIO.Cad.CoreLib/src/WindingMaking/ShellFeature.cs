/*
 * Stores the outer and inner shells of a tube, together with each shell's contour and hole wires,
 * and serialises them to and from a DataDictionary. Shapes are not written inline; they are stored
 * as indices into a shared ShapeSet, so writing and reading must use the same set contents.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;

namespace GALRERIO.Cad.CoreLib.WindingMaking
{
    public class ShellFeature
    {
        public ShellData OuterShell = new ShellData();
        public ShellData InnerShell = new ShellData();
        
        /// <summary>
        /// The keys "OuterShell" and "InnerShell" must match the ones written by ToDataDictionary,
        /// so that reading back restores each shell into the right slot.
        /// </summary>
        public static ShellFeature FromDataDictionary(WindMill.Archive.DataDictionary dic, GALRERIO.Cad.CCUtils.ShapeSet set)
        {
            return new ShellFeature()
            {
                OuterShell = ShellData.FromDataDictionary(dic.GetValue<WindMill.Archive.DataDictionary>("OuterShell"), set),
                InnerShell = ShellData.FromDataDictionary(dic.GetValue<WindMill.Archive.DataDictionary>("InnerShell"), set)
            };
        }

        public WindMill.Archive.DataDictionary ToDataDictionary(GALRERIO.Cad.CCUtils.ShapeSet set)
        {
            var dic = new WindMill.Archive.DataDictionary();
            dic.AddValue("OuterShell", OuterShell.ToDataDictionary(set));
            dic.AddValue("InnerShell", InnerShell.ToDataDictionary(set));
            return dic;
        }
    }

    
    public class ShellData
    {
        public OCTopoDS_Shape Shell;
        public List<OCTopoDS_Wire> ContourWire = new List<OCTopoDS_Wire>();
        public List<OCTopoDS_Wire> HoleWires = new List<OCTopoDS_Wire>();

        private ShapeInfo _shellInfo;
        /// <summary>
        /// ShapeInfo is built from whatever Shell holds on first access and is cached after that.
        /// Assigning a new Shell later does not rebuild it.
        /// </summary>
        public ShapeInfo ShellInfo => _shellInfo ?? (_shellInfo = new ShapeInfo(Shell));
        
        /// <summary>
        /// Shell is read back as an index into the ShapeSet, and the wire lists are read through
        /// OCSerialize under the keys "ContourWire" and "HoleWires".
        /// </summary>
        public static ShellData FromDataDictionary(WindMill.Archive.DataDictionary dic, GALRERIO.Cad.CCUtils.ShapeSet set)
        {
            return new ShellData()
            {
                ContourWire = OCSerialize.GetShapesFromDict("ContourWire", dic, set).ToWires().ToList(),
                HoleWires = OCSerialize.GetShapesFromDict("HoleWires", dic, set).ToWires().ToList(),
                Shell = set[dic.GetInt32("Shell")]
            };
        }

        public WindMill.Archive.DataDictionary ToDataDictionary(GALRERIO.Cad.CCUtils.ShapeSet set)
        {
            var dic = new WindMill.Archive.DataDictionary();
            // set.Add returns the index under which Shell is stored, and FromDataDictionary later
            // resolves that index with set[...].
            dic.AddValue("Shell", set.Add(Shell));
            OCSerialize.AddShapesToDic("ContourWire", dic, set, ContourWire);
            OCSerialize.AddShapesToDic("HoleWires", dic, set, HoleWires);
            return dic;
        }

        public bool IsSinglePlanerFace()
        {   
            // 在这里，对形状进行识别
            // 如果是平面，就返回为true
            return this.ShellInfo.IsSinglePlanerFace();
        }
    }
}

/*
 * Holds drawing layers as model nodes. A Layer carries a color and a visibility flag and raises an
 * event when visibility changes. Layers is the child collection, with lookup by ID or name and
 * get-or-create helpers. Two fixed IDs identify the default layer (named "0") and the marker layer
 * (named "1"); EnsureDefaultLayers creates both if they are missing. Each Layer stores its own
 * color and visibility in a "Layer" data dictionary alongside the base node data.
 */
using SOLSAREL.AppFrameWork;
using System;
using System.Linq;
using GALRERIO.Cad.CCUtils;
using System.Runtime.CompilerServices;
using WindMill.Archive;
using System.Drawing;
using GALRERIO.Cad.DxfLib;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Color is a public field and is not observed. Only Visible raises a change event.
    /// </summary>
    public class Layer : JD2Node
    {
        public Color Color;
        private bool visible = true;

        public Layer()
        {
        }

        public Layer(string layerName)
        {
            this.Name = layerName;
        }

        /// <summary>
        /// Raises EventTypes.Visible only when the value actually changes. LoadFromArchive sets the
        /// field directly and raises nothing.
        /// </summary>
        public bool Visible
        {
            get => visible; set
            {
                if (value != visible)
                {
                    visible = value;
                    RaiseChanged(EventTypes.Visible);
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Name and ID are left to the base node. Only color and visibility go into the "Layer"
        /// dictionary.
        /// </summary>
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            DataDictionary dictionary = new DataDictionary();
            dictionary.AddValue("Color", Color);
            dictionary.AddValue("visible", visible);
            folder.StoreDataDictionary("Layer", dictionary);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            DataDictionary dictionary = folder.LoadDataDictionary("Layer");
            Color = dictionary.GetValue<Color>("Color");
            visible = dictionary.GetBoolean("visible");

        }

        public static class EventTypes
        {
            public static readonly string Visible = "Visible";
        }
    }

    public class Layers : JD2ModelSameChildType<Layer>
    {
        /// <summary>
        /// Fixed IDs so contours and other items can refer to the default layers across saves.
        /// ContourItem.LayerID starts as DefaultLayerID.
        /// </summary>
        public const string DefaultLayerID = "B74C0EFF-6BE9-481D-A6C0-777A4C2B948F";
        public const string DefaultLayerMarkerID = "DBEA0AE6-9334-4EBC-838C-A25A192B2F6F";

        public Layers()
        {
        }

        /// <summary>
        /// Calling this more than once is harmless, because both helpers return an existing layer
        /// instead of adding a duplicate.
        /// </summary>
        public void EnsureDefaultLayers()
        {
            GetOrCreateDefaultLayer();
            GetOrCreateMarkerLayer();
        }

        public Layer GetOrCreateDefaultLayer()
        {
            return GetOrCreateLayerById(DefaultLayerID, "0");
        }

        public Layer GetOrCreateMarkerLayer()
        {
            return GetOrCreateLayerById(DefaultLayerMarkerID, "1");
        }

        /// <summary>
        /// Returns the first child with this ID, or creates one named layerName, falling back to
        /// the ID itself when no name is given. A new "holes" layer (ID compared
        /// case-insensitively) is inserted at index Count-1, just before the current last child,
        /// when a layer with ID "End Cuts" exists. Every other new layer is appended.
        /// </summary>
        public Layer GetOrCreateLayerById(string id, string layerName = null)
        {
            Layer result = GetFirstById(id);
            if (result == null)
            {
                if (layerName == null) layerName = id;
                result = new Layer()
                {
                    Name = layerName,
                    ID = id
                };
                if (id.ToLowerInvariant() == "holes".ToLowerInvariant())
                {
                    var endCutLayer = base.Children.FirstOrDefault(x => x.ID.ToLowerInvariant() == "End Cuts".ToLowerInvariant());
                    if(endCutLayer != null)
                    {
                        base.InsertChild(base.Children.Count() - 1, result);
                    }
                    else
                    {
                        base.AddChild(result);
                    }
                    
                }
                else
                {
                    base.AddChild(result);
                }
            }
            return result;
        }

        /// <summary>
        /// Exact, case-sensitive name match. Returns the first such layer, or null.
        /// </summary>
        public Layer GetLayerByName(string name)
        {
            return base.Children.Where(l => l.Name == name).FirstOrDefault();
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {

            base.LoadFromArchive(folder, context);


        }
    }

    
}

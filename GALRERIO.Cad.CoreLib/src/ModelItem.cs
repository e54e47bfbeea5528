using System;
using System.Collections.Generic;
using System.Linq;
using System.CodeDom;
using System.Drawing;
using BELTETRA.OCDotNet;
using WindMill.Archive;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Model;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Base class of a model items that can be stored to
    /// and read from a <see cref="IFileArchive"/> (<see cref="IArchive"/>). 
    /// </summary>
    /// <remarks>
    /// Model items form a tree structure. 
    /// Every model item has an <see cref="Owner"/> (see <see cref="Owner"/>).
    /// The <see cref="Root"/> item converns the top item of the tree.
    /// 
    /// How to create a model item:
    /// 
    /// 1. Create a new class, that is derivated from ModelItem
    /// 2. Overwrite the two virual function LoadFromArchive() and StoreToArchive()
    /// 3. LoadFromArchive() / StoreToArchive() are called to load / store the item.
    /// 
    /// The life cycle of a model item is:
    /// 
    /// a) A model item can be created by calling the constructor
    /// b) To store a model item to a archive object, 
    ///    a subfolder is created and passed to the function StoreToArchive()
    /// c) StoreToArchive() is responsible to store all needed information into the passed
    ///    folder object.
    /// d) To load a model item to a archive object, 
    ///    a subfolder is created and passed to the function LoadFromArchive()
    /// e) LoadFromArchive() is responsible to load all needed information from the passed
    ///    folder object.
    ///    
    /// Use the function RaiseChanged() to emit change events. Any observer can
    /// attach to this events by implementing the handler Changed.
    /// </remarks>
    public class ModelItem
    {
        /// <summary>
        /// Preview image of this model item (for 3D part model)
        /// </summary>
        public Image PreviewImage
        {
            get
            {
                return _previewImage;
            }
            set
            {
                // Raises a change even when the same image is set again.
                _previewImage = value;
                RaiseChanged(EventType.PreviewImage);
            }
        }

        /// <summary>
        /// Returns a scaled copy of the preview image of this part model
        /// </summary>
        public Image PreviewImageScaled(int width, int height)
        {
            // Returns null without an image; otherwise a new bitmap that the caller must dispose.
            // Width and height must be positive or Bitmap throws, and the aspect ratio is not
            // kept.
            if (PreviewImage == null)
            {
                return null;
            }
            Bitmap bmp = new Bitmap(width, height);
            // Copies the source DPI so the scaled image keeps the same resolution metadata.
            bmp.SetResolution(PreviewImage.HorizontalResolution, PreviewImage.VerticalResolution);

            using (var g = Graphics.FromImage(bmp))
            {
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.DrawImage(PreviewImage, 0, 0, bmp.Width, bmp.Height);
            }
            return bmp;
        }

        /// <summary>
        /// Error message collection
        /// </summary>
        public Dictionary<StatusLevel, String> Status
        {
            get;
            set;
        }



        /// <summary>
        /// Full path of the import file (if this model item was imported)
        /// </summary>
        public string FullPathImportFileName
        {
            get;
            set;
        }

        #region Id
        /// <summary>
        /// Identifier of a model item.
        /// </summary>
        /// <remarks>
        /// Every model in item should have a unique identifier.
        /// Identifier were usually generated when a model item was created.
        /// It will be reused, when a model item was loaded from an archive.
        /// When a model item were cloned, the identifier will be reused too.
        /// </remarks>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        #endregion

        #region Private Member
        /// <summary>
        /// Raised when this class has changed.
        /// </summary>
        public event ModelItemEventHandler Changed;
        /// <summary>
        /// Raised when a child of this class has changed.
        /// </summary>
        public event ModelItemEventHandler ChildChanged;
        /// <summary>
        /// Raised when some objectes becomes selected.
        /// </summary>
        public event ObjectsSelectedEventHandler ObjectsSelected;
        /// <summary>
        /// Identifier of this model item.
        /// </summary>
        protected string _id = Guid.NewGuid().ToString();
        /// <summary>
        /// Visibility of this object.
        /// </summary>
        protected bool _visible = true;
        /// <summary>
        /// Short and full names are given default values.
        /// </summary>
        string _shortName = "m";
        string _name = NoNameText;
        #endregion

        #region Constructor
        public ModelItem(ModelItem owner)
        {
            _owner = owner;
        }

        public ModelItem()
            : this(null)
        {
        }
        #endregion

        #region public Member

        /// <summary>
        /// Transparency of the obeject. Objects with transparency greather than 0 
        /// will be drawn transparently.
        /// </summary>
        public virtual bool IsTransparent
        {
            get
            {
                // Any transparency above zero counts as transparent.
                return Transparency > 0;
            }
            set
            {
                if (value != IsTransparent)
                {
                    // Turning transparency on always sets it to 0.8, replacing any other value.
                    _transparency = value ? 0.8 : 0.0;
                    RaiseChanged(EventType.IsTransparent);
                }
            }
        }

        /// <summary>
        /// Transparency of the obeject. Objects with transparency greather than 0 
        /// will be drawn transparently.
        /// </summary>
        public virtual double Transparency
        {
            get
            {
                return _transparency;
            }
            set
            {
                // Exact double comparison; only a different value raises an event.
                if (_transparency != value)
                {
                    _transparency = value;
                    RaiseChanged(EventType.Transparency);
                }
            }
        }

        /// <summary>
        /// Visibility of this object.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    RaiseChanged(EventType.Visible);
                }
            }
        }

        /// <summary>
        /// Free reserved resources.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Short name for this model item.
        /// </summary>
        public virtual string ShortName
        {
            get
            {
                return _shortName;
            }
            set
            {
                _shortName = value;
            }
        }

        /// <summary>
        /// Name of this model item.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaiseChanged(EventType.Name);
                }
            }
        }

        /// <summary>
        /// Product ID sent by PLM (Product life management) system.
        /// </summary>
        public virtual string ProductID
        {
            get
            {
                // The product id is the sanitized name cut to 50 characters.
                return SanitizedName(50);
            }
        }

        /// <summary>
        /// Production name of this model item.
        /// </summary>
        public string ProductionName
        {
            get;
            set;
        }

        /// <summary>
        /// Get the sanitized name.
        /// </summary>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        protected string SanitizedName(int maxLength)
        {
            return SanitizeName(Name, maxLength);
        }

        /// <summary>
        /// Make a name sanitize.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        protected static string SanitizeName(string name, int maxLength)
        {
            // Null or empty names are returned unchanged.
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            // Transliterates to ASCII first, so the German umlauts allowed by the pattern below
            // normally no longer appear.
            name = Utils.Unidecoder.Unidecoder.Unidecode(name);
            // Any character outside letters, digits, parentheses, minus, plus, underscore and
            // space becomes an underscore, e.g. "A/B*1" becomes "A_B_1".
            name = System.Text.RegularExpressions.Regex.Replace(name, "[^a-zA-Z0-9äöüÄÖÜß\\(\\)\\-\\+_ ]", "_");
            name = name.Trim();
            // Cut after trimming, so the result can end with a space if the cut falls on one.
            name = name.Substring(0, Math.Min(name.Length, maxLength));
            return name;
        }

        /// <summary>
        /// Returns the tree root.
        /// </summary>
        public ModelItem Root
        {
            get
            {
                // Follows owners recursively; a cycle in the owner chain would recurse without
                // end.
                if (Owner == null)
                {
                    return this;
                }
                return Owner.Root;
            }
        }

        /// <summary>
        /// Owner of this model item
        /// </summary>
        public ModelItem Owner
        {
            get
            {
                return _owner;
            }
            // Changing the owner does not raise events or update the old owner.
            set
            {
                _owner = value;
            }
        }

        /// <summary>
        /// True, when this item is between a BeginBulkUpdate() and EndBulkUpdate().
        /// </summary>
        public bool IsInBulkUpdate
        {
            get
            {
                return _updateCount > 0;
            }
        }

        /// <summary>
        /// Begin an update sequence. All events in an update
        /// sequence are temporary saved. They will be fired as
        /// an accumulated event after EndBulkUpdate() is called.
        /// </summary>
        public void BeginBulkUpdate()
        {
            // Nested calls are counted; only the outermost begin raises BeginBulkUpdate and starts
            // the collector.
            _updateCount++;
            if (_updateCount == 1)
            {
                // BeginBulkUpdate is raised before the collector exists, so it is not collected.
                RaiseChanged(EventType.BeginBulkUpdate);
                _eventCollector = new ModelItemEventCollector();
            }
        }

        /// <summary>
        /// End an update sequence.
        /// </summary>
        public void EndBulkUpdate()
        {
            // Calls must be balanced. An extra EndBulkUpdate makes the count negative, and no
            // later event is ever raised for it.
            _updateCount--;
            if (_updateCount == 0)
            {
                // The collector is detached before raising, so EndBulkUpdate carries the collected
                // events and is not added to them.
                var ec = _eventCollector;
                _eventCollector = null;
                RaiseChanged(EventType.EndBulkUpdate, ec);
            }
        }

        /// <summary>
        /// Raises a change event.
        /// </summary>
        /// <param name="aspectName"></param>
        public void RaiseChanged(string aspectName)
        {
            RaiseChanged(aspectName, null);
        }

        /// <summary>
        /// Raises a change event with event data used by ModelItemEventCollector.
        /// </summary>
        /// <param name="aspectName"></param>
        /// <param name="eventData"></param>
        internal virtual void RaiseChanged(string aspectName, object eventData)
        {
            // SuspendEvents also stops collecting and propagating to owners.
            if (SuspendEvents)
            {
                return;
            }
            ModelItemEventArgs args = new ModelItemEventArgs(this, aspectName, eventData);
            // Events are still raised right away during a bulk update; the collector only records
            // them in addition.
            if (_eventCollector != null)
            {
                _eventCollector.Add(args);
            }
            if (Changed != null)
            {
                Changed(this, args);
            }
            if (_owner != null)
            {
                // Every change is also passed up the owner chain as a child change.
                _owner.RaiseChildChanged(this, aspectName, eventData);
            }
        }

        /// <summary>
        /// Raises a change event from a child model item.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="aspect"></param>
        /// <param name="eventData"></param>
        internal virtual void RaiseChildChanged(ModelItem value, string aspect, object eventData)
        {
            if (SuspendEvents)
            {
                return;
            }
            ModelItemEventArgs args = new ModelItemEventArgs(value, aspect, eventData);
            if (_eventCollector != null)
            {
                _eventCollector.Add(args);
            }
            if (ChildChanged != null)
            {
                // The sender is the changed child, not this item.
                ChildChanged(value, args);
            }
            if (_owner != null)
            {
                _owner.RaiseChildChanged(value, aspect, eventData);
            }
        }

        /// <summary>
        /// Raises a object selected change event with one selected object.
        /// </summary>
        public void RaiseObjectSelected(object obj)
        {
            RaiseObjectsSelected(new object[] { obj });
        }

        /// <summary>
        /// Raises a object selected change event with an array of selected objects.
        /// </summary>
        public void RaiseObjectsSelected(object[] selected)
        {
            // Selection bubbles to every owner up to the root; SuspendEvents does not apply here.
            if (ObjectsSelected != null)
            {
                ObjectsSelected(this, new ObjectsSelectedEventArgs(selected));
            }
            if (Owner != null)
            {
                Owner.RaiseObjectsSelected(selected);
            }
        }
        /// <summary>
        /// Selection aspect of the model item
        /// </summary>
        public virtual bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    RaiseChanged(EventType.SelectedChanged);
                }
            }
        }
        


        #endregion

        #region Events
        /// <summary>
        /// Text that stands for a non exists name.
        /// </summary>
        public static string NoNameText = "noname";

        #endregion

        #region private Member
        bool _selected;
        protected double _transparency;
        ModelItem _owner;
        int _updateCount;
        ModelItemEventCollector _eventCollector;
        Image _previewImage;
        /// <summary>
        /// Prevents changed events, when true.
        /// </summary>
        public bool SuspendEvents;
        #endregion

        public static class EventType
        {
            public const string PreviewImage = "PreviewImage";
            public const string BeginBulkUpdate = "BeginBulkUpdate";
            public const string EndBulkUpdate = "EndBulkUpdate";
            public const string IsTransparent = "IsTransparent";
            public const string Transparency = "Transparency";
            public const string Visible = "Visible";
            public const string Name = "Name";
            public const string SelectedChanged = "SelectedChanged";
        }

        public enum StatusLevel
        {
            Notice,
            Warning,
            Error
        }
    }


}

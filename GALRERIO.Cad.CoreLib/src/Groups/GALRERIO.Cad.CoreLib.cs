/*
 * Groups model items into named sets inside a project, saves and loads those sets, and defines
 * exception and DSTV data types. ItemGroupItem is a model item that records the Id of the group
 * holding it. ItemGroup owns an ordered list of such items, keeps each item's GroupId in step as
 * items are added, and raises change events naming what changed. ItemGroups is the project-level
 * collection: it moves items between groups, finds or creates a default group with a fixed Id on
 * demand, and tracks an active group. Saving and loading run through ItemGroups.StoreToArchive and
 * LoadFromArchive, which call each group's StoreToDataDictionary and LoadFromDataDictionary;
 * loading resolves stored item Ids through the project, so those Ids must be resolvable when
 * groups load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.Groups
{
    /// <summary>
    /// Model item that can belong to an ItemGroup; only the owning group's Id is stored here, while
    /// membership itself lives in the group's item list.
    /// </summary>
    public class ItemGroupItem : GALRERIO.Cad.CoreLib.ModelItem
    {
        protected const string CATEGORY_VISUAL_ASPECTS = "3) Visibility aspects";
        protected const string CATEGORY_INFO = "2) Info";

        /// <summary>
        /// Every item starts with the default group's Id until a group's AddItem, AddItems or
        /// LoadFromDataDictionary overwrites it.
        /// </summary>
        private string _groupId = ItemGroups.DEFAULT_GROUP_ID;

        public ItemGroupItem() { }

        public ItemGroupItem(GALRERIO.Cad.CoreLib.ModelItem owner) : base(owner) { }

        /// <summary>
        /// Changing this directly does not move the item between group lists, because
        /// ItemGroups.GetGroup finds membership by searching those lists, not by this Id.
        /// </summary>
        public string GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }

        [GALRERIO.Cad.Utils.GALRERIOCadBrouwsableAttribute()]
        [GALRERIO.Cad.Utils.GALRERIOCadCadVisualAspectAttribute()]
        [GALRERIO.Cad.Utils.GALRERIOCadCategoryAttribute("2) Info")]
        [GALRERIO.Cad.Utils.GALRERIOCadDisplayNameAttribute("Name")]
        public string ItemName
        {
            get { return Name; }
        }

        public override bool IsTransparent
        {
            get { return base.IsTransparent; }
            set { base.IsTransparent = value; }
        }

        public override double Transparency
        {
            get { return base.Transparency; }
            set { base.Transparency = value; }
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }
    }

    /// <summary>
    /// A named set of items with a quantity of sets, import source data and aggregate counts; its
    /// owner is the ItemGroups collection passed to the constructor.
    /// </summary>
    public class ItemGroup : GALRERIO.Cad.CoreLib.ModelItem
    {
        /// <summary>
        /// Event names passed to RaiseChanged so listeners can tell which kind of change happened.
        /// </summary>
        public static class EventType
        {
            public const string Quantity = "Quantity";
            public const string AddItems = "AddItemsToItemGroup";
            public const string AddItem = "AddItemToItemGroup";
            public const string RemoveItem = "RemoveItemFromGroup";
            public const string RemoveItems = "RemoveItemsFromGroup";
        }

        public static class ItemGroupConfig
        {
            public const int MaxNameLength = 45;
        }

        /// <summary>
        /// Number of sets; starts at 1, and LoadFromDataDictionary resets it to 1 before reading
        /// any stored value.
        /// </summary>
        private int _quantity = 1;
        /// <summary>
        /// Order is kept: it decides the ItemN keys written on save and which item SingleItem
        /// returns.
        /// </summary>
        private List<ItemGroupItem> _items = new List<ItemGroupItem>();

        public ItemGroup(ItemGroups groups) : this(groups, null) { }

        /// <summary>
        /// A fresh GUID becomes the Id; loading from an archive or creating the default group
        /// replaces it afterwards.
        /// </summary>
        public ItemGroup(ItemGroups groups, string name) : base(groups)
        {
            RawImportData = null;
            Name = name;
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Lazily yields members whose runtime type is T or derives from it; changing the group's
        /// list while this is being enumerated makes the List enumerator throw.
        /// </summary>
        public IEnumerable<T> ItemsOfType<T>() where T : GALRERIO.Cad.CoreLib.ModelItem
        {
            foreach (ItemGroupItem item in _items)
            {
                if (item is T)
                {
                    yield return item as T;
                }
            }
        }

        /// <summary>
        /// Copies the filtered items into a new list, so callers can change the group while using
        /// the result.
        /// </summary>
        public List<T> GetItemsOfType<T>() where T : GALRERIO.Cad.CoreLib.ModelItem
        {
            return new List<T>(ItemsOfType<T>());
        }

        /// <summary>
        /// Bytes of the import file, filled by SetImportData and written to and read from the
        /// archive under the RawDataImport key.
        /// </summary>
        public byte[] RawImportData { get; set; }
        /// <summary>
        /// Upper-case file extension without the dot, for example "STEP" for a file ending in
        /// ".step".
        /// </summary>
        public string RawImportDataType { get; set; }

        [GALRERIO.Cad.Utils.GALRERIOCadBrouwsableAttribute()]
        [GALRERIO.Cad.Utils.GALRERIOCadCadVisualAspectAttribute()]
        [GALRERIO.Cad.Utils.GALRERIOCadCategoryAttribute("Group aspects")]
        [GALRERIO.Cad.Utils.GALRERIOCadDisplayNameAttribute("Number of sets")]
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                // Equal values are ignored, so no Quantity event fires when nothing changes.
                if (_quantity != value)
                {
                    _quantity = value;
                    RaiseChanged(EventType.Quantity);
                }
            }
        }

        [GALRERIO.Cad.Utils.GALRERIOCadBrouwsableAttribute()]
        [GALRERIO.Cad.Utils.GALRERIOCadCadVisualAspectAttribute()]
        [GALRERIO.Cad.Utils.GALRERIOCadCategoryAttribute("Info")]
        [GALRERIO.Cad.Utils.GALRERIOCadDisplayNameAttribute("Number of plates")]
        public int NrOfPlates
        {
            // Sums NrOfItems over Plate members, so one Plate entry can count for several plates;
            // tubes and geometries below are summed the same way.
            get { return GetItemsOfType<GALRERIO.Cad.CoreLib.Plates.Plate>().Sum(p => p.NrOfItems); }
        }

        [GALRERIO.Cad.Utils.GALRERIOCadBrouwsableAttribute()]
        [GALRERIO.Cad.Utils.GALRERIOCadCadVisualAspectAttribute()]
        [GALRERIO.Cad.Utils.GALRERIOCadCategoryAttribute("Info")]
        [GALRERIO.Cad.Utils.GALRERIOCadDisplayNameAttribute("Number of tubes")]
        public int NrOfTubes
        {
            get { return GetItemsOfType<Tube>().Sum(t => t.NrOfItems); }
        }

        [GALRERIO.Cad.Utils.GALRERIOCadBrouwsableAttribute()]
        [GALRERIO.Cad.Utils.GALRERIOCadCadVisualAspectAttribute()]
        [GALRERIO.Cad.Utils.GALRERIOCadCategoryAttribute("Info")]
        [GALRERIO.Cad.Utils.GALRERIOCadDisplayNameAttribute("Number of geometries")]
        public int NrOfGeometries
        {
            get { return GetItemsOfType<GeometryData>().Sum(g => g.NrOfItems); }
        }

        [GALRERIO.Cad.Utils.GALRERIOCadBrouwsableAttribute()]
        [GALRERIO.Cad.Utils.GALRERIOCadCadVisualAspectAttribute()]
        [GALRERIO.Cad.Utils.GALRERIOCadCategoryAttribute("Info")]
        [GALRERIO.Cad.Utils.GALRERIOCadDisplayNameAttribute("File name")]
        public string FileName
        {
            // Returns the group's Name under a "File name" label; groups built by
            // GetOrCreateGroupByShapeItem are named after the import file without its extension.
            get { return base.Name; }
        }

        public override bool IsTransparent
        {
            get { return base.IsTransparent; }
            set { base.IsTransparent = value; }
        }

        public override double Transparency
        {
            get { return base.Transparency; }
            set { base.Transparency = value; }
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        /// <summary>
        /// Null when the owner is not an ItemGroups, a case AddItem and AddItems check before
        /// moving items.
        /// </summary>
        public ItemGroups Groups
        {
            get { return Owner as ItemGroups; }
        }

        /// <summary>
        /// Relies on Groups being set; with no ItemGroups owner this dereferences null.
        /// </summary>
        public Project Project
        {
            get { return Groups.Project; }
        }

        public bool ContainsItem(ItemGroupItem item)
        {
            return _items.Contains(item);
        }

        /// <summary>
        /// The input is copied first so a caller may pass this group's own Items, which would
        /// otherwise be modified while enumerated. The RemoveItems event is raised with the removed
        /// list even when that list is empty.
        /// </summary>
        public void RemoveItems(IEnumerable<ItemGroupItem> range)
        {
            List<ItemGroupItem> removed = new List<ItemGroupItem>();
            foreach (ItemGroupItem item in new List<ItemGroupItem>(range))
            {
                if (ContainsItem(item))
                {
                    _items.Remove(item);
                    removed.Add(item);
                }
            }
            RaiseChanged(EventType.RemoveItems, removed);
        }

        /// <summary>
        /// The input is copied first for the same reason as in RemoveItems. Each new item is first
        /// taken out of whichever group holds it; duplicates in the input are added once because
        /// the second copy is already contained. Example: passing [a, b, a] where a sits in group G
        /// removes a from G, adds a and b, and raises one AddItems event with [a, b]. When Groups
        /// is null, items are added without being removed from any other group.
        /// </summary>
        public void AddItems(IEnumerable<ItemGroupItem> range)
        {
            List<ItemGroupItem> added = new List<ItemGroupItem>();
            foreach (ItemGroupItem item in new List<ItemGroupItem>(range))
            {
                if (!ContainsItem(item))
                {
                    if (Groups != null)
                    {
                        ItemGroup previousGroup = Groups.GetGroup(item);
                        if (previousGroup != null)
                        {
                            previousGroup.RemoveItem(item);
                        }
                    }
                    _items.Add(item);
                    item.GroupId = Id;
                    added.Add(item);
                }
            }
            // Unlike RemoveItems, no event is raised when every item was already a member.
            if (added.Count > 0)
            {
                RaiseChanged(EventType.AddItems, added);
            }
        }

        /// <summary>
        /// Raises RemoveItem only when the item was actually a member.
        /// </summary>
        public void RemoveItem(ItemGroupItem item)
        {
            if (ContainsItem(item))
            {
                _items.Remove(item);
                RaiseChanged(EventType.RemoveItem, item);
            }
        }

        /// <summary>
        /// True only for the group whose Id was overwritten with ItemGroups.DEFAULT_GROUP_ID.
        /// </summary>
        public bool IsDefaultGroup
        {
            get { return Id == ItemGroups.DEFAULT_GROUP_ID; }
        }

        /// <summary>
        /// Does nothing when the item is already a member or when the group has no ItemGroups
        /// owner, whereas AddItems still adds in the latter case. GroupId is set before the list
        /// changes and before the event fires.
        /// </summary>
        public void AddItem(ItemGroupItem item)
        {
            if (!ContainsItem(item) && Groups != null)
            {
                ItemGroup previousGroup = Groups.GetGroup(item);
                if (previousGroup != null)
                {
                    previousGroup.RemoveItem(item);
                }
                item.GroupId = Id;
                _items.Add(item);
                RaiseChanged(EventType.AddItem, item);
            }
        }

        /// <summary>
        /// Reads back what StoreToDataDictionary wrote. Keys tested with Contains are optional and
        /// leave current values untouched when missing, while Name, ItemCount, Id and each ItemN
        /// are read unconditionally. Items are resolved by Id through the project and appended
        /// without being removed from other groups and without add events.
        /// </summary>
        internal void LoadFromDataDictionary(WindMill.Archive.DataDictionary dd)
        {
            Name = dd.GetString("Name");
            if (dd.Contains("ProductionName"))
            {
                ProductionName = dd.GetString("ProductionName");
            }
            // Id is read before the loop because each loaded item's GroupId is set from it.
            int itemCount = dd.GetInt32("ItemCount");
            Id = dd.GetString("Id");
            for (int i = 0; i < itemCount; i++)
            {
                string itemId = dd.GetString("Item" + i.ToString());
                ItemGroupItem item = Groups.Project.GetItemById(itemId);
                item.GroupId = Id;
                _items.Add(item);
            }
            // Both assignments go through the Quantity setter, so a stored value different from 1
            // raises a Quantity event during loading.
            Quantity = 1;
            if (dd.Contains("Quantity"))
            {
                Quantity = dd.GetInt32("Quantity");
            }
            if (dd.Contains("FullPathImportFileName"))
            {
                FullPathImportFileName = dd.GetString("FullPathImportFileName");
            }
            if (dd.Contains("RawDataImportType"))
            {
                RawImportDataType = dd.GetString("RawDataImportType");
            }
            if (dd.Contains("RawDataImport"))
            {
                RawImportData = dd.GetValue<byte[]>("RawDataImport");
            }
        }

        /// <summary>
        /// Writes a flat key-value record: fixed keys for the group's fields plus one ItemN key per
        /// member holding that item's Id, numbered from 0. Example: a group with two items writes
        /// ItemCount 2, Item0 and Item1, which LoadFromDataDictionary reads back in the same order.
        /// </summary>
        internal WindMill.Archive.DataDictionary StoreToDataDictionary()
        {
            WindMill.Archive.DataDictionary dd = new WindMill.Archive.DataDictionary();
            dd.AddValue("Name", Name);
            dd.AddValue("ProductionName", ProductionName);
            dd.AddValue("ItemCount", _items.Count);
            dd.AddValue("Id", Id);
            dd.AddValue("Quantity", Quantity);
            dd.AddValue("FullPathImportFileName", FullPathImportFileName);
            dd.AddValue("RawDataImportType", RawImportDataType);
            dd.AddValue("RawDataImport", (object)RawImportData);
            int index = 0;
            foreach (ItemGroupItem item in _items)
            {
                dd.AddValue("Item" + index.ToString(), item.Id);
                index++;
            }
            return dd;
        }

        /// <summary>
        /// Exposes the live list; callers that add or remove members while enumerating it must copy
        /// it first, as RemoveItems and AddItems do.
        /// </summary>
        public IEnumerable<ItemGroupItem> Items
        {
            get { return _items; }
        }

        public void SetAllItemsVisisble(bool visible)
        {
            foreach (ItemGroupItem item in Items)
            {
                item.Visible = visible;
            }
        }

        /// <summary>
        /// Builds the whole list up front by delegating to each ShapeItem's own GetAllShapes;
        /// members that are not ShapeItems add nothing.
        /// </summary>
        public IEnumerable<BELTETRA.OCDotNet.OCTopoDS_Shape> GetAllShapes()
        {
            List<BELTETRA.OCDotNet.OCTopoDS_Shape> shapes = new List<BELTETRA.OCDotNet.OCTopoDS_Shape>();
            foreach (ItemGroupItem item in Items)
            {
                if (item is GALRERIO.Cad.CoreLib.ShapeItem)
                {
                    shapes.AddRange((item as GALRERIO.Cad.CoreLib.ShapeItem).GetAllShapes());
                }
            }
            return shapes;
        }

        /// <summary>
        /// Lazy alternative that yields, for each ShapeItem, its Shape followed by its
        /// PartnerShapes, producing them only as the caller enumerates.
        /// </summary>
        public IEnumerable<BELTETRA.OCDotNet.OCTopoDS_Shape> GetShapes()
        {
            foreach (ItemGroupItem item in Items)
            {
                if (item is GALRERIO.Cad.CoreLib.ShapeItem)
                {
                    GALRERIO.Cad.CoreLib.ShapeItem shapeItem = item as GALRERIO.Cad.CoreLib.ShapeItem;
                    yield return shapeItem.Shape;
                    foreach (BELTETRA.OCDotNet.OCTopoDS_Shape partnerShape in shapeItem.PartnerShapes)
                    {
                        yield return partnerShape;
                    }
                }
            }
        }

        /// <summary>
        /// Number of list entries, whereas Count weighs each ShapeItem by its NrOfItems.
        /// </summary>
        public int ItemCount
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// A ShapeItem counts as its NrOfItems and any other member as 1. Example: a ShapeItem with
        /// NrOfItems 3 plus one other item gives Count 4 but ItemCount 2.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;
                foreach (ItemGroupItem item in _items)
                {
                    if (item is GALRERIO.Cad.CoreLib.ShapeItem)
                    {
                        GALRERIO.Cad.CoreLib.ShapeItem shapeItem = item as GALRERIO.Cad.CoreLib.ShapeItem;
                        count += shapeItem.NrOfItems;
                    }
                    else
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// HasItems, IsEmpty and IsSingleItem all use the weighted Count, so a group whose only
        /// members are ShapeItems with NrOfItems 0 counts as empty.
        /// </summary>
        public bool HasItems
        {
            get { return Count > 0; }
        }

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        public bool IsSingleItem
        {
            get { return Count == 1; }
        }

        public void HideAllItems()
        {
            HideItems(_items);
        }

        public void ShowAllItems()
        {
            ShowItems(_items);
        }

        /// <summary>
        /// Sets Visible on each given item, whether or not it belongs to this group.
        /// </summary>
        public void HideItems(IEnumerable<ItemGroupItem> items)
        {
            foreach (ItemGroupItem item in items)
            {
                item.Visible = false;
            }
        }

        public void ShowItems(List<ItemGroupItem> items)
        {
            foreach (ItemGroupItem item in items)
            {
                item.Visible = true;
            }
        }

        /// <summary>
        /// Returns true for an empty group, as does AllItemsHidden, so both can be true at once.
        /// </summary>
        public bool AllItemsVisible()
        {
            foreach (ItemGroupItem item in Items)
            {
                if (!item.Visible)
                {
                    return false;
                }
            }
            return true;
        }

        public bool AllItemsHidden()
        {
            foreach (ItemGroupItem item in Items)
            {
                if (item.Visible)
                {
                    return false;
                }
            }
            return true;
        }

        public void SelectAll()
        {
            foreach (ItemGroupItem item in Items)
            {
                item.Selected = true;
            }
        }

        public void UnselectAll()
        {
            foreach (ItemGroupItem item in Items)
            {
                item.Selected = false;
            }
        }

        /// <summary>
        /// Only Tube, Plate and GeometryData members are inspected, each through its own type; the
        /// first one reporting HasError ends the scan with true.
        /// </summary>
        public bool HasError()
        {
            foreach (ItemGroupItem item in Items)
            {
                if (item is Tube)
                {
                    if ((item as Tube).HasError)
                    {
                        return true;
                    }
                    continue;
                }
                if (item is GALRERIO.Cad.CoreLib.Plates.Plate)
                {
                    if ((item as GALRERIO.Cad.CoreLib.Plates.Plate).HasError)
                    {
                        return true;
                    }
                    continue;
                }
                if (item is GeometryData && (item as GeometryData).HasError)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as HasError, testing HasWarning instead.
        /// </summary>
        public bool HasWarning()
        {
            foreach (ItemGroupItem item in Items)
            {
                if (item is Tube)
                {
                    if ((item as Tube).HasWarning)
                    {
                        return true;
                    }
                    continue;
                }
                if (item is GALRERIO.Cad.CoreLib.Plates.Plate)
                {
                    if ((item as GALRERIO.Cad.CoreLib.Plates.Plate).HasWarning)
                    {
                        return true;
                    }
                    continue;
                }
                if (item is GeometryData && (item as GeometryData).HasWarning)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Because IsSingleItem tests the weighted Count, this returns the first list entry for a
        /// lone plain item or for one ShapeItem with NrOfItems 1; otherwise it returns null.
        /// </summary>
        public GALRERIO.Cad.CoreLib.ModelItem SingleItem()
        {
            if (IsSingleItem)
            {
                return _items[0];
            }
            return null;
        }

        /// <summary>
        /// The path is stored before the try, so it is kept even when reading fails. Any exception
        /// while checking or reading the file is swallowed, and a missing file leaves RawImportData
        /// and RawImportDataType unchanged.
        /// </summary>
        public void SetImportData(string fullPathImportFileName)
        {
            FullPathImportFileName = fullPathImportFileName;
            try
            {
                if (!string.IsNullOrEmpty(fullPathImportFileName) & File.Exists(fullPathImportFileName))
                {
                    RawImportData = File.ReadAllBytes(fullPathImportFileName);
                    RawImportDataType = Path.GetExtension(fullPathImportFileName).Substring(1).ToUpper();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only a Quantity entry that parses as a positive integer is applied; values such as "0",
        /// "-2" or "abc" leave Quantity unchanged.
        /// </summary>
        public void SetImportArguments(Dictionary<string, string> importArguments)
        {
            if (importArguments.ContainsKey("Quantity"))
            {
                int quantity = 0;
                if (int.TryParse(importArguments["Quantity"], out quantity) && quantity > 0)
                {
                    Quantity = quantity;
                }
            }
        }

        /// <summary>
        /// Renames both the group and possibly the item
        /// </summary>
        /// <param name="name"></param>
        public void Rename(string name)
        {
            Name = name;
            // The item is renamed only when SingleItem returns one, which means the weighted Count
            // is exactly 1.
            GALRERIO.Cad.CoreLib.ModelItem singleItem = SingleItem();
            if (singleItem != null)
            {
                singleItem.Name = name;
            }
        }
    }

    /// <summary>
    /// Project-level collection of groups with an on-demand default group and an active group.
    /// </summary>
    public class ItemGroups : GALRERIO.Cad.CoreLib.TypedModelItemCollection<ItemGroup>
    {
        public static class EventType
        {
            public static string ActiveGroup = "ActiveGroup";
        }

        /// <summary>
        /// Fixed Id marking the default group; it replaces the GUID given at construction and is
        /// also the starting GroupId of every ItemGroupItem.
        /// </summary>
        internal static string DEFAULT_GROUP_ID = "1AFDACAD-C64E-47ed-AE76-651332C764A0";

        /// <summary>
        /// Both fields are caches where null means the group is resolved again on next access;
        /// RemoveEmptyGroups and LoadFromArchive rely on this when they reset them.
        /// </summary>
        private ItemGroup _activeGroup;
        private ItemGroup _defaultGroup;

        public ItemGroups(Project project) : base(project) { }

        /// <summary>
        /// The first call searches the collection for a group with the default Id and, failing
        /// that, creates and adds one; the result stays cached until a reset.
        /// </summary>
        public ItemGroup GetDefaultGroup()
        {
            if (_defaultGroup == null)
            {
                _defaultGroup = FindDefaultGroup();
                if (_defaultGroup == null)
                {
                    _defaultGroup = CreateDefaultGroup();
                }
            }
            return _defaultGroup;
        }

        /// <summary>
        /// AddGroup gives the new group a random Id, so the fixed Id is assigned afterwards, when
        /// the group is already in the collection.
        /// </summary>
        private ItemGroup CreateDefaultGroup()
        {
            ItemGroup group = AddGroup(GALRERIO.Cad.Translator.TR.Translate("Default group"));
            group.Id = DEFAULT_GROUP_ID;
            return group;
        }

        private ItemGroup FindDefaultGroup()
        {
            ItemGroup defaultGroup = null;
            foreach (ItemGroup group in this)
            {
                if (group.IsDefaultGroup)
                {
                    defaultGroup = group;
                    break;
                }
            }
            return defaultGroup;
        }

        public static bool IsDefaultGroup(string id)
        {
            return id == DEFAULT_GROUP_ID;
        }

        /// <summary>
        /// Returns the last group by position, or null when there are none.
        /// </summary>
        public ItemGroup LastGroup()
        {
            if (_items.Count > 0)
            {
                return _items[_items.Count - 1] as ItemGroup;
            }
            return null;
        }

        /// <summary>
        /// Iterates over a ToArray snapshot because groups are removed during the loop, and
        /// emptiness uses the weighted Count. A removed active group clears _activeGroup so the
        /// getter falls back to the default, and the default cache is cleared unconditionally since
        /// the default group may have been removed.
        /// </summary>
        public void RemoveEmptyGroups()
        {
            foreach (ItemGroup group in ToArray())
            {
                if (group.Count == 0)
                {
                    if (ReferenceEquals(group, _activeGroup))
                    {
                        _activeGroup = null;
                    }
                    RemoveGroup(group);
                }
            }
            _defaultGroup = null;
        }

        public bool ContainsGroup(ItemGroup group)
        {
            return Contains(group);
        }

        public void RemoveGroup(ItemGroup group)
        {
            Remove(group);
        }

        /// <summary>
        /// Exact string comparison in collection order; the first match wins, and a null argument
        /// matches a group whose path is also null.
        /// </summary>
        public ItemGroup FindGroupByFullPathImportFileName(string fullPathImportFileName)
        {
            foreach (ItemGroup group in this)
            {
                if (group.FullPathImportFileName == fullPathImportFileName)
                {
                    return group;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns -1 when the group is not in the collection.
        /// </summary>
        public int GetItemGroupIndex(ItemGroup g)
        {
            if (Contains(g))
            {
                return IndexOf(g);
            }
            return -1;
        }

        /// <summary>
        /// One group per import path: an existing group with the same full path is reused;
        /// otherwise a new group named after the file, for example "beam" for "parts/beam.step",
        /// takes the item's import arguments and a copy of the file's bytes. The item itself is not
        /// added to the group here.
        /// </summary>
        public ItemGroup GetOrCreateGroupByShapeItem(GALRERIO.Cad.CoreLib.ShapeItem shapeItem)
        {
            string groupName = Path.GetFileNameWithoutExtension(shapeItem.ImportFileName);
            ItemGroup group = FindGroupByFullPathImportFileName(shapeItem.FullPathImportFileName);
            if (group == null)
            {
                group = AddGroup(groupName);
                group.FullPathImportFileName = shapeItem.FullPathImportFileName;
                group.SetImportArguments(shapeItem.ImportArguments);
                group.SetImportData(shapeItem.FullPathImportFileName);
            }
            return group;
        }

        /// <summary>
        /// All groups' selection changes happen between a single BeginBulkUpdate and EndBulkUpdate
        /// pair; UnselectAll below follows the same pattern.
        /// </summary>
        public override void SelectAll()
        {
            BeginBulkUpdate();
            foreach (ItemGroup group in this)
            {
                group.SelectAll();
            }
            EndBulkUpdate();
        }

        public override void UnselectAll()
        {
            BeginBulkUpdate();
            foreach (ItemGroup group in this)
            {
                group.UnselectAll();
            }
            EndBulkUpdate();
        }

        /// <summary>
        /// A null or empty Id returns null without scanning.
        /// </summary>
        public ItemGroup GetGroupById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            foreach (ItemGroup group in this)
            {
                if (group.Id == id)
                {
                    return group;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a line number to a group position by integer division: lineNo 25000 gives 25000 /
        /// 10000 - 1 = 1, the second group. The index is checked with IsValidIndex before use, and
        /// null is returned when that check fails.
        /// </summary>
        public ItemGroup GetGroupByLineNo(int lineNo)
        {
            int index = lineNo / 10000 - 1;
            if (!IsValidIndex(index))
            {
                return null;
            }
            return this[index];
        }

        /// <summary>
        /// A null or empty name returns null, so groups without a production name are never
        /// matched.
        /// </summary>
        public ItemGroup GetGroupByProductionName(string productionName)
        {
            if (string.IsNullOrEmpty(productionName))
            {
                return null;
            }
            foreach (ItemGroup group in this)
            {
                if (group.ProductionName == productionName)
                {
                    return group;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds an existing group instance without changing its Id or owner.
        /// </summary>
        public ItemGroup AddGroup(ItemGroup group)
        {
            Add(group);
            return group;
        }

        public ItemGroup AddGroup(string name)
        {
            ItemGroup group = new ItemGroup(this, name);
            Add(group);
            return group;
        }

        /// <summary>
        /// The currently active group.
        /// </summary>
        public ItemGroup ActiveGroup
        {
            // Falls back to the default group, which may create it and add it to the collection.
            get
            {
                if (_activeGroup == null)
                {
                    _activeGroup = GetDefaultGroup();
                }
                return _activeGroup;
            }
            // Null and the current group are ignored, so the setter never makes the field null and
            // the event fires only on a real change.
            set
            {
                if (!ReferenceEquals(_activeGroup, value) && value != null)
                {
                    _activeGroup = value;
                    RaiseChanged(EventType.ActiveGroup);
                }
            }
        }

        public Project Project
        {
            get { return Owner as Project; }
        }

        /// <summary>
        /// Linear search over every group's list that returns the first group containing the item,
        /// or null, regardless of the item's GroupId.
        /// </summary>
        public ItemGroup GetGroup(ItemGroupItem item)
        {
            foreach (ItemGroup group in this)
            {
                if (group.ContainsItem(item))
                {
                    return group;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes one data dictionary per non-empty group into a "Groups" subfolder, keyed by the
        /// group's Id, then the active group's Id in a separate ActiveGroup entry. Reading
        /// ActiveGroup here can create the default group when none is active.
        /// </summary>
        internal void StoreToArchive(WindMill.Archive.IFolder folder)
        {
            WindMill.Archive.IFolder groupsFolder = folder.SubFolderCreate("Groups");
            foreach (ItemGroup group in this)
            {
                // Groups that are empty by weighted Count are not written, so they are gone after
                // the next load.
                if (!group.IsEmpty)
                {
                    groupsFolder.StoreDataDictionary(group.Id, group.StoreToDataDictionary());
                }
            }
            if (ActiveGroup != null)
            {
                WindMill.Archive.DataDictionary dd = new WindMill.Archive.DataDictionary();
                dd.AddValue("ActiveGroup.Id", ActiveGroup.Id);
                folder.StoreDataDictionary("ActiveGroup", dd);
            }
        }

        /// <summary>
        /// Rebuilds the collection from the "Groups" subfolder: each entry becomes a group whose
        /// Id, items and settings come from its dictionary, added in the order the folder lists its
        /// files.
        /// </summary>
        internal void LoadFromArchive(WindMill.Archive.IFolder folder)
        {
            Clear();
            WindMill.Archive.IFolder groupsFolder = folder.SubFolder("Groups");
            foreach (WindMill.Archive.IArchiveEntry entry in groupsFolder.ItemInfo.Files(false))
            {
                ItemGroup group = new ItemGroup(this);
                WindMill.Archive.DataDictionary dd = groupsFolder.LoadDataDictionary(entry.Name);
                group.LoadFromDataDictionary(dd);
                Add(group);
            }
            // Both caches are reset after loading so the default group is found again by Id. If
            // the stored active Id matches no loaded group, _activeGroup stays null and the getter
            // falls back to the default.
            _defaultGroup = null;
            _activeGroup = null;
            if (folder.FileExist("ActiveGroup"))
            {
                WindMill.Archive.DataDictionary activeGroupData = folder.LoadDataDictionary("ActiveGroup");
                if (activeGroupData.Contains("ActiveGroup.Id"))
                {
                    _activeGroup = GetGroupById(activeGroupData.GetString("ActiveGroup.Id"));
                }
            }
        }

        /// <summary>
        /// Each entry is cast to ItemGroup and hides its own items.
        /// </summary>
        public void HideAllItems()
        {
            foreach (GALRERIO.Cad.CoreLib.ModelItem item in _items)
            {
                ((ItemGroup)item).HideAllItems();
            }
        }
    }
}

namespace GALRERIO.Cad.CoreLib.Exceptions
{
    /// <summary>
    /// Carries the wire that failed a check, plus a WarningOnly flag that defaults to false.
    /// </summary>
    public class WireException : Exception
    {
        public BELTETRA.OCDotNet.OCTopoDS_Wire Wire { get; set; }
        public bool WarningOnly { get; set; }
        public WireException(BELTETRA.OCDotNet.OCTopoDS_Wire wire, string message, bool warningOnly = false) : base(message)
        {
            Wire = wire;
            WarningOnly = warningOnly;
        }
    }

    /// <summary>
    /// Adds no members; catching by type separates self-intersecting wires from the open wires
    /// below.
    /// </summary>
    public class WireSelfIntersectionException : WireException
    {
        public WireSelfIntersectionException(BELTETRA.OCDotNet.OCTopoDS_Wire wire, string message, bool warningOnly = false) : base(wire, message, warningOnly) { }
    }

    public class OpenWireException : WireException
    {
        public OpenWireException(BELTETRA.OCDotNet.OCTopoDS_Wire wire, string message, bool warningOnly = false) : base(wire, message, warningOnly) { }
    }

    /// <summary>
    /// Derives from Exception rather than WireException, so a catch for WireException does not
    /// catch it; it holds both wires and the intersection point.
    /// </summary>
    public class WiresIntersectException : Exception
    {
        public BELTETRA.OCDotNet.OCTopoDS_Wire Wire1 { get; set; }
        public BELTETRA.OCDotNet.OCTopoDS_Wire Wire2 { get; set; }
        public BELTETRA.OCDotNet.OCgp_Pnt IntersectionPoint { get; set; }
        public WiresIntersectException(BELTETRA.OCDotNet.OCTopoDS_Wire wire1, BELTETRA.OCDotNet.OCTopoDS_Wire wire2, 
            BELTETRA.OCDotNet.OCgp_Pnt intersectionPoint, string message) : base(message)
        {
            Wire1 = wire1;
            Wire2 = wire2;
            IntersectionPoint = intersectionPoint;
        }
    }

}

namespace GALRERIO.Cad.CoreLib.DSTV
{
    /// <summary>
    /// Mutable parser cursor holding the current line and the block being filled.
    /// </summary>
    public class DSTVParserState
    {
        public int CurrentLine { get; set; }
        public DSTVBlock CurrentBlock { get; set; }
        public DSTVParserState() : base() { }
    }

    /// <summary>
    /// One reference plane of a profile; DSTVFile creates four of these with only PlaneType and
    /// Name set, and the other properties keep their defaults until assigned.
    /// </summary>
    public class DSTVPlane
    {
        public DSTVPlaneType PlaneType { get; set; }
        public string Name { get; set; }

        public BELTETRA.OCDotNet.OCgp_Pnt Origin { get; set; }
        public BELTETRA.OCDotNet.OCgp_Pnt X100Pnt { get; set; }
        public BELTETRA.OCDotNet.OCgp_Pnt Y100Pnt { get; set; }
        public BELTETRA.OCDotNet.OCgp_Ax3 ReferenceFrame { get; set; }
        public double TopEdgeYValue2d { get; set; }
        public double BottomEdgeYValue2d { get; set; }

        public BELTETRA.OCDotNet.OCgp_Dir CutDirection { get; set; }
        public double CutDistance { get; set; }

        public DSTVPlane() : base() { }
    }

    /// <summary>
    /// Being a struct, a default pair has IsValid false and zero angle and offset.
    /// </summary>
    public struct DSTVContourWeldPrepPair
    {
        public bool IsValid { get; set; }
        public double Angle { get; set; }
        public double VerticalOffset { get; set; }
    }

    public class DSTVContourPoint
    {
        public DSTVContourPointType PointType { get; set; }
        public DSTVPointDimensionReferenceType DimensionReferenceType { get; set; }
        public BELTETRA.OCDotNet.OCgp_Pnt2d Point { get; set; }
        public double Radius { get; set; }
        /// <summary>
        /// Left null by the constructor until assigned.
        /// </summary>
        public DSTVContourWeldPrepPair[] WeldPreparations { get; set; }
        public DSTVContourPoint() : base() { }
    }
    public class DSTVTextPoint
    {
        public DSTVPointDimensionReferenceType DimensionReferenceType { get; set; }
        public BELTETRA.OCDotNet.OCgp_Pnt2d Point { get; set; }
        public double Angle { get; set; }
        public double Height { get; set; }
        public DSTVTextModifierType ModifierType { get; set; }
        public string Text { get; set; }
        
        public DSTVPlane ReferencePlane { get; set; }
        public DSTVTextPoint() : base() { }
    }
    public class DSTVHolePoint
    {
        public DSTVHoleType HoleType { get; set; }
        public DSTVPointDimensionReferenceType DimensionReferenceType { get; set; }
        public BELTETRA.OCDotNet.OCgp_Pnt2d Point { get; set; }
        public double Diameter { get; set; }
        public double Depth { get; set; }
        public double CountersinkAngle { get; set; }

        public bool IsSlotted { get; set; }
        public double SlotWidth { get; set; }
        public double SlotHeight { get; set; }

        public DSTVPlane ReferencePlane { get; set; }

        public DSTVHolePoint() : base() { }
    }

    /// <summary>
    /// Result of parsing one piece of a block: whether it succeeded, the index to resume from and
    /// the parsed value; the default value reports failure at index 0.
    /// </summary>
    public struct DSTVBlockParsingResult<T>
    {
        public bool ParseSuccessful { get; set; }
        public int NextCharIndex { get; set; }


        public T ResultValue { get; set; }
    }

    /// <summary>
    /// Holds a parsed file: its raw lines, the header, blocks in order and the four reference
    /// planes.
    /// </summary>
    public class DSTVFile
    {
        public string FileName { get; set; }
        public string[] RawContents { get; set; }
        public bool EndFound { get; set; }
        public DSTVHeaderBlock HeaderBlock { get; set; }
        public List<DSTVBlock> Blocks { get; } = new List<DSTVBlock>();
        public List<DSTVPlane> Planes { get; }

        /// <summary>
        /// Planes starts with four entries whose PlaneType values are WebFront, Bottom, Top and
        /// Behind, named "V", "U", "O" and "H"; ToUpperInvariant leaves these single upper-case
        /// letters unchanged.
        /// </summary>
        public DSTVFile() : base()
        {
            Planes = new List<DSTVPlane>()
            {
                new DSTVPlane()
                {
                    PlaneType = DSTVPlaneType.WebFront,
                    Name = "V".ToUpperInvariant()
                },
                new DSTVPlane()
                {
                    PlaneType = DSTVPlaneType.Bottom,
                    Name = "U".ToUpperInvariant()
                },
                new DSTVPlane()
                {
                    PlaneType = DSTVPlaneType.Top,
                    Name = "O".ToUpperInvariant()
                },
                new DSTVPlane()
                {
                    PlaneType = DSTVPlaneType.Behind,
                    Name = "H".ToUpperInvariant()
                }
            };
        }

        /// <summary>
        /// Case-sensitive match on Name, so "v" finds nothing; returns null when no plane matches.
        /// </summary>
        public DSTVPlane GetPlaneByName(string name)
        {
            return Planes.FirstOrDefault(p => p.Name == name);
        }
    }
    /// <summary>
    /// Base of all blocks; the block type is set once in the constructor and cannot change.
    /// </summary>
    public class DSTVBlock
    {
        public DSTVBlockType BlockType { get; }
        public DSTVBlock(DSTVBlockType blockType) : base() => BlockType = blockType;
        public bool BlockHasError { get; set; }
    }
    /// <summary>
    /// Unlike the other block kinds, takes its block type from the caller, which chooses the
    /// contour block type it represents.
    /// </summary>
    public class DSTVContourBlock : DSTVBlock
    {
        public List<DSTVContourPoint> ContourPoints { get; } = new List<DSTVContourPoint>();
        public DSTVPlane ReferencePlane { get; set; }
        public DSTVContourBlock(DSTVBlockType blockType) : base(blockType) { }
    }

    public class DSTVTextBlock : DSTVBlock
    {
        public List<DSTVTextPoint> TextPoints { get; } = new List<DSTVTextPoint>();
        public DSTVPlane ReferencePlane { get; set; }

        public DSTVTextBlock() : base(DSTVBlockType.Text) { }
    }
    public class DSTVHoleBlock : DSTVBlock
    {
        public List<DSTVHolePoint> HolePoints { get; } = new List<DSTVHolePoint>();
        public DSTVPlane ReferencePlane { get; set; }
        public DSTVHoleBlock() : base(DSTVBlockType.Hole) { }
    }
    /// <summary>
    /// Header fields of one piece as filled by the parser; its block type is always Header.
    /// </summary>
    public class DSTVHeaderBlock : DSTVBlock
    {
        public string OrderIdentification { get; set; }
        public string DrawingIdentification { get; set; }
        public string PhaseIdentification { get; set; }
        public string PieceIdentification { get; set; }
        public string SteelQuality { get; set; }
        public int Quantity { get; set; }
        public string Profile { get; set; }
        public DSTVProfileType ProfileType { get; set; }
        public double Length { get; set; }
        public double SawLength { get; set; }
        public double ProfileHeight { get; set; }
        public double FlangeWidth { get; set; }
        public double FlangeThickness { get; set; }
        public double WebThickness { get; set; }
        public double Radius { get; set; }
        public double WeightByMeter { get; set; }
        public double PaintingSurfaceByMeter { get; set; }
        public double WebStartCutAngle { get; set; }
        public double WebEndCutAngle { get; set; }
        public double FlangeStartCutAngle { get; set; }
        public double FlangeEndCutAngle { get; set; }

        public string TextInfo1 { get; set; }
        public string TextInfo2 { get; set; }
        public string TextInfo3 { get; set; }
        public string TextInfo4 { get; set; }

        public DSTVHeaderBlock() : base(DSTVBlockType.Header) { }
    }
}

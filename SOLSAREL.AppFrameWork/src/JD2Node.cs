/*
 * Node in an ordered tree, holding an ID, a name, its children, named timestamps and change
 * events. Adding a child makes this node subscribe to the child's Changed event, and each child
 * change, addition or removal climbs the parent chain as DescendentChanged. Name changes are also
 * broadcast from the root to every node, where each other instance with the same ID copies the new
 * name. BeginUpdate and EndUpdate nest and raise their events only at the outermost pair. Nodes
 * store themselves and their children recursively into archive folders, and can be searched by ID,
 * type, predicate and index path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using WindMill.Archive;
using System.Runtime.CompilerServices;
using SOLSAREL.ModelBase;

namespace SOLSAREL.AppFrameWork
{
    public class JD2Node
    {

        /// <summary>
        /// Event type strings placed in ItemEventArgs.EventType; setters that use
        /// SetAndRaiseIfChanged pass their property name instead.
        /// </summary>
        public static class EventTypes
        {
            public const string BeginUpdate = "BeginUpdate";
            public const string EndUpdate = "EndUpdate";
            public const string OrderChanged = "OrderChanged";
            public const string Activate = "Activate";

            public const string DescendentAdded = "DescendentAdded";
            public const string DescendentRemoved = "DescendentRemoved";

            public const string Modified = "Modified";
            public const string Name = "Name";



        }



        public static long Now => DateTime.Now.Ticks;

        public static JD2Node MakeWithName(String name) => new JD2Node() { Name = name };




        List<JD2Node> _children = new List<JD2Node>();
        JD2Node _parent;
        string id;
        protected string name;

        public event Action<JD2Node> ChildAdded;
        public event Action<JD2Node> ChildRemoved;
        public event Action<JD2Node> AfterChildRemoved;
        public event Action<ItemEventArgs> Changed;
        public event Action<ItemEventArgs> ChildChanged;
        public event Action<ItemEventArgs> DescendentChanged;

        /// <summary>
        /// Timestamps by name; a missing name is filled with the current time on its first read in
        /// GetTimeStamp.
        /// </summary>
        Dictionary<string, long> timestamps = new Dictionary<string, long>();
        /// <summary>
        /// Nesting depth of BeginUpdate calls; 0 means no update is open.
        /// </summary>
        int update;




        public IEnumerable<JD2Node> Children
        {
            get
            {
                return _children;
            }
        }


        public JD2Node()
        {
            id = Guid.NewGuid().ToString();
            name = "No name";
        }

        /// <summary>
        /// Copies only the ID and the name, not children, parent or timestamps, so the copy counts
        /// as a partner of the original under IsPartner.
        /// </summary>
        public JD2Node (JD2Node orginal)
        {
            this.id = orginal.id;
            this.name = orginal.name;
        }

        /// <summary>
        /// Only the step from 0 to 1 raises BeginUpdate and only the return to 0 raises EndUpdate:
        /// Begin, Begin, End, End raises one event of each, so calls must be paired.
        /// </summary>
        public void BeginUpdate()
        {
            update++;
            if (update == 1)
                OnBeginUpdate();
        }

        public void EndUpdate()
        {
            update--;
            if (update == 0)
                OnEndEndUpdate();
        }

        protected virtual void OnBeginUpdate()
        {
            RaiseChanged(EventTypes.BeginUpdate);
        }

        protected virtual void OnEndEndUpdate()
        {
            RaiseChanged(EventTypes.EndUpdate);
        }



        /// <summary>
        /// The default walks the whole subtree so overrides in descendants get the map; an override
        /// that skips the base call stops the walk below it.
        /// </summary>
        public virtual void ResolveReferences(JD2ChangedIds ids)
        {
            foreach (var c in Children)
            {
                c.ResolveReferences(ids);
            }
        }

        /// <summary>
        /// Nodes that had the same old ID get the same new ID from the shared map, so partners stay
        /// partners. The ID is set directly, and no event is raised.
        /// </summary>
        public void ChangeId(JD2ChangedIds ids)
        {
            ID = ids.ChangeId(ID);
            foreach (var c in Children)
            {
                c.ChangeId(ids);
            }
        }

        /// <summary>
        /// Raises a Changed event of type Activate whose subject is the given node, wrapped in an
        /// update so listeners see BeginUpdate and EndUpdate around it when no update is already
        /// open.
        /// </summary>
        public void Activate(JD2Node item)
        {
            BeginUpdate();
            OnActivate(item);
            EndUpdate();
        }

        protected virtual void OnActivate(JD2Node item)
        {
            ItemEventArgs e = new ItemEventArgs(item, EventTypes.Activate);
            OnChanged(e);
        }

        public override string ToString()
        {
            return Name;
        }

        public JD2Node Parent => _parent;

        /// <summary>
        /// Returns -1 for a node without a parent.
        /// </summary>
        public int IndexOfMe()
        {
            if (Parent == null)
                return  -1;
            return Parent.IndexOf(this);
        }



        public void SetModified()
        {
            SetTimeStampToNow(TimeStampNames.Modified);
        }




        public string Name
        {
            get
            {
                return name;
            }
            // The change is raised with propagateFromRoot set, so partners elsewhere in the same
            // tree take the new name too.
            set
            {
                if (value != name)
                {
                    name = value;
                    OnNameChanged();
                }
            }
        }

        /// <summary>
        /// Tries baseName with 1, 2, 3 and so on against direct children only: with children Item1
        /// and Item2, baseName "Item" yields Item3. The result always ends in a number.
        /// </summary>
        public string GetUniqueChildName(String baseName)
        {
            int counter = 1;
            string name = baseName + counter.ToString();
            var child = GetChildByName(name);

            while (child != null)
            {
                counter++;
                name = baseName + counter.ToString();
                child = GetChildByName(name);
            }
            return name;
        }

        JD2Node GetChildByName(String name)
        {
            return this.Children.Where(n => n.Name == name).FirstOrDefault();
        }

        protected virtual void OnNameChanged()
        {
            RaiseChanged(EventTypes.Name, true);
        }



        public string ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }


        public bool MatchID(string id)
        {
            return this.id == id;
        }



        public long ModifiedStamp
        {
            get
            {
                return GetTimeStamp(TimeStampNames.Modified);
            }
        }


        /// <summary>
        /// compare returns true when the two values are equal. A changed value is stored and raises
        /// Changed under the calling property's name via CallerMemberName; the result tells whether
        /// it changed.
        /// </summary>
        protected bool SetAndRaiseIfChanged<T>(T newValue, ref T currentValue, Func<T, T, bool> compare = null, [CallerMemberName] string propertyName = "")
        {
            bool changed = true;
            if (compare != null)
                changed = !compare(currentValue, newValue);
            else
                changed = !EqualityComparer<T>.Default.Equals(currentValue, newValue);

            if (changed)
            {
                currentValue = newValue;
                RaiseChanged(propertyName);
                return true;
            }
            return false;
        }





        protected void RaiseChanged(String eventType, bool propagateFromRoot = false )
        {
            RaiseChanged(eventType, null, propagateFromRoot);
        }

        /// <summary>
        /// Builds the event only when Changed has subscribers; with none, nothing is raised and the
        /// root broadcast is skipped as well. A child added with AddChild or InsertChild has its
        /// parent subscribed.
        /// </summary>
        protected void RaiseChanged(String eventType, object eventData, bool propagateFromRoot = false)
        {
            if (Changed != null)
            {
                ItemEventArgs e = new ItemEventArgs(this, eventType, eventData);
                OnChanged(e, propagateFromRoot);
            }
        }

        /// <summary>
        /// Starts at the root, so every node in the tree, not only this node's descendants, gets
        /// OnPropagate.
        /// </summary>
        protected void PropagateFromRoot(ItemEventArgs e)
        {
            GetRoot().PropagateToDescendents(e);
        }



        protected virtual void OnChanged(ItemEventArgs e, bool propagateFromRoot = false)
        {
            if (Changed != null)
                Changed(e);


            if (propagateFromRoot)
                PropagateFromRoot(e);
        }

        public void AddChilds(IEnumerable<JD2Node> childs)
        {
            foreach (var child in childs)
            {
                AddChild(child);
            }
        }

        /// <summary>
        /// Unlike _AddChild, this does not call OnBeforeChildAdd. The child is detached from any
        /// current parent first, then the index is clamped to 0..Count, so -5 inserts first and 99
        /// appends.
        /// </summary>
        public void InsertChild(int index, JD2Node child)
        {
            if (child == null)
                throw new ArgumentNullException("child");
            if (child._parent != null)
                child._parent.RemoveChild(child);
            child.Changed += OnChildChanged;
            child._parent = this;
            if (index < 0)
                index = 0;
            if (index > _children.Count)
                index = _children.Count;
            _children.Insert(index, child);
            OnChildAdded(child);
        }

        public T AddChild<T>(T child) where T : JD2Node
        {
            return _AddChild(child) as T;
        }


        /// <summary>
        /// Order: detach from the old parent, let subclasses see the child in OnBeforeChildAdd,
        /// subscribe to its Changed, set the parent, append, then raise ChildAdded and
        /// DescendentAdded. Throws ArgumentNullException on null.
        /// </summary>
        JD2Node _AddChild(JD2Node child)
        {
            if (child == null)
                throw new ArgumentNullException("child");
            if (child._parent != null)
                child._parent.RemoveChild(child);

            OnBeforeChildAdd(child);

            child.Changed += OnChildChanged;
            child._parent = this;

            _children.Add(child);

            OnChildAdded(child);
            return child;
        }


        protected virtual void OnBeforeChildAdd(JD2Node child)
        {
        }
        public bool HasDecendent(string iD)
        {
            foreach (var ch in Children)
            {
                if (ch.MatchID(iD) || ch.HasDecendent(iD))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the list first because RemoveChild changes it, and wraps all removals in one
        /// update pair.
        /// </summary>
        public void RemoveAllChildren()
        {
            BeginUpdate();
            foreach (var ch in Children.ToList())
                RemoveChild(ch);
            EndUpdate();
        }



        public void RemoveChildren(IEnumerable<JD2Node> children)
        {
            BeginUpdate();
            foreach (var ch in children.ToList())
                RemoveChild(ch);
            EndUpdate();
        }

        /// <summary>
        /// Throws unless the node is a direct child. OnChildRemoved runs while the child is still
        /// listed and parented, and OnAfterChildRemoved runs after it is detached; both raise
        /// DescendentRemoved, so DescendentChanged listeners get it twice per removal.
        /// </summary>
        public void RemoveChild(JD2Node child)
        {
            if (!_children.Contains(child))
                throw new Exception("Does not contains child");
            child.Changed -= OnChildChanged;
            OnChildRemoved(child);
            _children.Remove(child);
            child._parent = null;
            OnAfterChildRemoved(child);
        }

        protected virtual void OnAfterChildRemoved(JD2Node item)
        {

            AfterChildRemoved?.Invoke(item);
            OnDescendentChanged(new ItemEventArgs(subject: item, eventType: EventTypes.DescendentRemoved));
        }

        protected virtual void OnChildRemoved(JD2Node item)
        {
            ChildRemoved?.Invoke(item);
            OnDescendentChanged(new ItemEventArgs(subject: item, eventType: EventTypes.DescendentRemoved));
        }

        protected virtual void OnChildAdded(JD2Node item)
        {
            ChildAdded?.Invoke(item);
            OnDescendentChanged(new ItemEventArgs(subject: item, eventType: EventTypes.DescendentAdded));
        }

        /// <summary>
        /// Handler subscribed to each child's Changed: the child's event becomes this node's
        /// ChildChanged and then climbs as DescendentChanged.
        /// </summary>
        protected virtual void OnChildChanged(ItemEventArgs e)
        {
            ChildChanged?.Invoke(e);
            OnDescendentChanged(e);
        }

        /// <summary>
        /// Raises DescendentChanged here and then on each ancestor up to the root, with the same
        /// event args.
        /// </summary>
        protected virtual void OnDescendentChanged(ItemEventArgs e)
        {

            DescendentChanged?.Invoke(e);
            if (_parent != null)
                _parent.OnDescendentChanged(e);

        }

        bool IsPropegating => propagateCount > 0;

        void BeginPropagating()
        {
            propagateCount++;
            if (propagateCount < 1)
                throw new Exception("Unbalanced BeginPropagating");
        }

        void EndPropagating()
        {
            propagateCount--;
            if (propagateCount < 0)
                throw new Exception("Unbalanced EndPropagating");
        }

        int propagateCount;

        /// <summary>
        /// The counter blocks re-entry. When a partner's OnPropagate sets its Name, that starts a
        /// new broadcast from the root, which returns at once because the root is still
        /// propagating.
        /// </summary>
        protected void PropagateToDescendents(ItemEventArgs e)
        {
            if (IsPropegating)
                return;
            BeginPropagating();

            OnPropagate(e);
            foreach (var child in Children)
            {
                child.PropagateToDescendents(e);
            }
            EndPropagating();
        }

        public JD2Node GetRoot()
        {
            return Parent == null ? this : Parent.GetRoot();
        }



        /// <summary>
        /// Copies the name from a different node with the same ID; the equality check in the Name
        /// setter prevents a further change once the names match.
        /// </summary>
        protected virtual void OnPropagate(ItemEventArgs e)
        {
            if (e.EventType == EventTypes.Name && this.IsPartner( e.Subject))
                Name = e.Subject.Name;
        }

        /// <summary>
        /// Reading a missing timestamp stores the current time, so the first read fixes the value
        /// for later reads.
        /// </summary>
        public long GetTimeStamp(String timestampId)
        {
            if (!timestamps.ContainsKey(timestampId))
                timestamps.Add(timestampId, Now);

            return timestamps[timestampId];
        }

        public void SetTimeStamp(String timestampId, long stamp)
        {
            timestamps[timestampId] = stamp;
        }

        public void SetTimeStampToNow(String timestampId)
        {
            SetTimeStamp(timestampId, Now);
        }

        public void SetTimeStampToMin(String timestampId)
        {
            SetTimeStamp(timestampId, DateTime.MinValue.Ticks);
        }








        public bool ContainsById(string iD)
        {
            return GetFirstById(iD) != null;
        }

        public bool IsChild(JD2Node child)
        {
            return _children.Contains(child);
        }



        public bool Contains(JD2Node child)
        {
            return _children.Contains(child);
        }

        public IEnumerable<TP> ItemsOfType<TP>() where TP : JD2Node
        {
            foreach (var item in Children)
            {
                if (item is TP)
                    yield return item as TP;
            }
        }

        /// <summary>
        /// Searches the whole subtree depth-first, including this node itself, unlike ItemsOfType,
        /// which looks only at direct children.
        /// </summary>
        public List<TP> ItemsOfTypeDeep<TP>() where TP : JD2Node
        {
            bool match(JD2Node node) => node is TP;

            return GetMatch(match).Cast<TP>().ToList();
        }


        public IEnumerable<JD2Node> Ancestors()
        {
            var parent = Parent;
            while (parent != null)
            {
                yield return parent;
                parent = parent.Parent;
            }
        }

        /// <summary>
        /// Nearest ancestor of type T, never this node itself; null if there is none.
        /// </summary>
        public T AncestorOfType<T>() where T : JD2Node

        {
            if (Parent == null)
                return null;
            if (Parent is T)
                return Parent as T;
            return Parent.AncestorOfType<T>();
        }


        /// <summary>
        /// True when the given node lies anywhere below this one; a node is not its own offspring.
        /// </summary>
        public bool IsOffspring(JD2Node offspring)
        {
            return offspring.IsAncestor(this);
        }

        public bool IsAncestor(JD2Node ancestor)
        {
            if (Parent == null)
                return false;
            if (Parent == ancestor)
                return true;
            return Parent.IsAncestor(ancestor);
        }





        public TP FirstOfType<TP>() where TP : JD2Node
        {
            return this.ItemsOfType<TP>().FirstOrDefault();
        }

        public bool ContainsType<TP>() where TP : JD2Node
        {
            return this.ItemsOfType<TP>().FirstOrDefault() != null;
        }

        public JD2Node GetByIndex(int index)
        {
            return _children[index];
        }

        public JD2Node this[int index]
        {
            get
            {
                return _children[index];
            }
        }

        public int IndexOf(JD2Node child)
        {
            return _children.IndexOf(child);
        }


        public void ReverseChildren()
        {
            _children.Reverse();
            RaiseChanged(EventTypes.OrderChanged);
        }


        /// <summary>
        /// index is the position after the child has been taken out of the list; OrderChanged is
        /// raised only when the position differs.
        /// </summary>
        public void ChangeOrder(JD2Node child, int index)
        {
            if (IndexOf(child) != index)
            {
                _children.Remove(child);
                _children.Insert(index, child);
                RaiseChanged(EventTypes.OrderChanged);
            }
        }

        /// <summary>
        /// Depth-first search including this node; ByIdDeep collects every match the same way,
        /// while ById and GetFirstById look only at direct children.
        /// </summary>
        public JD2Node FirstByIdDeep(String id)
        {
            return FirstMatchDeep(node => node.ID == id);
        }

        public List<JD2Node> ByIdDeep(String id)
        {
            return GetMatch(n => n.ID == id);
        }

        public IEnumerable<JD2Node> ById(string id)
        {
            return Children.Where(o => o.ID == id);
        }

        public JD2Node GetFirstById(String id)
        {
            return ById(id).FirstOrDefault();
        }




        public int Count => _children.Count;



        /// <summary>
        /// Follows a path made by GetPath, which lists indices from the offspring upward, so the
        /// segments are reversed here: ".0.2" goes to child 2, then to its child 0. An empty path
        /// returns this node, and a segment that is not an integer or is out of range gives null.
        /// </summary>
        public JD2Node GetOffspringByPath(String path)
        {
            try
            {
                var split = path.Split(splitChar, System.StringSplitOptions.RemoveEmptyEntries);
                var reverse = split.Reverse();
                var array = reverse.ToArray();


                JD2Node node = this;

                foreach (var pathItem in array)
                {
                    var index = int.Parse(pathItem);
                    if ((index < 0) || (index >= node.Count))
                        return null;
                    node = node.GetByIndex(index);
                }
                return node;
            }
            catch
            {
                return null;
            }
        }

        public List<String> GetPaths(IEnumerable<JD2Node> offsprings)
        {
            var r = new List<String>();

            foreach (var o in offsprings)
                r.Add(GetPath(o));

            return r;
        }

        /// <summary>
        /// Builds the path from the offspring upward, putting a dot before each index: for this →
        /// child 2 → child 0 the result is ".0.2". Throws when the node is not below this one.
        /// </summary>
        public String GetPath(JD2Node offspring)
        {
            if (!IsOffspring(offspring))
                throw new Exception("this must be an ancester of offspring");

            var parent = offspring.Parent;
            var r = "";
            r += "." + (parent.IndexOf(offspring));

            while (parent != this)
            {
                offspring = parent;
                parent = offspring.Parent;
                r += "." + (parent.IndexOf(offspring));
            }
            return r;
        }



        /// <summary>
        /// Removes children one at a time, each with full events and no update pair, unlike
        /// RemoveAllChildren.
        /// </summary>
        public void Clear()
        {
            while (Count > 0)
                RemoveChild(FirstChild());
        }

        public JD2Node FirstChild()
        {
            return (Count == 0) ? null : _children[0];
        }

        static string STORAGE_ID = "DATA_INFO.V1";



        static char[] splitChar = new char[] { '.' };



        /// <summary>
        /// Reads name, ID and timestamps if the info dictionary exists, otherwise keeps the current
        /// values; setting Name raises a Name change, while the ID is set directly. Children are
        /// then read from "Children", the existing ones are removed, and the loaded ones are added,
        /// which wires them into this node's events.
        /// </summary>
        public virtual void LoadFromArchive(IFolder folder, ISerializeContext context)
        {


            if (folder.FileExist(STORAGE_ID))
            {
                var docInfo = folder.LoadDataDictionary(STORAGE_ID);

                Name = docInfo.GetString("name");
                id = docInfo.GetString("id");
                if (docInfo.Contains("timestamps"))
                {
                    timestamps = docInfo.GetValue<Dictionary<string, long>>("timestamps");
                }
            }



            var items = folder.SubFolder("Children").LoadJD2Items(context);


            this.Clear();
            AddChilds(items);


        }

        /// <summary>
        /// Mirrors LoadFromArchive: the info dictionary first, then each child whose type has a
        /// registered alias, under "Children".
        /// </summary>
        public virtual void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            var docInfo = new DataDictionary();
            docInfo.AddValue("name", Name);
            docInfo.AddValue("id", ID);
            docInfo.AddValue("timestamps", timestamps);


            folder.StoreDataDictionary(STORAGE_ID, docInfo);
            folder.SubFolderCreate("Children").StoreJD2Items(context, Children);
        }


        /// <summary>
        /// Pre-order: this node first, then each child's subtree in order.
        /// </summary>
        public void VisitAll(Action<JD2Node> action)
        {
            action(this);
            foreach (var node in Children)
                node.VisitAll(action);
        }


        public JD2Node FirstMatchDeep(Func<JD2Node, bool> match)
        {
            if (match(this))
                return this;
            foreach (var node in Children)
            {
                var item = node.FirstMatchDeep(match);
                if (item != null)
                    return item;
            }
            return null;
        }

        public List<JD2Node> GetMatch(Func<JD2Node, bool> match)
        {
            List<JD2Node> result = new List<JD2Node>();

            ActionOnMatch(match, (o) => result.Add(o));

            return result;
        }


        /// <summary>
        /// Pre-order walk over this node and all descendants, running action on each match;
        /// GetMatch and ItemsOfTypeDeep build on it.
        /// </summary>
        public void ActionOnMatch(Func<JD2Node, bool> match, Action<JD2Node> action)
        {
            if (match(this))
                action(this);
            foreach (var node in Children)
                node.ActionOnMatch(match, action);
        }



        /// <summary>
        /// Collects every node of type T in this subtree, this node included, that shares item's ID
        /// but is a different instance.
        /// </summary>
        public List<T> CollectPartners<T>(JD2Node item) where T : JD2Node
        {


            bool match(JD2Node o)
            {
                return o is T && o.IsPartner(item);
            }

            var list = new List<T>();

            ActionOnMatch(match, (o) => list.Add(o as T));

            return list;
        }


        /// <summary>
        /// Timestamp names; Modified backs SetModified and ModifiedStamp.
        /// </summary>
        public static class TimeStampNames
        {
            public const string Modified = "Modified";
        }



    }
}

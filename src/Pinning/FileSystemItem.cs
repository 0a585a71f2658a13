/*
 * Builds an in-memory tree of paths in which each node keeps its children in a dictionary keyed by
 * NormalizedPath, guarded by a per-node lock. AddNewItem walks down from the node it is called on
 * to the deepest existing ancestor of the path. It builds the missing directory nodes as a
 * detached chain and attaches that chain with one AppendChildItem, merging into a node that
 * already holds the key. Each attach adds size and leaf count to every ancestor through the Parent
 * links with Interlocked adds, and NewChildAddedEvent is raised outside the lock.
 */
using Intel.Optane.Pinning;
using IAStorUtil;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System;
using System.Threading;

namespace IAStorViewModel.Pinning
{
    public class FileSystemItem
    {
        public event EventHandler<NewChildAddedEventArgs> NewChildAddedEvent;
        public event EventHandler<NewSizeEventArgs> SizeUpdatedEvent;

        private readonly object _childCollectionLock = new object();
        private readonly Dictionary<NormalizedPath, FileSystemItem> _childItems = new Dictionary<NormalizedPath, FileSystemItem>();

        private long _size;
        /// <summary>
        /// Starts at 1 because a new node is itself a leaf; the first child replaces that leaf, so
        /// it adds 0, and each later child adds 1.
        /// </summary>
        private long _leavesCount;

        public NormalizedPath FullPath { get; }
        public FileSystemItem Parent { get; private set; }
        public PinState PinState { get; private set; }
        public bool IsDirectory { get; private set; }
        public long Size
        {
            get { return _size; }
            private set { _size = value; }
        }
        public long LeavesCount
        {
            get { return _leavesCount; }
            private set { _leavesCount = value; }
        }

        public FileSystemItem(NormalizedPath fullPath, PinState pinState, bool isDirectory)
        {
            FullPath = fullPath;
            LeavesCount = 1;
            PinState = pinState;
            IsDirectory = isDirectory;
            // Directories start at 0 and gain size only from files attached beneath them.
            Size = isDirectory ? 0 : GetFileSize(fullPath);
        }

        public List<FileSystemItem> GetChildItems()
        {
            lock (_childCollectionLock)
            {
                return _childItems.Values.ToList();
            }
        }

        /// <summary>
        /// Subscribes and snapshots under the same lock AppendChildItem inserts under, so each
        /// child is in the returned list or reported to the handler, never both and never neither.
        /// </summary>
        public List<FileSystemItem> GetChildItemsAddNewChildCallback(EventHandler<NewChildAddedEventArgs> newChildHandler)
        {
            lock (_childCollectionLock)
            {
                NewChildAddedEvent += newChildHandler;
                return _childItems.Values.ToList();
            }
        }

        /// <summary>
        /// Checks the direct children first; with searchSubChilds it finds the direct child that is
        /// an ancestor of fullPath and recurses into it outside this node's lock, returning null
        /// when the chain breaks.
        /// </summary>
        public FileSystemItem GetChildByPath(NormalizedPath fullPath, bool searchSubChilds = false)
        {
            FileSystemItem matchingChild = null;
            lock (_childCollectionLock)
            {
                if (_childItems.ContainsKey(fullPath))
                {
                    return _childItems[fullPath];
                }
                if (searchSubChilds && _childItems.Count > 0)
                {
                    matchingChild = GetChildByPartialPath(fullPath);
                }
            }
            return matchingChild?.GetChildByPath(fullPath, true);
        }

        /// <summary>
        /// Descends while some child is an ancestor of fullPath and returns the deepest node
        /// reached, or this node if no child matches.
        /// </summary>
        public FileSystemItem GetBestMatchingChild(NormalizedPath fullPath)
        {
            FileSystemItem result = this;
            FileSystemItem nextParent = this;
            while (nextParent != null)
            {
                result = nextParent;
                nextParent = result.GetChildByPartialPath(fullPath);
            }
            return result;
        }

        /// <summary>
        /// Climbs fullPath's ancestors until the one whose parent is this node's path. For this =
        /// C: and fullPath C:\A\B\f.txt it climbs C:\A\B, then C:\A, and looks up C:\A. If fullPath
        /// is not under this node, the climb runs to the outermost ancestor, which matches only if
        /// it is a direct child.
        /// </summary>
        private FileSystemItem GetChildByPartialPath(NormalizedPath fullPath)
        {
            NormalizedPath predecessorWithCommonParent = fullPath;
            NormalizedPath parent = fullPath?.Parent;
            while (parent != null && parent != FullPath)
            {
                predecessorWithCommonParent = parent;
                parent = predecessorWithCommonParent.Parent;
            }
            return GetChildByPath(predecessorWithCommonParent);
        }

        public void AddNewItem(NormalizedPath path)
        {
            var parent = this;
            // Walks down through existing nodes, stopping early if the node for path itself is
            // reached.
            for (FileSystemItem nextParent = parent.GetChildByPartialPath(path);
                nextParent != null && parent.FullPath != path;
                parent = nextParent, nextParent = parent.GetChildByPartialPath(path))
            { }
            if (parent.FullPath == path)
            {
                // A path already present, for example as a Partially directory created for an
                // earlier deeper path, is marked Unpinned in place; its position and totals stay
                // as they are.
                if (parent.PinState != PinState.Unpinned)
                {
                    parent.PinState = PinState.Unpinned;
                    parent.IncreaseChildCountAndSize(0, 0);
                }
            }
            else
            {
                var item = new FileSystemItem(path, PinState.Unpinned, Directory.Exists(path.ToString()));

                // Wraps the item bottom-up: with parent C: and path C:\A\B\f, f goes into a new
                // C:\A\B and that into a new C:\A, and the loop stops because C:\A's parent is C:.
                // Each new node has no Parent yet, so the totals stay inside the chain until it is
                // attached.
                for (NormalizedPath partPath = path.Parent; partPath != null && parent.FullPath != partPath; partPath = partPath.Parent)
                {
                    var newNode = new FileSystemItem(partPath, PinState.Partially, true);
                    newNode.AppendChildItem(item);
                    item = newNode;
                }
                // If another thread attached the same top key meanwhile, AppendChildItem merges
                // instead of replacing.
                parent.AppendChildItem(item);
            }
        }

        private void AppendChildItem(FileSystemItem item)
        {
            var keyAlreadyExists = true;
            FileSystemItem existingItem;
            EventHandler<NewChildAddedEventArgs> newChildAdded = null;
            lock (_childCollectionLock)
            {
                if (!_childItems.TryGetValue(item.FullPath, out existingItem))
                {
                    item.Parent = this;
                    keyAlreadyExists = false;
                    // The handlers subscribed before the insert are the ones told of it; a later
                    // subscriber finds the child in its snapshot.
                    newChildAdded = NewChildAddedEvent;
                    // The first child adds no leaf but does add its size; totals change before the
                    // child becomes visible in the dictionary.
                    IncreaseChildCountAndSize(_childItems.Count == 0 ? 0 : 1, item.Size);
                    _childItems[item.FullPath] = item;
                }
            }
            if (keyAlreadyExists)
            {
                // Only the new item's children are carried over, recursively, so its own PinState
                // is not copied onto the existing node.
                existingItem.MergeNode(item);
            }
            else
            {
                newChildAdded?.Invoke(this, new NewChildAddedEventArgs(item));
            }
        }

        private void MergeNode(FileSystemItem newItem)
        {
            foreach (FileSystemItem item in newItem.GetChildItems())
            {
                AppendChildItem(item);
            }
        }

        private void IncreaseChildCountAndSize(int childCount, long additionalSize)
        {
            // A call with no leaves and no positive size changes nothing and does not climb the
            // tree.
            if (additionalSize <= 0 && childCount == 0)
            {
                return;
            }
            Interlocked.Add(ref _size, additionalSize);
            Interlocked.Add(ref _leavesCount, childCount);
            Parent?.IncreaseChildCountAndSize(childCount, additionalSize);
        }

        private long GetFileSize(NormalizedPath path)
        {
            // A missing file or any failure while reading it counts as size 0.
            try
            {
                FileInfo fileInfo = new FileInfo(path.ToString());
                if (fileInfo.Exists)
                {
                    return fileInfo.Length;
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }

        public override string ToString()
        {
            var parentString = Parent?.FullPath.ToString() ?? "no parent";
            return $"{FullPath}, {_childItems.Count}, {parentString}";
        }
    }
}

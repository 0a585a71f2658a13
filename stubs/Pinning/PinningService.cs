// Stand-in for the Optane pinning service (which can't be had): keeps the pinned files, folders and
// applications in memory and answers from them. Pinned folders count with everything inside them;
// unpinning something inside a pinned folder leaves it out (an exclusion).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using IAStorUtil;

namespace Intel.Optane.Pinning
{
    internal class PinningService : IPinningServiceApi
    {
        /// <summary>
        /// Version of this stand-in's API.
        /// </summary>
        private static readonly Version mApiVersion = new Version(1, 0);

        private readonly object mLock = new object();
        private readonly HashSet<NormalizedPath> mPinned = new HashSet<NormalizedPath>();
        private readonly HashSet<NormalizedPath> mExcluded = new HashSet<NormalizedPath>();
        private readonly Dictionary<NormalizedPath, PinApplication> mApplications = new Dictionary<NormalizedPath, PinApplication>();

        /// <summary>
        /// The root of the system drive ("/" where there is no system folder, off Windows).
        /// </summary>
        private static string VolumeName
        {
            get
            {
                string system = Environment.GetFolderPath(Environment.SpecialFolder.System);
                return string.IsNullOrEmpty(system) ? Path.DirectorySeparatorChar.ToString() : Path.GetPathRoot(system);
            }
        }

        public PinningInfo GetPinningInfo()
        {
            string volume = VolumeName;
            return new PinningInfo(mApiVersion, volume, Directory.Exists(volume) ? PinAvailability.Yes : PinAvailability.No);
        }

        public bool IsServiceRunning()
        {
            return true;
        }

        public void TriggerMigration()
        {
            // Nothing to move: this stand-in has no cache to fill.
        }

        public IPinnedFilesCollection GetPinnedFilesDirectories()
        {
            lock (mLock)
            {
                return new PinnedFilesCollection(mPinned.ToList(), new HashSet<NormalizedPath>(mExcluded));
            }
        }

        /// <summary>
        /// All or nothing: every path must exist on the volume (Invalid_Path) and none may be pinned
        /// already (Already_Pinned).
        /// </summary>
        public void PinFilesDirectories(IEnumerable<string> paths)
        {
            List<NormalizedPath> toPin = (paths ?? Enumerable.Empty<string>()).Select(ValidExistingPath).ToList();
            lock (mLock)
            {
                NormalizedPath pinned = toPin.FirstOrDefault(IsPinned);
                if (pinned != null)
                {
                    throw new PinException(PinError.Already_Pinned, pinned.ToString());
                }
                foreach (NormalizedPath path in toPin)
                {
                    mExcluded.RemoveWhere(x => IsSameOrInside(x, path));
                    mPinned.Add(path);
                }
            }
        }

        /// <summary>
        /// Unpins each path: pinned entries at or inside it are dropped, and a path inside a pinned
        /// folder is left out of it. Not_Pinned when none of the paths was pinned.
        /// </summary>
        public void UnpinFilesDirectories(IEnumerable<string> paths)
        {
            List<NormalizedPath> toUnpin = (paths ?? Enumerable.Empty<string>()).Select(ValidPath).ToList();
            lock (mLock)
            {
                bool changed = false;
                foreach (NormalizedPath path in toUnpin)
                {
                    List<NormalizedPath> dropped = mPinned.Where(x => IsSameOrInside(x, path)).ToList();
                    foreach (NormalizedPath entry in dropped)
                    {
                        mPinned.Remove(entry);
                        mExcluded.RemoveWhere(x => IsSameOrInside(x, entry));
                    }
                    if (IsPinned(path))
                    {
                        mExcluded.Add(path);
                        dropped.Add(path);
                    }
                    changed |= dropped.Count > 0;
                }
                if (!changed && toUnpin.Count > 0)
                {
                    throw new PinException(PinError.Not_Pinned, string.Join(", ", toUnpin));
                }
            }
        }

        public List<PinApplication> GetPinnedApplications()
        {
            lock (mLock)
            {
                return mApplications.Values.OrderBy(x => x.DisplayName, StringComparer.CurrentCultureIgnoreCase).ToList();
            }
        }

        public void PinApplication(string path)
        {
            NormalizedPath exe = ValidExistingPath(path);
            if (!File.Exists(exe.ToString()))
            {
                throw new PinException(PinError.Invalid_Path, exe.ToString());
            }
            lock (mLock)
            {
                if (mApplications.ContainsKey(exe))
                {
                    throw new PinException(PinError.Already_Pinned, exe.ToString());
                }
                mApplications[exe] = new PinApplication(GetDisplayName(exe.ToString()), exe.ToString());
            }
        }

        public void UnpinApplication(string path)
        {
            NormalizedPath exe = ValidPath(path);
            lock (mLock)
            {
                if (!mApplications.Remove(exe))
                {
                    throw new PinException(PinError.Not_Pinned, exe.ToString());
                }
            }
        }

        /// <summary>
        /// Pinned itself, or inside a pinned folder and not left out of it.
        /// </summary>
        private bool IsPinned(NormalizedPath path)
        {
            for (NormalizedPath part = path; part != null; part = part.Parent)
            {
                if (mExcluded.Contains(part))
                {
                    return false;
                }
                if (mPinned.Contains(part))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsSameOrInside(NormalizedPath path, NormalizedPath folder)
        {
            for (NormalizedPath part = path; part != null; part = part.Parent)
            {
                if (part == folder)
                {
                    return true;
                }
            }
            return false;
        }

        private static NormalizedPath ValidPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new PinException(PinError.Invalid_Path, "no path given");
            }
            return new NormalizedPath(path);
        }

        /// <summary>
        /// A path that exists, on the pinning volume.
        /// </summary>
        private static NormalizedPath ValidExistingPath(string path)
        {
            NormalizedPath result = ValidPath(path);
            string text = result.ToString();
            if (!Path.IsPathRooted(text) || !(File.Exists(text) || Directory.Exists(text))
                || !IsSameOrInside(result, new NormalizedPath(VolumeName)))
            {
                throw new PinException(PinError.Invalid_Path, path);
            }
            return result;
        }

        /// <summary>
        /// The program's own description when it has one, else its file name.
        /// </summary>
        private static string GetDisplayName(string exePath)
        {
            try
            {
                string description = FileVersionInfo.GetVersionInfo(exePath).FileDescription;
                if (!string.IsNullOrWhiteSpace(description))
                {
                    return description.Trim();
                }
            }
            catch (Exception)
            {
            }
            return Path.GetFileNameWithoutExtension(exePath);
        }

        /// <summary>
        /// A snapshot of the pinned entries, enumerated lazily: each entry, then for a folder
        /// everything inside it that is not left out.
        /// </summary>
        private class PinnedFilesCollection : IPinnedFilesCollection
        {
            private readonly List<NormalizedPath> mEntries;
            private readonly HashSet<NormalizedPath> mExclusions;

            public PinnedFilesCollection(List<NormalizedPath> entries, HashSet<NormalizedPath> exclusions)
            {
                mEntries = entries;
                mExclusions = exclusions;
            }

            public int EstimatedCount => mEntries.Count;

            public IEnumerator<PinFile> GetEnumerator()
            {
                foreach (NormalizedPath entry in mEntries)
                {
                    yield return new PinFile(entry.ToString());
                    Stack<string> folders = new Stack<string>();
                    folders.Push(entry.ToString());
                    while (folders.Count > 0)
                    {
                        foreach (string item in ListFolder(folders.Pop()))
                        {
                            if (mExclusions.Contains(new NormalizedPath(item)))
                            {
                                continue;
                            }
                            yield return new PinFile(item);
                            if (IsRealFolder(item))
                            {
                                folders.Push(item);
                            }
                        }
                    }
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            private static string[] ListFolder(string folder)
            {
                try
                {
                    return Directory.Exists(folder) ? Directory.GetFileSystemEntries(folder) : new string[0];
                }
                catch (Exception)
                {
                    // A folder that can't be read contributes nothing.
                    return new string[0];
                }
            }

            /// <summary>
            /// A folder that is not a link, so links can't lead the walk in circles.
            /// </summary>
            private static bool IsRealFolder(string path)
            {
                try
                {
                    FileAttributes attributes = File.GetAttributes(path);
                    return (attributes & FileAttributes.Directory) != 0 && (attributes & FileAttributes.ReparsePoint) == 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}

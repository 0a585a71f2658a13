using System;

namespace IAStorViewModel.Enums
{
    /// <summary>
    /// Values mirror the Win32 SHGetFileInfo flags and are passed straight through, so they must
    /// not be renumbered.
    /// </summary>
    [Flags]
    public enum ShGetFileInfoFlags : uint
    {
        AddOverlays = 0x000000020,          // apply the appropriate overlays
        AttrSpecified = 0x000020000,        // get only specified attributes
        Attributes = 0x000000800,           // get file attributes
        DisplayName = 0x000000200,          // get display name
        Exetype = 0x000002000,              // return exe type
        Icon = 0x000000100,                 // get icon
        IconLocation = 0x000001000,         // get icon location
        /// <summary>
        /// Zero, so it cannot be tested with HasFlag (always true); large icon is simply the
        /// absence of SmallIcon.
        /// </summary>
        LargeIcon = 0x000000000,            // get large icon
        LinkOverlay = 0x000008000,          // put a link overlay on icon
        /// <summary>
        /// Shares no bits with the others, so any combination can be ORed together.
        /// </summary>
        OpenIcon = 0x000000002,             // get open icon
        OverlayIndex = 0x000000040,         // get icon overlay
        Pidl = 0x000000008,                 // pszPath is a pidl
        Selected = 0x000010000,             // show icon in selected state
        ShellIconSize = 0x000000004,        // get shell size icon
        SmallIcon = 0x000000001,            // get small icon
        SysIconIndex = 0x000004000,         // get system icon index
        TypeName = 0x000000400,             // get type name
        UseFileAttributes = 0x000000010     // use passed dwFileAttribute
    }
}

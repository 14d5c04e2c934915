/*
 * Selects or deselects all items of a WPF ListView through its own methods, and declares the Win32
 * list-view item structure with a SendMessage import for setting one item's state.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace PhotoSort.Helper
{
    public static class ListViewHelper
    {
        /// <summary>
        /// Sequential layout with automatic character set, so pszText is marshalled as a platform
        /// string pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct LVITEM
        {
            public int mask;
            public int iItem;
            public int iSubItem;
            public int state;
            public int stateMask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszText;
            public int cchTextMax;
            public int iImage;
            public IntPtr lParam;
            public int iIndent;
            public int iGroupId;
            public int cColumns;
            public IntPtr puColumns;
        }

        private const int LVM_FIRST = 0x1000;
        /// <summary>
        /// LVM_FIRST + 43 is 0x102B.
        /// </summary>
        private const int LVM_SETITEMSTATE = LVM_FIRST + 43;
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessageLVItem(IntPtr hWnd, int msg, int wParam, ref LVITEM lvi);

        public static void SelectAllItems(ListView list)
        {
            // A WPF ListView has no native window that LVM_SETITEMSTATE could reach, so its own
            // selection is used.
            list.SelectAll();
        }
        public static void DeselectAllItems(ListView list)
        {
            list.UnselectAll();
        }
        public static void SetItemState(ListView list, int itemIndex, int mask, int value)
        {
            // Only stateMask and state are filled, so every other LVITEM field is zero.
            var lvItem = new LVITEM { stateMask = mask, state = value };
            GCHandle hwnd = GCHandle.Alloc(list);
            // SendMessage returns only after the message is handled, so the handle can be freed
            // right after it.
            SendMessageLVItem((IntPtr)hwnd, LVM_SETITEMSTATE, itemIndex, ref lvItem);
            hwnd.Free();
        }
    }
}

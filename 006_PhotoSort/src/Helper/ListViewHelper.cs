using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace PhotoSort.Helper
{
    public static class ListViewHelper
    {
        /// <summary>
        /// Sequential layout matching the native LVITEM so it can be passed by reference to
        /// SendMessage.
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
        private const int LVM_SETITEMSTATE = LVM_FIRST + 43;
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessageLVItem(IntPtr hWnd, int msg, int wParam, ref LVITEM lvi);

        public static void SelectAllItems(ListView list)
        {
            // Index -1 applies the state to every item; mask 2 selects the selected-state bit,
            // value 2 sets it.
            SetItemState(list, -1, 2, 2);
        }
        public static void DeselectAllItems(ListView list)
        {
            // Same mask with value 0 clears the selected state on every item.
            SetItemState(list, -1, 2, 0);
        }
        public static void SetItemState(ListView list, int itemIndex, int mask, int value)
        {
            var lvItem = new LVITEM { stateMask = mask, state = value };
            // The handle passed as the window argument is a GCHandle to the managed ListView,
            // allocated only for the call and freed right after.
            GCHandle hwnd = GCHandle.Alloc(list);
            SendMessageLVItem((IntPtr)hwnd, LVM_SETITEMSTATE, itemIndex, ref lvItem);
            hwnd.Free();
        }
    }
}

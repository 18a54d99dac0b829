/*
 * Registers system-wide hotkeys through user32 and keeps each successful registration in a shared
 * dictionary keyed by its id. Register returns that id, Unregister releases it, and Process, fed
 * window messages, runs the stored callback for a matching hotkey message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Gallefen.Apps
{
    static class Hotkey
    {
        #region 注册全局热键
        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, HotKeyModifiers fsModifiers, Keys vk);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        class Item
        {
            public int Id;
            public IntPtr Hwnd;
            public HotKeyCallback Callback;
        }

        /// <summary>
        /// Ids start at 1 and only grow, so 0 can mean failure and ids are never reused.
        /// </summary>
        private static int keyid = 1;
        private static int WM_HOTKEY = 0x0312;
        private static Dictionary<int, Item> dict = new Dictionary<int, Item>();

        public static int Register(IntPtr hWnd, HotKeyModifiers fsModifiers, Keys vk, HotKeyCallback callback)
        {
            var item = new Item();

            item.Callback = callback;
            item.Hwnd = hWnd;
            item.Id = keyid++;

            if (!RegisterHotKey(item.Hwnd, item.Id, fsModifiers, vk))
            {
                // The counter was already advanced, so a failed call still uses up an id; callers
                // should test the result against 0.
                item.Id = 0;
                return item.Id;
            }

            dict[item.Id] = item;

            return item.Id;
        }
        public static void Unregister(int hotkeyid)
        {
            Item item;
            // Ids never stored or already removed are ignored.
            if (dict.TryGetValue(hotkeyid, out item))
            {
                UnregisterHotKey(item.Hwnd, item.Id);
                dict.Remove(hotkeyid);
            }
        }

        public static bool Process(Message m)
        {
            if (m.Msg == WM_HOTKEY)
            {
                // WParam carries the id passed to RegisterHotKey, matching the dictionary key.
                int hotkey = m.WParam.ToInt32();
                Item item;
                if (dict.TryGetValue(hotkey, out item))
                {
                    item.Callback();
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}

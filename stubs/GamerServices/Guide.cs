// Stand-in for the console's guide (Microsoft.Xna.Framework.GamerServices.Guide), which MonoGame
// lacks: sign-in, marketplace, message boxes and the storage device selector.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// The purchase check: there is no marketplace here, so the game stays unpaid. Only a
        /// test's own call may switch it off.
        /// </summary>
        internal static bool trialMode = true;

        /// <summary>A test's own answer to message boxes; null shows the box to the person.</summary>
        internal static Func<string, string, string[], int?> messageBoxAnswer;

        private static int openBoxes;

        public static bool IsTrialMode
        {
            get { return trialMode; }
        }

        public static bool IsVisible
        {
            get { return openBoxes > 0; }
        }

        /// <summary>Signs in the machine's user as a local profile on the first pad.</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            // paneCount and onlineOnly are ignored and no sign-in screen appears; XNA's guide
            // shows its sign-in panes instead.
            if (Gamer.SignedInGamers.Count > 0)
                return;
            SignedInGamer gamer = new SignedInGamer(Environment.UserName, PlayerIndex.One);
            Gamer.SignedInGamers.Add(gamer);
            SignedInGamer.RaiseSignedIn(gamer);
        }

        /// <summary>No marketplace can be reached: nothing is bought.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// player, focusButton and icon are ignored in this stub; XNA's guide shows the box to that
        /// player with that button focused and that icon.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            string[] labels = new List<string>(buttons).ToArray();
            Interlocked.Increment(ref openBoxes);
            Func<string, string, string[], int?> answer = messageBoxAnswer ?? ShowNativeMessageBox;
            Task<int?> task = Task.Factory.StartNew(s => answer(title, text, labels), state);
            GamerServicesComponent.Pending(task, callback);
            return task;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }

        internal static void MessageBoxClosed()
        {
            Interlocked.Decrement(ref openBoxes);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            // Completes at once with one folder-backed device and shows no selector; XNA's guide
            // may ask the player to pick a device.
            Task<StorageDevice> task = Task.FromResult(new StorageDevice());
            GamerServicesComponent.Pending(task, callback);
            return task;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MessageBoxButtonData
        {
            public uint flags;
            public int buttonid;
            public IntPtr text;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MessageBoxData
        {
            public uint flags;
            public IntPtr window;
            public IntPtr title;
            public IntPtr message;
            public int numbuttons;
            public IntPtr buttons;
            public IntPtr colorScheme;
        }

        [DllImport("libSDL2-2.0.so.0", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SDL_ShowMessageBox(ref MessageBoxData data, out int buttonid);

        /// <summary>SDL's own message box; closing it without a choice gives null.</summary>
        private static int? ShowNativeMessageBox(string title, string text, string[] labels)
        {
            List<IntPtr> strings = new List<IntPtr>();
            MessageBoxButtonData[] buttons = new MessageBoxButtonData[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                strings.Add(Marshal.StringToCoTaskMemUTF8(labels[i]));
                buttons[i] = new MessageBoxButtonData { buttonid = i, text = strings[i] };
            }
            GCHandle pinned = GCHandle.Alloc(buttons, GCHandleType.Pinned);
            try
            {
                MessageBoxData data = new MessageBoxData
                {
                    title = Marshal.StringToCoTaskMemUTF8(title),
                    message = Marshal.StringToCoTaskMemUTF8(text),
                    numbuttons = labels.Length,
                    buttons = pinned.AddrOfPinnedObject()
                };
                strings.Add(data.title);
                strings.Add(data.message);
                int chosen;
                if (SDL_ShowMessageBox(ref data, out chosen) != 0 || chosen < 0)
                    return null;
                return chosen;
            }
            finally
            {
                pinned.Free();
                foreach (IntPtr s in strings)
                    Marshal.FreeCoTaskMem(s);
            }
        }
    }
}

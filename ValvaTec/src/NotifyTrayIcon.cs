/*
 * Changes the tray preference of this process's own notification-area entries through the native
 * TrayNotificationManagement library. Initialize gives the library a managed callback. Each
 * non-null pointer the callback receives is read as a NotifyItem and wrapped in a NotifyitemIcon
 * that keeps the copied values and the original pointer, and these are collected in Programs.
 * SetAlwaysShowIcon picks the entries matching the current process, rewrites each native struct in
 * place with preference 2, and passes the pointer to SetPreferenceFunction.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Application = System.Windows.Application;

namespace ValvaTec
{
    internal static class NotifyTrayIcon
    {
        public static void SetAlwaysShowIcon()
        {
            // Each call creates a fresh wrapper and enumerates again; Programs holds whatever
            // entries the callbacks added by the time Initialize returns.
            var tray = new NotifyTrayIconW10();
            tray.Initialize();

            var currentProcessName = Process.GetCurrentProcess().ProcessName;

            foreach (var program in tray.Programs)
            {
                // Uses a case-insensitive substring match rather than equality, so any entry whose
                // exe name contains the process name is updated, and several entries can match.
                if (program.pszExeName.ToUpper().Contains(currentProcessName.ToUpper()))
                {
                    // Copies every field from the native original and replaces only dwPreference,
                    // using the same value 2 that CallBackFunction treats as setting
                    // isAutoTrayEnabled.
                    var newNotifyItem = new NotifyItem
                    {
                        GuidItem = program.original.GuidItem,
                        uID = program.original.uID,
                        dwPreference = 2,
                        hWnd = program.original.hWnd,
                        hIcon = program.original.hIcon,
                        pszTip = program.original.pszTip,
                        pszExeName = program.original.pszExeName,
                    };

                    var ptrToStruct1 = program.pointerToOriginal;
                    // Overwrites the native buffer the library passed to the callback and hands
                    // that same address back, so the change targets the entry the library
                    // reported.
                    Marshal.StructureToPtr(newNotifyItem, ptrToStruct1, false);
                    NotifyTrayIconW10.SetPreferenceFunction(ptrToStruct1);
                }
            }
        }
    }

    /// <summary>
    ///     Class offers a wrapper for the NotifyTrayW10-Function
    /// </summary>
    internal class NotifyTrayIconW10
    {
        /// <summary>
        /// These statics are shared by every instance: count grows by one per non-null callback,
        /// bild is replaced by each entry's icon, and CallBackFunction only ever sets
        /// isAutoTrayEnabled to true.
        /// </summary>
        public static Icon bild;
        /// <summary>
        /// Holding the delegate in a field keeps it from being garbage-collected while native code
        /// still holds the function pointer made from it in DoCallBack.
        /// </summary>
        private static CallBack callback_delegate;
        public static int count;
        private static IntPtr intptr_delegate;
        public static bool isAutoTrayEnabled;
        private ObservableCollection<NotifyitemIcon> programs;

        /// <summary>
        ///     Calling native function
        /// </summary>
        [DllImport("TrayNotificationManagement.DLL", EntryPoint = "Begin")]
        public static extern void Begin();

        /// <summary>
        ///     Calling native function
        /// </summary>
        [DllImport("TrayNotificationManagement.DLL", EntryPoint = "EnableAutoTrayFunction")]
        public static extern void EnableAutoTrayFunction(bool enabled);

        /// <summary>
        ///     Calling native function
        /// </summary>
        [DllImport("TrayNotificationManagement.DLL", EntryPoint = "End")]
        public static extern void End();

        /// <summary>
        ///     Calling native function
        /// </summary>
        [DllImport("TrayNotificationManagement.dll", EntryPoint = "PerformActionWithCallBack",
            CallingConvention = CallingConvention.StdCall)]
        public static extern void PerformActionWithCallBack(IntPtr pCallBack);

        /// <summary>
        ///     Calling native function
        /// </summary>
        [DllImport("TrayNotificationManagement.DLL", EntryPoint = "SetPreferenceFunction")]
        public static extern void SetPreferenceFunction(IntPtr item);

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Native code calls this once per tray entry, and a zero pointer is ignored. programs must
        /// already exist, which Initialize ensures by creating it before DoCallBack.
        /// </summary>
        private void CallBackFunction(IntPtr notifyitem)
        {
            if (notifyitem != IntPtr.Zero)
            {
                count++;
                var notifyItemNative = (NotifyItem)Marshal.PtrToStructure(notifyitem, typeof(NotifyItem));
                var notifyItemManaged = new NotifyitemIcon
                {
                    original = notifyItemNative,
                    pszExeName = notifyItemNative.pszExeName,
                    pszTip = notifyItemNative.pszTip,
                    hIcon = notifyItemNative.hIcon
                };
                if (notifyItemNative.hWnd == IntPtr.Zero)
                    notifyItemManaged.hWnd = "No Window present";
                else
                    notifyItemManaged.hWnd = notifyItemNative.hWnd.ToString();
                notifyItemManaged._dwPreference = notifyItemNative.dwPreference;
                if (notifyItemManaged._dwPreference == 2)
                    isAutoTrayEnabled = true;
                notifyItemManaged.uID = notifyItemNative.uID;
                notifyItemManaged.GuidItem = notifyItemNative.GuidItem;
                notifyItemManaged.pointerToOriginal = notifyitem;

                bild = Icon.FromHandle(notifyItemManaged.hIcon);
                notifyItemManaged.image = Imaging.CreateBitmapSourceFromHIcon(
                    notifyItemManaged.hIcon,
                    new Int32Rect(0, 0, 16, 16),
                    BitmapSizeOptions.FromEmptyOptions());

                programs.Add(notifyItemManaged);
            }
        }

        private void DoCallBack()
        {
            callback_delegate = CallBackFunction;
            intptr_delegate = Marshal.GetFunctionPointerForDelegate(callback_delegate);
            PerformActionWithCallBack(intptr_delegate);
        }

        /// <summary>
        ///     Initialize ObservableCollection and Callback function
        /// </summary>
        public void Initialize()
        {
            // The collection receives the callback entries, so it is created before the callback
            // is registered, and Begin runs last.
            programs = new ObservableCollection<NotifyitemIcon>();
            DoCallBack();
            Begin();
        }

        /// <summary>
        ///     Property Changed Event
        /// </summary>
        /// <param name="propertyName">propertyName</param>
        protected void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Expects sender to be a NotifyitemIcon, or the cast throws. Rebuilds the native struct
        /// from the stored original with the entry's current DwPreference and writes it back
        /// through the same pointer, as SetAlwaysShowIcon does.
        /// </summary>
        private void TempOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var sendingNotifyitem = (NotifyitemIcon)sender;
            var newNotifyItem = new NotifyItem
            {
                GuidItem = sendingNotifyitem.original.GuidItem,
                uID = sendingNotifyitem.original.uID,
                dwPreference = sendingNotifyitem.DwPreference,
                hWnd = sendingNotifyitem.original.hWnd,
                hIcon = sendingNotifyitem.original.hIcon,
                pszTip = sendingNotifyitem.original.pszTip,
                pszExeName = sendingNotifyitem.original.pszExeName
            };

            var ptrToStruct1 = sendingNotifyitem.pointerToOriginal;
            Marshal.StructureToPtr(newNotifyItem, ptrToStruct1, false);
            SetPreferenceFunction(ptrToStruct1);
        }

        public ObservableCollection<NotifyitemIcon> Programs => programs;

        #region Nested type: CallBack

        public delegate void CallBack(IntPtr notifyitem);

        #endregion
    }

    /// <summary>
    /// With sequential layout, the member order here is the field order the native library reads
    /// and writes, so members must not be reordered; CharSet.Auto marshals the strings as Unicode
    /// on Windows.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct NotifyItem
    {
        public string pszExeName { get; set; } /* the program name */
        public string pszTip { get; set; } /* the mouse over text */
        public IntPtr hIcon { get; set; } /* the icon handle, can be converted to Icon with icon.frompointer */
        public IntPtr hWnd { get; set; } /* the window handle */
        public uint dwPreference { get; set; }
        public uint uID { get; set; }
        public Guid GuidItem { get; set; }
    }

    /// <summary>
    /// Managed copy of one entry: the display fields are flattened out, while original and
    /// pointerToOriginal keep what is needed to write a changed preference back.
    /// </summary>
    public class NotifyitemIcon
    {
        public uint _dwPreference;

        public uint DwPreference
        {
            get { return _dwPreference; }
            set { _dwPreference = value; }
        }

        public Guid GuidItem { get; set; }
        public IntPtr hIcon { get; set; }
        public string hWnd { get; set; }
        public System.Windows.Media.Imaging.BitmapSource image { get; set; }
        public NotifyItem original { get; set; }
        public IntPtr pointerToOriginal { get; set; }
        public string pszExeName { get; set; }
        public string pszTip { get; set; }
        public uint uID { get; set; }
    }
}

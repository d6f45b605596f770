/*
 * Declares the managed P/Invoke signatures for the hotkey functions exported by HKDetect.dll,
 * together with the structs and the callback delegate they exchange. All entry points use Unicode
 * marshalling, and endpoint IDs are passed as wide-string pointers. CTInitHotkey registers a
 * callback with a client value; CTGetHotkey fills a collection for an endpoint; CTSetHotkey and
 * CTReleaseHKInfo take that same collection by reference; and CTUnbindHotkey and CTUninitHotkey
 * take an endpoint and task or nothing at all.
 */
using System;
using System.Runtime.InteropServices;

namespace Meltazo
{
    class HKDetectLibrary
    {
        public const int MAX_EPID_LEN = 260;
        /// <summary>
        /// Field order and types set the unmanaged layout, so they must stay in this sequence;
        /// szEPID is marshalled as a pointer to a wide string, not as an inline buffer.
        /// </summary>
        public struct CTHOTKEY
        {
            public uint nTaskID;
            public uint nRunTimeUniqueTaskID;
            public uint nModifiers;
            public uint nVirtKey;
            public uint nEnableKey;
            public uint nRegisterResult;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string szEPID;
        }

        /// <summary>
        /// pCTHotkeyArray is a raw pointer to dwCount CTHOTKEY entries, which callers must read
        /// with Marshal rather than through a managed array.
        /// </summary>
        public struct CTHOTKEYCOLLECTION
        {
            public uint dwCount;
            public IntPtr pCTHotkeyArray;
        }

        /// <summary>
        /// pCTHotkey arrives as a raw pointer, and lpClientData returns the value given to
        /// CTInitHotkey.
        /// </summary>
        public delegate int CTHotkeyCallback(
            [In] int eEvent,
            [In] IntPtr pCTHotkey,
            [In] int lpClientData);

        private const int CTHK_CALLBACKEVENT_HKPRESSED = (1);

        private const string DLL_HKDETECT = "HKDetect.dll";

        [DllImport(DLL_HKDETECT, CharSet = CharSet.Unicode, EntryPoint = "CTInitHotkey")]
        public static extern int CTInitHotkey(
           [In] ulong ddwAppFlag,
           [In] CTHotkeyCallback lpfnHKCallback,
           [In] int lpClientData);

        [DllImport(DLL_HKDETECT, CharSet = CharSet.Unicode, EntryPoint = "CTGetHotkey")]
        public static extern int CTGetHotkey(
            [In, MarshalAs(UnmanagedType.LPWStr)] string lpwszEndpointId,
            ref CTHOTKEYCOLLECTION pCTHotkeyCollection);

        [DllImport(DLL_HKDETECT, CharSet = CharSet.Unicode, EntryPoint = "CTReleaseHKInfo")]
        public static extern int CTReleaseHKInfo(
            [In] ref CTHOTKEYCOLLECTION pCTHotkeyCollection);

        [DllImport(DLL_HKDETECT, CharSet = CharSet.Unicode, EntryPoint = "CTSetHotkey")]
        public static extern int CTSetHotkey(
            [In] ref CTHOTKEYCOLLECTION pCTHotkeyCollection);

        [DllImport(DLL_HKDETECT, CharSet = CharSet.Unicode, EntryPoint = "CTUnbindHotkey")]
        public static extern int CTUnbindHotkey(
            [In, MarshalAs(UnmanagedType.LPWStr)] string lpwszEndpointId,
            [In] uint nTaskID);

        /// <summary>
        /// Takes no arguments and returns a native status code.
        /// </summary>
        [DllImport(DLL_HKDETECT, CharSet = CharSet.Unicode, EntryPoint = "CTUninitHotkey")]
        public static extern int CTUninitHotkey();
    }
}

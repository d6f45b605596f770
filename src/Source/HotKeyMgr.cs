using System;

namespace Meltazo
{
    /// <summary>
    /// The hot keys of the program's tasks (HotKeyTask), bound per endpoint in HKDetect.dll.
    /// </summary>
    public static class HotKeyMgr
    {
        public static void UnbindAllHotKey(string AEndpointID)
        {
            foreach (HotKeyTask Task in Enum.GetValues(typeof(HotKeyTask)))
                HKDetectLibrary.CTUnbindHotkey(AEndpointID, (uint)Task);
        }
    }
}

using System;

namespace Meltazo
{
    /// <summary>
    /// The hot keys of the program's tasks (HotKeyTask), bound per endpoint in HKDetect.dll.
    /// </summary>
    public static class HotKeyMgr
    {
        /// <summary>Unbinds the endpoint's hot keys. HKDetect.dll comes with the maker's driver: without it no
        /// hot key can have been bound, and there is nothing to unbind.</summary>
        public static void UnbindAllHotKey(string AEndpointID)
        {
            try
            {
                foreach (HotKeyTask Task in Enum.GetValues(typeof(HotKeyTask)))
                    HKDetectLibrary.CTUnbindHotkey(AEndpointID, (uint)Task);
            }
            catch (DllNotFoundException)
            {
            }
        }
    }
}

/*
 * Builds the unmanaged request for an about box and shows it through one native entry point.
 * ShowAboutBox fills the request from app settings and resource strings. It counts the optional
 * credits and writes them into an unmanaged block. It then creates the native box, shows it and
 * deletes it, in that order, and afterwards frees each marshaled credit and the block.
 * AddCreditInfo and the two product-ID helpers supply the credit entries.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Meltazo
{
    /// <summary>
    /// Stateless wrapper; every member is static and the credit memory lives only for one
    /// ShowAboutBox call.
    /// </summary>
    class CTHWAboutLibrary
    {
        // ========================
        // HW About Library Struct and Function
        // ========================
        [StructLayout(LayoutKind.Sequential)]
        public struct HKWNDABOUTBOX_CREDITS_STRUCT
        {
            /// <summary>
            /// Set by ShowAboutBox to the marshaled size of the struct, not the managed size.
            /// </summary>
            public Int32 nSize;
            public UInt32 dwFlag; /*unused, set 0*/
            [MarshalAs(UnmanagedType.LPWStr)]
            public String szString_Credits;
            /// <summary>
            /// Receives a logo file name from AddCreditInfo.
            /// </summary>
            public String szString_Logo;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String szString_URL; /*unused, NULL*/
        };

        /// <summary>
        /// Passed by reference on every native call, so the same filled request goes with the
        /// create, show and delete commands.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct HKWNDABOUTBOX_SHOWABOUTBOX_STRUCT
        {
            public Int32 nSize;	
            public UInt32 dwFlag; /*unused, set 0*/
            [MarshalAs(UnmanagedType.LPWStr)]
            public String szHookWndDLLPath; /*HookWndDLL file path, default NULL*/
            [MarshalAs(UnmanagedType.LPWStr)]
            public String szBFFDataFilePath; /*BFF data file path*/
            [MarshalAs(UnmanagedType.LPWStr)]
            public String szResourceCRLPath; /*Resource .CRL file path (.CRL or .EXE)*/
            public String szAboutBoxSkin; /*User skin ini/zip, Standard:SRC\ABOUTDLG\StandardDlg\*.ini Spiffed:SRC\ABOUTDLG\SpiffedDlg\*.ini*/
            public IntPtr pParent; /*Application window handle*/
            public Int32 nLanguageID; /*Language ID, 0:English 1:Chinese(Simplified) 2:Chinese(Traditional) 3:Japanese 4:French 5:German 6:Italian 7:Spanish 8:Polish 9:Russian*/
            [MarshalAs(UnmanagedType.LPWStr)]
            public String szRegProductKey; /*Product Key, < 128 bytes*/
            [MarshalAs(UnmanagedType.LPWStr)]
            public String szString_Version; /*Program version, empty(L""), < 256 bytes*/
            [MarshalAs(UnmanagedType.LPWStr)]
            public String szString_OK; /*String of OK button, < 128 bytes*/
            [MarshalAs(UnmanagedType.LPWStr)]
            public String szString_ClientCopyright; /*Customer's copyright, < 512 bytes*/
            [MarshalAs(UnmanagedType.LPWStr)]
            public String szString_ClientTitle; /*Program name, < 128 bytes*/
            [MarshalAs(UnmanagedType.LPWStr)]
            public String szString_LogoURL; /*Customer's Logo URL, < 256 bytes*/
            /// <summary>
            /// Must equal the number of entries written at pCredits, because the cleanup loop walks
            /// exactly this many entries.
            /// </summary>
            public Int32 nNoOfCredits;
            /// <summary>
            /// Points to an unmanaged array allocated and freed by ShowAboutBox; it is IntPtr.Zero
            /// when there are no credits.
            /// </summary>
            public IntPtr pCredits;
        };       

        /// <summary>
        /// A single export dispatched by Cmd; APtr carries the handle that the create command
        /// returned.
        /// </summary>
        [DllImport("HWAboutU.DLL", CharSet = CharSet.Unicode)]
        public static extern IntPtr CallHookWndAboutBox(int Cmd, IntPtr APtr, UInt32 Param1, UInt32 Param2,
                                      ref HKWNDABOUTBOX_SHOWABOUTBOX_STRUCT structAbt);

        /// <summary>
        /// The create command returns the handle that the show and delete commands need, so the
        /// calls must run in this order.
        /// </summary>
        private static int FUNC_HKWNDABOUTBOX_NEW = 1;
        private static int FUNC_HKWNDABOUTBOX_DELETE = 2;
        private static int FUNC_HKWNDABOUTBOX_SHOWABOUTBOX = 3;

        public static void ShowAboutBox(IntPtr Handle)
        {
            HKWNDABOUTBOX_SHOWABOUTBOX_STRUCT stAbt = new HKWNDABOUTBOX_SHOWABOUTBOX_STRUCT();
            stAbt.nSize = Marshal.SizeOf(stAbt);
            stAbt.szBFFDataFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SBAbout.bff");
            stAbt.szResourceCRLPath = Assembly.GetExecutingAssembly().Location;
            stAbt.pParent = Handle;
            stAbt.szAboutBoxSkin = "HWAboutSkin.INI";
            stAbt.szRegProductKey = App.AppID;
            stAbt.nLanguageID = App.AppLangID;
            stAbt.szString_OK = MeltazoUtil.GetResourceString("resStrOK");
            stAbt.szString_Version = MeltazoUtil.GetResourceString("resStrVersion");
            stAbt.szString_ClientCopyright = MeltazoUtil.GetResourceString("resStrCopyright");
            stAbt.szString_ClientTitle = App.AppTitle;
            stAbt.szString_LogoURL = "";

            //Get Credits Count
            int iTotalCredits = (ProductInfo.ShowXFiBrand() ? 0 : 1);
            // Next free slot in the credits array; each AddCreditInfo call uses it and then
            // increments it.
            int iCr = 0;

            // The counting conditions here must match the filling conditions below. For example,
            // with the branded credit on, two supported encoders and no extra credit, the count is
            // 1+1+1 = 3 and the slots are 0, 1, 2.
            if (EncoderManager.DolbyDigitalLiveSupported())
            {
                iTotalCredits++;
            }

            if (EncoderManager.DTSConnectSupported())
            {
                iTotalCredits++;
            }

            if (ProductInfo.ShowDolbyDigitalCredit())
            {
                iTotalCredits++;
            }

            stAbt.nNoOfCredits = iTotalCredits;
            // Zero only when the branded credit is off and none of the three feature checks pass.
            if (stAbt.nNoOfCredits > 0)
            {
                HKWNDABOUTBOX_CREDITS_STRUCT[] credits = new HKWNDABOUTBOX_CREDITS_STRUCT[stAbt.nNoOfCredits];
 
                // THX TruStudio    
                if (!ProductInfo.ShowXFiBrand())
                {
                    AddCreditInfo(credits, iCr++, GetTHXTruStudioCreditLogo(), GetTHXTruStudioCreditString());
                }

                if (EncoderManager.DolbyDigitalLiveSupported())
                {
                    // DD Live
                    AddCreditInfo(credits, iCr++, "Dolby_Digital_Live_Logo.png",
                        MeltazoUtil.GetResourceString("resStrCreditDolbyDigitalLive"));
                }

                if (EncoderManager.DTSConnectSupported())
                {
                    // DTS Connect
                    AddCreditInfo(credits, iCr++, "DTS_Connect_Logo.png",
                        String.Format("{0}{1}{2}", 
                        MeltazoUtil.GetResourceString("resStrCreditDTSConnect1"),
                        Environment.NewLine,
                        MeltazoUtil.GetResourceString("resStrCreditDTSConnect2")));
                }

                if (ProductInfo.ShowDolbyDigitalCredit())
                {
                    // Dolby Digital
                    AddCreditInfo(credits, iCr++, "Dolby_Digital_Logo.png",
                        MeltazoUtil.GetResourceString("resStrCreditDolbyDigital"));
                }

                // One contiguous block holding credits.Length entries of the marshaled struct
                // size; the size is taken from element 0, which exists because the count is above
                // zero.
                stAbt.pCredits = Marshal.AllocHGlobal(Marshal.SizeOf(credits[0]) * credits.Length);
                IntPtr Item = stAbt.pCredits;

                for (int i = 0; i < credits.Length; i++)
                {
                    // false because the block is fresh and holds no earlier strings to release.
                    Marshal.StructureToPtr(credits[i], Item, false);
                    // Advances by one marshaled element, the same stride the cleanup loop uses to
                    // find each entry.
                    Item = IntPtr.Add(Item, Marshal.SizeOf(credits[i]));
                }
            }
            else
            {
                stAbt.pCredits = IntPtr.Zero;
            }
            // Assigned only by the create call; the show and delete calls reuse it.
            IntPtr pObjAbt;

            // Any exception from the native calls is swallowed, and the credit cleanup below still
            // runs.
            try
            {
                // Create AboutBox COM Object
                pObjAbt = CallHookWndAboutBox(FUNC_HKWNDABOUTBOX_NEW, IntPtr.Zero, 0, 0, ref stAbt);

                // Unmanaged call
                CallHookWndAboutBox(FUNC_HKWNDABOUTBOX_SHOWABOUTBOX, pObjAbt, 0, 0, ref stAbt);

                // Release AboutBox COM Object
                CallHookWndAboutBox(FUNC_HKWNDABOUTBOX_DELETE, pObjAbt, 0, 0, ref stAbt);
            }
            catch
            {
            }

            // Offsets i times the struct size to match the write stride; this must run before
            // FreeHGlobal, because it reads string pointers out of the block.
            for (int i = 0; i < stAbt.nNoOfCredits; i++) // the strings that StructureToPtr allocated
                Marshal.DestroyStructure(IntPtr.Add(stAbt.pCredits, i * Marshal.SizeOf(typeof(HKWNDABOUTBOX_CREDITS_STRUCT))), typeof(HKWNDABOUTBOX_CREDITS_STRUCT));
            // On the zero-credit path pCredits is IntPtr.Zero and the loop above does not run.
            Marshal.FreeHGlobal(stAbt.pCredits);            
        }

        /// <summary>
        /// Fills one managed slot; an index at or past the array length is ignored, so a count
        /// mismatch leaves default entries rather than throwing.
        /// </summary>
        private static void AddCreditInfo(HKWNDABOUTBOX_CREDITS_STRUCT[] ACreditStruct, int ACreditIndex, String ACreditLogo, String ACreditText)
        {
            if (ACreditIndex < ACreditStruct.Length)
            {
                ACreditStruct[ACreditIndex].nSize = Marshal.SizeOf(ACreditStruct[ACreditIndex]);
                ACreditStruct[ACreditIndex].dwFlag = 0;
                ACreditStruct[ACreditIndex].szString_Credits = ACreditText;
                ACreditStruct[ACreditIndex].szString_Logo = ACreditLogo;
            }
        }

        /// <summary>
        /// One product ID gets the base credit text; every other product gets the alternate text.
        /// </summary>
        private static string GetTHXTruStudioCreditString()
        {
            if (ProductInfo.GetMeltazoProductID() == MeltazoProductID.Apollo8)
                return MeltazoUtil.GetResourceString("resStrAboutCreditTHX");
            else
                return MeltazoUtil.GetResourceString("resStrAboutCreditTHXPro");
        }

        /// <summary>
        /// Uses the same product test as the credit text, so logo and text stay paired.
        /// </summary>
        private static string GetTHXTruStudioCreditLogo()
        {
            if (ProductInfo.GetMeltazoProductID() == MeltazoProductID.Apollo8)
                return "THX_TruStudio_Logo.png";
            else
                return "THX_TruStudio_Pro_Logo.png";
        }
    }
}

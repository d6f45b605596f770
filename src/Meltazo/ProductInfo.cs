/*
 * Works out which product variant the running control panel acts as and answers per-product
 * feature and branding questions for the rest of the program. LoadProductInfo reads a GUID from a
 * .dat settings file that sits beside the executable and shares its name. It maps that GUID to a
 * MeltazoProductID, then records App.AppID, the GUID and a supported-software bit mask.
 * SetApplicationVariables must run afterwards: it caches the group booleans that many query
 * methods return, and until it runs they are all false. Other queries compare MalProductID
 * directly, and the image lookups switch on a hardware ID string that the caller passes in.
 */
using System;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Threading;

namespace Meltazo
{
   public class ProductInfo
   {
      /// <summary>
      /// GUIDs matched by the exact, case-sensitive string switch in LoadProductInfo, one for each
      /// MeltazoProductID case there; a lowercase or braced form of the same GUID matches none of
      /// them and makes LoadProductInfo return false.
      /// </summary>
      private const string MalAppGUIDMORB = "B5596D00-E342-4957-9FED-74DD5308B433";
      private const string MalAppGUIDSaturn = "53ACE671-9A2A-44B3-A00F-061B5D2F7895";
      private const string MalAppGUIDSaturnSBX = "818682E3-C06D-407B-A420-30D852995962";
      private const string MalAppGUIDMercury = "CE445A55-295B-406C-B311-E61CEA2E270A";
      private const string MalAppGUIDSBReconi = "71D14FC8-1DE4-4AEF-8C3A-5D66C3A6B6CE";
      private const string MalAppGUIDSBReconiSBX = "5EA2C4D8-8CAF-4367-B9ED-29A8E53223BD";
      private const string MalAppGUIDMars = "5D33F534-CD33-42BD-A875-394DE7396FA0";
      private const string MalAppGUIDIronman = "7D98469B-250A-44D0-9B26-CD30A1EEC80B";
      private const string MalAppGUIDIronmanSBX = "E3C8D1FF-9532-45D2-8BBC-689C3680623C";
      private const string MalAppGUIDSW20 = "BCE5E480-6036-4A82-978C-683C764562B8";
      private const string MalAppGUIDZeta = "BB5C7E6E-D2D2-4A6C-9E54-118201456D0C";
      private const string MalAppGUIDU2 = "E7D71418-3AF6-4848-8803-2082AC65E82A";
      private const string MalAppGUIDUoke = "C2576D4A-A62B-452A-A8C8-D735EDA77C17";
      private const string MalAppGUIDApollo8 = "3E430A04-F545-4F3D-BCB4-400F8525FC1D";
      private const string MalAppGUIDApollo18 = "4E6AA291-AB2B-48CC-BDD5-051C7534DDD7";
      private const string MalAppGUIDApollo28 = "DC2544CA-5537-4DF3-8BAD-C4B3A7751698";
      private const string MalAppGUIDMeltazo = "A6FEC909-56E7-42E9-A066-B795CB7D1D3C";

      /// <summary>
      /// Hardware ID strings compared by exact string equality in the logo and image lookups and in
      /// CheckMicTestTurnOffAEC; an ID that differs in case or separators matches nothing and falls
      /// to the null or false result.
      /// </summary>
      private const string MalHWIDSW20 = @"USB_VID_041E_PID_30C2";
      private const string MalHWIDSW10 = @"USB_VID_041E_PID_30C5";
      private const string MalHWIDSW8 = @"USB_VID_041E_PID_30C4";
      private const string MalHWIDSW15 = @"USB_VID_041E_PID_30C6";
      private const string MalHWIDSW12 = @"USB_VID_041E_PID_30C7";
      private const string MalHWIDSilverbolt = @"USB_VID_041E_PID_3229";
      private const string MalHWIDZetaWireless = @"USB_VID_041E_PID_322A";
      private const string MalHWIDZetaWirelessLite = @"USB_VID_041E_PID_3228";
      private const string MalHWIDZetaUSB = @"USB_VID_041E_PID_3227";
      private const string MalHWIDU2 = @"USB_VID_041E_PID_322C";
      private const string MalHWIDUoke = @"USB_VID_041E_PID_322B";
      private const string MalHWIDMars = @"HDAUDIO_VEN_10EC_DEV_0899_SUBSYS_11020041";
      /// <summary>
      /// Starts as Apollo18, so every getter reports Apollo18 when LoadProductInfo was never called
      /// or returned false; a failed load never overwrites it.
      /// </summary>
      private static MeltazoProductID MalProductID = MeltazoProductID.Apollo18;
      /// <summary>
      /// Names handed out by GetAppID and stored into App.AppID; the MORB and Meltazo entries carry
      /// the same text.
      /// </summary>
      private static string MalAppIDMORB = "Meltazo Audio Control Panel";
      private static string MalAppIDSaturn = "Sound Blaster Recon3D PCIe Control Panel";
      private static string MalAppIDSaturnSBX = "Sound Blaster Recon3D PCIe SBX Control Panel";
      private static string MalAppIDMercury = "Sound Blaster Z-Series Control Panel";
      private static string MalAppIDSBReconi = "Sound Blaster Recon3Di Control Panel";
      private static string MalAppIDSBReconiSBX = "Sound Blaster Recon3Di SBX Control Panel";
      private static string MalAppIDMars = "Sound Blaster Audigy Fx Control Panel";
      private static string MalAppIDIronman = "Sound Blaster Recon3D Control Panel";
      private static string MalAppIDIronmanSBX = "Sound Blaster Recon3D SBX Control Panel";
      private static string MalAppIDSW20 = "Sound BlasterAxx Control Panel";
      private static string MalAppIDZeta = "Sound Blaster EVO Control Panel";
      private static string MalAppIDU2 = "Sound Blaster Omni Control Panel";
      private static string MalAppIDUoke = "Sound Blaster U-oke Control Panel";
      private static string MalAppIDApollo8 = "THX TruStudio Control Panel";
      private static string MalAppIDApollo18 = "THX TruStudio Pro Control Panel";
      private static string MalAppIDApollo28 = "Sound Blaster X-Fi MB 3 Control Panel";
      private static string MalAppIDMeltazo = "Meltazo Audio Control Panel";
      /// <summary>
      /// Stays empty until LoadProductInfo succeeds; set only after the GUID has matched a known
      /// product.
      /// </summary>
      private static string CurrentAppGUID = "";
      /// <summary>
      /// Rebuilt from scratch by SetSupportedSoftwareFlag each time LoadProductInfo succeeds.
      /// </summary>
      private static ulong SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_None;

      /// private variables to speed up the condition checking
      private static bool VarHostBasedProduct = false;
      /// <summary>
      /// Cached group memberships filled only by SetApplicationVariables; before that call every
      /// Is… and Support… method that reads them returns false, and AllowImportExportProfile
      /// returns true.
      /// </summary>
      private static bool VarUSBProduct = false;
      private static bool VarMeltazoCardProduct = false;
      private static bool VarHeadsetProduct = false;
      private static bool VarAdapterCentric = false;
      private static bool VarUIGeneration2 = false;
      private static bool VarShowXFiBrand = false;

   /// <summary>
      /// This method must be called before calling Meltazo_Initialize
      /// </summary>
      /// <returns></returns>
      public static bool LoadProductInfo()
      {
         //Check if it's valid product
         string appExeName = Util.GetAppExeNameWithoutExt();
         // The settings file name comes from the executable name, so a name of "Panel" from
         // Util.GetAppExeNameWithoutExt gives "Panel.dat".
         string appFilename = appExeName + ".dat";
         // Resolved against the application base directory rather than the current working
         // directory, so the result does not change with the start-up folder.
         string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, appFilename);

         if (File.Exists(configFile))
         {
            string defaultAppGUID = "";
            // The GUID is read from the Settings section under a fixed GUID-named key; a missing
            // key yields the empty default, which skips the switch and returns false.
            string appGUID = Util.GetIniFileString(configFile, "Settings", "6B18CF79-E415-44AF-A908-3641FB1A314E", defaultAppGUID);

            if (appGUID != "")
            {
               // Each known GUID selects exactly one product; any other value returns false before
               // App.AppID, CurrentAppGUID or the software flag are touched, leaving the earlier
               // state in place.
               switch (appGUID)
               {
                  case MalAppGUIDMORB:
                     MalProductID = MeltazoProductID.MORB;
                     break;
                  case MalAppGUIDSaturn:
                     MalProductID = MeltazoProductID.Saturn;
                     break;
                  case MalAppGUIDSaturnSBX:
                     MalProductID = MeltazoProductID.SaturnSBX;
                     break;
                  case MalAppGUIDMercury:
                     MalProductID = MeltazoProductID.Mercury;
                     break;
                  case MalAppGUIDSBReconi:
                     MalProductID = MeltazoProductID.SBReconi;
                     break;
                  case MalAppGUIDSBReconiSBX:
                     MalProductID = MeltazoProductID.SBReconiSBX;
                     break;
                  case MalAppGUIDMars:
                     MalProductID = MeltazoProductID.Mars;
                     break;
                  case MalAppGUIDIronman:
                     MalProductID = MeltazoProductID.Ironman;
                     break;
                  case MalAppGUIDIronmanSBX:
                     MalProductID = MeltazoProductID.IronmanSBX;
                     break;
                  case MalAppGUIDSW20:
                     MalProductID = MeltazoProductID.SW20;
                     break;
                  case MalAppGUIDZeta:
                     MalProductID = MeltazoProductID.Zeta;
                     break;
                  case MalAppGUIDU2:
                     MalProductID = MeltazoProductID.U2;
                     break;
                  case MalAppGUIDUoke:
                     MalProductID = MeltazoProductID.Uoke;
                     break;
                  case MalAppGUIDApollo28:
                     MalProductID = MeltazoProductID.Apollo28;
                     break;
                  case MalAppGUIDApollo18:
                     MalProductID = MeltazoProductID.Apollo18;
                     break;
                  case MalAppGUIDApollo8:
                     MalProductID = MeltazoProductID.Apollo8;
                     break;
                  case MalAppGUIDMeltazo:
                     MalProductID = MeltazoProductID.Meltazo;
                     break;
                  default: //Not supported app
                     return false;
               }

               //Set app attributes
               App.AppID = GetAppID();
               // Stored only on success, so GetAppGUID returns either the matched GUID or the
               // empty string.
               CurrentAppGUID = appGUID;

               // Must follow the MalProductID assignment, because SetSupportedSoftwareFlag
               // switches on GetMeltazoProductID; this method does not call
               // SetApplicationVariables, so callers still need to call it.
               SetSupportedSoftwareFlag();

               return true;
            }
         }

         // Reached when the .dat file is absent or the GUID value is empty.
         return false;
      }

      /// <summary>
      /// Reflects the last successful LoadProductInfo, or the Apollo18 default.
      /// </summary>
      public static MeltazoProductID GetMeltazoProductID()
      {
         return MalProductID;
      }

      public static string GetAppGUID()
      {
         return CurrentAppGUID;
      }

      /// <summary>
      /// Reads the file again on every call instead of caching, and does not depend on
      /// LoadProductInfo having run; the value comes from the General section's SoftwareID key.
      /// </summary>
      public static string GetSoftwareID()
      {
         //Check if it's valid product
         string appExeName = Util.GetAppExeNameWithoutExt();
         string appFilename = appExeName + ".dat";
         string configFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, appFilename);

         if (File.Exists(configFile))
         {
            string defaultSoftwareID = "";

            return Util.GetIniFileString(configFile, "General", "SoftwareID", defaultSoftwareID);
         }

         // Missing file gives the same empty string as a missing key.
         return "";
      }

      /// <summary>
      /// Bit mask built by SetSupportedSoftwareFlag; CTSSF_None until a product has loaded.
      /// </summary>
      public static ulong GetSupportedSoftwareFlag()
      {
         return SupportedSoftwareFlag;
      }

      /// <summary>
      /// Call this method if the product ID is loaded from the App
      /// </summary>
      public static void SetApplicationVariables()
      {
         //These variables are being accessed heavily in the application, we want to set the correct values directly to
         //avoid extra checking every time.
         VarHostBasedProduct = (MalProductID == MeltazoProductID.Apollo8 || MalProductID == MeltazoProductID.Apollo18 || MalProductID == MeltazoProductID.Apollo28);
         // The three groups are disjoint. Host-based covers Apollo8/18/28, USB covers Ironman,
         // IronmanSBX, SW20, Zeta, U2 and Uoke, and card covers Mercury, Saturn, SaturnSBX,
         // SBReconi, SBReconiSBX, Mars and MORB. Meltazo is in none of them. Example: Zeta gives
         // USB true, headset true, UIGeneration2 true, ShowXFiBrand true, and card and host-based
         // false.
         VarUSBProduct = (MalProductID == MeltazoProductID.Ironman || MalProductID == MeltazoProductID.IronmanSBX || MalProductID == MeltazoProductID.SW20 || MalProductID == MeltazoProductID.Zeta || MalProductID == MeltazoProductID.U2 || MalProductID == MeltazoProductID.Uoke);
         VarMeltazoCardProduct = (MalProductID == MeltazoProductID.Mercury || MalProductID == MeltazoProductID.Saturn || MalProductID == MeltazoProductID.SaturnSBX || MalProductID == MeltazoProductID.SBReconi || MalProductID == MeltazoProductID.SBReconiSBX || MalProductID == MeltazoProductID.Mars || MalProductID == MeltazoProductID.MORB);
         VarHeadsetProduct = (MalProductID == MeltazoProductID.Zeta);
         VarAdapterCentric = (MalProductID == MeltazoProductID.Mercury);
         // Beyond SW20 and Zeta, any product becomes generation 2 when
         // MeltazoUtil.SupportUIGeneration2() is true at the moment of this call; the result is
         // not re-evaluated later, so changes after this call go unseen.
         VarUIGeneration2 = (MalProductID == MeltazoProductID.SW20 || MalProductID == MeltazoProductID.Zeta || MeltazoUtil.SupportUIGeneration2());
         // A negative test, so every product except Saturn, SBReconi and Ironman shows the brand,
         // including their SBX variants and Meltazo.
         VarShowXFiBrand = (MalProductID != MeltazoProductID.Saturn && MalProductID != MeltazoProductID.SBReconi && MalProductID != MeltazoProductID.Ironman);
      }

      /// <summary>
      /// True for the USB and card groups only, so host-based products and Meltazo return false.
      /// </summary>
      public static bool IsCreativeProduct()
      {
         return VarUSBProduct || VarMeltazoCardProduct;
      }

      public static bool IsMeltazoCardProduct()
      {
         return VarMeltazoCardProduct;
      }

      public static bool IsUSBProduct()
      {
         return VarUSBProduct;
      }

      public static bool IsHeadsetProduct()
      {
         return VarHeadsetProduct;
      }

      public static bool IsAdapterCentric()
      {
         return VarAdapterCentric;
      }

      /// <summary>
      /// Compares MalProductID directly, so it answers correctly even before
      /// SetApplicationVariables.
      /// </summary>
      public static bool SupportDualEndpoint()
      {
         return (MalProductID == MeltazoProductID.Mercury);
      }

      /// <summary>
      /// True only for the host-based group, Apollo8, Apollo18 and Apollo28.
      /// </summary>
      public static bool SaveTHXProfileOnly()
      {
         return VarHostBasedProduct;
      }

      public static bool AllowEndpointFollowWindowsDefault()
      {
         return VarHostBasedProduct;
      }

      /// <summary>
      /// Cached value, so the SupportUIGeneration2 result is the one taken when
      /// SetApplicationVariables ran.
      /// </summary>
      public static bool IsUIGeneration2()
      {
         return VarUIGeneration2;
      }

      public static bool ShowXFiBrand()
      {
         return VarShowXFiBrand;
      }

      public static bool SupportMixerPage()
      {
         // Meltazo is added explicitly because it belongs to neither cached group; only host-based
         // products lack the mixer page.
         return VarMeltazoCardProduct || VarUSBProduct || MalProductID == MeltazoProductID.Meltazo;
      }

      public static bool SupportSoftwareInputMonitoring()
      {
         // Direct comparison covering four card products plus MORB and Meltazo; SBReconi and
         // SBReconiSBX are card products but are not included.
         return (MalProductID == MeltazoProductID.Mercury || MalProductID == MeltazoProductID.Saturn || MalProductID == MeltazoProductID.SaturnSBX || MalProductID == MeltazoProductID.Mars || MalProductID == MeltazoProductID.MORB || MalProductID == MeltazoProductID.Meltazo);
      }

      public static bool SupportSoftwarePlayStereoMix()
      {
         return (MalProductID == MeltazoProductID.Mercury);
      }

      public static bool SupportRecordingDeviceRetask()
      {
         // Constant false for every product.
         return false;
      }

      public static bool SupportEndpointBalanceControl()
      {
         // A negative test: every product except SW20 gets endpoint balance.
         return (MalProductID != MeltazoProductID.SW20);
      }

      public static bool SupportMicrophoneBalanceControl()
      {
         return (MalProductID == MeltazoProductID.Uoke);
      }

      public static bool ShowMainWindowTitle()
      {
         return VarHostBasedProduct;
      }

      public static bool ShowNoiseReductionLogo()
      {
         return (MalProductID == MeltazoProductID.SW20 || MalProductID == MeltazoProductID.Zeta);
      }

      public static bool ShowDolbyDigitalCredit()
      {
         return (MalProductID == MeltazoProductID.Ironman || MalProductID == MeltazoProductID.IronmanSBX);
      }

      /// <summary>
      /// Apollo28 is host-based but falls to the default logo; only Apollo8 and Apollo18 get their
      /// own.
      /// </summary>
      public static ImageSource GetMiniViewLogo()
      {
         switch (MalProductID)
         {
            case MeltazoProductID.Apollo8:
               return MeltazoUtil.GetResourceImageBrush("AppLogoTHX");
            case MeltazoProductID.Apollo18:
               return MeltazoUtil.GetResourceImageBrush("AppLogoTHXPro");
            default:
               return MeltazoUtil.GetResourceImageBrush("AppLogoSB");
         }
      }

      /// <summary>
      /// Products without a dedicated icon get an empty string, which callers must handle as "no
      /// resource name".
      /// </summary>
      public static string GetNotifyIconFilename()
      {
         switch (MalProductID)
         {
            case MeltazoProductID.Mercury:
            case MeltazoProductID.Mars:
               return "Meltazo.Skins.ProjectIcon.NotifyIcon_SoundBlasterZ.ico";
            case MeltazoProductID.SaturnSBX:
            case MeltazoProductID.Saturn:
            case MeltazoProductID.SBReconi:
            case MeltazoProductID.SBReconiSBX:
               return "Meltazo.Skins.ProjectIcon.NotifyIcon_SoundCore.ico";
            default:
               return "";
         }
      }

      public static string GetAppTitleLogoStyleName()
      {
         switch (MalProductID)
         {
            case MeltazoProductID.SW20:
               return "ImageStyleTitleLogoSW20";
            case MeltazoProductID.Zeta:
               return "ImageStyleTitleLogoSBGamma";
            default:
               return "ImageStyleTitleLogoSB";
         }
      }

      /// <summary>
      /// The generation 2 test runs first, so SW20 and Zeta always get the Gamma theme; before
      /// SetApplicationVariables that cached flag is false and the switch below decides instead.
      /// </summary>
      public static string GetDefaultTheme()
      {
         if (IsUIGeneration2())
            return MeltazoUtil.MalThemeGamma;

         switch (MalProductID)
         {
            // Set Uoke default theme to red
            case MeltazoProductID.Mercury:
            case MeltazoProductID.Mars:
            case MeltazoProductID.U2:
            case MeltazoProductID.Uoke:
               return MeltazoUtil.MalThemeRed;
            default:
               return MeltazoUtil.MalThemeBlue;
         }
      }

      /// <summary>
      /// Apollo28 and Meltazo do not start in mini view, though Meltazo can still toggle to it.
      /// </summary>
      public static bool StartAppWithMiniView() //Show mini view
      {
         return (MalProductID == MeltazoProductID.Apollo18 || MalProductID == MeltazoProductID.Apollo8);
      }

      public static bool CanToggleToMiniView()
      {
         return (MalProductID == MeltazoProductID.Apollo18 || MalProductID == MeltazoProductID.Apollo8 || MalProductID == MeltazoProductID.Meltazo);
      }

      public static bool SupportEncoder()
      {
         // Direct comparison: Mercury, Saturn, SaturnSBX, MORB and Meltazo only.
         return (MalProductID == MeltazoProductID.Mercury || MalProductID == MeltazoProductID.Saturn || MalProductID == MeltazoProductID.SaturnSBX || MalProductID == MeltazoProductID.MORB || MalProductID == MeltazoProductID.Meltazo);
      }

      public static bool SupportJackSetupDialog()
      {
         return (MalProductID == MeltazoProductID.SBReconi || MalProductID == MeltazoProductID.SBReconiSBX || MalProductID == MeltazoProductID.MORB || MalProductID == MeltazoProductID.Meltazo);
      }

      public static bool SupportSpeakerCalibrator()
      {
         return (MalProductID == MeltazoProductID.Mercury);
      }

      public static bool SupportSBGamingPage()
      {
         return (MalProductID == MeltazoProductID.Apollo28);
      }

      /// <summary>
      /// Inverse of the host-based flag, so before SetApplicationVariables every product,
      /// host-based ones included, reports true.
      /// </summary>
      public static bool AllowImportExportProfile()
      {
         return !VarHostBasedProduct;
      }

      public static bool CheckMicTestTurnOffSBX()
      {
         // Decided by product, while the AEC check below is decided by hardware ID.
         return (MalProductID == MeltazoProductID.Zeta);
      }

      /// <summary>
      /// Ignores the loaded product; only the Zeta USB and Wireless Lite IDs return true, and the
      /// full Zeta Wireless ID does not.
      /// </summary>
      public static bool CheckMicTestTurnOffAEC(string AHardwareID)
      {
         return (AHardwareID == MalHWIDZetaUSB || AHardwareID == MalHWIDZetaWirelessLite);
      }

      /// <summary>
      /// The ID is logged before the switch. U2 returns its image only when the hardware ID matches
      /// MalHWIDU2. Mars returns its image for any hardware ID, and every other product gets null.
      /// </summary>
      public static ImageSource GetProductLogo(string AHardwareID)
      {
         Util.PrintDebug("Product Logo: " + AHardwareID);
         switch (MalProductID)
         {
            case MeltazoProductID.U2:
               switch (AHardwareID)
               {
                  case MalHWIDU2:
                     return MeltazoUtil.GetResourceImageBrush("ImageProductU2");
                  default:
                     return null;
               }
            case MeltazoProductID.Mars:
               return MeltazoUtil.GetResourceImageBrush("ImageProductMars");
            default:
               return null;
         }
      }

      /// <summary>
      /// Ignores the loaded product and picks one of nine "ImageProduct…" resources by hardware ID;
      /// unknown IDs return null.
      /// </summary>
      public static ImageSource GetDeviceLogo(string AHardwareID)
      {
         Util.PrintDebug("Device Logo: " + AHardwareID);
         switch (AHardwareID)
         {
            case MalHWIDSW20:
               return MeltazoUtil.GetResourceImageBrush("ImageProductSW20");
            case MalHWIDSW10:
               return MeltazoUtil.GetResourceImageBrush("ImageProductSW10");
            case MalHWIDSW8:
               return MeltazoUtil.GetResourceImageBrush("ImageProductSW8");
            case MalHWIDSW15:
               return MeltazoUtil.GetResourceImageBrush("ImageProductSW15");
            case MalHWIDSW12:
               return MeltazoUtil.GetResourceImageBrush("ImageProductSW12");
            case MalHWIDZetaUSB:
               return MeltazoUtil.GetResourceImageBrush("ImageProductZetaUSB");
            case MalHWIDZetaWirelessLite:
               return MeltazoUtil.GetResourceImageBrush("ImageProductZetaWirelessLite");
            case MalHWIDZetaWireless:
               return MeltazoUtil.GetResourceImageBrush("ImageProductZetaWireless");
            case MalHWIDSilverbolt:
               return MeltazoUtil.GetResourceImageBrush("ImageProductSilverbolt");
            default:
               return null;
         }
      }

      /// <summary>
      /// Same nine hardware IDs as GetDeviceLogo but mapped to the "Image…" resources; unknown IDs
      /// also return null.
      /// </summary>
      public static ImageSource GetDeviceImageSource(string AHardwareID)
      {
         switch (AHardwareID)
         {
            case MalHWIDSW20:
               return MeltazoUtil.GetResourceImageBrush("ImageSW20");
            case MalHWIDSW10:
               return MeltazoUtil.GetResourceImageBrush("ImageSW10");
            case MalHWIDSW8:
               return MeltazoUtil.GetResourceImageBrush("ImageSW8");
            case MalHWIDSW15:
               return MeltazoUtil.GetResourceImageBrush("ImageSW15");
            case MalHWIDSW12:
               return MeltazoUtil.GetResourceImageBrush("ImageSW12");
            case MalHWIDSilverbolt:
               return MeltazoUtil.GetResourceImageBrush("ImageSilverbolt");
            case MalHWIDZetaWireless:
               return MeltazoUtil.GetResourceImageBrush("ImageZetaWireless");
            case MalHWIDZetaWirelessLite:
               return MeltazoUtil.GetResourceImageBrush("ImageZetaWirelessLite");
            case MalHWIDZetaUSB:
               return MeltazoUtil.GetResourceImageBrush("ImageZetaUSB");
            default:
               return null;
         }
      }

      /// <summary>
      /// Called by LoadProductInfo once MalProductID is set; the default branch serves Meltazo and
      /// any enum value not listed.
      /// </summary>
      private static string GetAppID()
      {
         switch (MalProductID)
         {
            case MeltazoProductID.MORB:
               return MalAppIDMORB;
            case MeltazoProductID.Saturn:
               return MalAppIDSaturn;
            case MeltazoProductID.SaturnSBX:
               return MalAppIDSaturnSBX;
            case MeltazoProductID.Mercury:
               return MalAppIDMercury;
            case MeltazoProductID.SBReconi:
               return MalAppIDSBReconi;
            case MeltazoProductID.SBReconiSBX:
               return MalAppIDSBReconiSBX;
            case MeltazoProductID.Mars:
               return MalAppIDMars;
            case MeltazoProductID.Ironman:
               return MalAppIDIronman;
            case MeltazoProductID.IronmanSBX:
               return MalAppIDIronmanSBX;
            case MeltazoProductID.SW20:
               return MalAppIDSW20;
            case MeltazoProductID.Zeta:
               return MalAppIDZeta;
            case MeltazoProductID.U2:
               return MalAppIDU2;
            case MeltazoProductID.Uoke:
               return MalAppIDUoke;
            case MeltazoProductID.Apollo8:
               return MalAppIDApollo8;
            case MeltazoProductID.Apollo18:
               return MalAppIDApollo18;
            case MeltazoProductID.Apollo28:
               return MalAppIDApollo28;
            default:
               return MalAppIDMeltazo;
         }
      }

      /// <summary>
      /// After the switch, MeltazoUtil.AddMeltazoMORBCard() can OR the MORB bit onto whatever the
      /// switch chose, so Mercury may end up with CTSSF_SBZSeriesControlPanel |
      /// CTSSF_SBMORBControlPanel.
      /// </summary>
      private static void SetSupportedSoftwareFlag()
      {
         // The reset comes first so a repeated load does not carry bits over from an earlier
         // product or an earlier MORB addition.
         SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_None;

         switch (GetMeltazoProductID())
         {
            case MeltazoProductID.SBReconi:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBRecon3DiControlPanel;
               break;
            case MeltazoProductID.SBReconiSBX:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBRecon3DiSBXControlPanel;
               break;
            case MeltazoProductID.Saturn:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBRecon3DPCIeControlPanel;
               break;
            case MeltazoProductID.SaturnSBX:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBRecon3DPCIeSBXControlPanel;
               break;
            case MeltazoProductID.Mercury:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBZSeriesControlPanel;
               break;
            case MeltazoProductID.Mars:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBAudigyFXControlPanel;
               break;
            case MeltazoProductID.MORB:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBMORBControlPanel;
               break;
            case MeltazoProductID.Ironman:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBRecon3DControlPanel;
               break;
            case MeltazoProductID.IronmanSBX:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBRecon3DSBXControlPanel;
               break;
            case MeltazoProductID.SW20:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBAxxControlPanel;
               break;
            case MeltazoProductID.Zeta:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBZetaSeriesControlPanel;
               break;
            case MeltazoProductID.U2:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBU2ControlPanel;
               break;
            case MeltazoProductID.Uoke:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBUoKeControlPanel;
               break;
            case MeltazoProductID.Apollo28:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_SBXFiMB3ControlPanel;
               break;
            case MeltazoProductID.Apollo18:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_THXTruStudioProControlPanel;
               break;
            case MeltazoProductID.Apollo8:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_THXTruStudioControlPanel;
               break;
            case MeltazoProductID.Meltazo:
               // Meltazo enables every software bit rather than a single control-panel bit.
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_All;
               break;
            default:
               SupportedSoftwareFlag = CTGetPdtLibrary.CTSSF_None;
               break;
         }

         //Special handling for Meltazo card
         if (MeltazoUtil.AddMeltazoMORBCard())
            SupportedSoftwareFlag |= CTGetPdtLibrary.CTSSF_SBMORBControlPanel;
      }
   }
}

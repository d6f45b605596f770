/*
 * Keeps a profile read from the device as its indexes, flags and effect values, and turns each
 * effect's raw parameter bytes into text once, when the effect is added, so later lookups by
 * control ID just return that text. MeltazoHWProfileUtil builds a display name from a category and
 * sub-category number out of enum member names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Meltazo
{
    /// <summary>
    /// A profile stored on the device (second UI generation): its place in the device's list, its
    /// category and sub-category, its attributes, and its effect values once read.
    /// </summary>
    public class HWProfileObject
    {
        public uint ProfileIndex;
        public uint MainIndex;
        public uint SubIndex;
        public bool IsFactoryDefault;
        public bool IsCustomizable;
        public bool IsAutoSave;
        public Byte AvatarID;
        public bool HasInitialized = false;
        public List<HWProfileEffectItem> EffectItemList = new List<HWProfileEffectItem>();

        /// <summary>
        /// The first four bytes of ParamValue are read by the declared type: bool as a signed
        /// 32-bit integer, float in the invariant culture (0.5 stays "0.5", never "0,5"), any other
        /// type as an unsigned 32-bit integer. Fewer than four bytes makes BitConverter throw, and
        /// an ID that is already in the list is appended again.
        /// </summary>
        public void AddHWProfileEffect(MeltazoControlID AID, stEffectsParamDetail ADetail)
        {
            string Value;
            switch ((CTSoundCore._etParamType)ADetail.ParamType)
            {
                case CTSoundCore._etParamType.ptyBool:
                    Value = BitConverter.ToInt32(ADetail.ParamValue, 0).ToString();
                    break;
                case CTSoundCore._etParamType.ptyFloat:
                    Value = BitConverter.ToSingle(ADetail.ParamValue, 0).ToString(CultureInfo.InvariantCulture);
                    break;
                default:
                    Value = BitConverter.ToUInt32(ADetail.ParamValue, 0).ToString();
                    break;
            }
            EffectItemList.Add(new HWProfileEffectItem { MalCtrlID = AID, ParamDetail = ADetail, ParamDetailString = Value });
        }

        public bool GetHWProfileEffectValueAsString(MeltazoControlID AID, ref string AValue)
        {
            // FindIndex takes the first match, so with a repeated ID the earlier value wins; on a
            // miss AValue keeps whatever the caller passed.
            int Index = EffectItemList.FindIndex(x => x.MalCtrlID == AID);
            if (Index < 0)
                return false;
            AValue = EffectItemList[Index].ParamDetailString;
            return true;
        }
    }

    public static class MeltazoHWProfileUtil
    {
        /// <summary>The name of a profile from its category (etProfileCategory) and sub-category, e.g. "Music" or "Dynamic Boost".</summary>
        public static string GetHWProfileName(uint AMainIndex, uint ASubIndex)
        {
            if (!Enum.IsDefined(typeof(etProfileCategory), AMainIndex))
                return "";
            // Sub-index 0 means the category alone, named by its enum member.
            if (ASubIndex == 0)
                return ((etProfileCategory)AMainIndex).ToString();

            string SubName;
            // A sub-index that is no member of its enum gives digits from ToString, which hold no
            // "SubCategory" marker, so the result is "".
            switch ((etProfileCategory)AMainIndex)
            {
                case etProfileCategory.Movie: SubName = ((etProfileMovieIndex)ASubIndex).ToString(); break;
                case etProfileCategory.Music: SubName = ((etProfileMusicIndex)ASubIndex).ToString(); break;
                case etProfileCategory.Gaming: SubName = ((etProfileGameIndex)ASubIndex).ToString(); break;
                default: SubName = ((etProfileCommIndex)ASubIndex).ToString(); break;
            }
            int Pos = SubName.IndexOf("SubCategory");
            if (Pos < 0)
                return "";
            SubName = SubName.Substring(Pos + "SubCategory".Length);
            // The loop walks backwards and stops before index 0, so an insert never shifts a
            // character still to be checked and no space goes in front; "SubCategoryDynamicBoost"
            // gives "DynamicBoost", then "Dynamic Boost".
            for (int i = SubName.Length - 1; i > 0; i--)
            {
                if (char.IsUpper(SubName[i]))
                    SubName = SubName.Insert(i, " ");
            }
            return SubName;
        }
    }
}

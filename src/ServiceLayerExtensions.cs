namespace Telnedex.ServiceTypes
{
    #region Using Directives
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    #endregion

    public static class ServiceLayerExtensions
    {
        /// <summary>
        /// Only the first suffix that matches is removed, so the order of this list decides which
        /// one goes when a name ends with more than one of them.
        /// </summary>
        private static string[] colorCodes =
        {
            "_AMB",
            "_BLK",
            "_BLU",
            "_CST",
            "_GRN",
            "_GRY",
            "_IVR",
            "_ORG",
            "_RED",
            "_WHT",
            "_YEL",
            
            "-AMB",
            "-BLK",
            "-BLU",
            "-CST",
            "-GRN",
            "-GRY",
            "-IVR",
            "-ORG",
            "-RED",
            "-WHT",
            "-YEL",
        };

        /// <summary>
        /// materialName must be non-null. EndsWith is case-sensitive here, so "ASA_IVR" becomes
        /// "ASA" but "ASA_ivr" is left as it is.
        /// </summary>
        public static string TrimColorCode(this string materialName)
        {
            string newname = materialName;
            foreach (string color in colorCodes)
            {
                if (newname.EndsWith(color))
                {
                    // The match is the last occurrence because the name ends with it, so this cuts
                    // exactly the suffix.
                    newname = newname.Substring(0, newname.LastIndexOf(color));
                    break;
                }
            }

            return newname;
        }

        public static bool MachineModelMaterialMatchesJobModelMaterial(this string materialNameMachine, string materialNameJob)
        {
            string newname = materialNameMachine;
            // " HR" must come off first, because a color code is only removed when it ends the
            // name. For example, "P401_BLK HR" becomes "P401_BLK", then "P401", then "P400".
            if (newname.EndsWith(" HR"))
            {
                // Trim HR off
                newname = newname.Substring(0, newname.Length - 3);
            }

            // The RIPs do not populate the color code from the machine and job.  Let's strip that off for now.
            // What is weird is that it is present when printing.
            newname = newname.TrimColorCode();

            // adding on the end of VeroClear slices is different from machine Name
            if (newname.EndsWith("v2"))
            {
                newname = newname.Substring(0, (newname.Length - 2));
            }

            // ABS-M30, AMB-M30, BLK-M30
            if (newname.StartsWith("M30"))
            {
                newname = "ABS-M30";
            }

            // VeroClear_PC-ABS, VeroPureWhite_PC-ABS
            if (newname.StartsWith("PCABS"))
            {
                newname = "PC-ABS";
            }

            // materials are differently named in Job and SDM
            if (newname.StartsWith("ULTM-BLK"))
            {
                newname = "ULTM-BLK";
            }
            else if (newname.StartsWith("ULT"))
            {
                // Any other name starting with ULT is treated as ULT9085.
                newname = "ULT9085";
            }

            if (newname.StartsWith("P401"))
            {
                newname = "P400";
            }

            if (newname.StartsWith("P501"))
            {
                newname = "P500";
            }

            // ToLower makes the comparison ignore case, and it uses the current culture.
            return newname.ToLower() == materialNameJob.ToLower();
        }

        /// <summary>
        /// Unlike the model match, no color code is removed and no prefix is mapped to another
        /// name.
        /// </summary>
        public static bool MachineSupportMaterialMatchesJobSupportMaterial(this string materialNameMachine, string materialNameJob)
        {
            string newname = materialNameMachine;

            if (newname.EndsWith(" HR"))
            {
                // Trim HR off
                newname = newname.Substring(0, newname.Length - 3);
            }

            // adding on the end of VeroClear slices is different from machine Name
            if (newname.EndsWith("v2"))
            {
                newname = newname.Substring(0, (newname.Length - 2));
            }

            return newname.ToLower() == materialNameJob.ToLower();
        }

        /// <summary>
        /// Only the job tip name is cut. Everything from its first "SR" is dropped, so "T12SR30"
        /// becomes "T12", while the machine tip name is compared whole.
        /// </summary>
        public static bool MachineSupportTipMatchesJobSupportTip(this string tipNameMachine, string tipNameJob)
        {
            // Support Tip strings are not comparable yet
            string newname = tipNameJob;
            if (newname.Contains("SR"))
            {
                newname = newname.Substring(0, newname.IndexOf("SR"));
            }

            return tipNameMachine.ToLower() == newname.ToLower();
        }

        /// <summary>
        /// Null and empty count as equal. Otherwise the comparison is ordinal and case-sensitive,
        /// so "a" and "A" differ.
        /// </summary>
        public static bool StringsDiff(this string s1, string s2)
        {
            bool differ = false;

            if (string.IsNullOrEmpty(s1) && string.IsNullOrEmpty(s2))
            {
                differ = false; // both are empty
            }
            else if ((!string.IsNullOrEmpty(s1) && string.IsNullOrEmpty(s2)) ||
                     (string.IsNullOrEmpty(s1) && !string.IsNullOrEmpty(s2)))
            {
                differ = true; // one is empty
            }
            else
            {
                differ = s1 != s2;
            }

            return differ;
        }
    }
}

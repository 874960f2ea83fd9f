/*
 * Holds a two-part version number, main and sub, read from text such as "3.12" and compared with
 * operators. set resets both parts to zero and fills them only when the text before and after the
 * first dot both parse as integers, and it returns whether that worked. Every comparison operator
 * returns false when either side is null, so == and != can both be false at once.
 */
using System;

namespace Jalranix.ZALRERIO;

public class ItVersion
{
    public int mainVersion { get; set; }

    public int subVersion { get; set; }

    public ItVersion()
    {
        this.mainVersion = 0;
        this.subVersion = 0;
    }

    public ItVersion(int iMainVersion, int iSubVersion)
    {
        this.mainVersion = iMainVersion;
        this.subVersion = iSubVersion;
    }

    public ItVersion(string sVersion) => this.set(sVersion);

    public bool set(string sVersion)
    {
        this.mainVersion = 0;
        this.subVersion = 0;
        if (sVersion != null && sVersion.Length > 0)
        {
            // Example: "3.12" has its dot at 1, giving main "3" and sub "12"; "3", "3.", "a.1" and
            // "1.2.3" leave 0.0 and return false.
            int dotIndex = sVersion.IndexOf(".");
            if (dotIndex >= 0 && dotIndex < sVersion.Length)
            {
                string mainText = sVersion.Substring(0, dotIndex);
                string subText = sVersion.Substring(dotIndex + 1);
                if (int.TryParse(mainText, out int main) && int.TryParse(subText, out int sub))
                {
                    this.mainVersion = main;
                    this.subVersion = sub;
                    return true;
                }
            }
        }
        return false;
    }

    public override string ToString() => this.mainVersion.ToString() + "." + this.subVersion.ToString();

    public static bool operator <(ItVersion version1, ItVersion version2)
    {
        // Main part decides first and sub only on a tie: 2.9 < 3.0, and 3.1 < 3.12 because 1 < 12.
        return !(version1 is null | version2 is null) && (version1.mainVersion < version2.mainVersion || version1.mainVersion == version2.mainVersion && version1.subVersion < version2.subVersion);
    }

    public static bool operator ==(ItVersion version1, ItVersion version2)
    {
        return !(version1 is null | version2 is null) && version1.Equals(version2);
    }

    /// <summary>
    /// Any object that is not an ItVersion, including null, is unequal.
    /// </summary>
    public override bool Equals(object obj) => !(obj is ItVersion itVersion) ? false : this.mainVersion == itVersion.mainVersion && this.subVersion == itVersion.subVersion;

    /// <summary>
    /// A constant hash keeps versions that Equals calls equal in the same hash bucket.
    /// </summary>
    public override int GetHashCode() => 0;

    public static bool operator !=(ItVersion version1, ItVersion version2)
    {
        return !(version1 is null | version2 is null) && !(version1 == version2);
    }

    public static bool operator >(ItVersion version1, ItVersion version2)
    {
        // Greater means neither less nor equal, e.g. 3.2 > 3.1.
        return !(version1 is null | version2 is null) && !(version1 < version2) && !(version1 == version2);
    }

    public static bool operator >=(ItVersion version1, ItVersion version2)
    {
        return !(version1 is null | version2 is null) && !(version1 < version2);
    }

    public static bool operator <=(ItVersion version1, ItVersion version2)
    {
        // Defined as not greater, so 3.1 <= 3.1 and 3.0 <= 3.1 both hold.
        return !(version1 is null | version2 is null) && !(version1 > version2);
    }
}

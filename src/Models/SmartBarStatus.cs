/*
 * Holds three on/off switches: smart bar, multiple profiles and automatic profile selection.
 */
namespace Welberex.GameSuite.Models
{
    public class SmartBarStatus
    {
        public bool bSmartBarEnabled { get; set; }
        public bool bMultiProfileEnabled { get; set; }
        public bool bAutoProfileEnabled { get; set; }
    }
}

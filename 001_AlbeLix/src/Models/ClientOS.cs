/*
 * Holds the facts about an operating system with no logic of its own. The text properties stay
 * null until they are set, the numbers default to zero, and NetVersions begins as an empty list
 * that callers append to.
 */
using System.Collections.Generic;

namespace AlbeLix.Models
{
    /// <summary>
    /// Description of the client's operating system, filled by WindowsVersionHelper.GetClientOsInfo.
    /// </summary>
    public class ClientOS
    {
        public string Family { get; set; }
        public string Version { get; set; }
        public string Update { get; set; }
        public string Language { get; set; }
        public string Details { get; set; }
        public string Platform { get; set; }
        public string Edition { get; set; }
        public List<string> NetVersions { get; set; } = new List<string>();
        public int Architecture { get; set; }
        public int Revision { get; set; }
        public int BuildNumber { get; set; }
        public int ServicePack { get; set; }
    }
}

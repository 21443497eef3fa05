/*
 * Describes one discovered device and compares replies field by field, so duplicate replies can be
 * detected in collections.
 */
namespace Cyteza.Ets.Inside.Discovery
{
    using System;

    public class SearchResponse : IEquatable<SearchResponse>
    {
        public string DeviceName { get; set; }

        public string DeviceIpAdressString { get; set; }

        public string DeviceMacAdressString { get; set; }

        public UInt16 Port { get; set; }

        public string ProjectName { get; set; }

        public bool Equals(SearchResponse other)
        {
            if (other == null)
            {
                return false;
            }
            // All five fields must match. Strings compare ordinally, and two nulls count as equal.
            return this.StringEquals(this.DeviceName, other.DeviceName)
                   && this.StringEquals(this.DeviceIpAdressString, other.DeviceIpAdressString)
                   && this.Port == other.Port
                   && this.StringEquals(this.DeviceMacAdressString, other.DeviceMacAdressString)
                   && this.StringEquals(this.ProjectName, other.ProjectName);
        }

        private bool StringEquals(string first, string second)
        {
            if (first == null)
            {
                return second == null;
            }
            return first.Equals(second);
        }

        /// <summary>
        /// Falls back to a fixed label when ProjectName is null or empty.
        /// </summary>
        public string EtsInsideServerName => !string.IsNullOrEmpty(this.ProjectName) ? this.ProjectName : "ETS Inside Server";
    }
}

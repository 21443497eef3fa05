using System;
using Newtonsoft.Json;

namespace Cyteza.Ets.Inside.CommonUI.Storage
{
    /// <summary>
    /// A server to connect to: its name, if known, and the address of its web app.
    /// </summary>
    public class ConnectionInfo
    {
        public string Name { get; set; }

        public Uri FullUrl { get; set; }

        [JsonIgnore]
        public string Description => string.IsNullOrEmpty(Name) ? FullUrl.Authority : $"{Name} ({FullUrl.Authority})";
    }
}

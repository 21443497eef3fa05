namespace Cyteza.Ets.Inside.Discovery
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class DiscoveryListExtension
    {
        public static void Merge(this IList<SearchResponse> self, string hostname, SearchResponse newItem)
        {
            Merge(
                hostname,
                newItem,
                () =>
                    {
                        AppendToEnd(self, newItem);
                    },
                () =>
                    {
                        InsertBeforeFirstRemoteEntry(self, newItem, hostname);
                    },
                () =>
                    {
                        InsertAtTop(self, newItem);
                    });
            PurgeLoopbackEntriesIfOtherResults(self);
        }

        /// <summary>
        /// IsRemoteResponse and IsHostResponse are exact complements on DeviceName, so each new
        /// item is handled by one of the three actions.
        /// </summary>
        private static void Merge(
            string hostname,
            SearchResponse newItem,
            Action onIsRemoteResponse,
            Action onIsHostResponse,
            Action onIsLoopbackResponse)
        {
            if (IsRemoteResponse(hostname).Invoke(newItem))
            {
                onIsRemoteResponse();
                return;
            }
            if (!IsHostResponse(hostname).Invoke(newItem))
            {
                return;
            }
            if (IsLoopbackResponse(newItem))
            {
                onIsLoopbackResponse();
                return;
            }
            onIsHostResponse();
        }

        private static void InsertAtTop(IList<SearchResponse> self, SearchResponse newItem)
        {
            self.Insert(0, newItem);
        }

        private static void AppendToEnd(IList<SearchResponse> self, SearchResponse newItem)
        {
            self.Add(newItem);
        }

        private static void InsertBeforeFirstRemoteEntry(IList<SearchResponse> self, SearchResponse newItem, string hostname)
        {
            // Host entries land after earlier host entries and before the first remote one. With
            // no remote entry, FirstOrDefault gives null, IndexOf returns -1, and the item is
            // appended.
            int index = self.IndexOf(self.FirstOrDefault(IsRemoteResponse(hostname)));
            if (index == -1)
            {
                AppendToEnd(self, newItem);
                return;
            }
            self.Insert(index, newItem);
        }

        private static void PurgeLoopbackEntriesIfOtherResults(ICollection<SearchResponse> self)
        {
            if (self.All(IsLoopbackResponse))
            {
                return;
            }
            while (self.Remove(self.FirstOrDefault(IsLoopbackResponse)))
            {
            }
        }

        private static bool IsLoopbackResponse(SearchResponse r)
        {
            return r.DeviceIpAdressString == "127.0.0.1";
        }

        private static Func<SearchResponse, bool> IsHostResponse(string hostName)
        {
            return r => r.DeviceName == hostName;
        }

        private static Func<SearchResponse, bool> IsRemoteResponse(string hostName)
        {
            return r => r.DeviceName != hostName;
        }
    }
}

/*
 * Wraps one SearchResponse, which only the constructor sets.
 */
namespace Cyteza.Ets.Inside.Discovery
{
    public class DiscoveryEventArgs
    {
        public DiscoveryEventArgs(SearchResponse result)
        {
            this.Result = result;
        }

        public SearchResponse Result { get; private set; }
    }
}

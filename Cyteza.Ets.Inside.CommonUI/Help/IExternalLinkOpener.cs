/*
 * Holds a constant help address and declares a contract for opening a link string.
 */
namespace Cyteza.Ets.Inside.CommonUI.Help
{
    public static class HelpSettings
    {
        public const string HelpUri = "https://support.vendor.example/hc/en-us/categories/help";
    }

    public interface IExternalLinkOpener
    {
        void OpenLink(string link);
    }
}

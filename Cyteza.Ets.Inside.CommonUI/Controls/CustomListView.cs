/*
 * A ListView subtype that adds no members here.
 */
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Controls
{
    public class CustomListView : ListView
    {
    }
}

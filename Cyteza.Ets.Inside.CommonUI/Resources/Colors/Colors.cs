using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Resources.Colors
{
    /// <summary>
    /// 01 is the lightest shade; 03 lies between it and the base.
    /// </summary>
    public static class Colors
    {
        public static readonly Color InsideDeviceColor = Color.FromHex("#2B4C7E");

        public static readonly Color InsideDeviceColor01 = Color.FromHex("#E3E9F2");

        public static readonly Color InsideDeviceColor03 = Color.FromHex("#5B7DB1");
    }
}

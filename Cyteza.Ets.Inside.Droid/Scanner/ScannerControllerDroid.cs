/*
 * Inflates a native overlay for the scanner's barcode scanner, wires its stop button to stop
 * scanning, and later shows an error message in that same overlay. ConfigurateOverlay must run
 * first, because InvalidQrCodeScanned reads the view that it stores.
 */
using Android.Widget;
using Cyteza.Ets.Inside.CommonUI.Views.Scanner;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(Cyteza.Ets.Inside.Droid.Scanner.ScannerControllerDroid))]

namespace Cyteza.Ets.Inside.Droid.Scanner
{
    class ScannerControllerDroid : IScannerCustomOverlayController
    {
        Android.Views.View _customOverlay;

        public void ConfigurateOverlay(CommonUI.Views.Scanner.Scanner scanner)
        {
            _customOverlay = Android.Views.LayoutInflater.FromContext(CrossCurrentActivity.Current.AppContext).Inflate(Resource.Layout.CustomOverlayLayout, null);
            // Each call inflates a new view and attaches a new handler, so handlers never pile up
            // on a single button.
            _customOverlay.FindViewById<Button>(Resource.Id.stop_scan_button).Click += (s, a) =>
            {
                scanner.StopScanning();
            };
            scanner.MobileBarcodeScanner.CustomOverlay = _customOverlay;
        }

        public void InvalidQrCodeScanned()
        {
            var overlayMessage = _customOverlay.FindViewById<TextView>(Resource.Id.overlay_message);
            overlayMessage.SetBackgroundResource(Resource.Drawable.custom_scanner_message_shape);
            overlayMessage.SetText("QR code could not be scanned", TextView.BufferType.Normal);
        }
    }
}

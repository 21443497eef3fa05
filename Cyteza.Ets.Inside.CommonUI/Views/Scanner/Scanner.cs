/*
 * Runs a ZXing scan for the web page. It configures the custom overlay and hides the caller's
 * view. While a code reads with empty text it tells the overlay and scans again; a cancelled scan
 * returns null and ends the loop. The view is then shown again, and any text is passed to the page
 * as a script call.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using ZXing.Mobile;

namespace Cyteza.Ets.Inside.CommonUI.Views.Scanner
{
    /// <summary>
    /// Scans with the platform's overlay until a code with text is read or scanning is stopped, and
    /// hands the text to the page's ScanResultFunction.
    /// </summary>
    public class Scanner : IScanner
    {
        public const string ScanResultFunction = "onCertificateScanned";

        public MobileBarcodeScanner MobileBarcodeScanner { get; } = new MobileBarcodeScanner();

        public async void Scan(Action<bool> setIsVisible, Action<string> evalute, string topText = "", string bottomText = "")
        {
            var overlayController = DependencyService.Get<IScannerCustomOverlayController>();
            MobileBarcodeScanner.UseCustomOverlay = true;
            MobileBarcodeScanner.TopText = topText;
            MobileBarcodeScanner.BottomText = bottomText;
            overlayController.ConfigurateOverlay(this);
            setIsVisible(false);

            var result = await MobileBarcodeScanner.Scan();
            while (result != null && string.IsNullOrEmpty(result.Text))
            {
                overlayController.InvalidQrCodeScanned();
                result = await MobileBarcodeScanner.Scan();
            }

            setIsVisible(true);
            if (result != null)
            {
                // JsonConvert.ToString quotes and escapes the text, so abc"d yields
                // onCertificateScanned("abc\"d"); as one JavaScript string literal.
                evalute($"{ScanResultFunction}({JsonConvert.ToString(result.Text)});");
            }
        }

        public void StopScanning()
        {
            MobileBarcodeScanner.Cancel();
        }
    }
}

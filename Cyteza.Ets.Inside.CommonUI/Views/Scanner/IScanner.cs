/*
 * Declares scanning with visibility and result callbacks, plus an overlay controller configured by
 * a scanner.
 */
using System;

namespace Cyteza.Ets.Inside.CommonUI.Views.Scanner
{
    public interface IScanner
    {
        void Scan(Action<bool> setIsVisible, Action<string> evalute, string topText = "", string bottomText = "");
    }

    public interface IScannerCustomOverlayController
    {
        void ConfigurateOverlay(Scanner scanner);

        void InvalidQrCodeScanned();
    }
}

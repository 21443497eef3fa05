// Stand-in for ZXing.Net.Mobile's MobileBarcodeScanner, which is not served: it is the camera.
// Scan() gives the code held in front of it, the next line of the text file that the environment
// variable ZXING_CAMERA_CODES names (an empty line is a code with no text). With no such file there
// is no camera and it gives null; otherwise it waits for the next line until Cancel(), then gives null.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public const string CodesFileVariable = "ZXING_CAMERA_CODES";

        private static int _linesRead;

        private volatile bool _cancelled;

        public bool UseCustomOverlay { get; set; }

        public object CustomOverlay { get; set; }

        public string TopText { get; set; }

        public string BottomText { get; set; }

        public static void Initialize(object application)
        {
        }

        public Task<Result> Scan()
        {
            return Task.Run(async () =>
            {
                var path = Environment.GetEnvironmentVariable(CodesFileVariable);
                while (!_cancelled && File.Exists(path))
                {
                    var lines = File.ReadAllLines(path);
                    var next = _linesRead;
                    if (next < lines.Length && Interlocked.CompareExchange(ref _linesRead, next + 1, next) == next)
                    {
                        return new Result(lines[next], null, null, BarcodeFormat.QR_CODE);
                    }
                    await Task.Delay(50);
                }
                return null;
            });
        }

        public void Cancel()
        {
            _cancelled = true;
        }
    }
}

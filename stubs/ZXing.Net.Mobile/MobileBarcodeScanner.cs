// Stand-in for ZXing.Net.Mobile's MobileBarcodeScanner, which is not served: it is the camera.
// Scan() gives the code held in front of it, the next line of the text file that the environment
// variable ZXING_CAMERA_CODES names (an empty line is a code with no text). With no such file there
// is no camera and it gives null; otherwise it waits for the next line until Cancel(), then gives null.
// Another file named starts again at its first line.
using System;
using System.IO;
using System.Threading.Tasks;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public const string CodesFileVariable = "ZXING_CAMERA_CODES";

        private static readonly object Camera = new object();

        private static string _codesFile;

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
                    lock (Camera)
                    {
                        if (path != _codesFile)
                        {
                            _codesFile = path;
                            _linesRead = 0;
                        }
                        if (_linesRead < lines.Length)
                        {
                            return new Result(lines[_linesRead++], null, null, BarcodeFormat.QR_CODE);
                        }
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

/*
 * Wraps a script string in a Java object that Android can call back with the result of a WebView
 * evaluation.
 */
using Android.Webkit;
using Java.Lang;
using Exception = System.Exception;

namespace Cyteza.Ets.Inside.Droid.Custom_Renderer
{
    public class EvaluationCallback : Object, IValueCallback
    {
        private readonly string _script;

        public EvaluationCallback(string script)
        {
            _script = script;
        }

        public void OnReceiveValue(Object value)
        {
        }
    }
}

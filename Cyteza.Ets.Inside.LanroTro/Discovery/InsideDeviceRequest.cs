/*
 * Wraps one free-text Message string; nothing here sets or checks it.
 */
namespace Cyteza.Ets.Inside.LanroTro.Discovery
{
	public class InsideDeviceRequest
	{
		public string Message { get; set; }
	}
}

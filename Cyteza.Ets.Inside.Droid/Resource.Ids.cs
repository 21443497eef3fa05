namespace Cyteza.Ets.Inside.Droid {
	
	// The ids of the resources in Resources/, numbered as aapt numbers them; aapt can't make them
	// here, as it needs the Android platform's android.jar.
	public partial class Resource {
		
		public partial class Drawable {
			
			public const int custom_scanner_message_shape = 2130837504;
		}
		
		public partial class Id {
			
			public const int overlay_message = 2131034112;
			
			public const int stop_scan_button = 2131034113;
		}
		
		public partial class Layout {
			
			public const int CustomOverlayLayout = 2130903040;
		}
		
		public partial class Style {
			
			public const int Styles_Splash = 2130968576;
		}
	}
}

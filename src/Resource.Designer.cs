#pragma warning disable 1591

namespace ProductQualityControlLog {
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
		}
		
		public partial class Attribute {
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int plusbutton = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int plusbutton_disabled = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int AlarmIcon = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int Beeping = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int CalendarIcon = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int DeleteIcon = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int Gradient = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int NorvoTraLogo = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int RoosterCrow = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int SoundIcon = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int SplashScreen = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int StopIcon = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int TempIcon = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int TimeIcon = 2130837517;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f070006
			public const int button_add = 2131099654;
			
			// aapt resource value: 0x7f070014
			public const int Beep = 2131099668;
			
			// aapt resource value: 0x7f07000b
			public const int endtime_text = 2131099659;
			
			// aapt resource value: 0x7f070011
			public const int timer_item_listview = 2131099665;
			
			// aapt resource value: 0x7f07000d
			public const int menu_button = 2131099661;
			
			// aapt resource value: 0x7f070013
			public const int NoSound = 2131099667;
			
			// aapt resource value: 0x7f07000f
			public const int button_addnewfragment_open = 2131099663;
			
			// aapt resource value: 0x7f07000e
			public const int button_date = 2131099662;
			
			// aapt resource value: 0x7f070007
			public const int desc_text = 2131099655;
			
			// aapt resource value: 0x7f070000
			public const int product_spinner = 2131099648;
			
			// aapt resource value: 0x7f070008
			public const int quantity_text = 2131099656;
			
			// aapt resource value: 0x7f070003
			public const int QuantityLabel = 2131099651;
			
			// aapt resource value: 0x7f070004
			public const int quantity_edit = 2131099652;
			
			// aapt resource value: 0x7f070015
			public const int Rooster = 2131099669;
			
			// aapt resource value: 0x7f070010
			public const int StopImagePlaceHolder = 2131099664;
			
			// aapt resource value: 0x7f07000c
			public const int stop_button = 2131099660;
			
			// aapt resource value: 0x7f07000a
			public const int checkedtemp_text = 2131099658;
			
			// aapt resource value: 0x7f070001
			public const int addnewFragment_temperature_text = 2131099649;
			
			// aapt resource value: 0x7f070002
			public const int temperature_edit = 2131099650;
			
			// aapt resource value: 0x7f070009
			public const int checkedtime_text = 2131099657;
			
			// aapt resource value: 0x7f070005
			public const int unit_text = 2131099653;
			
			// aapt resource value: 0x7f070012
			public const int version_label = 2131099666;
			
			// aapt resource value: 0x7f070016
			public const int addnewFragment_degrees = 2131099670;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public const int AddNewLogFragment = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int ListViewTimerItem = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int Main = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int Menu = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int start_dropdown_item = 2130903044;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Menu {
			
			// aapt resource value: 0x7f080000
			public const int PopupMenu = 2131230720;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public partial class Raw {
			
			// aapt resource value: 0x7f040000
			public const int PotOn = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int timesUp = 2130968577;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f050001
			public const int ProductPrompt = 2130968577;
			
			// aapt resource value: 0x7f050000
			public const int app_name = 2130968576;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Style {
			
			// aapt resource value: 0x7f060000
			public const int Theme_Splash = 2131034112;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591

// Stand-in for the phone's launcher: hands the app's assembly to the Android stand-in device,
// which launches it and reads typed commands from standard input. See the README.
Android.StandIn.Device.Run(typeof(ProductQualityControlLog.MainActivity).Assembly, System.Console.In, System.Console.Out);

/*
 * Reads Android display metrics and build identifiers once, through JNI in the static constructor,
 * and exposes them as static properties. isAndroidPhone turns the pixel counts and DPI into a
 * screen diagonal in inches and reports a phone when that diagonal is 6 inches or less.
 */
using UnityEngine;

public class DisplayMetricsForDevice {

	public static float androidDevSize;
	static float screenWidth;
	static float screenHeight;

	public static string model {
			get;
			protected set;
		}
		public static string product {
			get;
			protected set;
		}
		public static string device {
			get;
			protected set;
		}
	public static float Density {
			get;
			protected set;
		}
	public static int DensityDPI {
			get;
			protected set;
		}
	    public static int HeightPixels {
			get;
			protected set;
		}
	    public static int WidthPixels {
			get;
			protected set;
		}
	    public static float ScaledDensity {
			get;
			protected set;
		}
	    public static float XDPI {
			get;
			protected set;
		}
	    public static float YDPI {
			get;
			protected set;
		}

	static DisplayMetricsForDevice ()
    {
		// On any other platform the properties keep their default values.
		if(Application.platform != RuntimePlatform.Android)
			return;
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaClass displayMetricsClass = new AndroidJavaClass("android.util.DisplayMetrics"))
        using (AndroidJavaObject displayMetrics = new AndroidJavaObject("android.util.DisplayMetrics"))
        using (AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject windowManager = currentActivity.Call<AndroidJavaObject>("getWindowManager"))
        using (AndroidJavaObject defaultDisplay = windowManager.Call<AndroidJavaObject>("getDefaultDisplay"))
        {
            // getMetrics fills the passed DisplayMetrics object in place, so its fields are read
            // only after this call.
            defaultDisplay.Call("getMetrics", displayMetrics);

            Density = displayMetrics.Get<float>("density");
            DensityDPI = displayMetrics.Get<int>("densityDpi");
            HeightPixels = displayMetrics.Get<int>("heightPixels");
            WidthPixels = displayMetrics.Get<int>("widthPixels");
            ScaledDensity = displayMetrics.Get<float>("scaledDensity");
            XDPI = displayMetrics.Get<float>("xdpi");
            YDPI = displayMetrics.Get<float>("ydpi");
        }

        using (AndroidJavaClass buildClass = new AndroidJavaClass("android.os.Build"))
        using (AndroidJavaObject buildObject = new AndroidJavaObject("android.os.Build"))
        {
            // MODEL, PRODUCT and DEVICE are static fields of android.os.Build.
            model = buildObject.GetStatic<string>("MODEL");
            product = buildObject.GetStatic<string>("PRODUCT");
            device = buildObject.GetStatic<string>("DEVICE");
        }
    }

	public static bool isAndroidPhone() {
		
		// Pixels divided by dots per inch gives each side in inches.
		screenWidth = WidthPixels/XDPI;
		screenHeight = HeightPixels/YDPI;
		// As an example, 1080 by 1920 pixels at 400 dpi gives sides of 2.7 and 4.8 inches, so the
		// diagonal is sqrt(7.29 + 23.04), about 5.51, and the method returns true.
		androidDevSize = Mathf.Sqrt((Mathf.Pow(screenWidth, 2))+(Mathf.Pow(screenHeight, 2)));
		
		// A diagonal of exactly 6 still counts as a phone, because only values above 6 return
		// false.
		if (androidDevSize > 6) {
			return false;
		}
		return true;
	}
}

// Stand-in for Unity's yield instructions, engine enums and script attributes.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Done when its level load (or other work) has finished; a coroutine yielding it waits until then.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, AutoRotation = 5 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class HideInInspector : Attribute { }
	public sealed class RPC : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type requiredComponent;
		/// <summary>
		/// This stub takes a single required type; Unity's RequireComponent also has constructors
		/// taking two or three types.
		/// </summary>
		public RequireComponent(Type requiredComponent) { this.requiredComponent = requiredComponent; }
	}
}

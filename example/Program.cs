// The engine's part: loads a scene, runs frames and turns typed commands into what a player or a device would send.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
	/// <summary>
	/// --data DIR sets the persistent data path, made absolute; any other argument is the scene
	/// name, so the last one wins, default Garage. A trailing --data becomes the scene name.
	/// </summary>
	static void Main(string[] args)
	{
		string scene = "Garage";
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length) EngineHost.PersistentDataPath = Path.GetFullPath(args[++i]);
			else scene = args[i];
		}
		Directory.CreateDirectory(EngineHost.PersistentDataPath);
		EngineHost.Reset();
		EngineHost.LoadScene(scene);
		string line;
		// Reading stops at end of input, on quit or when the host requests a quit; PlayerPrefs is
		// saved after any of these.
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			// A failing command prints its message and reading goes on; an error inside a
			// reflected call shows its inner message.
			try { if (!Run(line)) break; }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
		}
		PlayerPrefs.Save();
	}

	static bool Run(string line)
	{
		// Runs of spaces collapse; rest rejoins the words from the third on, e.g. 'set Slider 0.5'
		// gives '0.5'. A missing word throws.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = w.Length > 2 ? string.Join(" ", w.Skip(2)) : "";
		// Commands that break run one frame after acting; load, wait, show and unknown commands
		// skip that frame, and quit ends the loop.
		switch (w[0])
		{
		case "quit": return false;
		case "load": EngineHost.LoadScene(w[1]); return true;
		case "wait": EngineHost.Run(float.Parse(w[1])); return true;
		case "key": EngineHost.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
		case "click": Get(w[1]).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); break;
		case "send":
			// From the fourth word on, the words go as one string argument; a missing receiver
			// makes Unity log an error.
			if (w.Length > 3) Get(w[1]).SendMessage(w[2], string.Join(" ", w.Skip(3)), SendMessageOptions.RequireReceiver);
			else Get(w[1]).SendMessage(w[2], SendMessageOptions.RequireReceiver);
			break;
		case "set": Set(Get(w[1]), rest); break;
		case "call": Console.WriteLine("=> " + Call(w[1], w[2], w.Skip(3).ToArray())); break;
		case "touch":
			// touch PHASE X Y [DX DY]: one finger this frame, as the device reports it
			var t = new Touch { phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), w[1], true), position = new Vector2(float.Parse(w[2]), float.Parse(w[3])) };
			if (w.Length > 5) t.deltaPosition = new Vector2(float.Parse(w[4]), float.Parse(w[5]));
			EngineHost.Touches.Add(t);
			break;
		case "accel": EngineHost.Acceleration = new Vector3(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3])); break;
		case "show": Show(w.Length > 1 ? Get(w[1]).transform : null); return true;
		default: Console.WriteLine("unknown command: " + w[0]); return true;
		}
		EngineHost.Frame();
		return true;
	}

	static GameObject Get(string path)
	{
		GameObject go = EngineHost.Find(path);
		if (go == null) throw new Exception("no object " + path);
		return go;
	}

	// sets the first control on the object that has a value (slider, toggle, input); its setter fires the change callbacks
	static void Set(GameObject go, string value)
	{
		// Takes the first component, in GetComponents order, with a public writable instance
		// property named value, converting the text to its type.
		foreach (Component c in go.GetComponents<Component>())
		{
			PropertyInfo p = c.GetType().GetProperty("value", BindingFlags.Public | BindingFlags.Instance);
			if (p != null && p.CanWrite) { p.SetValue(c, Convert(value, p.PropertyType)); return; }
		}
		throw new Exception("nothing to set on " + go.name);
	}

	// call PATH COMPONENT.METHOD ARGS; PATH "-" calls a static member of the named type
	static object Call(string path, string member, string[] args)
	{
		// Split at the last dot, e.g. 'Car.CreateCar' gives type Car and name CreateCar; a member
		// with no dot throws.
		int dot = member.LastIndexOf('.');
		string typeName = member.Substring(0, dot), name = member.Substring(dot + 1);
		object target = null;
		Type type;
		if (path == "-") type = FindType(typeName);
		else
		{
			target = Get(path).GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == typeName);
			if (target == null) throw new Exception("no " + typeName + " on " + path);
			type = target.GetType();
		}
		// Path '-' looks up public statics, otherwise public instance members.
		var flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
		PropertyInfo prop = type.GetProperty(name, flags);
		// With no arguments a property or field is read; otherwise the arguments, rejoined with
		// spaces, are written, e.g. '1 0 2' into a Vector3.
		if (prop != null && args.Length == 0) return prop.GetValue(target);
		if (prop != null) { prop.SetValue(target, Convert(string.Join(" ", args), prop.PropertyType)); return "ok"; }
		FieldInfo field = type.GetField(name, flags);
		if (field != null && args.Length == 0) return field.GetValue(target);
		if (field != null) { field.SetValue(target, Convert(string.Join(" ", args), field.FieldType)); return "ok"; }
		// a trailing params array takes the arguments left over, each converted to its element type
		Func<ParameterInfo, bool> packs = p => p.IsDefined(typeof(ParamArrayAttribute));
		// The fewest parameters win among methods of this name, provided every parameter past the
		// given arguments is optional or a params array; with two arguments M(a, b, c = 0)
		// qualifies, M(a, b, c) does not.
		MethodInfo m = type.GetMethods(flags).Where(x => x.Name == name && (x.GetParameters().Length >= args.Length || x.GetParameters().Any(packs))).OrderBy(x => x.GetParameters().Length)
			.FirstOrDefault(x => x.GetParameters().Skip(args.Length).All(p => p.IsOptional || packs(p)));
		if (m == null) throw new Exception("no " + member + " taking " + args.Length + " arguments");
		var ps = m.GetParameters();
		// A params parameter gets all arguments from its position on; others get their converted
		// argument or their default.
		object r = m.Invoke(target, ps.Select((p, i) => packs(p) ? Pack(args.Skip(i).ToArray(), p.ParameterType.GetElementType()) : i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray());
		// Collections other than strings print as comma-joined items; null, as from a void method,
		// prints done.
		if (r is System.Collections.IEnumerable e && !(r is string)) r = string.Join(", ", e.Cast<object>());
		return r ?? "done";
	}

	static Type FindType(string name)
	{
		// Searches every loaded assembly by full or short name; the first match wins, and none
		// throws.
		return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.FullName == name || t.Name == name);
	}

	static Array Pack(string[] args, Type t)
	{
		Array a = Array.CreateInstance(t, args.Length);
		for (int i = 0; i < args.Length; i++) a.SetValue(Convert(args[i], t), i);
		return a;
	}

	static object Convert(string s, Type t)
	{
		if (t == typeof(string)) return s;
		// Tried as int, invariant float, then bool, else kept: '3' gives 3, '3.5' gives 3.5f,
		// 'true' gives true.
		if (t == typeof(object)) return int.TryParse(s, out int n) ? n : float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : bool.TryParse(s, out bool b) ? b : s;
		if (t.IsEnum) return Enum.Parse(t, s, true);
		if (t == typeof(Vector3)) { float[] v = s.Split(' ').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray(); return new Vector3(v[0], v[1], v[2]); }
		if (t == typeof(GameObject)) return Get(s);
		if (typeof(Component).IsAssignableFrom(t)) return Get(s).GetComponent(t);
		return System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
	}

	static void Show(Transform root)
	{
		if (root != null) { Print(root, 0); return; }
		foreach (GameObject go in EngineHost.Roots) Print(go.transform, 0);
	}

	static void Print(Transform t, int depth)
	{
		if (!t.gameObject.activeInHierarchy) return;
		string text = "";
		foreach (Component c in t.GetComponents<Component>())
		{
			// Each component with a public string property or field named text adds its value in
			// quotes, the property preferred.
			PropertyInfo p = c.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
			FieldInfo f = c.GetType().GetField("text", BindingFlags.Public | BindingFlags.Instance);
			if (p != null && p.PropertyType == typeof(string)) text += " \"" + p.GetValue(c) + "\"";
			else if (f != null && f.FieldType == typeof(string)) text += " \"" + f.GetValue(c) + "\"";
		}
		Console.WriteLine(new string(' ', depth * 2) + t.name + text);
		foreach (Transform child in t) Print(child, depth + 1);
	}
}

using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Starts the game's scene and runs frames from typed commands, one a line; prints a status line after
/// each. Commands: tap | wait SECONDS | COMPONENT MEMBER [ARGS] | quit
/// </summary>
public static class Play
{
	public static void Main() {
		Scene.Load();
		Console.WriteLine(Status());
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
			try {
				Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			} catch (Exception e) {
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			Console.WriteLine(Status());
		}
		Engine.Unload();
	}

	static void Execute(string[] words) {
		if (words.Length == 0)
			return;
		if (words[0] == "tap")
			Engine.Frame(true);
		else if (words[0] == "wait")
			Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
		else
			Member(words[0], words[1], words.Skip(2).ToArray());
	}

	// A public method called with converted arguments (its result printed), or a public field or
	// property set (or printed, when no value is given): what a button or the inspector does.
	static void Member(string componentName, string name, string[] args) {
		object target = Engine.objects.SelectMany(o => o.GetComponents<MonoBehaviour>())
			.FirstOrDefault(c => c.GetType().Name == componentName) ?? throw new ArgumentException("no component " + componentName);
		Type type = target.GetType();
		MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
		if (method != null) {
			object result = method.Invoke(target, method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
			if (method.ReturnType != typeof(void))
				Console.WriteLine(result);
			return;
		}
		PropertyInfo property = type.GetProperty(name);
		FieldInfo field = type.GetField(name);
		Type valueType = property?.PropertyType ?? field?.FieldType ?? throw new ArgumentException($"{componentName} has no public {name}");
		object value = args.Length == 0 ? null : Convert(string.Join(" ", args), valueType);
		if (args.Length == 0)
			Console.WriteLine(property != null ? property.GetValue(target) : field.GetValue(target));
		else if (property != null)
			property.SetValue(target, value);
		else
			field.SetValue(target, value);
	}

	static object Convert(string text, Type type) =>
		type.IsEnum ? Enum.Parse(type, text, true) : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

	static T Find<T>() => Engine.objects.Select(o => o.GetComponent<T>()).First(c => c != null);

	public static string Status() {
		GameManager game = Find<GameManager>();
		RecordManager record = Find<RecordManager>();
		PlayLogic logic = Find<PlayLogic>();
		return $"[{game.state} {game.gameMode}] stage=\"{record.stageLabel.text}\" remain=\"{record.remainScoreLabel.text}\"" +
			$" line={logic.redLine.localEulerAngles.z:F1} target={logic.yellowCircleParent.localEulerAngles.z:F1}" +
			$" pinOnTarget={logic.redPin.enter} tapPrompt={logic.tapLabel.gameObject.activeSelf} colour={game.mainCamera.backgroundColor}";
	}
}

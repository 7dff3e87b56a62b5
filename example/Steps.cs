using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>The example's steps that every scene uses.</summary>
static class Steps
{
	/// <summary>wait:SECONDS runs the frames of that many seconds.</summary>
	[Step("wait")]
	static void Wait(string arg) { Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); }

	/// <summary>load:SCENE starts in another scene, as a level load does.</summary>
	[Step("load")]
	static void Load(string arg) { Application.LoadLevel(arg); Engine.Step(); }

	/// <summary>send:OBJECT.Method[:ARG] sends the message, as a scene's NGUI button does.</summary>
	[Step("send")]
	static void Send(string arg)
	{
		string[] parts = arg.Split(new[] { ':' }, 2);
		int dot = parts[0].LastIndexOf('.');
		GameObject go = SceneKit.Find(parts[0].Substring(0, dot));
		go.SendMessage(parts[0].Substring(dot + 1), parts.Length > 1 ? parts[1] : null, SendMessageOptions.RequireReceiver);
	}

	/// <summary>click:NAME sends OnClick to the object, as NGUI's UICamera does after its hit test.</summary>
	[Step("click")]
	static void Click(string arg) { SceneKit.Find(arg).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); Engine.Step(); }

	/// <summary>set:OBJECT.Component.field=VALUE sets an inspector value.</summary>
	[Step("set")]
	static void Set(string arg)
	{
		string[] sides = arg.Split(new[] { '=' }, 2);
		string[] path = sides[0].Split('.');
		GameObject go = SceneKit.Find(string.Join(".", path, 0, path.Length - 2));
		Component c = go.GetComponent(path[path.Length - 2]);
		if (c == null) throw new ArgumentException("no component " + path[path.Length - 2] + " on " + go.name);
		FieldInfo f = c.GetType().GetField(path[path.Length - 1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (f == null) throw new ArgumentException("no field " + sides[0]);
		f.SetValue(c, Parse(sides[1], f.FieldType));
	}

	static object Parse(string text, Type type)
	{
		if (type.IsEnum) return Enum.Parse(type, text);
		if (type == typeof(Vector3))
		{
			string[] v = text.Split(',');
			return new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), float.Parse(v[2], CultureInfo.InvariantCulture));
		}
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}
}

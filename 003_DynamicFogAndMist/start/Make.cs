// Small builders the scene and prefab code shares: plain objects, UI objects (with RectTransform) and
// the UI controls, each named as the scripts look them up.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Make
{
	public static GameObject Obj(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>A box collider of the given size whose lower corner is the object's position.</summary>
	public static BoxCollider BoxFromCorner(GameObject go, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = size * 0.5f;
		box.size = size;
		return box;
	}

	public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		return box;
	}

	public static void Layer(GameObject go, string layer)
	{
		go.layer = LayerMask.NameToLayer(layer);
	}

	public static GameObject UI(string name, Transform parent)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	public static RectTransform Rect(GameObject go)
	{
		return go.GetComponent<RectTransform>();
	}

	public static Text Text(string name, Transform parent, string text)
	{
		Text t = UI(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent)
	{
		return UI(name, parent).AddComponent<Image>();
	}

	public static Image Image(string name, Transform parent, Color color)
	{
		Image image = Image(name, parent);
		image.color = color;
		return image;
	}

	/// <summary>A button with its label as child "Text".</summary>
	public static Button Button(string name, Transform parent, string label, UnityAction onClick)
	{
		GameObject go = UI(name, parent);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		Text("Text", go.transform, label);
		if (onClick != null)
		{
			b.onClick.AddListener(onClick);
		}
		return b;
	}

	/// <summary>A toggle with its label as child "Label"; the listener is added after the value is set.</summary>
	public static Toggle Toggle(string name, Transform parent, string label, bool isOn)
	{
		GameObject go = UI(name, parent);
		Toggle t = go.AddComponent<Toggle>();
		t.isOn = isOn;
		Text("Label", go.transform, label);
		return t;
	}

	/// <summary>A whole-number slider with its label as child "Label".</summary>
	public static Slider Slider(string name, Transform parent, string label, float min, float max, float value)
	{
		GameObject go = UI(name, parent);
		Slider s = go.AddComponent<Slider>();
		s.minValue = min;
		s.maxValue = max;
		s.wholeNumbers = true;
		s.value = value;
		Text("Label", go.transform, label);
		return s;
	}

	/// <summary>A dropdown with its caption as child "Label" (Dropdown.captionText).</summary>
	public static Dropdown Dropdown(string name, Transform parent, string[] options, int value)
	{
		GameObject go = UI(name, parent);
		Dropdown d = go.AddComponent<Dropdown>();
		foreach (string option in options)
		{
			d.options.Add(new Dropdown.OptionData(option));
		}
		d.captionText = Text("Label", go.transform, options.Length > value ? options[value] : string.Empty);
		if (options.Length > 0)
		{
			d.value = value;
		}
		return d;
	}

	public static InputField Input(string name, Transform parent, string text)
	{
		GameObject go = UI(name, parent);
		go.AddComponent<Image>();
		InputField f = go.AddComponent<InputField>();
		f.text = text;
		return f;
	}

	public static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}
}

// The start: the host's part of the engine. Unity builds each scene from its scene file; no scene files
// are written here, so this class builds the objects that the game's code finds (names, tags, components,
// their public fields set to the widgets they use) when EngineHost loads a scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public static void Build(string scene)
	{
		MessageBoxes();
		switch (scene) {
		case "CARTONScene": Start(); break;
		case "Lobby": Lobby(); break;
		case "Tutorial": Tutorial(); break;
		case "LoadPage": EngineHost.LoadScene("InGame"); break;	// the loading page goes on to the game
		case "InGame": InGame(); break;
		}
	}

	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		if (!active) go.SetActive(false);
		return go;
	}

	// An object carrying T; the public widget fields of T (NGUI, engine and GameObject fields left empty) get child objects named after the field.
	public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
	{
		return (T)Add(typeof(T), name, parent, active);
	}

	static Component Add(Type type, string name, GameObject parent, bool active)
	{
		GameObject go = Obj(name, parent, active);
		Component c = go.GetComponent(type) ?? go.AddComponent(type);
		Wire(c);
		return c;
	}

	public static void Wire(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			object v = f.GetValue(c);
			if (v != null && !(v is UnityEngine.Object o && o == null)) continue;
			if (f.FieldType == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.gameObject));
			else if (f.FieldType == typeof(Transform)) f.SetValue(c, Obj(f.Name, c.gameObject).transform);
			else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == typeof(GameObject).Assembly && !f.FieldType.IsAbstract)
				f.SetValue(c, Add(f.FieldType, f.Name, c.gameObject, true));
		}
	}

	// A button named name on its own object (or on the given object) whose tap calls target.method.
	public static UIButton Button(string name, MonoBehaviour target, string method, GameObject parent = null)
	{
		return Button(Obj(name, parent), target, method);
	}

	public static UIButton Button(GameObject go, MonoBehaviour target, string method)
	{
		UIButton b = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		b.onClick.Add(new EventDelegate(target, method));
		return b;
	}

	// Every scene has the message boxes and the loading overlay.
	static void MessageBoxes()
	{
		Box(Add<UIMessageBox>("MessageBox"), "Msg");
		UIMessageBoxIconAmount amount = Add<UIMessageBoxIconAmount>("MessageBoxIconAmount");
		Box(amount, "Amount");
		Box(Add<UIMessageBoxImage>("MessageBoxImage"), "Image");
		UILoading loading = Add<UILoading>("Loading");
		loading.messageLabel.transform.parent = loading.loadingPanel.transform;
		loading.loadingPanel.gameObject.SetActive(false);
	}

	static void Box(UIMessageBox box, string prefix)
	{
		box.buttonGroup = Add<UIGroupAutoResizing>("buttonGroup", box.gameObject);
		box.messageBoxPanel.gameObject.SetActive(false);
		foreach (FieldInfo f in box.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (f.GetValue(box) is Component c && c != box.messageBoxPanel && c != box.buttonGroup) c.transform.parent = box.messageBoxPanel.transform;
		box.okButtonSprite.gameObject.name = prefix + "Ok";
		box.cancelButtonSprite.gameObject.name = prefix + "Cancel";
		Button(box.okButtonSprite.gameObject, box, "onOkButtonClick");
		Button(box.cancelButtonSprite.gameObject, box, "onCancelButtonClick");
	}

	static void Start()
	{
		StartScene s = Add<StartScene>("_StartScene");
		s.termsAndConditionsPanel.SetActive(false);
		s.userNameInputPanel.SetActive(false);
		Button("AgreeButton", s, "StartUI", s.termsAndConditionsPanel);
		Button(s.startWidget.gameObject, s, "OnStartGameButtonClick").name = "StartButton";
		Button("NewAccountButton", s, "ShowInputPanel");
		Add<UIInput>("UserName", s.userNameInputPanel).label = Add<UILabel>("UserNameLabel", s.userNameInputPanel);
		Button("SendButton", s, "OnUserNameSendButtonClick", s.userNameInputPanel);
		Button(s.resetLocalDataButton, s, "OnResetLocalDataButtonClick");
		Add<UIOption>("Option");
	}
}

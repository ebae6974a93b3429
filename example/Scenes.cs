// The host's part: the scenes built in code as the scene files would hold them, with the fields the inspector
// would fill. Art and sounds are blank placeholders. The tests build their scenes with these too.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>Scene 0 holds what is kept across levels; 1 is the menu; then the stages.</summary>
	public static void Register()
	{
		Engine.AddScene("Boot", BuildKept);
		Engine.AddScene("Menu", () => { });
		Engine.AddScene("Eye", BuildEye);
	}

	/// <summary>Resets the engine, registers the scenes and loads scene 0, which goes on to the menu.</summary>
	public static void Start()
	{
		Engine.Reset();
		Register();
		Application.LoadLevel(0);
		Engine.Step();
	}

	public static void BuildKept()
	{
		var ui = new GameObject("UI Root");
		ui.AddComponent<DontDestroyOnLoad>();
		var manager = Add<ScreenManager>("Screen Manager", ui.transform);
		manager.dialogueEndGame = new List<Dialogue> { new Dialogue("EndGame1", "brain"), new Dialogue("EndGame2", "main-character") };
		// A screen that does not hide itself in Start is saved inactive until the manager shows it.
		foreach (FieldInfo f in typeof(ScreenManager).GetFields())
			if (typeof(IScreen).IsAssignableFrom(f.FieldType))
			{
				Component screen = Add(f.FieldType, f.FieldType.Name, ui.transform);
				f.SetValue(manager, screen);
				screen.gameObject.SetActive(f.FieldType.GetMethod("Start", BindingFlags.NonPublic | BindingFlags.Instance) != null);
			}
		// Held inactive in the scene file until shown: the boss bar and the almanac's pick-list.
		manager.screenIngame.bossHealthBarObjects.SetActive(false);
		ScreenAlmanac almanac = manager.screenAlmanac;
		almanac.diseasesList.SetActive(false);
		almanac.diseaseItems = new DiseaseItem[9];
		for (int i = 0; i < 9; i++)
		{
			var item = new GameObject("Disease " + (i + 1));
			item.transform.parent = almanac.diseasesList.transform;
			UIButton button = Button(item.transform, almanac, "ButtonSelectDisease");
			almanac.diseaseItems[i] = item.AddComponent<DiseaseItem>();
			almanac.diseaseItems[i].index = i + 1;
			almanac.diseaseItems[i].button = button;
			Fill(almanac.diseaseItems[i]);
		}
		Add<ScreenLoading>("Screen Loading", ui.transform).content.SetActive(false);
		Add<ScreenPopup>("Screen Popup", ui.transform).content.SetActive(false);
		Add<MusicFiles>("Music Files", ui.transform);
		Add<SaveManager>("Save Manager", null);

		var character = new GameObject("Character") { layer = (int)CharacterManager.PlayerLayer.CHARACTER };
		character.AddComponent<Rigidbody2D>().gravityScale = 0;
		character.AddComponent<BoxCollider2D>();
		character.AddComponent<RaycastCharacterController>();
		character.AddComponent<Health2D>();
		Fill(character.AddComponent<CharacterManager>());
		var camera = Add<CameraController>("Main Camera", null);
		camera.gameObject.AddComponent<DontDestroyOnLoad>();
		Application.LoadLevel("Menu");
	}

	public static void BuildEye()
	{
		var all = new GameObject("All Objects");
		var manager = Add<GameManager>("Game Manager", all.transform);
		manager.stage = 1;
		manager.particlesSmokeLung = new GameObject("Smoke");
		var boss = new GameObject("Boss Eye");
		boss.transform.parent = all.transform;
		boss.transform.position = new Vector3(10, 0, 0);
		var eye = boss.AddComponent<BossEye>();
		eye.HP = 5;
		eye.dieAnimationTime = 1;
		eye.projectile = Projectile().transform;
		Fill(eye);
	}

	/// <summary>The pooled shot: a trigger body with its shadow.</summary>
	public static GameObject Projectile()
	{
		var prefab = Engine.MakePrefab("Projectile");
		prefab.AddComponent<Rigidbody2D>().gravityScale = 0;
		prefab.AddComponent<CircleCollider2D>().isTrigger = true;
		Fill(prefab.AddComponent<EnemyProjectile2D>()).shadow.SetActive(false);
		return prefab;
	}

	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return (T)Add(typeof(T), name, parent);
	}

	static Component Add(Type type, string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		return Fill(go.AddComponent(type));
	}

	/// <summary>Fills the behaviour's unassigned engine and library fields (widgets, transforms, sounds, curves)
	/// with blank objects, children of its own, as a scene would hold them; arrays get three.</summary>
	public static T Fill<T>(T component) where T : Component
	{
		foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			object value = f.GetValue(component);
			if (type.Assembly != typeof(GameObject).Assembly || (value != null && !(value is UnityEngine.Object o && o == null))) continue;
			if (!f.FieldType.IsArray) { f.SetValue(component, Blank(type, f.Name, component.transform)); continue; }
			Array array = Array.CreateInstance(type, 3);
			for (int i = 0; i < 3; i++) array.SetValue(Blank(type, f.Name + i, component.transform), i);
			f.SetValue(component, array);
		}
		return component;
	}

	static object Blank(Type type, string name, Transform parent)
	{
		if (type == typeof(AudioClip)) return new AudioClip { name = name };
		if (type == typeof(AnimationCurve)) return AnimationCurve.Linear(0, 0, 1, 1);
		if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return null;
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		if (type == typeof(GameObject)) return go;
		return type == typeof(Transform) ? go.transform : go.AddComponent(type);
	}

	/// <summary>A button on that object, wired to a method by name as the inspector wires it.</summary>
	public static UIButton Button(Component on, MonoBehaviour target, string method)
	{
		var button = on.gameObject.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	/// <summary>A click, as NGUI's camera sends it.</summary>
	public static void Click(UIButton button) { button.gameObject.SendMessage("OnClick"); }

	/// <summary>A click on mission select's button for that stage: the button's name is the scene's.</summary>
	public static void ClickStage(string name)
	{
		ScreenMissionSelect select = ScreenManager.Instance.screenMissionSelect;
		Click(Button(Add<Transform>(name, select.transform), select, "ButtonStage"));
	}
}

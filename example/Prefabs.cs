// The host's prefabs, as Unity's assets would give them, registered under their Resources paths (or handed to the
// fields that hold them): only the children, components and values that the game's code reads. Art is blank.
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

public static class Prefabs
{
	public static readonly string[] Colours = { "red", "blue", "green" };
	public static readonly string[] Boats = { "boat1", "boat2" };

	public static void Register()
	{
		foreach (string colour in Colours) Resources.Register("assets/Flags/" + colour, Asset(colour, go => Sprite(go)));
		foreach (string boat in Boats) Resources.Register("assets/boats/" + boat, Boat(boat));
		Resources.Register("assets/Tutorial", Tutorial());
		Resources.Register("GridItem", Asset("GridItem", go => { Sprite(go); Add<GridItem>(go); }));
	}

	static GameObject Asset(string name, System.Action<GameObject> build)
	{
		GameObject go = Obj(name);
		build(go);
		Engine.MakeAsset(go);
		return go;
	}

	public static Animator Anim(GameObject go)
	{
		return Add<Animator>(go);
	}

	public static void Clip(Animator anim, string state, float length, string message = null, string next = null)
	{
		anim.clips[state] = new AnimationClipInfo { length = length, message = message, next = next };
	}

	public static WaterReflection WaterReflection(GameObject parent, string name)
	{
		GameObject go = Obj(name, parent, 0, -4);
		WaterReflection reflection = Add<WaterReflection>(go);
		reflection.reflection01 = Obj("reflection01", go);
		reflection.reflection02 = Obj("reflection02", go);
		reflection.blend = Obj("blend", go);
		reflection.endPart = Obj("endPart", go);
		foreach (GameObject part in new[] { reflection.reflection01, reflection.reflection02, reflection.blend, reflection.endPart }) Sprite(part);
		return reflection;
	}

	public static GameObject NaviDot()
	{
		return Asset("NaviDot", go => { Add<NaviDot>(go); Sprite(Obj("active", go)); });
	}

	/// <summary>A theme's page: background, ten level buttons, random button, boat hook, lock, medal and flag position.</summary>
	public static GameObject ThemePage()
	{
		return Asset("ThemePage", go =>
		{
			Themee page = Add<Themee>(go);
			page.bg = Obj("bg", go);
			Sprite(page.bg, 10, WorldHeight);
			page.headline = Label("Headline", go, 0, 5);
			page.levelHook = Obj("LevelHook", go);
			page.buttons = new System.Collections.Generic.List<LevelButton>();
			for (int i = 0; i < 10; i++) page.buttons.Add(LevelButton("Level" + (i + 1), page.levelHook, -6 + 3 * (i % 5), 2 - 3 * (i / 5)));
			page.randomButton = Obj("btnRandom", go, 0, 0);
			Wiring.Wire(page.randomButton, page, "playRandomLevel");
			page.boatHook = Obj("BoatHook", go, 0, -4);
			page.waterReflection = WaterReflection(go, "WaterReflection");
			page.lockSprite = Obj("Lock", go, 0, 0);
			Sprite(page.lockSprite);
			Obj("Medal", go, 6, 5);
			Obj("FlagPosition", go, -6, 5);
		});
	}

	static LevelButton LevelButton(string name, GameObject parent, float x, float y)
	{
		GameObject go = Obj(name, parent, x, y);
		LevelButton button = Add<LevelButton>(go);
		button.unlockBtn = Obj("unlocked", go);
		button.unlockedLabel = Label("Label", button.unlockBtn);
		button.disableBtn = Obj("disabled", go);
		button.lockedLabel = Label("Label", button.disableBtn);
		button.activeBtn = Obj("active", go);
		button.bg = Add<Image>(Obj("bg", go));
		Wiring.Wire(go, button, "onUp", "onDown");
		return button;
	}

	/// <summary>A boat: its sprite at the root, the Boat with its platforms two levels down, and the reflection's Boat.</summary>
	static GameObject Boat(string name)
	{
		return Asset(name, go =>
		{
			Sprite(go, 4, 2);
			GameObject boatObject = Obj("Boat", Obj("Hull", go));
			Boat boat = Add<Boat>(boatObject);
			Animator anim = Anim(boatObject);
			Clip(anim, "Boat Arrives", 1.5f, "onArrive");
			Clip(anim, "trigger:LeaveHabour", 0, null, "LeaveHabour");
			Clip(anim, "LeaveHabour", 1.5f);
			boat.platform = Sprite(Obj("Platform", boatObject, 0, -0.5f), 5, 0.2f);
			GameObject platforms = Obj("Platforms", boatObject);
			for (int i = 0; i < 5; i++)
			{
				GameObject p = Obj("P" + (i + 1), platforms, -2 + i, 0);
				Add<Platform>(p);
				foreach (string part in new[] { "dot", "highlight", "base" }) Sprite(Obj(part, p));
			}
			Anim(Obj("Boat", Obj("Reflection", go)));
		});
	}

	static GameObject Tutorial()
	{
		return Asset("LevelInfo", go =>
		{
			LevelInfoScreen screen = Add<LevelInfoScreen>(go);
			screen.title = Label("Title", Obj("UIElements", go, 0, 5));
			screen.btnBack = Obj("btnBack", go, 0, 6.5f);
			Wiring.Wire(screen.btnBack, screen, "onBack");
			screen.tutorialObject = Obj("Tutorial", go);
			Add<Tutorial>(screen.tutorialObject).anim = Anim(screen.tutorialObject);
			Wiring.Wire(go, screen, "onClick");
		});
	}
}

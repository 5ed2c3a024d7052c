// The host's prefabs, as Unity's assets would give them, registered under their Resources paths (or handed to the
// fields that hold them): only the children, components and values that the game's code reads. Art is blank.
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Register files these builders under Resources paths, and Scenes calls the public ones directly.
/// Every prefab goes through Asset, so its children and components are in place before
/// Engine.MakeAsset sees it.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// Each colour becomes a blank flag sprite at "assets/Flags/" plus the colour.
	/// </summary>
	public static readonly string[] Colours = { "red", "blue", "green" };
	/// <summary>
	/// Each boat is registered three times: the game boat under "assets/boats/", a result boat
	/// under "assets/Boats/", and a result boat with the "_Sprite" suffix.
	/// </summary>
	public static readonly string[] Boats = { "boat1", "boat2" };

	/// <summary>
	/// Scenes.Game calls this first, so the paths exist before it loads "assets/Tutorial". Each
	/// call builds new objects for every path.
	/// </summary>
	public static void Register()
	{
		foreach (string colour in Colours) Resources.Register("assets/Flags/" + colour, Asset(colour, go => Sprite(go)));
		foreach (string boat in Boats)
		{
			Resources.Register("assets/boats/" + boat, Boat(boat));
			// This path differs from the one above only in the case of its folder letter, and it
			// holds a different prefab.
			Resources.Register("assets/Boats/" + boat, ResultBoat(boat));
			Resources.Register("assets/boats/" + boat + "_Sprite", ResultBoat(boat + "_Sprite"));
		}
		Resources.Register("assets/Present", Present());
		Resources.Register("assets/Tutorial", Tutorial());
		Resources.Register("GridItem", Asset("GridItem", go => { Sprite(go); Add<GridItem>(go); }));
		// Each entry of Pieces becomes a piece at "assets/Boxes/" plus its key, for example
		// "assets/Boxes/B3".
		foreach (var piece in Pieces) Resources.Register("assets/Boxes/" + piece.Key, Piece(piece.Key, piece.Value));
		// An array with zero rows gives GetLength(0) == 0, so BoxBase gets the Boxes, Shadows and
		// Number structure with no Box cells.
		Resources.Register("assets/BoxesParts/BoxBase", Piece("BoxBase", new int[0, 2]));
		Resources.Register("assets/Worlds/harbour", World("harbour"));
		// The harbour_result sprite sits on an "image" child, not on the asset's root.
		Resources.Register("assets/Worlds/harbour_result", Asset("harbour_result", go => Sprite(Obj("image", go))));
		Resources.Register("assets/Animations/birds", Asset("birds", go => Anim(go)));
		Resources.Register("Cursor", Asset("Cursor", go =>
		{
			// The cursor is put on the "Ignore Raycast" layer.
			go.layer = LayerMask.NameToLayer("Ignore Raycast");
			Add<SliceCursor>(go);
			Add<TrailRenderer>(go);
			// The collider is made a trigger here, then fetched again on the next line to size it
			// to 0.2 by 0.2 world units. The Rigidbody2D added after it is what Unity needs before
			// 2D trigger events are reported.
			Add<BoxCollider2D>(go).isTrigger = true;
			((BoxCollider2D)go.GetComponent(typeof(BoxCollider2D))).size = new Vector2(0.2f, 0.2f);
			Add<Rigidbody2D>(go);
		}));
	}

	/// <summary>The box pieces by name, as cells at whole local positions; the cell at (0,0) is the piece's centre.</summary>
	public static readonly System.Collections.Generic.Dictionary<string, int[,]> Pieces = new System.Collections.Generic.Dictionary<string, int[,]> {
		{ "B1", new[,] { { 0, 0 } } },
		{ "B2", new[,] { { 0, 0 }, { 1, 0 } } },
		{ "B3", new[,] { { 0, 0 }, { 1, 0 }, { 2, 0 } } },
		{ "B4", new[,] { { 0, 0 }, { 1, 0 }, { 2, 0 }, { 3, 0 } } },
		{ "B5", new[,] { { 0, 0 }, { 1, 0 }, { 2, 0 }, { 3, 0 }, { 4, 0 } } },
		{ "L3", new[,] { { 0, 0 }, { 1, 0 }, { 0, 1 } } },
	};

	/// <summary>A piece: BoxBase with its "Boxes" holding the cells, "Shadows" and the number label.</summary>
	static GameObject Piece(string name, int[,] cells)
	{
		// Each row of cells is an (x, y) pair. L3's rows (0,0), (1,0) and (0,1) put Box objects at
		// those local positions under "Boxes", forming an L around the centre cell.
		return Asset(name, go =>
		{
			BoxBase piece = Add<BoxBase>(go);
			Anim(go);
			GameObject boxes = Obj("Boxes", go);
			Obj("Shadows", go);
			// StaticBoxBase finds the number at "Boxes/Number".
			piece.number = Obj("Number", boxes);
			// The number object gets its own Canvas, and its Text label is a child of it.
			Add<Canvas>(piece.number);
			piece.numberLabel = Label("Label", piece.number);
			// Cells are built in row order, so the first Box child is the cell at (0,0) in every
			// piece shown.
			for (int i = 0; i < cells.GetLength(0); i++) Cell(boxes, cells[i, 0], cells[i, 1]);
		});
	}

	/// <summary>A cell: Box with its body, connection markers, dotted line holders and shadow, and a trigger on the "Boxes" layer.</summary>
	static void Cell(GameObject parent, int x, int y)
	{
		// The whole-number cell coordinates become the Box's local position under "Boxes", one
		// world unit per cell.
		GameObject go = Obj("Box", parent, x, y);
		// TouchManager in Scenes.GameHolder masks on this same "Boxes" layer, so these cell
		// triggers are what it can hit.
		go.layer = LayerMask.NameToLayer("Boxes");
		Box box = Add<Box>(go);
		Add<BoxCollider2D>(go).isTrigger = true;
		box.body = Obj("body", go);
		Sprite(box.body);
		GameObject[] markers = new GameObject[4], holders = new GameObject[4];
		// The side order here must match the index-to-field assignments below: 0 top, 1 bottom, 2
		// left, 3 right.
		string[] sides = { "top", "bottom", "left", "right" };
		for (int i = 0; i < 4; i++)
		{
			Sprite(markers[i] = Obj(sides[i], go));
			holders[i] = Obj(sides[i] + "Line", go);
			// Each side's line holder gets both a breakable and an unbreakable sprite child.
			Sprite(Obj("breakable", holders[i]));
			Sprite(Obj("unbreakable", holders[i]));
		}
		box.top = markers[0]; box.bottom = markers[1]; box.left = markers[2]; box.right = markers[3];
		box.topLineHolder = holders[0]; box.bottomLineHolder = holders[1]; box.leftLineHolder = holders[2]; box.rightLineHolder = holders[3];
		box.shadow = Obj("shadow", go);
		Sprite(box.shadow);
	}

	/// <summary>A harbour's scenery: sky, background and foreground sprites.</summary>
	static GameObject World(string name)
	{
		return Asset(name, go =>
		{
			GameAssets assets = Add<GameAssets>(go);
			assets.sky = Obj("sky", go);
			// The sky is 21 units wide and exactly WorldHeight tall, the camera's full visible
			// height.
			Sprite(assets.sky, 21, WorldHeight);
			assets.background = Obj("background", go);
			Sprite(Obj("hills", assets.background));
			assets.foreground = Obj("foreground", go);
			Sprite(Obj("wall", assets.foreground));
			Sprite(Obj("pier", assets.foreground));
		});
	}

	/// <summary>The scene's templates under "Instances" that the game clones by GameObject.Find, parked off screen.</summary>
	public static void Instances()
	{
		// The holder sits at x 100, far beyond half of WorldWidth for any usual screen. Host.Find
		// and Host.Describe therefore never report these templates.
		GameObject holder = Obj("Instances", null, 100, 0);
		foreach (string side in new[] { "DustLeft", "DustRight" })
		{
			GameObject root = Obj(side, holder);
			GameObject dustObject = Obj("Dust", root);
			Dust dust = Add<Dust>(dustObject);
			// The delete target is the DustLeft or DustRight root, not the Dust child. The clip's
			// "deleteItem" message after 0.5 seconds removes the whole template clone.
			dust.objectToDelete = root;
			dust.anim = Anim(dustObject);
			// Both sides register the same "drop_left" state.
			Clip(dust.anim, "drop_left", 0.5f, "deleteItem");
			Sprite(dustObject);
		}
		Add<BoxHoleItem>(Obj("BoxHoleItem", holder));
		GameObject sliceObject = Obj("BoxSlice", holder);
		BoxSlice slice = Add<BoxSlice>(sliceObject);
		// The slice deletes its own object when "snap_bottom" sends "deleteItem" after 0.4
		// seconds.
		slice.objectToDelete = sliceObject;
		slice.anim = Anim(sliceObject);
		Clip(slice.anim, "snap_bottom", 0.4f, "deleteItem");
		GameObject fireworkObject = Obj("Firework", holder);
		Add<Firework>(fireworkObject).anim = Anim(fireworkObject);
		GameObject frame = Obj("HighlightAnim", holder);
		HighlightAnim highlight = Add<HighlightAnim>(frame);
		highlight.topLeft = Obj("topLeft", frame);
		highlight.topRight = Obj("topRight", frame);
		highlight.bottomLeft = Obj("bottomLeft", frame);
		highlight.bottomRight = Obj("bottomRight", frame);
		highlight.topAnim = Anim(Obj("topLine", frame));
		highlight.bottomAnim = Anim(Obj("bottomLine", frame));
		highlight.leftAnim = Anim(Obj("leftLine", frame));
		highlight.rightAnim = Anim(Obj("rightLine", frame));
		GameObject label = Obj("HighlightLabel", holder);
		Add<HighlightLabel>(label);
		Label("Title", Obj("UIElements", label));
	}

	/// <summary>
	/// The build callback runs on a fresh root object before MakeAsset, so the asset is complete
	/// when it is registered or handed out.
	/// </summary>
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
		// The clip is stored by state name, so a second call for the same state replaces the
		// first. The length is in seconds, message is the event sent at its end, and next is the
		// state that follows.
		anim.clips[state] = new AnimationClipInfo { length = length, message = message, next = next };
	}

	public static WaterReflection WaterReflection(GameObject parent, string name)
	{
		// The reflection sits 4 units below its parent's origin.
		GameObject go = Obj(name, parent, 0, -4);
		WaterReflection reflection = Add<WaterReflection>(go);
		reflection.reflection01 = Obj("reflection01", go);
		reflection.reflection02 = Obj("reflection02", go);
		reflection.blend = Obj("reflectionBlend", go);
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
			// The buttons form two rows of five. With x = -6 + 3*(i%5) and y = 2 - 3*(i/5), Level1
			// is at (-6, 2), Level5 at (6, 2) and Level6 at (-6, -1).
			for (int i = 0; i < 10; i++) page.buttons.Add(LevelButton("Level" + (i + 1), page.levelHook, -6 + 3 * (i % 5), 2 - 3 * (i / 5)));
			page.randomButton = Obj("btnRandom", go, 0, 0);
			// The name starts with "btn", so Wiring.Wire also adds a ButtonClick wired to
			// "onClick".
			Wiring.Wire(page.randomButton, page, "playRandomLevel");
			page.boatHook = Obj("BoatHook", go, 0, -4);
			page.waterReflection = WaterReflection(go, "WaterReflection");
			page.lockSprite = Obj("Lock", go, 0, 0);
			Sprite(page.lockSprite);
			// Medal and FlagPosition are empty markers in the page's top corners, with no
			// components.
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
		// "onUp" runs as the finger lifts and "onDown" as it lands. The name does not start with
		// "btn", so no ButtonClick is added.
		Wiring.Wire(go, button, "onUp", "onDown");
		return button;
	}

	/// <summary>A boat: its sprite at the root, the Boat with its platforms two levels down, and the reflection's Boat.</summary>
	static GameObject Boat(string name)
	{
		// The root carries the 4 by 2 sprite, while the Boat component lives two levels down at
		// Hull/Boat.
		return Asset(name, go =>
		{
			Sprite(go, 4, 2);
			GameObject boatObject = Obj("Boat", Obj("Hull", go));
			Boat boat = Add<Boat>(boatObject);
			Animator anim = Anim(boatObject);
			Clip(anim, "Boat Arrives", 1.5f, "onArrive");
			// This zero-length state only hands on to "LeaveHabour" through next.
			Clip(anim, "trigger:LeaveHabour", 0, null, "LeaveHabour");
			Clip(anim, "LeaveHabour", 1.5f);
			boat.platform = Sprite(Obj("Platform", boatObject, 0, -0.5f), 5, 0.2f);
			GameObject platforms = Obj("Platforms", boatObject);
			for (int i = 0; i < 5; i++)
			{
				// Five platforms sit at x -2 to 2, each with a 1 by 0.2 collider. Together they
				// span the 5-unit platform sprite above.
				GameObject p = Obj("P" + (i + 1), platforms, -2 + i, 0);
				Add<Platform>(p);
				Add<BoxCollider2D>(p).size = new Vector2(1, 0.2f);
				foreach (string part in new[] { "dot", "highlight", "base" }) Sprite(Obj(part, p));
			}
			// The reflection gets a separate Animator at Reflection/Boat, beside the hull.
			Anim(Obj("Boat", Obj("Reflection", go)));
		});
	}

	/// <summary>A boat of the result screens: SeeSawingBoat with its image under "boat/image" and its fade clips.</summary>
	static GameObject ResultBoat(string name)
	{
		return Asset(name, go =>
		{
			SeeSawingBoat boat = Add<SeeSawingBoat>(go);
			boat.animator = Anim(go);
			// Only the fade-out sends a message ("onFadeOut" after 0.5 seconds); the fade-in ends
			// silently.
			Clip(boat.animator, "ResultFadeOut", 0.5f, "onFadeOut");
			Clip(boat.animator, "ResultFadeIn", 0.5f);
			GameObject image = Obj("image", Obj("boat", go));
			boat.imageRenderer = Sprite(image, 4, 2);
			// The platform marker is a child of the image, so it moves with the see-sawing image.
			Obj("platform", image, -1, 0.5f);
			boat.boat = Anim(image);
			boat.reflection = Anim(Obj("reflection", go, 0, -1.5f));
			boat.highlights = Obj("highlights", go);
		});
	}

	/// <summary>The present of the end screen: a tap opens it; its clip's events hand on the new box.</summary>
	static GameObject Present()
	{
		return Asset("Present", go =>
		{
			Present present = Add<Present>(go);
			present.slipKnot = Sprite(Obj("slipKnot", go));
			GameObject animObject = Obj("box", go);
			present.anim = Anim(animObject);
			Clip(present.anim, "explosion", 0.8f, "onExplode");
			Add<PresentAnimation>(animObject).scope = present;
			// The root is tapped as a whole. Its name does not start with "btn", so no click sound
			// is wired.
			Wiring.Wire(go, present, "hitPresent");
		});
	}

	static GameObject Tutorial()
	{
		// The asset is registered at "assets/Tutorial" but named "LevelInfo". Scenes instantiates
		// it as ScreenManager's tutorial screen.
		return Asset("LevelInfo", go =>
		{
			LevelInfoScreen screen = Add<LevelInfoScreen>(go);
			screen.title = Label("Title", Obj("UIElements", go, 0, 5));
			screen.btnBack = Obj("btnBack", go, 0, 6.5f);
			Wiring.Wire(screen.btnBack, screen, "onBack");
			screen.tutorialObject = Obj("Tutorial", go);
			Add<Tutorial>(screen.tutorialObject).anim = Anim(screen.tutorialObject);
			// Host.Tap fires only the wiring on the object it finds. A tap on btnBack therefore
			// calls "onBack" without also firing this root-level "onClick".
			Wiring.Wire(go, screen, "onClick");
		});
	}
}

// The start: plays the engine's part for the game's scripts. It builds the scenes they expect,
// sends Start, Update and button clicks, runs frames with a plain physics step, and takes the
// player's input as typed commands, one a line.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
	/// <summary>
	/// Downward acceleration in cells per second squared; at the fixed 1/60 s frame it takes about
	/// 0.33 off the vertical speed each frame.
	/// </summary>
	const float Gravity = 20;
	/// <summary>The loaded scene.</summary>
	public static string scene;
	/// <summary>
	/// Gathered once in Load after Start; a Rigidbody2D added later in the scene is never stepped.
	/// </summary>
	static Rigidbody2D[] bodies;

	public static void Main() {
		Load("Menu");
		string line;
		while((line = Console.ReadLine()) != null && Run(line)) { }
	}

	/// <summary>Runs one command; false once it was quit.</summary>
	public static bool Run(string line) {
		// Runs of spaces count as one; a blank line gives no first word, matches no case and only
		// lets a pending level load.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch(words.FirstOrDefault()) {
			case "click":
				// A fourth word becomes the argument, for instance 2 as an int for a slot or
				// InventoryButton as that object.
				GameObject.Find(words[1]).SendMessage(words[2], words.Length < 4 ? null : Argument(words[3]));
				break;
			case "mouse":
				Vector3 camera = Camera.main.transform.position;
				// Inverts Camera.ScreenToWorldPoint: at 60 pixels a cell, mouse 100 82 with the
				// camera at (100, 80) gives pixel (400, 420).
				float pixelsPerUnit = Screen.height / (2 * Camera.main.orthographicSize);
				// The pixel is fixed here, so once the camera moves the scripts read a different
				// world point from it.
				Input.mousePosition = new Vector3((float.Parse(words[1]) - camera.x) * pixelsPerUnit + Screen.width / 2f, (float.Parse(words[2]) - camera.y) * pixelsPerUnit + Screen.height / 2f, 0);
				break;
			// Down and up last until the end of the next Frame, so scripts see each edge in one
			// Update only.
			case "press": Input.buttonHeld = Input.buttonDown = true; break;
			case "release": Input.buttonHeld = false; Input.buttonUp = true; break;
			case "stick": GameObject.Find("Joystick").GetComponent<EasyJoystick>().JoystickAxis = new Vector2(float.Parse(words[1]), float.Parse(words[2])); break;
			case "frames": for(int i = 0; i < int.Parse(words[1]); i++) { Frame(); } break;
			case "show": Show(); break;
			case "pause": SendToAll("OnApplicationPause"); break;
			// Returns before the level check, so a scene asked for while quitting is never loaded.
			case "quit": SendToAll("OnApplicationQuit"); return false;
		}
		if(Application.levelToLoad != null) {
			string level = Application.levelToLoad;
			// Cleared before Load, so a level asked for by the new scene's Start stays pending
			// until the next command ends.
			Application.levelToLoad = null;
			Load(level);
		}
		return true;
	}

	static object Argument(string word) {
		if(int.TryParse(word, out int number)) { return number; }
		// An integer wins, then an active object of that name, then the bare word; the cast lets
		// ?? join the two types.
		return (object)GameObject.Find(word) ?? word;
	}

	static void SendToAll(string message) {
		// Iterates a copy because a script may make objects while it handles the message; inactive
		// objects get it too.
		foreach(GameObject o in GameObject.all.ToArray()) { o.SendMessage(message); }
	}

	/// <summary>Drops the scene's objects, builds the named scene and sends Start to its scripts.</summary>
	public static void Load(string level) {
		// Any other name leaves the current scene and its objects as they were.
		if(level != "Menu" && level != "Build" && level != "Flap") {
			Console.WriteLine("The scene " + level + " has no scripts in this project.");
			return;
		}
		scene = level;
		// Only the object list is reset; statics such as Terrain's grid and Input carry over.
		GameObject.all.Clear();
		Camera camera = Make("Main Camera").AddComponent<Camera>();
		camera.gameObject.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		if(level == "Menu") { Make("Menu").AddComponent<MainMenu>(); }
		if(level == "Flap") { BuildFlap(); }
		if(level == "Build") { BuildBuild(camera); }
		// Sent once every object of the scene exists, in creation order, so scripts can find each
		// other in Start.
		SendToAll("Start");
		bodies = GameObject.all.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToArray();
		if(level == "Build") {
			// Now the world exists: stand the player on the middle column.
			Transform player = GameObject.Find("Player").transform;
			// One above the top cell that isn't AIR puts the feet on the surface, for instance y
			// 81 over a top cell at 80.
			player.position = new Vector3(player.position.x, Terrain.GetHighestPoint((int)player.position.x) + 1, 0);
		}
	}

	static GameObject Make(string name, GameObject parent = null) {
		GameObject o = new GameObject(name);
		// Only the parent's child list learns of it, which path lookups such as HUD/Canvas/Hotbar
		// walk; the position is unchanged.
		if(parent != null) { o.transform.SetParent(parent.transform); }
		return o;
	}

	static void BuildFlap() {
		GUICONTROL gui = Make("GUICONTROL").AddComponent<GUICONTROL>();
		gui.menu = Make("menu", gui.gameObject);
		gui.menu.SetActive(false);
		for(int type = 1; type <= 2; type++) { Make("Border" + type).AddComponent<bord>().type = type; }
	}

	static void BuildBuild(Camera camera) {
		Make("Game").AddComponent<Game>();
		GameObject hud = Make("HUD"), canvas = Make("Canvas", hud);
		hud.AddComponent<Ads>();
		Make("PickaxeImage", canvas).AddComponent<Image>();
		GameObject hotbar = Make("Hotbar", canvas), panel = Make("InventoryPanel", canvas), crafting = Make("CraftingPanel", canvas);
		// Slots 1 to 5 sit in the hotbar and 6 to 23 in the inventory panel, each an Image with a
		// Text child.
		for(int i = 1; i <= 23; i++) {
			GameObject image = Make("Image", Make("InventoryItem" + i, i <= 5 ? hotbar : panel));
			image.AddComponent<Image>();
			Make("Text", image).AddComponent<Text>();
		}
		Make("Text", Make("CraftingButton2", crafting)).AddComponent<Text>();
		GameObject skip = Make("SkipCraftingButton", canvas);
		Make("InventoryButton", canvas).AddComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/dots");
		EasyJoystick joystick = Make("Joystick", canvas).AddComponent<EasyJoystick>();
		// The Inventory holds these by reference, since GameObject.Find skips inactive objects.
		panel.SetActive(false); crafting.SetActive(false); skip.SetActive(false);

		GameObject player = Make("Player");
		// The middle column, 100 for the 200-wide world; y is set in Load once the world exists.
		player.transform.position = new Vector3(Terrain.worldWidth / 2, 0, 0);
		player.AddComponent<Rigidbody2D>();
		Animator anim = player.AddComponent<Animator>();
		Inventory inv = player.AddComponent<Inventory>();
		inv.EmptySprite = Resources.Load<Sprite>("Sprites/empty");
		inv.DotDotDotSprite = Resources.Load<Sprite>("Sprites/dots");
		inv.XSprite = Resources.Load<Sprite>("Sprites/x");
		inv.Hotbar = hotbar; inv.InventoryGameObject = panel; inv.CraftingGameObject = crafting; inv.SkipCraftingButton = skip;
		player.AddComponent<BuildBreak>().breakParticles = Make("BreakParticles").AddComponent<ParticleSystem>();
		MovementControls movement = player.AddComponent<MovementControls>();
		movement.WalkSpeed = 5; movement.JumpPower = 8; movement.Joystick = joystick; movement.Anim = anim;
		player.AddComponent<PlayerAnimation>().Anim = anim;
		Build build = player.AddComponent<Build>();
		build.player = player.transform; build.anim = anim; build.mycamera = camera.transform;
		camera.gameObject.AddComponent<CameraMovement>().target = player;
	}

	/// <summary>Update to each active object's scripts, a physics step for each body, then the button's edges end.</summary>
	public static void Frame() {
		// A fixed step, so 3600 frames make a minute of game time.
		Time.deltaTime = 1 / 60f;
		// A copy again, as Update may make objects; hidden objects get no Update.
		foreach(GameObject o in GameObject.all.ToArray()) {
			if(o.activeSelf) { o.SendMessage("Update"); }
		}
		// After every Update, so a velocity set this frame moves the body in the same frame.
		foreach(Rigidbody2D body in bodies) { Step(body); }
		Input.buttonDown = Input.buttonUp = false;
	}

	static bool Solid(float x, float y) {
		// A point counts as the cell it rounds to, halves going to the even number, so x 100.5
		// reads cell 100.
		return Terrain.GetBlock(Mathf.RoundToInt(x), Mathf.RoundToInt(y)) != Block.AIR;
	}

	/// <summary>
	/// Moves a body 2 cells tall, its origin at its feet's cell, by its velocity under gravity. Walls
	/// and ceilings stop it; a cell that isn't AIR under its feet holds it up.
	/// </summary>
	static void Step(Rigidbody2D body) {
		Vector3 from = body.transform.position;
		Vector2 velocity = body.velocity;
		velocity.y -= Gravity * Time.deltaTime;
		float x = from.x + velocity.x * Time.deltaTime, y = from.y + velocity.y * Time.deltaTime;
		// Tested at the feet row and the row above; either one solid cancels the horizontal move
		// for this frame.
		if(Solid(x, from.y) || Solid(x, from.y + 1)) { x = from.x; velocity.x = 0; }
		if(velocity.y > 0 && Solid(x, y + 1)) { y = from.y; velocity.y = 0; }
		// Standing at y 81 on solid cell 80, gravity gives vy -0.33 and y 80.994; Ceil gives 81,
		// cell 80 is solid, so y snaps back to 81 with vy 0.
		bool onGround = velocity.y <= 0 && Solid(x, Mathf.Ceil(y) - 1);
		if(onGround) { y = Mathf.Ceil(y); velocity.y = 0; }
		body.velocity = velocity;
		body.transform.position = new Vector3(x, y, from.z);
		if(onGround) { body.gameObject.SendMessage("OnTriggerStay2D"); }
	}

	static string At(Vector3 p) {
		return $"({p.x:0.##}, {p.y:0.##}, {p.z:0.##})";
	}

	/// <summary>Prints what the screen shows.</summary>
	static void Show() {
		Console.WriteLine("Scene " + scene);
		if(scene == "Flap") {
			foreach(GameObject o in GameObject.all) { Console.WriteLine($"{o.name} at {At(o.transform.position)}{(o.activeSelf ? "" : ", hidden")}"); }
		}
		if(scene != "Build") { return; }
		GameObject player = GameObject.Find("Player");
		Vector3 p = player.transform.position;
		Vector2 v = player.GetComponent<Rigidbody2D>().velocity;
		Console.WriteLine($"Player at {At(p)}, velocity ({v.x:0.##}, {v.y:0.##}), facing {(player.transform.eulerAngles.y == 180 ? "left" : "right")}, {(player.GetComponent<Animator>().GetBool("isWalking") ? "walking" : "standing")}");
		Console.WriteLine("Pickaxe image: " + GameObject.Find("HUD/Canvas/PickaxeImage").GetComponent<Image>().sprite.name);
		Transform canvas = GameObject.Find("HUD/Canvas").transform;
		for(int i = 1; i <= 23; i++) {
			Transform image = canvas.Find((i <= 5 ? "Hotbar" : "InventoryPanel") + "/InventoryItem" + i + "/Image");
			Text text = image.Find("Text").GetComponent<Text>();
			if(text.color.a > 0) { Console.WriteLine($"Slot {i}: {image.GetComponent<Image>().sprite.name} x{text.text}"); }
		}
		Console.WriteLine("Crafting button: " + canvas.Find("CraftingPanel/CraftingButton2/Text").GetComponent<Text>().text);
		foreach(string name in new[] { "InventoryPanel", "CraftingPanel", "SkipCraftingButton" }) {
			Console.WriteLine(name + (canvas.Find(name).gameObject.activeSelf ? " shows" : " hidden"));
		}
		ParticleSystem particles = GameObject.Find("BreakParticles").GetComponent<ParticleSystem>();
		Color c = particles.startColor;
		Console.WriteLine($"Break particles: {particles.particleCount} emitted, last at {At(particles.transform.position)} in ({c.r:0.##}, {c.g:0.##}, {c.b:0.##})");
		// One character per block type, by id; P is the player.
		const string blocks = ".dsBciDLlwogkmr";
		int px = Mathf.RoundToInt(p.x), py = Mathf.RoundToInt(p.y);
		// A 17 by 11 window: 6 rows above the feet to 4 below, 8 columns either side.
		for(int y = py + 6; y >= py - 4; y--) {
			string row = "";
			for(int x = px - 8; x <= px + 8; x++) { row += x == px && (y == py || y == py + 1) ? 'P' : blocks[Terrain.GetBlock(x, y).id]; }
			Console.WriteLine(row);
		}
	}
}

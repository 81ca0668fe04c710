/*
 * Drives the game through Host.Run commands as a player would, then checks the terrain, inventory,
 * HUD, physics and save file the scripts leave behind. The constructor resets the statics that a
 * scene load leaves alone, the helpers read state back by object path, and Enter stands for a
 * fresh program start. The later tests hold the edge rules: missing entries, out-of-reach clicks,
 * unbreakable blocks and a quit before the world loads.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Through the scripts as example/ joins them. The engine's state is static, so the tests of this
/// one class run one at a time, each with its own save folder.
/// </summary>
public class GameTests {
	public GameTests() {
		// A new empty folder each time, so no earlier test's save is found.
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		// These statics outlive a scene load, so they are reset here to keep one test's pickaxe,
		// loaded flag or held button out of the next.
		Pickaxe.current = null;
		Game.isTerrainLoaded = false;
		Input.buttonHeld = false;
		Host.Load("Menu");
	}

	static Inventory Inv => GameObject.Find("Player").GetComponent<Inventory>();
	static Transform Player => GameObject.Find("Player").transform;
	static Transform Canvas => GameObject.Find("HUD/Canvas").transform;

	static void Run(params string[] lines) {
		// Host.Run's result is ignored, so lines after a quit still run.
		foreach(string line in lines) { Host.Run(line); }
	}

	/// <summary>A start of the program, then Play.</summary>
	static void Enter() {
		// Loading Menu first lets a second Enter after a quit act as a new start; the one frame
		// lets the Build scene's scripts update once.
		Host.Load("Menu");
		Run("click Menu PlayGame", "frames 1");
	}

	static string Output(Action action) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { action(); } finally { Console.SetOut(console); }
		// Console.Out is restored even when the action throws, and newlines become \n so expected
		// text matches on any platform.
		return output.ToString().Replace(Environment.NewLine, "\n");
	}

	static string Slot(int i) {
		Transform image = Canvas.Find("Hotbar/InventoryItem" + i + "/Image");
		Text text = image.Find("Text").GetComponent<Text>();
		// An empty slot gives only its sprite, such as Sprites/empty; a filled one adds its
		// visible count, such as BlockSprites/stone x2.
		return image.GetComponent<Image>().sprite.name + (text.color.a > 0 ? " x" + text.text : "");
	}

	static Block[,] Grid() {
		// A copy of every cell, so Assert.Equal can compare the world before and after.
		Block[,] grid = new Block[Terrain.worldWidth, Terrain.worldHeight];
		for(int x = 0; x < Terrain.worldWidth; x++) {
			for(int y = 0; y < Terrain.worldHeight; y++) { grid[x, y] = Terrain.GetBlock(x, y); }
		}
		return grid;
	}

	[Fact]
	public void TheMenusLoadTheirScenes() {
		Run("click Menu PlayGame");
		Assert.Equal("Build", Host.scene);
		Host.Load("Menu");
		Run("click Menu PlayGameFlap");
		Assert.Equal("Flap", Host.scene);
		GameObject menu = GameObject.Find("GUICONTROL").GetComponent<GUICONTROL>().menu;
		Run("click GUICONTROL loadMenu");
		Assert.True(menu.activeSelf);
		Run("click GUICONTROL closeMenu");
		Assert.False(menu.activeSelf);
		Run("click GUICONTROL flappyCraft");
		Assert.NotSame(menu, GameObject.Find("GUICONTROL").GetComponent<GUICONTROL>().menu);
		Run("click GUICONTROL goToMenu");
		Assert.Equal("Menu", Host.scene);
	}

	[Fact]
	public void BordersSitAtTheBottomCornersOfTheScreen() {
		Run("click Menu PlayGameFlap");
		// With orthographicSize 5 on the 800 by 600 screen the view reaches 5 * 800 / 600 = 20/3
		// to each side and 5 down.
		foreach((string name, float x) in new[] { ("Border1", -20 / 3f), ("Border2", 20 / 3f) }) {
			Vector3 position = GameObject.Find(name).transform.position;
			Assert.Equal(x, position.x, 0.001f);
			Assert.Equal(-5, position.y, 0.001f);
			Assert.Equal(-2, position.z);
		}
	}

	[Fact]
	public void ANewWorldIsGeneratedAndDrawn() {
		Enter();
		int[] surface = new int[Terrain.worldWidth];
		int solid = 0;
		for(int x = 0; x < Terrain.worldWidth; x++) {
			Assert.Same(Block.BEDROCK, Terrain.GetBlock(x, 0));
			int y = Terrain.worldHeight - 1;
			// The surface is the top cell that isn't AIR, LOG or LEAF, so trees don't count.
			while(new[] { Block.AIR, Block.LOG, Block.LEAF }.Contains(Terrain.GetBlock(x, y))) { y--; }
			surface[x] = y;
			while(Terrain.GetBlock(x, y) == Block.DIRT) { y--; }
			Assert.InRange(surface[x] - y, 1, 3);
			for(; y > 0; y--) { Assert.Contains(Terrain.GetBlock(x, y), new[] { Block.STONE, Block.COPPER, Block.IRON, Block.DIAMOND }); }
		}
		for(int x = 0; x < Terrain.worldWidth; x++) {
			for(int y = 1; y < Terrain.worldHeight; y++) {
				Block block = Terrain.GetBlock(x, y);
				if(block != Block.AIR) { solid++; }
				// An ore cluster, up to 3 by 3, starts deeper than its ore's depth below the surface.
				int depth = block == Block.COPPER ? 5 : block == Block.IRON ? 20 : block == Block.DIAMOND ? 40 : -1;
				// The cluster's start column is x, x-1 or x-2, clamped at 0: x 1 checks columns 0
				// and 1, x 0 only column 0; its start row is y-2 or higher.
				if(depth > 0) { Assert.True(Enumerable.Range(Math.Max(0, x - 2), Math.Min(x, 2) + 1).Any(cx => y - 2 < surface[cx] - depth)); }
				if(block == Block.LOG) {
					Assert.Contains(Terrain.GetBlock(x, y - 1), new[] { Block.LOG, Block.DIRT });
					Assert.Contains(Terrain.GetBlock(x, y + 1), new[] { Block.LOG, Block.LEAF });
				}
			}
		}
		GameObject[] drawn = GameObject.all.Where(o => o.activeSelf && o.GetComponent<SpriteRenderer>() != null).ToArray();
		// Row 0 is all bedrock and solid counts from row 1, so adding worldWidth gives every cell
		// that isn't AIR.
		Assert.Equal(solid + Terrain.worldWidth, drawn.Length);
		Assert.All(drawn, o => Assert.Same(Terrain.GetBlock((int)o.transform.position.x, (int)o.transform.position.y).sprite, o.GetComponent<SpriteRenderer>().sprite));
	}

	[Fact]
	public void QuittingSavesTheWorldAndTheNextStartLoadsIt() {
		Enter();
		Inv.AddItems(Block.STONE, 20);
		Inv.AddItems(Block.DIRT, 2);
		// Crafting spends 15 of the 20 stone and selecting slot 2 reorders the entries, so the
		// save holds a changed inventory and pickaxe.
		Run("click Player Craft pickaxe", "click Player SkipCrafting", "click Player InventoryButtonClick 2");
		Block[,] grid = Grid();
		byte[] world = Terrain.SerializeWorld();
		Run("quit");
		// Cleared so the assertion shows the pickaxe came from the save.
		Pickaxe.current = null;
		Enter();
		Assert.Equal(grid, Grid());
		Assert.Equal(world, Terrain.SerializeWorld());
		Assert.Same(Pickaxe.STONE, Pickaxe.current);
	}

	[Fact]
	public void SixtySecondsOfFramesSaveTheWorld() {
		Enter();
		// 3580 frames are 59.67 seconds and leave no save; 30 more reach 60.17, so the timed save
		// falls between.
		Run("frames 3580");
		Assert.False(File.Exists(Game.filePath));
		Run("frames 30");
		Assert.True(File.Exists(Game.filePath));
	}

	[Fact]
	public void HoldingOnABlockBreaksItIntoTheInventory() {
		Enter();
		int y = (int)Player.position.y - 1;
		Terrain.SetBlock(100, y, Block.STONE);
		// Stone takes 5 hits: the click, then one each half second that the hand holds on.
		Run($"mouse 100 {y}", "press", "frames 115");
		// Hits land at the click and every 30 frames after; the fifth is due near frame 120, so
		// 115 frames leave the stone and 130 break it.
		Assert.Same(Block.STONE, Terrain.GetBlock(100, y));
		Run("frames 15");
		Assert.Same(Block.AIR, Terrain.GetBlock(100, y));
		Assert.Equal(1, Inv.GetItemAmount(Block.STONE));
		ParticleSystem particles = GameObject.Find("BreakParticles").GetComponent<ParticleSystem>();
		Assert.Equal(50, particles.particleCount);
		// The particles take the block's colour darkened 30% toward black.
		Assert.Equal(Color.Lerp(Block.STONE.color, Color.black, 0.3f), particles.startColor);
	}

	[Fact]
	public void AClickOnAnEmptyCellPlacesTheSelectedBlock() {
		Enter();
		Inv.AddItems(Block.DIRT, 2);
		// Two above the feet is just over the head, as the player is two cells tall.
		int y = (int)Player.position.y + 2;
		Run($"mouse 100 {y}", "press", "frames 1", "release");
		Assert.Same(Block.DIRT, Terrain.GetBlock(100, y));
		Assert.Equal(1, Inv.GetItemAmount(Block.DIRT));
		Assert.Contains(GameObject.all, o => o.activeSelf && o.transform.position.x == 100 && o.transform.position.y == y && o.GetComponent<SpriteRenderer>()?.sprite == Block.DIRT.sprite);
	}

	[Fact]
	public void SlotsShowTheNewestEntryFirstAndTheInventoryButtonOpensThePanel() {
		Enter();
		Inv.AddItems(Block.DIRT, 1);
		Inv.AddItems(Block.STONE, 2);
		Assert.Equal(new[] { "BlockSprites/stone x2", "BlockSprites/dirt x1", "Sprites/empty" }, new[] { Slot(1), Slot(2), Slot(3) });
		Run("click Player InventoryButtonClick 2");
		Assert.Same(Block.DIRT, Inv.GetSelectedBlock());
		// Selecting the second entry moved it to slot 1.
		Assert.Equal("BlockSprites/dirt x1", Slot(1));
		Run("click Player InventoryMenuToggle InventoryButton");
		Assert.Equal("Sprites/x", Canvas.Find("InventoryButton").GetComponent<Image>().sprite.name);
		Assert.True(Canvas.Find("InventoryPanel").gameObject.activeSelf);
		Run("click Player InventoryMenuToggle InventoryButton");
		Assert.Equal("Sprites/dots", Canvas.Find("InventoryButton").GetComponent<Image>().sprite.name);
		Assert.False(Canvas.Find("InventoryPanel").gameObject.activeSelf);
	}

	[Fact]
	public void ThePickaxesCraftAfterFiveSecondsOrAtOnceWhenSkipped() {
		Enter();
		GameObject skip = Canvas.Find("SkipCraftingButton").gameObject;
		Inv.AddItems(Block.STONE, 15);
		Assert.Contains("video ad", Output(() => Run("click Player Craft pickaxe")));
		Assert.True(skip.activeSelf);
		Run("frames 290");
		// 290 frames are 4.83 seconds, short of the 5-second craft; 310 frames, 5.17 seconds,
		// finish it.
		Assert.Same(Pickaxe.HAND, Pickaxe.current);
		Run("frames 20");
		Assert.Same(Pickaxe.STONE, Pickaxe.current);
		Assert.Equal(0, Inv.GetItemAmount(Block.STONE));
		Assert.False(skip.activeSelf);
		Assert.Equal("BlockSprites/Pickaxes/stone", Canvas.Find("PickaxeImage").GetComponent<Image>().sprite.name);
		Inv.AddItems(Block.COPPER, 25);
		Run("click Player Craft pickaxe", "click Player SkipCrafting");
		Assert.Same(Pickaxe.COPPER, Pickaxe.current);
		// The crafting button then offers the next pickaxe's recipe.
		Assert.Equal("Iron Pick (x15 Iron)", Canvas.Find("CraftingPanel/CraftingButton2/Text").GetComponent<Text>().text);
	}

	[Fact]
	public void RecipesTurnTheirItemsIntoBlocks() {
		Enter();
		Inv.AddItems(Block.LOG, 1);
		Inv.AddItems(Block.STONE, 6);
		Inv.AddItems(Block.IRON, 1);
		Run("click Player Craft wood", "click Player NonPremiumCraft 4", "click Player PremiumCraft 5");
		// One log gives 4 wood; the 6 stone and 1 iron are all used by the two numbered recipes.
		Assert.Equal(new[] { 0, 4, 0, 0, 1, 1 }, new[] { Block.LOG, Block.WOOD, Block.STONE, Block.IRON, Block.SMOOTHSTONE, Block.BRICK }.Select(Inv.GetItemAmount));
	}

	[Fact]
	public void TheJoystickWalksAndJumpsThePlayer() {
		Enter();
		Animator anim = Player.GetComponent<Animator>();
		float x = Player.position.x;
		Run("stick 1 0", "frames 5");
		Assert.True(Player.position.x > x && Player.eulerAngles.y == 0 && anim.GetBool("isWalking"));
		x = Player.position.x;
		Run("stick -1 0", "frames 5");
		Assert.True(Player.position.x < x && Player.eulerAngles.y == 180 && anim.GetBool("isWalking"));
		Rigidbody2D body = Player.GetComponent<Rigidbody2D>();
		Run("stick 0 1", "frames 1");
		float rising = body.velocity.y;
		Run("frames 1");
		// One frame of gravity takes 20/60 off the upward speed.
		Assert.True(rising > 0 && body.velocity.y < rising);
	}

	[Fact]
	public void ThePlayerStaysAwayFromTheEdgesFacingItsMovesAndTheCameraFollows() {
		Enter();
		Player.position = new Vector3(5, Player.position.y, 0);
		Run("frames 1");
		// At x 5 the player is pulled in to 20 facing 180; past the right edge it stops at
		// worldWidth - 20 facing 0.
		Assert.Equal((20f, 180f), (Player.position.x, Player.eulerAngles.y));
		Player.position = new Vector3(Terrain.worldWidth, Player.position.y, 0);
		Run("frames 2");
		Assert.Equal((Terrain.worldWidth - 20f, 0f), (Player.position.x, Player.eulerAngles.y));
		Vector3 camera = Camera.main.transform.position;
		Assert.Equal((Player.position.x, -10f), (camera.x, camera.z));
	}

	[Fact]
	public void ColoursSelectUnlockedBlocksAndLockedOnesLoadTheShop() {
		Enter();
		Build build = Player.GetComponent<Build>();
		Assert.Contains("Shop", Output(() => Run("click Player block Green")));
		// PlayerPrefs lives in memory, so setting the key here is what unlocks Green for the next
		// click.
		PlayerPrefs.SetInt("Green", 1);
		Run("click Player block Green");
		Assert.Equal(8, build.blockto);
		Assert.Equal("Pink\n", Output(() => Run("click Player block Pink")));
		Assert.Equal(8, build.blockto);
		Assert.Contains("FlapLoad", Output(() => Run("click Player ChangeToFlap")));
	}

	[Fact]
	public void TheReadmeSessionGivesItsOutput() {
		// Main reads these lines from standard input; quit ends its loop, so the output stops
		// after show.
		Console.SetIn(new StringReader("click Menu PlayGameFlap\nclick GUICONTROL loadMenu\nshow\nquit\n"));
		Assert.Equal(@"Scene Flap
Main Camera at (0, 0, -10)
GUICONTROL at (0, 0, 0)
menu at (0, 0, 0)
Border1 at (-6.67, -5, -2)
Border2 at (6.67, -5, -2)
".Replace("\r", ""), Output(Host.Main));
	}

	// The rules and error paths that the jobs rest on.

	[Fact]
	public void ModAndTheGridLayoutLeaveRoomForWhatFollows() {
		// Mod keeps results in 0 to 4 for negative input: -1 gives 4 and -7 gives 3.
		Assert.Equal(4, Functions.Mod(-1, 5));
		Assert.Equal(3, Functions.ModInt(-7, 5));
		byte[,] grid = { { 1, 2, 3 }, { 4, 5, 6 } };
		// 8 bytes beyond the cells, as in SerializeWorld, plus one byte after the grid.
		byte[] data = new byte[8 + 6 + 1];
		int offset = 0;
		Functions.Serialize2DByteArray(data, grid, ref offset);
		Functions.AddToBytesArray(data, new byte[] { 9 }, ref offset);
		offset = 0;
		Assert.Equal(grid, Functions.Deserialize2DByteArray(data, ref offset));
		// The offset ends right after the grid, where the next item begins.
		Assert.Equal(9, data[offset]);
	}

	[Fact]
	public void RemovingAllOfAnEntryDropsItAndMissingEntriesOrSlotsChangeNothing() {
		Enter();
		Inv.AddItems(Block.DIRT, 1);
		Inv.AddItems(Block.STONE, 2);
		Inv.AddItems(Block.COPPER, 3);
		// Iron isn't held and slot 4 is past the 3 entries, so neither changes anything.
		Inv.RemoveItems(Block.IRON, 1);
		Run("click Player InventoryButtonClick 4");
		// Taking all the stone drops its entry, leaving copper, dirt and an empty slot.
		Inv.RemoveItems(Block.STONE, 2);
		Assert.Equal(new[] { "BlockSprites/copper x3", "BlockSprites/dirt x1", "Sprites/empty" }, new[] { Slot(1), Slot(2), Slot(3) });
	}

	[Fact]
	public void NothingIsPlacedOrBrokenOutOfReachOrWithAPanelOpen() {
		Enter();
		Inv.AddItems(Block.DIRT, 5);
		int y = (int)Player.position.y;
		Block[,] grid = Grid();
		// 4 cells across and 7 up are out of reach: 200 frames of holding break nothing and the
		// click places nothing.
		Run($"mouse 104 {y}", "press", "frames 200", "release", $"mouse 100 {y + 7}", "press", "frames 1", "release");
		// With the crafting panel open, neither a place nor a break goes through.
		Run("click Player CraftingMenuToggle", $"mouse 100 {y + 2}", "press", "frames 1", "release", $"mouse 100 {y - 1}", "press", "frames 200", "release");
		Assert.Equal(grid, Grid());
		Assert.Equal(5, Inv.GetItemAmount(Block.DIRT));
	}

	[Fact]
	public void BedrockNeverBreaks() {
		Enter();
		Player.position = new Vector3(100, 1, 0);
		// One frame settles the player on row 0, then 5 seconds of holding leave the bedrock.
		Run("frames 1", "mouse 100 0", "press", "frames 300");
		Assert.Same(Block.BEDROCK, Terrain.GetBlock(100, 0));
	}

	[Fact]
	public void NoRecipeRunsWithoutItsItemsAndNoPickaxeFollowsDiamond() {
		Enter();
		Inv.AddItems(Block.STONE, 14);
		Inv.AddItems(Block.COPPER, 3);
		// 14 stone is one short of the stone pickaxe's 15, and no recipe here has its items, so
		// nothing is spent and no craft starts.
		Run("click Player Craft wood", "click Player Craft pickaxe", "click Player NonPremiumCraft 1", "click Player NonPremiumCraft 3", "click Player NonPremiumCraft 4");
		Assert.False(Inv.crafting);
		Assert.Equal(new[] { 14, 3, 0, 0, 0, 0 }, new[] { Block.STONE, Block.COPPER, Block.WOOD, Block.COBBLE, Block.STONEBRICK, Block.SMOOTHSTONE }.Select(Inv.GetItemAmount));
		Pickaxe.current = Pickaxe.DIAMOND;
		Inv.AddItems(Block.DIAMOND, 99);
		Run("click Player Craft pickaxe", "click Player InventoryMenuToggle InventoryButton");
		Assert.False(Inv.crafting);
		Assert.Equal("No higher pickaxe.", Canvas.Find("CraftingPanel/CraftingButton2/Text").GetComponent<Text>().text);
	}

	[Fact]
	public void ASavedHandLoadsAsHand() {
		Enter();
		Run("quit");
		// Set after the save, so the assertion shows HAND came from it.
		Pickaxe.current = Pickaxe.IRON;
		Enter();
		Assert.Same(Pickaxe.HAND, Pickaxe.current);
	}

	[Fact]
	public void QuittingBeforeTheWorldIsLoadedWritesNoSave() {
		Game.filePath = Path.Combine(Application.persistentDataPath, "world.dat");
		// The flag was reset in the constructor, so the quit finds the world not loaded and writes
		// nothing.
		new GameObject("Game").AddComponent<Game>().gameObject.SendMessage("OnApplicationQuit");
		Assert.False(File.Exists(Game.filePath));
	}
}

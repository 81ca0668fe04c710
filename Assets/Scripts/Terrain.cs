using UnityEngine;

/// <summary>
/// The world: a grid of block ids, x across and y up, one block per integer cell. Each cell that
/// isn't AIR is drawn as an object at (x, y) under one parent.
/// </summary>
public class Terrain {

	// The surface wanders about 50 either side of worldHeight / 2, and trees stand 8 above it.
	public static int worldWidth = 200, worldHeight = 160;

	static byte[,] world;
	static GameObject[,] drawn;
	static GameObject parent;

	static bool InWorld(int x, int y) {
		return x >= 0 && y >= 0 && x < worldWidth && y < worldHeight;
	}

	/// <summary>
	/// A cell outside the world reads as AIR.
	/// </summary>
	public static Block GetBlock(int x, int y) {
		return InWorld(x, y) ? Block.FromID(world[x, y]) : Block.AIR;
	}

	/// <summary>
	/// Writes the grid only, for bulk work that is drawn later. A write outside the world is ignored.
	/// </summary>
	public static void SetBlockSilent(int x, int y, Block block) {
		if(InWorld(x, y)) { world[x, y] = block.id; }
	}

	public static void SetBlock(int x, int y, Block block) {
		SetBlockSilent(x, y, block);
		DrawBlock(x, y);
	}

	public static void BreakBlock(int x, int y) {
		SetBlock(x, y, Block.AIR);
	}

	/// <summary>
	/// The y of the highest cell of column x that isn't AIR, 0 for an empty column.
	/// </summary>
	public static int GetHighestPoint(int x) {
		int y = worldHeight - 1;
		while(y > 0 && GetBlock(x, y) == Block.AIR) { y--; }
		return y;
	}

	public static void StartGame() {
		Block.LoadSprites();

		if(Game.HasGameSave()) {
			Game.LoadGame();
		} else {
			world = new byte[worldWidth, worldHeight];
			Generator.CreateTerrain();
		}

		parent = new GameObject("Blocks");
		drawn = new GameObject[worldWidth, worldHeight];
		for(int x = 0; x < worldWidth; x++) {
			for(int y = 0; y < worldHeight; y++) {
				DrawBlock(x, y);
			}
		}

		Game.isTerrainLoaded = true;
	}

	/// <summary>
	/// Shows the cell's block, making the cell's object the first time it isn't AIR.
	/// </summary>
	static void DrawBlock(int x, int y) {
		if(!InWorld(x, y)) { return; }
		Block block = GetBlock(x, y);

		if(drawn[x, y] == null) {
			if(block == Block.AIR) { return; }
			drawn[x, y] = new GameObject("Block");
			drawn[x, y].transform.SetParent(parent.transform);
			drawn[x, y].transform.position = new Vector3(x, y, 0);
			drawn[x, y].AddComponent<SpriteRenderer>();
			drawn[x, y].AddComponent<BoxCollider2D>();
		}

		drawn[x, y].GetComponent<SpriteRenderer>().sprite = block.sprite;
		drawn[x, y].SetActive(block != Block.AIR);
	}

	/// <summary>
	/// The grid, then the player's inventory, then the pickaxe.
	/// </summary>
	public static byte[] SerializeWorld() {
		Inventory inv = GameObject.Find("Player").GetComponent<Inventory>();
		byte[] data = new byte[8 + world.Length + inv.GetSerializedSize() + 1];
		int offset = 0;

		Functions.Serialize2DByteArray(data, world, ref offset);
		inv.Serialize(data, ref offset);
		Pickaxe.Serialize(data, ref offset);
		return data;
	}

	public static void DeserializeWorld(byte[] data) {
		int offset = 0;

		world = Functions.Deserialize2DByteArray(data, ref offset);
		GameObject.Find("Player").GetComponent<Inventory>().Deserialize(data, ref offset);
		Pickaxe.Deserialize(data, ref offset);
	}
}

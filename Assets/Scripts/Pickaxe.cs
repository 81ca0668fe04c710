/*
 * Defines fixed pickaxe tiers that register themselves in a static ID table when constructed. One
 * static current tier is stepped up by id, saved and loaded as a single byte, and shown on the HUD
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pickaxe{

	public byte id;
	public Sprite sprite;
	public string pickaxeName;
	public Block blockType;
	public float speed;
	public int craftReq;

	public static Pickaxe current;
	/// <summary>
	/// Indexed by byte id; each constructor fills its own slot, so ids must be unique.
	/// </summary>
	private static Pickaxe[] ID_MAP = new Pickaxe[256];
	/// <summary>
	/// Hand has id 0 and loads no sprite; UpdatePickaxe shows a transparent sprite for it.
	/// </summary>
	public static Pickaxe HAND = new Pickaxe(0, "Hand", 0.5f, 0, Block.AIR);
	public static Pickaxe STONE = new Pickaxe(1, "Stone Pick", 0.2f, 15, Block.STONE);
	public static Pickaxe COPPER = new Pickaxe(2, "Copper Pick", 0.15f, 25, Block.COPPER);
	public static Pickaxe IRON = new Pickaxe(3, "Iron Pick", 0.1f, 15, Block.IRON);
	public static Pickaxe DIAMOND = new Pickaxe(4, "Diamond Pick", 0.05f, 15, Block.DIAMOND);

	public Pickaxe(byte id, string pickaxeName, float speed, int craftReq, Block blockType)
	{
		this.id = id;

		if (id != 0) {
			sprite = Resources.Load<Sprite>("BlockSprites/Pickaxes/" + blockType.blockName.ToLower());
		}
		this.pickaxeName = pickaxeName;
		ID_MAP[id] = this;
		this.speed = speed;
		this.blockType = blockType;
		this.craftReq = craftReq;
	}

	public static Pickaxe GetNextPick()
	{
		// The next tier is id plus one: Copper (2) gives Iron (3), and Diamond (4) gives null
		// because slot 5 is empty.
		return FromID ((byte)(current.id + 1));
	}

	public static void UpdatePickaxe()
	{
		if (current == null) {
			current = HAND;
		}

		GameObject obj = GameObject.Find("HUD/Canvas/PickaxeImage");
		Image image = (Image)obj.GetComponent ("Image");

		if (current.blockType != Block.AIR) {
			image.sprite = current.sprite;
		}
		else {
			image.sprite = Resources.Load<Sprite>("Sprites/transparent");
		}
	}

	public static Pickaxe FromID(byte id)
	{
		// Id 0 is rejected, so FromID(0) returns null rather than Hand; after loading Hand,
		// UpdatePickaxe turns that null back into Hand.
		if (id > 0 && id <= ID_MAP.Length) {
			return ID_MAP [id];
		}
		return null;
	}

	public static void Serialize(byte[] mainData, ref int offset)
	{
		if (current == null) {
			current = HAND;
		}
		// Writes exactly one byte and advances offset, so Deserialize must read from the same
		// position.
		mainData [offset] =	current.id;
		offset = offset + 1;
	}

	public static void Deserialize(byte[] mainData,ref int offset)
	{
		current = FromID(mainData [offset]);
		offset = offset + 1;
		UpdatePickaxe ();
	}
}

using UnityEngine;

public class Block{

	public byte id;
	public string blockName;
	/// <summary>
	/// The hits that break the block. At 0 the count never reaches 0, so the block never breaks.
	/// </summary>
	public int hp;
	public Block drop;
	public Color color;
	public Sprite sprite;

	/// <summary>
	/// Must stay above the block fields: static initializers run in order, and each constructor
	/// registers itself here.
	/// </summary>
	private static Block[] ID_MAP = new Block[256];
	public static Block AIR = new Block(0, "Air", 0, null, Color.clear);
	public static Block DIRT = new Block(1, "Dirt", 3, null, new Color(0.55f, 0.35f, 0.2f));
	public static Block STONE = new Block(2, "Stone", 5, null, new Color(0.5f, 0.5f, 0.5f));
	public static Block BEDROCK = new Block(3, "Bedrock", 0, null, new Color(0.15f, 0.15f, 0.15f));
	public static Block COPPER = new Block(4, "Copper", 6, null, new Color(0.8f, 0.5f, 0.3f));
	public static Block IRON = new Block(5, "Iron", 8, null, new Color(0.8f, 0.75f, 0.7f));
	public static Block DIAMOND = new Block(6, "Diamond", 10, null, new Color(0.4f, 0.9f, 0.9f));
	public static Block LOG = new Block(7, "Log", 4, null, new Color(0.4f, 0.25f, 0.1f));
	public static Block LEAF = new Block(8, "Leaf", 1, AIR, new Color(0.2f, 0.6f, 0.2f));
	public static Block WOOD = new Block(9, "Wood", 4, null, new Color(0.7f, 0.55f, 0.3f));
	public static Block COBBLE = new Block(10, "Cobble", 5, null, new Color(0.45f, 0.45f, 0.45f));
	public static Block GLASS = new Block(11, "Glass", 1, null, new Color(0.8f, 0.9f, 1f));
	public static Block STONEBRICK = new Block(12, "Stone Brick", 6, null, new Color(0.55f, 0.55f, 0.55f));
	public static Block SMOOTHSTONE = new Block(13, "Smooth Stone", 6, null, new Color(0.65f, 0.65f, 0.65f));
	public static Block BRICK = new Block(14, "Brick", 6, null, new Color(0.7f, 0.3f, 0.25f));

	/// <summary>
	/// A null drop means the block drops itself.
	/// </summary>
	public Block(byte id, string blockName, int hp, Block drop, Color color)
	{
		this.id = id;
		this.blockName = blockName;
		this.hp = hp;
		this.drop = drop ?? this;
		this.color = color;
		ID_MAP[id] = this;
	}

	public static Block FromID(byte id)
	{
		return ID_MAP [id];
	}

	public static void LoadSprites()
	{
		foreach (Block block in ID_MAP) {
			if (block != null) {
				block.sprite = Resources.Load<Sprite>("BlockSprites/" + block.blockName.ToLower());
			}
		}
	}
}

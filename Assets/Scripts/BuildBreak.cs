/*
 * Each frame turns the mouse position into an integer grid cell and checks whether it is within
 * reach of the player. A click on an empty cell places the inventory's selected block there. A
 * click on a solid cell starts breaking it, and holding the button wears down its hp at intervals
 * set by the current pickaxe's speed. When hp reaches zero, the block's drop goes to the inventory
 * and the cell is cleared. justChangedBlock stops one held press from both placing and then
 * breaking a block.
 */
using UnityEngine;

public class BuildBreak : MonoBehaviour
{

	public ParticleSystem breakParticles;

	/// <summary>
	/// The cell and its block type are captured on the press frame and reused while the button is
	/// held, so moving the mouse does not retarget the break.
	/// </summary>
	private Block mouseBlockType = Block.AIR;
	private int mouseBlockX, mouseBlockY;
	private float breakProgress;
	private int blockHP;
	private Inventory inv;
	private bool justChangedBlock;
	
	// Use this for initialization
	void Start ()
	{
		inv = (Inventory)GetComponent("Inventory");

	}
	
	// Update is called once per frame
	void Update ()
	{ 
		Vector2 mousePos = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y); 
		
		int blockClickedX = Mathf.RoundToInt(mousePos.x); 
		int blockClickedY = Mathf.RoundToInt(mousePos.y);  
		
		float distX = Mathf.Abs(blockClickedX - transform.position.x); 
		// Reach is measured from a point 2 units above the transform. For a player at (10, 5),
		// cells with x from 7 to 13 and y from 3 to 11 can be reached.
		float distY = Mathf.Abs(blockClickedY - (transform.position.y + 2)); 
		
		UpdateBlockChanging(distX < 4 && distY < 5);
	}

	void UpdateBlockChanging(bool canReach) {
		bool wasHit = false;
		
		// if mouse is down
		if(!inv.isOpen && Input.GetMouseButtonDown (0) && canReach) {
			breakProgress = 0; 
			Vector2 mousePos = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y); 
			mouseBlockX = Mathf.RoundToInt(mousePos.x); 
			mouseBlockY = Mathf.RoundToInt(mousePos.y); 
			mouseBlockType = Terrain.GetBlock(mouseBlockX, mouseBlockY); 
			if (mouseBlockType == Block.AIR) { 
				// Place block
				Block selBlock = inv.GetSelectedBlock();
				if (selBlock != Block.AIR && inv.GetItemAmount(selBlock) > 0) {
					Terrain.SetBlock (mouseBlockX, mouseBlockY, selBlock);
					inv.RemoveItems(selBlock, 1);
					justChangedBlock = true;
				}
			} else {
				// The press itself counts as one hit. A block with hp 1 therefore reaches 0 here
				// and breaks in the same frame, because GetMouseButton is also true on the press
				// frame.
				blockHP = mouseBlockType.hp - 1; 
				wasHit = true;
			}
		}
		
		// Releasing the button or opening the inventory clears the flag, so the next press can act
		// again.
		if(Input.GetMouseButtonUp(0) || inv.isOpen) {
			justChangedBlock = false;
		}
		
		// if mouse stays down
		if (!inv.isOpen && !justChangedBlock && Input.GetMouseButton (0) && mouseBlockType != Block.AIR && canReach) { 
			// breakProgress adds deltaTime each held frame, and one hp is lost each time it
			// reaches the pickaxe's speed in seconds. With hp 3 and speed 0.5, the press leaves 2,
			// and the block breaks after about 1 second.
			if (breakProgress >= Pickaxe.current.speed) {
				wasHit = true; 
				blockHP -= 1; 
				breakProgress = 0; 
			}

			if (blockHP == 0) { 
				// The drop is read from the terrain before BreakBlock clears the cell.
				inv.AddItems(Terrain.GetBlock(mouseBlockX, mouseBlockY).drop, 1);
				Terrain.BreakBlock (mouseBlockX, mouseBlockY); 
				breakProgress = 0;
				justChangedBlock = true;
			}

			breakProgress += Time.deltaTime; 
		} 
		
		if(wasHit) {
			// Particles take the block's colour darkened 30% toward black and sit at z -5.
			breakParticles.startColor = Color.Lerp(mouseBlockType.color, Color.black, 0.3f);
			breakParticles.transform.position = new Vector3(mouseBlockX, mouseBlockY, -5);
			breakParticles.Emit(10);
		}
	}
}

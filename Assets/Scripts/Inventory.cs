/*
 * Keeps one stack per block type in an ArrayList, and the last entry is the selected block. It
 * fills the hotbar and inventory slots from the end of the list backwards, so slot 1 shows the
 * selected block. It also runs crafting recipes and a timed pickaxe craft: Craft starts a 5-second
 * timer, and UpdateCraftTimer counts it down each frame, then takes the materials and upgrades
 * Pickaxe.current. The stacks are written to and read from a byte buffer for saving.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class Inventory : MonoBehaviour
{

	public UnityEngine.Sprite EmptySprite, DotDotDotSprite, XSprite;
	public GameObject Hotbar, InventoryGameObject, CraftingGameObject, SkipCraftingButton;
	public bool isOpenC;
	
	/// <summary>
	/// The slots are named InventoryItem1 to InventoryItem23, and the first 5 live under the
	/// hotbar.
	/// </summary>
	private int TotalItemSlots = 23;
	public bool isOpen;
	/// <summary>
	/// Order matters, because the last entry is the selected block and is shown in slot 1.
	/// </summary>
	ArrayList items = new ArrayList(); 
	
	// Use this for initialization
	void Start () {
		Pickaxe.UpdatePickaxe();
		UpdateInventory();
		UpdatePickaxeCraftText();
	}
	
	public float craftTime;
	public bool crafting;
	
	// Update is called once per frame
	void Update () {
		UpdateCraftTimer();
	}
	
	/*
	 use this to add items
	 */
	public void AddItems(Block item, int amount) {
		// AIR is never stored.
		if(item == Block.AIR) { return; }
		
		int index = GetItemIndex(item);
		
		if(index == -1) {
			// A new type is appended, so it becomes the selected block. An existing stack keeps
			// its place and grows.
			items.Add(new InventoryItem(item, amount));
		} else {
			InventoryItem tmp = (InventoryItem) items[index]; 
			tmp.AddAmount(amount);
		}
		
		UpdateInventory();
	}
	
	/*
	 This function does not throw an exception if this item type
	 does not exist in the inventory - simply does nothing.
 	*/
	public void RemoveItems(Block item, int amount) {
		int index = GetItemIndex(item); if(index >= 0) {
			InventoryItem tmp = (InventoryItem) items[index];
			int currentAmount = tmp.GetAmount();
			// A stack that would reach zero or less is removed; removing 5 from 3 drops the stack
			// rather than leaving -2.
			if(currentAmount - amount > 0) {
				tmp.AddAmount(-amount);
			} else {
				items.Remove(tmp);
			}
		}
		// The UI is refreshed even when the type was not found.
		UpdateInventory();
	}
	
	public int GetItemAmount(Block item) { 
		foreach(InventoryItem tmp in items) {
			if(tmp.GetBlock() == item) { return tmp.GetAmount(); }
		}
		return 0;
	}
	
	private int GetItemIndex(Block item) {
		for(int i = 0; i < items.Count; i++) {
			InventoryItem tmp = (InventoryItem) items[i];
			if(tmp.GetBlock() == item) { return (i); }
		}
		return -1;
	}
	
	/*
	Updates inventory with the highest amount of items.
	slots without an item left at the end are cleared
	*/
	public void UpdateInventory() {
		
		for(int i = 1; i <= TotalItemSlots; i++) {
			// Slot i shows the item i places from the end. With 3 items, slots 1 to 3 show indices
			// 2, 1 and 0, slots 4 to 23 are cleared, and items beyond 23 are not shown.
			int itemIndex = items.Count - i;
		
			GameObject inventoryItem;
			if(i <= 5) { inventoryItem = Hotbar.transform.Find("InventoryItem" + i).gameObject; } else {
				inventoryItem = InventoryGameObject.transform.Find("InventoryItem" + i).gameObject; }
			GameObject inventoryItemImage = inventoryItem.transform.Find("Image").gameObject;
	        Image image = (Image) inventoryItemImage.GetComponent("Image");
			GameObject inventoryItemImageText = inventoryItemImage.transform.Find("Text").gameObject;
	        Text text = (Text) inventoryItemImageText.GetComponent("Text");         
			
			image.sprite = EmptySprite;
			text.color = Color.clear;
			
			if(itemIndex >= 0) {
				InventoryItem item = (InventoryItem) items[itemIndex];
				Block block = item.GetBlock();
				int amount = item.GetAmount();
				image.sprite = block.sprite;
				text.color = Color.black;
				text.text = amount.ToString();
			}
			
		}
		
	}
	
	/*
	changes the gui so the tool tip is changed to the correct 
	block icon. 
	NOTE: this is done backwards, since most items are at the end of the inventory list
	*/
	public void InventoryButtonClick(int buttonId) {
		// buttonId uses the same numbering as the slots. Removing the stack and re-adding it
		// appends it to the end, which makes it the selected block.
		int itemIndex = items.Count - buttonId;
		if(itemIndex >= 0) {
			InventoryItem item = (InventoryItem) items[itemIndex];
			items.RemoveAt(itemIndex);
			AddItems(item.GetBlock(), item.GetAmount());
		}
	}

	public void UpdatePickaxeCraftText()
	{
		GameObject craftingMenuButton = CraftingGameObject.transform.Find("CraftingButton2").gameObject;
		GameObject craftingMenuButtonText = craftingMenuButton.transform.Find("Text").gameObject;
		Text buttonText = (Text) craftingMenuButtonText.GetComponent("Text");    
		
		if(!crafting) {
			if(Pickaxe.GetNextPick() != null) {
				string pickaxeName = Pickaxe.GetNextPick().pickaxeName;
				// Shows the next pickaxe's name with its cost, as "name (xN blockName)".
				buttonText.text = pickaxeName + " (x" + Pickaxe.GetNextPick().craftReq + " " + Pickaxe.GetNextPick().blockType.blockName + ")";
			} else {
				buttonText.text = "No higher pickaxe.";
			}
		} else {
			// While crafting, shows the remaining time rounded up to whole seconds.
			buttonText.text = Mathf.Ceil(craftTime) + " seconds left";
		}

	}

	public void InventoryMenuToggle(GameObject imageObject)
	{

		// While isOpen is true, BuildBreak ignores clicks in the world.
		isOpen = !isOpen;
        Image image = (Image) imageObject.GetComponent("Image");     
		
		if(isOpen)
		{
			image.sprite = XSprite;
		} else {
			image.sprite = DotDotDotSprite;
			
		}
		InventoryGameObject.SetActive(isOpen);
		UpdatePickaxeCraftText();
	}

	public void CraftingMenuToggle() {
		if(isOpenC){
			CraftingGameObject.SetActive(false);
			isOpenC = false;
		}
		else{
			CraftingGameObject.SetActive(true);
			isOpenC = true;
		}
		// Opening the crafting menu also sets isOpen, so world clicks are blocked; this overwrites
		// whatever the inventory toggle had set.
		isOpen = isOpenC;
	}
	
	public Block GetSelectedBlock() {
		if(items.Count > 0) { return ((InventoryItem) items[items.Count - 1]).GetBlock(); }
		return Block.AIR;
	}
	
	public void Craft(string identifier)
	{ 
		// One log makes 4 wood.
		if(identifier == "wood")
			if(GetItemAmount(Block.LOG) >= 1)
			{
				RemoveItems(Block.LOG, 1);
				AddItems(Block.WOOD, 4);
			}
		if(identifier == "pickaxe" && !crafting) {
			
			Pickaxe nextPick = Pickaxe.GetNextPick();
			
			// The requirement is checked here and again when the timer ends, when the items are taken.
			if(Pickaxe.GetNextPick() != null && GetItemAmount(nextPick.blockType) >= Pickaxe.GetNextPick().craftReq)
			{
				crafting = true;
				// Calls VideoAd on the HUD object's Ads component, then starts a 5-second timer.
				// Materials are not taken until the timer ends.
				GameObject.Find ("HUD").GetComponent<Ads>().VideoAd();
				craftTime = 5;
				SkipCraftingButton.SetActive(true);
				UpdatePickaxeCraftText();
			}
		}
		
	}
	/// <summary>
	/// Adds one block of the chosen kind (ids 1 to 5) without taking any items.
	/// </summary>
	public void PremiumCraft(int block){
		if(block == 1){
			AddItems (Block.COBBLE , 1);
		}
		if(block == 2){
			AddItems(Block.GLASS , 1);
		}
		if(block == 3){
			AddItems (Block.STONEBRICK , 1);
		}
		if(block == 4){
			AddItems (Block.SMOOTHSTONE , 1);
		}
		if(block == 5){
			AddItems (Block.BRICK , 1);
		}
	}
	/// <summary>
	/// Recipes exist only for ids 1, 3 and 4, and each checks every cost before adding the result
	/// and removing the materials. Ids 2 and 5 do nothing.
	/// </summary>
	public void NonPremiumCraft(int block){
		if(block == 1)
		{
			if(GetItemAmount(Block.COPPER)>= 4 && GetItemAmount(Block.STONE) >= 8)
			{
				AddItems (Block.COBBLE , 1);
				RemoveItems (Block.COPPER , 4);
				RemoveItems (Block.STONE , 8);
			}
		}
		if(block == 3)
		{
			if(GetItemAmount(Block.STONE)>= 4 && GetItemAmount(Block.COPPER ) >= 2 && GetItemAmount(Block.IRON) >= 2)
			{
				AddItems (Block.STONEBRICK , 1);
				RemoveItems (Block.COPPER , 2);
				RemoveItems (Block.STONE , 4);
				RemoveItems (Block.IRON , 2);
			}
		}
		if(block == 4)
		{
			if(GetItemAmount(Block.STONE)>= 6 && GetItemAmount(Block.IRON) >=1)
			{
				AddItems (Block.SMOOTHSTONE , 1);
				RemoveItems (Block.STONE , 6);
				RemoveItems (Block.IRON , 1);
			}
		}

	}

	public void SkipCrafting() {
		// With the time at zero, the immediate timer update finishes the craft in this call.
		craftTime = 0;
		UpdateCraftTimer();
	}
	
	public void UpdateCraftTimer() {	
	
		if(crafting)
		{
			// The condition holds whenever deltaTime is positive, so the button text refreshes
			// every frame while crafting.
			if(craftTime - Time.deltaTime < craftTime) {
				UpdatePickaxeCraftText();
			}
			
			craftTime -= Time.deltaTime;
			
			if(craftTime <= 0)
			{
				Pickaxe newPick = Pickaxe.GetNextPick();
				
				if(newPick != null)
				{
					// The items may have been used during the countdown: then the pickaxe is not made.
					if(GetItemAmount(newPick.blockType) >= newPick.craftReq) {
						RemoveItems(newPick.blockType, Pickaxe.GetNextPick().craftReq);
						Pickaxe.current = Pickaxe.GetNextPick();
						Pickaxe.UpdatePickaxe();
					}
					// Crafting ends even when the materials are gone, and only then is no pickaxe
					// made.
					SkipCraftingButton.SetActive(false);
					crafting = false;
					UpdatePickaxeCraftText();
				}
			}
		}
	}

	public int GetSerializedSize() {
		// 4 bytes for the count, plus 5 per stack: a 1-byte block id and a 4-byte amount.
		return 4 + items.Count * 5;
	}

	public void Serialize(byte[] mainData, ref int offset) {
		
		Functions.AddToBytesArray(mainData, BitConverter.GetBytes(items.Count), ref offset);
		
		foreach(InventoryItem item in items) {
			// Each block id is written as a single byte.
			mainData[offset] = item.GetBlock().id; offset += 1;
			
			Functions.AddToBytesArray(mainData, BitConverter.GetBytes(item.GetAmount()), ref offset);
		}
		
	}

	public void Deserialize(byte[] mainData, ref int offset) {
		// The list is replaced. AddItems merges duplicate ids, skips AIR and refreshes the UI
		// after each stack.
		items = new ArrayList();
		
		int length = BitConverter.ToInt32(mainData, offset); offset += 4;
		
		for(int i = 0; i < length; i++) {
			byte blockID = mainData[offset]; offset += 1;
			int amount = BitConverter.ToInt32(mainData, offset); offset += 4;
			Block block = Block.FromID(blockID);
			AddItems(block, amount);
		}
	}
	
}

/*
 * A mutable pair of a block and its count. Every change passes through SetAmount, which stores any
 * value; Inventory removes a stack before its count can drop to zero or below.
 */
using UnityEngine;

public class InventoryItem
{

	private Block block;
	private int amount;
	
	public InventoryItem (Block block, int amount)
	{
		this.block = block;
		SetAmount(amount);
	}
	
	public Block GetBlock() {
		return block;
	}
	
	public void SetAmount(int amount) {
		this.amount = amount;
	}
	
	public int GetAmount() {
		return amount;
	}
	
	public void AddAmount(int amount) {
		SetAmount(this.amount + amount);
	}
	
	public void AddOne() {
		AddAmount(1);
	}
}

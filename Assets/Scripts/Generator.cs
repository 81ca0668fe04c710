/*
 * Builds the world in one pass. A random walk sets each column's surface height and is pulled back
 * toward the middle of the world once it drifts more than 50 from it. Each column is filled with
 * stone under 3 cells of dirt, and bedrock replaces the cell at y 0. Ore clusters and trees are
 * then scattered over the result. Every write uses SetBlockSilent.
 */
using UnityEngine;

public class Generator : MonoBehaviour
{
	public Transform blockparents;
	
	/// <summary>
	/// Together these set how rough the walk is (erraticness), how fast each step's slope fades
	/// (dragDown), and how strongly and from what distance the surface is pulled back to the
	/// middle.
	/// </summary>
	static float erraticness = 0.5f, dragDown = 1.1f, heightOffsetDrag = 10;
	static int heightOffsetDistanceMinimum = 50;
	
	public static void CreateTerrain() {

		float y = 0, currentOffset = 0; // sky comes first.
		
		for(int x = 0; x < Terrain.worldWidth; x++) {
			// With currentOffset -80 the pull is 80, less the 50 free distance, giving 30, divided
			// by 10 for an upward bias of 3. Within ±50 of the middle there is no pull.
			float heightOffset = -currentOffset; 
			if(heightOffset > 0) { // above y = 0 line
				heightOffset -= heightOffsetDistanceMinimum;
				heightOffset = Mathf.Max(0, heightOffset);
			} else { // below 0 line
				heightOffset += heightOffsetDistanceMinimum;
				heightOffset = Mathf.Min(0, heightOffset);
			}
			heightOffset /= heightOffsetDrag;
			
			y += UnityEngine.Random.Range(heightOffset - erraticness, heightOffset + erraticness);
			// Dividing by 1.1 shrinks the slope every column, so the surface does not climb or
			// fall steeply for long.
			y /= dragDown; // natural drag;
			
			currentOffset += y; // add to total
			
			// For a worldHeight of 128 and an offset of 3.6, stoneHeight is 68. Cells 0 to 67 are
			// filled, and cells 65 to 67 become dirt, since stoneHeight - p ≤ 3 there.
			int stoneHeight = Mathf.RoundToInt(currentOffset) + Terrain.worldHeight / 2;
			
			for(int p = 0; p < stoneHeight; p++)
			{
				// dirt and stone stuff
				if(stoneHeight - p <= 3) { 
					Terrain.SetBlockSilent(x, p, Block.DIRT); 
				} else { 
					Terrain.SetBlockSilent(x, p, Block.STONE); 
				}
				
			}
			
			// bedrock
			Terrain.SetBlockSilent(x, 0, Block.BEDROCK);
		}
		
		// Rarer ores use fewer clusters and a greater minimum depth below the surface.
		PopulateOre(Block.COPPER, 5, .03f);
		PopulateOre(Block.IRON, 20, .005f);
		PopulateOre(Block.DIAMOND, 40, .0005f);
		
		// chance to place a tree
		int remainingTreeCount = Mathf.RoundToInt(Terrain.worldWidth * 0.1f);
		while(remainingTreeCount > 0) {
			int tx = UnityEngine.Random.Range(0, Terrain.worldWidth);
			// A tree starts in the cell just above the column's highest block.
			int ty = Terrain.GetHighestPoint(tx) + 1;
			if(TryToPlaceTree(tx, ty)) { 
				remainingTreeCount -= 1; 
			}
		}
	}
	
	/// <summary>
	/// Needs dirt below and free cells for a 4-high trunk, a 5-wide layer of leaves at y+4 and y+5,
	/// and a 3-wide layer at y+6 and y+7. Every cell is checked before any is written, so a blocked
	/// tree leaves the terrain unchanged.
	/// </summary>
	static bool TryToPlaceTree(int x, int y) {
		int rx, ry;
		
		// tree demands dirt underneath it
		if(Terrain.GetBlock(x, y - 1) == Block.DIRT) {
			// first, make sure there is nothing in the way;
			// trunk
			for(int i = 0; i < 4; i++) {
				if(Terrain.GetBlock(x, y + i) != Block.AIR) { return false; }
			}
			
			// leafs
			// leaves 1
			for(int i = -2; i < 3; i++) {
				for(int j = 4; j < 6; j++) {
					rx = x + i;
					ry = y + j;
					if(Terrain.GetBlock(rx, ry) != Block.AIR) { return false; }
				}
			}
			// leaves 2
			for(int i = -1; i < 2; i++) {
				for(int j = 6; j < 8; j++) {
					rx = x + i;
					ry = y + j;
					if(Terrain.GetBlock(rx, ry) != Block.AIR) { return false; }
				}
			}
			
			// then place
			// trunk
			for(int i = 0; i < 4; i++) {
				Terrain.SetBlockSilent(x, y + i, Block.LOG);
			}
			
			// leafs
			// leaves 1
			for(int i = -2; i < 3; i++) {
				for(int j = 4; j < 6; j++) {
					Terrain.SetBlockSilent(x + i, y + j, Block.LEAF);
				}
			}
			// leaves 2
			for(int i = -1; i < 2; i++) {
				for(int j = 6; j < 8; j++) {
					Terrain.SetBlockSilent(x + i, y + j, Block.LEAF);
				}
			}

			return true;
		}
		
		return false;
	}
	
	static void PopulateOre(Block type, int minDepth, float population) {
		
		// With a population of 0.03 on a 100 × 100 world, this gives 300 clusters.
		int numberOfClusters = Mathf.RoundToInt(population * Terrain.worldWidth * Terrain.worldHeight);
		
		for(int i = 0; i < numberOfClusters; i++) {
			// Integer Random.Range excludes its upper bound, so cx runs from 0 to worldWidth - 2,
			// and sizes run from 1 to 3.
			int cx = UnityEngine.Random.Range(0, Terrain.worldWidth - 1);
			int cy = UnityEngine.Random.Range(0, Terrain.worldHeight - 1);
			int cWidth = UnityEngine.Random.Range(1, 4);
			int cHeight = UnityEngine.Random.Range(1, 4);
			
			// A cluster is placed only if its corner lies more than minDepth below the surface at
			// cx. It grows right and up and replaces stone only, so the cells it covers can be
			// fewer than its size.
			if(cy < Terrain.GetHighestPoint(cx) - minDepth) {
				for(int j = 0; j < cWidth; j++) {
					for(int k = 0; k < cHeight; k++) {
						int newX = cx + j;
						int newY = cy + k;
						
						if(Terrain.GetBlock(newX, newY) == Block.STONE) {
							Terrain.SetBlockSilent(newX, newY, type);
						}
					}
				}
			}
		}
		
	}
	

}

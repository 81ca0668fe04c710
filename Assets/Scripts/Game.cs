/*
 * Sets the save path to world.dat under persistentDataPath and starts the terrain. It then saves
 * the world every 60 seconds, and also on quit or pause while isTerrainLoaded is true.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;


public class Game : MonoBehaviour
{

	public static string gamePath, filePath;
	public static readonly int version = 0;
	public static bool isTerrainLoaded; 
	
	// saving
	public float timeUntilNextSave = 60;
	
	
	// Use this for initialization
	void Start ()
	{
		gamePath = Application.persistentDataPath + "/";
		filePath = gamePath + "world.dat"; 
		
		Terrain.StartGame();

	}
	
	// Update is called once per frame
	void Update () { 
		// The countdown is reset to 60 before each save.
		timeUntilNextSave -= Time.deltaTime; if(timeUntilNextSave <= 0) { timeUntilNextSave = 60; SaveGame(); } }
	
	public static void SaveGame() { 
		// Sprites are loaded before the world is serialized.
		Block.LoadSprites();
		System.IO.File.WriteAllBytes (filePath, Terrain.SerializeWorld());
		Debug.Log ("Game Saved");
	}
	
	/// <summary>
	/// File.ReadAllBytes throws when the file is absent, so HasGameSave can be checked first.
	/// </summary>
	public static void LoadGame() {
		Terrain.DeserializeWorld (File.ReadAllBytes(filePath));
	}
	
	public static bool HasGameSave() { 
		return File.Exists(filePath);
	}
	
	void OnApplicationQuit() { 
		if(isTerrainLoaded) { SaveGame(); }
	}
	
	void OnApplicationPause() { 
		if(isTerrainLoaded) { SaveGame(); }
	}

}

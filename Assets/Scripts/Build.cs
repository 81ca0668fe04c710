/*
 * Tracks which block colour the player has chosen, as an id in blockto, and switches scenes.
 * block(str) maps a colour name to a block id when that colour's PlayerPrefs key exists, and loads
 * the Shop scene when it does not. Start reads the saved block count and marks the first run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;

public class Build : MonoBehaviour
{
	public Transform player;
	public int blockto = 1;
	public float lastposition;
	public Transform blockparents;
	public int pickaxe;
	public bool facingleft;
	public Animator anim;
	private bool isWalking;
	private int[] valuesx = new int[10000];
	private int[] valuesy = new int[10000];
	private int[] valuesskin = new int[10000];
	public Vector3 target;
	public Transform mycamera;
	public int count;
	public GameObject findit;
	public int timeplayed;
	public int timehit;



	// Use this for initialization
	void  Start ()
	{

		// The count is read before "bcount" is seeded, but PlayerPrefs.GetInt returns 0 for a
		// missing key, so the first run still reads 0.
		count = PlayerPrefs.GetInt ("bcount"); 
		if (!PlayerPrefs.HasKey("Ran Before"))
		{
			PlayerPrefs.SetInt("bcount",0);
			PlayerPrefs.SetInt("Ran Before",1);
		}

		target = transform.position;
		lastposition = player.position.x;
	}
	
	
	public void ChangeToFlap()
	{
		Application.LoadLevel("FlapLoad");
	}

	public void createBlock (int x, int y, int texture, int count)
	{
	}

	public void block (string str)
	{
		Debug.Log(str);

		// A colour counts as unlocked when its PlayerPrefs key exists; LightBlue checks the key
		// "LB". The ids set are Red 7, Green 8, Blue 4, LightBlue 5 and Purple 6.
		if (str == "Red" && PlayerPrefs.HasKey ("Red")) {
			ChangeBlock (7);
		}
		if (str == "Green" && PlayerPrefs.HasKey("Green")) {
			ChangeBlock (8);
		}
		if (str == "Blue" && PlayerPrefs.HasKey("Blue")) {
			ChangeBlock (4);
		}
		if (str == "LightBlue" && PlayerPrefs.HasKey ("LB")) {
			ChangeBlock (5);
		}
		if (str == "Purple" && PlayerPrefs.HasKey ("Purple")) {
			ChangeBlock (6);
		}

		// A known colour whose key is missing opens the Shop scene instead, and any other string
		// does nothing.
		if (str == "Red" && !PlayerPrefs.HasKey ("Red")) {
			Application.LoadLevel ("Shop");
		}
		if (str == "Green" && !PlayerPrefs.HasKey ("Green")) {
			Application.LoadLevel ("Shop");
		}
		if (str == "Blue" && !PlayerPrefs.HasKey ("Blue")) {
			Application.LoadLevel ("Shop");
		}
		if (str == "LightBlue" && !PlayerPrefs.HasKey ("LB")) {
			Application.LoadLevel ("Shop");
		}
		if (str == "Purple" && !PlayerPrefs.HasKey ("Purple")) {
			Application.LoadLevel ("Shop");
		}
	}
	
	public void ChangeBlock (int blockToChangeTo)
	{
		blockto = blockToChangeTo;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}

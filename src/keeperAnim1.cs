/*
 * Methods pos3 to pos6 each turn on one of four objects and turn off its neighbours, so calling
 * them in order shows one at a time.
 */
using UnityEngine;

public class keeperAnim1 : MonoBehaviour {

	public GameObject var3;
	public GameObject var4;
	public GameObject var5;
	public GameObject var6;

	// Use this for initialization
	void Start ()
	{
	
	}

	void pos3()
	{
		var3.SetActive(true);
		var4.SetActive(false);
	}

	void pos4()
	{
		var3.SetActive(false);
		var4.SetActive(true);
		var5.SetActive(false);
	}
	
	void pos5()
	{
		var4.SetActive(false);
		var5.SetActive(true);
		var6.SetActive(false);
	}
	
	void pos6()
	{
		var5.SetActive(false);
		var6.SetActive(true);
	}

	// Update is called once per frame
	void Update () {
	
	}
}

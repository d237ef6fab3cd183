/*
 * Spawns a cloud every ten seconds, starting at once, alternating between the top and bottom
 * parents of the chosen level's map and giving each cloud a random sprite. Level key 1 uses level
 * one's parents and sprites, and any other key uses level two's.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StageMapCloudGenerator : MonoBehaviour
{
	public Transform levelOneTopCloudsParent;

	public Transform levelOneBottomCloudsParent;

	public GameObject cloudPrefab;

	public Sprite[] levelOneCloudsSprite;

	public Transform levelTwoTopCloudsParent;

	public Transform levelTwoBottomCloudsParent;

	public Sprite[] levelTwoCloudsSprite;

	private bool topCloudsTurn = true;

	private void Start()
	{
		// Invoked by method name, first after 0 seconds and then every 10 seconds.
		base.InvokeRepeating("GenerateClouds", 0f, 10f);
	}

	public void GenerateClouds()
	{
		Sprite[] array = this.levelOneCloudsSprite;
		Transform transform = this.levelOneTopCloudsParent;
		if (Singleton<AccountManager>.instance.ChosenLevelKey == 1)
		{
			if (!this.topCloudsTurn)
			{
				transform = this.levelOneBottomCloudsParent;
			}
		}
		else
		{
			transform = this.levelTwoTopCloudsParent;
			if (!this.topCloudsTurn)
			{
				transform = this.levelTwoBottomCloudsParent;
			}
			array = this.levelTwoCloudsSprite;
		}
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.cloudPrefab, transform, false);
		// Integer Random.Range excludes the upper bound, so only sprite indexes 0 to 3 are picked.
		gameObject.GetComponent<Image>().sprite = array[UnityEngine.Random.Range(0, 4)];
		// Flipped so the next cloud goes to the other row.
		this.topCloudsTurn = !this.topCloudsTurn;
	}
}

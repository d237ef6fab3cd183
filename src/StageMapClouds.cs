/*
 * Moves a cloud left every frame at a random speed and destroys it once it has passed an x limit
 * that depends on the chosen level: -23000 by default and -27000 for level key 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageMapClouds : MonoBehaviour
{
	public float speed;

	private bool continueMoving = true;

	private float endPoint = -23000f;

	private void Start()
	{
		if (Singleton<AccountManager>.instance.ChosenLevelKey == 2)
		{
			this.endPoint = -27000f;
		}
		// Replaces any inspector value; the float overload gives between 1 and 6 units per frame.
		this.speed = UnityEngine.Random.Range(1f, 6f);
		base.StartCoroutine(this.MoveLeft());
	}

	private IEnumerator MoveLeft()
	{
		while (this.continueMoving)
		{
			Vector3 localPosition = base.transform.localPosition;
			// The step below still runs on the frame the limit is passed; the loop ends on the
			// next check and the object is destroyed.
			if (localPosition.x < this.endPoint)
			{
				this.continueMoving = false;
			}
			Vector3 localPosition2 = new Vector3(localPosition.x - this.speed, localPosition.y, localPosition.z);
			base.transform.localPosition = localPosition2;
			yield return null;
		}
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}
}

/*
 * Builds a row of page indicator dots by cloning a template image and highlights the dot for the
 * current page. init must run before setCurrentPage, because it creates the array that
 * setCurrentPage walks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PageController : MonoBehaviour
{
	public Image circle;

	public Image[] pageControlObjs;

	public GameObject pagePanelContainer;

	public void init(int count)
	{
		this.pageControlObjs = new Image[count];
		for (int i = 0; i < count; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.circle.gameObject);
			// The clone is placed under the container, with z reset and scale set to one so it
			// sits flat and at normal size there.
			gameObject.transform.parent = this.pagePanelContainer.transform;
			Vector3 localPosition = gameObject.transform.localPosition;
			localPosition.z = 0f;
			gameObject.transform.localPosition = localPosition;
			gameObject.transform.localScale = Vector3.one;
			this.pageControlObjs[i] = gameObject.GetComponent<Image>();
		}
	}

	private void Start()
	{
	}

	public void setCurrentPage(int page)
	{
		for (int i = 0; i < this.pageControlObjs.Length; i++)
		{
			// Every dot is dimmed to 70% grey, then the matching one is set white; a page outside
			// the range leaves all of them grey.
			this.pageControlObjs[i].color = new Color(0.7f, 0.7f, 0.7f);
			if (i == page)
			{
				this.pageControlObjs[i].color = new Color(1f, 1f, 1f);
			}
		}
	}

	private void Update()
	{
	}
}

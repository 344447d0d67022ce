/*
 * Draws a non-negative integer with one digit sprite per child Image, with the first image holding
 * the highest digit. Init must run first: it collects the images, works out the largest value they
 * can show and hides them. SetNumber writes the digits and shows them, and OnDisableNumber hides
 * them again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SpriteNumberController : MonoBehaviour
{
	public Sprite[] numberSprites;
	private List<Image> numberImages;

	private bool isEnable;
	private int maxNumber;
	private int nowNumber;

	void Awake ()
	{

	}

	void Start ()
	{

	}

	void Update ()
	{

	}

	public void Init()
	{
		numberImages = new List<Image> ();
		// The true argument includes inactive children, so hidden digit images still count, and an
		// Image on this object itself is collected too.
		numberImages.AddRange (transform.GetComponentsInChildren<Image> (true));

		// With 3 images, maxNumber is 10^3 - 1 = 999.
		maxNumber = (int)Mathf.Pow (10, numberImages.Count) - 1;

		isEnable = false;
		SetNumberImageActive (isEnable);
	}

	public void SetNumber(int val)
	{
		// nowNumber holds the unclamped value, so repeating the shown value skips the redraw.
		if (isEnable && nowNumber == val) {
			return;
		}

		nowNumber = val;

		// Larger values show as all nines: 1234 on 3 images shows 999.
		if (val > maxNumber) {
			val = maxNumber;
		}

		int maxIndex = numberImages.Count - 1;
		// Digits are written from the last image backwards, with leading zeros: 47 on 3 images
		// sets images 2, 1 and 0 to 7, 4 and 0. numberSprites needs 10 entries, indexed by digit.
		for (int i = 0; i < numberImages.Count; i++) {
			int spVal = val % 10;
			numberImages [maxIndex - i].sprite = numberSprites [spVal];
			val = val / 10;
		}
		OnEnbaleNumber ();
	}

	public void OnEnbaleNumber()
	{
		if (isEnable) {
			return;
		}
		SetNumberImageActive (true);
		isEnable = true;
	}

	public void OnDisableNumber()
	{
		if (!isEnable) {
			return;
		}
		SetNumberImageActive (false);
		isEnable = false;
	}

	private void SetNumberImageActive(bool b)
	{
		for (int i = 0; i < numberImages.Count; i++) {
			numberImages [i].gameObject.SetActive (b);
		}
	}
}

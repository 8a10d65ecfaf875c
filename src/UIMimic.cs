/*
 * Copies text and sprite from the mimic sources onto this object's Text and Image at start and
 * when OnPrimaryWindowReady is invoked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMimic : MonoBehaviour {
	public Text text;
	public Text mimicText;
	public Image image;
	public Image mimicImage;

	void Start ()
	{
		Mimic();
	}
	
	void OnPrimaryWindowReady()
	{
		Mimic();
	}

	void Mimic()
	{
		text.text = mimicText.text;
		image.sprite = mimicImage.sprite;
	}
}

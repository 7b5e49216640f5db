/*
 * Holding Antigravity for over two seconds while the gallery shows image _imageIndex swaps that
 * slot's sprite for _secretImage, and only once.
 */
using UnityEngine;

public class SecretImage : MonoBehaviour
{
	public Sprite _secretImage;
	public int _imageIndex;

	private ImageGallery _imageGallery;
	private float _holdTimer;
	private bool _replacedImage;

	private void Start()
	{
		_imageGallery = GetComponent<ImageGallery>();
	}

	private void Update()
	{
		//If cannot interact, do nothing
		if(!_imageGallery.IsInteractable() || _replacedImage)
		{
			// Leaving the gallery, or having already swapped, resets the hold, so the two seconds
			// must be one continuous hold.
			_holdTimer = 0f;
			return;
		}

		if(InputController.GetKey(InputKeyType.Antigravity) && _imageGallery.GetImageIndex() == _imageIndex)
		{
			_holdTimer += Time.unscaledDeltaTime;
		}
		else
		{
			_holdTimer = 0f;
		}

		if(_holdTimer > 2f)
		{
			_replacedImage = true;
			_imageGallery._images[_imageIndex] = _secretImage;
			_imageGallery.ShowImage(_secretImage);
		}
	}
}

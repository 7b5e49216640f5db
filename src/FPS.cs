/*
 * Shows the instantaneous frame rate plus an optional suffix in a UI Text whose parent persists
 * across scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
	public string _additionalText;

	private Text _fps;

	private void Awake()
	{
		_fps = GetComponent<Text>();
		Object.DontDestroyOnLoad(base.transform.parent);
	}

	private void Update()
	{
		// The rate is ceil(1/deltaTime), so a frame of 0.0167 s shows 60.
		_fps.text = Mathf.Ceil(1f / Time.deltaTime).ToString() + " " + _additionalText;
	}

	public void SetAdditionalText(string text)
	{
		_additionalText = text;
	}
}
